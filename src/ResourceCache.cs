using System;
using System.Collections.Generic;
using UnityEngine;
using iGUI;

/// <summary>
/// Front door for resource requests. It sends each request to the internal cache registered for the
/// name's type, and it keeps an estimated byte count against a memory limit.
/// </summary>
public class ResourceCache : MonoBehaviour, ILifecycleAware, ILoggable
{
    public const uint ONE_MB = 1048576;         // Sure, this constant is 1 << 20, but not everyone knows this
    public const uint ONE_GB = 1073741824;      // Sure, this constant is 1 << 30, but not everyone knows this
    public const uint FOUR_GB = 4294967295;     // Hard memory limit

    // Ridiculous to try and mangage memory in containers less than this size
    private const uint MIN_MEM_LIMIT = 150000000;            
    // Devices with 800MB of ram or less are treated as low memory devices
    private const uint MIP_MAP_MEMORY_LIMIT = 800 * ONE_MB; 
    
    private static readonly Type INTERNAL_RESOURCE_CACHE_TYPE = typeof(InternalResourceCache);

    [Inject]
    private IInjector _injector;
    [Inject]
    private LifecycleController _lifecycleController;
    [Inject]
    private MemoryManager _memoryManager;

    private static ResourceCache _instance;

    bool _debugEnabled = false;
    private bool _isLowMemoryDevice;

    private Dictionary<string, InternalResourceCache> _registeredResourceCaches = new Dictionary<string, InternalResourceCache>();
    
    private uint memoryLimitBytes = 200 * ONE_MB;         // try and keep us under 200 megs by default
    private uint currentMemoryUsageBytes = 0;

    
    private Font[] FontsToRetain = null;
    private GUIStyle[] StylesToRetain = null;
    private GUIStyleState[] StatesToRetain = null;
    private Texture2D[] TexturesToRetain = null;

    private EnvironmentLightmapIndices _lightmap;

    #region public static methods

    public static ResourceCache Instance
    {
        get
        {
            // Resolved lazily through the injector. Reset clears this field, so the next access
            // resolves it again.
            return _instance ?? (_instance = Injector.Instance.Get<ResourceCache>());
        }
    }

    public static bool IsInitialized
    {
        get
        {
            return _instance != null;
        }
    }

    #endregion

    #region ILifecycleAware Implementation

    public void Initialize(Dictionary<string, Type> cachesToRegister = null)
    {
        // The cap is set before the low-memory handler is hooked up and before any caches are
        // registered.
        SetMemoryCap();
        // OnLowMemory() is called whenever the sytem is running out of memory.
        // We must pass this on so that cache objects can know about it and react appropriately
        _memoryManager.LowMemoryWarningEvent += HandleLowMemoryWarningEvent;

        if (cachesToRegister != null)
        {
            // Register the internal caches
            RegisterInternalCaches(cachesToRegister);
        }            
    }

    #endregion

    #region ILifecycle

    /// <summary>
    /// Destroys all cached objects, drops every registered internal cache and clears the singleton.
    /// Caches must be registered again afterwards.
    /// </summary>
    public void Reset()
    {
        // Destroy any gameobjects we've created
        this.DestroyAll();
        
        // Blow away any registered internal caches
        _registeredResourceCaches.Clear();

        // Clear our singleton reference so that next time around it'll be recreated
        _instance = null;
    }
    #endregion

    // When idle, survey the cached objects and destroy things that aren't being used.
    // The severity controls which objects die if the objects are in pools.
    // severity = 0 => objects that aren't being used, but will probably be needed in the future stick around in pools.
    // severity = 1 => render all objects release which are not being explicitly held on to.  Release everything in a pool.
    // This will not destroy an object which the user holds a handle to.
    // This will not destroy unused assets, for that you need to call UnloadUnusedAssets(), which will garbage collect unused
    // assets AND destroy any objects which the user may hold a handle to but don't exist in the scene.  If this is done directly
    // after calling destroyUnused(1.0) then there will likely not any noticable performance hiccup.
    public uint DestroyUnused(float severity = 0.0f, uint makeRoomForBytes = 0)
    {
        uint bytesFreed = 0;

        if (makeRoomForBytes > 0)
        {
            uint lastMemFreed = 0;
            // Repeats full passes over all caches until enough is freed or a pass frees nothing.
            // Then it stops, even if it is still short of makeRoomForBytes.
            do
            {
                lastMemFreed = 0;
                foreach (InternalResourceCache cache in _registeredResourceCaches.Values)
                {
                    uint memFreed = cache._destroyUnused(severity);
                    bytesFreed += memFreed;
                    lastMemFreed += memFreed;
                    // The caches know about how memory usage impacts priority in the pools, so we only need to go through 
                    // the items until we've got enough space for the caller, rather than getting every last resource possible
                    // at a lower priorty.
                    if (bytesFreed >= makeRoomForBytes)
                    {
                        // Retained UI assets are gathered before UnloadUnusedAssets runs, so the
                        // unload does not free them.
                        StrongReferenceCleanables();
                        Resources.UnloadUnusedAssets();
                        return bytesFreed;
                    }
                }
            }
            while (lastMemFreed > 0);
        }
        else
        {
            foreach (InternalResourceCache cache in _registeredResourceCaches.Values)
            {
                bytesFreed += cache._destroyUnused(severity);
            }
        }

        StrongReferenceCleanables();
        Resources.UnloadUnusedAssets();
        
        return bytesFreed;
    }
        
    // Sets the memory limit for resources.  If the cache ever needs to expand beyond this then
    // it will destroy unused objects until it has sufficient room.  If memory usage is entirely
    // dictated by objects which the user has references to, then this will be the effective limit.
    // If the cache is over limit, it will immeadiatly go through and delete unused objects until it comes back
    // under the limit.  This will only destory items that have a priority lower than the items that are being loaded.  If
    // the memory is being exceeded by items at higher priorities, then usage will continue to potentially expand beyond this limit
    // until an object with a higher priority needs to be loaded.
    public void SetMemoryLimitBytes(uint numBytes)
    {
        memoryLimitBytes = numBytes;
    }
    
    public uint GetMemoryLimitBytes()
    {
        return memoryLimitBytes;
    }

    public uint GetMemoryUsageBytes()
    {
        return currentMemoryUsageBytes;
    }

    // Returns true if there is room in the cache for the requested number of bytes
    public bool HasSpaceFor(uint numBytes)
    {
        // Uint addition: if the usage plus the request goes past uint.MaxValue, the sum wraps and
        // the check passes.
        if (currentMemoryUsageBytes + numBytes <= memoryLimitBytes)
        {
            return true;
        }

        return false;
    }    

    // Used to track the memory being used
    public void _memoryFreed(uint numBytes)
    {
        // Unsigned: freeing more than was recorded wraps to a very large value instead of going
        // negative.
        currentMemoryUsageBytes -= numBytes;
    }

    // this call can be used to update the memory consumption after an instance has been created
    public void _memoryUsageIncreased(uint numBytes)
    {
        currentMemoryUsageBytes += numBytes;
    }

    public void _singleResourceLoadComplete(ResourceHandle resourceHandle, Action<List<object>> callback, List<object> extraPayload)
    {
        callback(extraPayload);
    }
    
    public ResourceHandle GetResource(string name, Action<ResourceHandle, List<object>> finalCallback = null, Action<ResourceHandle, float> progressCallback = null, Action<ResourceError, List<object>> errorCallback = null, List<object> extraPayload = null, bool enabled = true)
    {        
        ResourceName resourceName = ResourceName.ParseResourceName(name);
        
        if (resourceName == null)
        {
            this.LogError("Detected bad resource name: " + name);

            if (errorCallback != null)
            {
                errorCallback.Invoke(new ResourceError("(invalid name)", null, ResourceError.ResourceErrorType.BadResourceName, null), extraPayload);
            }

            return null;
        }

        return GetResource(resourceName, finalCallback, progressCallback, errorCallback, extraPayload, enabled);
    }
   
    public ResourceHandle GetResource(ResourceName resName, Action<ResourceHandle, List<object>> finalCallback = null, Action<ResourceHandle, float> progressCallback = null, Action<ResourceError, List<object>> errorCallback = null, List<object> extraPayload = null, bool enabled = true)
    {
        if (_debugEnabled)
        {
            this.Log("GetResource() called for resource name: " + resName.FullName + " MonoHeapSize: " + (UnityEngine.Profiling.Profiler.GetMonoHeapSize() / ONE_MB) + "MB, MonoUsedSize: " + (UnityEngine.Profiling.Profiler.GetMonoUsedSize() / ONE_MB) + "MB, Resource Cache mem use: " + (GetMemoryUsageBytes() / ONE_MB) + "MB");
        }

        // resName is already dereferenced in the debug log above, so a null here only gets this
        // far while debugging is off.
        if (resName == null)
        {
            this.LogError("The ResourceName object was null, this means the resource name did not follow the naming convention!");

            if (errorCallback != null)
            {
                errorCallback(new ResourceError("(invalid name)", null, ResourceError.ResourceErrorType.BadResourceName, null), extraPayload);
            }

            return null;
        }
        
        InternalResourceCache internalCache;

        // The parsed name's TypeName is the lookup key. It must match the string used when the
        // internal cache was registered.
        bool foundin = _registeredResourceCaches.TryGetValue(resName.TypeName, out internalCache);

        if (foundin)
        {
            // false marks this as an ordinary request, not a preload. enabled is passed through.
            ResourceHandle toRet = internalCache._getResource(resName, finalCallback, progressCallback, errorCallback, extraPayload, false, enabled);

            return toRet;
        }

        this.LogError("There was no internal resource cache to handle the resource type: " + resName.TypeName + " (resource name " + resName.FullName + ")!");
        if (errorCallback != null)
        {
            errorCallback(new ResourceError(resName.FullName, null, ResourceError.ResourceErrorType.NoInternalCacheAvailable, null), extraPayload);
        }
        
        return null;
    }

    public ResourceCollection GetResources(List<string> names, Action<ResourceCollection, List<object>> finalCallback = null, Action<ResourceCollection, float> progressCallback = null, Action<ResourceError, List<object>> errorCallback = null, List<object> extraPayload = null, bool enabled = false, bool releaseAllOnError = true)
    {
        // The collection gets its own copy of the name list, so later changes to the caller's list
        // do not reach it.
        List<string> namesCopy = new List<string>(names);
        ResourceCollection col = new ResourceCollection(namesCopy, finalCallback, progressCallback, errorCallback, extraPayload, releaseAllOnError);
        foreach (string name in names)
        {            
            ResourceCollection.ResourceListener currentListener = new ResourceCollection.ResourceListener(col);
            // The name is registered with the collection before the request is made, because a
            // cache may call the listener back right away.
            col._resourceRequested(name, currentListener);
            ResourceHandle handle = GetResource(name, currentListener.FinalCallback, currentListener.ProgressCallback, currentListener.ErrorCallback, extraPayload, enabled);
            currentListener.ResourceHandle = handle;
        }
        return col;
    }
    
    // Causes the specified resource to be loaded (if it has not already been loaded), and preemptively added to a pool.
    // Note, this is no guarantee that the resource will exist in the future when requested -- the cache can and will try to 
    // reap preloaded resources if does not have room for new resources.  There is currently no way to preload a resource such that
    // it will absolutely be avaliable in the future.
    // This is only really usefel for things that can be loaded/instanced synchronously AND are needed very soon after being requested.
    // We preload this way primarily because invoking a callback when a resource that is already avaliable and we do not want
    // there to be an additional frame before the resource is usable
    public ResourceHandle PreloadResource(string name, Action<ResourceHandle, List<object>> finalCallback = null, Action<ResourceHandle, float> progressCallback = null, Action<ResourceError, List<object>> errorCallback = null, List<object> extraPayload = null )
    {
        ResourceName resourceName = ResourceName.ParseResourceName(name);

        if (resourceName == null)
        {
            this.LogError("Detected bad resource name " + name);
        }

        // A null parsed name is passed on, and the overload below reports it through
        // errorCallback.
        return PreloadResource(resourceName, finalCallback, progressCallback, errorCallback, extraPayload);
    }
    
    // Causes the specified resource to be loaded (if it has not already been loaded), and preemptively added to a pool.
    // Note, this is no guarantee that the resource will exist in the future when requested -- the cache can and will try to 
    // reap preloaded resources if does not have room for new resources.  There is currently no way to preload a resource such that
    // it will absolutely be avaliable in the future.
    // This is only really usefel for things that can be loaded/instanced synchronously AND are needed very soon after being requested.
    // We preload this way primarily because invoking a callback when a resource that is already avaliable and we do not want
    // there to be an additional frame before the resource is usable
    public ResourceHandle PreloadResource(ResourceName resName, Action<ResourceHandle, List<object>> finalCallback = null, Action<ResourceHandle, float> progressCallback = null, Action<ResourceError, List<object>> errorCallback = null, List<object> extraPayload = null)
    {
        if (resName == null)
        {
            this.LogError("The ResourceName object was null, this means the resource name did not follow the naming convention!");

            if (errorCallback != null)
            {
                errorCallback(new ResourceError("(invalid name)", null, ResourceError.ResourceErrorType.BadResourceName, null), extraPayload);
            }

            return null;
        }
        
        // check if there's a resource cache to handle the request..  if there's not, then report
        // an error
        InternalResourceCache internalCache;
        bool foundin = _registeredResourceCaches.TryGetValue(resName.TypeName, out internalCache);

        if (foundin)
        {
            // Told the resource to internally cache the item
            ResourceHandle toRet = internalCache._getResource(resName, finalCallback, progressCallback, errorCallback, extraPayload, true, true);

            return toRet;
        }

        this.LogError("There was no internal resource cache to handle the resource type: " + resName.TypeName + " (resource name " + resName.FullName + ")!");
        if (errorCallback != null)
        {
            errorCallback(new ResourceError(resName.FullName, null, ResourceError.ResourceErrorType.NoInternalCacheAvailable, null), extraPayload);
        }

        return null;
    }

    /// <summary>
    /// Returns null if creation or SetCacheType throws. The exception is logged, not rethrown.
    /// </summary>
    private InternalResourceCache InstantiateInternalCache(Type cacheType, ResourceName resourceName)
    {
        InternalResourceCache resourceCache = null;
        try
        {
            resourceCache = (InternalResourceCache)_injector.Get(cacheType);
            resourceCache.SetCacheType(resourceName);
        }
        catch (Exception e)
        {
            this.LogError("Exception instantiating cache of type '" + cacheType.Name + "': " + e);
        }

        return resourceCache;
    }
    
    // Registers an internal cache that actually handles the retrieval of the specified resource type name
    // The cacheType must derive from the InternalResourceCache class
    public void RegisterInternalCaches(Dictionary<string, Type> cachesToRegister)
    {
        foreach (var entry in cachesToRegister)
        {
            RegisterInternalCache(entry.Key, entry.Value);
        }
    }

    public void RegisterInternalCache(string resourceTypeName, Type cacheType)
    {
        // The first registration for a type name wins. Later ones are logged and ignored.
        if (IsCacheRegisteredForResourceType(resourceTypeName))
        {
            this.LogWarning("Cache already registered for type '" + resourceTypeName + "', skipping");
            return;
        }

        if (!INTERNAL_RESOURCE_CACHE_TYPE.IsAssignableFrom(cacheType))
        {
            this.LogError("RegisterInternalCache() failed, cache type '" + cacheType.Name + "' must be an instance of " + INTERNAL_RESOURCE_CACHE_TYPE.Name);
            return;
        }

        // A type-only name, with the other parts empty, which tells the new cache which resource
        // type it serves.
        ResourceName resName = new ResourceName(resourceTypeName, string.Empty, string.Empty, null);

        InternalResourceCache resourceCache = InstantiateInternalCache(cacheType, resName);

        RegisterInternalCache(resourceTypeName, resourceCache);
    }

    // Registers an internal cache that actually handles the retrieval of the specified resource type
    public void RegisterInternalCache(ResourceName handledResourceName, InternalResourceCache internalResourceCache)
    {
        RegisterInternalCache(handledResourceName.TypeName, internalResourceCache);
    }

    /// <summary>
    /// Dictionary.Add throws on a duplicate key. Only the string/Type overload checks for
    /// duplicates first.
    /// </summary>
    public void RegisterInternalCache(string handledResourceTypeName, InternalResourceCache internalResourceCache)
    {
        this.Log("Registering cache '" + handledResourceTypeName + "' -> " + internalResourceCache.GetType().Name);
        _lifecycleController.Register(internalResourceCache);
        _registeredResourceCaches.Add(handledResourceTypeName, internalResourceCache);
    }

    public bool IsCacheRegisteredForResourceType(ResourceName resourceName)
    {
        return _registeredResourceCaches.ContainsKey(resourceName.TypeName);
    }

    public bool IsCacheRegisteredForResourceType(string resourceTypeName)
    {
        return _registeredResourceCaches.ContainsKey(resourceTypeName);
    }
    
#region logging

    public bool IsDebugEnabled()
    {
        return _debugEnabled;
    }

    public void SetDebugEnabled(bool debugEnabled)
    {
        _debugEnabled = debugEnabled;
    }

    public void DebugDumpCacheContents()
    {
        foreach (InternalResourceCache resourceCache in _registeredResourceCaches.Values)
        {
            resourceCache.DebugDumpCacheContents();
        }
    }

    #endregion logging
    
    void HandleLowMemoryWarningEvent(object sender, LowMemoryWarningEventArgs args)
    {
        // if we're running out of memory, call unload on any unused resources that we know about
        // unused system resources will be handled by Unity itself

        long beforeUnload = currentMemoryUsageBytes;
        
        // We don't really have a way to clean preexisting assets, all we can kill off is things our resource cache holds explicit references to.
        DestroyUnused(1, 0);
        
        long afterunload = currentMemoryUsageBytes;
        this.Log("An estimated " + (beforeUnload - afterunload) + " bytes of memory were freed!");
    }

    /// <summary>
    /// Keeps fonts, iGUI styles, style states, their background textures and the lightmaps in use
    /// in fields, so that Resources.UnloadUnusedAssets finds them referenced. Each call replaces
    /// the previous set.
    /// </summary>
    public void StrongReferenceCleanables()
    {
        // Strongly reference cached objects that unity does not preserve
        FontsToRetain = Resources.FindObjectsOfTypeAll(typeof(Font)) as Font[];
        iGUIKnob[] knobs = Resources.FindObjectsOfTypeAll(typeof(iGUIKnob)) as iGUIKnob[];
        iGUIButton[] buttons = Resources.FindObjectsOfTypeAll(typeof(iGUIButton)) as iGUIButton[];
        iGUIProgressBar[] progBars = Resources.FindObjectsOfTypeAll(typeof(iGUIProgressBar)) as iGUIProgressBar[];
        iGUISlidePanel[] panels = Resources.FindObjectsOfTypeAll(typeof(iGUISlidePanel)) as iGUISlidePanel[];
        iGUILabel[] labels = Resources.FindObjectsOfTypeAll(typeof(iGUILabel)) as iGUILabel[];
        iGUITextfield[] textfields = Resources.FindObjectsOfTypeAll(typeof(iGUITextfield)) as iGUITextfield[];
        iGUITextarea[] textareas = Resources.FindObjectsOfTypeAll(typeof(iGUITextarea)) as iGUITextarea[];

        List<GUIStyle> tempStyles = new List<GUIStyle>();
        List<GUIStyleState> tempStates = new List<GUIStyleState>();
        List<Texture2D> tempTextures = new List<Texture2D>();

        foreach (iGUIButton tmpButton in buttons)
        {
            tempStyles.Add(tmpButton.style);

            tempStates.Add(tmpButton.style.normal);
            tempStates.Add(tmpButton.style.active);

            tempTextures.Add(tmpButton.style.normal.background);
            tempTextures.Add(tmpButton.style.active.background);
        }

        foreach (iGUIProgressBar tmpProgress in progBars)
        {
            tempStyles.Add(tmpProgress.fillStyle);
            tempStyles.Add(tmpProgress.emptyStyle);

            tempStates.Add(tmpProgress.fillStyle.normal);
            tempStates.Add(tmpProgress.fillStyle.active);
            tempStates.Add(tmpProgress.emptyStyle.normal);
            tempStates.Add(tmpProgress.emptyStyle.active);

            tempTextures.Add(tmpProgress.emptyStyle.normal.background);
            tempTextures.Add(tmpProgress.emptyStyle.active.background);
            tempTextures.Add(tmpProgress.fillStyle.normal.background);
            tempTextures.Add(tmpProgress.fillStyle.active.background);
        }

        foreach (iGUIKnob tmpKnob in knobs)
        {
            tempStyles.Add(tmpKnob.knobBackground);
            tempStyles.Add(tmpKnob.knobIndicator);

            tempStates.Add(tmpKnob.knobBackground.normal);
            tempStates.Add(tmpKnob.knobIndicator.normal);

            tempTextures.Add(tmpKnob.knobBackground.normal.background);
            tempTextures.Add(tmpKnob.knobIndicator.normal.background);
        }

        foreach (iGUISlidePanel tmpPanel in panels)
        {
            tempStyles.Add(tmpPanel.seperatorStyle);
            tempStyles.Add(tmpPanel.selectedStyle);
            tempStyles.Add(tmpPanel.nonSelectedStyle);

            tempStates.Add(tmpPanel.seperatorStyle.normal);
            tempStates.Add(tmpPanel.selectedStyle.normal);
            tempStates.Add(tmpPanel.nonSelectedStyle.normal);

            tempTextures.Add(tmpPanel.seperatorStyle.normal.background);
            tempTextures.Add(tmpPanel.selectedStyle.normal.background);
            tempTextures.Add(tmpPanel.nonSelectedStyle.normal.background);
        }

        foreach (iGUILabel tmpLabel in labels)
        {
            tempStyles.Add(tmpLabel.style);

            tempStates.Add(tmpLabel.style.normal);

            tempTextures.Add(tmpLabel.style.normal.background);
        }

        foreach (iGUITextfield tmpField in textfields)
        {
            tempStyles.Add(tmpField.style);

            tempStates.Add(tmpField.style.normal);

            tempTextures.Add(tmpField.style.normal.background);
        }

        foreach (iGUITextarea tmpArea in textareas)
        {
            tempStyles.Add(tmpArea.style);

            tempStates.Add(tmpArea.style.normal);

            tempTextures.Add(tmpArea.style.normal.background);
        }

        // Lightmaps are kept only while an EnvironmentLightmapIndices is registered.
        if (_lightmap != null)
        {
            List<Texture2D> maps = _lightmap.GetLightMapsInUse();

            foreach (Texture2D map in maps)
            {
                tempTextures.Add(map);
            }
        }

        StylesToRetain = tempStyles.ToArray();
        StatesToRetain = tempStates.ToArray();
        TexturesToRetain = tempTextures.ToArray();
    }

    public void RegisterEnvironmentLightmapIndices(EnvironmentLightmapIndices lightmap)
    {
        if (_lightmap != null)
        {
            this.LogError("Previously registered lightmap was not null when new one was registered.  Old: " 
                + _lightmap.gameObject.name + " new: " + lightmap.gameObject.name);
        }
        // A new registration replaces the old one even when an old one is present. The message is
        // only logged.
        _lightmap = lightmap;
    }

    public void ClearEnvironmentLightmapIndices()
    {
        if (_lightmap == null)
        {
            this.LogError("ClearEnvironmentLightmapIndices was called when no lightmap was registered");
        }
        _lightmap = null;
    }

    private void SetMemoryCap()
    {
        uint systemMemSize = (uint)SystemInfo.systemMemorySize;
        ulong systemMemBytes = (ulong)systemMemSize * ONE_MB;
        // The variable says three fourths, but the code divides by 3. For example, 4096 MB of RAM
        // gives about 1365 MB.
        ulong threeFourthsOf = systemMemBytes / 3;
        
        // Raises the limit only. A third of RAM below the 200 MB default leaves the default in
        // place.
        if (threeFourthsOf > memoryLimitBytes)
        {
            // Clamped to FOUR_GB, which is uint.MaxValue, so the cast cannot overflow.
            memoryLimitBytes = threeFourthsOf < FOUR_GB ? (uint)threeFourthsOf : FOUR_GB; // Just in case it's a 32+ bit system and over a TB, double-check
        }

        // Floors the limit at MIN_MEM_LIMIT, 150000000 bytes.
        if (memoryLimitBytes < MIN_MEM_LIMIT)
        {
            memoryLimitBytes = MIN_MEM_LIMIT;
        }

        // Devices at or below 800 MB of RAM are flagged as low memory.
        if (systemMemBytes <= MIP_MAP_MEMORY_LIMIT)
        {
            _isLowMemoryDevice = true;
        }

		this.Log("memory limit is set to " + (memoryLimitBytes / ONE_MB) + " MB");
    }

    public bool IsLowMemoryDevice()
    {
        return _isLowMemoryDevice;
    }
}
