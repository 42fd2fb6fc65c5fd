/*
 * Pooled cache that loads environment prefabs through EnvironmentResourceFactory into
 * EnvironmentResourceHandle objects. Releasing a resource runs in a fixed order. Lightmap entries
 * tied to the object are cleaned while it still exists, then the base release runs. Next the
 * handle leaves its named pool, and the pool is dropped once empty. Then the handle is destroyed,
 * unused entries are destroyed, and the cache is flushed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class EnvironmentInternalResourceCache : PooledInternalResourceCache {

	public EnvironmentInternalResourceCache () {
	}

	[PostConstruct]
	private void PostConstruct() {
		_resourceFactory = _injector.Get<EnvironmentResourceFactory>();
	}

	protected override ResourceHandle _newResourceHandle(string name) {
		return new EnvironmentResourceHandle(name, this);
	}

	protected override ResourceLoader _newResourceLoader(ResourceHandle resourceHandle, ResourceFactory originatingFactory, InternalResourceCache originatingInternalResourceCache, System.Action<ResourceHandle, System.Collections.Generic.List<object>> finalCallback, System.Action<ResourceHandle, float> progressCallback = null, System.Action<ResourceError, System.Collections.Generic.List<object>> errorCallback = null, System.Collections.Generic.List<object> extraPayload = null, bool preload = false, bool enabled = true) {
		return new ResourceLoader(resourceHandle, _resourceFactory, originatingInternalResourceCache, finalCallback, progressCallback, errorCallback, extraPayload, preload, enabled);
	}

	public override void _releaseResource(ResourceHandle resourceHandle) {
		// Before letting the base release the resource, let's remove cache entries if there is an EnvironmentLightmapIndices component
		GameObject go = resourceHandle.Get() as GameObject;
		if (go != null) {
			EnvironmentLightmapIndices envLightmapIndices = go.GetComponent<EnvironmentLightmapIndices>();
			if (envLightmapIndices != null) {
				envLightmapIndices.CleanRelevantLightmaps();
			}
		}

		base._releaseResource(resourceHandle);

		PooledInternalResourceCache.Pool pool = GetPoolForResource(resourceHandle.Name);

		// A missing pool ends the release here, so the handle is not destroyed and no cleanup or
		// flush follows.
		if (pool == null) {
			this.LogError("Error: no pool for resource '" + resourceHandle.Name + "', cannot continue");
			return;
		}

		pool.Remove(resourceHandle);

		if (pool.Count == 0) {
			_pools.Remove(resourceHandle.Name);	// 0 means the pool has no used obj
		}

		// Pool removal comes first, so the pool no longer lists the handle when it is destroyed.
		resourceHandle._destroy();

		_destroyUnused(1f);
		Flush();
	}

}
