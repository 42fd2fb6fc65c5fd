/*
 * Pooled cache for map prefabs that creates MapResourceHandle objects and loads them with the
 * injected MapResourceFactory. Releasing a map normally goes only through base pooling; a released
 * map is evicted from its pool and destroyed only when the memory manager reports low memory.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MapInternalResourceCache : PooledInternalResourceCache
{
    public MapInternalResourceCache()
	{
	}

	#region internal methods

	[PostConstruct]
	private void PostConstruct()
	{
		_resourceFactory = _injector.Get<MapResourceFactory>();
	}
	
	protected override ResourceHandle _newResourceHandle(string name)
	{
		return new MapResourceHandle(name, this);
	}

    protected override ResourceLoader _newResourceLoader(
        ResourceHandle resourceHandle,
        ResourceFactory originatingFactory,
        InternalResourceCache originatingInternalResourceCache,
        Action<ResourceHandle, List<object>> finalCallback,
        Action<ResourceHandle, float> progressCallback = null,
        Action<ResourceError, List<object>> errorCallback = null,
        List<object> extraPayload = null,
        bool preload = false,
        bool enabled = true)
	{
        // Always passes this cache's _resourceFactory, whatever factory arrives in the
        // originatingFactory argument.
        return new ResourceLoader(resourceHandle, _resourceFactory, originatingInternalResourceCache, finalCallback, progressCallback, errorCallback, extraPayload, preload, enabled);
	}

	#endregion

	#region public methods

    public override void _releaseResource(ResourceHandle resourceHandle)
	{
        base._releaseResource(resourceHandle);
		if(!_memoryManager.IsDeviceLowOnMemory())
		{
			return;
		}
		this.Log("Evicting map because the device is low on memory.");
		// A null handle skips the per-map eviction and only flushes.
		if(resourceHandle == null)
		{
			Flush();
			return;
		}
		string name = resourceHandle.Name;
		Pool pool = GetPoolForResource(name);
		if(pool != null)
		{
			pool.Remove(resourceHandle);
			// When a pool empties, its entry is removed from _pools by name, so no empty pool
			// stays registered.
			if(pool.Count == 0)
			{
				_pools.Remove(name);
			}
		}
		resourceHandle._destroy();
		_destroyUnused(0);
		Flush();
	}

    #endregion
}
