/*
 * Shows the end-of-battle results popup: it reads the battle's transition info, loads one unit
 * smart object per leveled unit plus a rate-reminder smart object, and takes reward tiles from a
 * shared pool. Once both loads report back, it builds the reward tiles, roster entries, title text
 * and button labels for the battle mode and outcome. UIC_LoadState caches the transition info.
 * UIC_Show starts the loads and a Waiter whose finish step runs PrepareRateMyAppAndSocialInvite,
 * PrepareResults and HandleTelemetry in that order, and only then reports the show as complete.
 * Button handlers move to other states through the state controller, and some of them first pass a
 * Nexus-expiry check. UIC_Hide releases loaded resources, returns pooled tiles, forgets
 * per-showing state and tears down the battle system.
 */
using iGUI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BattleResultsPopupView : PopupView
{

	/// <summary>
	/// Key under which UIC_LoadState expects the BattleTransitionInfo in this view's transition
	/// info.
	/// </summary>
	public static readonly string BATTLE_TRANSITION_INFO = "BATTLE_TRANSITION_INFO";

	/// <summary>
	/// Name of the SmartObjectPool that supplies reward tiles; unlike the two smart objects below,
	/// these come from a pool and are handed back in UIC_Hide.
	/// </summary>
	private const string BATTLE_RESULTS_REWARD_SMART = "BattleResultsRewardSmart";
	/// <summary>
	/// One copy of this smart object is requested per leveled unit in UIC_Show, so GetUnitPrefab
	/// can pick a separate copy by roster index.
	/// </summary>
	private const string BATTLE_RESULTS_UNIT_SMART = "ui.BattleResultsUnitSmart";
	/// <summary>
	/// Only one copy is requested; PrepareRateMyAppAndSocialInvite takes the first and pushes it
	/// into the results container.
	/// </summary>
	private const string BATTLE_RESULTS_REMINDER_SMART = "ui.RateReminderSmart";
	/// <summary>
	/// Created lazily on the first PrepareRateMyAppAndSocialInvite of a showing and set back to
	/// null in UIC_Hide, so each showing builds a new one.
	/// </summary>
	private RateReminderSmartElements rateMyAppDialog;
	/// <summary>
	/// Aspect ratio passed only to the rune tile; unit and gear tiles pass 1f.
	/// </summary>
	private const float RUNE_ASPECT_RATIO = 0.781f;
	/// <summary>
	/// The retry button is enabled only after a loss while RetryCount is below this, e.g.
	/// RetryCount 2 enables it and 3 disables it; HandleRetryBattleButtonClicked raises the count
	/// on each retry.
	/// </summary>
	private const int RETRY_DUEL_LIMIT = 3;
	/// <summary>
	/// Reward tiles per row in SortAndPositionRewardsElements; 7 tiles give rows of 3, 3 and 1.
	/// </summary>
	private const int NUMBER_OF_REWARDS_PER_LINE = 3;
	private const int MAXIMUM_FIRST_REWARD_LINE_LENGTH = 3;
	/// <summary>
	/// Normalized tile height when all rewards fit in one row; two or more rows use the smaller
	/// height below.
	/// </summary>
	private const float REWARD_HEIGHT_FOR_SINGLE_ROW = 0.7f;
	private const float REWARD_HEIGHT_FOR_MULTIPLE_ROWS = 0.6f;
	/// <summary>
	/// Normalized positions inside the reward list view: 0.5 centers a lone tile, and 0.25 and 0.75
	/// place a pair.
	/// </summary>
	private const float HALFWAY_THROUGH_REWARD_LIST_VIEW = 0.5f;
	private const float QUARTERWAY_THROUGH_REWARD_LIST_VIEW = 0.25f;
	private const string XP_ICON = "tex.xp_nonumber";
	
	[Inject] private MissionsHelper _missionsHelper;
	[Inject] private InterstitialManager _interstitialManager;
	[Inject] private NexusTimeoutHelper _nexusTimeoutHelper;
	[Inject] private IPlatformSupportPlugin _platformSupportPlugin;
	[Inject] private SocialInviteTriggers _socialInviteTriggers;
	[Inject] private PrototypeSynergyService _synergyProxy;

	private IQuestMapDO _map;
	/// <summary>
	/// Mission ids taken over from the battle system in UIC_Show; UnlockAchievements consumes them
	/// once and nulls the list, so the second call (from UIC_Hide) does nothing.
	/// </summary>
	private List<string> _updatedMissionIds;
	/// <summary>
	/// Unit and reminder smart objects loaded in UIC_Show; released and nulled in UIC_Hide.
	/// </summary>
	private ResourceCollection _resources;
	/// <summary>
	/// Every pooled object handed out by GetRewardPrefab is recorded here so that UIC_Hide can give
	/// each one back to the pool.
	/// </summary>
	private List<GameObject> _loadedRewardSmartObjects = new List<GameObject>();
	private SmartObjectPool _rewardPool;
	private readonly List<BattleResultsUnitSmartElements> unitSmartObjects = new List<BattleResultsUnitSmartElements>();
	/// <summary>
	/// Gates the show completion until both the resource load and the reward pool are ready.
	/// </summary>
	private Waiter _showWaiter = new Waiter();

	/// <summary>
	/// Set by AddMessagesToHash when the battle message textures are passed on to the next state;
	/// UIC_Hide then skips releasing them and resets the flag.
	/// </summary>
	private bool _saveBattleTextures;
	/// <summary>
	/// True while the ally confirmation dialog is up; OnHome and OnBackPressed ignore input during
	/// that time.
	/// </summary>
	private bool _showingAddAllyWindow;

	/// <summary>
	/// XP split used by the XP tile, the telemetry total and the tally sound; both stay 0 when the
	/// player's XP did not change.
	/// </summary>
	private int _baseXpGain;
	private int _bonusXpGain;

	BattleMode _currentMode;
	/// <summary>
	/// Reward tiles built by PrepareResults, sorted by ordering; animated, then cycled, and stopped
	/// in UIC_Destroy.
	/// </summary>
	List<BattleResultsPopupElements.RewardAnimationInfo> _allRewardElements;
	/// <summary>
	/// Set in PrepareRateMyAppAndSocialInvite; when true, PrepareResults hides the rewards and
	/// RateMyAppOrSocialInvitePopupDismissed starts their animation later.
	/// </summary>
	bool _willShowOverlaidPopup;

	BattleTransitionInfo _battleTransitionInfo;

	/// <summary>
	/// Only Outcome.VICTORY counts as a win; every other outcome is treated as a loss throughout
	/// this view.
	/// </summary>
	bool _isVictory;

	BattleResultsPopupElements Elements
	{
		get { return (BattleResultsPopupElements)_elements; }
	}

	public override bool UseScrim
	{
		get
		{
			return false;
		}
	}

	//================================================
	public override bool UIC_Initialize( UIC_Callback callback )
	{
		// The prefab must be set before base initialization runs.
		SetPrefab( "BattleResultsPopupV" );
		return base.UIC_Initialize( callback );
	}

	public override bool UIC_Destroy( UIC_Callback callback )
	{
		// Null when PrepareResults never ran, e.g. if the view is destroyed before its loads
		// finished.
		if( _allRewardElements != null )
		{
			Elements.StopCyclingRewards( _allRewardElements );
		}

		// Undoes the hidden premium currency that PrepareResults sets for King of the Hill events,
		// and the navigation lock set in UIC_OnReadyToShow.
		GlobalUi.Instance.Top.PremiumCurrencyVisible = true;

		GlobalUi.Instance.Top.AllowNavigationAwayByStaminaAndEnergyPopups = true;

		return base.UIC_Destroy( callback );
	}

	//================================================
	public override bool UIC_LoadState( UIC_Callback callback )
	{
		// Fields read later in the view are dereferenced without null checks, so this popup relies
		// on a BattleTransitionInfo being present under this key.
		_battleTransitionInfo = GetTransitionInfoItem( BattleResultsPopupView.BATTLE_TRANSITION_INFO ) as BattleTransitionInfo;
		_currentMode = _battleTransitionInfo.BattleMode;
		_map = _battleTransitionInfo.Map;

		_isVictory = _battleTransitionInfo.Outcome == Protos.Outcome.VICTORY;

		return base.UIC_LoadState( callback );
	}

	public override void UIC_OnReadyToShow()
	{
		base.UIC_OnReadyToShow();

		// Each handler is wrapped so input is blocked while it runs; the ally button uses
		// AsyncBlockInput because its dialog unblocks input only when it closes, via UnblockInput
		// in AllyButtonClicked.
		Elements.shopButton.clickUpCallback = BlockInput( HandleShopButtonClicked, BusyOverlay.BusyOverlayMode.disabled, 0f, "CLICKCATCHER_WAIT" );
		Elements.AllyButton.clickUpCallback = AsyncBlockInput( AllyButtonClicked, BusyOverlay.BusyOverlayMode.disabled, 0f, "CLICKCATCHER_WAIT" );
		Elements.retryBattleButton.clickUpCallback = BlockInput( HandleRetryBattleButtonClicked, BusyOverlay.BusyOverlayMode.disabled, 0f, "CLICKCATCHER_WAIT" );
		Elements.newBattleButton.clickUpCallback = BlockInput( HandleNewBattleButtonClicked, BusyOverlay.BusyOverlayMode.disabled, 0f, "CLICKCATCHER_WAIT" );
		Elements.pvpContinueButton.clickUpCallback = BlockInput( HandleReturnToEventClicked, BusyOverlay.BusyOverlayMode.disabled, 0f, "CLICKCATCHER_WAIT" );
		Elements.heroesButton.clickUpCallback = BlockInput( HandleHeroesButtonClicked, BusyOverlay.BusyOverlayMode.disabled, 0f, "CLICKCATCHER_WAIT" );
		Elements.pveContinueButton.clickUpCallback = BlockInput( HandlePveContinueButtonClicked, BusyOverlay.BusyOverlayMode.disabled, 0f, "CLICKCATCHER_WAIT" );
		Elements.mapButton.clickUpCallback = BlockInput( HandlePVEMapButtonClicked, BusyOverlay.BusyOverlayMode.disabled, 0f, "CLICKCATCHER_WAIT" );

		// The Nexus map button is optional in the prefab, so every access to it is guarded.
		if ( Elements.NexusMapButton != null )
		{
			Elements.NexusMapButton.clickUpCallback = BlockInput( HandleMapButtonClicked, BusyOverlay.BusyOverlayMode.disabled, 0f, "CLICKCATCHER_WAIT" );
		}

		Elements.TitleLabel.label.text = _localizationManager.Localize( "BATTLERESULTS_TITLE" );

		// On the last node of a Nexus map, shop, ally and heroes buttons are disabled and
		// stamina/energy popups may not navigate away.
		var atTheEndOfNexusMap = NexusMapDO.IsOnLastNodeOfNexusMap( _battleTransitionInfo );
		Elements.shopButton.enabled = !atTheEndOfNexusMap;
		Elements.AllyButton.enabled = !atTheEndOfNexusMap;
		Elements.heroesButton.enabled = !atTheEndOfNexusMap;

		// PVP modes let the Nexus map button follow the end-of-map flag and turn the PVE map
		// button off; PVE_NEXUS turns both off; PVE lets the PVE map button follow the flag and
		// turns the Nexus one off.
		if ( _currentMode != BattleMode.PVE_NEXUS && _currentMode != BattleMode.PVE )
		{
			if ( Elements.NexusMapButton != null )
			{
				Elements.NexusMapButton.enabled = !atTheEndOfNexusMap;
			}
			Elements.mapButton.enabled = false;
		}
		else if ( _currentMode == BattleMode.PVE_NEXUS )
		{
			if ( Elements.NexusMapButton != null )
			{
				Elements.NexusMapButton.enabled = false;
			}
			Elements.mapButton.enabled = false;
		}
		else {
			Elements.mapButton.enabled = !atTheEndOfNexusMap;
			
			if ( Elements.NexusMapButton != null )
			{
				Elements.NexusMapButton.enabled = false;
			}
		}

		// Home is routed through OnHome while this popup is up; UIC_Hide restores the default
		// action.
		GlobalUi.Instance.Top.Home = OnHome;

		GlobalUi.Instance.Top.AllowNavigationAwayByStaminaAndEnergyPopups = !atTheEndOfNexusMap;
	}
	
	//================================================
	public override void UIC_OnFadeInComplete()
	{
		// The top UI goes passive in Nexus mode once the final node is won or the Nexus event is
		// no longer active; because of the short-circuit &&, the NexusMapDO cast is only reached
		// in PVE_NEXUS mode.
		GlobalUi.Instance.Top.SetPassiveInputMode( _battleTransitionInfo.BattleMode == BattleMode.PVE_NEXUS &&
		                                          ( (_battleTransitionInfo.Map.SelectedStep == _battleTransitionInfo.Map.NodeCount && _isVictory)	// or has reached the last node
		                                          || !((NexusMapDO) _map).NexusEvent.CurrentlyActive ) ) ;												// or nexus has expired
		base.UIC_OnFadeInComplete();
	}

	//================================================
	private void OnHome()
	{
		// Home is ignored while the ally dialog is open, matching OnBackPressed.
		if ( _showingAddAllyWindow )
		{
			return;
		}

		// Off the final Nexus node, Home acts normally; on it, the main screen opens with the
		// Nexus celebration popup and is handed this map.
		if ( ! NexusMapDO.IsOnLastNodeOfNexusMap( _battleTransitionInfo ) )
		{
			GlobalUi.Instance.Top.DefaultHomeAction();
		}
		else
		{
			var transitionInfo = new Hashtable();
			transitionInfo.Add( "initMainScreenPopup", "NexusCelebrationPopup" );
			transitionInfo.Add( "NexusMapDOKey", _battleTransitionInfo.Map );
			
			_stateController.EnterState<MainScreenState>( transitionInfo, BusyOverlay.BusyOverlayMode.rotatingTips, 0f, "CLICKCATCHER_WAIT" );
		}
	}

	private void HandleTelemetry()
	{
		// Context is the PVP event id for PVP_EVENT battles and the map id otherwise, with a fixed
		// fallback text when that id or map is missing.
		string contextInfo = string.Empty;
		if (_battleTransitionInfo.BattleMode == BattleMode.PVP_EVENT)
		{
			contextInfo = _battleTransitionInfo.PvpEvent.Id != null ? _battleTransitionInfo.PvpEvent.Id : "No Event Specific Info";
		}
		else
		{
			contextInfo = _battleTransitionInfo.Map != null ? _battleTransitionInfo.Map.Id : "No Event Specific Info";
		}

		// One summary event carries total XP, context and mode, followed by one event per awarded
		// unit and per awarded rune; null reward lists send nothing.
		_synergyProxy.SendGameTelemetryEvent(
			70008,
			SynergyTrackingEventKey.game_mode,
			(_baseXpGain + _bonusXpGain).ToString(),
			SynergyTrackingEventKey.game_mode,
			contextInfo,
			SynergyTrackingEventKey.game_mode,
			_battleTransitionInfo.BattleMode.ToString());

		if (_domain.BattleResult.UnitRewards != null)
		{
			foreach (UnitDO unit in _domain.BattleResult.UnitRewards)
			{
				_synergyProxy.SendGameTelemetryEvent(
					2386,
					SynergyTrackingEventKey.game_mode,
					unit.UnitDef.Id.ToString(),
					SynergyTrackingEventKey.game_mode,
					_battleTransitionInfo.BattleMode.ToString(),
					SynergyTrackingEventKey.event_location,
					"Awarded");
			}
		}

		if (_domain.BattleResult.RuneRewards != null)
		{
			foreach (RuneDO rune in _domain.BattleResult.RuneRewards)
			{
				_synergyProxy.SendGameTelemetryEvent(
					2386,
					SynergyTrackingEventKey.game_mode,
					rune.RuneDef.Id.ToString(),
					SynergyTrackingEventKey.game_mode,
					_battleTransitionInfo.BattleMode.ToString(),
					SynergyTrackingEventKey.event_location,
					"Awarded");
			}
		}
	}

	public override bool UIC_Show( UIC_Callback callback )
	{
		// The Waiter waits for two signals, SmartObjectsReady from the pool and ResourcesLoaded
		// from the resource cache; the finish step needs both, since it reads _resources and takes
		// tiles from _rewardPool.
		_showWaiter.Wait( SmartObjectsReady )
			.Wait( ResourcesLoaded )
			.OnFinished( delegate
			{
				// It sets _willShowOverlaidPopup, which PrepareResults reads to choose between
				// animating rewards now and deferring them.
				PrepareRateMyAppAndSocialInvite(); // must be called before PrepareResults
				PrepareResults( _currentMode );
				HandleTelemetry();
				// The caller's show callback is completed only here, not by the base.UIC_Show call
				// at the end of this method.
				callback( this, true ) ;
			} );

		GlobalUi.Instance.Top.AutoUpdateOnDomainChange( true );

		GlobalUi.Instance.Top.EnableUpdateOnPlayerDomainChange( true );

		// Currency counters in the top UI are held so they do not animate ahead of the reward
		// tiles.
		GlobalUi.Instance.Top.HoldPremiumCurrencyAnimation();
		GlobalUi.Instance.Top.HoldSoftCurrencyAnimation();

		if (_battleTransitionInfo.BattleScreen != null)
		{
			// The ids are moved out of the battle system and its list is nulled, so this view owns
			// them and unlocks them once.
			_updatedMissionIds = _battleTransitionInfo.BattleScreen._battleSystem.UpdatedMissonsIds;
			_battleTransitionInfo.BattleScreen._battleSystem.UpdatedMissonsIds = null;
		}

		// In NONE mode neither load below is started, so nothing in this method signals the
		// Waiter.
		if( _currentMode != BattleMode.NONE )
		{
			List<string> rewardSmarts = new List<string>();
			int baseElementCount = GetTotalCurrencyRewardCount() + ( ( _domain.Leveling.PlayerXpPost != _domain.Leveling.PlayerXpPre ) ? 1 : 0 );
			int gearSlotsAwardedCount = ( _currentMode == BattleMode.PVP || _currentMode == BattleMode.PVP_EVENT ) && _domain.BattleResult.TrophyDelta != 0 ? 1 : 0;
			int extraUnitRunesAndGearCount = ( _domain.BattleResult.UnitRewards != null ? _domain.BattleResult.UnitRewards.Count : 0 );
			extraUnitRunesAndGearCount += ( _domain.BattleResult.RuneRewards != null ? _domain.BattleResult.RuneRewards.Count : 0 );
			extraUnitRunesAndGearCount += ( _domain.BattleResult.GearRewards != null ? _domain.BattleResult.GearRewards.Count : 0 );

			int totalRewardElementCount = baseElementCount + gearSlotsAwardedCount + extraUnitRunesAndGearCount;

			// One unit smart object per entry in Leveling.Units; PrepareResults uses the same
			// index i when calling GetUnitPrefab, so the counts must match.
			for( int i = 0; i < _domain.Leveling.Units.Count; i++ )
			{
				rewardSmarts.Add( BATTLE_RESULTS_UNIT_SMART );
			}
			rewardSmarts.Add( BATTLE_RESULTS_REMINDER_SMART );

			// On success the collection is stored and the Waiter signalled; on error the failure
			// is logged and the game returns to the main screen.
			ResourceCache.Instance.GetResources( rewardSmarts,
				( ResourceCollection resCollection, List<object> payload ) =>
				{
					_resources = resCollection;
					ResourcesLoaded();
				},
				null,
				delegate( ResourceError resError, List<object> payload )
				{
					this.LogError( "Could not load smart objects for RunesScreenView!" );
					Injector.Instance.Get<StateController>().EnterState<MainScreenState>( null, BusyOverlay.BusyOverlayMode.rotatingTips, 0f, "CLICKCATCHER_WAIT" );
				}
			);

			// The pool callback starts a fresh tracking list before signalling, so objects
			// recorded by GetRewardPrefab all come from this pool.
			SmartObjectPool.GetOrCreateSmartObjectPool( BattleResultsPopupView.BATTLE_RESULTS_REWARD_SMART,
				delegate( SmartObjectPool pool )
				{
					_loadedRewardSmartObjects = new List<GameObject>();
					_rewardPool = pool;
					SmartObjectsReady();
				}
			);

		}

		CameraTransitionManager.Instance.BeginTransition( "PVPMatchmakingScreenView", Camera.main, null, null );

		Enabled = true;

		Elements.pveContinueButton.passive = false;

		// Ally availability comes from the battle result; UIC_OnReadyToShow also writes this flag
		// from the end-of-map state, so whichever of the two runs later decides it.
		Elements.AllyButton.enabled = _domain.BattleResult.CanRequestAlly;
		// Example: a loss with RetryCount 1 enables retry; a victory, or a loss with RetryCount 3,
		// disables it.
		Elements.retryBattleButton.enabled = !_isVictory && _battleTransitionInfo.RetryCount < RETRY_DUEL_LIMIT;

		// A loss offer is shown only when the battle result carries a non-empty interstitial id.
		if ( !string.IsNullOrEmpty( _domain.BattleResult.LossOfferInterstitialId ) )
		{
			_interstitialManager.ShowInterstitial( _domain.BattleResult.LossOfferInterstitialId );
		}

		// Unlocking here covers the case where the popup stays open; the call in UIC_Hide then
		// finds the list already nulled.
		UnlockAchievements();

		// Passing null keeps the base from completing the show; the stored callback fires from the
		// Waiter instead.
		return base.UIC_Show( null );
	}
	
	//================================================
	void SmartObjectsReady()
	{
		_showWaiter.Called( SmartObjectsReady );
	}

	void ResourcesLoaded()
	{
		_showWaiter.Called( ResourcesLoaded );
	}

	private void PrepareRateMyAppAndSocialInvite()
	{
		// While FTUE overrides input, no reminder, invite or tally sound is started here, and
		// _willShowOverlaidPopup keeps its earlier value, which is false on a first showing, so
		// rewards animate at once.
		if (FTUEManager.Instance.IsFtueOverridingInput())
		{
			return;
		}

		bool displayRateAppDialog = false;

		// The reminder is built only the first time in a showing; if it already exists,
		// displayRateAppDialog stays false and the existing dialog is hidden.
		if (rateMyAppDialog == null)
		{
			// The first loaded reminder copy is activated and pushed into the results container as
			// a list item.
			GameObject dialog = (GameObject)_resources.GetFirst(BATTLE_RESULTS_REMINDER_SMART).Get();
			dialog.SetActive(true);
			rateMyAppDialog = SmartObjectUtil.PushListItemWithAllocatedElement<RateReminderSmartElements>(Elements.BattleResultsContainer, dialog);

			// All three must hold: the battle result asks for a rating, the reminder itself wants
			// to show, and the platform plugin allows the dialog.
			displayRateAppDialog = _domain.BattleResult.RateThisApp && rateMyAppDialog.ShouldShowRateReminderMessage && _platformSupportPlugin.IsRateAppDialogEnabled();
		}

		if (displayRateAppDialog)
		{
			if (rateMyAppDialog != null)
			{
				// Closing the reminder calls RateMyAppOrSocialInvitePopupDismissed, which starts
				// the reward animation and tally sound then.
				rateMyAppDialog.Show(RateMyAppOrSocialInvitePopupDismissed);
			}
		}
		else
		{
			if (rateMyAppDialog != null)
			{
				rateMyAppDialog.Hide();
			}
			// No overlay from the reminder, so the tally sound plays now.
			PlayTallySoundEffect();
		}

		bool displaySocialInvitePopup = false;
		// if the rate app flow has not been triggered, we check if we need to show
		// the social invite flow
		if (!displayRateAppDialog)
		{
			// The invite is skipped on the final Nexus node, where OnHome leads to the celebration
			// popup instead.
			var isNexusMapTheExpectedState = NexusMapDO.IsOnLastNodeOfNexusMap(_battleTransitionInfo);
			if (!isNexusMapTheExpectedState)
			{
				displaySocialInvitePopup = _socialInviteTriggers.IsValidToShowInviteCTA;
				if (displaySocialInvitePopup == true)
				{
					var transitionInfo = new Hashtable();
					System.Action action = new System.Action(RateMyAppOrSocialInvitePopupDismissed);
					transitionInfo.Add("DismissedCallbackAction", action);
					// The invite view gets the same dismissal callback through its transition
					// info, so either overlay resumes the rewards the same way.
					UIC.ShowView<SocialInviteFriendsPopupView>(transitionInfo);
				}
			}
		}

		// True when either overlay was opened; PrepareResults then hides the rewards container
		// until the overlay is dismissed.
		_willShowOverlaidPopup = displayRateAppDialog || displaySocialInvitePopup;
	}

	/// <summary>
	/// King of the Hill events swap the PVP retry and new-duel buttons for a single continue button
	/// that returns to the event leaderboard.
	/// </summary>
	private bool CurrentPVPEventForcesReturnToLeaderboard()
	{
		if (_battleTransitionInfo.PvpEvent == null) { return false; }

		return _battleTransitionInfo.PvpEvent.GameEventType.Equals( GameEventDO.GameType.KING_OF_THE_HILL );
	}

	/// <summary>
	/// For King of the Hill events the trophy or banner tile is not built and the top UI shows
	/// leaderboard rank instead of premium currency.
	/// </summary>
	private bool CurrentPVPEventHidesTrophiesAndBanners()
	{
		if ( _battleTransitionInfo.PvpEvent == null ) { return false; }
		
		return _battleTransitionInfo.PvpEvent.GameEventType.Equals( GameEventDO.GameType.KING_OF_THE_HILL );
	}
	//================================================
	void PrepareResults( BattleMode battleMode )
	{
		List<CurrencyRewardDO> classRewards = _domain.BattleResult.Opponent.CurrencyRewards.FindAll(
			delegate(CurrencyRewardDO currencyRewardDO) {     // We don't display unit-specific XP rewards
				return currencyRewardDO.RewardReason == CurrencyRewardDO.RewardReasonCode.BATTLE_AWARD;
			} );

		// A new list on each call, so tiles from a previous call are never mixed in.
		_allRewardElements = new List<BattleResultsPopupElements.RewardAnimationInfo>();

		if (battleMode == BattleMode.PVP || battleMode == BattleMode.PVP_EVENT)
		{
			//For PVP battles, we need to be contextual with where the battle came from

			string battleResultsLabel;
			// The opponent is found by the current PVP opponent's MatchmakingOpponentsIndex into
			// the matchmaking opponent list.
			OpponentsDO opponentStatus = _domain.Matchmaking.Opponents[ _domain.CurrentPVPOpponent.MatchmakingOpponentsIndex ];

			if( _isVictory )
			{
				Elements.battleResultsTitle.setLabelColor( Color.white );
				battleResultsLabel = string.Format( _localizationManager.Localize( "BUTTON_BATTLERESULTS_WIN_FORMAT" ), opponentStatus.Opponent.Name );
			}
			else
			{
				Elements.battleResultsTitle.setLabelColor( UIUtils.StyleRed );
				battleResultsLabel = string.Format( _localizationManager.Localize( "BUTTON_BATTLERESULTS_LOSE_FORMAT" ), opponentStatus.Opponent.Name );
			}
			// Title width is shrunk by the margin between the title's and ally button's right
			// edges on both sides, and by two button widths plus one margin when the ally button
			// shows; e.g. title width 600, right edge 600, button right edge 580, width 80 gives
			// 560, or 380 with the button.
			Rect titleRect = Elements.battleResultsTitle.rect;
			Rect allyButtonRect = Elements.AllyButton.rect;
			float barrier = titleRect.xMax - allyButtonRect.xMax;	// They should be symmetric
			float availableWidth = titleRect.width - 2 * barrier;
			if ( Elements.AllyButton.enabled )
			{
				availableWidth -= 2 * allyButtonRect.width + barrier;		// II should remove the gutter between title and ally button
			}
			// The opponent name can be long, so the title is cut to fit with an ellipsis.
			FitLabelText( Elements.battleResultsTitle, battleResultsLabel, (int) availableWidth );

		    if (CurrentPVPEventForcesReturnToLeaderboard())
		    {
				Elements.pvpContinueButton.label.text = _localizationManager.Localize("KOTH_BATTLE_RESULTS_CONTINUE_BUTTON");
				Elements.pvpButtonsReturnToEventContainer.setEnabled(true);
				Elements.pvpButtonsMatchmakeContainer.setEnabled(false);
		    }
		    else
			{   // standard pvp, or pvp event is something else
				Elements.retryBattleButton.label.text = _localizationManager.Localize( "BUTTON_BATTLERESULTS_RETRYDUEL" );
				Elements.newBattleButton.label.text = _localizationManager.Localize( "BUTTON_BATTLERESULTS_NEWDUEL" );
				Elements.pvpButtonsReturnToEventContainer.setEnabled(false);
				Elements.pvpButtonsMatchmakeContainer.setEnabled(true);
		    }

			// UIC_Destroy turns premium currency back on.
			if (CurrentPVPEventHidesTrophiesAndBanners()){				
				GlobalUi.Instance.Top.PremiumCurrencyVisible = false;
				GlobalUi.Instance.Top.PVPProgressMode = GlobalTopUiView.PVPProgressDisplayMode.LeaderboardRank;
			}
			else
			{
				// A trophy tile (PVP) or banner tile (PVP_EVENT) is added only for a non-zero
				// change; it counts from 0 to the delta, which may be negative after a loss.
				int trophyDelta = _domain.BattleResult.TrophyDelta;
				if (trophyDelta != 0)
				{
					BattleResultsRewardSmartElements smart = SmartObjectUtil.PushListItemWithAllocatedElement<BattleResultsRewardSmartElements>(Elements.BattleResultsPopup_rewardsContainer, GetRewardPrefab());
					smart.SetData(battleMode == BattleMode.PVP ? "tex.trophy" : "tex.ico_banner", 0, true);
					smart.Show();
					_allRewardElements.Add(new BattleResultsPopupElements.RewardAnimationInfo()
					{
						_element = smart, _coolness = BattleResultsPopupElements.RewardCoolness.NORMAL, _currencyType = BattleResultsPopupElements.RewardCurrency.NONE,
						_ordering = BattleResultsPopupElements.RewardAnimationInfoOrdering.TrophyOrBanner, _animateBaseAmount = trophyDelta, _animateBonusAmount = 0
					});
				}
			}
		}
		else
		{
			// In PVE modes the title is a plain victory or defeat text, the new-battle button
			// reads next or retry, and the retry button is relabelled as the map button.
			if( _isVictory )
			{
				Elements.battleResultsTitle.setLabelColor( Color.white );
			    Elements.battleResultsTitle.label.text = _localizationManager.Localize("BUTTON_BATTLERESULTS_VICTORY");
			    Elements.newBattleButton.label.text = _localizationManager.Localize("BUTTON_BATTLERESULTS_NEXT");
			}
			else
			{
				Elements.battleResultsTitle.setLabelColor( UIUtils.StyleRed );
			    Elements.battleResultsTitle.label.text = _localizationManager.Localize("BUTTON_BATTLERESULTS_DEFEATED");
			    Elements.newBattleButton.label.text = _localizationManager.Localize("BUTTON_BATTLERESULTS_RETRY");
			}

			Elements.retryBattleButton.label.text = _localizationManager.Localize( "BUTTON_BATTLERESULTS_MAP" );
		}

		// Example: XP from 100 to 160 with a rune bonus of 10 and a banner bonus of 5 gives base
		// 45 and bonus 10; the banner bonus is counted in neither amount.
		if( _domain.Leveling.PlayerXpPost != _domain.Leveling.PlayerXpPre )
		{
			_baseXpGain = _domain.Leveling.PlayerXpPost - _domain.Leveling.PlayerXpPre - _domain.BattleResult.XpRuneBonus - _domain.BattleResult.XpBannerAwardBonus;
			_bonusXpGain = _domain.BattleResult.XpRuneBonus;

			BattleResultsRewardSmartElements smart = SmartObjectUtil.PushListItemWithAllocatedElement<BattleResultsRewardSmartElements>( Elements.BattleResultsPopup_rewardsContainer, GetRewardPrefab() );
			// The numeric prefix only renames the GameObject; display order comes from _ordering
			// through SortAndPositionRewardsElements.
			smart.name = "3-" + smart.gameObject.name;
			smart.SetData( XP_ICON, 0, true );
			smart.Show();
			_allRewardElements.Add( new BattleResultsPopupElements.RewardAnimationInfo()
				{ _element = smart, _coolness = BattleResultsPopupElements.RewardCoolness.NORMAL, _currencyType = BattleResultsPopupElements.RewardCurrency.NONE,
					_ordering = BattleResultsPopupElements.RewardAnimationInfoOrdering.XP, _animateBaseAmount = _baseXpGain, _animateBonusAmount = _bonusXpGain
				} );
		}

		// Gold is summed into a single tile built after the loop: battle, challenge and grind
		// awards count as basic, rune bonuses as bonus, and gold with any other reason is not
		// counted.
		int goldBasicRewardTotal = 0;
		int goldBonusRewardTotal = 0;
		List<BattleResultsRewardSmartElements.InventoryAwardDisplayData> nexusKeyAwards = 
			new List<BattleResultsRewardSmartElements.InventoryAwardDisplayData>();
		List<BattleResultsRewardSmartElements.InventoryAwardDisplayData> packVoucherAwards = 
			new List<BattleResultsRewardSmartElements.InventoryAwardDisplayData>();
		// Each reward is gold (summed), a defined CurrencyEnum value (its own tile now), or an
		// inventory id checked first as a Nexus key and then as a pack voucher; anything else is
		// logged and skipped.
		foreach( CurrencyRewardDO rewardDO in _domain.BattleResult.Opponent.CurrencyRewards )
		{
			if( rewardDO.CurrencyType == ( int )CurrencyEnum.Gold )
			{
				if( rewardDO.RewardReason == CurrencyRewardDO.RewardReasonCode.BATTLE_AWARD
				    || rewardDO.RewardReason == CurrencyRewardDO.RewardReasonCode.CHALLENGE_AWARD
				    || rewardDO.RewardReason == CurrencyRewardDO.RewardReasonCode.GRIND_AWARD )
				{
					goldBasicRewardTotal += rewardDO.Quantity;
				}
				else if( rewardDO.RewardReason == CurrencyRewardDO.RewardReasonCode.RUNE_BONUS )
				{
					goldBonusRewardTotal += rewardDO.Quantity;
				}
			}
			else if( Enum.IsDefined( typeof( CurrencyEnum ), rewardDO.CurrencyType ) )
			{
				BattleResultsRewardSmartElements smart = SmartObjectUtil.PushListItemWithAllocatedElement<BattleResultsRewardSmartElements>( Elements.BattleResultsPopup_rewardsContainer, GetRewardPrefab() );
				smart.name = "1-" + smart.gameObject.name;
				smart.SetData( CurrencyEnumHelper.GetIconFromInventoryId( rewardDO.CurrencyType, true ), rewardDO.Quantity, false );
				smart.Show();
				// Premium is marked COOL with premium currency, potions NORMAL with soft currency,
				// and any other defined currency NORMAL with no currency type; these tiles show
				// their quantity directly and set no animated amounts.
				if( rewardDO.CurrencyType == ( int )CurrencyEnum.Premium )
				{
					_allRewardElements.Add( new BattleResultsPopupElements.RewardAnimationInfo() {
						_element = smart, _coolness = BattleResultsPopupElements.RewardCoolness.COOL, _currencyType = BattleResultsPopupElements.RewardCurrency.PREMIUM,
						_ordering = BattleResultsPopupElements.RewardAnimationInfoOrdering.Gem
					} );
				}
				else if( rewardDO.CurrencyType == ( int )CurrencyEnum.Potion )
				{
					_allRewardElements.Add( new BattleResultsPopupElements.RewardAnimationInfo() {
						_element = smart, _coolness = BattleResultsPopupElements.RewardCoolness.NORMAL, _currencyType = BattleResultsPopupElements.RewardCurrency.SOFT,
						_ordering = BattleResultsPopupElements.RewardAnimationInfoOrdering.Potion
					} );
				}
				else
				{
					// Any other potential SOFT currency type, animate as "other"
					_allRewardElements.Add( new BattleResultsPopupElements.RewardAnimationInfo() {
						_element = smart, _coolness = BattleResultsPopupElements.RewardCoolness.NORMAL, _currencyType = BattleResultsPopupElements.RewardCurrency.NONE,
						_ordering = BattleResultsPopupElements.RewardAnimationInfoOrdering.Other
					} );
				}
			}
			else
			{
				// This is an inventory item, need to see if it's a key
				// Or is this a pack voucher
				NexusKeyDefinitionDO nexusKeyDef = _domain.NexusKeyDefinitions.GetKeyDefinition( rewardDO.CurrencyType );
				// All Nexus keys are collected and shown together in one tile after the loop, each
				// with its own icon, tint and quantity.
				if( nexusKeyDef != null )
				{
					nexusKeyAwards.Add( new BattleResultsRewardSmartElements.InventoryAwardDisplayData()
						{
							IconName = nexusKeyDef.SmallIcon,
							Quantity = rewardDO.Quantity,
							TintColor = nexusKeyDef.TintColor
						} );
				}
				else
				{
					PackVoucherDefinitionDO packVouherDef = _domain.PackVoucherDefinitions.GetVoucherDefinition( rewardDO.CurrencyType );
					// Pack vouchers are grouped the same way, without a tint.
					if( packVouherDef != null )
					{
						packVoucherAwards.Add( new BattleResultsRewardSmartElements.InventoryAwardDisplayData() {
							IconName = packVouherDef.SmallIcon,
							Quantity = rewardDO.Quantity
						} );
					}
					else
					{
						this.LogWarning( "Skipping display of battle result award.  Inventory Item type = " + rewardDO.CurrencyType + ", quantity = " + rewardDO.Quantity + ", reason = " + rewardDO.RewardReason );
					}
				}// End key check
			}// End gold versus soft currency or not else check
		}// End loop

		// At most one key tile and one voucher tile are built, however many entries each list
		// holds.
		if( nexusKeyAwards.Count > 0 )
		{
			BattleResultsRewardSmartElements smart = SmartObjectUtil.PushListItemWithAllocatedElement<BattleResultsRewardSmartElements>( Elements.BattleResultsPopup_rewardsContainer, GetRewardPrefab() );
			smart.name = "4-" + smart.gameObject.name;
			smart.SetData( nexusKeyAwards, false );
			smart.Show();
			_allRewardElements.Add( new BattleResultsPopupElements.RewardAnimationInfo() {
				_element = smart, _coolness = BattleResultsPopupElements.RewardCoolness.NORMAL, _currencyType = BattleResultsPopupElements.RewardCurrency.NONE,
				_ordering = BattleResultsPopupElements.RewardAnimationInfoOrdering.NexusKey
			} );
		}
	
		if( packVoucherAwards.Count > 0 )
		{
			BattleResultsRewardSmartElements smart = SmartObjectUtil.PushListItemWithAllocatedElement<BattleResultsRewardSmartElements>( Elements.BattleResultsPopup_rewardsContainer, GetRewardPrefab() );
			smart.name = "5-" + smart.gameObject.name;
			smart.SetData( packVoucherAwards, false );
			smart.Show();
			_allRewardElements.Add( new BattleResultsPopupElements.RewardAnimationInfo() {
				_element = smart, _coolness = BattleResultsPopupElements.RewardCoolness.NORMAL, _currencyType = BattleResultsPopupElements.RewardCurrency.NONE,
				_ordering = BattleResultsPopupElements.RewardAnimationInfoOrdering.PackVoucher
			} );
		}

		// Crit, opposing-faction and surviving-unit rewards are all added to the gold bonus
		// without checking their currency type; e.g. crit 5, faction 0 and surviving 12 add 17.
		int critBonusGoldTotal = 0;
		foreach( CurrencyRewardDO rewardDO in _domain.BattleResult.Opponent.CritRewards.Values )
		{
			critBonusGoldTotal += rewardDO.Quantity;
		}
		if( critBonusGoldTotal > 0 )
		{
			goldBonusRewardTotal += critBonusGoldTotal;
		}

		int opposingFactionGoldTotal = 0;
		foreach( CurrencyRewardDO rewardDO in _domain.BattleResult.Opponent.OpposingFactionRewards.Values )
		{
			opposingFactionGoldTotal += rewardDO.Quantity;
		}
		if( opposingFactionGoldTotal > 0 )
		{
			goldBonusRewardTotal += opposingFactionGoldTotal;
		}

		int survivingUnitsGoldTotal = 0;
		foreach( CurrencyRewardDO rewardDO in _domain.BattleResult.Opponent.SurvivingUnitRewards )
		{
			survivingUnitsGoldTotal += rewardDO.Quantity;
		}
		if( survivingUnitsGoldTotal > 0 )
		{
			goldBonusRewardTotal += survivingUnitsGoldTotal;
		}

		// The gold tile appears only when basic or bonus is positive and animates both amounts
		// from 0.
		if( goldBasicRewardTotal > 0 || goldBonusRewardTotal > 0 )
		{
			BattleResultsRewardSmartElements smart = SmartObjectUtil.PushListItemWithAllocatedElement<BattleResultsRewardSmartElements>( Elements.BattleResultsPopup_rewardsContainer, GetRewardPrefab() );
			smart.name = "2-" + smart.gameObject.name;
			smart.SetData( CurrencyEnumHelper.GetIconFromEnum( CurrencyEnum.Gold ), 0, true );
			smart.Show();
			_allRewardElements.Add( new BattleResultsPopupElements.RewardAnimationInfo()
				{
					_element = smart, _coolness = BattleResultsPopupElements.RewardCoolness.NORMAL, _currencyType = BattleResultsPopupElements.RewardCurrency.SOFT,
					_ordering = BattleResultsPopupElements.RewardAnimationInfoOrdering.Gold, _animateBaseAmount = goldBasicRewardTotal, _animateBonusAmount = goldBonusRewardTotal
				} );
		}

		// Units, runes and gear each get one combined AWESOME tile, one icon per item with
		// quantity 1; a null or empty list adds no tile.
		if( _domain.BattleResult.UnitRewards != null )
		{
			List<BattleResultsRewardSmartElements.InventoryAwardDisplayData> units = new List<BattleResultsRewardSmartElements.InventoryAwardDisplayData>();
			foreach( UnitDO unitDO in _domain.BattleResult.UnitRewards )
			{
				units.Add( new BattleResultsRewardSmartElements.InventoryAwardDisplayData()
				{
						IconName = unitDO.UnitDef.ThumbImage,
						Quantity = 1
				} );
			}

			if( units.Count > 0 )
			{
				BattleResultsRewardSmartElements smart = SmartObjectUtil.PushListItemWithAllocatedElement<BattleResultsRewardSmartElements>( Elements.BattleResultsPopup_rewardsContainer, GetRewardPrefab() );
				smart.name = "1-" + smart.gameObject.name;
				smart.SetData( units, true, 1f );
				smart.Show();

				_allRewardElements.Add( new BattleResultsPopupElements.RewardAnimationInfo()
					{
						_element = smart, _coolness = BattleResultsPopupElements.RewardCoolness.AWESOME, _currencyType = BattleResultsPopupElements.RewardCurrency.NONE,
						_ordering = BattleResultsPopupElements.RewardAnimationInfoOrdering.Unit, _animateBaseAmount = 0, _animateBonusAmount = 0
					} );
			}
		}

		if( _domain.BattleResult.RuneRewards != null )
		{
			List<BattleResultsRewardSmartElements.InventoryAwardDisplayData> runes = new List<BattleResultsRewardSmartElements.InventoryAwardDisplayData>();
			foreach( RuneDO runeDO in _domain.BattleResult.RuneRewards )
			{
				runes.Add( new BattleResultsRewardSmartElements.InventoryAwardDisplayData()
					{
						IconName = runeDO.Icon,
						Quantity = 1
					} );
			}

			if( runes.Count > 0 )
			{
				BattleResultsRewardSmartElements smart = SmartObjectUtil.PushListItemWithAllocatedElement<BattleResultsRewardSmartElements>( Elements.BattleResultsPopup_rewardsContainer, GetRewardPrefab() );
				smart.name = "1-" + smart.gameObject.name;
				smart.SetData( runes, true, RUNE_ASPECT_RATIO );
				smart.Show();

				_allRewardElements.Add( new BattleResultsPopupElements.RewardAnimationInfo()
					{
						_element = smart, _coolness = BattleResultsPopupElements.RewardCoolness.AWESOME, _currencyType = BattleResultsPopupElements.RewardCurrency.NONE,
						_ordering = BattleResultsPopupElements.RewardAnimationInfoOrdering.Rune, _animateBaseAmount = 0, _animateBonusAmount = 0
					} );
			}
		}

		if( _domain.BattleResult.GearRewards != null )
		{
			List<BattleResultsRewardSmartElements.InventoryAwardDisplayData> gear = new List<BattleResultsRewardSmartElements.InventoryAwardDisplayData>();
			foreach( GearDO gearDO in _domain.BattleResult.GearRewards )
			{
				gear.Add( new BattleResultsRewardSmartElements.InventoryAwardDisplayData()
					{
						IconName = gearDO.Icon,
						Quantity = 1
					} );
			}

			if( gear.Count > 0 )
			{
				BattleResultsRewardSmartElements smart = SmartObjectUtil.PushListItemWithAllocatedElement<BattleResultsRewardSmartElements>( Elements.BattleResultsPopup_rewardsContainer, GetRewardPrefab() );
				smart.name = "1-" + smart.gameObject.name;
				smart.SetData( gear, true, 1f );
				smart.Show();

				_allRewardElements.Add( new BattleResultsPopupElements.RewardAnimationInfo()
					{
						_element = smart, _coolness = BattleResultsPopupElements.RewardCoolness.AWESOME, _currencyType = BattleResultsPopupElements.RewardCurrency.NONE,
						_ordering = BattleResultsPopupElements.RewardAnimationInfoOrdering.Gear, _animateBaseAmount = 0, _animateBonusAmount = 0
					} );
			}
		}

		// Tiles must be sorted and placed before any animation starts.
		SortAndPositionRewardsElements( _allRewardElements );

		// With no overlay the rewards animate now and cycle when done; otherwise the container is
		// hidden until RateMyAppOrSocialInvitePopupDismissed.
		if( !_willShowOverlaidPopup )
		{
			Elements.AnimatedRewardCurrencyElements( _allRewardElements, OnCurrencyRewardElementsFinishedAnimating );
		}
		else
		{
			Elements.BattleResultsPopup_rewardsContainer.enabled = false;
		}

		if( battleMode == BattleMode.PVE || battleMode == BattleMode.PVE_NEXUS )
		{
			//For PVE battles we want to be able to have pve buttons
			Elements.pveButtonsContainer.setEnabled( true );
			Elements.pvpButtonsContainer.setEnabled( false );

			if (battleMode == BattleMode.PVE_NEXUS )
			{
				if (_isVictory)
				{
					// Nexus victory reads next quest when nodes remain, e.g. step 3 of 5, and
					// claim rewards on the last node; a loss reads retry.
					if (_map.SelectedNode.Step < _map.NodeCount)
					{
						Elements.pveContinueButton.label.text = _localizationManager.Localize("BUTTON_BATTLERESULTS_NEXTQUEST");
					}
					else
					{
						Elements.pveContinueButton.label.text = _localizationManager.Localize("BUTTON_BATTLERESULTS_CLAIMREWARDS");
					}
				}
				else
				{
					Elements.pveContinueButton.label.text = _localizationManager.Localize("BUTTON_BATTLERESULTS_RETRYQUEST");
				}
			}
			else {
				// Regular PVE reads next quest on a victory that is the node's first win or
				// reaches exactly WinsToMaster; other victories read repeat when wins exceed
				// mastery (checked on the PVE status's current map) and continue otherwise; a loss
				// reads retry.
				if (_isVictory
					&& (_map.SelectedNode.Wins == 1 || _map.SelectedNode.Wins == _map.SelectedNode.WinsToMaster)
					&& _map.SelectedNode.Step <= _map.NodeCount)
				{
					Elements.pveContinueButton.label.text = _localizationManager.Localize("BUTTON_BATTLERESULTS_NEXTQUEST");
				}
				else
				{
					if (_isVictory)
					{
						if (_domain.PVEStatus.CurrentMap.SelectedNode.Wins > _domain.PVEStatus.CurrentMap.SelectedNode.WinsToMaster)
						{
							Elements.pveContinueButton.label.text = _localizationManager.Localize("BUTTON_BATTLERESULTS_REPEATQUEST");
						}
						else
						{
							Elements.pveContinueButton.label.text = _localizationManager.Localize("BUTTON_BATTLERESULTS_CONTINUEQUEST");
						}
					}
					else
					{
						Elements.pveContinueButton.label.text = _localizationManager.Localize("BUTTON_BATTLERESULTS_RETRYQUEST");
					}
				}
			}
		}
		else
		{
			Elements.pveButtonsContainer.setEnabled( false );
			Elements.pvpButtonsContainer.setEnabled( true );
		}

		// Roster entries follow Leveling.Units order, except that the giant unit is held back and
		// pushed last.
		int rosterCount = _domain.Leveling.Units.Count;
		UnitLevelingDO giantUnit = null;
		int giantUnitIndex = 0;

		for( int i = 0; i < rosterCount; i++ )
		{
			UnitLevelingDO unitLevelingDO = _domain.Leveling.Units[ i ];
			UnitDO unitDO = _domain.Roster.GetUnitByUuid( unitLevelingDO.id );

			if( unitDO.UnitDef.Giant )
			{
				giantUnit = unitLevelingDO;
				giantUnitIndex = i;
				continue;
			}

			// The prefab index is the unit's own roster index, so each entry uses a distinct
			// loaded copy.
			BattleResultsUnitSmartElements smart = SmartObjectUtil.PushListItemWithAllocatedElement<BattleResultsUnitSmartElements>( Elements.BattleResultsPopup_rosterContainer, GetUnitPrefab( i ) );
			unitSmartObjects.Add( smart );
			smart.SetData( unitLevelingDO );
		}

		if( giantUnit != null )
		{
			BattleResultsUnitSmartElements smart = SmartObjectUtil.PushListItemWithAllocatedElement<BattleResultsUnitSmartElements>( Elements.BattleResultsPopup_rosterContainer, GetUnitPrefab( giantUnitIndex ) );
			unitSmartObjects.Add( smart );
			smart.SetData( giantUnit );
		}

		// Each slot is square, so width is count times height; e.g. 5 units with height 100 give
		// width 500.
		Elements.BattleResultsPopup_rosterContainer.setWidth( rosterCount * Elements.BattleResultsPopup_rosterContainer.rect.height );

		Elements.BattleResultsContainer.refreshRect();
	}

	/* Sorts the elements into rows and puts them in the elements in the animation list */
	private void SortAndPositionRewardsElements( List<BattleResultsPopupElements.RewardAnimationInfo> rewardElements )
	{
		// Sort the rewards by ordering type.
		rewardElements.Sort( delegate( BattleResultsPopupElements.RewardAnimationInfo a, BattleResultsPopupElements.RewardAnimationInfo b )
			{
				// Ascending order of each tile's Ordering value sets the tile order used for rows.
				return a.Ordering.CompareTo( b.Ordering );
			}
		);

		int rewardCountPerLine = NUMBER_OF_REWARDS_PER_LINE;

		if( rewardElements.Count > MAXIMUM_FIRST_REWARD_LINE_LENGTH && rewardElements.Count <= MAXIMUM_FIRST_REWARD_LINE_LENGTH )
		{
			rewardCountPerLine = MAXIMUM_FIRST_REWARD_LINE_LENGTH;
		}

		// Set up all of the positioning and size for the individual award elements that go into the "RewardsContainer" gui elements
		int maximumRowCount = ( rewardElements.Count - 1 ) / rewardCountPerLine + 1;	// Figure out how many rows we're going to need
		// A single row uses the taller height; two or more rows share the shorter one.
		float rewardHeight = maximumRowCount == 1 ? REWARD_HEIGHT_FOR_SINGLE_ROW : REWARD_HEIGHT_FOR_MULTIPLE_ROWS;

		for( int i = 0; i < maximumRowCount; i++ )	// Walk by rows
		{
			int checkCount = rewardCountPerLine;
			int checkIndex = i * rewardCountPerLine;
			// The last row can be short, e.g. with 7 tiles the third row starting at index 6 holds
			// only one.
			if( checkIndex + checkCount > rewardElements.Count )
			{
				checkCount = rewardElements.Count - checkIndex;
			}
			for( int j = 0; j < checkCount; j++ )
			{
				int index = checkIndex + j;
				BattleResultsPopupElements.RewardAnimationInfo animationInfo = rewardElements[ index ];

				// Figure out the float value for the location, with the understanding that 0 is right, 1 is left.
				// If we are at the far right of the row, the value should be 0, if we are at middle, 0.5f, far left is 1
				float rewardWidth;
				// One tile sits at 0.5, two at 0.25 and 0.75, and three at (index mod 3)/2, i.e.
				// 0, 0.5 and 1; x is then 1 minus this value.
				if( checkCount == 1 )
				{
					rewardWidth = HALFWAY_THROUGH_REWARD_LIST_VIEW;
				}
				else if( checkCount == 2 )
				{
					rewardWidth = QUARTERWAY_THROUGH_REWARD_LIST_VIEW + HALFWAY_THROUGH_REWARD_LIST_VIEW * j;
				}
				else
				{
					rewardWidth = (float)index % (float)checkCount / ( rewardCountPerLine - 1 );
				}

				// Convert reward width back into horizontal placement
				Vector2 position = new Vector2(
						1.0f - rewardWidth,
						( maximumRowCount == 1 ) ? HALFWAY_THROUGH_REWARD_LIST_VIEW : ( index / rewardCountPerLine ) / ( maximumRowCount - 1.1f )
				);

				// Set reward position
				animationInfo._element.battleResultsLayoutContainer.setPosition( position );

				// Set reward height
				animationInfo._element.battleResultsLayoutContainer.setHeight( rewardHeight );

				// Set reward's intial position
				animationInfo._originalPosition = Vector3.zero;

				// Set relative position to layout container
				animationInfo._element.battleResultsRewardContainer.setPosition( animationInfo._originalPosition );
			}
		}
	}

	// use the UIC Update to check for unit count changes in the roster
	public override void UIC_Update()
	{
		// Runs each update so the roster width follows Leveling.Units if its count changes while
		// the popup is shown.
		int rosterCount = _domain.Leveling.Units.Count;
		if( Elements.BattleResultsPopup_rosterContainer.rect.width != rosterCount * Elements.BattleResultsPopup_rosterContainer.rect.height )
		{
			Elements.BattleResultsPopup_rosterContainer.setWidth( rosterCount * Elements.BattleResultsPopup_rosterContainer.rect.height );
			Elements.BattleResultsContainer.refreshRect();
		}
	}

	//================================================
	public override bool UIC_Hide( UIC_Callback callback )
	{
		// Restores the default Home action that UIC_OnReadyToShow replaced with OnHome.
		GlobalUi.Instance.Top.Home = GlobalUi.Instance.Top.DefaultHomeAction;

		UnlockAchievements();

		// Battle textures are released unless a retry or new battle passed them on through
		// AddMessagesToHash; the flag is then cleared for the next showing.
		if( !_saveBattleTextures )
		{
			ReleaseBattleTextures();
		}
		_saveBattleTextures = false;

		// Tears down the battle and turns the world scene back on; with no battle screen, only a
		// warning is logged.
		if ( _battleTransitionInfo.BattleScreen != null )
		{
			_battleTransitionInfo.BattleScreen.DestroyBattleSystem();
			WorldSceneSystem.Instance.SetWorldElementsActive( true );
			WorldSceneSystem.Instance.SetCurrentSceneActive( true );
		}
		else
		{
			this.LogWarning("BattleResultsPopupView Failed to DestroyBattleSystem");
		}

		if( _resources != null )
		{
			_resources.ReleaseAll();
			_resources = null;
		}

		// Every pooled tile handed out during this showing goes back to the pool before the
		// references are dropped.
		if( _rewardPool != null )
		{
			foreach( GameObject goToReturn in _loadedRewardSmartObjects )
			{
				_rewardPool.CleanElement( goToReturn );
			}
			_loadedRewardSmartObjects.Clear();
			_rewardPool = null;
		}

		// Clears per-showing state so that the next showing creates a new reminder and builds a
		// fresh unit list.
		rateMyAppDialog = null;
		_updatedMissionIds = null;
		unitSmartObjects.Clear();
		Elements.ReleasePendingCurrencyAnimations();

		return base.UIC_Hide( callback );
	}

	public override bool OnBackPressed()
	{
		// The back press is always reported as handled, even when the popup is not visible.
		if( Visible )
		{
			if( _showingAddAllyWindow )
			{
				this.Log("Filtered back button since ally window was still loading");
				return true;
			}
 
			// An open reminder is closed as if its later button were pressed, instead of leaving
			// the screen.
			if( rateMyAppDialog != null && rateMyAppDialog.IsShown())
			{
				rateMyAppDialog.RateReminderButtonLaterClicked();
			}
			// Need these because when coming from the world map, the back navigation is disabled and can only get here with the 
			// android back button
			else if ( _currentMode == BattleMode.PVE )
			{
				HandleMapButtonClicked();
			}
			else if ( _currentMode == BattleMode.PVE_NEXUS )
			{
				HandlePveContinueButtonClicked();
			}
			else
			{
				// PVP modes return to the main screen.
				_stateController.EnterState<MainScreenState>( null, BusyOverlay.BusyOverlayMode.rotatingTips, 0f, "CLICKCATCHER_WAIT" );
			}
		}

		return true;
	}

	//================================================
	public override void SetPassiveInputMode( bool passive )
	{
		// Every button that UIC_OnReadyToShow wires is set here except the PVP continue button.
		Elements.shopButton.passive = passive;
		Elements.AllyButton.passive = passive;
		Elements.retryBattleButton.passive = passive;
		Elements.newBattleButton.passive = passive;
		Elements.heroesButton.passive = passive;
		Elements.pveContinueButton.passive = passive;
		Elements.mapButton.passive = passive;
		if ( Elements.NexusMapButton != null )
		{
			Elements.NexusMapButton.passive = passive;
		}
	}

	//================================================
	private int GetTotalCurrencyRewardCount()
	{
		// Counts distinct currency types across the four reward sources; e.g. gold in currency
		// rewards and gold again in crit rewards count once.
		List<int> baseElementsAwarded = new List<int>();
		foreach( CurrencyRewardDO currencyRewardDO in _domain.BattleResult.Opponent.CurrencyRewards )
		{
			if( !baseElementsAwarded.Contains( currencyRewardDO.CurrencyType ) )
			{
				baseElementsAwarded.Add( currencyRewardDO.CurrencyType );
			}
		}
		foreach( CurrencyRewardDO currencyRewardDO in _domain.BattleResult.Opponent.CritRewards.Values )
		{
			if( !baseElementsAwarded.Contains( currencyRewardDO.CurrencyType ) )
			{
				baseElementsAwarded.Add( currencyRewardDO.CurrencyType );
			}
		}
		foreach( CurrencyRewardDO currencyRewardDO in _domain.BattleResult.Opponent.OpposingFactionRewards.Values )
		{
			if( !baseElementsAwarded.Contains( currencyRewardDO.CurrencyType ) )
			{
				baseElementsAwarded.Add( currencyRewardDO.CurrencyType );
			}
		}
		foreach( CurrencyRewardDO currencyRewardDO in _domain.BattleResult.Opponent.SurvivingUnitRewards )
		{
			if( !baseElementsAwarded.Contains( currencyRewardDO.CurrencyType ) )
			{
				baseElementsAwarded.Add( currencyRewardDO.CurrencyType );
			}
		}
		return baseElementsAwarded.Count;
	}

	//================================================
	private void FitLabelText( iGUILabel label, string fullTxt, int availWidth )
	{
		string fitToSize = fullTxt;
		GUIStyle style = label.style;

		// Text that already fits is used unchanged.
		if( style.CalcSize( new GUIContent( fullTxt ) ).x > availWidth )
		{
			fitToSize += "...";
			const int ELLIPSES_LENGTH = 4;
			// Removes the character just before the "..." until the text fits, e.g. "Victory over
			// Bob..." becomes "Victory over Bo..."; the loop stops once only "..." is left.
			while( fitToSize.Length >= ELLIPSES_LENGTH && style.CalcSize( new GUIContent( fitToSize ) ).x > availWidth )
			{
				fitToSize = fitToSize.Remove( fitToSize.Length - ELLIPSES_LENGTH, 1 );
			}
		}
		label.label.text = fitToSize;
	}

	/// <summary>
	/// Dismissal callback for the reminder and the invite popup: it shows the hidden rewards,
	/// starts their animation and plays the tally sound that was deferred.
	/// </summary>
	public void RateMyAppOrSocialInvitePopupDismissed()
	{
		Elements.BattleResultsPopup_rewardsContainer.enabled = true;
        Elements.AnimatedRewardCurrencyElements(_allRewardElements, OnCurrencyRewardElementsFinishedAnimating);
        PlayTallySoundEffect();
	}

    private void OnCurrencyRewardElementsFinishedAnimating()
    {
        // The rewards keep cycling until UIC_Destroy stops them.
        Elements.CycleRewards(_allRewardElements);
    }

	private void PlayTallySoundEffect()
	{
		// The tally plays only when XP was gained, with separate win and loss sounds.
		if (_baseXpGain + _bonusXpGain > 0)
		{
			if (_isVictory)
			{
				AudioPoolSystem.Instance.PlaySoundEffect(AudioPoolSystem.Instance.UITallyWin);
			}
			else
			{
				AudioPoolSystem.Instance.PlaySoundEffect(AudioPoolSystem.Instance.UITallyLoss);
			}
		}
	}

	/// <summary>
	/// The flag blocks Home and back until either dialog button clears it; the dialog's close
	/// callback ends the input block started by AsyncBlockInput.
	/// </summary>
	private void AllyButtonClicked( iGUIElement caller = null )
	{
		AudioPoolSystem.Instance.PlayUIBigButtonClick();
		_showingAddAllyWindow = true;
		_messageManager.ShowConfirmMessage(_localizationManager.Localize("ALLY_SEND_REQUEST_HEADER"), 
			_localizationManager.Localize( "ALLY_SEND_REQUEST_MESSAGE" ),
			delegate() {
				_showingAddAllyWindow = false;
				AllyRequestConfirmed();
			}, delegate () {
				_showingAddAllyWindow = false; 
		}, "CONFIRM_DIALOG_YES", "CONFIRM_DIALOG_NO", false, false, delegate( IView view, bool result ) { UnblockInput(); });
	}

	public void AllyRequestConfirmed()
	{
		// The button is turned off before the request, so the same request cannot be sent twice.
		Elements.AllyButton.enabled = false;
		// The request targets the current PVP opponent's player id.
		Services.RequestAlly( new ServiceActions() { Completed = () => { }, Succeeded = AllyRequestSuccess, Failed = AllyRequestFailed }, new Protos.AllyChangeRequest{ AllyId = _domain.CurrentPVPOpponent.PlayerId } ); 
	}

	public void AllyRequestSuccess()
	{
		AllyUtil.TriggerRequestAllianceTelemetry("pvp", "0");	// this is the pvp scope, and zero randomly generated. 
		_messageManager.ShowMessage( _localizationManager.Localize( "ALLY_REQUEST_SENT_TITLE_TEXT" ), _localizationManager.Localize( "ALLY_CODE_REQUEST_SENT_MESSAGE_TEXT" ), AllyRequestConfirmationClosed );
	}

	public void AllyRequestFailed( string msg )
	{
	}

	public void AllyRequestConfirmationClosed()
	{
	}

	public void HandleShopButtonClicked( iGUIElement caller = null )
	{
		AudioPoolSystem.Instance.PlayUIBigButtonClick();
		// The store opens only after the Nexus-expiry check; during the FTUE script it opens on
		// the units tab.
		IsExpiredNexusEventNotified( () =>
		{
			Hashtable transitionInfo = new Hashtable();
			transitionInfo.Add( "initMainScreenPopup", "StoreTabsPopupView" );

			if( _ftueManager.IsFtueScriptInPlay() )
			{
				transitionInfo.Add( "OpenTabKey", "UNITS" );
			}
			_stateController.EnterState<MainScreenState>( transitionInfo, BusyOverlay.BusyOverlayMode.rotatingTips, 0f, "CLICKCATCHER_WAIT" );
		} );
	}

	private void HandleHeroesButtonClicked( iGUIElement caller = null )
	{
		AudioPoolSystem.Instance.PlayUIBigButtonClick();
		// Goes to formation editing, again only after the Nexus-expiry check.
		IsExpiredNexusEventNotified( () => 
		{
			_stateController.EnterState<EditFormationScreenState>( null, BusyOverlay.BusyOverlayMode.rotatingTips, 0f, "CLICKCATCHER_WAIT" );
		} );
	}

	public void HandlePveContinueButtonClicked( iGUIElement caller = null )
	{
		AudioPoolSystem.Instance.PlayUIButtonClick();
		Elements.pveContinueButton.passive = true; // To prevent Continue from being pressed twice
		// SelectedStep is 1-based: node step 3 is read from index 2 below.
		int currentSelectedStep = _battleTransitionInfo.Map.SelectedStep;
        if ( _currentMode == BattleMode.PVE )
        {
			// A PVE victory that is the node's first win or reaches exactly WinsToMaster goes to
			// the battle map; at or past the last node the selected step wraps back to 1.
			if (_isVictory
				&& (_domain.PVEStatus.CurrentMap.SelectedNode.Wins == 1 || _domain.PVEStatus.CurrentMap.SelectedNode.Wins == _domain.PVEStatus.CurrentMap.SelectedNode.WinsToMaster))
			{
				Hashtable transitionInfo = GetTransitionInfoForMapScreen();
				
				if ( _domain.PVEStatus.CurrentMap.SelectedStep >= _domain.PVEStatus.CurrentMap.NodeCount )
				{
					_domain.PVEStatus.CurrentMap.SelectedStep = 1;
				}
				_stateController.EnterState<BattleMapScreenState>( transitionInfo, BusyOverlay.BusyOverlayMode.rotatingTips, 0f, "CLICKCATCHER_WAIT" );
			}
			else
			{
				// The progress bar animates only on a victory where the node is not already past
				// mastery; e.g. Wins 3 with WinsToMaster 3 animates, and Wins 4 does not.
				bool shouldAnimateProgressBar = _isVictory && ! (_domain.PVEStatus.CurrentMap.GetNodeAtIndex( currentSelectedStep - 1 ).Wins > _domain.PVEStatus.CurrentMap.GetNodeAtIndex( currentSelectedStep - 1 ).WinsToMaster);

				Hashtable transitionInfo = new Hashtable();
				transitionInfo.Add( "shouldAnimateProgressBar", shouldAnimateProgressBar );
				transitionInfo.Add( "battleMode", _currentMode );
				_stateController.EnterState<BattleMatchmakingScreenState>( transitionInfo, BusyOverlay.BusyOverlayMode.rotatingTips, 0f, "CLICKCATCHER_WAIT" );
			}

        }
        else if ( _currentMode == BattleMode.PVE_NEXUS )
		{
			// Nexus mode proceeds when the final node was won or when no expiry popup was shown;
			// if a popup was shown, this method does nothing more.
			if ( ( ( _map.SelectedStep == _map.NodeCount && _isVictory )	// This is the final node that is victorious
				  || ! _nexusTimeoutHelper.ShowExpiredPopupIfNecessary(((NexusMapDO) _map).NexusEvent, _nexusTimeoutHelper.DefaultContinueCallback() ) ) )
			{
				Hashtable transitionInfo = new Hashtable();
				// A victory returns to the Nexus screen with this map and marks the final node as
				// completed; a defeat goes back to matchmaking with the mode and map.
				if( _isVictory )						// From node-to-node in the nexus map
				{
					transitionInfo.Add( NexusScreenView.SELECTED_NEXUS_MAP, _battleTransitionInfo.Map );
					if (_map.SelectedNode.Step == _map.NodeCount)
					{
						transitionInfo.Add(NexusScreenView.FINAL_NODE_COMPLETED, true);
					}
					_stateController.EnterState<NexusScreenState>( transitionInfo, BusyOverlay.BusyOverlayMode.rotatingTips, 0f, "CLICKCATCHER_WAIT" );
				}
				else											// From a defeat state
				{
					transitionInfo.Add( "battleMode", _currentMode );
					transitionInfo.Add( "map", _battleTransitionInfo.Map );
					_stateController.EnterState<BattleMatchmakingScreenState>( transitionInfo, BusyOverlay.BusyOverlayMode.rotatingTips, 0f, "CLICKCATCHER_WAIT" );
				}
			}
		}
	}

	//Returns true if the current Nexus event is expired and the popup is informed
	private bool IsExpiredNexusEventNotified( System.Action continueCallback )
	{
		// Only Nexus battles other than a won final node are checked; when the helper shows a
		// popup, the callback is handed to it instead of run here.
		bool isNotified = _currentMode == BattleMode.PVE_NEXUS
			&& (_map.SelectedStep != _map.NodeCount || ! _isVictory)
				&& _nexusTimeoutHelper.ShowExpiredPopupIfNecessary( ((NexusMapDO) _map).NexusEvent, continueCallback  );

		// When no popup was shown, the action runs at once, so callers can pass their navigation
		// directly.
		if ( !isNotified && continueCallback != null ) {
			continueCallback();
		}
		return isNotified;
	}

	private Hashtable GetTransitionInfoForMapScreen()
	{
		Hashtable transitionInfo = new Hashtable();

		// Depending on if this was experience mode or a regular won fight, we want to progress
		// to the correct quest node
		if (_isVictory)
		{
			// A first win or exactly reaching mastery moves on: to the next node, e.g. step 4 of 5
			// goes to 5; on the last node, to the next map at step 1; otherwise the current node
			// is kept.
			if (_domain.PVEStatus.CurrentMap.SelectedNode.Wins == 1 || _domain.PVEStatus.CurrentMap.SelectedNode.Wins == _domain.PVEStatus.CurrentMap.SelectedNode.WinsToMaster)
			{
				if (_domain.PVEStatus.CurrentMap.SelectedStep < _domain.PVEStatus.CurrentMap.NodeCount)
				{
					transitionInfo.Add(BattleMapScreenView.START_AT_MAP_ID_INFO_KEY, _domain.PVEStatus.CurrentMap.Id);
					transitionInfo.Add(BattleMapScreenView.START_AT_NODE_STEP_INFO_KEY, _domain.PVEStatus.CurrentMap.SelectedStep + 1);
				}
				else
				{
					if (_domain.PVEStatus.CurrentMapStep < _domain.PVEStatus.MapStatuses.Count)
					{
						// CurrentMapStep is used directly as the index, so with CurrentMapStep 2
						// the entry at index 2 is chosen.
						MapStatusDO nextMap = _domain.PVEStatus.MapStatuses[_domain.PVEStatus.CurrentMapStep];
						transitionInfo.Add(BattleMapScreenView.START_AT_MAP_ID_INFO_KEY, nextMap.Id);
						transitionInfo.Add(BattleMapScreenView.START_AT_NODE_STEP_INFO_KEY, 1);
					}
					else
					{
						transitionInfo.Add(BattleMapScreenView.START_AT_MAP_ID_INFO_KEY, _domain.PVEStatus.CurrentMap.Id);
						transitionInfo.Add(BattleMapScreenView.START_AT_NODE_STEP_INFO_KEY, _domain.PVEStatus.CurrentMap.SelectedStep);
					}
					
				}
			}
			else
			{
				transitionInfo.Add(BattleMapScreenView.START_AT_MAP_ID_INFO_KEY, _domain.PVEStatus.CurrentMap.Id);
				transitionInfo.Add(BattleMapScreenView.START_AT_NODE_STEP_INFO_KEY, _domain.PVEStatus.CurrentMap.SelectedStep);
			}
		}
		else
		{
			transitionInfo.Add( BattleMapScreenView.START_AT_MAP_ID_INFO_KEY, _domain.PVEStatus.CurrentMap.Id );
			transitionInfo.Add( BattleMapScreenView.START_AT_NODE_STEP_INFO_KEY, _domain.PVEStatus.CurrentMap.SelectedStep );
		}

		return transitionInfo;
	}

	/// <summary>
	/// Opens the main screen with the PVE hub popup, after the Nexus-expiry check.
	/// </summary>
	private void HandleMapButtonClicked( iGUIElement caller = null )
	{
		AudioPoolSystem.Instance.PlayUIBigButtonClick();
		IsExpiredNexusEventNotified( () =>
		{
			Hashtable transitionInfo = new Hashtable();
			transitionInfo.Add( "initMainScreenPopup", "SHOW_PVE_HUB_KEY" );
			_stateController.EnterState<MainScreenState>( transitionInfo, BusyOverlay.BusyOverlayMode.rotatingTips, 0f, "CLICKCATCHER_WAIT" );
		} );
	}

	/// <summary>
	/// Goes straight to the battle map at the node chosen by GetTransitionInfoForMapScreen, with no
	/// expiry check.
	/// </summary>
	private void HandlePVEMapButtonClicked( iGUIElement caller = null )
	{
		AudioPoolSystem.Instance.PlayUIBigButtonClick();

		Hashtable transitionInfo = GetTransitionInfoForMapScreen();

		_stateController.EnterState<BattleMapScreenState>( transitionInfo, BusyOverlay.BusyOverlayMode.rotatingTips, 0f, "CLICKCATCHER_WAIT" );
	}

	private void HandleRetryBattleButtonClicked( iGUIElement caller = null )
	{
		AudioPoolSystem.Instance.PlayUIButtonClick();

		// Without a battle mode there is nothing to retry, so the click only logs.
		if( _currentMode == BattleMode.NONE )
		{
			this.LogError( "Battle results missing battle mode in transition data." );
			return;
		}

		Hashtable transitionInfo = new Hashtable();
		transitionInfo.Add( "battleMode", _currentMode );

		if( _currentMode == BattleMode.PVP || _currentMode == BattleMode.PVP_EVENT )
		{
			transitionInfo.Add( "opponentId", _domain.CurrentPVPOpponent.PlayerId );
			// Pre-increment stores and passes the new count, e.g. 0 becomes 1, which the next
			// results popup checks against RETRY_DUEL_LIMIT.
			transitionInfo.Add( "retryCount", ++_battleTransitionInfo.RetryCount );
			transitionInfo.Add( "current-game-event", _battleTransitionInfo.PvpEvent );
		}

		// Passing the textures on also marks them so UIC_Hide does not release them.
		AddMessagesToHash( ref transitionInfo );

		_stateController.EnterState<BattleMatchmakingScreenState>( transitionInfo, BusyOverlay.BusyOverlayMode.rotatingTips, 0f, "CLICKCATCHER_WAIT" );
	}

	private void HandleNewBattleButtonClicked( iGUIElement caller = null )
	{
		AudioPoolSystem.Instance.PlayUIButtonClick();
		// Unlike retry, no opponent or retry count is passed, so matchmaking can start a new
		// battle.
		Hashtable transitionInfo = new Hashtable();
		transitionInfo.Add( "current-game-event", _battleTransitionInfo.PvpEvent );
		transitionInfo.Add( "battleMode", _currentMode );
		AddMessagesToHash( ref transitionInfo );

		_stateController.EnterState<BattleMatchmakingScreenState>( transitionInfo, BusyOverlay.BusyOverlayMode.rotatingTips, 0f, "CLICKCATCHER_WAIT" );
	}

	private void HandleReturnToEventClicked( iGUIElement caller = null )
	{
		// Returns to the King of the Hill leaderboard for the current event.
		Hashtable transitionInfo = new Hashtable();
		transitionInfo.Add("current-game-event", _battleTransitionInfo.PvpEvent);
		transitionInfo.Add("initMainScreenPopup", "KoTHLeaderboardView");

		_stateController.EnterState<MainScreenState>(transitionInfo, BusyOverlay.BusyOverlayMode.rotatingTips, 0f, "CLICKCATCHER_WAIT");
	}

	private GameObject GetRewardPrefab()
	{
		// Each pooled tile is recorded for return in UIC_Hide, hidden until its SetData and Show,
		// and activated.
		GameObject go = _rewardPool.GetElement();
		_loadedRewardSmartObjects.Add( go );
		BattleResultsRewardSmartElements smartE = go.GetComponent<BattleResultsRewardSmartElements>();
		if( smartE != null )
		{
			smartE.Hide();
		}
		else
		{
			this.LogWarning( "Not able to find an instance of BattleResultsRewardSmartElements on " + go.name );
		}
		go.SetActive( true );
		return go;
	}

	private GameObject GetUnitPrefab( int index )
	{
		// Takes the index-th loaded copy; this relies on UIC_Show having requested one copy per
		// leveled unit.
		GameObject go = _resources.Get( BATTLE_RESULTS_UNIT_SMART ) [ index ].Get() as GameObject;
		go.SetActive( true );
		return go;
	}

	private void AddMessagesToHash( ref Hashtable transitionInfo )
	{
		_saveBattleTextures = true;
		// Reads the battle message textures from this view's transition info and forwards them
		// under the same key.
		ResourceCollection battleMessageTextures = (ResourceCollection)GetTransitionInfoItem( "BattleMessageTextures" );
		transitionInfo.Add( "BattleMessageTextures", battleMessageTextures );
	}

	private void ReleaseBattleTextures()
	{
		// Releases the battle message textures when present; UIC_Hide calls this only when they
		// were not forwarded.
		ResourceCollection battleMessageTextures = (ResourceCollection)GetTransitionInfoItem( "BattleMessageTextures" );
		if( battleMessageTextures != null )
		{
			battleMessageTextures.ReleaseAll();
			battleMessageTextures = null;
		}
	}

	private void UnlockAchievements()
	{
		// An empty or null list is skipped; nulling afterwards makes the unlock happen once per
		// showing.
		if( _updatedMissionIds != null && _updatedMissionIds.Count > 0 )
		{
			_missionsHelper.UnlockAchievementsForMissionIds( _updatedMissionIds );
			_updatedMissionIds = null;
		}
	}

	public override MonoBehaviour GetElementForFtue( FtueHighlightedElements elementType )
	{
		// Maps FTUE highlight types to buttons; any other type returns null.
		if( elementType == FtueHighlightedElements.BattleResultsPopup_NextQuestButton )
		{
			return Elements.pveContinueButton;
		}
		else if ( elementType == FtueHighlightedElements.BattleResultsPopup_StoreButton )
		{
			return Elements.shopButton;
		}
		return null;
	}

	public override bool TriggerButtonEvent( FtueHighlightedElements elementType )
	{
		// Presses the matching button's handler; true is returned for every type, matched or not.
		if( elementType == FtueHighlightedElements.BattleResultsPopup_NextQuestButton )
		{
			HandlePveContinueButtonClicked();
		}
		else if ( elementType == FtueHighlightedElements.BattleResultsPopup_StoreButton )
		{
			HandleShopButtonClicked();
		}
		return true;
	}
}
