/*
 * Records game lifecycle and caller events for the RIVER tracking service and posts them in
 * batches. Each event is tagged with a session ID and a step number. Initialize rebuilds the event
 * cache and runs a chain of callbacks: direction lookup by sell ID, then device ID. A failed or
 * incomplete step restarts the chain after 60 seconds, and success starts the Post loop.
 * StartSession and StopSession bracket each session with mandatory resume, start, close and
 * active-time events, and AddEventToCache opens a session when needed. PostCallback checks the
 * server's result code and reschedules Post after 5 or 20 seconds.
 */
using SimpleJSON;

using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

// Dependency Injection

namespace REST
{
    public class RiverModule : BaseModule
    {
        /// <summary>
        /// Target of each bundle post, sent as POST to the tracking host.
        /// </summary>
        public static readonly string PATH_RIVER_POST_EVENTS =
            "/tracking/api/core/logEvent";

        /// <summary>
        /// Source of the random digits appended to session IDs.
        /// </summary>
        private System.Random _random = new System.Random();

        private string GenerateSynergySessionId()
        {
            string result = System.DateTime.UtcNow.ToString(SESSION_DATE_TIME_FORMAT_STRING);
            // The timestamp has 14 characters, so allowedLength starts at 10. The pre-decrement
            // loop runs for 9 down to 0, appending 10 random digits and giving a 24-character ID.
            int allowedLength = 24 - result.Length;
            while (--allowedLength >= 0)
            {
                result += _random.Next(10);
            }

            return result;
        }

        /// <summary>
        /// Turns a mandatory lifecycle request into cached events for the current session. The
        /// session ID must already be set, because AddEventToCacheInternal stamps it onto each
        /// event.
        /// </summary>
        private void SendMandatoryEvent(SynergyTrackingEventType eventType)
        {
            switch (eventType)
            {
                case SynergyTrackingEventType.EVENT_APPSTARTED:
                    string appVersion = _client.GetBuildNumber().ToString();
                    // Picks the start type from the stored version: no stored value gives
                    // EVENT_APPSTARTED_AFTERINSTALL, a different build number gives
                    // EVENT_APPUPDATED, and an equal one gives EVENT_APPSTARTED.
                    if (_localPrefs.HasSharedKey(PLAYER_PREFS_APP_VERSION))
                    {
                        if (appVersion != _localPrefs.GetSharedString(PLAYER_PREFS_APP_VERSION))
                        {
                            eventType = SynergyTrackingEventType.EVENT_APPUPDATED;
                        }
                        else
                        {
                            eventType = SynergyTrackingEventType.EVENT_APPSTARTED;
                        }
                    }
                    else
                    {
                        eventType = SynergyTrackingEventType.EVENT_APPSTARTED_AFTERINSTALL;
                    }
                    // The current build number is saved in every case, so an update is reported
                    // once, on the first start after it.
                    _localPrefs.SetSharedString(PLAYER_PREFS_APP_VERSION, appVersion);
                    AddEventToCacheInternal(new LogEvent((int)eventType));
                    break;
                case SynergyTrackingEventType.EVENT_EXITED_TO_LOBBY:
                    AddEventToCacheInternal(new LogEvent((int)SynergyTrackingEventType.EVENT_EXITED_TO_LOBBY));
                    break;
                case SynergyTrackingEventType.EVENT_RESUMED:
                    AddEventToCacheInternal(new LogEvent((int)SynergyTrackingEventType.EVENT_RESUMED));
                    break;
                case SynergyTrackingEventType.EVENT_CLOSED:
                    // Before the close event, records the seconds since StartSession as an
                    // active-time event under the literal key "7". The cast truncates, so a
                    // session opened 90.6 seconds ago reports "90".
                    AddEventToCacheInternal(new LogEvent((int)SynergyTrackingEventType.EVENT_ACTIVE_TIME_SECONDS,
                        "7",
                        ((int)(System.DateTime.UtcNow - _telemetrySessionStartTime).TotalSeconds).ToString()));
                    AddEventToCacheInternal(new LogEvent((int)SynergyTrackingEventType.EVENT_CLOSED));
                    break;
                default:
                    this.LogWarning(" Unknown mandatory event ");
                    break;
            }
        }

        /// <summary>
        /// The session ID doubles as the session flag: null means no session is open.
        /// </summary>
        public bool IsSessionStarted()
        {
            return _telemetrySessionID != null;
        }

        /**
         * Initiate a telemetry session.
         */
        public void StartSession()
        {
            if (IsSessionStarted())
            {
                StopSession();
            }

            // Any earlier session has already been closed above, so its close events keep the old
            // ID.
            _telemetrySessionID = GenerateSynergySessionId();
            this.Log("---- Start RIVER Telemetry session (sessionID=" + _telemetrySessionID + ")");

            _telemetrySessionStartTime = DateTime.UtcNow;
            // Steps restart at 1 for each session, and the start time feeds the active-time event
            // sent on close.
            _telemetryStepInSession = 1;

            // EVENT_RESUMED is cached for every session, the first included; the start event
            // follows it only once per game.
            SendMandatoryEvent(SynergyTrackingEventType.EVENT_RESUMED);
            if (!_isGameStarted)
            {
                _isGameStarted = true;
                SendMandatoryEvent(SynergyTrackingEventType.EVENT_APPSTARTED);
            }
        }

        /**
         * Terminate a telemetry session.
         */
        public void StopSession(bool stopGame = false)
        {
            // Close events are cached before the session ID is cleared, so they still carry this
            // session's ID and the next step numbers.
            if (IsSessionStarted())
            {
                this.Log("---- Stop RIVER Telemetry session (sessionID=" + _telemetrySessionID
                    + ", numOfEvents=" + _telemetryStepInSession + ")");

                // The exit event is sent only on a full game stop, which also lets the next
                // StartSession report a game start again.
                if (stopGame && _isGameStarted)
                {
                    _isGameStarted = false;
                    SendMandatoryEvent(SynergyTrackingEventType.EVENT_EXITED_TO_LOBBY);
                }

                SendMandatoryEvent(SynergyTrackingEventType.EVENT_CLOSED);

                // Clearing the ID ends the session; a later AddEventToCache opens a new one.
                _telemetrySessionID = null;
                _telemetrySessionStartTime = DateTime.MinValue;
                _telemetryStepInSession = 1;
            }

            // Runs even when no session was open.
            if (stopGame)
            {
                _logEventCache.Deinitialize();
            }
        }

        /**
         * Initialize RIVER telemetry module.
         */
        public void Initialize()
        {
            // A fresh cache with room for 100 events is made on every call, including each retry
            // from InitializationFailed.
            _logEventCache = new LogEventCache("RIVER", MAXIMUM_NUMBER_OF_CACHED_EVENTS);

            this.Log("---- Start RIVER Telemetry initialization ");

            // Set Synergy Environment
            InitConfig("google");

            // Initialize local storages
            _coreModule = new CoreModule();
            // Copies the configuration set by InitConfig into the core module before its first
            // request.
            _coreModule.CopyConfig(this);

            // Retrieve RIVER Direction By SellID
            this.Log("---- Get RIVER Direction By SellID");
            _coreModule.GetDirectionBySellID(GetDirectionBySellIDCallback);
        }

        private void InitializationFailed()
        {
            this.Log("---- RIVER Initialization is failed");

            var retry = (_coroutineCreator ?? Injector.Instance.Get<CoroutineCreator>()); // inject if necessary
            // After 60 seconds the whole chain runs again, cache creation included; there is no
            // limit on the number of retries.
            retry.DelayAction(Initialize, TIME_DELAY_BEFORE_INITIALIZATION_RETRY);
        }

        private void GetDirectionBySellIDCallback(bool success, JSONObject json)
        {
            if (success)
            {
                _direction = json;

                // Retrieve synergy.user server hosts
                _userHost = LookupServerHost(_direction, "synergy.user");

                // Retrieve synergy.tracking server hosts
                _riverHost = LookupServerHost(_direction, "synergy.tracking");

                // Retrieve HworderId
                _hwId = _direction.GetInt("hwId");

                // A successful response still fails initialization if either host is missing or
                // the hardware ID is zero.
                if (_userHost == null || _riverHost == null || _hwId == 0)
                {
                    this.LogWarning("Wrong response parameters: userHost=" + _userHost
                        + " riverHost=" + _riverHost + " hwId=" + _hwId);
                    InitializationFailed();
                    return;
                }

                // Retrieve Device ID
                this.Log("---- Get RIVER Device ID");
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
                _deviceId = json.GetString("deviceId");

                // Initialization needs only the device ID; the user ID is resolved later, while
                // posting.
                if (_deviceId == null)
                {
                    this.LogWarning("Wrong response parameter: deviceId=" + _deviceId);
                    InitializationFailed();
                    return;
                }

                // poster boot
                this.Log("---- RIVER Telemetry is successfully initialized.");
                // Starts the self-rescheduling post loop.
                Post();
            }
            else
            {
                InitializationFailed();
            }
        }

        private void PostEvents(JSONArray events, SynergyIntegratorCallback callback)
        {
            // An empty bundle reports success right away, so PostCallback clears it without a
            // network call.
            if (events == null || events.Count == 0)
            {
                if (callback != null) {
                    callback(true, null);
                }
                return;
            }

            // Until a positive UID is known, each post tries to parse the player's SynergyId. A
            // non-numeric or too large value leaves _uid unchanged, and the post goes ahead
            // without a uid.
            if (_uid <= 0)
            {
                if (_domain == null)
                {
                    // Resolved here on first need rather than in the constructor.
                    _domain = Injector.Instance.Get<Domain>();
                }

                if (!string.IsNullOrEmpty(_domain.Player.SynergyId))
                {
                    try {
                        _uid = Convert.ToInt32(_domain.Player.SynergyId);
                        this.Log("Telemetry: uid = " + _uid);
                    }
                    catch (FormatException) {}
                    catch (OverflowException) {}
                }
            }

            this.Log("Calling recordTransaction:");

            var request = new SynergyRequest();
            request.setMethod("POST");
            request.setHost(_riverHost);
            request.setPath(PATH_RIVER_POST_EVENTS);
            request.setSellId(GetSellId());
            // A UID of 0 passes SynergyIntegrator's validation, which rejects only negative
            // values.
            request.setUid(_uid);

            // With an empty dictionary, constructUrl adds no query string.
            var parameters = new Dictionary<string, string>();
            request.setParams(parameters);

            var json = new JSONObject();

            // These body fields are sent with fixed values; only buildId comes from the client.
            String timeZone = "0Z";
            const String pFlag = "0";
            String buildId = _client.GetInternalVersion();
            String firmware = "1.0.0";
            String networkAccess = "N";

            String nowTimeStamp = DateTime.UtcNow.ToString(SESSION_INFO_DATE_TIME_FORMAT_STRING);
            json.Put("timezone", timeZone);
            json.Put("pflag", pFlag);
            // The uid field is left out of the body until a positive UID has been parsed.
            if (_uid > 0)
            {
                json.Put("uid", _uid.ToString());
            }
            json.Put("networkAccess", networkAccess);
            json.Put("firmwareVer", firmware);
            json.Put("sellId", GetSellId().ToString());
            json.Put("buildId", buildId);
            json.Put("sdkVer", Constants.SDK_VERSION);
            json.Put("sdkCfg", "DL");
            json.Put("deviceId", _deviceId);
            json.Put("hwId", _hwId.ToString());
            json.Put("now_timestamp", nowTimeStamp);
            json.Put("schemaVer", Constants.SCHEMA_VER);
            json.Put("platform", Constants.PLATFORM_WEB_FACEBOOK);
            json.Put("originUser", "N");
            json.Put("events", events);
            request.setRequestBody(json);

            new SynergyIntegrator().httpRequest(request, callback);
        }

        // All information on what date format to use can be found here:
        // http://msdn.microsoft.com/en-us/library/8kb3ddd4.aspx
        string GetTimestamp(string timeFormat)
        {
            var result = DateTime.UtcNow.ToString(timeFormat);
            return result;
        }

        private JSONArray CreateEvents(List<LogEvent> logEvents)
        {
            JSONArray result = new JSONArray();
            foreach (LogEvent logEvent in logEvents)
            {
                // An empty key appends each event as an array element, keeping the cache order.
                result.Add(String.Empty, CreateEvent(logEvent));
            }
            return result;
        }

        /// <summary>
        /// Each event carries the session ID and step number stamped when it was cached.
        /// </summary>
        private JSONNode CreateEvent(LogEvent logEvent)
        {
            var result = new JSONObject();
            result.Put("eventType", logEvent.type.ToString());
            result.Put("session", logEvent.sessionID);
            result.Put("step", logEvent.stepInSession.ToString());
            // The timestamp marks when the bundle is serialized, not when the event was cached.
            result.Put("timestamp", GetTimestamp(SESSION_INFO_DATE_TIME_FORMAT_STRING));
            // Up to three key/value pairs, each written only when its key is non-null. The value
            // fields are named eventValueNN, where MARS uses eventKeyValueNN.
            if (logEvent.key1 != null)
            {
                result.Put("eventKeyType01", logEvent.key1);
                result.Put("eventValue01", logEvent.value1);
            }
            if (logEvent.key2 != null)
            {
                result.Put("eventKeyType02", logEvent.key2);
                result.Put("eventValue02", logEvent.value2);
            }
            if (logEvent.key3 != null)
            {
                result.Put("eventKeyType03", logEvent.key3);
                result.Put("eventValue03", logEvent.value3);
            }
            return result.asJSONNode();
        }

        /// <summary>
        /// Opens a session first when none is active, so a caller's event never goes out without a
        /// session ID.
        /// </summary>
        public void AddEventToCache(LogEvent logEvent)
        {
            if (!IsSessionStarted())
            {
                StartSession();
            }

            AddEventToCacheInternal(logEvent);
        }

        private void AddEventToCacheInternal(LogEvent logEvent)
        {
            logEvent.sessionID = _telemetrySessionID;
            // Post-increment: the first event of a session gets step 1, the next step 2, and so
            // on. StartSession and StopSession reset the counter.
            logEvent.stepInSession = _telemetryStepInSession++;
            _logEventCache.AddEvent(logEvent);
        }

        private void Post()
        {
            // LogEventCache decides readiness; when no bundle is ready, the loop only polls again
            // after the longer delay.
            if (_logEventCache.IsReadyToSendBundleOfEvents())
            {
                this.Log("Post events...");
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
            if (success)
            {
                // An HTTP success still counts as a failure unless the body holds resultCode 0.
                if (json == null || !json.Contains("resultCode") || json.GetInt("resultCode") != 0)
                {
                    success = false;
                }
            }

            this.Log("Post Callback: result=" + success);

            // The corrected outcome decides how the cache settles the bundle it handed out.
            _logEventCache.ClearProcessedEvents(success);
            bool _logEventCacheHasMore = _logEventCache.IsReadyToSendBundleOfEvents();

            // more is true when another bundle is already ready or this post failed. Those cases
            // wait 20 seconds; only a success with nothing pending waits 5.
            bool more = _logEventCacheHasMore || !success;

            if (_coroutineCreator == null)
            {
                _coroutineCreator = Injector.Instance.Get<CoroutineCreator>();
            }

            _coroutineCreator.DelayAction(Post, more ? TIME_DELAY_BETWEEN_EVENT_POSTS : SHORT_TIME_DELAY_BETWEEN_EVENT_POSTS);
        }

        /// <summary>
        /// Gives 14 characters, the prefix of each session ID.
        /// </summary>
        private const string SESSION_DATE_TIME_FORMAT_STRING = "yyyyMMddHHmmss";
        private const string SESSION_INFO_DATE_TIME_FORMAT_STRING = "yyyyMMdd_HHmmss";

        /// <summary>
        /// Delays passed to CoroutineCreator.DelayAction for initialization retries and for the
        /// posting loop.
        /// </summary>
        private const float TIME_DELAY_BEFORE_INITIALIZATION_RETRY = 60.0f;
        private const float TIME_DELAY_BETWEEN_EVENT_POSTS = 20.0f;
        private const float SHORT_TIME_DELAY_BETWEEN_EVENT_POSTS = 5.0f;

        /// <summary>
        /// Capacity of the cache created on each Initialize call.
        /// </summary>
        private const int MAXIMUM_NUMBER_OF_CACHED_EVENTS = 100;

        /// <summary>
        /// Shared pref key holding the last build number seen, which is compared on each game
        /// start.
        /// </summary>
        private const string PLAYER_PREFS_APP_VERSION = "RiverTelemetryAppVersion";

        // Session global variables
        private int _telemetryStepInSession = 1;

        // Properties from RIVER direction service
        private JSONObject _direction;

        // User service host
        private string _userHost;

        // RIVER server host
        private string _riverHost;

        // Native platform Hardware id
        private int _hwId;

        // Device ID returned by user service
        private string _deviceId;

        // Anonymous user ID returned by user service
        private int _uid;

        // Reference to Synergy Core module
        private CoreModule _coreModule;

        // Telemetry Session
        private string _telemetrySessionID;
        /// <summary>
        /// Set in StartSession and reset to DateTime.MinValue on stop; read for the active-time
        /// event.
        /// </summary>
        private DateTime _telemetrySessionStartTime;

        // STR specific
        private bool _isGameStarted;

        // local storage
        [Inject]
        private LocalPrefs _localPrefs;

        // Device Cache
        private LogEventCache _logEventCache;

        // Reference object for managing startup state and retry (hack)
        [Inject]
        private CoroutineCreator _coroutineCreator;

        /// <summary>
        /// Provides the build number used to detect updates and the internal version sent as
        /// buildId.
        /// </summary>
        [Inject]
        private Client _client;

        /// <summary>
        /// Not resolved in the constructor; PostEvents fetches it from the Injector while it is
        /// still null.
        /// </summary>
        [Inject]
        private Domain _domain; // conditional injection

        /// <summary>
        /// Falls back to the global Injector for dependencies still null when the constructor body
        /// runs; _coroutineCreator and _domain are resolved lazily where they are used instead.
        /// </summary>
        public RiverModule()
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
