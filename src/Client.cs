using UnityEngine;

public enum Platform
{
    Unknown,
    Android,
    iOS,
    WebPlayer
}

public enum Region
{
    NA,
    ROW
}

public enum GameEnvironment
{
    DEV,
    QA,
    PROD
}

public enum BuildConfiguration
{
    Debug,
    Release
}

/// <summary>
/// What this build of the client is: its versions, platform, store, server environment and where
/// it takes its assets from. This build runs on the desktop player with the assets it ships
/// (local asset mode) against the development environment.
/// </summary>
public class Client : ILoggable
{
    private const string EXTERNAL_VERSION = "1.0";
    private const string INTERNAL_VERSION = "1.0.0";
    private const int BUILD_NUMBER = 1;
    private const string BUNDLE_ID = "com.game.client";
    private const string LAST_CLIENT_VERSION_KEY = "LastClientVersion";

    private bool _devStoreEnabled;
    private bool _devSuspendPurchasesEnabled;
    private bool _majorMinorVersionChanged;

    public static Client Instance
    {
        get { return Injector.Instance.Get<Client>(); }
    }

    /// <summary>
    /// Notes whether the external version's major.minor differs from the one that ran last.
    /// </summary>
    public void Initialize()
    {
        string last = PlayerPrefs.GetString(LAST_CLIENT_VERSION_KEY, EXTERNAL_VERSION);
        _majorMinorVersionChanged = last != EXTERNAL_VERSION;
        PlayerPrefs.SetString(LAST_CLIENT_VERSION_KEY, EXTERNAL_VERSION);
        this.Log("Client " + EXTERNAL_VERSION + " (" + INTERNAL_VERSION + "), asset mode " + GetAssetMode());
    }

    public bool DetectedMajorMinorClientVersionChange() { return _majorMinorVersionChanged; }
    public bool GetEditorModeEnabled() { return Application.isEditor; }
    public AssetMode GetAssetMode() { return AssetMode.LOCAL_ASSETS; }
    public string GetExternalVersion() { return EXTERNAL_VERSION; }
    public string GetInternalVersion() { return INTERNAL_VERSION; }
    public int GetBuildNumber() { return BUILD_NUMBER; }
    public string GetBundleId() { return BUNDLE_ID; }
    public BuildConfiguration GetBuildConfiguration() { return Debug.isDebugBuild ? BuildConfiguration.Debug : BuildConfiguration.Release; }
    public GameEnvironment GetEnvironment() { return GameEnvironment.DEV; }
    public Platform GetPlatform() { return Platform.Unknown; }
    public Region GetRegion() { return Region.NA; }
    public Protos.StorePlatform GetStorePlatform() { return Protos.StorePlatform.DEV; }
    public bool GetDebugMenuEnabled() { return Debug.isDebugBuild; }
    public string GetFacebookProdPrefix() { return string.Empty; }
    public string GetSynergyEnvironment() { return GetEnvironment().ToString(); }
    public bool GetDevStoreEnabled() { return _devStoreEnabled; }
    public void SetDevStoreEnabled(bool enabled) { _devStoreEnabled = enabled; }
    public bool GetDevSuspendPurchasesEnabled() { return _devSuspendPurchasesEnabled; }
    public void SetDevSuspendPurchasesEnabled(bool enabled) { _devSuspendPurchasesEnabled = enabled; }

    /// <summary>
    /// The game server's version address, under the server setting (ServerSettings).
    /// </summary>
    public string GetVersionEndpoint()
    {
        return ServerSettings.BaseUrl + "version";
    }

    public Protos.ClientSpecs GetClientSpecs()
    {
        return new Protos.ClientSpecs();
    }
}
