/*
 * Pooled cache for unit prefabs that builds UnitResourceHandle objects and loads them with the
 * injected UnitResourceFactory. On devices that the resource cache reports as low on memory, it
 * caps the number of pools. Once the cap is exceeded, it trims unused resources before serving a
 * request.
 */
using System;
using System.Collections.Generic;

public class UnitInternalResourceCache : PooledInternalResourceCache
{
	/// <summary>
	/// -1 means no cap; PostConstruct sets it to LOW_MEMORY_COUNT on low-memory devices.
	/// </summary>
	int _maxCacheSize = -1;
	const int LOW_MEMORY_COUNT = 15;
	public UnitInternalResourceCache()
	{
	}

	#region internal methods

	[PostConstruct]
	private void PostConstruct()
	{
		_resourceFactory = _injector.Get<UnitResourceFactory>();
		if (_resourceCache.IsLowMemoryDevice ())
		{
			_maxCacheSize = LOW_MEMORY_COUNT;
		}
	}
	
	protected override ResourceHandle _newResourceHandle(string name)
	{
		return new UnitResourceHandle(name, this);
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
		return new ResourceLoader(resourceHandle, _resourceFactory, originatingInternalResourceCache, finalCallback, progressCallback, errorCallback, extraPayload, preload, enabled);
	}
	#endregion
	
	#region public methods

	public override ResourceHandle _getResource(ResourceName name, Action<ResourceHandle, List<object>> finalCallback = null, Action<ResourceHandle, float> progressCallback = null, Action<ResourceError, List<object>> errorCallback = null, List<object> extraPayload = null, bool preload = false, bool enabled = true)
	{
		// This counts pools in _pools, not handles. Example: with the cap of 15, a 16th pool
		// triggers _destroyUnused(1f) and Flush before the base lookup, while exactly 15 does not.
		if(_maxCacheSize != -1 && _pools.Count > _maxCacheSize)
		{
			_destroyUnused(1f);
			Flush();
		}
		return base._getResource (name, finalCallback, progressCallback, errorCallback, extraPayload, preload, enabled);
	}

    #endregion
}
