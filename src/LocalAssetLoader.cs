/*
 * Serves assets straight from Unity's Resources folders. Every load is synchronous, so callbacks
 * run before the method returns and progress is reported once, as 1. Init has nothing to prepare
 * and completes at once. Unloading by name does nothing, while UnloadObject, UnloadInstantiated
 * and UnloadAll hand the work to Resources.UnloadAsset, Destroy and Resources.UnloadUnusedAssets.
 * Low-memory warnings, subscribed to in Start, are only logged.
 */
using UnityEngine;
using System.Collections.Generic;

public class LocalAssetLoader : MonoBehaviour, AssetLoader, ILoggable
{
    void AssetLoader.GetObject(string assetName, ObjectLoadedCallback callback, ObjectProgressCallback progressCallback, ObjectErrorCallback errorCallback)
    {
        Object asset = Resources.Load(assetName);
        if(asset == null)
        {
            // A missing asset is only a warning here, unlike the errors logged in the two methods
            // below; the success callback is not called.
            this.LogWarning("Unable to load object with name: " + assetName);
            if(errorCallback != null)
                errorCallback (AssetErrorCode.UnableToLoadAsset, AssetErrorCode.UnableToLoadAsset.ToString(), assetName);
            return;
        }
        if(progressCallback != null)
            progressCallback (1, assetName);
        callback(asset, assetName);
    }

    void AssetLoader.GetObjectAndInstantiate(string assetName, PrefabCreatedCallback callback, PrefabProgressCallback progressCallback, PrefabErrorCallback errorCallback, ObjectLoadedCallback objectLoadedCallback)
    {
        Object asset = Resources.Load(assetName);
        GameObject newObject = null;
        if(asset == null)
        {
            this.LogError("Unable to load object with name: " + assetName);
            if(errorCallback != null)
                errorCallback (AssetErrorCode.UnableToLoadAsset, AssetErrorCode.UnableToLoadAsset.ToString(), assetName);
            return;
        }
        if(objectLoadedCallback != null)
            objectLoadedCallback(asset, assetName);
        // objectLoadedCallback sees the raw asset before it is cloned. The cast throws
        // InvalidCastException unless the asset is a GameObject.
        newObject = (GameObject)GameObject.Instantiate(asset);
        if(progressCallback != null)
            progressCallback (1, assetName);
        callback(newObject, assetName);
    }

    void AssetLoader.GetObjects(List<string> assetNames, ObjectBatchCreatedCallback callback, ObjectBatchProgressCallback progressCallback, ObjectBatchErrorCallback errorCallback)
    {
        Dictionary<string, Object> toReturn = new Dictionary<string, Object>();
        foreach(string name in assetNames)
        {
            // A name listed twice is loaded once and appears once in the result.
            if(toReturn.ContainsKey(name))
                continue;
            Object asset = Resources.Load(name);
            // The first missing asset ends the batch: the error callback gets the whole list and
            // the failing name. Assets already loaded are dropped, and the success callback is not
            // called.
            if(asset == null)
            {
                this.LogError("Unable to load object with name: " + name);
                if(errorCallback != null)
                    errorCallback (AssetErrorCode.UnableToLoadAsset, AssetErrorCode.UnableToLoadAsset.ToString(), assetNames, name);
                return;
            }
            toReturn.Add(name, asset);
        }
        if(progressCallback != null)
            progressCallback (1, assetNames);
        callback(toReturn, assetNames);
    }

    void AssetLoader.Init(string assetPath, int assetVersion, System.Action completedCallback, AssetLoaderInitProgressCallback progressCallback)
    {
        this.Log("Init()");
        // Reports progress with null and completes right away; assetPath and assetVersion are not
        // used.
        if(progressCallback != null)
            progressCallback(null);
        if(completedCallback != null)
            completedCallback();
    }

    void AssetLoader.Unload(string assetName, bool unloadAll)
    {
        this.Log("Unload called for " + assetName + ". Not implemented with LocalAssetLoader.");
    }

    void AssetLoader.UnloadObject(string assetName, Object asset)
    {
        Resources.UnloadAsset(asset);
    }

    void AssetLoader.UnloadInstantiated(string assetName, Object asset)
    {
        Destroy(asset);
    }

    public void Start()
    {
		MemoryManager.Instance.LowMemoryWarningEvent += HandleLowMemoryWarningEvent;
    }

	void HandleLowMemoryWarningEvent (object sender, LowMemoryWarningEventArgs args)
	{
		this.Log("Received low memory warning! " + args.message);
	}

	void AssetLoader.UnloadAll ()
	{
		this.Log("UnloadAll called. Removing unused assets.");
		// Frees only assets that nothing references any more; Unity performs this asynchronously.
		Resources.UnloadUnusedAssets();
	}
}
