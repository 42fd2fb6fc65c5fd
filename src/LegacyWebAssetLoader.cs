using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LegacyWebAssetLoader:AssetLoaderBase, IAssetLoader, ILifecycleAware, ILoggable
{
	// maps bundle name to CachedAssetBundle
	private Dictionary<string, CachedAssetBundle> _cachedBundles = new Dictionary<string, CachedAssetBundle>();
	private Dictionary<string, WWW> _wwwRequests = new Dictionary<string, WWW>();
	private IEnumerator _manifestEnumerator;
	private bool _loadComplete;
	private bool _loadReady = true;
	
	private string _cachedManifestFilePath;
	private static readonly string ASSET_VERSION_PREFS_KEY = "ASSET_VERSION";
	private bool _usingCachedManifest;
	
	private bool _shouldWriteManifest;
	
	private int _maxParallelRequests;
	private int _currentParallelRequests;
	
	private int _progressUpdateFrameInterval;
	
	private long _cacheSpaceOccupied;
	private long _globalEvictionDelay;
	private bool _performFullEviction;
	
	private bool _downloadErrorOccurred;
	private bool _applicationPausedDuringDownload;

	private bool _connectionErrorPopupVisible;
	private bool _interruptDownloadPopupVisible;
	
	[Inject]
	private IAssetCacheManager _assetCacheManager;
	
	[Inject]
	private InputController _inputController;
	
	public LegacyWebAssetLoader()
	{
	}

	public override void Initialize(string assetRoot, int assetVersion, AssetLoaderInitCompleteCallback completedCallback, AssetLoaderInitProgressCallback progressCallback)
	{
		base.Initialize(assetRoot, assetVersion, completedCallback, progressCallback);

		_cachedManifestFilePath = Application.temporaryCachePath + FileUtils.PATH_SEPARATOR + AssetInfo.MANIFEST_FILENAME;
		_usingCachedManifest = false;
		_shouldWriteManifest = false;
		
		_performFullEviction = false; // no master switch outside of admin control atm. See: cc_cache_full_eviction
		_globalEvictionDelay = _config.GetClientAssetCacheGlobalEvictionDelay();
		_maxParallelRequests = _config.GetClientAssetBundleMaxParallelRequests();
		_progressUpdateFrameInterval = _config.GetClientAssetProgressFrameInterval();
		
		// Ready to roll... start
		ManageCache();
	}

	public virtual void StartBackgroundDownload()
	{
	}

	/**
	 * Manages the Unity asset cache on start.
	 */
	private void ManageCache()
	{
		// Low budget spaceUsed delta metrics:
		_cacheSpaceOccupied = Caching.spaceOccupied;
		this.Log(String.Format("ManageCache(), evictionDelay: {0}, spaceOccupied: {1}", _globalEvictionDelay, _cacheSpaceOccupied));
		
		// When a major or minor version change is detected and the asset version delta eviction switch is enabled, 
		// force a full eviction so we will download the latest asset bundles.
		bool majorOrMinorVersionChangeDetected = _client.DetectedMajorMinorClientVersionChange();
		if (_config.GetClientAssetCacheVersionDeltaEvictionEnabled() && majorOrMinorVersionChangeDetected)
		{
			_performFullEviction = true;
		}
		
		// Through either mechanism, _performFullEviction is an overarching switch that will truth in one of these scenarios:
		// 1. Asset cache version delta detected and eviction switch is on
		// 2. Safety valve. If _globalEvictionDelay was 0, it's probably a bad/unintentional config
		if (_globalEvictionDelay == 0L)
		{
			_performFullEviction = true;
		}
		
		// Purge if a full eviction was requested
		if (_performFullEviction)
		{
			ClearAssetVersion(); // Unset our local asset cache version
			// ClearCache completes asynchronously. Initialization continues from its callback, so
			// nothing after this call may depend on the purge.
			_assetCacheManager.ClearCache(ManageCacheSetEvictionDelay);
			return;
		}
		
		// If _globalEvictionDelay is less than 0, do not change config nor eviction time 
		if (_globalEvictionDelay < 0)
		{
			InitializeAssets();
			return;
		}
		
		ManageCacheSetEvictionDelay();
	}
	
	/**
	 * Cache eviction delay configuration
	 */
	private void ManageCacheSetEvictionDelay()
	{
		// The configured delay is a long, but Unity takes it as an int. The logged delta compares
		// space against the value sampled in ManageCache.
		Caching.expirationDelay = (int) _globalEvictionDelay;
		long spaceOccupied = Caching.spaceOccupied;
		this.Log(String.Format("ManageCache(), spaceOccupied: {0}, delta: {1}", spaceOccupied, spaceOccupied - _cacheSpaceOccupied));
		
		InitializeAssets();
	}

	/**
	 * Initialize assets. Loads the asset manifest and retrieves every bundle referenced there.
	 */
	private void InitializeAssets()
	{
		// Stale manifest copies under the persistent path are removed on every start. The live
		// copy is kept under temporaryCachePath instead.
		ClearAssetManifestCacheFromPersistentDataPath();

		AssetManifest manifest = null;

		if (_config.GetClientAssetManifestCachingEnabled())
		{
			int cachedVersion = GetCachedAssetVersion();
			// We have a cached asset version
			if (cachedVersion > 0 && cachedVersion == _assetVersion)
			{
				this.Log("Loading cached manifest from: " + _cachedManifestFilePath);

				manifest = AssetManifest.FromFile(_cachedManifestFilePath);

				if (manifest != null && manifest.Version == _assetVersion)
				{
					if (manifest.Count > 0)
					{
						_usingCachedManifest = true;
					}
					else
					{
						this.LogWarning("Cached manifest is empty. Forcing re-download of manifest.");
					}
				}
				else if (manifest != null && manifest.Version != _assetVersion)
				{
					this.LogWarning("Cached manifest version mismatch! Forcing re-download of manifest.");
				}
				else if (manifest == null)
				{
					this.LogWarning("Cached does not exist or is invalid. Forcing re-download of manifest.");
				}

				if (!_usingCachedManifest)
				{
					// A rejected cached manifest also invalidates the bundle cache, so bundles are
					// re-verified against the freshly downloaded manifest.
					InvalidateCache();
				}
			}
		}

		// Fall back to the server whenever no usable cached manifest was accepted.
		if (!_usingCachedManifest || manifest == null)
		{
			var manifestUrl = AssetInfo.GetManifestURL(_assetRoot);
			this.Log("Loading manifest from URL: " + manifestUrl);

			manifest = AssetManifest.FromURL(manifestUrl);
			_shouldWriteManifest = true;
		}

		// Can't really do anything about this...
		if (manifest == null)
		{
			_shouldWriteManifest = false;

			this.LogError("Invalid AssetManifest! Continuing, but Very Bad Things (tm) will happen.");

			if (_progressCallback != null)
			{
				_progressCallback(null);
			}

			InitComplete(false);
			return;
		}

		// A manifest whose version differs from the expected one is still used for this run. It is
		// not persisted, so the next start fetches it again.
		if (manifest.Version != _assetVersion)
		{
			this.LogWarning("AssetManifest version mismatch! This is likely to cause serious problems! Expected version: " + _assetVersion + " found version: " + manifest.Version);
			_shouldWriteManifest = false;
		}

		_manifest = manifest;

		// When storage is insufficient, initialization stops here without calling the completion
		// callback. The storage message is the only outcome.
		if (!ConfirmDeviceHasSufficientStorage())
		{
			return;
		}
		
		ResetProgress(_manifest);

		// If we're using the cache manifest we don't need to verify the cache.
		if (_usingCachedManifest)
		{
			// A cached manifest is trusted to match the bundle cache, so bundle verification is
			// skipped entirely.
			PreloadSharedAssets();
		}
		else
		{
			StartCoroutine(InitializeAssetBundles());
		}
	}

	private IEnumerator InitializeAssetBundles()
	{
		var loadingScreenView = UIC.GetView<LoadingScreenView>();

		if (loadingScreenView != null)
		{
			loadingScreenView.SetMode(LoadingScreenView.Mode.DownloadingAssets);
		}

		this.Log("Verifying " + _manifest.Count + " bundles");

		_downloadErrorOccurred = false;
		_applicationPausedDuringDownload = false;

		// Starting from scratch on bundle manifest download.
		_currentParallelRequests = 0;
		_loadComplete = false;
		_loadReady = true;

		if (_progressCallback != null)
		{
			_progressCallback(_progress);
		}

		_manifestEnumerator = _manifest.GetEnumerator();

		var progressUpdateEnabled = _progressUpdateFrameInterval > 0;
		var progressUpdateFrameCounter = 0;
		
		// Keep looping until the manifest is fully enumerated and every started download has
		// reported back, so the final progress and manifest save happen only after all bundles
		// have settled.
		while (!_loadComplete || _currentParallelRequests > 0)
		{	
			if (_downloadErrorOccurred)
			{
				this.LogWarning("Stopping download because an error occurred on one or more bundles.");	
				// Hurry up and wait, if apps are falling apart take it easy for a bit
				while (_currentParallelRequests > 0 && !_applicationPausedDuringDownload)
				{
					yield return null;
				}
				break;
			}
			
			// Start off a bunch of downloads until we hit the max parallel requests.
			if (!_loadComplete && _loadReady)
			{
				// This is in theory a framerate-blind way of processing our parallel downloads. We
				// don't have to wait for a web request one frame-by-frame if we have capacity given
				// the device's network connection and hardware. However this works under the
				// assumption that WWW loads don't block the main thread, which is probably untrue.
				while (_currentParallelRequests < _maxParallelRequests)
				{
					// No more manifest records left
					if (!_manifestEnumerator.MoveNext())
					{
						_loadComplete = true;
						break;
					}

					var manifestRecord = _manifestEnumerator.Current as AssetManifestRecord;

					if (manifestRecord == null)
					{
						this.LogWarning("AssetManifestRecord was null prior to download, skipping.");
					}
					else
					{
						// Count the file size and record cached so progress is accurate
						_progress.CurrentRecordSize = manifestRecord.Size;
						_progress.CurrentRecordName = manifestRecord.Name;
						_progress.Progress += manifestRecord.Size;
						// Bumping up one here to 1-index counter and avoid an off by one error.
						// This is only consistently off by one - not an undercount error -
						// and really only shows up on the last couple of bundles.
						_progress.CurrentRecordIndex++;

						// With an interval of 5, the callback fires on every 5th record and yields
						// one frame so the UI can redraw. An interval of 0 or less disables these
						// intermediate updates.
						if (progressUpdateEnabled && ++progressUpdateFrameCounter >= _progressUpdateFrameInterval && _progressCallback != null)
						{
							progressUpdateFrameCounter = 0;

							_progressCallback(_progress);
							yield return null;
						}
						
						var bundleUrl = manifestRecord.GetBundleURL(_assetRoot);
						var bundleVersion = manifestRecord.Version;
						
						// Marking a cached bundle as used refreshes its expiration time, so
						// Caching.expirationDelay does not evict bundles the manifest still lists.
						if (Caching.IsVersionCached(bundleUrl, bundleVersion))
						{
							// cached, mark as used
							Caching.MarkAsUsed(bundleUrl, bundleVersion);
						}
						else
						{
							// Not cached, start up a download
							_loadReady = false; // Slow down parallel requests a little to avoid network degradations
							_currentParallelRequests++;
							StartCoroutine(AsyncDownloadAssetBundle(manifestRecord));
						}
					}
				}
			}
			
			InterruptDownloadCheck();
			yield return null;
		} // end while
		
		// Make sure to have outputted the final progress value. Most of the time due to the download finishing,
		// although in rare cases the end iteration upsets our counter. Fine to output twice in an edge case.
		if (_progressCallback != null)
		{
			_progressCallback(_progress);
		}

		this.Log("Asset initialization complete. Cache storage in use: " + Caching.spaceOccupied + " bytes, free: " + Caching.spaceFree + " bytes");

		// The downloaded shared bundles and any pending requests are discarded, so a retry starts
		// from a clean state.
		if (_downloadErrorOccurred)
		{
			// This could happen if a download error occurs and is handled while the user is in an ios store hold.
			this.Log("Bailing on " + _cachedBundles.Count + " asset bundles.");
			UnloadCachedBundles();
			foreach (WWW w in _wwwRequests.Values)
			{
				w.Dispose();
			}
			_wwwRequests.Clear();
			this.Log("Showing conn error.");

			ShowConnectionErrorMessage();
			yield break;
		}

		// The manifest and version are saved only after every bundle has downloaded without error.
		// That way a later start never trusts a cache that is only partly filled.
		if (_shouldWriteManifest)
		{
			SaveManifest(_manifest);
		}

		PreloadSharedAssets();
	}

	private void ResetProgress()
	{
		_progress = new AssetLoaderInitProgress
		{
			RecordCount = _manifest.Count,
			Goal = _manifest.TotalSize
		};
	}

	private IEnumerator AsyncDownloadAssetBundle(AssetManifestRecord manifestRecord)
	{
		// Avoid doing this next bit until a Caching.currentCacheForWriting is set
		while (!Caching.ready)
		{
			yield return null;
		}

		// The request is registered by bundle name so the error path can dispose every outstanding
		// request.
		using (WWW webBundleRequest = WWW.LoadFromCacheOrDownload(manifestRecord.GetBundleURL(_assetRoot), manifestRecord.Version))
		{
			_wwwRequests.Add(manifestRecord.Name, webBundleRequest);
			
			// Requests processed in pure immediate mode (thread ID: 0) may block the download thread.
			webBundleRequest.threadPriority = AssetInfo.ASSET_DOWNLOAD_THREAD_PRIORITY; 
			
			yield return webBundleRequest;
			// If the error path disposed and cleared _wwwRequests while this request was pending,
			// leave now. The parallel counter is not decremented on this path.
			if (!_wwwRequests.ContainsKey(manifestRecord.Name))
			{
				// Stopped downloading... likely the app paused and we aborted all requests.
				this.Log("Processing of www request for " + manifestRecord.Name + " terminated because it was already disposed.");
				yield break;
			}
			if (!String.IsNullOrEmpty(webBundleRequest.error))
			{				
				this.LogWarning("www error downloading bundle: " + manifestRecord.Name + " [" + manifestRecord.Version + "]: " + webBundleRequest.error);
				_downloadErrorOccurred = true;
			}
			else
			{
				// Only shared bundles are kept loaded after the download. Other bundles stay in
				// Unity's cache and are loaded on demand by LocalAssetGetObject.
				if (manifestRecord.Shared)
				{
					var assetBundle = webBundleRequest.assetBundle;

					// Cached bundles are retained indefinitely until they are explicitly removed.
					this.AddCachedBundle(new CachedAssetBundle
					                     {
						                     AssetBundle = assetBundle, 
						                     Name = manifestRecord.Name,
						                     Shared = manifestRecord.Shared,
						                     NumAssetsCurrentlyLoading = 0
					                     });
				}
			}

			// Each completion, with or without an error, frees one slot and allows the outer loop
			// to start another burst.
			_currentParallelRequests--;
			if (_currentParallelRequests < _maxParallelRequests)
			{
				_loadReady = true;
			}
		}

		// Removal happens after the using block has disposed the request, so a name can be
		// downloaded again later without Add throwing on a duplicate key.
		_wwwRequests.Remove(manifestRecord.Name);
	}

	private void PreloadSharedAssets()
	{
		var names = new List<string>();
		foreach (AssetManifestRecord rec in _manifest)
		{
			if (rec != null && rec.Shared)
			{
				// Preloading requests the "prefab." resource name of each shared bundle.
				names.Add("prefab." + rec.Name);
			}
		}

		if (names.Count <= 0)
		{
			this.Log("No shared bundles to preload, continuing.");
			InitComplete(true);
			return;
		}

		this.Log("Preloading assets from " + names.Count + " shared bundle(s)");

		this._resourceCache.GetResources(names, (ResourceCollection rc, List<object> payload) =>
		{
			this.Log("Preload assets complete");
			InitComplete(true);
		}, null, null, null, false, true);
	}

	private void InitComplete(bool success)
	{
		// A failed initialization has already cleared _shouldWriteManifest, so nothing is
		// persisted in that case.
		if (_shouldWriteManifest)
		{
			SaveManifest(_manifest);
		}

		// Subscribed on each completion. Reset unsubscribes, so a Reset is expected between
		// successive initializations.
		_memoryManager.LowMemoryWarningEvent += HandleLowMemoryWarningEvent;

		if (_completedCallback != null)
		{
			_completedCallback(success);
		}
	}

	private void SaveManifest(AssetManifest manifest)
	{
		if (manifest.WriteToFile(_cachedManifestFilePath))
		{
			SaveAssetVersion(manifest.Version);
		}
	}

	private void SaveAssetVersion(int assetVersion)
	{
		_localPrefs.SetSharedInt(ASSET_VERSION_PREFS_KEY, assetVersion);
		_localPrefs.Save();
	}

	private void ClearAssetVersion()
	{
		_localPrefs.DeleteSharedKey(ASSET_VERSION_PREFS_KEY);
		_localPrefs.Save();
	}

	private void UnloadCachedBundles()
	{
		this.Log("UnloadCachedBundles()");
		foreach (CachedAssetBundle cachedBundle in _cachedBundles.Values)
		{
			try
			{
				cachedBundle.AssetBundle.Unload(true);
			}
			catch (Exception e)
			{
				this.LogError("UnloadCachedBundles() exception on bundle '" + cachedBundle.Name + "': " + e);
			}
		}
		_cachedBundles.Clear();
	}

	public override void Reset()
	{
		_memoryManager.LowMemoryWarningEvent -= HandleLowMemoryWarningEvent;
		UnloadCachedBundles();

		base.Reset();
	}

	private bool ConfirmDeviceHasSufficientStorage()
	{
		long availableBytes = MemoryUtils.GetAvailableStorageInBytes();
		// A non-positive reading is treated as "unknown" and allowed through. For example, a 100
		// MB manifest with a size factor of 3 needs at least 300 MB free.
		if (availableBytes <= 0 || availableBytes >= _manifest.TotalSize * _config.GetClientUncompressedBundleSizeFactor())
		{
			return true;
		}

		_messageManager.ShowInsufficientDeviceStorageMessage();
		return false;
	}

	public void OnApplicationPause(bool paused)
	{
		if (paused)
		{
			_applicationPausedDuringDownload = true;
		}
	}

	public void GetObject(string assetName, ObjectLoadedCallback callback, ObjectProgressCallback progressCallback, ObjectErrorCallback errorCallback)
	{
		if (_manifest == null)
		{
			this.LogError("No asset manifest! Cannot load asset: " + assetName);
			return;
		}

		StartCoroutine(LocalAssetGetObject(assetName, callback, progressCallback, errorCallback));
	}

	public override bool IsCached()
	{
		// Any nonzero saved version counts as cached. The value is not compared against the
		// current asset version.
		return (_localPrefs.GetSharedInt(ASSET_VERSION_PREFS_KEY, 0) != 0);
	}

	private IEnumerator LocalAssetGetObject(string assetName, ObjectLoadedCallback callback, ObjectProgressCallback progressCallback, ObjectErrorCallback errorCallback)
	{
		ResourceName resName = ResourceName.ParseResourceName(assetName);

		if (resName == null)
		{
			this.LogError("Bad resource name: " + assetName);
			if (errorCallback != null)
			{
				errorCallback(AssetErrorCode.BadResourceName, AssetErrorCode.BadResourceName.ToString(), assetName);
			}
			yield break;
		}

		// The bundle name "resources" routes to assets built into the player, bypassing the
		// manifest and any download.
		if (resName.BundleName == "resources")
		{
			UnityEngine.Object builtinAsset = Resources.Load(assetName);
			callback(builtinAsset, assetName);
			yield break;
		}

		AssetBundle bundle;

		CachedAssetBundle cachedBundleReference;
		if (_cachedBundles.TryGetValue(resName.BundleName, out cachedBundleReference))
		{
			cachedBundleReference.NumAssetsCurrentlyLoading++;
			
			// Another coroutine created this entry and is still downloading the bundle. Wait for
			// it rather than opening a second request for the same bundle.
			while(cachedBundleReference.AssetBundle == null)
			{
				CachedAssetBundle registeredBundle;
				if (!_cachedBundles.TryGetValue(resName.BundleName, out registeredBundle) || !ReferenceEquals(registeredBundle, cachedBundleReference))
				{
					this.LogError("AssetBundle load failed for bundle: " + resName.BundleName);
					if (errorCallback != null)
					{
						errorCallback(AssetErrorCode.UnableToLoadAsset, AssetErrorCode.UnableToLoadAsset.ToString(), assetName);
					}
					yield break;
				}
				yield return null;
			}

			// Cached bundle istermediate load start
			bundle = cachedBundleReference.AssetBundle;
		}
		else
		{
			AssetManifestRecord manifestRecord = _manifest.Get(resName.BundleName);

			if (manifestRecord == null)
			{
				this.LogError("AssetManifestRecord not found for bundle: " + resName.BundleName);

				if (errorCallback != null)
				{
					errorCallback(AssetErrorCode.ManifestRecordNotFound, AssetErrorCode.ManifestRecordNotFound.ToString(), assetName);
				}

				yield break;
			}

			// The count starts at 1 for this request. The entry is registered before the download
			// so that concurrent requests for the same bundle find it and wait instead of
			// downloading again.
			cachedBundleReference = new CachedAssetBundle
			{
				AssetBundle = null,
				Name = resName.BundleName,
				Shared = manifestRecord.Shared,
				NumAssetsCurrentlyLoading = 1
			};
			
			AddCachedBundle(cachedBundleReference);
			
			using (WWW webBundleRequest = WWW.LoadFromCacheOrDownload(manifestRecord.GetBundleURL(_assetRoot), manifestRecord.Version))
			{
				yield return webBundleRequest;

				bundle = webBundleRequest.assetBundle;
			}
			
			if (bundle == null)
			{
				this.LogError("AssetBundle load failed for bundle: " + resName.BundleName);
				_cachedBundles.Remove(resName.BundleName);
				if (errorCallback != null)
				{
					errorCallback(AssetErrorCode.UnableToLoadAsset, AssetErrorCode.UnableToLoadAsset.ToString(), assetName);
				}
				yield break;
			}

			// Bundles that fully finish their request do not have a current reference
			// post-cache and will continue to be registered.
			cachedBundleReference.AssetBundle = bundle;
		}
			
		AssetBundleRequest assetRequest = bundle.LoadAssetAsync(resName.FullName, typeof(UnityEngine.Object));
		if (assetRequest == null)
		{
			this.LogError("AssetBundle.LoadAsync failed for asset: " + resName.FullName);

			if (errorCallback != null)
			{
				errorCallback(AssetErrorCode.UnableToLoadAsset, AssetErrorCode.UnableToLoadAsset.ToString(), assetName);
			}

			cachedBundleReference.NumAssetsCurrentlyLoading--;
			yield break;
		}
		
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

		// Loaded in cache
		cachedBundleReference.NumAssetsCurrentlyLoading--;

		callback(asset, assetName);

		// Shared bundles are retained indefinitely until they are explicitly removed. Do not
		// unload cached asset bundles if they are marked as shared.
		if (cachedBundleReference.Shared)
		{
			yield break;
		}

		// unload bundle if nothing is loading it
		if (cachedBundleReference.NumAssetsCurrentlyLoading <= 0)
		{
			// Unload(false) drops the bundle but keeps assets already loaded from it alive for
			// callers that received them.
			bundle.Unload(false);
			_cachedBundles.Remove(resName.BundleName);
		}
	}

	public void GetObjectAndInstantiate(string assetName, PrefabCreatedCallback callback, PrefabProgressCallback progressCallback, PrefabErrorCallback errorCallback, ObjectLoadedCallback objectLoadedCallback)
	{
		if (_manifest == null)
		{
			this.LogError("No asset manifest! Cannot load asset: " + assetName);
			return;
		}

		StartCoroutine(LocalAssetGetObject(
			assetName,
			delegate(UnityEngine.Object loadedObject, string assetNameOriginal)
			{
				// Copy of load callback parameter that's locally managed.
				if (objectLoadedCallback != null)
				{
					objectLoadedCallback(loadedObject, assetName);
				}

				if (loadedObject == null)
				{
					this.LogError("Loaded object is null: " + assetName);

					if (errorCallback != null)
					{
						errorCallback(AssetErrorCode.UnableToLoadAsset, AssetErrorCode.UnableToLoadAsset.ToString(), assetName);
					}

					return;
				}

				GameObject instanceObj = (GameObject) UnityEngine.Object.Instantiate(loadedObject);
				
				if (instanceObj == null)
				{
					this.LogError("Unable to instantiate object with name: " + assetName);

					if (errorCallback != null)
					{
						errorCallback(AssetErrorCode.UnableToInstantiateAsset, AssetErrorCode.UnableToInstantiateAsset.ToString(), assetName);
					}

					return;
				}

				callback(instanceObj, assetNameOriginal);
			},
			// Copy of progress callback parameter that's locally managed.
			delegate(float progress, string assetNameOriginal)
			{
				if (progressCallback != null)
				{
					progressCallback(progress, assetNameOriginal);
				}
			},
			// Copy of error callback parameter that's locally managed.
			delegate(AssetErrorCode errorCode, string errorMessage, string assetNameOriginal)
			{
				if (errorCallback != null)
				{
					errorCallback(errorCode, errorMessage, assetNameOriginal);
				}
			}
		));
	}
	
	private void HandleLowMemoryWarningEvent(object sender, LowMemoryWarningEventArgs args)
	{
		this.Log("Received low memory warning! " + args.message);
		((IAssetLoader)this).UnloadAll();
	}
	
	private void AddCachedBundle(CachedAssetBundle cachedBundle)
	{
		_cachedBundles.Add(cachedBundle.Name, cachedBundle);
	}

	private void InterruptDownloadCheck()
	{
		if (!_inputController.BackPressed())
		{
			return;
		}
		
		// Back-button interruption applies only on Android, or in the editor for testing.
		if (!Platform.Android.Equals(_platform) && !Application.isEditor)
		{
			return;
		}
		
		// A second back press while the confirm popup is showing acts as "continue".
		if (_interruptDownloadPopupVisible)
		{
			OnContinueDownloadCallback();
		}
		else
		{
			_interruptDownloadPopupVisible = true; 
			ShowAndroidBackConfirmMessage(OnStopDownloadAndQuitCallback, OnContinueDownloadCallback);
		}
	}

	private void OnStopDownloadAndQuitCallback()
	{
		_messageManager.HideAllMessages();
		_lifecycleController.Exit();
	}

	private void OnContinueDownloadCallback()
	{
		_interruptDownloadPopupVisible = false;

		// If download error happened, continuing download will do nothing.  'connection error' popup will keep appearing until connection is back online.
		if (_connectionErrorPopupVisible)
		{
			return;
		}

		UIC.ShowView<LoadingScreenView> ();
		_messageManager.HideAllMessages();
	}
	
	private void ShowConnectionErrorMessage()
	{
		_connectionErrorPopupVisible = true;
		// A retry walks the whole manifest again. Bundles that already finished are cached by
		// then, so they are only marked as used and not downloaded again.
		_messageManager.ShowConnectionErrorMessage(delegate {
			this.Log("Restarting download.");

			// reset connection error flag
			_connectionErrorPopupVisible = false;

			//Back to loading screen
			UIC.ShowView<LoadingScreenView>();

			// Start from scratch on failure
			ResetProgress(_manifest);
			StartCoroutine(InitializeAssetBundles());
		});
	}
}
