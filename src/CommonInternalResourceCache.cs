/// <summary>
/// Shared cache for prefab resources: after injection it takes a CommonResourceFactory from the
/// injector, wraps each name in a PrefabResourceHandle, and builds each loader with its own
/// injected factory in place of the originatingFactory argument. PostConstruct must have run before
/// a loader is created, since the loader is given _resourceFactory.
/// </summary>
public class CommonInternalResourceCache : SharedInternalResourceCache {

	public CommonInternalResourceCache () {
	}

	[PostConstruct]
	private void PostConstruct() {
		_resourceFactory = _injector.Get<CommonResourceFactory>();
	}

	protected override ResourceHandle _newResourceHandle(string name) {
		return new PrefabResourceHandle(name, this);
	}

	protected override ResourceLoader _newResourceLoader(ResourceHandle resourceHandle, ResourceFactory originatingFactory, InternalResourceCache originatingInternalResourceCache, System.Action<ResourceHandle, System.Collections.Generic.List<object>> finalCallback, System.Action<ResourceHandle, float> progressCallback = null, System.Action<ResourceError, System.Collections.Generic.List<object>> errorCallback = null, System.Collections.Generic.List<object> extraPayload = null, bool preload = false, bool enabled = true) {
		return new ResourceLoader(resourceHandle, _resourceFactory, originatingInternalResourceCache, finalCallback, progressCallback, errorCallback, extraPayload, preload, enabled);
	}

}
