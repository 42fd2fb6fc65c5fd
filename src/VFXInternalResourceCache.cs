/*
 * Gives the pooled cache prefab handles and loaders for effect prefabs. PostConstruct fetches the
 * prefab factory from the injector after injection, and every loader built afterwards takes that
 * factory.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Pool cache for effect prefabs ("vfx."), loaded and cloned like other prefabs.
/// </summary>
public class VFXInternalResourceCache : PooledInternalResourceCache
{
    [PostConstruct]
    private void PostConstruct()
    {
        _resourceFactory = _injector.Get<PrefabResourceFactory>();
    }

    protected override ResourceHandle _newResourceHandle(string name)
    {
        return new PrefabResourceHandle(name, this);
    }

    protected override ResourceLoader _newResourceLoader(ResourceHandle resourceHandle, ResourceFactory originatingFactory, InternalResourceCache originatingInternalResourceCache, Action<ResourceHandle, List<object>> finalCallback, Action<ResourceHandle, float> progressCallback = null, Action<ResourceError, List<object>> errorCallback = null, List<object> extraPayload = null, bool preload = false, bool enabled = true)
    {
        // The originatingFactory argument is not passed on; each loader gets the prefab factory
        // stored in PostConstruct, whichever factory the caller names.
        return new ResourceLoader(resourceHandle, _resourceFactory, originatingInternalResourceCache, finalCallback, progressCallback, errorCallback, extraPayload, preload, enabled);
    }
}
