/*
 * Loads the asset manifest, preferring a copy on disk when manifest caching is enabled and the
 * version stored in shared prefs equals the requested one, otherwise downloading it from a URL
 * built from the asset root. Both sources pass the same validation: not null, version matching, at
 * least one record. A valid downloaded manifest is written to disk, and its version is saved only
 * when the write succeeds. The result goes once to the callback stored by LoadManifest; a second
 * call before the first finishes replaces that callback.
 */
using System.Collections;

public class WebPlayerAssetManifestLoader : IAssetManifestLoader, ILoggable
{
    [Inject]
    private Config _config;
    [Inject]
    private LocalPrefs _localPrefs;
    [Inject]
    private CoroutineCreator _coroutineCreator;

    /// <summary>
    /// Holds the version of the manifest file on disk; 0 or absent means none is usable.
    /// </summary>
    private static readonly string CACHED_MANIFEST_VERSION_PREFS_KEY = "MANIFEST_VERSION";
    private static readonly string CACHED_MANIFEST_FILE_PATH = AssetInfo.CACHED_MANIFEST_FILE_PATH;

    private AssetManifestLoadCallback _completeCallback;

    public WebPlayerAssetManifestLoader()
    {
    }

    /// <summary>
    /// A cache hit completes synchronously, before this method returns.
    /// </summary>
    public void LoadManifest(string assetRoot, int assetVersion, AssetManifestLoadCallback completeCallback)
    {
        _completeCallback = completeCallback;

        //if caching is enabled, first try to load the manifest from cache
        if (_config.GetClientAssetManifestCachingEnabled())
        {
            AssetManifest cachedManifest = LoadCachedManifest(assetVersion);
            if (cachedManifest != null)
            {
                LoadComplete(cachedManifest, true);
                return;
            }
        }

        string serverManifestUrl = AssetInfo.GetManifestURL(assetRoot);
        _coroutineCreator.StartCoroutine(AsyncLoadManifest(serverManifestUrl, assetVersion));
    }

    private IEnumerator AsyncLoadManifest(string manifestUrl, int assetVersion)
    {
        this.Log("Loading manifest version " + assetVersion + " from URL: " + manifestUrl);

        string errorMessage;
        byte[] manifestBytes;
        using (UnityEngine.WWW wwwRequest = new UnityEngine.WWW(manifestUrl))
        {
            // Error and bytes are read before the request is disposed.
            yield return wwwRequest;
            errorMessage = wwwRequest.error;
            manifestBytes = wwwRequest.bytes;
        }
        
        //download failed
        if (!string.IsNullOrEmpty(errorMessage))
        {
            LoadComplete(null, false, errorMessage);
            yield break;
        }

        // Parse failures show up as a null manifest, which validation rejects.
        AssetManifest manifest = AssetManifest.FromBytes(manifestBytes);
        errorMessage = ValidateManifest(manifest, assetVersion);

        //manifest is not valid
        if (!string.IsNullOrEmpty(errorMessage))
        {
            LoadComplete(null, false, errorMessage);
        }
        else
        {
            CacheManifest(manifest);
            //all fine we can use it now
            LoadComplete(manifest, true);
        }
    }

    /// <summary>
    /// Example: stored 0 skips the cache; stored 41 with 42 requested also skips it and leaves the
    /// key alone. The key is cleared only when versions match but the file is missing or invalid,
    /// so the next call goes to the server.
    /// </summary>
    private AssetManifest LoadCachedManifest(int assetVersion)
    {
        AssetManifest cachedManifest = null;
        int cachedManifestVersion = GetCachedManifestVersion();

        if (cachedManifestVersion > 0 && cachedManifestVersion == assetVersion)
        {
            if (!FileUtils.FileExists(CACHED_MANIFEST_FILE_PATH))
            {
                this.LogWarning("Cached manifest does not exist at: " + CACHED_MANIFEST_FILE_PATH);
            }
            else
            {
                this.Log("Loading cached manifest from: " + CACHED_MANIFEST_FILE_PATH);
                cachedManifest = AssetManifest.FromFile(CACHED_MANIFEST_FILE_PATH);
                string validationFailMessage = ValidateManifest(cachedManifest, assetVersion);

                if (!string.IsNullOrEmpty(validationFailMessage))
                {
                    cachedManifest = null;
                    this.LogWarning(validationFailMessage);
                }
            }

            if (cachedManifest == null)
            {
                //clear previous version if cached manifest load fails
                ClearCachedManifestVersion();
            }
        }

        return cachedManifest;
    }

    private void LoadComplete(AssetManifest manifest, bool success, string errorMessage = null)
    {
        if (manifest != null)
        {
            this.Log("Loaded asset manifest with " + manifest.Count + " records");
        }
        if (_completeCallback != null)
        {
            _completeCallback(manifest, success, errorMessage);
        }
    }

    /// <summary>
    /// Returns null for a valid manifest; otherwise the message of the first failed check, in
    /// order: null, version mismatch, empty.
    /// </summary>
    private string ValidateManifest(AssetManifest manifest, int assetVersion)
    {
        string errorMessage = null;
        if (manifest == null)
        {
            errorMessage = "Invalid manifest: manifest does not exist or is invalid";
        }
        else if (manifest.Version != assetVersion)
        {
            errorMessage = "Invalid manifest: manifest version mismatch ( requested: " + assetVersion + ", found: " + manifest.Version + " )";
        }
        else if (manifest.Count <= 0)
        {
            errorMessage = "Invalid manifest: manifest is empty";
        }
        return errorMessage;
    }

    private int GetCachedManifestVersion()
    {
        return _localPrefs.GetSharedInt(CACHED_MANIFEST_VERSION_PREFS_KEY, 0);
    }

    private void ClearCachedManifestVersion()
    {
        _localPrefs.DeleteSharedKey(CACHED_MANIFEST_VERSION_PREFS_KEY, true);
    }

	private void CacheManifest(AssetManifest manifest)
    {
        //check if caching is disabled
        if (!_config.GetClientAssetManifestCachingEnabled())
        {
            return;
        }

        // Saving the version only after a successful write keeps a stored version from pointing at
        // a file that was not written.
        if (manifest.WriteToFile(CACHED_MANIFEST_FILE_PATH))
        {
            SaveCachedManifestVersion(manifest.Version);
        }
    }

    private void SaveCachedManifestVersion(int manifestVersion)
    {
        _localPrefs.SetSharedInt(CACHED_MANIFEST_VERSION_PREFS_KEY, manifestVersion, true);
    }
}
