/*
 * Collects telemetry events into a bounded cache, stamps each with the current session ID and a
 * per-session step number, and uploads them in bundles to a tracking host. Initialize starts an
 * asynchronous chain: a direction lookup yields the user and tracking hosts and a hwId, a
 * device-ID lookup follows, and only then does the repeating Post loop start. A failure anywhere
 * in that chain re-runs Initialize after a delay. Sessions are opened by StartSession, or
 * implicitly by AddEventToCache, and closed by StopSession, which queues the closing events while
 * the session ID is still set. Initialize has to run before events are added, since they go into
 * the cache it creates.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

using SimpleJSON;

namespace Rest
{
    public class RiverModule : ILoggable
    {
        /// <summary>
        /// Path appended to the tracking host found under the "synergy.tracking" key of the
        /// direction response; each bundle of events is POSTed there.
        /// </summary>
        public static readonly string PATH_RIVER_POST_EVENTS = "/tracking/api/core/logEvent"; // Tracking Server. Post Event path 

        // Telemetry Session Value
        private const string SESSION_DATE_TIME_FORMAT_STRING                = "yyyyMMddHHmmss";		// Session ID Date-time
        /// <summary>
        /// Format for the per-post and per-event timestamps, with an underscore between date and
        /// time; the session-ID format above has no separator, so it yields exactly 14 digits.
        /// </summary>
        private const string SESSION_INFO_DATE_TIME_FORMAT_STRING           = "yyyyMMdd_HHmmss";		// Post Event Info UtcDate-time

        /// <summary>
        /// Wait in seconds before Initialize is re-run after any step of the initialization chain
        /// fails.
        /// </summary>
        private const float TIME_DELAY_BEFORE_INITIALIZATION_RETRY = 60f;   // between 60 second
        private const float TIME_DELAY_BETWEEN_EVENT_POSTS = 20f;           // between 20 second
        private const float SHORT_TIME_DELAY_BETWEEN_EVENT_POSTS = 5f;      // between 5 second

        /// <summary>
        /// Capacity handed to each LogEventCache that Initialize creates.
        /// </summary>
        private const int MAXIMUM_NUMBER_OF_CACHED_EVENTS = 100;            // MAX 100 Event Cache

        /// <summary>
        /// Shared-prefs key holding the build number seen at the last app start; if it is absent or
        /// differs from the current build, APP_START becomes APP_INSTALL or APP_UPGRADE.
        /// </summary>
        private const string PLAYER_PREFS_APP_VERSION = "RiverTelemetryAppVersion";     // when Game Upgrade.

        /// <summary>
        /// Filled by the initialization callbacks: the hosts and hwId come from the direction
        /// response, and _deviceId comes from the device-ID lookup.
        /// </summary>
        private JSONObject _direction;
        private string _userHost;
        private string _riverHost;
        private int _hwId;
        private string _deviceId;
        /// <summary>
        /// Resolved lazily in PostEvents from the player's SynergyId and kept once non-empty; while
        /// it is empty, every post fails UID validation in SynergyIntegrator and the callback
        /// receives false.
        /// </summary>
        private string _uid;

        private CoreModule _coreModule;

        // telemetry parameters
        private string _telemetrySessionID;
        private DateTime _telemetrySessionStartTime;
        /// <summary>
        /// Step number the next added event receives; it is reset to 1 on each session start and
        /// stop and incremented by every AddEventToCacheInternal call, mandatory events included.
        /// </summary>
        private int _telemetryStepInSession          = 1;
        private System.Random _random                = new System.Random();
        /// <summary>
        /// Set on the first StartSession, so the start/install/upgrade event is sent once per game;
        /// only StopSession with stopGame clears it, sending GAME_END at that point.
        /// </summary>
        private bool _isGameStarted                  = false;

        [Inject]
        private LocalPrefs _localPrefs;

        private LogEventCache _logEventCache;

        [Inject]
        private CoroutineCreator _coroutineCreator;
        [Inject]
        private Client _client;
        [Inject]
        private Domain _domain;

        /// <summary>
        /// Falls back to the injector for the prefs and client when the injected fields are null;
        /// the coroutine creator and domain get the same fallback at their first use.
        /// </summary>
        public RiverModule() {
            if (_localPrefs == null) {
                _localPrefs = Injector.Instance.Get<LocalPrefs>();
            }

            if (_client == null) {
                _client = Injector.Instance.Get<Client>();
            }
        }

        /// <summary>
        /// Builds a 24-character ID from the 14-digit UTC time stamp followed by random digits.
        /// digits starts at 24 - 14 = 10, and the pre-decrement loop runs for 9 down to 0,
        /// appending ten digits of 0–9.
        /// </summary>
        private string GenerateSynergySessionId()
        {
            // The first 14-digit is fixed "YYYYMMDDKHMMSS"
            string ret = DateTime.UtcNow.ToString(SESSION_DATE_TIME_FORMAT_STRING);

            // Fill 10-digit random number until the Session ID length is 24.
            int digits = 24 - ret.Length;
            while (--digits >= 0)
            {
                ret += _random.Next(10);
            }
            return ret;
        }

        /// <summary>
        /// Queues one of the fixed lifecycle events through AddEventToCacheInternal, so each gets
        /// the current session ID and the next step number; callers invoke it while a session ID is
        /// set.
        /// </summary>
        private void SendMandatoryEvent(SynergyTrackingEventType eventType) {
            switch (eventType) {
            case SynergyTrackingEventType.APP_START:
                // App start
                string ver = _client.GetBuildNumber().ToString();

                // The incoming APP_START is rewritten from stored state: no stored version gives
                // APP_INSTALL, a stored version different from the current build gives
                // APP_UPGRADE, and an equal one keeps APP_START.
                if (_localPrefs.HasSharedKey(PLAYER_PREFS_APP_VERSION)) {
                    if (ver != _localPrefs.GetSharedString(PLAYER_PREFS_APP_VERSION, string.Empty)) {
                        eventType = SynergyTrackingEventType.APP_UPGRADE;
                    } else {
                        eventType = SynergyTrackingEventType.APP_START;
                    }
                } else {
                    eventType = SynergyTrackingEventType.APP_INSTALL;
                }

                // Saving after the comparison makes the next start of the same build report
                // APP_START, so an upgrade is reported only once per new build.
                _localPrefs.SetSharedString(PLAYER_PREFS_APP_VERSION, ver, true);

                AddEventToCacheInternal(new LogEvent((int)eventType, null, null, null, null, null, null));
                break;
            case SynergyTrackingEventType.GAME_END:
                // Game end
                AddEventToCacheInternal(new LogEvent((int)SynergyTrackingEventType.GAME_END, null, null, null, null, null, null));
                break;
            case SynergyTrackingEventType.SESSION_BEGIN:
                // Session Begin
                AddEventToCacheInternal(new LogEvent((int)SynergyTrackingEventType.SESSION_BEGIN, null, null, null, null, null, null));
                break;
            case SynergyTrackingEventType.SESSION_END:
                // Session Ended param = Time between Start and End
                this.Log("Session Ended: UtcNow(" + DateTime.UtcNow + ") - _telemetrySessionStartTime(" + _telemetrySessionStartTime + ") = TotalSeconds(" + (DateTime.UtcNow - _telemetrySessionStartTime).TotalSeconds + ")");
                // Session end queues two events with consecutive steps: first a CUSTOM event whose
                // first key is "7" and whose value is the session length in seconds (UtcNow minus
                // the start time), then SESSION_END.
                AddEventToCacheInternal(new LogEvent((int)SynergyTrackingEventType.CUSTOM,
                                                     7.ToString(),
                                                     (DateTime.UtcNow - _telemetrySessionStartTime).TotalSeconds.ToString(),
                                                     null, // param 2 key (string)
                                                     null, // param 2 value
                                                     null, // param 3 key (string)
                                                     null  // param 3 value
                                                     ));

                AddEventToCacheInternal(new LogEvent((int)SynergyTrackingEventType.SESSION_END, null, null, null, null, null, null));
                break;
            default:
                this.LogWarning(" Unknown mandatory event ");
                break;
            }
        }

        /// <summary>
        /// A session is open exactly while _telemetrySessionID is non-null; StartSession sets it
        /// and StopSession clears it.
        /// </summary>
        public bool IsSessionStarted()
        {
            return _telemetrySessionID != null;
        }

        public void StartSession()
        {
            // If the Session ID is found (As for within 30 minutes apart), it is a previous session Update. Send End-session.
            if (IsSessionStarted()) {
                // Starting over an open session first closes it, so its SESSION_END is queued
                // under the old ID before the new ID is generated.
                StopSession();
            }

			// Set Session ID
            _telemetrySessionID = GenerateSynergySessionId();

            this.Log("---- Start RIVER Telemetry session (sessionID=" + _telemetrySessionID + ")");

            // The start time feeds the session-length value at SESSION_END; resetting the step
            // makes the SESSION_BEGIN below step 1.
            _telemetrySessionStartTime = DateTime.UtcNow;
            _telemetryStepInSession = 1;

            SendMandatoryEvent(SynergyTrackingEventType.SESSION_BEGIN);

            // If the first session start after game start, add App Start Event.
            if(!_isGameStarted) {
                // On the first session of a game the queue gets SESSION_BEGIN at step 1, then the
                // install/upgrade/start event at step 2.
                _isGameStarted = true;
                SendMandatoryEvent(SynergyTrackingEventType.APP_START);
            }
        }

        /// <summary>
        /// Does nothing to the session when none is open; with stopGame the cache is deinitialized
        /// whether or not a session was open.
        /// </summary>
        public void StopSession(bool stopGame = false)
        {
            if(IsSessionStarted()) {
                this.Log("---- Stop RIVER Telemetry session (sessionID=" + _telemetrySessionID + ", numOfEvents=" + _telemetryStepInSession + ")");

                // GAME_END goes ahead of SESSION_END and clears _isGameStarted, so the next
                // StartSession sends the start event again.
                if(stopGame && _isGameStarted) {
                    _isGameStarted = false;
                    SendMandatoryEvent(SynergyTrackingEventType.GAME_END);
                }


                // These events have to be queued before the ID is cleared below, because
                // AddEventToCacheInternal stamps the current session ID onto each one.
                SendMandatoryEvent(SynergyTrackingEventType.SESSION_END);

                _telemetrySessionID = null;
                _telemetrySessionStartTime = DateTime.MinValue;
                _telemetryStepInSession = 1;
            }

            if (stopGame) {
                // Runs after the closing events are added, so they reach the cache first.
                _logEventCache.Deinitialize();
            }
        }

        // (Re)initialize telemetry. This method should be called, when no telemetry requests are in progress
        public void Initialize()
        {
            // Each call, including every retry, replaces the cache and the core module with new
            // instances.
            _logEventCache = new LogEventCache("RIVER", MAXIMUM_NUMBER_OF_CACHED_EVENTS);

            this.Log("---- Start RIVER Telemetry initialization ");

            _coreModule = new CoreModule();

            this.Log("---- Get RIVER Direction By SellID");
            // Asynchronous: it continues in GetDirectionBySellIDCallback, then in
            // GetDeviceIdCallback, which starts the Post loop.
            _coreModule.GetDirectionBySellID(GetDirectionBySellIDCallback);
        }

        /// <summary>
        /// Schedules a full Initialize after 60 s; both callbacks use it for failed requests and
        /// for missing response fields.
        /// </summary>
        private void InitializationFailed()
        {
            this.Log("---- RIVER Initialization is failed");

            // The injected creator is used when present; otherwise one is fetched from the
            // injector without being stored.
            CoroutineCreator coroutineCreator = _coroutineCreator ?? Injector.Instance.Get<CoroutineCreator>();
            coroutineCreator.DelayAction(delegate
            {
                Initialize();
            }, TIME_DELAY_BEFORE_INITIALIZATION_RETRY);
        }

        /// <summary>
        /// Keeps the direction response and reads both hosts and hwId from it. A missing host (null
        /// from LookupServerHost), an hwId of 0 or an unsuccessful request all count as failure.
        /// </summary>
        private void GetDirectionBySellIDCallback(bool success, JSONObject json)
        {
            if (success) {
                _direction = json;
                _userHost = LookupServerHost(_direction, "synergy.user");
                _riverHost = LookupServerHost(_direction, "synergy.tracking");
                _hwId = _direction.GetInt("hwId");

                if (_userHost == null || _riverHost == null || _hwId == 0) {
                    this.LogWarning("Wrong response parameters: userHost=" + _userHost + " riverHost=" + _riverHost + " hwId=" + _hwId);
                    InitializationFailed();
                    return;
                }

                this.Log("---- Get RIVER Device ID");
                // The device-ID request goes to the user host with the hwId just read.
                _coreModule.GetDeviceId(_userHost, _hwId, GetDeviceIdCallback);
            } else {
                InitializationFailed();
            }
        }

        /// <summary>
        /// A successful lookup with no deviceId retries initialization; otherwise Post starts the
        /// upload loop, which reschedules itself through DelayAction or PostCallback.
        /// </summary>
        private void GetDeviceIdCallback(bool success, JSONObject json)
        {
            if (success) {
                _deviceId = json.GetString("deviceId");

                if (_deviceId == null) {
                    this.LogWarning("Wrong response parameter: deviceId=" + _deviceId);
                    InitializationFailed();
                    return;
                }

                this.Log("---- RIVER Telemetry is successfully initialized.");
                Post();
            } else {
                InitializationFailed();
            }
        }

        // Returns URL from Direction Server response, or null, if it could not be found
        private string LookupServerHost(JSONObject direction, string moduleKey)
        {
            // Scans serverData in order and returns the value of the first entry whose key equals
            // moduleKey; for example, the value of the "synergy.tracking" entry becomes the
            // tracking host.
            JSONArray serverData = direction.GetJSONArray("serverData");

            for(int i = 0; i < serverData.Count; i++) {
                JSONObject serverDataEntry = new JSONObject(serverData[i]);
                if (serverDataEntry.GetString("key").Equals(moduleKey)) {
                    return serverDataEntry.GetString("value");
                }
            }
            this.LogError("Could not find key in Director response:" + moduleKey);
            return null;
        }

        /// <summary>
        /// Sends one bundle as a single POST; a null or empty array skips the request and reports
        /// success with a null response at once.
        /// </summary>
        private void PostEvents(JSONArray events, SynergyIntegratorCallback callback)
        {
            if (events == null || events.Count == 0) {
                if (callback != null)
                    callback(true, null);
                return;
            }

            // The uid is looked up only while empty and is stored once the player's SynergyId is
            // non-empty; until then the request carries no uid and fails validation, because
            // validateUID is passed as true.
            if (string.IsNullOrEmpty(_uid)) {
				if (_domain == null) {
					_domain = Injector.Instance.Get<Domain>();
				}

                if (!string.IsNullOrEmpty(_domain.Player.SynergyId)) {
                    _uid = _domain.Player.SynergyId;
                    this.Log("Telemetry: uid = " + _uid);
                }
            }

            this.Log("Calling recordTransaction:");

            SynergyRequest request = new SynergyRequest();
            request.Method = "POST";
            request.Host = _riverHost;
            request.Path = PATH_RIVER_POST_EVENTS;

            request.SellId = _coreModule.Settings.SellID;
            request.Uid = _uid;

            Dictionary<string, string> parameters = new Dictionary<string, string>();
            request.Parameters = parameters;

            // The body wraps the events with per-post device and build metadata; several fields
            // carry fixed values, and now_timestamp is the UTC send time.
            JSONObject requestObject = new JSONObject();
            string timeZone = "0Z";                         // Not Supported. Set 0Z

            string build = _client.GetInternalVersion();

            string fserver = "1.0.0";                       // Not Supported. Set "1.0.0" fix
            string networkAccess = "N";                     // Not Supported. Set "N" fix(Always true)
            string timestamp = DateTime.UtcNow.ToString(SESSION_INFO_DATE_TIME_FORMAT_STRING);

            requestObject.Put("timezone", timeZone);
            requestObject.Put("pflag", "0"); // Not Supported "0"
            if (!string.IsNullOrEmpty(_uid)) {
                requestObject.Put("uid", _uid);    // Optional
            }
            requestObject.Put("networkAccess", networkAccess);
            requestObject.Put("firmwareVer", fserver);
            requestObject.Put("sellId", _coreModule.Settings.SellID.ToString());     
            requestObject.Put("buildId", build);
            requestObject.Put("sdkVer", Constants.SDK_VERSION);
            requestObject.Put("sdkCfg", "DL");
            requestObject.Put("deviceId", _deviceId);
            requestObject.Put("hwId", _hwId.ToString());
            requestObject.Put("now_timestamp", timestamp);              // Client Date-time.
            requestObject.Put("schemaVer", Constants.SCHEMA_VER);
            requestObject.Put("platform", Constants.PLATFORM_WEB_FACEBOOK);
            requestObject.Put("originUser", "N");

            requestObject.Put("events", events);

            // A new SynergyIntegrator is used per call because it keeps the callback in an
            // instance field.
            request.RequestBody = requestObject;

            // ---- main request  ====

            new SynergyIntegrator().SendHttpRequest(
                request,
                callback,
                true
            );
        }

        private string GetTimestamp(string timeFormat)
        {
            string ret = DateTime.UtcNow.ToString(timeFormat);
            return ret;
        }

        /// <summary>
        /// Converts each event in list order with CreateEvent; an empty list gives an empty array,
        /// which PostEvents treats as nothing to send.
        /// </summary>
        private JSONArray CreateEvents(List<LogEvent> logEvents)
        {
            JSONArray events = new JSONArray();
            foreach (LogEvent logEvent in logEvents)
            {
                events.Add(string.Empty, CreateEvent(logEvent));
            }
            return events;
        }

        /// <summary>
        /// The timestamp is taken when the event is serialized for posting, not when it was added.
        /// Each optional key/value pair is written only when its key is non-null, so unused pairs
        /// are left out of the JSON.
        /// </summary>
        private JSONNode CreateEvent(LogEvent logEvent)
        {
            JSONObject objEvent = new JSONObject();

            objEvent.Put("eventType", logEvent.type.ToString());
            objEvent.Put("session", logEvent.sessionID);
            objEvent.Put("step", logEvent.stepInSession.ToString());
            objEvent.Put("timestamp", GetTimestamp(SESSION_INFO_DATE_TIME_FORMAT_STRING));

            if(logEvent.key1 != null) {
                objEvent.Put("eventKeyType01", logEvent.key1);
                objEvent.Put("eventValue01", logEvent.value1 );
            }

            if (logEvent.key2 != null) {
                objEvent.Put("eventKeyType02", logEvent.key2);
                objEvent.Put("eventValue02", logEvent.value2);
            }

            if (logEvent.key3 != null) {
                objEvent.Put("eventKeyType03", logEvent.key3);
                objEvent.Put("eventValue03", logEvent.value3);
            }
            return objEvent.asJSONNode();
        }

        /// <summary>
        /// Opens a session if none is open, so on the very first event the queue holds
        /// SESSION_BEGIN, then the start/install/upgrade event, then this event at step 3.
        /// </summary>
        public void AddEventToCache(LogEvent logEvent)
        {
            if (!IsSessionStarted()) {
                StartSession();
            }
            AddEventToCacheInternal(logEvent);
        }

        /// <summary>
        /// Overwrites any session ID and step already on the event and post-increments the counter:
        /// for example, step 4 is assigned and the next event gets 5.
        /// </summary>
        private void AddEventToCacheInternal(LogEvent logEvent)
        {
            logEvent.sessionID = _telemetrySessionID;
            logEvent.stepInSession = _telemetryStepInSession++;
            _logEventCache.AddEvent(logEvent);
        }

        /// <summary>
        /// Sends the next bundle when the cache reports one ready; otherwise it polls again in 20
        /// s.
        /// </summary>
        private void Post()
        {
            if (_logEventCache.IsReadyToSendBundleOfEvents()) {
                this.Log("Post events...");
                PostEvents(CreateEvents(_logEventCache.GetBundleOfEventsForSending()), PostCallback);
            } else {
                if (_coroutineCreator == null) {
                    _coroutineCreator = Injector.Instance.Get<CoroutineCreator>();
                }
                _coroutineCreator.DelayAction(delegate {
                    Post();
                }, TIME_DELAY_BETWEEN_EVENT_POSTS);
            }
        }

        /// <summary>
        /// A transport success still counts as failure unless the JSON has resultCode 0. The result
        /// goes to ClearProcessedEvents so the cache can settle the sent bundle, and then the next
        /// Post is scheduled.
        /// </summary>
        private void PostCallback(bool success, JSONObject json)
        {
            if (success) {
                if (json == null || !json.Contains("resultCode") || json.GetInt("resultCode") != 0) {
                    success = false;
                }
            }
            this.Log("Post Callback: result=" + success);

            _logEventCache.ClearProcessedEvents(success);

            // wait
            bool isNextReady = _logEventCache.IsReadyToSendBundleOfEvents() || !success;


            // The delay is 20 s when another bundle is already ready or this post failed, and 5 s
            // otherwise.
            if (_coroutineCreator == null) {
                _coroutineCreator = Injector.Instance.Get<CoroutineCreator>();
            }
            _coroutineCreator.DelayAction(delegate 
            {
                Post(); 
            }, isNextReady ? TIME_DELAY_BETWEEN_EVENT_POSTS : SHORT_TIME_DELAY_BETWEEN_EVENT_POSTS);
        }
    }
}
