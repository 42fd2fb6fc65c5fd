/*
 * Pooled cache for prefab GameObjects. After injection it fetches a PrefabResourceFactory for
 * loads and clones, and it creates PrefabResourceHandle objects that point back at this cache.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class PrefabInternalResourceCache : PooledInternalResourceCache {

	public PrefabInternalResourceCache() {
	}
	
	[PostConstruct]
	private void PostConstruct() {
		this._resourceFactory = _injector.Get<PrefabResourceFactory>();
	}
	
	protected override ResourceHandle _newResourceHandle(string name) {
		return new PrefabResourceHandle(name, this);
	}
	
	protected override ResourceLoader _newResourceLoader(ResourceHandle resourceHandle, ResourceFactory originatingFactory, InternalResourceCache originatingInternalResourceCache, Action<ResourceHandle, List<object>> finalCallback, Action<ResourceHandle, float> progressCallback=null, Action<ResourceError, List<object>> errorCallback=null, List<object> extraPayload=null, bool preload=false, bool enabled=true) {
		// Builds the loader with _resourceFactory rather than the originatingFactory parameter, so
		// PostConstruct must have run before any request.
		return new ResourceLoader(resourceHandle, _resourceFactory, originatingInternalResourceCache, finalCallback, progressCallback, errorCallback, extraPayload, preload, enabled);
	}
}
