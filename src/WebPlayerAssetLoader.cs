/*
 * Loads asset bundles for a web player build and serves single assets from them. Startup is a
 * chain of callbacks: a coroutine shows the loading screen and waits for background localization.
 * It then checks that Unity caching is on, loads the manifest and preloads dependencies, and
 * finally reports to the completion callback and subscribes to low-memory warnings. Asset requests
 * run through LocalAssetGetObject, which shares downloaded bundles through _cachedBundles with a
 * per-bundle count of loads in flight and unloads a non-shared bundle when its count drops to
 * zero. Foreground requests pause the optional background download of small manifest bundles and
 * resume it when they end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WebPlayerAssetLoader : AssetLoaderBase, IAssetLoader, ILifecycleAware, ILoggable
{
    [Inject]
    private IAssetManifestLoader _assetManifestLoader;
    [Inject]
    private IAssetDependencyLoader _assetDependencyLoader;
    [Inject]
    private TimeInfo _timeInfo;

    /// <summary>
    /// Localization key for both messages shown when Unity caching is disabled.
    /// </summary>
    public static readonly string UNITY_CACHING_MESSAGE = "UNITY_CACHING_MESSAGE";

    /// <summary>
    /// How many manifest records the background list coroutine handles before yielding a frame;
    /// read from config each time a composition starts.
    /// </summary>
    private int _updateFrameInterval;
    /// <summary>
    /// Set once a composition reports completion, so later StartBackgroundDownload calls skip
    /// composing again.
    /// </summary>
    private bool _backgroundDownloadListComposed;
    /// <summary>
    /// Guards against starting a second composition coroutine while one is still running; cleared
    /// in ComposeAssetBackgroundDownloadComplete.
    /// </summary>
    private bool _isRunningBackgroundDownloadListCoroutine;
    /// <summary>
    /// Null unless config allows more than zero parallel background requests, and reset to null
    /// when the background download finishes; pause and resume do nothing while it is null.
    /// </summary>
    private IAssetDownload _assetBackgroundDownload;
    /// <summary>
    /// Records whose Size exceeds 512,000 are left out of the background download list.
    /// </summary>
    private const int MAX_ASSET_SIZE_FOR_BACKGROUND_DOWNLOAD = 512 * 1000;
    /// <summary>
    /// Seconds a background bundle request waits before being awaited.
    /// </summary>
    private const float BACKGROUND_COOLDOWN_TIME = 1f;

    /// <summary>
    /// Latch so that only the first failed foreground download in a row shows the failure prompt;
    /// cleared by WebPlayerFailDownloadCallback.
    /// </summary>
    private bool _downloadError = false;

    /// <summary>
    /// Keyed by bundle name; an entry is added when its download starts and holds a null
    /// AssetBundle until the download succeeds.
    /// </summary>
    private Dictionary<string, CachedAssetBundle> _cachedBundles = new Dictionary<string, CachedAssetBundle>();

    public WebPlayerAssetLoader()
    {

    }

    /// <summary>
    /// Unsubscribes first so no warning arrives mid-reset, then unloads every bundle together with
    /// the objects loaded from it before the base reset runs.
    /// </summary>
    public override void Reset()
    {
        _memoryManager.LowMemoryWarningEvent -= HandleLowMemoryWarningEvent;
        UnloadCachedBundles();
        base.Reset();
    }

    /// <summary>
    /// Hands the arguments to the base class, then starts the asynchronous startup chain that ends
    /// in InitializeComplete.
    /// </summary>
    public override void Initialize(string assetRoot, int assetVersion, AssetLoaderInitCompleteCallback completedCallback, AssetLoaderInitProgressCallback progressCallback)
    {
        base.Initialize(assetRoot, assetVersion, completedCallback, progressCallback);
        Initialize();
    }

    /// <summary>
    /// A new BackgroundAssetDownload replaces any existing one on each call; the list is composed
    /// only until a composition has completed once.
    /// </summary>
    public virtual void StartBackgroundDownload()
    {
        if (_config.GetClientAssetBundleMaxParallelBackgroundRequests() > 0)
        {
            _assetBackgroundDownload = new BackgroundAssetDownload(_coroutineCreator, _config);
        }
        if (!_backgroundDownloadListComposed)
        {
            ComposeBackgroundAssetList(_assetRoot, _manifest, ComposeAssetBackgroundDownloadComplete);
        }    		
    }
    /// <summary>
    /// Also passed to FailDownload as the retry action after a manifest failure, so startup
    /// restarts from the loading screen step.
    /// </summary>
    private void Initialize()
    {
        StartCoroutine(InitializeAsync());
    }

    /// <summary>
    /// Yields one frame after switching the loading screen mode so it can appear, then waits for
    /// the background localization download before touching the manifest.
    /// </summary>
    private IEnumerator InitializeAsync()
    {
        this.Log("InitializeAsync()");

        _loadingScreenView = UIC.GetView<LoadingScreenView>();
        SetLoadingScreenMode(LoadingScreenView.Mode.CheckingForUpdates);
        yield return null;
        _platformSupportPlugin.WaitBackgroundLocalizationDownloadFinished(LoadManifestStart);
    }

    /// <summary>
    /// With caching off, the manifest is not loaded; the message's action opens the settings page
    /// instead.
    /// </summary>
    private void LoadManifestStart()
    {
        if (!Caching.enabled)
        {
            this.Log("Unity cache is disabled!");
            _messageManager.ShowMessage(string.Empty, _localizationManager.Localize(UNITY_CACHING_MESSAGE), AwaitingWhileUserChangesUnityWebPlayerSettings, string.Empty, false, false);
        }
        else
        {
            _assetManifestLoader.LoadManifest(_assetRoot, _assetVersion, LoadManifestComplete);
        }
    }

    /// <summary>
    /// After opening the settings page, the same message is shown again with CleanExit as its
    /// action, so loading does not continue from here.
    /// </summary>
    private void AwaitingWhileUserChangesUnityWebPlayerSettings()
    {
        _platformSupportPlugin.OpenURL(WebPlayerSettings.UNITY_WEBPLAYER_SETTINGS_PAGE);
        _messageManager.ShowMessage(string.Empty, _localizationManager.Localize(UNITY_CACHING_MESSAGE), _platformSupportPlugin.CleanExit, string.Empty, false, false);
    }

    /// <summary>
    /// On failure the early return keeps dependency loading from running without a manifest;
    /// FailDownload gets Initialize as its retry action.
    /// </summary>
    private void LoadManifestComplete(AssetManifest manifest, bool success, string errorMessage = null)
    {
        if (success)
        {
            _manifest = manifest;
        }
        else
        {
            this.LogError("Could not load asset manifest: " + errorMessage);
            FailDownload(AssetDownloadResult.FAILURE_INVALID_MANIFEST, errorMessage, Initialize);
            return;
        }
        LoadAssetDependencies();
    }

    private void LoadAssetDependencies()
    {
        _assetDependencyLoader.Load(_assetRoot, _manifest, AssetDependenciesLoaded);
    }

    /// <summary>
    /// A dependency failure does not stop startup; the false result is passed on to the completion
    /// callback.
    /// </summary>
    private void AssetDependenciesLoaded(bool success)
    {
        if (!success)
        {
            this.LogError("Asset dependencies could not be preloaded! Continuing, but asset load requests requiring these dependencies will fail.");
        }
        InitializeComplete(success);
    }

    /// <summary>
    /// The low-memory subscription made here is removed in Reset.
    /// </summary>
    private void InitializeComplete(bool success)
    {
        this.Log("InitializeComplete()");
        _memoryManager.LowMemoryWarningEvent += HandleLowMemoryWarningEvent;
        if (_completedCallback != null)
        {
            _completedCallback(success);
        }
    }

    /// <summary>
    /// Ignored while a composition is already running, so repeated calls start at most one
    /// coroutine.
    /// </summary>
    private void ComposeBackgroundAssetList(string assetRoot, AssetManifest manifest, AssetDownloadCallback onComplete, bool useCache = true)
    {
        if (!_isRunningBackgroundDownloadListCoroutine)
        {
            _isRunningBackgroundDownloadListCoroutine = true;
            _updateFrameInterval = _config.GetClientAssetProgressFrameInterval();
            StartCoroutine(ComposeBackgroundAssetListCoroutine(assetRoot, manifest, onComplete, useCache));
        }
    }

    /// <summary>
    /// Counts the records handled without an exception; null and oversized records are skipped
    /// before being counted, so any of them makes the final success flag false. Example: 100
    /// records with one oversized gives successCounter 99 and success false.
    /// </summary>
    private IEnumerator ComposeBackgroundAssetListCoroutine(string assetRoot, AssetManifest manifest, AssetDownloadCallback onComplete, bool useCache = true)
    {
        this.Log("Building background asset download from a manifest with  " + manifest.Count + " bundles");

        int successCounter = 0;
        int frameCounter = 0;

        manifest.Sort();
        // one extra frame to allow loading screen to show up
        yield return null;

        foreach (AssetManifestRecord manifestRecord in manifest)
        {
            if (manifestRecord == null)
            {
                this.LogWarning("Null manifest record encountered! Skipping.");
                continue;
            }

            if (manifestRecord.Size > MAX_ASSET_SIZE_FOR_BACKGROUND_DOWNLOAD)
            {
                this.LogWarning("Skipping background download for large asset bundle " + manifestRecord.Name);
                continue;
            }

            try
            {
                IAssetDownloadTarget target = new AssetBackgroundDownloadTarget(assetRoot, manifestRecord, this, _coroutineCreator, _timeInfo);                
                
                if (useCache && target.IsCached())
                {                   
                    target.MarkAsUsed();
                }
                else
                {
                    if (_assetBackgroundDownload != null)
                    {
                        _assetBackgroundDownload.Add(target);                        
                    }                    
                }
                successCounter++;
            }
            catch (Exception e)
            {
                this.LogError("Exception during background asset validation: " + e);
            }

            // Yields only when useCache is true; with it false the whole loop runs in one frame.
            // Example: interval 10 and 25 records yields after the 10th and 20th; an interval of
            // zero or less yields after every record. Skipped records never reach this counter.
            if (useCache)
            {
                if (++frameCounter >= _updateFrameInterval)
                {
                    yield return null;
                    frameCounter = 0;
                }
            }
        }

        // The completion callback runs only when a background download object exists.
        if (_assetBackgroundDownload != null)
        {
            onComplete(_assetBackgroundDownload, successCounter == manifest.Count);
        }
    }

    /// <summary>
    /// Clears the running flag and marks the list as composed; downloading starts only when at
    /// least one target was added, and reports progress through the same _progressCallback used for
    /// startup.
    /// </summary>
    private void ComposeAssetBackgroundDownloadComplete(IAssetDownload assetDownload, bool success)
    {
        _backgroundDownloadListComposed = true;
        _isRunningBackgroundDownloadListCoroutine = false;

        this.Log("ComposeAssetBackgroundDownloadComplete elements = " + assetDownload.GetDownloadCount());

        if (!success)
        {
            this.LogWarning("An error was encountered during the asset download build step. Continuing, but some manifest entries could not be processed successfully and requests for these assets may fail.");
        }

        if (assetDownload.GetDownloadCount() > 0)
        {
            assetDownload.Download(_progressCallback, BackgroundAssetDownloadComplete);
        }         
    }        

    /// <summary>
    /// Dropping the reference makes pause and resume no-ops and lets StartBackgroundDownload create
    /// a new download, although the list is not composed again.
    /// </summary>
    private void BackgroundAssetDownloadComplete(IAssetDownload assetBackgroundDownload, bool success)
    {
        this.Log("BackgroundAssetDownloadComplete() Result  " + success + "; Number of pending downloads "
        + assetBackgroundDownload.GetDownloadCount() + "; Downloaded size " + assetBackgroundDownload.GetDownloadSize());
        _assetBackgroundDownload = null;
    }

    /// <summary>
    /// Unload(true) also destroys objects loaded from each bundle. An entry still downloading holds
    /// a null AssetBundle, and the exception it raises is caught and logged so the remaining
    /// bundles are still unloaded before the dictionary is cleared.
    /// </summary>
    private void UnloadCachedBundles()
    {
        this.Log("UnloadCachedBundles()");
        foreach (CachedAssetBundle cachedBundle in _cachedBundles.Values)
        {
            try
            {
                cachedBundle.AssetBundle.Unload(true);
            }
            catch(Exception e)
            {
                this.LogError("UnloadCachedBundles() exception on bundle '" + cachedBundle.Name + "': " + e);
            }
        }

        _cachedBundles.Clear();
    }
    /// <summary>
    /// Only logs the warning; no bundles are released here.
    /// </summary>
    private void HandleLowMemoryWarningEvent(object sender, LowMemoryWarningEventArgs args)
    {
        this.Log("Received low memory warning! " + args.message);
    }

    /// <summary>
    /// Dictionary.Add throws on a duplicate name; the only caller adds after a failed TryGetValue.
    /// </summary>
    private void AddCachedBundle(CachedAssetBundle cachedBundle)
    {
        _cachedBundles.Add(cachedBundle.Name, cachedBundle);
    }

    /// <summary>
    /// Does not pause the background download. The load runs with isBackgroundDownload true: low
    /// thread priority, a cooldown, no resume, and no failure prompt.
    /// </summary>
    public void GetBackgroundObject(string assetName, ObjectLoadedCallback callback, ObjectProgressCallback progressCallback, ObjectErrorCallback errorCallback)
    {
        if (_manifest == null)
        {
            this.LogError("No asset manifest! Cannot load background asset: " + assetName);
            return;
        }

        StartCoroutine(LocalAssetGetObject(assetName, callback, progressCallback, errorCallback, true));
    }

    /// <summary>
    /// Pauses the background download; every exit path of LocalAssetGetObject resumes it for
    /// foreground loads.
    /// </summary>
    public void GetObject(string assetName, ObjectLoadedCallback callback, ObjectProgressCallback progressCallback, ObjectErrorCallback errorCallback)
    {
        if (_manifest == null)
        {
            this.LogError("No asset manifest! Cannot load asset: " + assetName);
            return;
        }

        PauseBackgroundDownload();

        StartCoroutine(LocalAssetGetObject(assetName, callback, progressCallback, errorCallback));
    }

    private void PauseBackgroundDownload()
    {
        if (_assetBackgroundDownload != null)
        {
            _assetBackgroundDownload.Pause();
        }
    }

    /// <summary>
    /// Only foreground loads resume the download, so background loads never undo a pause made by a
    /// foreground request.
    /// </summary>
    private void ResumeBackgroundDownload(bool isBackgroundDownload)
    {
        if (!isBackgroundDownload && _assetBackgroundDownload != null)
        {
            _assetBackgroundDownload.Resume();
        }
    }
    
    /// <summary>
    /// Finds or starts the bundle download, loads the named asset from it asynchronously while
    /// reporting progress, then calls exactly one of callback or errorCallback. Each exit path
    /// first resumes the background download for foreground loads.
    /// </summary>
    private IEnumerator LocalAssetGetObject(string assetName, ObjectLoadedCallback callback, ObjectProgressCallback progressCallback, ObjectErrorCallback errorCallback, bool isBackgroundDownload = false)
    {
        this.Log("WebPlayerAssetLoader: Loading local asset bundles from binary " + assetName);
		
		// A null result means the name could not be split into bundle and asset parts.
		ResourceName resName = ResourceName.ParseResourceName(assetName);
        
		if (resName == null)
        {
            this.LogError("Bad resource name: " + assetName);
            ResumeBackgroundDownload(isBackgroundDownload);
            if(errorCallback != null)
            {
                errorCallback(AssetErrorCode.BadResourceName, AssetErrorCode.BadResourceName.ToString(), assetName);
            }
            yield break;
        }
        
		CachedAssetBundle cachedBundleReference = null;
        AssetBundle bundle = null;
        // On a cache hit this load is counted on the entry, so the bundle is not unloaded while it
        // runs.
        if (_cachedBundles.TryGetValue(resName.BundleName, out cachedBundleReference))
        {
            cachedBundleReference.NumAssetsCurrentlyLoading++;

             // It is possible we're loading 2 non-shared resources from the same bundle. If we checked the cache and didn't find a bundle
            //yet, someone else may already be downloading it. Wait for this to be ready before loading objects from it.
            while (cachedBundleReference.AssetBundle == null)
            {
                CachedAssetBundle currentBundle;
                // Stops waiting when the entry was removed or replaced, which happens when its
                // download failed; AssetBundle is then still null and the load reports failure
                // below.
                if (!_cachedBundles.TryGetValue(resName.BundleName, out currentBundle) || currentBundle != cachedBundleReference)
                {
                    break;
                }
                yield return null;
            }

            bundle = cachedBundleReference.AssetBundle;
        }
        else
        {
            AssetManifestRecord manifestRecord = _manifest.Get(resName.BundleName);
            if (manifestRecord == null)
            {
                this.LogError("AssetManifestRecord not found for bundle: " + resName.BundleName);
                ResumeBackgroundDownload(isBackgroundDownload);
                if (errorCallback != null)
                {
                    errorCallback(AssetErrorCode.ManifestRecordNotFound, AssetErrorCode.ManifestRecordNotFound.ToString(), assetName);
                }
                yield break;
            }
            
            // Registered with a count of 1 before downloading so concurrent requests for the same
            // bundle find it and wait instead of downloading it twice.
            cachedBundleReference = new CachedAssetBundle() { AssetBundle = null, Name = resName.BundleName, Shared = manifestRecord.Shared, NumAssetsCurrentlyLoading = 1 };
            AddCachedBundle(cachedBundleReference);

            string bundleUrl = manifestRecord.GetBundleURL(_assetRoot);
            int bundleVersion = manifestRecord.Version;
            
            // The manifest record's Version is the cache version, so a bundle already cached at
            // that version is loaded from cache instead of downloaded.
            yield return null;
            this.Log("Downloading bundle from URL " + bundleUrl);

            using (WWW webBundleRequest = WWW.LoadFromCacheOrDownload(bundleUrl, bundleVersion))
            {
                // Background loads lower the request's thread priority and wait
                // BACKGROUND_COOLDOWN_TIME seconds before awaiting it.
                if(isBackgroundDownload) 
                {                    
                    webBundleRequest.threadPriority = ThreadPriority.Low;
                    yield return new WaitForSeconds(BACKGROUND_COOLDOWN_TIME);
                }
                yield return webBundleRequest;
                
                try 
                {
                    // A null or empty error counts as success.
                    if(webBundleRequest.error == null || webBundleRequest.error == string.Empty)
                    {
                        bundle = webBundleRequest.assetBundle;
                    }
                    else 
                    {
                        this.LogError("Error loading asset bundle '" + bundleUrl + "' ( version " + bundleVersion + " ): " + webBundleRequest.error);
                    }
                } 
                catch(Exception e)
                {
                    this.LogError("Exception referencing asset bundle '" + bundleUrl + "' ( version " + bundleVersion + " ): " + e);
                }                      
            }
            
            if (bundle != null)
            {                
                cachedBundleReference.AssetBundle = bundle;
            }
            else
            {
                // Removing the entry lets a later request retry the download; waiters on this
                // entry see it gone, stop polling and report the failure.
                _cachedBundles.Remove(resName.BundleName);                
                // Only a failed foreground download triggers the network failure prompt.
                WebPlayerFailDownload(isBackgroundDownload);
            }
        }

        // Covers both a failed download here and a waiter whose shared entry was removed.
        if (bundle == null)
        {
            this.LogError("WWW load failed for asset: " + resName.FullName);
            ResumeBackgroundDownload(isBackgroundDownload);
            if (errorCallback != null)
            {
                errorCallback(AssetErrorCode.UnableToLoadAsset, AssetErrorCode.UnableToLoadAsset.ToString(), assetName);
            }
            yield break;
        }

		// Loads the asset by its full name as a generic UnityEngine.Object.
		AssetBundleRequest assetRequest = bundle.LoadAssetAsync(resName.FullName, typeof(UnityEngine.Object));
        yield return null;
        
		// This path takes the load back off the bundle's count, so it stays accurate for the
		// unload check.
		if (assetRequest == null)
        {
            this.LogError("AssetBundle.LoadAsync failed for asset: " + resName.FullName);
            ResumeBackgroundDownload(isBackgroundDownload);
            if (errorCallback != null)
            {
                errorCallback(AssetErrorCode.UnableToLoadAsset, AssetErrorCode.UnableToLoadAsset.ToString(), assetName);
            }
            cachedBundleReference.NumAssetsCurrentlyLoading--;
            yield break;
        }

        // Reports progress once per frame until the request completes; no final 1.0 is sent.
        while (!assetRequest.isDone)
        {
            if (progressCallback != null)
            {
                float progress = assetRequest.progress;
                progressCallback(progress, assetName);
            }
            yield return null;
        }
        
		UnityEngine.Object asset = assetRequest.asset;
        
		// The count drops before the callbacks run.
		cachedBundleReference.NumAssetsCurrentlyLoading--;
        ResumeBackgroundDownload(isBackgroundDownload);
        if (callback != null)
        {
            callback(asset, assetName);
        }

		//if it's a shared bundle, don't unload as this removes all instances
        if (cachedBundleReference.Shared)
        {
            yield break;
        }
        
		//no loads are referencing this bundle
        if (cachedBundleReference.NumAssetsCurrentlyLoading <= 0)
        {
            bundle.Unload(false);
            _cachedBundles.Remove(resName.BundleName);           
        }
    }

    //load the asset object as before, then instantiate and return this instance instead
    public void GetObjectAndInstantiate(string assetName, PrefabCreatedCallback callback, PrefabProgressCallback progressCallback, PrefabErrorCallback errorCallback, ObjectLoadedCallback objectLoadedCallback)
    {
        // Loads through LocalAssetGetObject like GetObject, then hands an instantiated copy to
        // callback; objectLoadedCallback, if given, receives the loaded asset itself, and the copy
        // is left to the caller to manage.
        if (_manifest == null)
        {
            this.LogError("No asset manifest! Cannot load asset: " + assetName);
            return;
        }

        PauseBackgroundDownload();

		//First, make a call to LocalAssetGetObject as per usual, this will return an instance of the object we are requesting
        StartCoroutine(LocalAssetGetObject(assetName, (loadedObject, originalAssetName) =>
		{
			//Any object loaded callback supplied gets invoked
			if (objectLoadedCallback != null)
            {
				objectLoadedCallback(loadedObject, assetName);
            }

			//Show an error and do not not proceed to instantiate as there is no object to instantiate
			if (loadedObject == null)
			{
				// A null asset is reported as a load error and not instantiated.
				this.LogError("Loaded object is null: " + assetName );
				if (errorCallback != null)
				{
					errorCallback(AssetErrorCode.UnableToLoadAsset, AssetErrorCode.UnableToLoadAsset.ToString(), assetName);
				}
				return;
			}

			//Otherwise, Instantiate the loaded object and return this instance.  This should not be set to DontDestroyOnLoad, as it is assumed the caller is responsible for managing it's lifecycle            
			GameObject instance = (GameObject) UnityEngine.Object.Instantiate(loadedObject);

            if (instance == null)
            {
                this.LogError("Unable to instantiate object with name: " + assetName);
                ResumeBackgroundDownload(true);
                if (errorCallback != null)
                {
                    errorCallback(AssetErrorCode.UnableToInstantiateAsset, AssetErrorCode.UnableToLoadAsset.ToString(), assetName);
                }
                return;
            }

            ResumeBackgroundDownload(true);
            // callback is required: unlike the other callbacks it is invoked without a null check.
            callback(instance, originalAssetName);
        }, 
        (progress, originalAssetName) =>
        {
            if (progressCallback != null)
            {
                progressCallback(progress, originalAssetName);
            }
        },
        (errorCode, errorMessage, originalAssetName) =>
        {
            // Errors from the inner load are passed through unchanged to errorCallback.
            ResumeBackgroundDownload(true);
            if (errorCallback != null)
            {
                errorCallback(errorCode, errorMessage, originalAssetName);
            }            
        }));
    }

    /// <summary>
    /// Shows the network failure prompt once for foreground failures; further failures are ignored
    /// until its callback runs.
    /// </summary>
    private void WebPlayerFailDownload(bool isBackgroundDownload)
    {
        //each failed download will call this method (if yet not disabled)
        if (!isBackgroundDownload && !_downloadError)
        {
            _downloadError = true;
            FailDownload(AssetDownloadResult.FAILURE_NETWORK, string.Empty, WebPlayerFailDownloadCallback);
        }
    }

    /// <summary>
    /// Clears the latch, then reboots through the lifecycle controller.
    /// </summary>
    private void WebPlayerFailDownloadCallback()
    {
        _downloadError = false;
        _lifecycleController.Reboot();
    }
}
