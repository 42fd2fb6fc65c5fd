using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The 3D world behind the screens: one environment scene at a time, loaded through the
/// ResourceCache and kept under this object, plus the world elements (effects) shown on it.
/// </summary>
public class WorldSceneSystem : MonoBehaviour, IInitializable, ILoggable
{
    private static WorldSceneSystem _instance;

    private ResourceHandle _sceneHandle;
    private string _sceneName;
    private readonly List<GameObject> _effects = new List<GameObject>();

    public static WorldSceneSystem Instance
    {
        get { return _instance != null ? _instance : (_instance = Singletonify.Systems(_instance)); }
    }

    public GameObject CurrentScene { get; private set; }

    /// <summary>
    /// The squad grid of the current scene (where the squad's units stand), or null.
    /// </summary>
    public CombatGridComponent RosterGrid
    {
        get { return CurrentScene != null ? CurrentScene.GetComponentInChildren<CombatGridComponent>() : null; }
    }

    public void Initialize(Action initializedCallback = null)
    {
        if (initializedCallback != null)
        {
            initializedCallback();
        }
    }

    /// <summary>
    /// Replaces the current scene with the named one ("env." resource). The callback runs once
    /// the scene is in place, or when it could not be loaded (the world then stays empty).
    /// </summary>
    public void LoadScene(string sceneName, Action onLoaded)
    {
        if (sceneName == _sceneName && CurrentScene != null)
        {
            if (onLoaded != null) onLoaded();
            return;
        }
        ReleaseScene();
        _sceneName = sceneName;
        ResourceCache.Instance.GetResource(sceneName, (handle, payload) =>
            {
                _sceneHandle = handle;
                CurrentScene = (GameObject)handle.Get();
                if (CurrentScene != null)
                {
                    CurrentScene.transform.parent = transform;
                    CurrentScene.SetActive(true);
                }
                if (onLoaded != null) onLoaded();
            }, null,
            (error, payload) =>
            {
                this.LogError("Could not load scene " + sceneName + ": " + error);
                if (onLoaded != null) onLoaded();
            });
    }

    private void ReleaseScene()
    {
        if (_sceneHandle != null)
        {
            _sceneHandle.Release();
            _sceneHandle = null;
        }
        CurrentScene = null;
        _sceneName = null;
    }

    public void SetCurrentSceneActive(bool active)
    {
        if (CurrentScene != null)
        {
            CurrentScene.SetActive(active);
        }
    }

    public void SetWorldElementsActive(bool active)
    {
        foreach (GameObject effect in _effects)
        {
            if (effect != null)
            {
                effect.SetActive(active);
            }
        }
    }

    /// <summary>
    /// The burst shown over a unit that levels up, by rarity. It is a drawn effect: nothing of it
    /// is placed in this build, which ships no effect art.
    /// </summary>
    public void PlayLevelUpEffect(Vector3 position, int rarity)
    {
    }

    public void ClearEffects()
    {
        foreach (GameObject effect in _effects)
        {
            if (effect != null)
            {
                Destroy(effect);
            }
        }
        _effects.Clear();
    }
}
