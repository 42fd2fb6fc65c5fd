/*
 * Pooled cache for UI prefabs that creates UIResourceHandle objects and loads them with the
 * injected UIResourceFactory.
 */
using System;
using System.Collections.Generic;
public class UIInternalResourceCache : PooledInternalResourceCache
{
    public UIInternalResourceCache()
	{
	}

	#region internal methods

	/// <summary>
	/// Marked to run after construction, fetching the factory from _injector. _resourceFactory must
	/// be set here before any loader is built.
	/// </summary>
	[PostConstruct]
	private void PostConstruct()
	{
		_resourceFactory = _injector.Get<UIResourceFactory>();
	}
	
	protected override ResourceHandle _newResourceHandle(string name)
	{
		return new UIResourceHandle(name, this);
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
        // The loader always receives _resourceFactory, regardless of the originatingFactory
        // argument.
        return new ResourceLoader(resourceHandle, _resourceFactory, originatingInternalResourceCache, finalCallback, progressCallback, errorCallback, extraPayload, preload, enabled);
	}

	#endregion
}
