/*
 * Collects app lifecycle events for the MARS telemetry service and posts them in batches to a
 * server. Initialize starts a chain of asynchronous callbacks: direction lookup by sell ID, then
 * device ID, then anonymous user ID, then posting rules. A failure at any step restarts the whole
 * chain after 30 seconds. Once the posting rules arrive, Post starts a loop that sends each ready
 * bundle from the LogEventCache and lets PostCallback clear it, rescheduling itself every 30
 * seconds. StartSession, StopSession and AddEventToCache feed that cache, and two flags decide
 * whether a session start is logged as a first install, a start or a resume.
 */
using SimpleJSON;
using System;
using System.Collections.Generic;
using UnityEngine;
using Rest;

// Dependency Injection

namespace REST
{
    /// <summary>
    /// Uses members inherited through BaseModule, such as InitConfig, LookupServerHost, GetSellId,
    /// GetGameId and _settings, to reach configuration and device settings.
    /// </summary>
    public class MarsModule : BaseModule
    {
        /// <summary>
        /// Requested once per initialization, on the MARS host, after the anonymous user ID is
        /// known.
        /// </summary>
        public static readonly string PATH_MARS_GET_EVENT_POSTING_RULES =
            "/s2s/api/core/getEventPostingRules";

        /// <summary>
        /// Target of every batched post, sent as POST with the event list in the JSON body.
        /// </summary>
        public static readonly string PATH_MARS_POST_EVENTS =
            "/s2s/api/core/postEvents";

        // Offset distinguishing MARS event type from RIVER event type in index
        public static readonly int EVENT_TYPE_OFFSET = 100;

        // An order of names in EVENT_NAMES is matched with MarsTrackingEventType
        public static readonly string[] EVENT_NAMES = {
            "EVENT_APPSTARTED_AFTERINSTALL",
            "EVENT_APPSTARTED",
            "EVENT_APPRESUMED",
            "EVENT_USER_REGISTERED",
            "EVENT_MTXVIEW_ITEM_PURCHASED" };

        // Public methods
        public void StartSession()
        {
            // A second StartSession while a session is open only clears the flag through
            // StopSession; no close event is recorded for the old session.
            if (_isSessionStarted)
            {
                StopSession();
            }
            // StopSession never clears _isGameStarted, so only the first session after
            // construction logs a start event; every later one logs EVENT_APPRESUMED.
            if (!_isGameStarted)
            {
                _isGameStarted = true;

                // Distinguish between game initial and additional start
                string appVersion = _client.GetBuildNumber().ToString();
                // Only the presence of the stored key matters; its value is never compared, so a
                // new build still counts as a plain start.
                if (_localPrefs.HasSharedKey(MARS_PLAYER_PREFS_APP_VERSION))
                {
                    AddEventToCacheInternal(new LogEvent((int)MarsTrackingEventType.EVENT_APPSTARTED));
                }
                else
                {
                    AddEventToCacheInternal(new LogEvent((int)MarsTrackingEventType.EVENT_APPSTARTED_AFTERINSTALL));
                    // The version is written only in this branch, so after the first launch on a
                    // device every first session takes the EVENT_APPSTARTED path.
                    _localPrefs.SetSharedString(MARS_PLAYER_PREFS_APP_VERSION, appVersion);
                }
            }
            else
            {
                AddEventToCacheInternal(new LogEvent((int)MarsTrackingEventType.EVENT_APPRESUMED));
            }

            // Set after the event is cached; AddEventToCache reads this flag to decide whether to
            // open a session first.
            _isSessionStarted = true;
        }

        public void StopSession(bool stopGame = false)
        {
            _isSessionStarted = false;

            // Only a full game stop releases the event cache; a plain stop clears the session flag
            // and leaves cached events queued.
            if (stopGame)
            {
                _logEventCache.Deinitialize();
            }
        }

        /// <summary>
        /// Also the target of every retry, so each retry builds a new CoreModule and repeats all
        /// lookups from the direction step.
        /// </summary>
        public void Initialize()
        {
            this.Log("---- Start MARS (Mobile Activity Relay System) Telemetry initialization");

            // Set Synergy Environment
            InitConfig("google");

            // Initialize local storages
            _coreModule = new CoreModule();
            // Copies the configuration set by InitConfig into the core module before any core
            // request uses it.
            _coreModule.CopyConfig(this);

            // Retrieve MARS Direction By SellID
            this.Log("---- Get MARS Direction By SellID");
            // Asynchronous; the chain continues in GetDirectionBySellIDCallback.
            _coreModule.GetDirectionBySellID(GetDirectionBySellIDCallback);
        }

        private void InitializationFailed()
        {
            this.Log("---- MARS Initialization is failed");

            // Uses the injected coroutine helper, or resolves one without storing it, then re-runs
            // Initialize after the delay; there is no limit on the number of retries.
            var retry = (_coroutineCreator ?? Injector.Instance.Get<CoroutineCreator>()); // inject if necessary
            retry.DelayAction(Initialize, TIME_DELAY_BEFORE_INITIALIZATION_RETRY);
        }

        private void GetDirectionBySellIDCallback(bool success, JSONObject json)
        {
            if (success)
            {
                _direction = json;

                // Retrieve servers host A
                _userHost = LookupServerHost(_direction, "synergy.user");

                // Retrieve servers host S
                _marsHost = LookupServerHost(_direction, "synergy.s2s");

                // Retrieve HworderId
                _hwId = _direction.GetInt("hwId");

                // A missing host or a zero hardware ID does not fail initialization here; fixed
                // defaults replace them, so after a successful lookup the chain always moves on to
                // the device ID step.
                if (_userHost == null)
                {
                    _userHost = "https://telemetry-int.example";
                }
                if (_marsHost == null)
                {
                    _marsHost = "https://telemetry-int.example";
                }
                if (_hwId == 0)
                {
                    _hwId = 2012;
                }

                // Retrieve Device ID
                this.Log("---- Get MARS Device ID");
                // Device ID lookup on the user host; the chain continues in GetDeviceIdCallback.
                _coreModule.GetDeviceId(_userHost, _hwId, GetNativeDeviceIdParamsForPlatform(), GetDeviceIdCallback);
            }
            else
            {
                InitializationFailed();
            }
        }

        private void GetDeviceIdCallback(bool success, JSONObject json)
        {
            if (success)
            {
                // Stored for the deviceId field of every posted body, then used together with the
                // hardware ID to request the anonymous user ID.
                _deviceId = json.GetString("deviceId");

                // Retrieve User ID
                this.Log("---- Get MARS Anonymus UID");
                _coreModule.GetAnonymousSynergyUid(_userHost, _deviceId, _hwId, GetUserIdCallback);
            }
            else
            {
                InitializationFailed();
            }
        }

        private void GetUserIdCallback(bool success, JSONObject json)
        {
            if (success)
            {
                // Later requests send this UID in the EAM-USER-ID header, and SynergyIntegrator
                // rejects any request whose UID is negative.
                _uid = json.GetInt("uid");

                // Retrieve MARS Posting Rules
                this.Log("---- Retrieve MARS Posting Rules");

                // The request keeps the default GET method, so the parameters below travel in the
                // query string built by SynergyRequest.constructUrl.
                var request = new SynergyRequest();
                request.setHost(_marsHost);
                request.setPath(PATH_MARS_GET_EVENT_POSTING_RULES);
                request.setSellId(GetSellId());
                request.setUid(_uid);

                var parameters = new Dictionary<string, string>();
                parameters.Add("sellId", GetSellId().ToString());
                parameters.Add("apiVer", _settings.getApiVersion());
                parameters.Add("appVer", _settings.getAppVersion());
                parameters.Add("hwID", _hwId.ToString());
                parameters.Add("appLang", _settings.getAppLanguage());
                request.setParams(parameters);

                // A new integrator is created per request because each instance holds a single
                // pending callback.
                new SynergyIntegrator().httpRequest(request, RetrievePostingRulesCallback);
            }
            else
            {
                InitializationFailed();
            }
        }

        private void RetrievePostingRulesCallback(bool success, JSONObject json)
        {
            if (success)
            {
                _postingRules = json;
                // Any value of 1 or more turns off all event posting: PostEvents then reports
                // success without sending anything.
                _adEventsDisabled = _postingRules.GetInt("adEventsDisabled") >= 1;
                // Holds event type IDs that CreateEvent compares as strings against each event's
                // type.
                _disabledAdEvents = _postingRules.GetJSONArray("disabledAdEvents");

                this.Log("---- MARS Telemetry is successfully initialized");

                // The posting loop starts only now, because PostEvents and CreateEvent read
                // _adEventsDisabled and _disabledAdEvents.
                Post();
            }
            else
            {
                InitializationFailed();
            }
        }

        private void PostEvents(JSONArray events, SynergyIntegratorCallback callback)
        {
            // With posting disabled or nothing to send, the callback gets success at once, so
            // PostCallback clears the bundle as if it had been delivered.
            if (_adEventsDisabled || events == null || events.Count == 0)
            {
                if (callback != null)
                {
                    callback(true, null);
                }
                return;
            }

            this.Log("Calling recordTransaction:");

            var request = new SynergyRequest();
            request.setMethod("POST");
            request.setHost(_marsHost);
            request.setPath(PATH_MARS_POST_EVENTS);
            request.setSellId(GetSellId());
            request.setUid(_uid);

            var parameters = new Dictionary<string, string>();
            parameters.Add("apiVer", _settings.getApiVersion());
            parameters.Add("appVer", _settings.getAppVersion());
            parameters.Add("hwID", _hwId.ToString());
            parameters.Add("appLang", _settings.getAppLanguage());
            parameters.Add("deviceString", _settings.getDeviceString());
            request.setParams(parameters);

            // The body carries the event array plus a snapshot of device and app settings, read at
            // send time rather than when the events occurred.
            var json = new JSONObject();
            json.Put("adEvents", events);
            json.Put("advertiserID", _settings.getAdvertiserID());
            json.Put("androidId", _settings.getAndroidID());
            json.Put("appLanguage", _settings.getLanguage());
            json.Put("appName", _settings.getAppName());
            json.Put("appVersion", _settings.getAppVersion());
            json.Put("bundleId", GetGameId());
            json.Put("carrierName", _settings.getCarrierName());
            json.Put("countryCode", _settings.getCountryCode());
            json.Put("deviceBrand", _settings.getDeviceBrand());
            json.Put("deviceId", _deviceId);
            json.Put("deviceNativeId", _settings.getNativeDeviceID());
            json.Put("deviceType", _settings.getDeviceType());
            json.Put("fbAppId", _settings.getFacebookAppID());
            json.Put("fbAttrId", _settings.getFacebookAttributionID());
            json.Put("gmtOffset", _settings.getGMTOffset());
            json.Put("imei", _settings.getIMEI());
            json.Put("jflag", _settings.getJailbreakFlag());
            json.Put("macAddress", _settings.getMacAddress());
            json.Put("now_timestamp", GetTimestamp(SESSION_INFO_DATE_TIME_FORMAT_STRING));
            json.Put("sellId", GetSellId());
            json.Put("systemName", _settings.getSystemName());
            json.Put("systemVersion", _settings.getSystemVersion());
            json.Put("timezone", _settings.getTimezone());
            json.Put("vendorID", _settings.getVendorID());
            request.setRequestBody(json);

            new SynergyIntegrator().httpRequest(request, callback);
        }

        // All information on what date format to use can be found here:
        // http://msdn.microsoft.com/en-us/library/8kb3ddd4.aspx
        string GetTimestamp(string timeFormat)
        {
            // Uses UTC; with SESSION_INFO_DATE_TIME_FORMAT_STRING, a time of 14:05:09 yields a
            // string ending in _140509.
            var result = DateTime.UtcNow.ToString(timeFormat);
            return result;
        }

        private JSONArray CreateEvents(List<LogEvent> logEvents)
        {
            JSONArray result = new JSONArray();
            foreach (LogEvent logEvent in logEvents)
            {
                // An empty key appends each event as an array element, keeping the cache order.
                result.Add(String.Empty,
                    CreateEvent(logEvent.type, logEvent.key1, logEvent.value1, logEvent.key2, logEvent.value2, logEvent.key3, logEvent.value3));
            }
            return result;
        }

        private JSONNode CreateEvent(int eventType, string key1, string value1, string key2, string value2, string key3, string value3)
        {
            String et = eventType.ToString();
            // Any event type listed in the posting rules yields null instead of an event object.
            for(int i = 0; i < _disabledAdEvents.Count; i++)
            {
                if (_disabledAdEvents[i].Equals(et))
                {
                    return null;
                }
            }

            var result = new JSONObject();
            result.Put("eventType", et);
            // Maps the type to its name: type 101 gives index 101 - 100 - 1 = 0,
            // EVENT_APPSTARTED_AFTERINSTALL, and 105 gives index 4, so event types must lie
            // between 101 and 105.
            result.Put("eventName", EVENT_NAMES[eventType - EVENT_TYPE_OFFSET - 1]);
            // The timestamp marks when the bundle is serialized, not when the event was cached.
            result.Put("timestamp", GetTimestamp(SESSION_INFO_DATE_TIME_FORMAT_STRING));
            // Only the first two key/value pairs of the event are written here.
            if (key1 != null)
            {
                result.Put("eventKeyType01", key1);
                result.Put("eventKeyValue01", value1);
            }
            if (key2 != null)
            {
                result.Put("eventKeyType02", key2);
                result.Put("eventKeyValue02", value2);
            }
            return result.asJSONNode();
        }

        /// <summary>
        /// Opens a session first when none is active, so the first event after a stop is preceded
        /// by a start or resume event.
        /// </summary>
        public void AddEventToCache(LogEvent logEvent)
        {
            if (!_isSessionStarted)
            {
                StartSession();
            }

            AddEventToCacheInternal(logEvent);
        }

        private void AddEventToCacheInternal(LogEvent logEvent)
        {
            _logEventCache.AddEvent(logEvent);
        }

        private void Post()
        {
            // LogEventCache decides readiness; when no bundle is ready, the loop only polls again
            // after the delay.
            if (_logEventCache.IsReadyToSendBundleOfEvents())
            {
                PostEvents(CreateEvents(_logEventCache.GetBundleOfEventsForSending()), PostCallback);
            }
            else
            {
                if (_coroutineCreator == null)
                {
                    _coroutineCreator = Injector.Instance.Get<CoroutineCreator>();
                }
                _coroutineCreator.DelayAction(Post, TIME_DELAY_BETWEEN_EVENT_POSTS);
            }
        }

        private void PostCallback(bool success, JSONObject json)
        {
            // Passes the outcome to the cache so it can settle the bundle it handed out; the loop
            // then always reschedules itself, whether the post succeeded or failed.
            _logEventCache.ClearProcessedEvents(success);

            if (_coroutineCreator == null)
            {
                _coroutineCreator = Injector.Instance.Get<CoroutineCreator>();
            }
            _coroutineCreator.DelayAction(Post, TIME_DELAY_BETWEEN_EVENT_POSTS);
        }

        /// <summary>
        /// Used both for per-event timestamps and for now_timestamp in the body.
        /// </summary>
        private const string SESSION_INFO_DATE_TIME_FORMAT_STRING = "yyyyMMdd_HHmmss";

        /// <summary>
        /// Delays passed to CoroutineCreator.DelayAction, one for initialization retries and one
        /// for the posting loop.
        /// </summary>
        private const float TIME_DELAY_BEFORE_INITIALIZATION_RETRY = 30.0f;
        private const float TIME_DELAY_BETWEEN_EVENT_POSTS = 30.0f;

        /// <summary>
        /// Shared pref key whose presence marks that a first launch has already been recorded on
        /// this device.
        /// </summary>
        private const string MARS_PLAYER_PREFS_APP_VERSION = "MarsTelemetryAppVersion";

        // Properties from MARS direction service
        private JSONObject _direction;

        // User service host
        private string _userHost;

        // MARS server host
        private string _marsHost;

        // Native platform Hardware id
        private int _hwId;

        // Device ID returned by user service
        private string _deviceId;

        // Anonymous user ID returned by user service
        private int _uid;

        // Mars telemetry posting rules from the MARS server
        private JSONObject _postingRules;

        // True if Ad event reporting is disabled
        private bool _adEventsDisabled;

        // Id's of events that are disabled
        private JSONArray _disabledAdEvents;

        // Cache of recently occurred events (internal queue)
        private LogEventCache _logEventCache = new LogEventCache("MARS", 1000);

        // Reference to Synergy Core module
        private CoreModule _coreModule;

        // local storage
        [Inject]
        private LocalPrefs _localPrefs;

        // STR specific
        private bool _isGameStarted = false;
        /// <summary>
        /// The only session state in this module; there is no session ID, unlike RIVER.
        /// </summary>
        private bool _isSessionStarted = false;

        // Reference object for managing startup state and retry (hack)
        [Inject]
        private CoroutineCreator _coroutineCreator;

        /// <summary>
        /// Supplies the build number stored under MARS_PLAYER_PREFS_APP_VERSION.
        /// </summary>
        [Inject]
        private Client _client;

        /// <summary>
        /// Falls back to the global Injector for dependencies still null when the constructor body
        /// runs; _coroutineCreator is resolved lazily where it is used instead.
        /// </summary>
        public MarsModule()
        {
            if (_localPrefs == null)
            {
                _localPrefs = Injector.Instance.Get<LocalPrefs>();
            }
            if (_client == null)
            {
                _client = Injector.Instance.Get<Client>();
            }
        }
    }
}
