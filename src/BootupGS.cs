/*
 * Performs app startup in the constructor in a single pass. It initializes the client, records
 * upgrade telemetry, cleans the cache in editor local-asset mode, seeds randomness and sets up
 * debug-only build info and console. It then registers an internal resource cache for each of
 * eight resource type names and shows the loading screen. Finally it hands ClickCatcher the
 * GoToNextState callback, which moves the state controller to InitialLoadGS.
 */
using System;
using UnityEngine;
using static EASP.Tracking;

/// <summary>
/// <para>App entry-point game state</para>
/// <para>Used to initialize resource caches and startup logging</para>
/// <para>This should be the mother of all game states</para>
/// </summary>
public class BootupGS : GameState
{
	private const string LAST_GAME_VERSION = "LastGameVersion";

    public BootupGS() : base()
    {
        // Runs before the calls below that query Client.Instance for editor mode, asset mode and
        // version strings.
        Client.Instance.Initialize();
		
		SendUpgradeTelemetry();

        // The cache is cleaned only in the editor with local assets; device builds and remote
        // asset modes keep their cache.
        if (Client.Instance.GetEditorModeEnabled() && Client.Instance.GetAssetMode() == AssetMode.LOCAL_ASSETS)
        {
            Caching.CleanCache();
        }
        
        TimeUtil.InitializeRandomSeed();
        
        InitBuildInfo();
        // InitBuildInfo checks the same debug flag itself, so both debug-only setups are skipped
        // together in release builds.
        if (Debug.isDebugBuild)
        {
            Console.Initialize();
        }

#region Initialize resource caches
        // register the "unit" type resource cache
        if (!ResourceCache.Instance.IsCacheRegisteredForResourceType(new ResourceName("unit")))
        {
            // Each registration is guarded, so building BootupGS a second time does not register a
            // second cache under the same type name.
            ResourceCache.Instance.RegisterInternalCache("unit", typeof(UnitInternalResourceCache));
        }

        // register the "vfx" type resource cache
        if (!ResourceCache.Instance.IsCacheRegisteredForResourceType(new ResourceName("vfx")))
        {
            ResourceCache.Instance.RegisterInternalCache("vfx", typeof(VFXInternalResourceCache));
        }
        
        // register the "prefab" type resource cache
        if (!ResourceCache.Instance.IsCacheRegisteredForResourceType(new ResourceName("prefab")))
        {
            ResourceCache.Instance.RegisterInternalCache("prefab", typeof(PrefabInternalResourceCache));
        }

        // register the "audio" type resource cache
        if (!ResourceCache.Instance.IsCacheRegisteredForResourceType(new ResourceName("audio")))
        {
            ResourceCache.Instance.RegisterInternalCache("audio", typeof(AudioInternalResourceCache));
        }

        // register the "tex" type resource cache
        if (!ResourceCache.Instance.IsCacheRegisteredForResourceType(new ResourceName("tex")))
        {
            ResourceCache.Instance.RegisterInternalCache("tex", typeof(TextureInternalResourceCache));
        }

        // register the "env" type resource cache
        if (!ResourceCache.Instance.IsCacheRegisteredForResourceType(new ResourceName("env")))
        {
            ResourceCache.Instance.RegisterInternalCache("env", typeof(EnvironmentInternalResourceCache));
        }

        // register the "ui" type resource cache
        if (!ResourceCache.Instance.IsCacheRegisteredForResourceType(new ResourceName("ui")))
        {
            ResourceCache.Instance.RegisterInternalCache("ui", typeof(UIInternalResourceCache));
        }

        // register the "map" type resource cache
        if (!ResourceCache.Instance.IsCacheRegisteredForResourceType(new ResourceName("map")))
        {
            ResourceCache.Instance.RegisterInternalCache("map", typeof(MapInternalResourceCache));
        }
#endregion

        LoadingScreenController.Instance.Active = true;

        // The state change does not happen in this constructor; it happens only when ClickCatcher
        // invokes GoToNextState.
        ClickCatcher.Instance.Startup(GoToNextState);

        Input.multiTouchEnabled = false;
    }

    public override bool CanGoHomeNow
    {
        get
        {
            return false;
        }
    }
    

    /// <summary>
    /// Uses StateController.Go directly rather than Transition.ToState, so no camera transition
    /// data is looked up for InitialLoadGS.
    /// </summary>
    private void GoToNextState()
    {
        StateController.Instance.Go<InitialLoadGS>();
    }

    private void InitBuildInfo()
    {
        if (Debug.isDebugBuild)
        {
            BuildInfo.Instance.Initialize();
        }
    }
	
	/// <summary>
	/// Compares the stored version with the current internal one; for example stored "1.0" and
	/// current "1.1" stores "1.1" and sends the external and internal versions joined by a colon.
	/// The new version is saved first, so later launches of the same version send nothing.
	/// </summary>
	private void SendUpgradeTelemetry()
	{
		if (LocalPrefs.Instance.GetSharedString(LAST_GAME_VERSION, string.Empty) != Client.Instance.GetInternalVersion())
		{
			LocalPrefs.Instance.SetSharedString(LAST_GAME_VERSION, Client.Instance.GetInternalVersion());

			EASPProxy.SendRequiredTelemetryEvent(EASP.Tracking.EventType.EVT_APPSTART_AFTERUPGRADE,
			                                     EventKeyType.EVT_KEYTYPE_ENUMERATION, Client.Instance.GetExternalVersion() + ":" + Client.Instance.GetInternalVersion());
		}
	}
}
