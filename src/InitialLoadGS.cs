/*
 * Loads the game after BootupGS. On entry it starts the LoadAssets profile and, if the current
 * asset version has not been downloaded, sends a first-load event. An Initializer then runs the
 * bootstrap and metadata loaders; on failure it shows an error and quits, and on success
 * InitializeAssets sets device info and the asset path and starts the asset loader, whose progress
 * drives the loading screen. Once the loader reports ready, a second Initializer runs six systems
 * and then ends profiling, sends the completion event if needed, and transitions to LoginGS.
 */
using System;
using UnityEngine;

/// <summary>
/// <para>Initial game state</para>
/// <para>By default a fresh download will spend as much time here as it does loading</para>
/// <para>Until we change the bootstrap loader to live somewhere else permanently this is required</para>
/// </summary>
public class InitialLoadGS : GameState, ILoggable
{
    // The game state code reads the domain as Domain.X; this is the injector's one.
    private static Domain Domain { get { return Injector.Instance.Get<Domain>(); } }


    /// <summary>
    /// <para>Default loader state constructor</para>
    /// </summary>
    public InitialLoadGS() : base()
    {
    }

    public override bool CanGoHomeNow
    {
        get
        {
            return false;
        }
    }

    public override void OnEnter()
    {
		ProfileAndSendTelemetry();
		
        // The lambda is the failure path and the method group InitializeAssets the success path,
        // for the bootstrap and metadata loaders.
        new Initializer(new IInitializable[] {BootStrapLoader.Instance, MetaDataLoader.Instance}, InitializeAssets, () => { MessageManager.Instance.ShowGeneralErrorMessageAndQuit(); }, true);
    }
	
	/// <summary>
	/// Pairs the two telemetry events, so the delivery-complete event is sent only when the
	/// first-load event was sent in this state.
	/// </summary>
	bool _sentAssetFirstLoadTelemetryEvent = false;
	
	private void ProfileAndSendTelemetry()
	{
		Profile.StartProfile("LoadAssets");
		
		if (!WebAssetLoader.HasDownloadedCurrentVersion())
		{
			EASPProxy.SendGameTelemetryEvent(EASP.Tracking.EventType.ASSET_FIRST_LOAD);
			_sentAssetFirstLoadTelemetryEvent = true;
		}
	}
	
	private void EndProfileAndSendTelemetry()
	{
		Profile.EndProfile("LoadAssets");
		// The next profiling span starts at the same moment the asset-loading span ends.
		Profile.StartProfile("LoadAssetsToMainScreen");
		
		if (_sentAssetFirstLoadTelemetryEvent)
		{
			EASPProxy.SendGameTelemetryEvent(EASP.Tracking.EventType.ASSET_DELIVERY_COMPLETE);
		}
	}

    private void InitializeAssets()
    {
        InitializeDeviceInfo();
        // Must be read after InitializeDeviceInfo, which computes FullAssetPath from AssetPath and
        // AssetSubPath.
        string assetPath = Domain.Settings.FullAssetPath;
        int assetVersion = Config.Instance.GetAssetVersion();
        AssetLoaderFactory.GetLoader().Init(assetPath, assetVersion, AssetLoaderInitialized, AssetLoaderInitProgressUpdater);
    }

    private void AssetLoaderInitialized()
    {
        // This second Initializer has no failure callback, unlike the first one.
        new Initializer(new IInitializable[] {WorldSceneSystem.Instance,
                                              SystemsPrefabLoader.Instance,
                                              LocalizationManager.Instance,
                                              ExternalSDKManager.Instance,
                                              NotificationManager.Instance,
                                              GameDataLoader.Instance},
                        () => { EndProfileAndSendTelemetry(); Transition.ToState<LoginGS>(); },
                        null, false);
    }

    private void InitializeDeviceInfo()
    {
        Application.targetFrameRate = Config.Instance.GetClientTargetFrameRate();
        Domain.DeviceInfo.Dpi = Screen.dpi;
        Domain.DeviceInfo.SystemLanguage = Application.systemLanguage;

        Domain.Settings.FullAssetPath = AssetInfo.GetFullAssetPath(Domain.Settings.AssetPath, Domain.Settings.AssetSubPath);
        this.Log("FullAssetPath: " + Domain.Settings.FullAssetPath);
    }
    
    private void AssetLoaderInitProgressUpdater(AssetLoaderInitProgress progress)
    {
        if (progress == null)
        {
            return;
        }
        
        // Progress 30 of Goal 120 gives 0.25; a Goal of zero or less yields 0 instead of dividing
        // by it.
        var percentComplete = progress.Goal > 0 ? (float)progress.Progress / (float)progress.Goal : 0f;
        // Debug builds show the record name, plus for example " ( 3 / 10 )" when RecordCount is
        // positive; release builds pass a null message.
        var message = Debug.isDebugBuild ? progress.CurrentRecordName + (progress.RecordCount > 0 ? " ( " + progress.CurrentRecordIndex + " / " + progress.RecordCount + " )" : string.Empty) : null;
        LoadingScreenController.Instance.SetProgress(percentComplete, message);
    }

    static Action fx;
}
