/*
 * Keeps one handle per resource name. Names still loading map to a list of loaders in
 * _activeResourceLoaders, and loaded names map to their handle in _handles. A request either joins
 * a load already under way, answers at once from a loaded handle, or starts a new load. The
 * factory reports back through _resourceLoadComplete or _resourceLoadError, which answer every
 * queued loader.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Cache for resources used as they are (textures, sounds): every request for a name gets the same
/// handle, counted once per request. A handle nobody holds stays loaded until unused resources are
/// destroyed.
/// </summary>
public abstract class SharedInternalResourceCache : InternalResourceCache
{
    protected Dictionary<string, ResourceHandle> _handles = new Dictionary<string, ResourceHandle>();
    protected Dictionary<string, List<ResourceLoader>> _activeResourceLoaders = new Dictionary<string, List<ResourceLoader>>();

    public override ResourceHandle _getResource(ResourceName name, Action<ResourceHandle, List<object>> finalCallback = null, Action<ResourceHandle, float> progressCallback = null, Action<ResourceError, List<object>> errorCallback = null, List<object> extraPayload = null, bool preload = false, bool enabled = true)
    {
        string resourceName = name.FullName;
        ResourceHandle handle;
        List<ResourceLoader> loaders;

        // A load is already running, so the new request shares the first loader's handle and gets
        // its own loader. That loader's callbacks run when the load finishes.
        if (_activeResourceLoaders.TryGetValue(resourceName, out loaders))
        {
            handle = loaders[0].Handle;
            // Preload requests never acquire, so they add no reference and leave the handle open
            // to _destroyUnused once it is loaded.
            if (!preload)
            {
                handle._acquire();
            }
            loaders.Add(_newResourceLoader(handle, _resourceFactory, this, finalCallback, progressCallback, errorCallback, extraPayload, preload, enabled));
            return handle;
        }

        if (_handles.TryGetValue(resourceName, out handle))
        {
            if (!preload)
            {
                handle._acquire();
            }
            if (progressCallback != null)
            {
                // The resource is already loaded, so progress is reported as complete and the
                // final callback runs before this method returns.
                progressCallback(handle, 1f);
            }
            if (finalCallback != null)
            {
                finalCallback(handle, extraPayload);
            }
            return handle;
        }

        handle = _newResourceHandle(resourceName);
        if (!preload)
        {
            handle._acquire();
        }
        ResourceLoader resourceLoader = _newResourceLoader(handle, _resourceFactory, this, finalCallback, progressCallback, errorCallback, extraPayload, preload, enabled);
        // Registered before Load so that a completion or error reported during Load still finds
        // the list.
        _activeResourceLoaders.Add(resourceName, new List<ResourceLoader> { resourceLoader });
        resourceLoader.OriginatingFactory.Load(resourceLoader);
        return handle;
    }

    public override void _resourceLoadComplete(ResourceLoader resourceLoader)
    {
        string resourceName = resourceLoader.Handle.Name;
        List<ResourceLoader> loaders;
        if (!_activeResourceLoaders.TryGetValue(resourceName, out loaders))
        {
            this.LogError("A resource completed loading but it was not being loaded: " + resourceName);
            return;
        }
        // The list is removed and the handle stored before any callback runs, so a callback that
        // requests the same name finds it in _handles. Memory is counted once per resource,
        // however many loaders waited.
        _activeResourceLoaders.Remove(resourceName);
        _handles[resourceName] = resourceLoader.Handle;
        _resourceCache._memoryUsageIncreased(resourceLoader.Handle.GetBaseSizeBytes());

        foreach (ResourceLoader loader in loaders)
        {
            loader._invokeProgressCallback(1f);
            loader._invokeFinalCallback(loader.ExtraPayload);
        }
    }

    public override void _resourceLoadError(ResourceLoader resourceLoader, ResourceError error)
    {
        string resourceName = resourceLoader.Handle.Name;
        List<ResourceLoader> loaders;
        if (!_activeResourceLoaders.TryGetValue(resourceName, out loaders))
        {
            // An error for an unlisted name still reaches the loader that reported it.
            loaders = new List<ResourceLoader> { resourceLoader };
        }
        // Nothing goes into _handles on error, so the next request for the name starts a fresh
        // load.
        _activeResourceLoaders.Remove(resourceName);
        foreach (ResourceLoader loader in loaders)
        {
            loader._invokeErrorCallback(error, loader.ExtraPayload);
        }
    }

    public override void _releaseResource(ResourceHandle resourceHandle)
    {
    }

    /// <summary>
    /// Destroys the share of unused handles given by severity (at least one).
    /// </summary>
    public override uint _destroyUnused(float severity)
    {
        List<ResourceHandle> unused = new List<ResourceHandle>();
        foreach (ResourceHandle handle in _handles.Values)
        {
            if (handle.GetRefCount() <= 0 && !handle.Critical)
            {
                unused.Add(handle);
            }
        }
        // Example: 10 unused handles at severity 0.25 give (int)2.5 = 2 to destroy. With no unused
        // handles, Min keeps the count at 0.
        int toRemove = Math.Min(unused.Count, Math.Max(1, (int)(unused.Count * severity)));
        uint bytesFreed = 0;
        for (int i = 0; i < toRemove; i++)
        {
            ResourceHandle handle = unused[i];
            _handles.Remove(handle.Name);
            uint bytes = handle.GetBaseSizeBytes();
            handle._destroy();
            _resourceCache._memoryFreed(bytes);
            bytesFreed += bytes;
        }
        return bytesFreed;
    }

    public override void Reset()
    {
        base.Reset();
        foreach (ResourceHandle handle in _handles.Values)
        {
            handle._destroy();
        }
        _handles.Clear();
        // Loads still pending are forgotten without their callbacks being invoked.
        _activeResourceLoaders.Clear();
    }

    public override void DebugDumpCacheContents()
    {
        foreach (KeyValuePair<string, ResourceHandle> kvp in _handles)
        {
            this.Log("[ " + kvp.Key + " ] RefCount:" + kvp.Value.GetRefCount() + ", Critical:" + kvp.Value.Critical);
        }
    }
}
