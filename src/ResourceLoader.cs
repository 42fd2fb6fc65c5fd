using System;
using System.Collections.Generic;

/// <summary>
/// One outstanding request for a resource: the handle being filled, the factory that loads it, the
/// cache it belongs to, and the requester's callbacks.
/// </summary>
public class ResourceLoader : ILoggable
{
    public ResourceHandle Handle { get; private set; }
    public ResourceFactory OriginatingFactory { get; private set; }
    public InternalResourceCache OriginatingInternalResourceCache { get; private set; }
    public Action<ResourceHandle, List<object>> FinalCallback { get; private set; }
    public Action<ResourceHandle, float> ProgressCallback { get; private set; }
    public Action<ResourceError, List<object>> ErrorCallback { get; private set; }
    public List<object> ExtraPayload { get; private set; }
    public bool Preload { get; private set; }
    public bool Enabled { get; private set; }

    public ResourceLoader(ResourceHandle resourceHandle, ResourceFactory originatingFactory, InternalResourceCache originatingInternalResourceCache, Action<ResourceHandle, List<object>> finalCallback, Action<ResourceHandle, float> progressCallback = null, Action<ResourceError, List<object>> errorCallback = null, List<object> extraPayload = null, bool preload = false, bool enabled = true)
    {
        Handle = resourceHandle;
        OriginatingFactory = originatingFactory;
        OriginatingInternalResourceCache = originatingInternalResourceCache;
        FinalCallback = finalCallback;
        ProgressCallback = progressCallback;
        ErrorCallback = errorCallback;
        ExtraPayload = extraPayload;
        Preload = preload;
        Enabled = enabled;
    }

    /// <summary>
    /// Called by the asset loader with the loaded (or instantiated) object: fills the handle and
    /// lets the factory finish the load.
    /// </summary>
    public void _loadCompleteCallback(UnityEngine.Object loadedObject, string assetName)
    {
        if (Handle == null)
        {
            return;
        }
        Handle._set(loadedObject);
        Handle._setLoadProgress(1f);
        OriginatingFactory._loadCompleteCallback(this);
    }

    public void _invokeProgressCallback(float progress)
    {
        if (Handle != null)
        {
            Handle._setLoadProgress(progress);
        }
        if (ProgressCallback != null)
        {
            ProgressCallback(Handle, progress);
        }
    }

    public void _invokeFinalCallback(List<object> extraPayload)
    {
        if (FinalCallback != null)
        {
            FinalCallback(Handle, extraPayload);
        }
    }

    public void _invokeErrorCallback(ResourceError error, List<object> extraPayload)
    {
        if (ErrorCallback != null)
        {
            ErrorCallback(error, extraPayload);
        }
    }

    /// <summary>
    /// Drops the request: its callbacks will not run.
    /// </summary>
    public void Reset()
    {
        FinalCallback = null;
        ProgressCallback = null;
        ErrorCallback = null;
        Handle = null;
    }
}
