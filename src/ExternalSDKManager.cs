/*
 * Starts the optional third-party SDKs at launch and sends the app's required telemetry for
 * launch, session and quit. Initialize records the session start, sets up each SDK that its Config
 * flag enables, and hands OnSynergyUserIDReady to EASPProxy.Setup as a callback. That callback
 * classifies the launch as from a push, a first install, a normal start or an upgrade, using two
 * shared LocalPrefs keys, and then loads the OS language. OnApplicationPause and
 * OnApplicationQuit, called by Unity, share _curSessionStartTime to report session length.
 */
using UnityEngine;
using System;
using static EASP.Tracking;
using EventType = EASP.Tracking.EventType;

public class ExternalSDKManager : MonoBehaviour,IInitializable {
    const string FIRST_TIME_PLAYED_KEY = "FirstTimeToPlayApp";
    const string BUILD_INFO_VERSION_KEY = "BuildInfoVersion";
    /// <summary>
    /// Resolved from the injector on every access rather than cached.
    /// </summary>
    private static Domain Domain { get { return Injector.Instance.Get<Domain>(); } }
    private static LocalPrefs LocalPrefs { get { return Injector.Instance.Get<LocalPrefs>(); } }

    /// <summary>
    /// Set by Initialize and on each resume; OnApplicationPause measures the session from it.
    /// </summary>
    private DateTime _curSessionStartTime = new DateTime();
    private static ExternalSDKManager instance;
    public static ExternalSDKManager Instance
    {
        get
        {
            // Built on first access through Singletonify.Systems and cached in the static field
            // after that.
            return instance ?? (instance = Singletonify.Systems<ExternalSDKManager>(instance, false));
        }
    }

    void Awake() {

    }
    
    // Use this for initialization
    public void Initialize (System.Action completeCallback){
        _curSessionStartTime = DateTime.UtcNow;

        if(Config.Instance.GetClientNanigansEnabled())
            Nanigans.Initialize(Domain.Settings.FacebookAppId);

        if (Config.Instance.GetClientBurstlyEnabled())
        {
            BurstlyProxy.Setup();
        }
        EASPProxy.Setup(OnSynergyUserIDReady);

        // The callback runs right after the setup calls; nothing here waits for
        // OnSynergyUserIDReady.
        if(completeCallback != null)
            completeCallback ();
    }

    public void OnSynergyUserIDReady()
    {
        Debug.Log("Synergy User ID Ready");
        string synergyID = EASPProxy.Instance().GetEADeviceID();
        // The build number as a string, compared with and stored under BUILD_INFO_VERSION_KEY
        // below.
        string buildNumber = "" + Client.Instance.GetBuildNumber();

        int notificationBadgeCount = EASPProxy.GetLaunchNotificationBadgeCount();
        
        UpdatePlayerService.UpdateSynergyInfoOnGameServerIfNeeded();

        if (Config.Instance.GetClientFiksuEnabled())
        {
            Fiksu.SetClientID(synergyID);
            GameObject fiksu = new GameObject("Fiksu");
            fiksu.AddComponent<Fiksu>();
        }



        // A push launch is reported in addition to, not instead of, the install or start event
        // below.
        if (EASPProxy.WasLaunchedByNotification() == true)
        {
            Debug.Log("SendRequiredTelemetryEvent EVT_APPSTART_FROMPUSH");
            EASPProxy.SendRequiredTelemetryEvent(EventType.EVT_APPSTART_FROMPUSH, EventKeyType.EVT_KEYTYPE_ENUMERATION, EASPProxy.GetLaunchNotificationMessage(), EventKeyType.EVT_KEYTYPE_ENUMERATION,notificationBadgeCount.ToString(), EventKeyType.EVT_KEYTYPE_NONE, string.Empty);
        }

        // On first run, the install is reported and FIRST_TIME_PLAYED_KEY is set.
        // BUILD_INFO_VERSION_KEY is not written here, so the next launch finds it missing, stores
        // the build and reports a normal start.
        if (!LocalPrefs.HasSharedKey(FIRST_TIME_PLAYED_KEY)) // it's the first time to play
        {
            Debug.Log("SendRequiredTelemetryEvent EVT_APPSTART_AFTERINSTALL");
            EASPProxy.SendRequiredTelemetryEvent(EventType.EVT_APPSTART_AFTERINSTALL, EventKeyType.EVT_KEYTYPE_NONE, string.Empty, EventKeyType.EVT_KEYTYPE_ENUMERATION, notificationBadgeCount.ToString(), EventKeyType.EVT_KEYTYPE_NONE, string.Empty);
            if (Config.Instance.GetClientNanigansEnabled())
                Nanigans.TrackEvent(synergyID, "install", "main");
            LocalPrefs.SetSharedInt(FIRST_TIME_PLAYED_KEY, 1);
        }
        else
        {
            // Stays true unless a stored build differs from the current one. Example: stored "120"
            // and current "121" sets it false, reports an upgrade carrying "121" and stores "121",
            // so the launch after that reports a normal start.
            bool newlyInstalled = true;
            if (!LocalPrefs.HasSharedKey(BUILD_INFO_VERSION_KEY))
            {
                LocalPrefs.SetSharedString(BUILD_INFO_VERSION_KEY, buildNumber);
            }
            else
            {
                string localPrefsBuildVersion = LocalPrefs.GetSharedString(BUILD_INFO_VERSION_KEY);
                if (localPrefsBuildVersion != buildNumber)
                {
                    newlyInstalled = false;
                    LocalPrefs.SetSharedString(BUILD_INFO_VERSION_KEY, buildNumber);
                }
            }

            if (newlyInstalled)
            {
                Debug.Log("SendRequiredTelemetryEvent EVT_APPSTART_NORMALLY");
                EASPProxy.SendRequiredTelemetryEvent(EventType.EVT_APPSTART_NORMALLY, EventKeyType.EVT_KEYTYPE_NONE, string.Empty, EventKeyType.EVT_KEYTYPE_ENUMERATION, notificationBadgeCount.ToString(), EventKeyType.EVT_KEYTYPE_NONE, string.Empty);
            }
            else
            {
                Debug.Log("SendRequiredTelemetryEvent EVT_APPSTART_AFTERUPGRADE");
                EASPProxy.SendRequiredTelemetryEvent(EventType.EVT_APPSTART_AFTERUPGRADE, EventKeyType.EVT_KEYTYPE_ENUMERATION, buildNumber, EventKeyType.EVT_KEYTYPE_ENUMERATION, notificationBadgeCount.ToString(), EventKeyType.EVT_KEYTYPE_NONE, string.Empty);
            }
            if (Config.Instance.GetClientNanigansEnabled()) {
                Nanigans.TrackEvent(synergyID, "visit", "dau");
            }
        }

        // Runs last, after all launch telemetry, using the OS language and country codes.
        LocalizationManager.Instance.LoadLanguageFromCodes(EASPProxy.Instance().GetOSLanguageCode(), EASPProxy.Instance().GetOSCountryCode());
    }

    // Update is called once per frame
    void Update () {
	
    }

    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            // Whole seconds since the last start or resume; the int cast truncates, so 95.7
            // seconds is sent as "95".
            TimeSpan totalSecondsUsed = DateTime.UtcNow.Subtract(_curSessionStartTime);
            Debug.Log("SendRequiredTelemetryEvent EVT_APP_SESSION_TIME");
            EASPProxy.SendRequiredTelemetryEvent(EventType.EVT_APP_SESSION_TIME, EventKeyType.EVT_KEYTYPE_DURATION, ((int)totalSecondsUsed.TotalSeconds).ToString(), EventKeyType.EVT_KEYTYPE_NONE, string.Empty, EventKeyType.EVT_KEYTYPE_NONE, string.Empty);
            Debug.Log("SendRequiredTelemetryEvent EVT_APP_SESSION_END");
            EASPProxy.SendRequiredTelemetryEvent(EventType.EVT_APP_SESSION_END, EventKeyType.EVT_KEYTYPE_NONE, string.Empty, EventKeyType.EVT_KEYTYPE_NONE, string.Empty, EventKeyType.EVT_KEYTYPE_NONE, string.Empty);
        }
        else
        {
            // Resuming starts a new session clock and reports the start with the current launch
            // notification message and badge count.
            _curSessionStartTime = DateTime.UtcNow;
            string notificationMessage = EASPProxy.GetLaunchNotificationMessage();
            int notificationBadgeCount = EASPProxy.GetLaunchNotificationBadgeCount();
            Debug.Log("SendRequiredTelemetryEvent EVT_APP_SESSION_START");
            EASPProxy.SendRequiredTelemetryEvent(EventType.EVT_APP_SESSION_START, EventKeyType.EVT_KEYTYPE_ENUMERATION, notificationMessage, EventKeyType.EVT_KEYTYPE_ENUMERATION, notificationBadgeCount.ToString(), EventKeyType.EVT_KEYTYPE_NONE, string.Empty);
        }

    }

    void OnApplicationQuit()
    {
        Debug.Log("SendRequiredTelemetryEvent EVT_APPEND_NORMALLY");
        EASPProxy.SendRequiredTelemetryEvent(EventType.EVT_APPEND_NORMALLY, EventKeyType.EVT_KEYTYPE_NONE, string.Empty, EventKeyType.EVT_KEYTYPE_NONE, string.Empty, EventKeyType.EVT_KEYTYPE_NONE, string.Empty);
    }
}
