/*
 * Keeps one pool of handles per resource name and serves requests from it, starting a factory load
 * only on the first request for a name. Acquired handles go to the front of each pool, while
 * released and preloaded handles go just ahead of the first unused one. _releaseResource,
 * PossibleCacheHit and _destroyUnused depend on that ordering. While the first load is in flight,
 * later requests queue extra loaders in _activeResourceLoaders, and _resourceLoadComplete fills
 * them by cloning the pool archetype. Memory is tracked through the shared ResourceCache, which is
 * asked for space before clones and told how usage rises or falls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class PooledInternalResourceCache : InternalResourceCache {

	/// <summary>
	/// Load progress tops out at this value, and _destroyUnused treats handles at or above it as
	/// fully loaded.
	/// </summary>
	protected const float PROGRESS_LOAD_COMPLETE = 1f;

	/// <summary>
	/// _getResource looks pools up by ResourceName.FullName while other methods use the handle's
	/// Name, so the two must match for a resource.
	/// </summary>
	protected Dictionary<string, Pool> _pools;
	/// <summary>
	/// An entry exists for a name only while its first load is in flight. Its first loader is the
	/// one whose factory load was started, and later loaders are requests waiting to be cloned.
	/// </summary>
	protected Dictionary<string, List<ResourceLoader>> _activeResourceLoaders;
    
	public PooledInternalResourceCache() {
		_pools = new Dictionary<string, Pool>();
		_activeResourceLoaders = new Dictionary<string, List<ResourceLoader>>();
	}
	
	/// <summary>
	/// Linked list of every handle for one name, plus an archetype handle that holds the loaded
	/// object used as the clone source. A plain foreach walks back to front, starting at the unused
	/// end; use GetForwardEnumerator to walk front to back.
	/// </summary>
	public class Pool : IEnumerable<LinkedListNode<ResourceHandle>>, ILoggable {
		private ResourceHandle _archetype;
		private LinkedList<ResourceHandle> _resourceHandles = new LinkedList<ResourceHandle>();
		
		public Pool() {
		}

		public ResourceHandle Archetype {
			get {
				return _archetype;
			}
			set {
				_archetype = value;
			}
		}
		
		public int Count {
			get {
				return _resourceHandles.Count;
			}
		}
		
		public IEnumerator<LinkedListNode<ResourceHandle>> GetEnumerator() {
			LinkedListNode<ResourceHandle> node = _resourceHandles.Last;
			while (node != null) {
				yield return node;
				node = node.Previous;
			}
		}

		public IEnumerator<LinkedListNode<ResourceHandle>> GetForwardEnumerator() {
			LinkedListNode<ResourceHandle> node = _resourceHandles.First;
			while (node != null) {
				yield return node;
				node = node.Next;
			}
		}

		IEnumerator IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}
		
		/// <summary>
		/// Returns the pool's own list, so edits made through it change the pool.
		/// </summary>
		public LinkedList<ResourceHandle> GetHandles() {
			return _resourceHandles;
		}
		
		/// <summary>
		/// Returns a snapshot copy, so callers can iterate it while the pool changes.
		/// </summary>
		public List<ResourceHandle> GetHandleList() {
			return new List<ResourceHandle>(_resourceHandles);
		}
		
		public List<ResourceHandle> GetHandleListReversed() {
			List<ResourceHandle> handleList = GetHandleList();
			handleList.Reverse();
			return handleList;
		}
		
		public LinkedListNode<ResourceHandle> GetFirst() {
			return _resourceHandles.First;
		}
		
		public ResourceHandle GetFirstHandle() {
			return _resourceHandles.First != null ? _resourceHandles.First.Value : null;
		}
		
		public LinkedListNode<ResourceHandle> GetLast() {
			return _resourceHandles.Last;
		}
		
		public ResourceHandle GetLastHandle() {
			return _resourceHandles.Last != null ? _resourceHandles.Last.Value : null;
		}
		
		public void AddFirst(LinkedListNode<ResourceHandle> node) {
			_resourceHandles.AddFirst(node);
		}
		
		public void AddFirst(ResourceHandle resourceHandle) {
			_resourceHandles.AddFirst(resourceHandle);
		}

		public void AddLast(LinkedListNode<ResourceHandle> node) {
			_resourceHandles.AddLast(node);
		}

		public void AddLast(ResourceHandle resourceHandle) {
			_resourceHandles.AddLast(resourceHandle);
		}

		public void AddBefore(LinkedListNode<ResourceHandle> node, ResourceHandle resourceHandle) {
			_resourceHandles.AddBefore(node, resourceHandle);
		}
		
		public void AddAfter(LinkedListNode<ResourceHandle> node, ResourceHandle resourceHandle) {
			_resourceHandles.AddAfter(node, resourceHandle);
		}
		
		public void Remove(LinkedListNode<ResourceHandle> node) {
			_resourceHandles.Remove(node);
		}
		
		public void Remove(ResourceHandle resourceHandle) {
			_resourceHandles.Remove(resourceHandle);
		}
		
		/// <summary>
		/// Each non-null handle is destroyed in its own try, so one that throws is logged and the
		/// rest are still destroyed before the list is cleared.
		/// </summary>
		public void Reset() {
			foreach (ResourceHandle handle in _resourceHandles)
			{
				if (handle == null)
					continue;
				
				try
				{
					handle._destroy();
				}
				catch(Exception e)
				{
					this.LogError("Reset() exception destroying ResourceHandle for resource '" + handle.Name + "': " + e.ToString());
				}
			}
			
			_resourceHandles.Clear();
		}
		
		/// <summary>
		/// Scans front to back and returns the first node with a refcount of zero or less, or null
		/// when every handle is in use. Callers insert before this node to keep unused handles
		/// grouped at the back.
		/// </summary>
		public LinkedListNode<ResourceHandle> FindFirstUnusedResource() {
			if (_resourceHandles == null) {
				return null;
			}
			IEnumerator<LinkedListNode<ResourceHandle>> forwardIterator = GetForwardEnumerator();
			while(forwardIterator.MoveNext()) {
				LinkedListNode<ResourceHandle> node = forwardIterator.Current;
				ResourceHandle resourceHandle = node.Value;
				if (resourceHandle.GetRefCount() <= 0) {
					return node;
				}
			}
			return null;
		}
	}
	
	/// <summary>
	/// Chooses one of three paths depending on whether a pool and a loader list exist for the name.
	/// When loaders exist but no pool does, no branch matches and null is returned. A returned
	/// handle may still be loading, in which case its callbacks fire later.
	/// </summary>
	public override ResourceHandle _getResource(ResourceName name, Action<ResourceHandle, List<object>> finalCallback=null, Action<ResourceHandle, float> progressCallback=null, Action<ResourceError, List<object>> errorCallback=null, List<object> extraPayload=null, bool preload=false, bool enabled=true) {
		ResourceHandle resourceHandle = null;
		string resourceName = name.FullName;

		Pool pool = GetPoolForResource(resourceName);
		List<ResourceLoader> resourceLoaderList = GetResourceLoadersForResource(resourceName);
	
		// if Pool is empty - this is a compulsory cache miss
		if (pool == null && resourceLoaderList == null) {
			resourceHandle = _newResourceHandle(name.FullName);
			ResourceLoader resourceLoader = _newResourceLoader(resourceHandle, _resourceFactory, this, finalCallback, progressCallback, errorCallback, extraPayload, preload, enabled);
			CompulsoryCacheMiss(resourceHandle, resourceLoader);
		} 
		// if there is a Pool and No resourceLoader - possible cache hit
		else if (pool != null && resourceLoaderList == null) {
			resourceHandle = PossibleCacheHit(resourceName, progressCallback, finalCallback, extraPayload, preload, enabled); 
			// if null, not a cache hit, so clone first unused handle
			if (resourceHandle == null) {
				// Creates a fresh handle for PartialCacheHitNeedsClone to fill by cloning; that
				// method returns null instead if no space can be found.
				resourceHandle = _newResourceHandle(name.FullName);
				resourceHandle = PartialCacheHitNeedsClone(resourceHandle, _resourceFactory, progressCallback, finalCallback, errorCallback, extraPayload, preload, enabled);
			}
		} 
		// if there is a Pool, and there is a resourceLoader - this is a cache miss while it is still being loaded
		// however it is possible for the Pool.archetype to be still null
		else if (pool != null && resourceLoaderList != null) {
			// The new handle only reserves a place in the pool here; its content is cloned in when
			// the first load completes.
			resourceHandle = _newResourceHandle(name.FullName);
			ResourceLoader resourceLoader = _newResourceLoader(resourceHandle, _resourceFactory, this, finalCallback, progressCallback, errorCallback, extraPayload, preload, enabled);
			CacheMissChainedLoad(resourceHandle, resourceLoader);
		}
		return resourceHandle;
	}
	
	protected Pool GetPoolForResource(string resourceName) {
		Pool pool = null;
		_pools.TryGetValue(resourceName, out pool);
		return pool;
	}
	
	protected List<ResourceLoader> GetResourceLoadersForResource(string resourceName) {
		List<ResourceLoader> resourceLoaderList = null;
		_activeResourceLoaders.TryGetValue(resourceName, out resourceLoaderList);
		return resourceLoaderList;
	}
	
	/// <summary>
	/// Creates the pool and the loader list for a name, then starts the factory load.
	/// Dictionary.Add throws on a duplicate name, so this must run only when neither entry exists,
	/// which _getResource checks.
	/// </summary>
	protected void CompulsoryCacheMiss(ResourceHandle resourceHandle, ResourceLoader resourceLoader) {
		// create the resourceCache pool		
		Pool resourceTypePool = new Pool();
		
		// A preloaded handle keeps a zero refcount, so once loaded it counts as unused and can be
		// reused or destroyed.
		if (!resourceLoader.Preload) {
			resourceHandle._acquire();
		}
		resourceTypePool.AddFirst(resourceHandle);
		_pools.Add(resourceHandle.Name, resourceTypePool);
		
		List<ResourceLoader> resourceLoaders = new List<ResourceLoader>{resourceLoader};
		_activeResourceLoaders.Add(resourceHandle.Name, resourceLoaders);

		// The loaded object goes into a separate archetype handle, so later clones are made from
		// it rather than from the requester's handle.
		resourceLoader.OriginatingFactory.Load(resourceLoader, (UnityEngine.Object obj) => {
			resourceTypePool.Archetype = _newResourceHandle(resourceLoader.Handle.Name);
			resourceTypePool.Archetype._set(obj, true);
		});
	}
	
	/// <summary>
	/// Returns null straight away for a preload, which sends a preload on an existing pool down the
	/// clone path.
	/// </summary>
	protected ResourceHandle PossibleCacheHit(string resourceName, Action<ResourceHandle, float> progressCallback, Action<ResourceHandle, List<object>> finalCallback, List<object> extraPayload, bool preload, bool enabled) {
		ResourceHandle resourceHandle = null;
		if (preload) {
			return resourceHandle;
		}
		
		Pool pool = GetPoolForResource(resourceName);
		if (pool == null) {
			this.LogError("Error: no pool for resource '" + resourceName + "', cannot continue");
			return resourceHandle;
		}
		
		// The plain enumerator starts at the back, so the least recently released handle is tried
		// first. A handle with refcount zero or less is acquired and reused. A handle still
		// referenced is reused only when its GameObject has a disabled iGUI.iGUIElement, and it is
		// not acquired again.
		foreach (LinkedListNode<ResourceHandle> node in pool) {
			ResourceHandle tempHandle = node.Value;
			if (tempHandle.GetRefCount() > 0) {
				// Guard against deactivated (destroyed) pool handles, a rarity that actually
				// occurs with fair regularity.
				GameObject gameObject = (GameObject)tempHandle.Get();
				if (gameObject == null)
				{
					this.LogError("Error: pool contains already destroyed resource for name '" + tempHandle.Name + "'.");
					continue;
				}
				
				iGUI.iGUIElement iGUIElement = gameObject.GetComponent<iGUI.iGUIElement>();
				if (iGUIElement == null || iGUIElement.enabled) {
					continue;
				}
			}
			else {
				tempHandle._acquire();
			}

			// shuffle this handle to the front of the Pool's LinkedList
			pool.Remove(node);
			pool.AddFirst(node);
			
			// In both branches Clean runs while the handle has not been disabled: either after
			// Enable or before Disable.
			if (enabled) {
				tempHandle.Enable();
				tempHandle.Clean();
			}
			else {
				tempHandle.Clean();
				tempHandle.Disable();
			}

			// A hit reports completion synchronously, before _getResource returns.
			tempHandle._setLoadProgress(PROGRESS_LOAD_COMPLETE);
			
			if (progressCallback != null) {
				progressCallback(tempHandle, PROGRESS_LOAD_COMPLETE);
			}
			
			if (finalCallback != null) {			
				finalCallback(tempHandle, extraPayload);
			}
			
			resourceHandle = tempHandle;
			break;
		}
		return resourceHandle;
	}
	
	protected ResourceHandle PartialCacheHitNeedsClone(ResourceHandle resHandle, ResourceFactory resourceFactory, Action<ResourceHandle, float> progressCallback, Action<ResourceHandle, List<object>> finalCallback, Action<ResourceError, List<object>> errorCallback, List<object> extraPayload, bool preload, bool enabled) {
		Pool pool = GetPoolForResource(resHandle.Name);
		if (pool == null ) {
			this.LogError("Error: no pool for resource '" + resHandle.Name + "', cannot continue");
			return null;
		}
		
		// Before the first load finishes the archetype is unset, so the front handle serves as the
		// clone source.
		ResourceHandle resourceHandleToBeCloned = pool.Archetype;
		if (resourceHandleToBeCloned == null) {
			this.Log("No archetype for pool " + resHandle.Name + "; will use first object instead.");
			resourceHandleToBeCloned = pool.GetFirstHandle();
		}
		
		// Asks DestroyUnused with severity 0 for the instance size only when the cache reports too
		// little space, then checks again. A clone that still does not fit fails with
		// CacheOutOfSpace.
		if (!this.ResourceCache.HasSpaceFor(resourceHandleToBeCloned.GetInstanceSizeBytes())) {
			this.ResourceCache.DestroyUnused(0.0f, resourceHandleToBeCloned.GetInstanceSizeBytes());
		}
		
		if (this.ResourceCache.HasSpaceFor(resourceHandleToBeCloned.GetInstanceSizeBytes())) {	
			resourceFactory.Clone(resourceHandleToBeCloned, resHandle);
			
			// if we aren't preloading, acquire the clone and place it at the beginning of the pool
			if (!preload) {
				resHandle._acquire();
				pool.AddFirst(resHandle);
			}
			// if we are preloading, position it before the first unused resource 
			else {
				// A preloaded clone stays unacquired and goes just ahead of older unused handles,
				// so those older ones are reached first when destroying from the back.
				LinkedListNode<ResourceHandle> firstUnusedResourceNode = pool.FindFirstUnusedResource();
				if (firstUnusedResourceNode != null) {
					pool.AddBefore(firstUnusedResourceNode, resHandle);
				}
				else // if there are no unused resources, the list must be full, so add it to the end
				{
					pool.AddLast(resHandle);
				}
			}
			
			if (!preload && enabled) {
				resHandle.Enable();
				resHandle.Clean();
			}
			else
			{
				resHandle.Clean();
				resHandle.Disable();
			}
			
			// Each clone is charged its instance size, whereas the first load of a name is charged
			// the base size.
			ResourceCache._memoryUsageIncreased(resHandle.GetInstanceSizeBytes());
			
			resHandle._setLoadProgress(PROGRESS_LOAD_COMPLETE);
			if (progressCallback != null) {
				progressCallback(resHandle, PROGRESS_LOAD_COMPLETE);
			}
			if (finalCallback != null) {
				finalCallback(resHandle, extraPayload);
			}
		}
		else
		{
			// The new handle is dropped, so _getResource returns null after the error callback has
			// run.
			string resHandleName = resHandle.Name;
			resHandle = null;
			NotifyCacheOutOfSpace(resHandleName, errorCallback, extraPayload);
		}
		return resHandle;
	}
	
	/// <summary>
	/// Reserves a pool slot for a request made while the first load is in flight; no new factory
	/// load starts. _getResource calls this only when the loader list exists, so that list is not
	/// null here.
	/// </summary>
	protected void CacheMissChainedLoad(ResourceHandle resHandle, ResourceLoader resLoader) {
		Pool pool = GetPoolForResource(resHandle.Name);
		if (pool == null ) {
			this.LogError("Error: no pool for resource '" + resHandle.Name + "', cannot continue");
			return;
		}
		
		List<ResourceLoader> resLoaderList = GetResourceLoadersForResource(resHandle.Name);
		
		if (!resLoader.Preload) {
			resHandle._acquire();
			pool.AddFirst(resHandle);
		}
		else
		{
			LinkedListNode<ResourceHandle> firstUnusedResourceNode = pool.FindFirstUnusedResource();
			if (firstUnusedResourceNode != null) {
				pool.AddBefore(firstUnusedResourceNode, resHandle);
			}
			else // if there are no unused resources, the list must be full, so add it to the end
			{
				pool.AddLast(resHandle);
			}
		}
		
		resLoaderList.Add(resLoader);
	}
	
	/// <summary>
	/// Returns true when the finished load fits, freeing unused handles first if needed. If the
	/// pool holds a single handle, as on the first load of a name, the archetype's base size is
	/// requested; otherwise the loaded handle's instance size is requested. On failure the loaded
	/// handle is removed and destroyed, the pool is dropped if it is now empty, and the loader's
	/// error callback is told CacheOutOfSpace.
	/// </summary>
	protected bool EvictFromPoolCacheIfNoSpace(ResourceLoader resourceLoader) {
		Pool pool = GetPoolForResource(resourceLoader.Handle.Name);
		
		uint iSizeRequested = pool.Count == 1 ? pool.Archetype.GetBaseSizeBytes() : resourceLoader.Handle.GetInstanceSizeBytes();
		if (ResourceCache.HasSpaceFor(iSizeRequested)) {
			return true;
		}
		
		// Success here depends on the freed byte count returned by DestroyUnused reaching the
		// request; HasSpaceFor is not asked again.
		uint iSizeDestroyed = _resourceCache.DestroyUnused(0, iSizeRequested);
		if (iSizeDestroyed >= iSizeRequested) {									
			return true;
		} 
		
		pool.Remove(resourceLoader.Handle);
		resourceLoader.Handle._destroy();
		if (pool.Count == 0) {
			_pools.Remove(resourceLoader.Handle.Name);
		}
		
		NotifyCacheOutOfSpace(resourceLoader.Handle.Name, resourceLoader._invokeErrorCallback, resourceLoader.ExtraPayload);
		return false;
	}

	/// <summary>
	/// Each pool and each loader is reset inside its own try, so a failure is logged and the others
	/// still run. Both maps are cleared afterwards in every case.
	/// </summary>
	public override void Reset() {
		base.Reset();
		
		if(_pools != null)
		{
			foreach (KeyValuePair<string, Pool> kvp in _pools)
			{
				string resourceType = kvp.Key;
				Pool pool = kvp.Value;
				try
				{
					pool.Reset();
				}
				catch(Exception e)
				{
					this.LogError("Reset() exception resetting pool for resource type '" + resourceType + "': " + e.ToString());
				}
			}
			
			_pools.Clear();
		}
		
		if(_activeResourceLoaders != null)
		{
			foreach (KeyValuePair<string, List<ResourceLoader>> kvp in _activeResourceLoaders)
			{
				string resourceLoaderType = kvp.Key;
				List<ResourceLoader> resourceLoaderList = kvp.Value;
				try
				{
					if (resourceLoaderList != null && resourceLoaderList.Count > 0) {
						foreach (ResourceLoader resourceLoader in resourceLoaderList)
						{
							if (resourceLoader.Handle == null)
								continue;
							
							try
							{
								resourceLoader.Reset();
							}
							catch(Exception e)
							{
								this.LogError("Reset() exception resetting ResourceLoader '" + resourceLoader + "': " + e.ToString());
							}
						}
			
					}
				}
				catch (Exception e) {
					this.LogError("Reset() exception processing ResourceLoader for resource type '" + resourceLoaderType + "': " + e.ToString());
				}
			}
			
			_activeResourceLoaders.Clear();
		}
	}
	
	/// <summary>
	/// The factory calls this when the started load finishes. The map entry is removed before
	/// anything else, so later requests for this name take the pool path.
	/// </summary>
	public override void _resourceLoadComplete(ResourceLoader resourceLoader) {
		List<ResourceLoader> resourceLoaderList = GetResourceLoadersForResource(resourceLoader.Handle.Name);
		if (resourceLoaderList.Count == 0) {
			this.LogError("A resource completed loading but it could not be found in the currentlyLoadingResources. This is most likely a bug in the ResourceCache system!");
			resourceLoaderList.Add(resourceLoader);
			return;
		}
		
		// Only the requester's loader exists. After the space check its base size is charged, and
		// the shared cache runs its callbacks.
		if (resourceLoaderList.Count == 1) {
			// remove from resource loader list
			resourceLoaderList.Remove(resourceLoader);
			_activeResourceLoaders.Remove(resourceLoader.Handle.Name);	
			
			// check for space and eject pool cache items if needed
			if (!EvictFromPoolCacheIfNoSpace(resourceLoader)) {
				return;
			}
			
			// if loaded for preloading, disable loaded resource
			if (resourceLoader.Preload || !resourceLoader.Enabled) {
				resourceLoader.Handle.Disable();
			}
			
			// upate the memory usage with the loaded resource bytes
			_resourceCache._memoryUsageIncreased(resourceLoader.Handle.GetBaseSizeBytes());
			
			// finally, do the callbacks for progress and complete
			_resourceCache._singleResourceLoadComplete(resourceLoader.Handle, resourceLoader._invokeFinalCallback, resourceLoader.ExtraPayload);
		}
		else {
			// remove from resource loader list
			_activeResourceLoaders.Remove(resourceLoader.Handle.Name);	
			resourceLoaderList.Remove(resourceLoader);
			
			// check for space and eject pool cache items if needed
			if (!EvictFromPoolCacheIfNoSpace(resourceLoader)) {
				// If the loaded object did not fit, each waiting loader's handle is removed from
				// the pool and its error callback is told CacheOutOfSpace.
				while (resourceLoaderList.Count > 0) {
					ResourceLoader tempResourceLoader = resourceLoaderList[0];
					resourceLoaderList.RemoveAt(0);
					Pool pool = GetPoolForResource(tempResourceLoader.Handle.Name);
					if (pool == null) {
						this.LogError("Could not find pool for resource '" + tempResourceLoader.Handle.Name + "', bailing!");
						return;
					}
					
					pool.Remove(tempResourceLoader.Handle);
					NotifyCacheOutOfSpace(tempResourceLoader.Handle.Name, tempResourceLoader._invokeErrorCallback, tempResourceLoader.ExtraPayload);
				}
				return;
			}
			
			// upate the memory usage with the loaded resource bytes
			_resourceCache._memoryUsageIncreased(resourceLoader.Handle.GetBaseSizeBytes());
			
			// do the callbacks for progress and complete from the originating resourceLoader
			_resourceCache._singleResourceLoadComplete(resourceLoader.Handle, resourceLoader._invokeFinalCallback, resourceLoader.ExtraPayload);
			
			
			// clone the remaining resources from the returned originatingResourceLoader
			Pool tempPool = GetPoolForResource(resourceLoader.Handle.Name);
			while (resourceLoaderList.Count > 0) {
				ResourceLoader tempResourceLoader = resourceLoaderList[0];
				resourceLoaderList.RemoveAt(0);
				
				ResourceHandle resourceHandleToBeCloned = tempPool.Archetype;
			
				// Uses the same free-then-recheck as PartialCacheHitNeedsClone; a waiting loader
				// that still does not fit gets CacheOutOfSpace.
				if (!this.ResourceCache.HasSpaceFor(resourceHandleToBeCloned.GetInstanceSizeBytes())) {
					this.ResourceCache.DestroyUnused(0.0f, resourceHandleToBeCloned.GetInstanceSizeBytes());
				}
				
				if (this.ResourceCache.HasSpaceFor(resourceHandleToBeCloned.GetInstanceSizeBytes())) {	
					tempResourceLoader.OriginatingFactory.Clone(resourceHandleToBeCloned, tempResourceLoader.Handle);
					
					// Enabled only when the waiting request was neither a preload nor asked for a
					// disabled object.
					if (!tempResourceLoader.Preload && tempResourceLoader.Enabled) {
						tempResourceLoader.Handle.Enable();
						tempResourceLoader.Handle.Clean();
					}
					else
					{
						tempResourceLoader.Handle.Clean();
						tempResourceLoader.Handle.Disable();
					}
					
					ResourceCache._memoryUsageIncreased(resourceLoader.Handle.GetInstanceSizeBytes());
		
					// finally, do the callbacks for progress and complete
					tempResourceLoader.Handle._setLoadProgress(PROGRESS_LOAD_COMPLETE);
					// Waiting loaders are called back directly here, while the first loader went
					// through the shared cache.
					tempResourceLoader._invokeProgressCallback(PROGRESS_LOAD_COMPLETE);
					tempResourceLoader._invokeFinalCallback(tempResourceLoader.ExtraPayload);
				}
				else
				{
					NotifyCacheOutOfSpace(tempResourceLoader.Handle.Name, tempResourceLoader._invokeErrorCallback, tempResourceLoader.ExtraPayload);
				}
			}		
		}
	}

	/// <summary>
	/// Acts only once the refcount has reached zero; a handle still held elsewhere is left in place
	/// and stays enabled.
	/// </summary>
	public override void _releaseResource(ResourceHandle resourceHandle) {
		if (resourceHandle.GetRefCount() > 0) {
			return;
		}
		
		// shuffle the resource to the back of the Pool's list
		Pool pool = GetPoolForResource(resourceHandle.Name);
		if (pool != null) {
			// LinkedList.Remove by value removes the first matching node, and the handle then goes
			// back in just ahead of the first unused one. Example, front to back [A used, D used,
			// B unused]: releasing A gives [D, B], then [D, A, B], so B is still reached before A
			// when destroying from the back.
			pool.Remove(resourceHandle);
			
			// this allows preloaded resources to stay in the LRU queue and not defs over-priorizitized in the cache 
			LinkedListNode<ResourceHandle> firstUnusedResourceNode = pool.FindFirstUnusedResource();
			if (firstUnusedResourceNode != null) {
				pool.AddBefore(firstUnusedResourceNode, resourceHandle);
			}
			else // if there are no unused resources, the list must be full, so add it to the end
			{
				pool.AddLast(resourceHandle);
			}

		}

		// finally, if the ref count is zero, disable the object so it calls OnEnabled/OnDisabled on its components
		resourceHandle.Disable();
	}
	
	/// <summary>
	/// For each pool, counts the unused run at the back and destroys up to severity times that
	/// many, with a minimum of one, walking from the back. Example with 3 unused at the tail:
	/// severity 0.5 gives (int)1.5 = 1, severity 0 gives 1, and severity 1 gives 3. Returns the
	/// total bytes freed across all pools.
	/// </summary>
	public override uint _destroyUnused(float severity) {
		uint iTotalBytesDestroyed = 0;	
		
		List<string> resourceTypesThatAreEmptyNowToBeRemoved = new List<string>();
		
		// for each pool in the cache, destroy unused resources
		foreach (KeyValuePair<string, Pool> poolKVP in _pools) {
			
			Pool resourcePool = poolKVP.Value;
			if (resourcePool == null) {
				continue;
			}
			
			int unloadedObjectCountInPool = 0;
			int objectCountToBeRemoved = 0;
			unloadedObjectCountInPool = CountUnusedResourcesInPool(resourcePool);
			objectCountToBeRemoved = Mathf.Max(1, (int)(unloadedObjectCountInPool * severity));
			
			List<LinkedListNode<ResourceHandle>> resourceHandlesToRemove = new List<LinkedListNode<ResourceHandle>>();
			foreach (LinkedListNode<ResourceHandle> node in resourcePool) {
				ResourceHandle resourceHandle = node.Value;
				// always check load progress first because some items can have refcount==0 and load progress==0 
				if (resourceHandle.GetLoadProgress() >= PROGRESS_LOAD_COMPLETE && resourceHandle.GetRefCount() == 0 && !resourceHandle.Critical) {
					uint beforeDestroyMB = 0;
					if (_resourceCache.IsDebugEnabled()) {
						// 1048576 bytes make one MB; integer division truncates.
						beforeDestroyMB = _resourceCache.GetMemoryUsageBytes() / 1048576;
					}
					
					resourceHandlesToRemove.Add(node);
					
					// when destroying, if resource has instances, just get instance size, otherwise use the Base Size
					uint resourceBytes = (resourcePool.Count - resourceHandlesToRemove.Count) > 0 ? resourceHandle.GetInstanceSizeBytes() : resourceHandle.GetBaseSizeBytes();
					resourceHandle._destroy();
					_resourceCache._memoryFreed(resourceBytes);
					
					if (_resourceCache.IsDebugEnabled()) {
						this.Log("PooledInternalResourceCache::_destroyUnused() (destroying resource) called for resource name: " + resourceHandle.Name + " MonoHeapSize: " + UnityEngine.Profiling.Profiler.GetMonoHeapSize()/1048576 + "MB, MonoUsedSize: " + UnityEngine.Profiling.Profiler.GetMonoUsedSize()/1048576 + "MB, Resource Cache mem use(before): " + beforeDestroyMB + "MB, Resource Cache mem use(after):  " + _resourceCache.GetMemoryUsageBytes()/1048576 + "MB");
					}        
					  
					iTotalBytesDestroyed += resourceBytes;
					objectCountToBeRemoved--;
					if (objectCountToBeRemoved <= 0) {
						// always exit early once we've destroyed or (failed to destroy X) total instances of this resource
						break;
					}
				}
				else if (resourceHandle.GetLoadProgress() < PROGRESS_LOAD_COMPLETE && resourceHandle.GetRefCount() > 0) {
					// early out for iteration, we hit a resource that is used and not completely loaded (in the process of loading)
					break;
				}
			}
			
			// Removal waits until after the loop because LinkedList.Remove clears a node's
			// Previous link, which would stop the backward walk.
			foreach (LinkedListNode<ResourceHandle> node in resourceHandlesToRemove) {
				resourcePool.Remove(node);
			}
			
			if (resourcePool.Count == 0) {
				resourceTypesThatAreEmptyNowToBeRemoved.Add(poolKVP.Key);
			}	
		}
		
		// Empty pools are dropped after the loop because a Dictionary cannot be changed while it
		// is being enumerated.
		foreach (string resourceName in resourceTypesThatAreEmptyNowToBeRemoved) {
			_pools.Remove(resourceName);
		}
		
		if (_resourceCache.IsDebugEnabled()) {
			DebugDumpCacheContents();
		}
		
		return iTotalBytesDestroyed;
	}
	
	/// <summary>
	/// Counts only the unbroken run of unused handles from the back and stops at the first used
	/// one; unused handles nearer the front are not counted.
	/// </summary>
	protected int CountUnusedResourcesInPool(Pool pool) {
		int count = 0;
		foreach (LinkedListNode<ResourceHandle> node in pool) {
			if (node.Value.GetRefCount() <= 0) {
				count++;
			}
			else {
				break;
			}
		}
		return count;
	}
	/// <summary>
	/// Destroys the failed handle and drops the pool for its name. It reads the loader list before
	/// removing the map entry, then passes the same error to each queued loader in order.
	/// </summary>
	public override void _resourceLoadError(ResourceLoader resourceLoader, ResourceError error) {
		resourceLoader.Handle._destroy();
		
		_pools.Remove(resourceLoader.Handle.Name);
		
		List<ResourceLoader> resourceLoaderList = GetResourceLoadersForResource(resourceLoader.Handle.Name);
		
		_activeResourceLoaders.Remove(resourceLoader.Handle.Name);	
		
		while (resourceLoaderList.Count > 0) {
			ResourceLoader tempResourceLoader = resourceLoaderList[0];
			resourceLoaderList.RemoveAt(0);
			tempResourceLoader._invokeErrorCallback(error, tempResourceLoader.ExtraPayload);
		}
	}
	
	/// <summary>
	/// Logs one line per pool and one per in-flight name. Sizes are whole MB from integer division,
	/// so anything under 1 MB shows as 0.
	/// </summary>
	public override void DebugDumpCacheContents() {
		this.Log("----------Begin Internal Pooled Cache Contents Dump----------");
		foreach (KeyValuePair<string, Pool> kvp in _pools) {
			string poolBytes = "[ " + kvp.Key + " ] Handles = ";
			foreach (ResourceHandle resourceHandle in kvp.Value.GetHandleList()) {
				poolBytes = poolBytes + "RefCount:" + resourceHandle.GetRefCount() + ", Critical:" + resourceHandle.Critical + ", Instance size:" + resourceHandle.GetInstanceSizeBytes()/1048576 + "MB" + " | ";
			}
			this.Log(poolBytes);
		}
		
		foreach (KeyValuePair<string, List<ResourceLoader>> kvp in _activeResourceLoaders) {
			string resourceLoadersBytes = "[ " + kvp.Key + " ] Loaders = ";
			string subString = string.Empty;
			foreach (ResourceLoader temp in kvp.Value) {
				// The separator goes only between entries, not before the first.
				if (string.IsNullOrEmpty(subString)) {
					subString = subString + "Preloading:" + temp.Preload  + ", Enabled:" + temp.Enabled + ", Originating Factory:" + temp.OriginatingFactory.GetType().Name; 
				}
				else {
					subString = subString + " | " + "Preloading:" + temp.Preload  + ", Enabled:" + temp.Enabled + ", Originating Factory:" + temp.OriginatingFactory.GetType().Name; 
				}
				
			}
			resourceLoadersBytes = resourceLoadersBytes + subString;
			this.Log(resourceLoadersBytes);
		}
		this.Log("----------End Internal Pooled Cache Contents Dump----------");
	}
}
