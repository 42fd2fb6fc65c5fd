/// <summary>
/// Manages local notifications for iOS and Android.
/// Determines which notifications to enable based on enabled/disabled config properties.
/// Initializes iOS notification queue when app is closed, and processes notifications
/// that were waiting for the user upon return.
/// </summary>
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Owns the device's local-notification schedule: the whole queue is rebuilt on every pause or exit
/// and cleared on every return to the foreground.
/// </summary>
public class NotificationManager : MonoBehaviour, IInitializable, ILifecycleAware, ILoggable {
	public static string LOCAL_NOTIFICATIONS_KEY = "LocalNotificationsEnabled";

	private const string REASON_ENERGY_OR_STAMINA_FULL 	= "REASON_ENERGY_OR_STAMINA_FULL";
	private const string REASON_INACTIVE_INVITE 		= "REASON_INACTIVE_INVITE";
	private const string REASON_RUNE_EXPIRATION 		= "REASON_RUNE_EXPIRATION";
	private const string REASON_UNCLAIMED_MISSIONS_OR_EVENTS = "REASON_UNCLAIMED_MISSIONS_OR_EVENTS";	/** unified because grouped message must be deterministic, intended to be mutually exclusive, and consistent between misions and events */
	private const string REASON_NEXUS_EVENT_EXPIRING 	= "REASON_NEXUS_EVENT_EXPIRING";

	private const string LOCAL_NOTIFICATION_ENERGY_REFRESHED_TEXT 					= "LOCAL_NOTIFICATION_ENERGY_REFRESHED_NOTE_TEXT";
	private const string LOCAL_NOTIFICATION_ENERGY_REFRESHED_CTA 					= "LOCAL_NOTIFICATION_ENERGY_REFRESHED_NOTE_CTA";

	private const string LOCAL_NOTIFICATION_STAMINA_REFRESHED_TEXT 					= "LOCAL_NOTIFICATION_STAMINA_REFRESHED_NOTE_TEXT";
	private const string LOCAL_NOTIFICATION_STAMINA_REFRESHED_CTA 					= "LOCAL_NOTIFICATION_STAMINA_REFRESHED_NOTE_CTA";

	private const string LOCAL_NOTIFICATION_ENERGY_OR_STAMINA_REFRESHED_TEXT		= "LOCAL_NOTIFICATION_ENERGY_OR_STAMINA_REFRESHED_NOTE_TEXT";
	private const string LOCAL_NOTIFICATION_ENERGY_OR_STAMINA_REFRESHED_CTA			= "LOCAL_NOTIFICATION_ENERGY_OR_STAMINA_REFRESHED_NOTE_CTA";

	private const string LOCAL_NOTIFICATION_RUNE_EXPIRATION_TEXT					= "LOCAL_NOTIFICATION_RUNE_EXPIRATION_NOTE_TEXT";
	private const string LOCAL_NOTIFICATION_RUNE_EXPIRATION_CTA						= "LOCAL_NOTIFICATION_RUNE_EXPIRATION_NOTE_CTA";

	private const string LOCAL_NOTIFICATION_UNCLAIMED_MISSION_TEXT					= "LOCAL_NOTIFICATION_UNCLAIMED_MISSION_NOTE_TEXT"; 
	private const string LOCAL_NOTIFICATION_UNCLAIMED_MISSION_CTA					= "LOCAL_NOTIFICATION_UNCLAIMED_MISSION_NOTE_CTA"; 

	private const string LOCAL_NOTIFICATION_UNCLAIMED_EVENT_TEXT 					= "LOCAL_NOTIFICATION_UNCLAIMED_EVENT_NOTE_TEXT"; 
	private const string LOCAL_NOTIFICATION_UNCLAIMED_EVENT_CTA 					= "LOCAL_NOTIFICATION_UNCLAIMED_EVENT_NOTE_CTA"; 

	private const string LOCAL_NOTIFICATION_UNCLAIMED_MISSION_OR_EVENT_TEXT 		= "LOCAL_NOTIFICATION_UNCLAIMED_MISSION_OR_EVENT_NOTE_TEXT"; 
	private const string LOCAL_NOTIFICATION_UNCLAIMED_MISSION_OR_EVENT_CTA 			= "LOCAL_NOTIFICATION_UNCLAIMED_MISSION_OR_EVENT_NOTE_CTA"; 

	private const string LOCAL_NOTIFICATION_NEXUS_EVENT_EXPIRING_TEXT					= "LOCAL_NOTIFICATION_NEXUS_EVENT_EXPIRING_TEXT";
	private const string LOCAL_NOTIFICATION_NEXUS_EVENT_EXPIRING_CTA					= "LOCAL_NOTIFICATION_NEXUS_EVENT_EXPIRING_CTA";

	private const string LOCAL_NOTIFICATION_LAPSED_PLAYER_TEXT 						= "LOCAL_NOTIFICATION_LAPSED_PLAYER_{0}_NOTE_TEXT";
	private const string LOCAL_NOTIFICATION_LAPSED_PLAYER_CTA 						= "LOCAL_NOTIFICATION_LAPSED_PLAYER_{0}_NOTE_CTA";

	// injected
	[Inject]
	private StateController _stateController;

	[Inject]
	private LifecycleController _lifecycleController;

	[Inject]
	private Domain _domain;

	[Inject]
	private Config _config;

	[Inject]
	private LocalizationManager _localizationManager;

	[Inject]
	private ILocalNotificationPlugin _localNotificationPlugin;

	[Inject]
	private StaminaUpdater _staminaUpdater;

	[Inject]
	private EnergyUpdater _energyUpdater;

	[Inject]
	private LocalPrefs _localPrefs;

	private static NotificationManager _instance;

	public static NotificationManager Instance {
		get { return _instance != null ? _instance : (_instance = Injector.Instance.Get<NotificationManager>()); }
	}

	// private
	private bool _sendDebugNotification;
	private int _enqueueThresholdTime;
	private int[] _lapsedPlayerThresholdDays;
	private bool _localNotificationsEnabled = true; // should be on by default
	private bool _initialized;
	private int _runeOffsetTime;

	// IInitializable's form of Initialize, for whoever starts this system through that interface.
	void IInitializable.Initialize(System.Action initializedCallback) { Initialize(delegate { if (initializedCallback != null) initializedCallback(); }); }

	public void Initialize(InstanceInitializedCallback initializedCallback = null) {
		this.Log("Initialize()");

		_lifecycleController.SubscribeOnExit(HandleOnExit);

		_enqueueThresholdTime = _config.GetClientLocalPushNotesEnqueueThresholdTime();
		_runeOffsetTime =  _config.GetClientLocalPushNotesRuneOffsetTime();

		try {
			string ltds = _config.GetClientLocalPushNotesLapsedPlayerThresholdDays();
			// Parses a comma-separated list such as "1,3,7" into {1,3,7}; one lapsed-player
			// reminder is queued per entry.
			_lapsedPlayerThresholdDays = Array.ConvertAll<string, int>(ltds.Split(','), Convert.ToInt32);
		} catch {
			// Any parse failure, including a null setting or a non-numeric entry, disables
			// lapsed-player reminders entirely instead of failing initialization.
			_lapsedPlayerThresholdDays = new int[0];
		}

		// we have to initialize this because it is being initialized in Awake which is too early
		_localNotificationsEnabled = _localPrefs.GetSharedBool(LOCAL_NOTIFICATIONS_KEY, true);

		// Handles notifications that launched the app cold, since OnApplicationPause(false) is
		// ignored until _initialized is set below.
		ProcessAndClearReceivedNotifications();
		_initialized = true;

		if(initializedCallback != null) initializedCallback(this);
	}

	public void Reset() {
		// Without unsubscribing, a destroyed instance would still be called on exit.
		_lifecycleController.UnsubscribeOnExit(HandleOnExit);
		this.DestroyAll();
	}

	void OnApplicationPause(bool paused) {
		HandleApplicationStateChange(paused);
	}

	private void HandleApplicationStateChange(bool paused) {
		if (!_initialized) {		// postpone notifications management until initialization completes
			return;
		}

		if(paused) { // background
			QueueNotifications();
		}
		else { // foreground
			ProcessAndClearReceivedNotifications();
		}	
	}

	void HandleOnExit() {
		QueueNotifications();
	}
	
	public void MarkDebugNotification() {
		if (Debug.isDebugBuild) {
			_sendDebugNotification = true;
		}
	}

	/// <summary>
	/// Every call starts from an empty schedule, so anything not re-added here is dropped, even
	/// when the config or player setting disables notifications.
	/// </summary>
	private void QueueNotifications() {
		List<Notification> notificationsToSort = new List<Notification>();

		if(_localNotificationPlugin == null){
			this.LogWarning("Local notifications plugin is unavailable, so notifications cannot be queued.");
			return;
		}
		// Clearing happens before the enabled checks so that turning notifications off also
		// removes reminders queued on an earlier pause.
		_localNotificationPlugin.ClearAllNotifications();

		if(!_config.GetClientLocalPushNotesEnabled()){
			this.Log("Not queuing notification because they have been disabled.");
			return;
		}

		if(!_localNotificationsEnabled){
			this.Log("Not queuing notification because they have been disabled by the player.");
			return;
		}

		if (_domain.Authentication.IsLoggedIn()) {  //　knowing time until full pertains to server-adjusted time, so we should only queue notifications if the player is logged in and thus time is adjusted
			// queue energy note if needed
			float energyUntilFull = _energyUpdater.SecondsUntilFull();
			// Refills that would finish sooner than the threshold are skipped; a value of zero or
			// below therefore always queues a reminder, possibly firing immediately.
			if(energyUntilFull >= _enqueueThresholdTime){
				notificationsToSort.Add(new Notification(){
					FireDate = DateTime.Now.AddSeconds(energyUntilFull),
					Reason = REASON_ENERGY_OR_STAMINA_FULL,
					Title = _localizationManager.Localize(LOCAL_NOTIFICATION_ENERGY_REFRESHED_TEXT),
					Message = _localizationManager.Localize(LOCAL_NOTIFICATION_ENERGY_REFRESHED_CTA),
					StackedTitle = _localizationManager.Localize(LOCAL_NOTIFICATION_ENERGY_OR_STAMINA_REFRESHED_TEXT),
					StackedMessage = _localizationManager.Localize(LOCAL_NOTIFICATION_ENERGY_OR_STAMINA_REFRESHED_CTA)
				});
			}

			// queue stamina note if needed
			float staminaUntilFull = _staminaUpdater.SecondsUntilFull();
			if(staminaUntilFull >= _enqueueThresholdTime){
				notificationsToSort.Add(new Notification(){
					FireDate = DateTime.Now.AddSeconds(staminaUntilFull),
					Reason = REASON_ENERGY_OR_STAMINA_FULL,
					Title = _localizationManager.Localize(LOCAL_NOTIFICATION_STAMINA_REFRESHED_TEXT),
					Message = _localizationManager.Localize(LOCAL_NOTIFICATION_STAMINA_REFRESHED_CTA),
					StackedTitle = _localizationManager.Localize(LOCAL_NOTIFICATION_ENERGY_OR_STAMINA_REFRESHED_TEXT),
					StackedMessage = _localizationManager.Localize(LOCAL_NOTIFICATION_ENERGY_OR_STAMINA_REFRESHED_CTA)
				});
			}
				
			// queue unclaimed missions notification if needed
			List<MissionDO> unclaimedMissions = _domain.MissionStatus.GetUnclaimedMissions(true);
			// Missions and events share one reason so the platform can stack them under the same
			// combined title and message.
			if(unclaimedMissions != null && unclaimedMissions.Count > 0) {
				notificationsToSort.Add(new Notification {
					FireDate = DateTime.Now.AddSeconds(_config.GetClientLocalPushNotesUnclaimedMissionsTimeSecs()),
					Reason = REASON_UNCLAIMED_MISSIONS_OR_EVENTS,
					Title = _localizationManager.Localize(LOCAL_NOTIFICATION_UNCLAIMED_MISSION_TEXT),
					Message = _localizationManager.Localize(LOCAL_NOTIFICATION_UNCLAIMED_MISSION_CTA),
					StackedTitle = _localizationManager.Localize(LOCAL_NOTIFICATION_UNCLAIMED_MISSION_OR_EVENT_TEXT), 
					StackedMessage = _localizationManager.Localize(LOCAL_NOTIFICATION_UNCLAIMED_MISSION_OR_EVENT_CTA),
					BadgeNumber = unclaimedMissions.Count
				});	
			}

			// queue unclaimed events notification if needed
			List<GameEventDO> unclaimedEvents = _domain.GameEvents.GetUnclaimedEvents(true);
			GameEventDO currentEvent = _domain.GameEvents.CurrentActiveEvent;
			// A default DateTime marks "no event notification"; it is added below only if one of
			// the two branches set a date.
			DateTime eventFireDate = new DateTime();
			int eventBadgeNumber = 1;
			// Ending a ranked event takes priority over the interval reminder, and its badge stays
			// at 1.
			if(_config.GetClientLocalPushNotesUnclaimedEventsEndEnabled() && currentEvent != null && currentEvent.PlayerIsRanked) { // queue notification at end of current event
				// EndTime is Unix time, converted to local time because FireDate is compared with
				// DateTime.Now elsewhere.
				eventFireDate = TimeUtil.UnixToDateTime(currentEvent.EndTime).ToLocalTime();
			} else if(_config.GetClientLocalPushNotesUnclaimedEventsAnyEnabled() && unclaimedEvents != null && unclaimedEvents.Count > 0) { // queue notification at prescribed interval
				eventFireDate = DateTime.Now.AddSeconds(_config.GetClientLocalPushNotesUnclaimedEventsTimeSecs());
				eventBadgeNumber = unclaimedEvents.Count; // if we change to queue dynamically show notification at end event, this will always = 1.
			}
			if(eventFireDate != (new DateTime())) {
				notificationsToSort.Add(new Notification {
					FireDate = eventFireDate,
					Reason = REASON_UNCLAIMED_MISSIONS_OR_EVENTS,
					Title = _localizationManager.Localize(LOCAL_NOTIFICATION_UNCLAIMED_EVENT_TEXT), 
					Message = _localizationManager.Localize(LOCAL_NOTIFICATION_UNCLAIMED_EVENT_CTA), 
					StackedTitle = _localizationManager.Localize(LOCAL_NOTIFICATION_UNCLAIMED_MISSION_OR_EVENT_TEXT), 
					StackedMessage = _localizationManager.Localize(LOCAL_NOTIFICATION_UNCLAIMED_MISSION_OR_EVENT_CTA),
					BadgeNumber = eventBadgeNumber
				});
			}

			// schedule expiring nexus event notifications if needed
			ScheduleExpiringNexusEventNotifications(notificationsToSort);
		}
		// Lapsed-player reminders are queued even when logged out; index i selects the
		// localization key, so entry 0 uses LOCAL_NOTIFICATION_LAPSED_PLAYER_0_NOTE_TEXT.
		for(int i = 0; i < _lapsedPlayerThresholdDays.Length; i++){
			string title = _localizationManager.Localize(string.Format(LOCAL_NOTIFICATION_LAPSED_PLAYER_TEXT, i));
			string message = _localizationManager.Localize(string.Format(LOCAL_NOTIFICATION_LAPSED_PLAYER_CTA, i));
			notificationsToSort.Add(new Notification() {
				FireDate = DateTime.Now.AddDays(_lapsedPlayerThresholdDays[i]),
				Reason = REASON_INACTIVE_INVITE,
				Title = title,
				Message = message,
				StackedTitle = title,
				StackedMessage = message
			});
		}

		// Notifications are handed to the plugin in fire order, earliest first.
		notificationsToSort.Sort ((Notification x, Notification y) => x.FireDate.CompareTo (y.FireDate));
		notificationsToSort.ForEach(notification => _localNotificationPlugin.QueueNotification(notification));

		// The flag is cleared before the build check, so a request is consumed by one queue pass
		// either way.
		if (_sendDebugNotification) {
			_sendDebugNotification = false;

			if (Debug.isDebugBuild) {
				_localNotificationPlugin.QueueNotification(new Notification(){
					FireDate = DateTime.Now.AddMinutes(1),
					Reason = "EDITOR_CONSOLE_REASON",
					Title = "Your notification has arrived.",
					Message = "Do something about it.",
					BadgeNumber = 42
				});
			}
		}
	}

	/// <summary>
	/// Reads the reasons the player tapped and then clears the drawer; only the unclaimed
	/// missions/events reason leads to navigation.
	/// </summary>
	void ProcessAndClearReceivedNotifications(){

		if(_localNotificationPlugin == null){
			this.LogWarning("Local notifications plugin is unavailable, so notifications cannot be queued.");
			return;
		}

		List<string> receivedNotificationReasons = _localNotificationPlugin.GetReceivedNotificationReasons();
		this.Log(string.Format("Received {0} notification(s): [{1}]", receivedNotificationReasons.Count, string.Join(", ", receivedNotificationReasons.ToArray())));

		// clear out previously-delivered notifications that were still in notification drawer
		_localNotificationPlugin.ClearAllNotifications();


		if(receivedNotificationReasons.Contains(REASON_UNCLAIMED_MISSIONS_OR_EVENTS)) {
			this.Log("Entering app via the unclaimed missions or events note -- go to the corresponding screen");
			// Missions are preferred over the event screen when both could apply.
			bool doUnclaimedMissions = _domain.MissionStatus.GetUnclaimedMissions(true).Count > 0;

			// if on home screen navigate directly to relevant popup
			if (_stateController.IsStateActive(typeof(MainScreenState))) {
				MainScreenView mainScreenView = UIC.GetView<MainScreenView>(true, false);
				if(mainScreenView != null) { // perform our actions only if all conditions passed
					if(doUnclaimedMissions) {
						mainScreenView.GoToMissions();
					} else {
						mainScreenView.GoToPVPEvent();
					}
				}
			} else { // try to navigate to main screen popup
				IView topMostView = UIC.TopMostView(ViewType.PopupMsgOrScreen, true);
				// Leaves the current screen only if its top view allows the home button, so flows
				// that block going home are not interrupted.
				if(topMostView != null && topMostView.GU_TopUIHomeButtonEnabled()) {
					_stateController.EnterState<MainScreenState>(new Hashtable {
						{"initMainScreenPopup", (doUnclaimedMissions ? "GO_TO_MISSIONS" : "PVPEventInfoPopupView")}// these strings are Class names from the GU ClassName field
					}, BusyOverlay.BusyOverlayMode.disabled, 0.0f, "CLICKCATCHER_WAIT");
				}
			}
			// don't do anything else with the event notification because it happens in the future and might not require an action upon app-return. The other "go to X screen" actions do.
		}
	}

	/// <summary>
	/// Adds at most one notification: the first committed event, by end time, that passes the
	/// checks.
	/// </summary>
	private void ScheduleExpiringNexusEventNotifications(List<Notification> notificationsToSort){
		if(!_domain.NexusMapEventCollection.IsCommittedToAnything()){
			return; // no action related to nexus events
		}

		// value in seconds
		int participationWarning = _config.GetNexusEventParticipationWarningCutoff(); // for player warning
		int nexusWarningThreshold = _config.GetNexusEventWarningThreshold(); // for (only) once-per-device-per-event notification

		// value rounded and in hours
		int roundedUpWarningHours = Mathf.CeilToInt (nexusWarningThreshold / 3600f); // for notification

		// Uses server-adjusted time for the event checks, while the fire date below is based on
		// the device's local clock.
		DateTime current = TimeUtil.UnixToDateTime(_domain.DeviceInfo.ServerAdjustedCurrentTime);

		List<NexusMapEventDO> orderedEvents = _domain.NexusMapEventCollection.GetCommittedNexusEventsSortedByEndTime();
		foreach(NexusMapEventDO ev in orderedEvents){
			DateTime eventEnd = TimeUtil.UnixToDateTime(ev.EndTime);
			DateTime warningTime = eventEnd.AddSeconds(-participationWarning); // start of "last chance" window where the player can do training or contribute tokens
			// True while the current time is still before the participation-warning window.
			bool playerIsWarned = DateTime.Compare(current, warningTime) < 0;

			bool playerHasInvestedInEvent = PlayerHasInvestedInEvent(ev);

			if(playerHasInvestedInEvent || playerIsWarned) { // should we try to notify the player of this? (because they have done something worth notifying about, or because it's their 1st time being warned in participation threshold)
				
				DateTime nexusWarningTime = eventEnd.AddSeconds(-nexusWarningThreshold); // when to (try to) schedule notification
				bool shouldHaveNotifiedBefore = DateTime.Compare(current, nexusWarningTime) > 0;
				bool hasNotifiedBefore = ev.LocalNoteHasBeenGeneratedOnThisDevice;

				// Skipped only when the warning time has passed and this device already generated
				// a note for the event.
				if(!shouldHaveNotifiedBefore || !hasNotifiedBefore) { // make sure currently we don't violate once-per-device-per-event or fire in past (either of these denotes already doing this in the past or unexpected behavior)

					// Example: warning time 2.5 h away gives fireTime 9000 seconds; a warning time
					// in the past gives a negative value.
					int fireTime = Mathf.FloorToInt((float)nexusWarningTime.Subtract(current).TotalSeconds); // convert to seconds from now
					string eventName = _localizationManager.Localize(ev.TitleLocKey);

					notificationsToSort.Add(new Notification() {
						FireDate = DateTime.Now.AddSeconds(fireTime),
						Reason = REASON_NEXUS_EVENT_EXPIRING,
						Title = _localizationManager.LocalizeAndFormat(LOCAL_NOTIFICATION_NEXUS_EVENT_EXPIRING_TEXT, eventName, roundedUpWarningHours),
						Message = _localizationManager.LocalizeAndFormat(LOCAL_NOTIFICATION_NEXUS_EVENT_EXPIRING_CTA, eventName, roundedUpWarningHours)
					});

					// Recorded once the note is scheduled, which limits it to one per device per
					// event once the warning time has passed.
					ev.NotifyLocalNoteGeneratedOnThisDevice();
					return; // only schedule the 1st notification
				}
			}
		}
	}

	private bool PlayerHasInvestedInEvent(NexusMapEventDO ev){
		return false;
	}

	public bool GetLocalNotificationsEnabled() {return _localNotificationsEnabled;}
	public void SetLocalNotificationsEnabled(bool enabled) {
		_localNotificationsEnabled = enabled;
		// Turning notifications off also removes any already queued; turning them on waits for the
		// next pause to queue.
		if(!_localNotificationsEnabled){
			_localNotificationPlugin.ClearAllNotifications();
		}
	}
}
