/*
 * Loads a unit's shared resource container through ResourceCache when play starts and keeps the
 * handle so it can be released on destroy. It hands the container's UnitSharedContainer component
 * to at most one waiting callback. Callers can read GetContainer, which stays null until loading
 * succeeds, or register a callback that runs once the container arrives.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[ExecuteInEditMode]
public class UnitSharedController : MonoBehaviour {
    public string SharedContainerName;
    public string DebugPath;

    /// <summary>
    /// Single-shot: it is cleared after it runs, and a later SetContainerLoadedCallback replaces
    /// any callback that has not yet run.
    /// </summary>
    private Action<UnitSharedContainer> containerLoadedCallback;
    private ResourceHandle _containerHandle;
    private UnitSharedContainer _sharedContainer;

    public void SetContainerLoadedCallback(Action<UnitSharedContainer> callback) {
        containerLoadedCallback = callback;
    }

    public UnitSharedContainer GetContainer() {
        return _sharedContainer;
    }

    private void Start() {
        if (!Application.isPlaying) {
            LoadInEditorMode();
        } else {
            Initialize();
        }
    }

    public void Initialize() {
        if (SharedContainerName == null || SharedContainerName.Length == 0) {
            Debug.Log("[UnitSharedController] Bad SharedContainer Name: " + this.gameObject.name);
            return;
        }
        ResourceCache.Instance.GetResource(SharedContainerName, SharedContainerLoaded, null, null, null, true);
    }

    private void SharedContainerLoaded(ResourceHandle resHandle, List<object> extraPayload) {
        // The handle is kept even when the loaded object turns out unusable, so OnDestroy still
        // releases it.
        _containerHandle = resHandle;
        GameObject sharedGO = (GameObject)_containerHandle.Get();
        if (sharedGO == null) {
            Debug.Log("[UnitSharedController] Unable to load Unit Shared prefab: " + this.gameObject.name);
            return;
        }
        _sharedContainer = sharedGO.GetComponent<UnitSharedContainer>();
        if (_sharedContainer == null) {
            Debug.Log("[UnitSharedController] Unable to load Unit Shared Container on: " + sharedGO.name);
            return;
        }
        if (containerLoadedCallback != null) {
            containerLoadedCallback(_sharedContainer);
            containerLoadedCallback = null;
        }
    }

    private void OnDestroy() {
        // Only play mode acquires a handle, because edit mode takes the LoadInEditorMode path
        // instead of Initialize.
        if (Application.isPlaying && _containerHandle != null) {
            _containerHandle.Release();
        }
    }

    private void LoadInEditorMode() {
        if (DebugPath == null || DebugPath.Length == 0) {
            return;
        }
    }
}
