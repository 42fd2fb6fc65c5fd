using System;
using System.Collections;
using System.Collections.Generic;
using iGUI;
using UnityEngine;

public class MainScreenView : ScreenView
{
	
	public override bool GU_TopUIHomeButtonEnabled()
	{
		// Home button should not display on main screen.
		return false;
	}

	/// <summary>
	/// Typed view of the base class's element set; the cast only holds if the prefab named in
	/// UIC_Initialize produces a MainScreenElements, otherwise every access throws
	/// InvalidCastException.
	/// </summary>
	private MainScreenElements Elements
	{
		get { return (MainScreenElements)_elements; }
	}
	
	/// <summary>
	/// Filled through the Inject attribute; _gameServicePlugin is also fetched from
	/// Injector.Instance in UIC_OnReadyToShow if it is still null at that point.
	/// </summary>
	[Inject] private TransactionRecoveryHelper _transactionRecoveryHelper;
	[Inject] private WorldSceneSystem _worldSceneSystem;
	[Inject] private GlobalUi _globalUi;
	[Inject] private InterstitialManager _interstitialManager;
	[Inject] private LocalPrefs _localPrefs;
	[Inject] private LevelUpMessageManager _levelUpMessageManager;
	[Inject] private NewsFeedTelemetryHelper _newsFeedTelemetryHelper;
	[Inject] private PrototypeSynergyService _synergyProxy;
	[Inject] private NexusTimeoutHelper _nexusTimeoutHelper; // exists since we need a way to access the NexusServiceHelper.
	[Inject] private GeolocationHelper _geolocationHelper;
	[Inject] private UserIdAssociationTracker _userIdAssociationTracker;
	[Inject] protected AssetLoaderProvider _assetLoaderProvider;
	[Inject] private IGameServicePlugin _gameServicePlugin;
	[Inject] private GuildHelper _guildHelper;
	[Inject] private GetGuildInfoService _getGuildInfoService;
	[Inject] private GuildChatPollController _guildChatPollController;

	public const float INTERSTITIAL_TICKER_DURATION = 5f;
	/// <summary>
	/// Besides naming the ticker fade time, this value is passed as the pulse argument when the
	/// stamina bar glow is highlighted for the FTUE.
	/// </summary>
	public const float INTERSTITIAL_TICKER_FADE_DURATION = 0.25f;

	/// <summary>
	/// One entry in the ticker rotation: a localization key for the title, a texture key and
	/// optional frame for the thumbnail, an expiry time, and either a game event or an interstitial
	/// message. OnTickerButton opens the event popup when GameEvent is set and treats every other
	/// entry as an interstitial.
	/// </summary>
	private class TickerMessage
	{
		public string TitleKey { get; set; }
		public string ThumbAssetKey { get; set; }
		public string ThumbFrame { get; set; }
		/// <summary>
		/// Compared against DeviceInfo.ServerAdjustedCurrentTime in UpdateTickerTimer, so it uses
		/// the same seconds-based clock; a value of 0 turns off the automatic rebuild on expiry.
		/// </summary>
		public long Expiration { get; set; }
		public InterstitialMessageDO InterstitialMessage { get; set; }
		public GameEventDO GameEvent { get; set; }
	}

	/// <summary>
	/// Rebuilt by SetupAndShowInterstitials, which clears it and resets _currentTickerMessageIndex
	/// to 0; every read indexes it with that index, so the index must stay below Count whenever the
	/// ticker is showing.
	/// </summary>
	private List<TickerMessage> _tickerMessages = new List<TickerMessage>();
	private int _currentTickerMessageIndex;
	/// <summary>
	/// Handles appended by the ResourceCacheUtil loaders each time a ticker entry is drawn; they
	/// are released only in UIC_Destroy.
	/// </summary>
	private List<ResourceHandle> _textureHandles = new List<ResourceHandle>();
	/// <summary>
	/// Unit prefab handles recorded by UnitPrefabLoaded after the unit is placed; OrientBases walks
	/// them and CleanupScene releases and empties the list.
	/// </summary>
	private readonly List<ResourceHandle> resHandles = new List<ResourceHandle>();
	/// <summary>
	/// Container found on the scene object named MainScreenGrid: relevantObjects supplies one
	/// marker per squad unit in cell order, and singleObject holds the giant unit.
	/// </summary>
	private GameObjectContainer unitMarkers;

	/// <summary>
	/// Counts taps on the debug logo; reset to 0 on every UIC_Show and after each second tap.
	/// </summary>
	private int DebugButtonClickCounter;
	
	/// <summary>
	/// Show callback held back while guild info is being fetched; GetGuildInfoCompleted invokes it
	/// and then clears it, so it fires at most once.
	/// </summary>
	private UIC_Callback _savedShowCallback;
	
	/// <summary>
	/// Number of unit bases reported through BasesLoadedCallback; reset to 0 before each scene load
	/// and capped at the squad size.
	/// </summary>
	private int _numberOfBasesLoaded;

	private bool BasesAreLoaded
	{
		// Uses >= so a squad reporting 0 units counts as loaded straight away (0 >= 0).
		get { return _numberOfBasesLoaded >= _domain.Squads.CurrentSquad.NumberOfUnitsInSquad; }
	}
	
	/// <summary>
	/// Per-instance flag, so the startup profiling markers are ended only on this view's first
	/// show.
	/// </summary>
	private bool GameStartToMainScreenTriggered;

	/// <summary>
	/// Transition info key whose string value picks the popup opened after fade-in; the values are
	/// the *_KEY constants below, matched in the switch in UIC_OnFadeInComplete.
	/// </summary>
	public const string MAIN_SCREEN_POPUP_KEY = "initMainScreenPopup";
	// The name the squad screen reads the same key by.
	public const string INIT_MAIN_SCREEN_POPUP_KEY = MAIN_SCREEN_POPUP_KEY;
	public const string GO_TO_MISSIONS_INFO_KEY = "GO_TO_MISSIONS";
	public const string STORE_TABS_POPUP_KEY = "StoreTabsPopupView";
	public const string GAME_SETTINGS_IF_GPGS_LOGIN_IS_FAILED_POPUP_KEY = "GameSettingsNoGPGsPopupView";
	public const string ALLY_SCREEN_VIEW_KEY = "AllyScreenView";
	public const string KING_OF_THE_HILL_LEADERBOARD_KEY = "KoTHLeaderboardView";
	public const string NEXUS_CELEBRATION_KEY = "NexusCelebrationPopup";
	public const string SHOW_PVE_HUB_KEY = "SHOW_PVE_HUB_KEY";
	public const string QUEST_GLOW_KEY = "QuestButtonGlow";
	public const string NEWSFEED_POPUP_KEY = "NewsFeedPopupView";
	public const string PVP_EVENT_POPUP_KEY = "PVPEventInfoPopupView";

	/// <summary>
	/// Static, so it outlives any single view instance; set in UIC_Show the first time the player
	/// is seen with the FTUE complete.
	/// </summary>
	private static bool _haveShownOutsideFTUE = false;

	/// <summary>
	/// Prepended to interstitial message ids in CheckForPendingInterstitialClaimMessages so one
	/// list can carry both award kinds; ClaimFirstInterstitialFromInbox strips the prefix to choose
	/// the service call. Example: ally-code message id 42 travels as "#ALLY#CODE#42".
	/// </summary>
	public const string PREFIX_ALLY_CODE_ID = "#ALLY#CODE#";
	public const string PREFIX_FB_LINK_ID = "#FB#LINK#";
	
	/// <summary>
	/// Static, so the like popup check in UIC_OnFadeInComplete runs at most once while the process
	/// lives, even if the view is recreated.
	/// </summary>
	private static bool _isFbLikePopupCounterIncremented = false;

	public override bool UIC_Initialize(UIC_Callback callback)
	{
		SetPrefab("MainScreenV");
		return base.UIC_Initialize(callback);
	}

	/// <summary>
	/// Tears down in order: halts the ticker's coroutines and tweens, unsubscribes the player and
	/// guild chat handlers added in UIC_OnReadyToShow, releases ticker textures and spawned unit
	/// prefabs, then hands off to the base.
	/// </summary>
	public override bool UIC_Destroy(UIC_Callback callback = null)
	{
		// Coroutines and tweens on the fade container are stopped first so none of them keeps
		// running against elements that are being destroyed.
		Elements.MainScreen_TickerFadeContainer.StopAllCoroutines();
		iTweeniGUI.Stop(Elements.MainScreen_TickerFadeContainer.gameObject);
		_domain.Player.OnChange -= PlayerChanged;
		_domain.GuildChatDO.OnChange -= OnNewGuildChatMessages;

		// Ticker textures are released here; unit prefab handles are released separately by
		// CleanupScene.
		foreach (ResourceHandle handle in _textureHandles)
		{
			handle.Release();
		}
		
		CleanupScene();
		
		return base.UIC_Destroy(callback);
	}
	
	public override bool UIC_LoadUIResources(UIC_Callback callback = null)
	{
		// When base loading fails this returns false without loading the scene and without ever
		// invoking callback.
		if(!base.UIC_LoadUIResources())
			return false;

		// we show in a scene that is shared by both allies and the main screen
		_numberOfBasesLoaded = 0;
		// The scene load is asynchronous: the method returns true at once and readiness is
		// reported later through callback, with false only when no current scene exists after
		// loading.
		_worldSceneSystem.LoadScene(_config.GetClientMainScreenScene(),() =>
		{
			if(_worldSceneSystem.CurrentScene == null)
			{
				this.LogError("Current scene is missing! Cannot proceed.");
				callback(this, false);
				return;
			}
			
			int unitMarkerIndex = 0;
			// The marker grid is looked up by name on every load; if it has no GameObjectContainer
			// no units are spawned, but the callback still reports success.
			unitMarkers = GameObject.Find("MainScreenGrid").GetComponent<GameObjectContainer>();
			if(unitMarkers != null)
			{
				List<SquadCellDO> cells = _domain.Squads.CurrentSquad.Cells;
				// Markers are used in cell order and only for cells whose unit has a definition
				// with a prefab, so skipped cells leave no gaps. Example: cells [A, empty, B] put
				// A on marker 0 and B on marker 1.
				foreach(SquadCellDO cell in cells)
				{
					if (string.IsNullOrEmpty(cell.UUID)) { continue; }
					
					string unitUUID = cell.UUID;
					
					UnitDO unit = _domain.Roster.GetUnitByUuid(unitUUID);
					if(unit.UnitDef == null || String.IsNullOrEmpty(unit.UnitDef.UnitPrefab))
						continue;
					
					GameObject unitMarker = unitMarkers.relevantObjects[unitMarkerIndex];
					unitMarkerIndex++;
					
					// Payload layout read by UnitPrefabLoaded: [0] scale, where zero means keep
					// the prefab's own, [1] the marker to parent to, [2] the UnitDO.
					List<object> extraPayload = new List<object>();
					extraPayload.Add(Vector3.zero);
					extraPayload.Add(unitMarker);
					extraPayload.Add(unit);
					
					// Loading is asynchronous; UnitPrefabLoaded parents and orients the instance
					// when it arrives, while ErrorLoadingUnit only logs.
					_resourceCache.GetResource(unit.UnitDef.UnitPrefab, UnitPrefabLoaded, null, ErrorLoadingUnit, extraPayload);
				}
				// The giant unit, when the squad has one, goes on the container's singleObject at
				// double scale instead of on a cell marker.
				if(!String.IsNullOrEmpty(_domain.Squads.CurrentSquad.GiantUnitId))
				{
					UnitDO basegunnerUnit = _domain.Roster.GetUnitByUuid(_domain.Squads.CurrentSquad.GiantUnitId);					
					List<object> extraPayload = new List<object>();
					extraPayload.Add(Vector3.one * 2);
					extraPayload.Add(unitMarkers.singleObject);
					extraPayload.Add(basegunnerUnit);
					
					_resourceCache.GetResource(basegunnerUnit.UnitDef.UnitPrefab, UnitPrefabLoaded, null, ErrorLoadingUnit, extraPayload);
				}
			}

			// Success is reported once the loads are requested, before any unit prefab has
			// actually arrived.
			callback(this, true);
		});

		return true;
	}

	/// <summary>
	/// Passed to SetUnitBasePrefabName for every placed unit, so it runs once per unit base that
	/// finishes loading.
	/// </summary>
	private void BasesLoadedCallback()
	{
		// clamp to squad size to never go too high
		_numberOfBasesLoaded = Mathf.Min(_numberOfBasesLoaded + 1, _domain.Squads.CurrentSquad.NumberOfUnitsInSquad);
		// Logs only once the count reaches the squad size; with a squad of 3 it logs on the third
		// report and again on any later one, since the clamp holds the count at 3.
		if(BasesAreLoaded)
		{
			this.Log("BasesLoadedCallback: Finished loading bases - " + _numberOfBasesLoaded);
		}
	}
	
	/// <summary>
	/// Releases every spawned unit prefab handle and empties the list, so a later OrientBases(null)
	/// finds nothing to touch.
	/// </summary>
	private void CleanupScene()
	{
		foreach(ResourceHandle resHandle in resHandles)
		{
			resHandle.Release();
		}
		resHandles.Clear();
	}
	
	private void ErrorLoadingUnit(ResourceError resError, List<object> extraPayload)
	{
		// The error may come without a handle, so the resource name is logged only when one is
		// present.
		if(resError.ResourceHandle != null)
			this.LogError("Error Loading Unit! " + resError.ResourceHandle.Name);
		else
			this.LogError("Error Loading Unit!");
	}
	
	/// <summary>
	/// Runs once the elements exist: localizes labels and tooltips, wires each button handler,
	/// enables the guild or guild chat button variant that applies, refreshes badges and subscribes
	/// to player and guild chat change events.
	/// </summary>
	public override void UIC_OnReadyToShow()
	{
		base.UIC_OnReadyToShow();

		/////////////////////////////////////////////////////
		//localize everything
		Elements.StoreLabel.label.text = _localizationManager.Localize("BUTTON_MAINSCREEN_STORE");
		Elements.HistoryLabel.label.text = _localizationManager.Localize("BUTTON_MAINSCREEN_HISTORY");
		Elements.HeroesLabel.label.text = _localizationManager.Localize("BUTTON_MAINSCREEN_HEROES");
		Elements.AllyLabel.label.text = _localizationManager.Localize("SOCIAL_HUB_TITLE");
		Elements.PVELabel.label.text = _localizationManager.Localize("NEXUS_BUTTON_LOC_STRING");
		Elements.BattleLabel.label.text = _localizationManager.Localize("BUTTON_MAINSCREEN_BATTLE");

		// Hub buttons go through AsyncBlockInput with the busy overlay disabled, so no overlay
		// appears while a handler opens its view.
		Elements.BuiStoreButtonElement.clickUpCallback =
			AsyncBlockInput(OnStoreClick, BusyOverlay.BusyOverlayMode.disabled);

		Elements.BuiLeaderboardButtonElement.clickUpCallback =
			AsyncBlockInput(OnLeaderboardClick, BusyOverlay.BusyOverlayMode.disabled);

		Elements.BuiHeroesButtonElement.clickUpCallback =
			AsyncBlockInput(OnHeroesClick, BusyOverlay.BusyOverlayMode.disabled);

		Elements.BuiPveButtonElement.clickUpCallback =
			AsyncBlockInput(OnPveClick, BusyOverlay.BusyOverlayMode.disabled);

		Elements.BuiPvpButtonElement.clickUpCallback =
			AsyncBlockInput(OnPvpClick, BusyOverlay.BusyOverlayMode.disabled);

		Elements.BuiAllyButtonElement.clickUpCallback =
			AsyncBlockInput(OnAllyClick, BusyOverlay.BusyOverlayMode.disabled);

		Elements.NewsFeedButtonElement.clickUpCallback =
			AsyncBlockInput(OnNewsFeedClick, BusyOverlay.BusyOverlayMode.disabled);

		Elements.EnabledGuildButtonElement.clickUpCallback =
			AsyncBlockInput(OnGuildClick, BusyOverlay.BusyOverlayMode.disabled);
		
		Elements.DisabledGuildButtonElement.clickUpCallback =
			AsyncBlockInput(OnDisabledGuildClick, BusyOverlay.BusyOverlayMode.disabled);

		Elements.EnabledGuildChatButtonElement.clickUpCallback =
			AsyncBlockInput(OnGuildChatClick, BusyOverlay.BusyOverlayMode.disabled);

		Elements.DisabledGuildChatButtonElement.clickUpCallback =
			AsyncBlockInput(OnDisabledGuildChatClick, BusyOverlay.BusyOverlayMode.disabled);

		// Unlike the other buttons, the debug handler is assigned directly without
		// AsyncBlockInput.
		Elements.DebugMenuButton.clickUpCallback = OnDebugMenuClick;

		Elements.MainScreen_TickerButton.clickUpCallback = AsyncBlockInput(OnTickerButton, BusyOverlay.BusyOverlayMode.disabled);
		Elements.MainScreen_TickerTitle.label.text = _localizationManager.Localize("PVP_EVENT_ENTER_TODAYS_EVENT");
		// Enabled here; ShowInterstitialTickerIfNeeded later turns the container off when there
		// are no ticker messages or the FTUE is incomplete.
		Elements.MainScreen_TickerContainer.enabled = true;

		if (DeepLinkingSupport.Instance != null)
		{
			DeepLinkingSupport.Instance.AllowEnteringInviteMode = true;
		}

		// Keeps the payment icon current on every player change; UIC_Show also calls
		// CheckPendingPaymentFlag directly for the initial state.
		_domain.Player.OnChange += CheckPendingPaymentFlag;
		
		Elements.NewsFeedButtonElement.label.tooltip = LocalizationManager.Instance.Localize("HOVER_NEWSFEED_1");		
		Elements.EnabledGuildButtonElement.label.tooltip = LocalizationManager.Instance.Localize("HOVER_GUILD_1");
		Elements.DisabledGuildButtonElement.label.tooltip = LocalizationManager.Instance.Localize("HOVER_GUILD_1");
		Elements.EnabledGuildChatButtonElement.label.tooltip = LocalizationManager.Instance.Localize("HOVER_GUILD_CHAT_1");
		Elements.DisabledGuildChatButtonElement.label.tooltip = LocalizationManager.Instance.Localize("HOVER_GUILD_CHAT_1");
		Elements.BuiLeaderboardButtonElement.label.tooltip = LocalizationManager.Instance.Localize("HOVER_GOALS_1");
		Elements.BuiHeroesButtonElement.label.tooltip = LocalizationManager.Instance.Localize("HOVER_SQUAD_MANAGE_1");
		Elements.BuiAllyButtonElement.label.tooltip = LocalizationManager.Instance.Localize("HOVER_SOCIAL_1");
		Elements.BuiPveButtonElement.label.tooltip = LocalizationManager.Instance.Localize("HOVER_QUEST_1");
		Elements.BuiPvpButtonElement.label.tooltip = LocalizationManager.Instance.Localize("HOVER_BATTLE_1");

		// Falls back to the injector if field injection left the plugin null, since
		// UIC_OnFadeInComplete calls into it without a check.
		if(_gameServicePlugin == null)
		{
			_gameServicePlugin = Injector.Instance.Get<IGameServicePlugin>();
		}
		
		// The guild unlocks at the configured level: with an unlock level of 10, a level 10 player
		// gets the enabled button and a level 9 player the disabled one. Exactly one of the two
		// containers is on.
		bool guildEnabled = _config.GetGuildLevelUnlock() <= _domain.Player.Level;
		Elements.EnabledGuildButtonContainer.enabled = guildEnabled;
		Elements.DisabledGuildButtonContainer.enabled = !guildEnabled;

		// Chat buttons depend on guild membership rather than level, and PlayerChanged
		// re-evaluates them on every player change.
		UpdateGuildChatEnabledStatus();

		UpdateBadges();
		
		// Handle player data changes.
		_domain.Player.OnChange += PlayerChanged;

		// Handle guild chat changes.
		_domain.GuildChatDO.OnChange += OnNewGuildChatMessages;
	}

	/// <summary>
	/// Refreshes the top bar padding, ticker and badges, ends startup profiling on the first show,
	/// recovers unprocessed transactions unless the store popup was requested, and blocks input
	/// until fade-in decides what to open. The show callback goes to the base at once unless a
	/// guild info fetch starts, in which case it is held back and fired from GetGuildInfoCompleted.
	/// </summary>
	public override bool UIC_Show(UIC_Callback callback)
	{
		// Use the system sleep setting when showing
		Screen.sleepTimeout = SleepTimeout.SystemSetting;

		// Pads the root by the global top bar's height so the hub's content starts below the bar.
		Root.padding.top = (int)_globalUi.Top.AbsoluteHeight;
		
		_globalUi.Top.PremiumCurrencyVisible = true;

		SetupAndShowInterstitials();
		
		// update badges in case status has changed
		UpdateBadges();

		if (!_haveShownOutsideFTUE && _domain.Player.FTUEComplete)
		{
			_haveShownOutsideFTUE = true;
		}

		AudioPoolSystem.Instance.StartUIMusic(true);
		
		// The loading screen view is destroyed as soon as the hub begins showing.
		UIC.DestroyView<LoadingScreenView>();

		// Null means reorient every unit already in resHandles; units still loading are oriented
		// one by one by UnitPrefabLoaded.
		OrientBases(null);

		if(!GameStartToMainScreenTriggered)
		{
			Profile.EndProfile("LoadAssetsToMainScreen");
			Profile.EndProfile("GameStartToMainScreen");
			GameStartToMainScreenTriggered = true;
		}

		// Each show starts the debug tap count over, so both taps must land within one showing.
		DebugButtonClickCounter = 0;
		
		if (GetTransitionInfoItemString(MAIN_SCREEN_POPUP_KEY) != STORE_TABS_POPUP_KEY)
		{
			// Handle unprocessed transactions when popup or view changes occur naturally.
			// Initialize new popup may interfere if we handle unprocessed transactions here.
			_transactionRecoveryHelper.HandleUnprocessedTransactions();
		}

		if (_levelUpMessageManager.ShouldWeShowLevelUpMessage())
		{
			_levelUpMessageManager.ShowLevelUpMessage(null);
		}

		// UIC_OnFadeInComplete clears this when the transition key opens nothing, and
		// UIC_OnOccluded clears it when a popup covers the hub.
		InputBlocked = true;
		CheckPendingPaymentFlag();
		
		// Setup tooltip callback
		Root.IsTooltipShouldBeShown = IsTooltipShouldBeShown;

		// Passing null to the base defers completion; GetGuildInfoCompleted later invokes the
		// saved callback with true whether the fetch succeeded or failed.
		if (UpdateGuildData())
		{
			_savedShowCallback = callback;
			return base.UIC_Show(null);	// we will re-call show when we get the updated info
		}
		else
		{
			return base.UIC_Show(callback);
		}
	}

	public override bool UIC_Hide(UIC_Callback callback)
	{
		return base.UIC_Hide(callback);
	}

	/// <summary>
	/// Starts a guild info fetch only when the player has a guild and its cache timestamp is stale,
	/// and returns whether a fetch was started. UIC_OnRevealed also calls it and ignores the
	/// result.
	/// </summary>
	private bool UpdateGuildData()
	{
		if (_domain.Player.Guild != null && _domain.Player.GuildCacheTimestamp.IsCacheStale())
		{
			this.Log("Calling GetGuildInfo");
			_getGuildInfoService.Call(new ServiceActions
			{
				Succeeded = GetGuildInfoSuccess,
				Failed = GetGuildInfoFailed,
				Completed = GetGuildInfoCompleted
			});

			// allow this screen to transition right away, when we get a response in GetGuildInfoCompleted
			// we will call our saved show callback
			return true;
		}

		this.Log("Not calling GetGuildInfo");

		return false;
	}
	
	private void GetGuildInfoSuccess()
	{
		this.Log("GetGuildInfoSuccess");
	}
	
	private void GetGuildInfoFailed(string error)
	{
		this.LogError("GetGuildInfoFailed: " + error);
	}
	
	/// <summary>
	/// Completed runs after either outcome, so a failed fetch still lets the show finish; clearing
	/// the field after the call makes later completions, such as those from fetches started by
	/// UIC_OnRevealed, do nothing here.
	/// </summary>
	private void GetGuildInfoCompleted()
	{
		if (_savedShowCallback != null)
		{
			_savedShowCallback(this, true);
			_savedShowCallback = null;
		}
	}

	/// <summary>
	/// Refreshes the hub badges from domain state; the quest and battle badges are hidden with 0,
	/// and the heroes badge, first hidden with 0, is then recomputed from the gallery count by
	/// UpdateHeroesBadge. The trophy and ally badges are refreshed elsewhere, in ContinueViewReady
	/// and UIC_OnFadeInComplete.
	/// </summary>
	public void UpdateBadges()
	{
		ShowStoreBadge(UIUtils.GetNumberOfUsableVouchers());
		ShowHeroesBadge(0);
		ShowPveBadge(0);
		ShowPVEGlow();
		ShowPvpBadge(0);
		ShowBannerBadge(_domain.GameEvents.CurrentEventBannersDelta);
		UpdateNewsFeedBadge();
		UpdateGuildBadge();
		UpdateGuildChatBadge();
		UpdateHeroesBadge();
	}

	/// <summary>
	/// After fade-in: updates the ally badge, shows a popup for an unseen expired map event, starts
	/// background downloads, then, outside the FTUE, runs the inbox, delayed purchase and guild
	/// event checks and auto-shows the news feed only if none of them opened anything. Finally the
	/// transition key picks a popup, and input is unblocked when none is opened.
	/// </summary>
	public override void UIC_OnFadeInComplete()
	{
		string view = GetTransitionInfoItemString(MAIN_SCREEN_POPUP_KEY);

		// This can interfere with a transition to the ally popup, if the user has ally requests.
		if (view != ALLY_SCREEN_VIEW_KEY)
		{
			// We want to show the badge after the screen has faded in,
			// because otherwise the black anim tends to cover it.
			UpdateAllyBadge();
		}
		else
		{
			this.Log("Skipping ally badge update because we are transitioning to the ally popup.");
		}

		//get the events in this state that have been completed but not seen
		List<NexusMapEventDO> eventsToSeek = _domain.NexusMapEventCollection.GetExpiredEventsSortedByEndTime().FindAll((nexusEvent) => {
			return nexusEvent.HasExpiredCommitment() && !nexusEvent.IsExpiredEventSeen();
		});


		if(eventsToSeek.Count > 0)
		{
			_nexusTimeoutHelper.ShowExpiredPopupIfNecessary(eventsToSeek[0]);
		}
		
		_assetLoaderProvider.Get().StartBackgroundDownload();

		if (_domain.Player.FTUEComplete && !FTUEManager.Instance.IsConsumeFtueRunning())
		{
			// The three checks run one after another regardless of each other's result; each may
			// open its own popup, and any true result suppresses the news feed auto-show.
			bool isInboxSeekActive = CheckForPendingInterstitialClaimMessages();
			
			bool isDelayedPurchasesActive = CheckForPendingDelayedPurchases();
			
			bool isGuildEventPopupActive = CheckForGuildEvents();

			if (!isInboxSeekActive && !isDelayedPurchasesActive && !isGuildEventPopupActive)
			{
				AutoShowNewsFeed();
			}

			// The static flag limits this check to a single call even if the view is recreated.
			if (Config.Instance.GetFacebookLikePopupEnabled() && !_isFbLikePopupCounterIncremented)
			{
				_gameServicePlugin.CheckAndShowFBLikePopup();
				_isFbLikePopupCounterIncremented = true;
			}
		}

		// Initialize logs popup checker.
		_messageManager.EnableLogMessagingPopups();

		// Cases that open a view leave input blocked; UIC_OnOccluded clears it once that view
		// covers the hub.
		switch (view)
		{
			case STORE_TABS_POPUP_KEY:
				OnStoreClick();
				break;

			case ALLY_SCREEN_VIEW_KEY:
				ShowAllyPopup(TransitionInfo);
				break;

			case KING_OF_THE_HILL_LEADERBOARD_KEY:
				TransitionInfo["current-game-event"] = GetTransitionInfoItem("current-game-event");
				UIC.ShowView<LeaderboardKingOfTheHillScreenView>(TransitionInfo);
				break;

			case SHOW_PVE_HUB_KEY:
				UIC.ShowView<PVEHubPopupView>(TransitionInfo);
				break;

			case NEXUS_CELEBRATION_KEY:
				// Hashtable.Add, unlike the indexer, throws if TransitionInfo already holds this
				// key.
				TransitionInfo.Add("ShownOffOfMapScreen", true);
				NexusRewardCelebrationPopupView nrcpV = UIC.ShowView<NexusRewardCelebrationPopupView>(TransitionInfo);
				// Dismissing the celebration runs the level-up message check in
				// OnNexusCelebrationWindowDismissed.
				nrcpV.Configure(OnNexusCelebrationWindowDismissed);
				break;

			case GO_TO_MISSIONS_INFO_KEY:
				GoToMissions();
				break;

			case PVP_EVENT_POPUP_KEY:
				GoToPVPEvent();
				break;

			case NEWSFEED_POPUP_KEY:
				ShowNewsFeedPopup();
				break;

			case GAME_SETTINGS_IF_GPGS_LOGIN_IS_FAILED_POPUP_KEY:
				// BHL-10660: Soft logout players who had failed a GPGS login but were funneled to the main 
				// screen to finish ftue.
				if (_domain.Authentication.IsGuest || !_gameServicePlugin.HasBeenAuthenticated)
				{
					UIC.ShowView<GameOptionsPopupView>();
				}
				else
				{
					// BHL-10865 BUGFIX: Make sure input is re-enabled if we are not showing the GOP, ie, the player managed to 
					// get back in under an existing GPGS session.
					InputBlocked = false;
				}
				break;
				
			default:
				InputBlocked = false;
				break;
		}
	}

	/// <summary>
	/// Hides the ticker only when the covering view is enabled, but always unblocks input, which is
	/// how the block set in UIC_Show ends when fade-in opens a popup.
	/// </summary>
	public override void UIC_OnOccluded(IView occludedBy)
	{
		base.UIC_OnOccluded(occludedBy);
		if (occludedBy.Enabled)
		{
			// Hide news ticker if any screens are popped up.
			HideInterstitialTicker();
		}

		InputBlocked = false;
	}

	/// <summary>
	/// Runs when a covering view goes away: refreshes guild data and several badges, may show the
	/// final KoTH leaderboard, then rebuilds the ticker.
	/// </summary>
	public override void UIC_OnRevealed()
	{
		base.UIC_OnRevealed();
		
		UpdateGuildData();

		UpdateTrophyBadge();

		UpdateNewsFeedBadge();
		
		UpdateHeroesBadge();

		UpdateGuildChatBadge();

		// Begin checks for displaying last KoTH event rewards.
		AutoShowFinalKOTHLeaderboardIfApplicable();

		// Don't forget to reblocking input in here if you ever decide to unblock as part of this override
		// in order to not block input intrusively or unintentially.

		// Re-initialize main screen interstitial popups.
		SetupAndShowInterstitials();
	}
	
	/// <summary>
	/// The ticker countdown text is recomputed every frame.
	/// </summary>
	public override void UIC_Update()
	{
		UpdateTickerTimer();
	}

	//UI event handlers
	#region UI event handlers

	private void ShowInterstitialTickerIfNeeded()
	{
		bool shouldShowInterstitial = _tickerMessages.Count > 0;
		// The ticker shows only with at least one entry and a completed FTUE; one event entry with
		// the FTUE still running keeps it hidden.
		bool enableTickerContainer = shouldShowInterstitial && _domain.Player.FTUEComplete;

		if (Elements.MainScreen_TickerContainer != null)
		{
			Elements.MainScreen_TickerContainer.setEnabled(enableTickerContainer);

			// Update UI elements in interstitial if showing.
			if (enableTickerContainer)
			{
				// UpdateInterstitialTicker reads the entry at the current index; this path is
				// reached only right after SetupAndShowInterstitials reset the index to 0 and the
				// count check above passed.
				UpdateInterstitialTicker();
			}
		}
	}

	private void HideInterstitialTicker()
	{
		if (Elements.MainScreen_TickerContainer != null)
		{
			Elements.MainScreen_TickerContainer.setEnabled(false);
		}
	}

	/// <summary>
	/// Clears the ticker and rebuilds it either at once or after a game event refresh, when refresh
	/// is enabled and the event cache is stale. ContinueViewReady is bound to Completed rather than
	/// Succeeded, and until it runs the list stays empty, which UpdateTickerTimer skips over.
	/// </summary>
	private void SetupAndShowInterstitials()
	{
		_tickerMessages.Clear();
		_currentTickerMessageIndex = 0;

		if (_config.GetClientEventRefreshEnabled() && _domain.GameEvents.IsCacheStale())
		{
			this.Log("Event cache is stale, fetching new events from server");

			// Get new set since cache stale.
			Services.GetGameEvent(new ServiceActions
			{
				Completed = ContinueViewReady
			});
		}
		else
		{
			this.Log("Skipping event refresh, continuing");
			ContinueViewReady();
		}
	}

	/// <summary>
	/// Adds at most one ticker entry, for the current active event. Thumbnail priority: the summary
	/// thumb of the first active interstitial linked to the event screen, then the first unit of
	/// the award with the most banners, then the event's own texture; the frame stays null.
	/// </summary>
	private void ContinueViewReady()
	{
		UpdateTrophyBadge();

		// Determine which game event gets shown and inject into ticker.
		if (_domain.GameEvents.CurrentActiveEvent != null)
		{
			GameEventDO gameEvent = _domain.GameEvents.CurrentActiveEvent;

			// Figure out what award the user will get if they reach tier 1 and find the associated unit (if applicable).
			GameEventAwardDO tierOneAward = null;
			// Keeps the award with the highest Banners; ties keep the earlier award because the
			// comparison is strict. Example: banners 10, 30, 30 select the second award.
			foreach (GameEventAwardDO award in gameEvent.EventAwards)
			{
				long awardBannerPercent = award.Banners;

				// If no award was picked yet or current reward is higher than tierOneAward,
				// assign current award to tierOneAward
				if (tierOneAward == null || awardBannerPercent > tierOneAward.Banners)
				{
					tierOneAward = award;
				}
			}

			// if the max possible reward is a unit show that in the main screen ticker
			bool isRewardForTierOneAUnit = tierOneAward != null && tierOneAward.UnitAwards.Count > 0;

			if (isRewardForTierOneAUnit)
			{
				// This is not allowed in merged game events.
				this.LogWarning("The highest reward in the current event is NOT a unit. Using default thumbnail for main screen ticker.");
			}

			// Check if the CMS has a specific thumb to use for the event ticker on the main screen.
			// If it does, we should prefer to use that over any computed value.
			string cmsThumb = null;
			// The first active message linked to the event screen decides cmsThumb even when its
			// SummaryThumb is null, in which case the later fallbacks apply.
			foreach (InterstitialMessageDO message in _domain.InterstitialMessages.InterstitialMessages)
			{
				if (message.Link == InterstitialLink.PVP_EVENT_SCREEN && message.Active)
				{
					cmsThumb = message.SummaryThumb;
					break;
				}
			}

			// we only need one asset key
			string eventTickerThumb = null;
			string eventTickerThumbFrame = null;

			if (cmsThumb != null)
			{
				eventTickerThumb = cmsThumb;
			}
			else if (isRewardForTierOneAUnit)
			{
				eventTickerThumb = tierOneAward.UnitAwards[0].UnitDef.ThumbImage;
			}
			else
			{
				eventTickerThumb = gameEvent.TextureKey;
			}

			// Inject current event into ticker messages.
			this._tickerMessages.Add(new TickerMessage
			{
				TitleKey = "INTERSTITIAL_TICKER_TODAYS_EVENT",
				ThumbAssetKey = eventTickerThumb,
				ThumbFrame = eventTickerThumbFrame,
				Expiration = gameEvent.EndTime,
				GameEvent = gameEvent
			});
		}

		ShowInterstitialTickerIfNeeded();
	}

	/// <summary>
	/// Claimables take precedence: 2 unclaimed missions and 1 unclaimed event show 3 on the
	/// missions badge and hide the trophy badge; with none, the sign of the trophy delta picks an
	/// up arrow, a down arrow or no badge.
	/// </summary>
	private void UpdateTrophyBadge()
	{
		// Check for unclaimed mission status and game events, if we have any, show that instead of
		// the trophy badge delta.
		List<MissionDO> unclaimedMissionsList = _domain.MissionStatus.GetUnclaimedMissions();
		List<GameEventDO> unclaimedEventsList = _domain.GameEvents.GetUnclaimedEvents();

		int unclaimedMissionCount = unclaimedMissionsList.Count;
		int unclaimedEventCount = unclaimedEventsList.Count;

		int claimableItemCount = unclaimedMissionCount + unclaimedEventCount;

		if (claimableItemCount > 0)
		{
			ShowLeaderboardMissionsBadge(claimableItemCount);
		} 
		else
		{
			ShowLeaderboardTrophyBadge(_domain.Player.TrophyDelta);
		}
	}

	/// <summary>
	/// Shows the cached request count immediately, then refetches the ally list when it is stale;
	/// AllyListDataReceived shows the fresh count. Only Succeeded is handled, so after a failed
	/// fetch the cached count stays.
	/// </summary>
	public void UpdateAllyBadge()
	{
		ShowAllyBadge(_domain.AllyList.NumberOfRequestsReceived);

		if (_domain.AllyList.IsCacheStale())
		{
			Services.GetAllyList(new ServiceActions()
			{
				Succeeded = AllyListDataReceived
			});
		}
	}

	private void ShowPVEGlow()
	{
		//Turn on Quest Button Glow if user hasn't clicked on the button yet and FTUE has been completed.
		if(PlayerPrefs.GetInt(QUEST_GLOW_KEY, 0) == 0 && _domain.Player.FTUEComplete)
		{
			if (Elements.QuestGlowImage != null)
				Elements.QuestGlowImage.enabled = true;
		}
		//If user has clicked on Quest button or FTUE hasn't been completed: turn off Quest Button Glow
		else
		{
			if (Elements.QuestGlowImage != null)
				Elements.QuestGlowImage.enabled = false;
		}
	}

	private void AllyListDataReceived()
	{
		// Don't attempt to update badges if the view is not yet initialized.
		if (!Initialized) return;

		ShowAllyBadge(_domain.AllyList.NumberOfRequestsReceived);
	}

	private void UpdateHeroesBadge()
	{
		// The badge is hidden for counts of 0 or below, though the label text is still set from
		// the count.
		int heroDefinitionBadgeCount = _domain.UnitDefinitions.GalleryBadgeCount;
		Elements.HeroesBadgeContainer.setEnabled(heroDefinitionBadgeCount > 0);
		Elements.HeroesBadgeLabel.label.text = UIUtils.BuildBadgeDisplayString(heroDefinitionBadgeCount);
	}

	private void UpdateNewsFeedBadge()
	{
		int interstitialBadgeCount = _domain.InterstitialMessages.BadgeCount;
		Elements.NewsFeedBadgeContainer.setEnabled(interstitialBadgeCount > 0);
		Elements.NewsFeedBadgeLabel.label.text = UIUtils.BuildBadgeDisplayString(interstitialBadgeCount);
	}

	private void UpdateGuildBadge()
	{
		// Because we can now receive multiple DOs, it makes more sense for there
		// to be one badge counter for all guild DOs.
		int newCount = 0;
		Elements.GuildBadgeContainer.setEnabled(newCount > 0);
		Elements.GuildBadgeLabel.label.text = UIUtils.BuildBadgeDisplayString(newCount);
	}

	private void UpdateGuildChatBadge()
	{
		// Also runs on every GuildChatDO change through OnNewGuildChatMessages.
		int unreadMessages = _domain.GuildChatDO.UnreadMessages;

		Elements.GuildChatBadgeContainer.setEnabled(unreadMessages > 0);
		Elements.GuildChatBadgeLabel.label.text = UIUtils.BuildBadgeDisplayString(unreadMessages);
	}

	/// <summary>
	/// Repeats the FTUE check the caller made, and skips when the transition key already asks for
	/// the news feed, because the switch in UIC_OnFadeInComplete opens it in that case and two
	/// popups would open otherwise.
	/// </summary>
	private void AutoShowNewsFeed()
	{
		// Don't attempt to show interstitial if player hasn't completed the FTUE, or
		// if the FTUE is running to finish the player
		if (!_domain.Player.FTUEComplete || FTUEManager.Instance.IsConsumeFtueRunning())
		{
			this.Log("MainScreenView: Skipping interstitial screen due to the FTUE.");
			return;
		}

		if (GetTransitionInfoItemString(MAIN_SCREEN_POPUP_KEY) == NEWSFEED_POPUP_KEY)
		{
			return;
		}

		if (_interstitialManager.ShouldAutoShowNewsFeed())
		{
			ShowNewsFeedPopup();
		}
	}

	/// <summary>
	/// Shows the final leaderboard at most once per event; the shown flag is read from local prefs
	/// under the leaderboard view's prefix plus the event id, and this method only reads it.
	/// </summary>
	private void AutoShowFinalKOTHLeaderboardIfApplicable()
	{
		GameEventDO finishedEvent = FindLastKoTHGameEventWithUnclaimedReward();

		if (finishedEvent != null)
		{
			bool eventHasBeenPresented = _localPrefs.GetBool(LeaderboardKingOfTheHillScreenView.PLAYERPREF_SHOWN_FINAL_LEADERBOARD + finishedEvent.Id, false);
			if (!eventHasBeenPresented)
			{
				this.Log("Showing final leaderboard for KoTH event " + finishedEvent.Id);

				Hashtable popupTransInfo = new Hashtable();
				popupTransInfo.Add(LeaderboardKingOfTheHillScreenView.SHOW_FINAL_LEADERBOARD_KEY, true);
				popupTransInfo.Add(LeaderboardKingOfTheHillScreenView.FINISHED_EVENT_KEY, finishedEvent);

				// Per QA request, this should be a modal blocking behind popup.
				UIC.ShowView<LeaderboardKingOfTheHillScreenView>(popupTransInfo, busyOverlayMode: BusyOverlay.BusyOverlayMode.disabled);
			}
			else
			{
				this.Log("We found expired KoTH event with an unclaimed reward : " + finishedEvent.Id +
					", but we have already presented the final leaderboard, " +
					"so we will not show it a second time.");
			}
		}
		else
		{
			this.Log("Not showing final KoTH leaderboard since no expired event with an unclaimed reward could be found.");
		}
	}

	public GameEventDO FindLastKoTHGameEventWithUnclaimedReward()
	{
		// Copies ExpiredEvents into a new list so the sort below does not reorder the domain's own
		// list.
		List<GameEventDO> expiredPersonalEvents = new List<GameEventDO>(_domain.GameEvents.ExpiredEvents);

		// Sort by end time.
		expiredPersonalEvents.Sort((first, second) => first.EndTime.CompareTo(second.EndTime));

		return expiredPersonalEvents.Find(x => x.GameEventType == GameEventDO.GameType.KING_OF_THE_HILL && x.IsRankAwardAvailable && !x.IsRankAwardClaimed);
	}


	// Store Button
	public void ShowStoreBadge(int number)
	{
		if (number > 0)
		{
			Elements.StoreBadgeContainer.enabled = true;
			Elements.StoreBadgeLabel.label.text = number.ToString();
		}
		else
		{
			Elements.StoreBadgeContainer.enabled = false;
		}
	}

	/// <summary>
	/// Element is null when called from code (FTUE trigger, transition key), so the click sound
	/// plays only for real taps. During the FTUE the store opens on the units tab; otherwise a tab
	/// named in transition info is passed on once and then removed, so later opens use the default
	/// tab.
	/// </summary>
	private void OnStoreClick(iGUIElement element = null)
	{
		if (element != null)
		{
			AudioPoolSystem.Instance.PlayUIBigButtonClick();
		}

		Hashtable popupTransInfo = new Hashtable();

		if (_ftueManager.IsFtueScriptInPlay() ||
		    _ftueManager.IsConsumeFtueRunning())
		{
			popupTransInfo.Add("OpenTabKey", "UNITS");
		}
		else if (HasTransitionInfoItem("OpenTabKey"))
		{
			popupTransInfo.Add("OpenTabKey", GetTransitionInfoItem("OpenTabKey"));
		}

		UIC.ShowView<StoreTabsPopupView>(popupTransInfo);

		if (HasTransitionInfoItem("OpenTabKey"))
		{
			RemoveTransitionInfoItem("OpenTabKey");
		}
	}

	/// <summary>
	/// The sign of the banner delta picks the arrow and zero hides everything.
	/// UpdateInterstitialTicker also sets this container's enabled flag from whether the ticker
	/// entry has a game event, so whichever runs last decides its visibility.
	/// </summary>
	public void ShowBannerBadge(int change)
	{
		if (change > 0)
		{
			Elements.BannerBadgeContainer.enabled = true;
			Elements.BannerBadgeImageUp.enabled = true;
			Elements.BannerBadgeImageDown.enabled = false;
		}
		else if (change < 0)
		{
			Elements.BannerBadgeContainer.enabled = true;
			Elements.BannerBadgeImageUp.enabled = false;
			Elements.BannerBadgeImageDown.enabled = true;
		}
		else
		{
			Elements.BannerBadgeContainer.enabled = false;
			Elements.BannerBadgeImageUp.enabled = false;
			Elements.BannerBadgeImageDown.enabled = false;
		}
	}

	// Leaderboard Button
	private void OnLeaderboardClick(iGUIElement element = null)
	{
		AudioPoolSystem.Instance.PlayUIBigButtonClick();
		UIC.ShowView<LeaderboardPopupView>();
	}

	public void ShowLeaderboardTrophyBadge(int change)
	{
		// The missions and trophy badges share the button; showing the trophy state first hides
		// the missions badge, and ShowLeaderboardMissionsBadge does the reverse.
		Elements.LeaderboardMissionBadgeContainer.enabled = false;

		if (change > 0)
		{
			Elements.LeaderboardTrophyBadgeContainer.enabled = true;
			Elements.LeaderboardTrophyBadgeImageUp.enabled = true;
			Elements.LeaderboardTrophyBadgeImageDown.enabled = false;
		}
		else if (change < 0)
		{
			Elements.LeaderboardTrophyBadgeContainer.enabled = true;
			Elements.LeaderboardTrophyBadgeImageUp.enabled = false;
			Elements.LeaderboardTrophyBadgeImageDown.enabled = true;
		}
		else
		{
			Elements.LeaderboardTrophyBadgeContainer.enabled = false;
		}
	}

	public void ShowLeaderboardMissionsBadge(int count)
	{
		Elements.LeaderboardTrophyBadgeContainer.enabled = false;

		if (count > 0)
		{
			Elements.LeaderboardMissionBadgeLabel.label.text = UIUtils.BuildBadgeDisplayString(count);
			Elements.LeaderboardMissionBadgeContainer.enabled = true;
		}
		else
		{
			Elements.LeaderboardMissionBadgeContainer.enabled = false;
		}
	}

	public void GoToMissions()
	{
		UIC.ShowView<LeaderboardPopupView>();
	}

	public void GoToPVPEvent()
	{
		Hashtable popupTransInfo = new Hashtable();
		// Uses the same current-game-event key that OnTickerButton passes to this popup.
		popupTransInfo.Add("current-game-event", _domain.GameEvents.CurrentActiveEvent);
		UIC.ShowView<PVPEventInfoPopupView>(popupTransInfo);
	}

	// Heroes Button
	public void ShowHeroesBadge(int number)
	{
		if (number > 0)
		{
			Elements.HeroesBadgeContainer.enabled = true;
			Elements.HeroesBadgeLabel.label.text = number.ToString();
		}
		else
		{
			Elements.HeroesBadgeContainer.enabled = false;
		}
	}

	private void OnHeroesClick(iGUIElement element = null)
	{
		AudioPoolSystem.Instance.PlayUIBigButtonClick();
		// Enters the formation editing state with the rotating tips overlay during the transition.
		_stateController.EnterState<EditFormationScreenState>(busyMode: BusyOverlay.BusyOverlayMode.rotatingTips);
	}

	// PVE Button
	public void ShowPveBadge(int number)
	{
		if(number > 0)
		{
			Elements.PveBadgeContainer.enabled = true;
			Elements.PveBadgeLabel.label.text = number.ToString();
		}
		else
		{
			Elements.PveBadgeContainer.enabled = false;
		}
	}

	private void OnPveClick(iGUIElement element = null)
	{
		// Writing 1 before refreshing turns the quest glow off for good on this device after the
		// first press.
		PlayerPrefs.SetInt(QUEST_GLOW_KEY, 1);
		ShowPVEGlow();
		GoToPVEScreen(false);
	}

	/// <summary>
	/// The FTUE path, reached through TriggerButtonEvent, enters the battle map state directly
	/// instead of opening the quest hub popup.
	/// </summary>
	private void GoToPVEScreen(bool currentlyInFTUE)
	{
		AudioPoolSystem.Instance.PlayUIBigButtonClick();

		if (currentlyInFTUE)
		{
			// remove the dialog screen and start the sequence by going to the PVE screen
			_stateController.EnterState<BattleMapScreenState>(null, BusyOverlay.BusyOverlayMode.rotatingTips);
		}
		else
		{
			UIC.ShowView<PVEHubPopupView>();
		}
	}

	// PVP Button
	public void ShowPvpBadge(int number)
	{
		if (number > 0)
		{
			Elements.PvpBadgeContainer.enabled = true;
			Elements.PvpBadgeLabel.label.text = number.ToString();
		}
		else
		{
			Elements.PvpBadgeContainer.enabled = false;
		}
	}

	private void OnPvpClick(iGUIElement element = null)
	{
		AudioPoolSystem.Instance.PlayUIBigButtonClick();
		UIC.ShowView<PVPHubPopupView>();
	}

	// Ally Button
	public void ShowAllyBadge(int number)
	{
		if (number > 0)
		{
			Elements.AllyBadgeContainer.enabled = true;
			Elements.AllyBadgeLabel.label.text = UIUtils.BuildBadgeDisplayString(number);
		}
		else
		{
			Elements.AllyBadgeContainer.enabled = false;
		}
	}

	private void OnAllyClick(iGUIElement element = null)
	{
		AudioPoolSystem.Instance.PlayUIBigButtonClick();
		ShowAllyPopup();
	}

	private void OnNewsFeedClick(iGUIElement element = null)
	{
		// Taps before the FTUE is complete are ignored silently, without even the click sound; the
		// guild and guild chat handlers below follow the same rule.
		if (_domain.Player.FTUEComplete)
		{
			AudioPoolSystem.Instance.PlayUIBigButtonClick();
			_newsFeedTelemetryHelper.SendNewsFeedSummonedTelemetryEvent();
			ShowNewsFeedPopup();
		}
	}

	private void OnGuildClick(iGUIElement element = null)
	{
		if (_domain.Player.FTUEComplete)
		{
			AudioPoolSystem.Instance.PlayUIBigButtonClick();
			ShowGuildPopup();
		}
	}
	
	private void OnDisabledGuildClick(iGUIElement element = null)
	{
		if (_domain.Player.FTUEComplete)
		{
			AudioPoolSystem.Instance.PlayUIBigButtonClick();

			// The message embeds the configured unlock level, the same value that decided which
			// guild button is enabled.
			_messageManager.ShowMessage(_localizationManager.Localize("GUILD_NOT_AVAILABLE_TITLE"),
				_localizationManager.LocalizeAndFormat("GUILD_NOT_AVAILABLE_MESSAGE", _config.GetGuildLevelUnlock()));
		}
	}

	private void OnGuildChatClick(iGUIElement element = null)
	{
		if (_domain.Player.FTUEComplete)
		{
			AudioPoolSystem.Instance.PlayUIBigButtonClick();
			ShowGuildChatPopup();
		}
	}
	
	private void OnDisabledGuildChatClick(iGUIElement element = null)
	{
		if (_domain.Player.FTUEComplete)
		{
			AudioPoolSystem.Instance.PlayUIBigButtonClick();

			_messageManager.ShowMessage(_localizationManager.Localize("GUILD_CHAT_JOIN_GUILD_TITLE"),
				_localizationManager.Localize("GUILD_CHAT_JOIN_GUILD_MESSAGE"));
		}
	}

	/// <summary>
	/// Without a country code the player is sent to the country picker first; otherwise PushMEState
	/// is called before the ally popup opens over a darkened screen.
	/// </summary>
	private void ShowAllyPopup(Hashtable transInfo = null)
	{
		if (String.IsNullOrEmpty(_geolocationHelper.GetCountryCode()))
		{
			UIC.ShowView<SelectCountryPopupView>(transInfo);
		}
		else
		{
			_stateController.PushMEState();
			UIC.ShowView<AllyPopupView>(transInfo, busyOverlayMode: BusyOverlay.BusyOverlayMode.darkenedScreen);
		}
	}
	
	private void ShowNewsFeedPopup(Hashtable transInfo = null)
	{
		// The popup always receives only the animate flag, so it opens animated.
		Hashtable popupTransInfo = new Hashtable { { "ANIMATE_ON_SHOW", true } };
		UIC.ShowView<NewsFeedPopupView>(popupTransInfo, busyOverlayMode: BusyOverlay.BusyOverlayMode.darkenedScreen);
	}

	private void ShowGuildPopup(Hashtable transInfo = null)
	{
		// Guild members get the guild home popup and everyone else the guild finder.
		if (_guildHelper.IsPlayerAGuildMember())
		{
			UIC.ShowView<GuildHomePopupView>();
		}
		else
		{
			UIC.ShowView<GuildFindPopupView>();
		}
	}

	private void ShowGuildChatPopup(Hashtable transInfo = null)
	{
		UIC.ShowView<GuildChatPopupView>();
	}

	// Debug menu access.
	private void OnDebugMenuClick(iGUIElement element = null)
	{
		// Ignored unless the client enables the debug menu; every second tap within one showing
		// enters the debug options state, so taps 1 and 2 open it and taps 3 and 4 would open it
		// again.
		if (!_client.GetDebugMenuEnabled()) return;

		DebugButtonClickCounter++;
		
		if (DebugButtonClickCounter == 2)
		{
			// Let's reset this, because otherwise after calling DEBUG_OPTIONS you won't be able
			// to get back to the debug screen by tapping the logo.
			DebugButtonClickCounter = 0;
			
			AudioPoolSystem.Instance.PlayUIBigButtonClick();

			_stateController.EnterState<DebugOptionsScreenState>(busyMode: BusyOverlay.BusyOverlayMode.disabled);
		}
	}
	
	/// <summary>
	/// With a controller, only that unit is oriented; with null, every handle in resHandles is
	/// walked. Each oriented unit gets its base turned to the Z axis and its melee press callback
	/// set.
	/// </summary>
	private void OrientBases(UnitActionsController requestedUAC)
	{
		if(requestedUAC != null)
		{
			requestedUAC.unitCharacterBase.OrientBaseToZAxis();
			requestedUAC.interactionHandler.SetMeleePressCallback();
		}
		else
		{
			foreach(ResourceHandle resHandle in resHandles)
			{
				UnitActionsController uac = ((GameObject)resHandle.Get()).GetComponentInChildren<UnitActionsController>();
				if(uac != null)
				{
					uac.unitCharacterBase.OrientBaseToZAxis();
					uac.interactionHandler.SetMeleePressCallback();
				}
				else
				{
					this.LogError("Tried to call OrientBases before uac was loaded!");
				}
			}
		}
	}
	
	private void CreateScene()
	{
		_numberOfBasesLoaded = 0;
		_worldSceneSystem.LoadScene(_config.GetClientMainScreenScene(),() =>
		{
			if(_worldSceneSystem.CurrentScene == null)
			{
				this.LogError("Current scene is missing! Cannot proceed.");
				return;
			}
			
			// This will happen when the player is already ft'd down to a blank squad.
			if(_domain.Squads.CurrentSquad.IsEmpty)
			{
				_domain.Squads.SelectMainSquad();
			}
			
			int unitMarkerIndex = 0;
			unitMarkers = GameObject.Find("MainScreenGrid").GetComponent<GameObjectContainer>();
			if(unitMarkers != null)
			{
				foreach(SquadCellDO cell in _domain.Squads.CurrentSquad.Cells)
				{
					if (string.IsNullOrEmpty(cell.UUID)) { continue; }
					
					string unitUUID = cell.UUID;
					
					UnitDO unit = _domain.Roster.GetUnitByUuid(unitUUID);
					if(unit.UnitDef == null || String.IsNullOrEmpty(unit.UnitDef.UnitPrefab))
						continue;
					
					GameObject unitMarker = unitMarkers.relevantObjects[unitMarkerIndex];
					unitMarkerIndex++;
					
					List<object> extraPayload = new List<object>();
					extraPayload.Add(Vector3.zero);
					extraPayload.Add(unitMarker);
					extraPayload.Add(unit);
					
					_resourceCache.GetResource(unit.UnitDef.UnitPrefab, UnitPrefabLoaded, null, null, extraPayload);
				}
				if(!String.IsNullOrEmpty(_domain.Squads.CurrentSquad.GiantUnitId))
				{
					UnitDO basegunnerUnit = _domain.Roster.GetUnitByUuid(_domain.Squads.CurrentSquad.GiantUnitId);					
					List<object> extraPayload = new List<object>();
					extraPayload.Add(Vector3.one * 2);
					extraPayload.Add(unitMarkers.singleObject);
					extraPayload.Add(basegunnerUnit);
					
					_resourceCache.GetResource(basegunnerUnit.UnitDef.UnitPrefab, UnitPrefabLoaded, null, null, extraPayload);
				}
			}
		});
	}
	
	private void ResetUnitMaterials()
	{
		string shader = "Unlit/Texture";
		string mainTex = "_MainTex";
		
		Color testcolor = 
			MaterialUtilities.NextTestColor();
		Texture testTexture = MaterialUtilities.CreateSolidColoredTexture(testcolor);
		
		Debug.LogWarning("RUM: color = " + testcolor);
		
		//after all the units have been loaded, set the current units into place
		if(unitMarkers != null)
		{
			int unitMarkerIndex = 0;
			
			List<SquadCellDO> cells = _domain.Squads.CurrentSquad.Cells;
			foreach(SquadCellDO cell in cells)
			{
				if (string.IsNullOrEmpty(cell.UUID)) { continue; }
				
				string unitUUID = cell.UUID;
				
				UnitDO unit = _domain.Roster.GetUnitByUuid(unitUUID);
				if(unit.UnitDef == null || String.IsNullOrEmpty(unit.UnitDef.UnitPrefab))
					continue;
				
				GameObject unitMarker = unitMarkers.relevantObjects[unitMarkerIndex];
				
				// positioning of the unit is done in onload of the prefab loading
				
				// fix hue for new characters
				// searching for children, assuming we call it in one frame
				
				for(int i = 0; i < unitMarker.transform.childCount; i++)
				{
					GameObject child = unitMarker.transform.GetChild(i).gameObject;
					MaterialUtilities.ReplaceAllShadersOnObject(child, shader);
					MaterialUtilities.ReplaceTextureOnObject(child, mainTex, testTexture, true);
				}
				
				unitMarkerIndex++;
			}
			
			if(!String.IsNullOrEmpty(_domain.Squads.CurrentSquad.GiantUnitId))
			{
				GameObject basegunnerUnitMarker = unitMarkers.singleObject;
				for(int i = 0; i < basegunnerUnitMarker.transform.childCount; i++)
				{
					GameObject child = basegunnerUnitMarker.transform.GetChild(i).gameObject;
					MaterialUtilities.ReplaceAllShadersOnObject(child, shader);
					MaterialUtilities.ReplaceTextureOnObject(child, mainTex, testTexture, true);
				}
			}
		}
	}
	
	/// <summary>
	/// Parents the loaded instance to its marker, applies the payload scale, starts loading the
	/// base and faction prefabs, orients the base and keeps the handle for later orientation and
	/// release. A null object is logged and its handle is not tracked.
	/// </summary>
	private void UnitPrefabLoaded(ResourceHandle resHandle, List<object> extraPayload)
	{
		GameObject unitPrefab = (GameObject)resHandle.Get();
		if(unitPrefab == null)
		{
			this.LogError("[MainScreenState] Unable to load unit prefab.");
			return;
		}
		
		Vector3 prefabScale = (Vector3)extraPayload[0];
		GameObject unitMarker = (GameObject)extraPayload[1];
		UnitDO unit = (UnitDO)extraPayload[2];
		
		// change the unit scale of the unit
		unitPrefab.transform.localScale = prefabScale != Vector3.zero ? prefabScale : unitPrefab.transform.localScale;
		
		//parent unit to unitmarker
		unitPrefab.transform.parent = unitMarker.transform;
		unitPrefab.transform.position = unitMarker.transform.position;
		unitPrefab.transform.rotation = unitMarker.transform.rotation;
		
		UnitActionsController uac = unitPrefab.GetComponentInChildren<UnitActionsController>();
		// BasesLoadedCallback is passed along, so each base that finishes loading advances
		// _numberOfBasesLoaded.
		uac.unitCharacterBase.SetUnitBasePrefabName(unit.UnitDef.BasePrefab, BasesLoadedCallback);
		uac.unitCharacterBase.SetFactionPrefabName(unit.UnitDef.FactionPrefab);

		//Orient the base - some unit bases can rotate themselves - orient them back
		OrientBases(uac);
		// The handle is recorded last, after orientation, so an OrientBases(null) in UIC_Show only
		// walks units that were fully set up.
		resHandles.Add(resHandle);
	}
	
	#endregion
	
	/// <summary>
	/// Opens the popup matching the current ticker entry, passing the event or the interstitial
	/// under the key that popup reads.
	/// </summary>
	private void OnTickerButton(iGUIElement element)
	{
		AudioPoolSystem.Instance.PlayUIBigButtonClick();

		TickerMessage message = _tickerMessages[_currentTickerMessageIndex];
		if (message.GameEvent != null)
		{
			Hashtable popupTransInfo = new Hashtable {{"current-game-event", message.GameEvent}};
			UIC.ShowView<PVPEventInfoPopupView>(popupTransInfo);
		}
		else 
		{
			Hashtable popupTransInfo = new Hashtable { { "current-interstitial", message.InterstitialMessage } };
			UIC.ShowView<InterstitialPopupView>(popupTransInfo);
		}
	}

	/// <summary>
	/// Draws the entry at the current index: localized title, thumbnail into the image and the
	/// frame into composite layer 0, with each texture handle appended to _textureHandles for
	/// release on destroy.
	/// </summary>
	private void UpdateInterstitialTicker()
	{
		// Get current message
		TickerMessage message = _tickerMessages[_currentTickerMessageIndex];

		// Set text
		Elements.MainScreen_TickerTitle.label.text = _localizationManager.Localize(message.TitleKey);

		// Load background image
		ResourceCacheUtil.LoadTextureIntoIGUIImage(message.ThumbAssetKey, Elements.MainScreen_TickerImage, _textureHandles);
		ResourceCacheUtil.LoadTextureIntoIGUICompositeLayer(message.ThumbFrame, Elements.MainScreen_TickerImage, 0, _textureHandles);

		// Update timer
		UpdateTickerTimer();

		// hide bonus event target icon if this is not the rank event
		Elements.BannerBadgeContainer.enabled = message.GameEvent != null;
	}

	/// <summary>
	/// Remaining time is clamped at zero, and at zero the label is blank. A nonzero expiration that
	/// has passed triggers SetupAndShowInterstitials to rebuild the list. Example: expiration 1000
	/// at server time 940 shows 60 seconds; at 1000 or later the ticker rebuilds.
	/// </summary>
	private void UpdateTickerTimer()
	{
		if (_tickerMessages.Count > 0)
		{
			TickerMessage message = _tickerMessages[_currentTickerMessageIndex];
			long timeRemainingSeconds = message.Expiration - _domain.DeviceInfo.ServerAdjustedCurrentTime;
			timeRemainingSeconds = Mathf.Max((int) timeRemainingSeconds, 0);

			// King Of The Hill is the only event that shows a time since end countdown instead of a time until end countdown.
			if (_domain.GameEvents.CurrentActiveEvent.GameEventType == GameEventDO.GameType.KING_OF_THE_HILL)
			{
				Elements.MainScreen_TickerTimer.label.text = timeRemainingSeconds > 0 ? TimeUtil.SetupKingOfTheHillTimerString(timeRemainingSeconds) : string.Empty;
			}
			else
			{
				Elements.MainScreen_TickerTimer.label.text = timeRemainingSeconds > 0 ? TimeUtil.ShortTimeString(timeRemainingSeconds) : string.Empty;
			}
			
			// Automatically refresh when an interstitial's timer runs out.
			bool refreshEvents = timeRemainingSeconds == 0 && message.Expiration != 0;

			// Refresh to get new game event or message.
			if (refreshEvents)
			{
				SetupAndShowInterstitials();
			}
		}
	}

	#region IView
	/// <summary>
	/// Guards on Elements and on the image because it runs both from UIC_Show and from every player
	/// change notification.
	/// </summary>
	private void CheckPendingPaymentFlag()
	{
		if (Elements != null && Elements.ProcessingPaymentImage != null)
		{
			Elements.ProcessingPaymentImage.enabled = _domain.Player.ShowPendingPaymentIcon;
		}
	}
	
	/// <summary>
	/// Tooltips stay hidden while the FTUE manager is overriding input; otherwise the base decides.
	/// </summary>
	public override bool IsTooltipShouldBeShown()
	{
		if (FTUEManager.Instance.IsFtueOverridingInput())
		{
			return false;
		}
		return base.IsTooltipShouldBeShown();
	}
	
	#endregion

	/// <summary>
	/// Collects every interstitial of the payment update type and, if any exist, opens one
	/// completion popup for the whole list; returns true when the popup was requested, which
	/// suppresses the news feed auto-show. The messages are not removed from the domain list here.
	/// </summary>
	private bool CheckForPendingDelayedPurchases()
	{
		Log.Info("Checking for completed delayed transactions");

		List<InterstitialMessageDO> delayedTransactions = new List<InterstitialMessageDO>();

		foreach (InterstitialMessageDO imessage in _domain.InterstitialMessages.InterstitialMessages)
		{
			if (imessage.MessageType == InterstitialMessageDO.FACEBOOK_PAYMENT_UPDATE_MESSAGE_TYPE)
			{
				delayedTransactions.Add(imessage);
				Log.Info("Completed Delayed Transaction found, key = " + imessage.MessageKey);
			}
		}

		if (delayedTransactions.Count > 0)
		{
			UIC.ShowView<TransactionCompletePopupView>(onReadyToShowCallback:(IView view, bool result) =>
			                   {
			                      // InitPopup runs only when the view reports a successful ready
			                      // state, so on failure the popup is never given the list.
			                      if (result)
			                      {
			                         ((TransactionCompletePopupView)view).InitPopup(delayedTransactions);
			                      }
			                   }, busyOverlayMode: BusyOverlay.BusyOverlayMode.disabled);
			return true;
		}

		return false;
	}
	
	// returns true if we have any unclaimed interstitial rewards. false otherwise
	private bool CheckForPendingInterstitialClaimMessages()
	{
		// Claim any pending interstitial awards from local queue.
		List<string> awardIds = new List<string>();

		int allyCodeAwardCount = 0;
		int fbLinkAwardCount = 0;

		foreach (InterstitialMessageDO imessage in _domain.InterstitialMessages.InterstitialMessages)
		{
			// BHL-12629: Some messages from the old ally system spam the main screen with
			// claim requests. In this case, we want them to be claimed only once and then
			// be purged from our InterstitialMessages. This is that moment.
			bool isAllyCodeMessageType = imessage.GetInterstitialType() == InterstitialMessageDO.InterstitialTypesEnum.ALLY_CODE ||
				imessage.MessageType == InterstitialMessageDO.FACEBOOK_ALLY_INVITE_AWARD_MESSAGE_TYPE;

			bool isLinkMessageType = imessage.MessageType == InterstitialMessageDO.FACEBOOK_LINK_AWARD_MESSAGE_TYPE;

			if (isAllyCodeMessageType)
			{
				awardIds.Add(PREFIX_ALLY_CODE_ID + imessage.Id);
				allyCodeAwardCount++;
			}
			else if (isLinkMessageType)
			{
				awardIds.Add(PREFIX_FB_LINK_ID + imessage.Id);
				fbLinkAwardCount++;
			}
		}

		if (awardIds.Count > 0)
		{
			this.Log("Claiming " + awardIds.Count + " pending interstitial rewards.");

			// BHL-13882: Showing this now. Pass in a reference to a callback that actually
			// does the award collection.
			ShowWaitingInboxAwardsPrompt(awardIds, allyCodeAwardCount, fbLinkAwardCount);

			return true;
		}
		else
		{
			this.Log("No pending interstitial rewards to claim.");
		}

		return false;
	}

	/// <summary>
	/// Reads the pending guild event and the former guild name before calling
	/// PersistGuildEventState, then shows at most one message for that event; returns false when
	/// the event matches none of the cases.
	/// </summary>
	private bool CheckForGuildEvents()
	{
		GuildHelper.PendingGuildEvent pendingGuildEvent = _guildHelper.GetPendingGuildEvent();
		string formerGuildName = _guildHelper.GetFormerGuildName();
		_guildHelper.PersistGuildEventState();

		switch (pendingGuildEvent)
		{
			case GuildHelper.PendingGuildEvent.APPLICATION_DENIED:
				_messageManager.ShowMessage(null, _localizationManager.LocalizeAndFormat("GUILD_PENDING_EVENT_APPLICATION_DENIED", formerGuildName));
				return true;
			case GuildHelper.PendingGuildEvent.APPLICATION_ACCEPTED:
				_messageManager.ShowFanfareMessage(null, _localizationManager.LocalizeAndFormat("GUILD_PENDING_EVENT_APPLICATION_ACCEPTED", _domain.Player.Guild.Name), _localizationManager.Localize("GUILD_PENDING_EVENT_CONGRATULATIONS"));
				return true;
			case GuildHelper.PendingGuildEvent.DEMOTED:
				_messageManager.ShowMessage(_localizationManager.LocalizeAndFormat("GUILD_PENDING_EVENT_RANK_CHANGE_TITLE"), _localizationManager.LocalizeAndFormat("GUILD_PENDING_EVENT_DEMOTED", _localizationManager.Localize(GuildHelper.GetLocKeyForGuildRank(_guildHelper.GetGuildRank()))));
				return true;
			case GuildHelper.PendingGuildEvent.PROMOTED:
				_messageManager.ShowMessage(_localizationManager.LocalizeAndFormat("GUILD_PENDING_EVENT_RANK_CHANGE_TITLE"), _localizationManager.LocalizeAndFormat("GUILD_PENDING_EVENT_PROMOTED", _localizationManager.Localize(GuildHelper.GetLocKeyForGuildRank(_guildHelper.GetGuildRank()))));
				return true;
			case GuildHelper.PendingGuildEvent.PROMOTED_TO_LEADER:
				// Inactivity seconds are divided by 86400, the seconds in a day, to show days; for
				// example 259200 becomes 3.
				_messageManager.ShowMessage(_localizationManager.LocalizeAndFormat("GUILD_PENDING_EVENT_RANK_CHANGE_TITLE"), _localizationManager.LocalizeAndFormat("GUILD_PENDING_EVENT_NEW_LEADER", (_config.GetGuildInactivePlayerTimeSeconds() / 86400)));
				return true;
			case GuildHelper.PendingGuildEvent.KICKED:
				_messageManager.ShowMessage(_localizationManager.LocalizeAndFormat("GUILD_PENDING_EVENT_RANK_CHANGE_TITLE"), _localizationManager.LocalizeAndFormat("GUILD_PENDING_EVENT_KICKED", formerGuildName));
				return true;
		}

		return false;
	}

	/// <summary>
	/// Takes the first id off the shared list, which changes the list in place, strips its prefix
	/// and calls the matching claim service; both outcomes continue the chain with the same list.
	/// Returns false only for an empty list, which ends the chain in
	/// TryToClaimNextInterstitialAward.
	/// </summary>
	private bool ClaimFirstInterstitialFromInbox(List<string> ids)
	{
		if (ids.Count == 0)
		{
			return false;
		}

		string id = ids[0];
		ids.RemoveAt(0);

		if (id.StartsWith(PREFIX_ALLY_CODE_ID))
		{
			id = id.Substring(PREFIX_ALLY_CODE_ID.Length);

			Services.ClaimAllyCodeIncentive(new ServiceActions
			{
				Succeeded = () => OnClaimInboxMessageSucceeded(id, ids),
				Failed = (error) => OnClaimInboxMessageFailed(error, id, ids)
			}, new Protos.ClaimAllyCodeIncentiveRequest { MessageId = id });
		}
		else if (id.StartsWith(PREFIX_FB_LINK_ID))
		{
			id = id.Substring(PREFIX_FB_LINK_ID.Length);

			Services.ClaimFacebookLinkIncentive(new ServiceActions
			{
				Succeeded = () => OnClaimInboxMessageSucceeded(id, ids),
				Failed = (error) => OnClaimInboxMessageFailed(error, id, ids)
			}, new Protos.ClaimFacebookLinkIncentiveRequest { MessageId = id });
		}
		else
		{
			this.LogWarning("Unknown message prefix: " + id);
		}

		return true;
	}

	private void OnClaimInboxMessageSucceeded(string id, List<string> remaining)
	{
		this.Log("We claim inbox message ID " + id);
		// Get rid of this interstitial from here or we will keep requesting until the player has fully completed their alliance code.
		_domain.InterstitialMessages.InterstitialMessages.RemoveAll(x => x.Id.Equals(id));

		// Delay one frame so that the server handlers have a moment to run their course and respond to us.
		_coroutineCreator.DelayActionOneFrame(() => TryToClaimNextInterstitialAward(remaining));
	}

	private void OnClaimInboxMessageFailed(string error, string id, List<string> remaining)
	{
		// A failed claim leaves the message in InterstitialMessages, so a later check queues it
		// again, while the chain still moves on to the remaining ids.
		this.LogError("We could not claim inbox message ID " + id + ".  Experienced error " + error);

		// Delay one frame so that the server handlers have a moment to run their course and respond to us.
		_coroutineCreator.DelayActionOneFrame(() => TryToClaimNextInterstitialAward(remaining));
	}

	private void TryToClaimNextInterstitialAward(List<string> remaining)
	{
		// When the list runs out, ClaimWaitingInboxAwards runs once to open the pack screen.
		if (!ClaimFirstInterstitialFromInbox(remaining))
		{
			ClaimWaitingInboxAwards();
		}
	}

	/// <summary>
	/// Hands the id list and the first claim step to the popup as its dismiss callback and
	/// configures it with the per-kind counts; if the view cannot be created, only an error is
	/// logged and no claim starts.
	/// </summary>
	private void ShowWaitingInboxAwardsPrompt(List<string> ids, int allyCodeAwardCount, int fbLinkAwardCount)
	{
		IncentiveRecievedPopupView ircpV = UIC.ShowView<IncentiveRecievedPopupView>(busyOverlayMode: BusyOverlay.BusyOverlayMode.disabled);
		if (ircpV != null)
		{
			ircpV.SetDismissCallback(ids, x => ClaimFirstInterstitialFromInbox(x));
			ircpV.Configure(allyCodeAwardCount, fbLinkAwardCount);
		}
		else
		{
			this.LogError("Could not summon view " + typeof(IncentiveRecievedPopupView) + " while claiming incentive rewards.");
		}
	}

	// This is done for any misc bonuses that weren't handled in the field.
	private void ClaimWaitingInboxAwards()
	{
		// Units are gathered before the inbox is cleared, then passed to the pack opening screen
		// with a flag asking it to return to the main camp screen afterwards.
		List<UnitDO> unitAwards = _domain.InboxMessages.AggregateClaimableUnitsInInbox();
		_domain.InboxMessages.ClearInboxMessages();

		Hashtable transInfo = new Hashtable();
		transInfo.Add("PackOpeningScreenView.ReturnToMainCampScreen", true);

		PackOpeningScreenState.TransitionToWithUnits(unitAwards, transInfo);
	}

	private void OnNexusCelebrationWindowDismissed()
	{
		// Show level-up message if we have one to show after all of the campaign overlays are closed.
		// This can happen if the player achieves enough experience during a dig.
		if (_levelUpMessageManager.ShouldWeShowLevelUpMessage())
		{
			_levelUpMessageManager.ShowLevelUpMessage(null);
		}
	}

	private void PlayerChanged()
	{
		UpdateGuildChatEnabledStatus();
	}
	
	private void OnNewGuildChatMessages()
	{
		UpdateGuildChatBadge();
	}

	/// <summary>
	/// Chat buttons follow guild membership only, and exactly one of the two containers is enabled.
	/// </summary>
	private void UpdateGuildChatEnabledStatus() {
		bool isGuildChatEnabled = _guildHelper.IsPlayerAGuildMember();
		Elements.EnabledGuildChatButtonContainer.enabled = isGuildChatEnabled;
		Elements.DisabledGuildChatButtonContainer.enabled = !isGuildChatEnabled;
	}
	
	// Returns the index of the message we just moved to.
	private int MoveAndWrapCurrentTickerMessageIndex(int delta = 0)
	{
		_currentTickerMessageIndex += delta;
		
		if (_currentTickerMessageIndex >= _tickerMessages.Count)
		{
			return 0;
		}
		else if (_currentTickerMessageIndex < 0)
		{
			return _tickerMessages.Count - 1;
		}

		return _currentTickerMessageIndex;
	}

	public override bool OnBackPressed()
	{
		// The android gear buttons are disabled for this screen.
		return false;
	}

	/// <summary>
	/// Maps the four FTUE highlight targets to their elements, the stamina bar coming from the
	/// global top bar; any other target yields null.
	/// </summary>
	public override UnityEngine.MonoBehaviour GetElementForFtue(FtueHighlightedElements elementType)
	{
		if (elementType == FtueHighlightedElements.MainScreen_QuestButton)
		{
			return Elements.BuiPveButtonElement;
		}
		else if (elementType == FtueHighlightedElements.MainScreen_StoreButton)
		{
			return Elements.BuiStoreButtonElement;
		}
		else if (elementType == FtueHighlightedElements.MainScreen_StaminaBar)
		{
			return _globalUi.Top.Elements.StaminaFrame;
		}
		else if (elementType == FtueHighlightedElements.MainScreen_LeaderboardButton)
		{
			return Elements.BuiLeaderboardButtonElement;
		}

		return null;
	}

	/// <summary>
	/// Fires the quest, store or leaderboard action as if tapped (the store with no element, so
	/// without its click sound) and returns true for every target, including ones it does nothing
	/// for such as the stamina bar.
	/// </summary>
	public override bool TriggerButtonEvent(FtueHighlightedElements elementType)
	{
		if (elementType == FtueHighlightedElements.MainScreen_QuestButton)
		{
			GoToPVEScreen(true);
		}
		else if (elementType == FtueHighlightedElements.MainScreen_StoreButton)
		{
			OnStoreClick();
		}
		else if (elementType == FtueHighlightedElements.MainScreen_LeaderboardButton)
		{
			OnLeaderboardClick();
		}

		return true;
	}
	
	/// <summary>
	/// Only the stamina bar highlight is handled: the scrim fades from 0 to toOpacity over duration
	/// and the top bar's stamina glow pulses; ResetElementHighlightForFtue turns both off again.
	/// </summary>
	public override void HighlightElementForFtue(FtueHighlightedElements elementType, float toOpacity, float duration)
	{
		if (elementType == FtueHighlightedElements.MainScreen_StaminaBar)
		{
			Elements.MainScreenFtueScrim.enabled = true;
			Elements.MainScreenFtueScrim.fadeTo(0f, toOpacity, 0f, duration);

			// Turn on the glow.
			iGUIImage glow = _globalUi.Top.GetStaminaFtueGlow();
			glow.enabled = true;

			float pulseLength = 0.75f;
			UIUtils.PulseElement(glow, INTERSTITIAL_TICKER_FADE_DURATION, toOpacity, pulseLength);
		}
	}

	public override void ResetElementHighlightForFtue(FtueHighlightedElements elementType)
	{
		if (elementType == FtueHighlightedElements.MainScreen_StaminaBar)
		{
			Elements.MainScreenFtueScrim.enabled = false;
			_globalUi.Top.GetStaminaFtueGlow().enabled = false;
		}		
	}
}
