using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One unit's 3D model, loaded from its definition's prefab and placed on a marker (the gallery
/// shows one at a time). The loaded callback runs once the model stands on the marker.
/// </summary>
public class UnitResource : ILoggable
{
    private ResourceHandle _handle;
    private bool _disposed;

    public GameObject UnitGO { get; private set; }

    public UnitActionsController UnitActionController { get; private set; }

    public UnitResource(UnitDefinitionDO unitDefinition, GameObject marker, Action<UnitResource> loadedCallback)
    {
        ResourceCache.Instance.GetResource(unitDefinition.UnitPrefab, (handle, payload) =>
        {
            _handle = handle;
            if (_disposed)
            {
                Dispose();
                return;
            }
            UnitGO = (GameObject)handle.Get();
            if (marker != null)
            {
                UnitGO.transform.parent = marker.transform;
                UnitGO.transform.position = marker.transform.position;
                UnitGO.transform.rotation = marker.transform.rotation;
            }
            UnitActionController = UnitGO.GetComponentInChildren<UnitActionsController>();
            UnitActionController.unitCharacterBase.SetUnitBasePrefabName(unitDefinition.BasePrefab);
            UnitActionController.unitCharacterBase.SetFactionPrefabName(unitDefinition.FactionPrefab);
            UnitActionController.unitCharacterBase.OrientBaseToZAxis();
            loadedCallback(this);
        }, null, (error, payload) => this.LogError("Unable to load unit " + unitDefinition.UnitPrefab + ": " + error.ErrorMessage));
    }

    public bool IsLoaded()
    {
        return UnitGO != null && !_disposed;
    }

    /// <summary>
    /// Draws the model with another material (the gallery's shadow for units not owned).
    /// </summary>
    public void UseAlternateMaterial(Material material)
    {
        foreach (Renderer renderer in UnitGO.GetComponentsInChildren<Renderer>())
        {
            renderer.material = material;
        }
    }

    /// <summary>
    /// Releases the model; a model still loading is released when it arrives.
    /// </summary>
    public void Dispose()
    {
        _disposed = true;
        UnitGO = null;
        UnitActionController = null;
        if (_handle != null)
        {
            _handle.Release();
            _handle = null;
        }
    }
}
