/*
 * Get builds the loader on its first call and keeps it in _loader, so every later call returns the
 * same wrapper. Shipped passes each IAssetLoader call to the AssetLoader unchanged, with its
 * callbacks and optional arguments exactly as given. Only the local-assets mode yields a loader;
 * any other mode leaves Get returning null.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The calls the resource factories make on the asset loader.
/// </summary>
public interface IAssetLoader
{
    void GetObject(string assetName, ObjectLoadedCallback completedCallback, ObjectProgressCallback progressCallback = null, ObjectErrorCallback errorCallback = null);
    void GetObjectAndInstantiate(string assetName, PrefabCreatedCallback completedCallback, PrefabProgressCallback progressCallback = null, PrefabErrorCallback errorCallback = null, ObjectLoadedCallback handleOriginalObjectCallback = null);
    void UnloadObject(string assetName, Object asset);
    void UnloadInstantiated(string assetName, Object asset);
    void StartBackgroundDownload();
}

/// <summary>
/// Hands the resource factories the asset loader of the client's asset mode. With local assets
/// that is the loader AssetLoaderFactory made (LocalAssetLoader); they have nothing to download in
/// the background.
/// </summary>
public class AssetLoaderProvider : ILoggable
{
    /// <summary>
    /// Filled by injection. Get reads it, so the provider must be injected before the first call to
    /// Get.
    /// </summary>
    [Inject]
    private Client _client;

    /// <summary>
    /// Stays null until Get succeeds, and stays null for good under any asset mode other than local
    /// assets.
    /// </summary>
    private IAssetLoader _loader;

    public IAssetLoader Get()
    {
        // The mode is checked on the first call and again on every call made while no loader
        // exists.
        if (_loader == null)
        {
            if (_client.GetAssetMode() == AssetMode.LOCAL_ASSETS)
            {
                _loader = new Shipped(AssetLoaderFactory.GetLoader());
            }
            else
            {
                // No loader is made on this path, so Get returns null and logs this error again on
                // each later call.
                this.LogError("No asset loader for asset mode " + _client.GetAssetMode());
            }
        }
        return _loader;
    }

    /// <summary>
    /// Lets the AssetLoader returned by AssetLoaderFactory.GetLoader stand in for IAssetLoader.
    /// </summary>
    private class Shipped : IAssetLoader
    {
        private readonly AssetLoader _assetLoader;

        public Shipped(AssetLoader assetLoader)
        {
            _assetLoader = assetLoader;
        }

        public void GetObject(string assetName, ObjectLoadedCallback completedCallback, ObjectProgressCallback progressCallback = null, ObjectErrorCallback errorCallback = null)
        {
            _assetLoader.GetObject(assetName, completedCallback, progressCallback, errorCallback);
        }

        public void GetObjectAndInstantiate(string assetName, PrefabCreatedCallback completedCallback, PrefabProgressCallback progressCallback = null, PrefabErrorCallback errorCallback = null, ObjectLoadedCallback handleOriginalObjectCallback = null)
        {
            _assetLoader.GetObjectAndInstantiate(assetName, completedCallback, progressCallback, errorCallback, handleOriginalObjectCallback);
        }

        public void UnloadObject(string assetName, Object asset)
        {
            _assetLoader.UnloadObject(assetName, asset);
        }

        public void UnloadInstantiated(string assetName, Object asset)
        {
            _assetLoader.UnloadInstantiated(assetName, asset);
        }

        /// <summary>
        /// Does nothing, so callers may call it at any time with this loader.
        /// </summary>
        public void StartBackgroundDownload()
        {
        }
    }
}
