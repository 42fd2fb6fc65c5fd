/*
 * Declares the abstract contract for a per-type resource cache, whose subclasses fetch, release,
 * finish loading and destroy handles through the abstract members. The shared ResourceCache,
 * MemoryManager and injector come in through fields marked [Inject]. The factory field is left for
 * subclasses to set and is handed out by GetFactory. SetCacheType stores the name that
 * CacheResourceType later exposes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class InternalResourceCache : ILifecycleAware, ILoggable {
	
	[Inject]
	protected IInjector _injector;
	
	[Inject]
	protected MemoryManager _memoryManager;
	
	[Inject]
	protected ResourceCache _resourceCache;
	
	/// <summary>
	/// Not injected: a concrete subclass assigns it, as the prefab cache does in its PostConstruct.
	/// </summary>
	protected ResourceFactory _resourceFactory;
	
	protected ResourceName _cacheResourceType;

	public ResourceCache ResourceCache {
		get {
			return _resourceCache;
		}
	}
	
	public ResourceName CacheResourceType {
		get {
			return _cacheResourceType;
		}
	}

	public void SetCacheType(ResourceName cacheResourceType) {
		_cacheResourceType = cacheResourceType;
	}
	
	public abstract void _releaseResource(ResourceHandle resourceHandle);
	public abstract ResourceHandle _getResource(ResourceName name, Action<ResourceHandle, List<object>> finalCallback = null, Action<ResourceHandle, float> progressCallback = null, Action<ResourceError, List<object>> errorCallback = null, List<object> extraPayload = null, bool preload = false, bool enabled = true);
	protected abstract ResourceHandle _newResourceHandle(string name);
	protected abstract ResourceLoader _newResourceLoader(ResourceHandle resourceHandle, ResourceFactory originatingFactory, InternalResourceCache originatingInternalResourceCache, Action<ResourceHandle, List<object>> finalCallback, Action<ResourceHandle, float> progressCallback=null, Action<ResourceError, List<object>> errorCallback=null, List<object> extraPayload=null, bool preload=false, bool enabled=true);
	
	/// <summary>
	/// Builds a CacheOutOfSpace error that carries only the resource name and passes extraPayload
	/// back unchanged. With no errorCallback the out-of-space case is silently dropped.
	/// </summary>
	protected virtual void NotifyCacheOutOfSpace(string resourceName, Action<ResourceError, List<object>> errorCallback, List<object> extraPayload) {
		if (errorCallback == null) {
			return;
		}
		ResourceError error = new ResourceError(resourceName, null, ResourceError.ResourceErrorType.CacheOutOfSpace, null, 0);
		errorCallback(error, extraPayload); 
	}

	public virtual ResourceFactory GetFactory() {
		return _resourceFactory;
	}
	
	public abstract void _resourceLoadComplete(ResourceLoader resourceLoader);
	public abstract void _resourceLoadError(ResourceLoader resourceLoader, ResourceError error);

	/// <summary>
	/// The pooled subclass returns the number of bytes it freed.
	/// </summary>
	public abstract uint _destroyUnused(float severity);

	public virtual void Reset() {
		this.Log("Reset()");
	}
	
	/// <summary>
	/// Runs the shared cache's StrongReferenceCleanables step first, then asks Unity to unload
	/// assets that nothing references any more.
	/// </summary>
	protected virtual void Flush() {
		_resourceCache.StrongReferenceCleanables();
		Resources.UnloadUnusedAssets();
	}
	
	public abstract void DebugDumpCacheContents();
}
