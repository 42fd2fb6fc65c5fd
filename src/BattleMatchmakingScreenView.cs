/*
 * Drives the screen where the player's squad faces an opponent before a fight: it loads UI and
 * unit resources, gets an opponent from a service or from replay data, places both squads on the
 * combat grid, and on Fight sends the battle request and hands everything to a BattleSystem before
 * entering BattleScreenState. The screen hooks run in order: UIC_Initialize, UIC_LoadState (reads
 * the battle mode), UIC_LoadUIResources, UIC_Show, then UIC_OnFadeInComplete, which starts the
 * opponent lookup. Loading the three overlay prefabs triggers LoadEnvironment, then
 * InitializeSquad and the player units. Each loaded unit adds a handle to a side's list, and once
 * both lists reach InitializedPlayerCount and InitializedOpponentCount, HandleUnitRefreshComplete
 * sets ReadyToFight. UIC_Hide releases whatever the battle system has not taken over, guided by
 * _needCleanupOnExit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Protos;
using UnityEngine;
using iGUI;

/// <summary>
/// View that contains the iGUI elements for the battle matchmaking screen.
/// </summary>
public class BattleMatchmakingScreenView : ScreenView, IItemEquipPopupParentController
{
	/// <summary>
	/// Error markers that the failure handlers find with string.Contains, so each only has to
	/// appear somewhere in the server's error text. INVALID_EVENT_ERROR and EVENT_EXPIRED_ERROR are
	/// checked in FindOpponentFailed, and the two NODUPE markers in the event fight request.
	/// </summary>
	public const string INVALID_EVENT_ERROR = "Invalid event id";
	public const string EVENT_EXPIRED_ERROR = "EVENTNOTFOUND";
	public const string NO_DUPE_ERROR = "NODUPE";
	public const string NO_DUPE_DEFENSE_ERROR = "NODEFENSEDUPE";
	/// <summary>
	/// Keys read from the transition info Hashtable: the battle mode selects every mode branch, the
	/// map is expected for the Nexus mode, the opponent id goes into the matchmaking request and is
	/// removed on reset, and the retry count passes to the battle screen as 0 when absent.
	/// </summary>
	public const string MAP_KEY = "map";
	public const string BATTLE_MODE_INFO_KEY = "battleMode";
	public const string OpponentIDInfoKey = "opponentId";
	public const string ShouldAnimateProgressBarInfoKey = "shouldAnimateProgressBar";
	public const string RETRY_COUNT_KEY = "retryCount";
	
	/// <summary>
	/// The orange icon is shown as the fight cost for PVE and Nexus nodes, the magenta one for PVP
	/// and PVP events.
	/// </summary>
	private const string POTION_ORANGE = "tex.Ico_PotionOrange";
	private const string POTION_MAGENTA = "tex.Ico_PotionMagenta";
	/// <summary>
	/// A number is appended before playing. A squad with a giant gets suffix 1 or 2, otherwise 4 or
	/// 5, because the integer Random.Range excludes its upper bound.
	/// </summary>
	private const string BOSS_CAMERAFLY_ANIMATION = "Boss_Flyby_Camera_Animation_0";
	private const string UNIT_OVERLAY_SMART = "UnitOverlaySmart";
	private const string BATTLE_CONTAINER_NAME = "prefab.BattleContainer";
	private const string LEVELUP_LOCATION_NAME = "LevelUplLocation";
	private const string MORE_INFO_LOC_STRING = "MORE_INFO";
	private const string LESS_INFO_LOC_STRING = "LESS_INFO";
	private const string TOOLTIP_MORE_INFO_LOC_STRING = "HOVER_MORE_HERO_INFO_1";
	private const string TOOLTIP_LESS_INFO_LOC_STRING = "HOVER_RETURN_TO_NORMAL_VIEW_1";
	private const int SERVER_RETRY_LIMIT = 3;
	/// <summary>
	/// Local preference that remembers whether the info overlay (tactical view) was last open.
	/// SetInfoState writes it on every call.
	/// </summary>
	private const string PLAYER_PREFERENCE_TACTICAL_VIEW_KEY = "StartInTacticalView";
	[Inject]
	private DoBattleHelper _doBattleHelper;
	[Inject]
	private DoBattleService _doBattleService;
	[Inject]
	private GetRunesService _getRunesService;
	[Inject]
	private DoPVPEventService _doPVPEventService;
	[Inject]
	private DoPVEService _doPVEService;
	[Inject]
	private FindPlayerService _findPlayerService;
	[Inject]
	private CheckBattleStatsService _checkBattleStatsService;
	[Inject]
	private GetSquadForNodeService _getSquadForNodeService;
	[Inject]
	private ConsumeScreenHelper _consumeScreenHelper;
	[Inject]
	private GlobalUi _globalUi;
	[Inject]
	private CameraTransitionManager _cameraTransitionManager;
	[Inject]
	private WorldSceneSystem _worldSceneSystem;
	[Inject]
	private LevelUpMessageManager _levelUpMessageManager;
	[Inject]
	private LocalPrefs _localPrefs;
	[Inject]
	private PrototypeSynergyService _synergyProxy;
	[Inject]
	private AudioPoolSystem _audioSystem;
	[Inject]
	private NexusTimeoutHelper _nexusTimeoutHelper;
	[Inject]
	private GuildHelper _guildHelper;
	/// <summary>
	/// Mirrors whether the info overlay is open. SetInfoState sets it, and OnSquadButtonClicked
	/// reads it to close the overlay before switching squads.
	/// </summary>
	private bool _currentlyShowingInfoOverlay = false;
	
	private BattleMode _currentBattleMode;
	
	/// <summary>
	/// -1 means the side's unit count is not known yet. Player units are counted in
	/// InstantiatePlayerSquad. Opponent units are counted in FindOpponentSucceeded as the cells
	/// plus one for a giant. A handle-list count can never equal -1, so the completion check in
	/// OnUnitResourceLoaded cannot pass early.
	/// </summary>
	private int InitializedPlayerCount = -1;
	private int InitializedOpponentCount = -1;
	
	/// <summary>
	/// ReadyToFight becomes true only after both squads finish loading, and HandleRefresh clears
	/// it. FightStarted is set while a fight request is in flight and keeps SetPassiveInputMode
	/// from re-enabling buttons.
	/// </summary>
	private bool ReadyToFight = false;
	private bool FightStarted = false;
	
	private CombatGridComponent CombatGrid = null;
	
	/// <summary>
	/// One handle per loaded unit prefab on each side. Their counts drive the completion check.
	/// OnUnitResourceLoaded tells the sides apart by comparing the list passed in against
	/// OpponentUnitHandleList by reference.
	/// </summary>
	private List<ResourceHandle> PlayerUnitHandleList = new List<ResourceHandle>();
	private List<ResourceHandle> OpponentUnitHandleList = new List<ResourceHandle>();
	/// <summary>
	/// Five handles of the same rune VFX prefab, which PlayRuneActivationFX takes in order, one per
	/// occupied player cell and one for a giant.
	/// </summary>
	private List<ResourceHandle> _runeActivationVFX = new List<ResourceHandle>();
	
	private const string CIRCULAR_HEALTH_BAR_ALPHA = "prefab.CircularHealthBarAlpha";
	
	/// <summary>
	/// Health bar handles keyed by unit UUID. BattleDataReady merges both sides into one dictionary
	/// with Add, which throws if a UUID appears on both sides.
	/// </summary>
	private Dictionary<string, ResourceHandle> _playerHealthBars = new Dictionary<string, ResourceHandle>(5);
	private Dictionary<string, ResourceHandle> _opponentHealthBars = new Dictionary<string, ResourceHandle>(5);
	
	/// <summary>
	/// Controllers gathered by BuildUACList after both squads load. UIC_Update re-orients their
	/// bases every frame, and CleanUp(false) shows their meshes again.
	/// </summary>
	List<UnitActionsController> UacList = new List<UnitActionsController>();
	/// <summary>
	/// Overlay elements taken from _playerInfoSmartObjectPool, one per placed unit.
	/// CleanSmartObjects returns them to the pool.
	/// </summary>
	private List<UnitOverlaySmartElements> _playerSmartObjectReference = new List<UnitOverlaySmartElements>();
	private List<UnitOverlaySmartElements> _opponentSmartObjectReference = new List<UnitOverlaySmartElements>();
	/// <summary>
	/// Handle for the loaded battle scene. It is passed to the battle system on Fight, and
	/// CleanUp(false) releases it.
	/// </summary>
	private ResourceHandle _battleEnvironmentHandle = null;
	SmartObjectPool _playerInfoSmartObjectPool = null;
	
	List<ResourceHandle> _textureHandles = new List<ResourceHandle>();
	
	/// <summary>
	/// Non-null only while a boss fly-by camera animation is pending. UIC_Update polls it and
	/// switches the camera back when it stops.
	/// </summary>
	UnityEngine.Animation cameraAnimation = null;
	
	private PVPMatchmakingScreenElements Elements
	{
		get { return (PVPMatchmakingScreenElements)this._elements; }
	}
	
	/// <summary>
	/// Counts unit bases that finished loading, in replay mode only. UIC_Hide resets it.
	/// </summary>
	private int _numberOfBasesRequested = 0;
	
	/// <summary>
	/// Set in UIC_Hide so that late resource callbacks release what they loaded instead of placing
	/// it on a screen that is going away. UIC_Initialize resets it.
	/// </summary>
	private bool _exitCalled = false;
	/// <summary>
	/// Cleared once the unit and environment handles belong to the battle system, so UIC_Hide skips
	/// CleanUp(false) and leaves them alone. UIC_Hide sets it back to true afterwards for the next
	/// visit.
	/// </summary>
	private bool _needCleanupOnExit = true;
	
	/// <summary>
	/// These flags record which of the player squad refresh and the opponent lookup happened first.
	/// Each path can then refresh the other side's overlay data.
	/// </summary>
	private bool _isPlayerSquadUpdated = false;
	private bool _findOpponentSucceeded = false;
	
	/// <summary>
	/// Created in UIC_Initialize and set to null in UIC_Hide. HandleMissionsUpdated stores mission
	/// ids on it only while it exists.
	/// </summary>
	private BattleSystem _battleSystem = null;
	
	// may not be initialized for all battle modes
	private GameEventDO _currentGameEvent = null;
	/// <summary>
	/// For PVE the map comes from the domain status, and for Nexus from the transition info. Other
	/// modes leave it null.
	/// </summary>
	private IQuestMapDO _questMap = null;
	
	/// <summary>
	/// Non-null while the rune equip popup is open. It routes rune detail clicks to the popup and
	/// makes home or slot purchase check for unapplied rune changes first.
	/// </summary>
	private ItemEquipPopupView _itemEquipPopup = null;
	
	// Common textures.
	private ResourceCollection _battleTextureCollection = null;
	
	// Victory/defeat resources
	private static readonly string[] VICTORY_DEFEAT_RESOURCES =
	{
		"vfx.fx_victoryscreen_pre",
		"vfx.fx_defeatscreen_pre",
	};
	/// <summary>
	/// Both collections are loaded before the fight and handed to the battle state in
	/// BattleSystemDataLoaded.
	/// </summary>
	private ResourceCollection _victoryDefeatResources = null;
	
	private UnitDetailsSmartElements _unitDetails = null;
	private ResourceHandle _UnitDetailsResourceHandle = null;
	
	private RuneDetailsSmartElements _runeDetails = null;
	private ResourceHandle _runeDetailsResourceHandle = null;
	
	// For profiling the load time of common VFX.
	private float _commonVFXPrecacheTime = 0;

	/// <summary>
	/// Each Wait registers a step keyed by a method, and the same method is later passed to Called
	/// when that step completes. UI resources wait for icons, victory/defeat prefabs, runes and
	/// rune VFX. Smart objects wait for the three overlay prefabs before LoadEnvironment. Show
	/// waits for the common VFX precache.
	/// </summary>
	private Waiter _loadUIResourcesWaiter = new Waiter();
	private Waiter _loadSmartObjectsWaiter = new Waiter();
	private Waiter _showWaiter = new Waiter();

	public BattleMatchmakingScreenView() : base()
	{
	}

	/// <summary>
	/// True only for a KING_OF_THE_HILL event. It swaps the banner rewards for the no-banner
	/// rewards, shows leaderboard rank in the top bar and prefixes names with leaderboard
	/// positions. It is false when no event is set.
	/// </summary>
	private bool CurrentPvPEventHidesBanners
	{
		get
		{
			if (_currentGameEvent == null)
			{
				return false;
			}

			return _currentGameEvent.GameEventType.Equals(GameEventDO.GameType.KING_OF_THE_HILL);
		}
	}
	
	/// <summary>
	/// Finalizer that releases the two shared resource collections if they are still held when the
	/// view is collected.
	/// </summary>
	~BattleMatchmakingScreenView()
	{
		if (this._battleTextureCollection != null)
		{
			this._battleTextureCollection.ReleaseAll();
			this._battleTextureCollection = null;
		}
		
		if (this._victoryDefeatResources != null)
		{
			this._victoryDefeatResources.ReleaseAll();
			this._victoryDefeatResources = null;
		}
	}

	public void ClearFightStarted()
	{
		FightStarted = false;
	}

	/// <summary>
	/// While a fight request is in flight, every button is forced passive whatever the caller
	/// asked. In a PVP event whose first opponent has zero remaining nexts, the refresh button is
	/// left as FindOpponentSucceeded set it, so it stays disabled.
	/// </summary>
	public override void SetPassiveInputMode(bool passive)
	{
		if (FightStarted == true)
		{
			passive = true;
		}

		this.Elements.SquadCollectionView.Passive = passive;
		this.Elements.infoButton.passive = passive;
		this.Elements.retreatButton.passive = passive;
		if ((this._currentBattleMode != BattleMode.PVP_EVENT) || (this._domain.Matchmaking.Opponents.Count < 1) || (this._domain.Matchmaking.Opponents[0].RemainingNexts != 0))
		{
			this.Elements.refreshButton.passive = passive;
		}
		this.Elements.fightButton.passive = passive;
		this.Elements.fightZeroButton.passive = passive;
	}
	
	/// <summary>
	/// Selects the main squad if the current one is empty, resets the fight and exit flags, and
	/// subscribes to mission updates; UIC_Hide unsubscribes. A fresh BattleSystem is created for
	/// each visit.
	/// </summary>
	public override bool UIC_Initialize(UIC_Callback callback)
	{
		if (_domain.Squads.CurrentSquad.IsEmpty)
			_domain.Squads.SelectMainSquad();
		
		this.FightStarted = false;
		this.ReadyToFight = false;
		this._exitCalled = false;
		
		this.SetPrefab("BattleMatchmakingScreenV");
		
		_domain.MissionStatus.MissionStatusUpdatedEvent += HandleMissionsUpdated;
		
		this._battleSystem = new BattleSystem();
		
		return base.UIC_Initialize(callback);
	}
	
	/// <summary>
	/// load state
	/// </summary>
	public override bool UIC_LoadState(UIC_Callback callback)
	{
		// Without a mode item the mode is NONE, and UIC_OnFadeInComplete then sends the player
		// back to the main screen.
		this._currentBattleMode = this.HasTransitionInfoItem(BATTLE_MODE_INFO_KEY) ? (BattleMode)this.TransitionInfo[BATTLE_MODE_INFO_KEY] : BattleMode.NONE;

		if (_currentBattleMode == BattleMode.PVE_NEXUS)
		{
			this._questMap = GetTransitionInfoItem(MAP_KEY) as IQuestMapDO;
			if (_questMap == null)
			{
				this._logger.LogError(this, "Selected Nexus mode but didn't provide a Nexus map in the transition info");
			}
		}
		else if (_currentBattleMode == BattleMode.PVE)
		{
			this._questMap = _domain.PVEStatus.CurrentMap;
		}
		
		return base.UIC_LoadState(callback);
	}
	
	/// <summary>
	/// UIP load ui resources
	/// </summary>
	public override bool UIC_LoadUIResources(UIC_Callback callback = null)
	{
		//Moved from UIC_Initialize because it requires UIP_States
		if (base.UIC_LoadUIResources() == false)
		{
			return false;
		}
		
		// Units cannot be placed until the overlay pool exists, because OnUnitResourceLoaded takes
		// overlay elements from it. The environment load, which leads to unit placement, therefore
		// starts only after all three overlay prefabs report in.
		this._loadSmartObjectsWaiter
			.Wait(LoadUnitOverlayPool)
			.Wait(LoadUnitDetails)
			.Wait(LoadRuneDetails)
			.OnFinished(LoadEnvironment);

		// GetRunesSucceeded is reported only after the environment loads and the rune service
		// succeeds in InitializeSquad. The screen's load callback therefore also waits on the
		// whole environment chain.
		this._loadUIResourcesWaiter
			.Wait(LoadIcons)
			.Wait(PrepareVictoryDefeatPrefabs)
			.Wait(GetRunesSucceeded)
			.Wait(RuneActivationVfxReady)
			.OnFinished(() => callback(this, true));
		
		// The waiters are configured before any load starts, so a load that completes immediately
		// still finds its step registered.
		LoadUnitOverlayPool();
		LoadUnitDetails();
		LoadRuneDetails();
		LoadRuneActivationVFX();
		PrepareVictoryDefeatPrefabs();
		LoadIcons();
		
		this.Elements.RefreshButtonLabel.label.text = _localizationManager.Localize("BUTTON_MATCHMAKING_NEXT");	
		this.Elements.RetreatButtonLabel.label.text = _localizationManager.Localize("BUTTON_MATCHMAKING_RETREAT");
		
		this.Elements.FightLabel.label.text = _localizationManager.Localize("BUTTON_MATCHMAKING_FIGHT");
		this.Elements.FightZeroLabel.label.text = _localizationManager.Localize("BUTTON_MATCHMAKING_FIGHT");
		
		this.Elements.DefeatLabel.label.text = _localizationManager.Localize("MATCHMAKING_DEFEAT");
		
		this.Elements.CloseUnitDetails();
		
		Elements.infoButton.label.tooltip = _localizationManager.Localize(TOOLTIP_MORE_INFO_LOC_STRING);
		Elements.MatchmakingInfoButton.label.tooltip = _localizationManager.Localize(TOOLTIP_MORE_INFO_LOC_STRING);
		
		return true;
	}

	private void LoadUnitDetails()
	{
		// Loads the unit details card, sets it to read-only slots and reports LoadUnitDetails to
		// the smart-object waiter.
		this._resourceCache.GetResource("ui.UnitDetailsSmart",
			(ResourceHandle handle, List<object> payload) =>
			{
				this._UnitDetailsResourceHandle = handle;
				this._unitDetails = this.Elements.SetupUnitDetails((GameObject)handle.Get(),
				                                                   new iGUIEventCallback(OnCloseUnitDetails));
				
				this._unitDetails.Initialize(() => {});
				this._unitDetails.ReadOnlySlots = true;
				
				Root.refreshRect();
				this._loadSmartObjectsWaiter.Called(LoadUnitDetails);
			}
		);
	}
	
	/// <summary>
	/// isPVEOpponent is passed through to the card. OnUnitResourceLoaded sets it only for opponent
	/// units in PVE and Nexus.
	/// </summary>
	private void ShowUnitDetails(UnitDO unit, bool isPVEOpponent)
	{
		this._audioSystem.PlayUnitDetailsSound();
		this._unitDetails.ShowSpecificUnit(unit, isPVEOpponent);
		this.Elements.ShowUnitDetails();
	}
	
	private void OnCloseUnitDetails(iGUIElement element = null)
	{
		this.Elements.CloseUnitDetails();
	}

	/// <summary>
	/// Tooltips are suppressed while the unit details card is open or a tutorial script is
	/// controlling input.
	/// </summary>
	public override bool IsTooltipShouldBeShown()
	{
		if (Elements.UnitDetailsEnabled())
		{
			return false;
		}
		
		if (FTUEManager.Instance.IsFtueOverridingInput())
		{
			return false;
		}
		
		return base.IsTooltipShouldBeShown();
	}

	private void LoadRuneDetails()
	{
		this._resourceCache.GetResource("ui.RuneDetailsSmart",
			(handle, payload) =>
			{
				this._runeDetailsResourceHandle = handle;
				this._runeDetails = this.Elements.SetupRuneDetails((GameObject)handle.Get(), OnCloseRuneDetails);
				this._runeDetails.Initialize(() => {});
				
				Root.refreshRect();
				this._loadSmartObjectsWaiter.Called(LoadRuneDetails);
			}
		);

	}
	
	/// <summary>
	/// With the equip popup open, the rune card is shown inside the popup. Otherwise the rune's
	/// definition is looked up by DefinitionId and shown on this screen's own card.
	/// </summary>
	private void ShowRuneDetails(RuneDO rune)
	{
		if (_itemEquipPopup != null)
		{
			// edit mode
			_itemEquipPopup.Controller.ShowRuneDetailsCard(rune);
		}
		else
		{
			// view mode
			ShowRuneDetails(_domain.RuneDefinitions.RuneDefinitions[rune.DefinitionId], rune);
		}
	}

	/// <summary>
	/// Fight and refresh are disabled while the card is up, and OnCloseRuneDetails enables them
	/// again.
	/// </summary>
	private void ShowRuneDetails(RuneDefinitionDO runeDef, RuneDO rune)
	{
		_audioSystem.PlayUnitDetailsSound();
		_runeDetails.ShowRune(runeDef);
		Elements.ShowRuneDetails(rune);
		Elements.FightButtonContainer.setEnabled(false);
		Elements.refreshContainer.setEnabled(false);
	}

	private void OnCloseRuneDetails(iGUIElement element = null)
	{
		Elements.CloseRuneDetails();
		Elements.FightButtonContainer.setEnabled(true);
		Elements.refreshContainer.setEnabled(true);
	}

	private void LoadRuneActivationVFX()
	{
		// Five copies are requested because PlayRuneActivationFX can play at most five effects at
		// once: one per occupied player cell plus one for a giant.
		var resourceNames = new List<string>();

		for (var i = 0; i < 5; ++i)
		{
			resourceNames.Add("vfx.fx_runeonunit_pre");
		}

		ResourceCache.Instance.GetResources(
				resourceNames,
				delegate (ResourceCollection resources, List<object> extraPayload)
				{
					// Get returns every handle loaded under that name, five here.
					this._runeActivationVFX = resources.Get("vfx.fx_runeonunit_pre");
					RuneActivationVfxReady();
				},
				null,
				delegate(ResourceError error, List<object> extraPayload)
				{
			        this._logger.LogError(this, "Couldn't load rune activation VFX: " + error.ErrorMessage);
				}
		);
	}
	
	private void RuneActivationVfxReady()
	{
		this._loadUIResourcesWaiter.Called(RuneActivationVfxReady);
	}

	private void LoadUnitOverlayPool()
	{
		// The pool is shared by name. HandleOverlayLoadComplete stores it and reports
		// LoadUnitOverlayPool.
		SmartObjectPool.GetOrCreateSmartObjectPool(UNIT_OVERLAY_SMART,HandleOverlayLoadComplete);
	}

	private void HandleOverlayLoadComplete(SmartObjectPool pool)
	{
		this._playerInfoSmartObjectPool = pool;
		this._loadSmartObjectsWaiter.Called(LoadUnitOverlayPool);
	}
	
	public override bool UIC_Destroy(UIC_Callback callback)
	{
		// Teardown removes the squad event handlers added in UIC_Show, clears matchmaking battle
		// data, shows premium currency again, shuts down both detail cards and releases the rune
		// VFX handles.
		HideInterfaceForItemEquipPopup(false);
		
		_domain.Squads.SelectedSquadChanged -= OnSelectedSquadChanged;
		_domain.Squads.NumberOfSlotsChanged -= OnNumberOfSlotsChanged;
		_domain.Matchmaking.UnitBattleDataCollection.Clear();

		_globalUi.Top.PremiumCurrencyVisible = true;
		
		_unitDetails.Shutdown();
		if (_UnitDetailsResourceHandle != null)
		{
			_UnitDetailsResourceHandle.Release();
			_UnitDetailsResourceHandle = null;
		}
		
		_runeDetails.Shutdown();
		if (_runeDetailsResourceHandle != null)
		{
			_runeDetailsResourceHandle.Release();
			_runeDetailsResourceHandle = null;
		}

		foreach (ResourceHandle resourceHandle in _runeActivationVFX)
		{
			resourceHandle.Release();
		}

		_runeActivationVFX.Clear();
		
		return base.UIC_Destroy(callback);
	}
	
	public override void UIC_OnReadyToShow()
	{
		// Replays get no bottom buttons.
		this.Elements.BottomButtonsContainer.setEnabled(this._currentBattleMode != BattleMode.REPLAY);
		
		GlobalUi.Instance.Top.Home = OnHome;
		
		base.UIC_OnReadyToShow();
		
		this.Elements.OpenRuneEquipScreenButton.clickUpCallback = OpenRuneEquipPopup;
		this.Elements.OpenRuneEquipScreenButton.label.text = _localizationManager.Localize("EDIT_RUNES");

		// The info button blocks input only for the call. The fight, refresh and retreat handlers
		// use the async block, which stays until an explicit UnblockInput from a failure path, a
		// closed popup or the completed unit load.
		this.Elements.infoButton.clickUpCallback = BlockInput(HandleInfo, BusyOverlay.BusyOverlayMode.disabled, 0, "CLICKCATCHER_WAIT");
		this.Elements.fightButton.clickUpCallback = AsyncBlockInput(HandleFight, BusyOverlay.BusyOverlayMode.darkenedScreen, 0, "CLICKCATCHER_WAIT");
		this.Elements.fightZeroButton.clickUpCallback = AsyncBlockInput(HandleFight, BusyOverlay.BusyOverlayMode.darkenedScreen, 0, "CLICKCATCHER_WAIT");
		this.Elements.refreshButton.clickUpCallback = AsyncBlockInput(HandleRefresh, BusyOverlay.BusyOverlayMode.darkenedScreen, 0, "CLICKCATCHER_WAIT");
		this.Elements.retreatButton.clickCallback = AsyncBlockInput(HandleReturn, BusyOverlay.BusyOverlayMode.darkenedScreen, 0, "CLICKCATCHER_WAIT");

		this.Elements.PlayerRuneClicked = HandlePlayerRuneClick;
		this.Elements.OpponentRuneClicked = HandleOpponentRuneClick;

		this.Elements.SquadCollectionView.SquadButtonLockedClicked += OnSquadButtonLockedClicked;
		this.Elements.SquadCollectionView.SquadButtonClicked += OnSquadButtonClicked;

		HideInterfaceForItemEquipPopup(false);
	}
	
	void HandleOpponentRuneClick(RuneDO rune)
	{
		// Opponent rune slots only show details when they hold a rune.
		if (rune != null && !FTUEManager.Instance.IsFtueOverridingInput() && !UIC.ArePopupsVisible())
		{
			ShowRuneDetails(rune);
		}
	}

	void HandlePlayerRuneClick(RuneDO rune)
	{
		// An empty player slot opens the equip popup if the player owns a rune to equip, and
		// otherwise opens the store.
		if (!_ftueManager.IsFtueOverridingInput() && !UIC.ArePopupsVisible())
		{
			if (rune == null)
			{
				if (_domain.Runes.GetAvailableRuneCount() != 0)
				{
					OpenRuneEquipPopup();
				}
				else
				{
					// directly jump to runes tab
					OpenStoreToRunesTab();
				}
			}
			else
			{
				ShowRuneDetails(rune);
			}
		}
	}

	void OpenRuneEquipPopup(iGUIElement caller = null)
	{
		// close the view rune details, if it was open
		OnCloseRuneDetails();

		// The popup calls back into this screen through PopupParentController. In PvP it also gets
		// a copy of the first opponent's runes when they are known.
		var data = new Hashtable();
		data.Add("PopupParentController", this);
		data.Add("IsInCloseablePopupMode", true);

		bool isPvP = (_currentBattleMode.Equals(BattleMode.PVP) ||
		              _currentBattleMode.Equals(BattleMode.PVP_EVENT));
		if (isPvP == true)
		{
			// Get opponent rune list
			OpponentsDO currentPvPOpponent = null;
			if (_domain.Matchmaking.Opponents.Count > 0)
			{
				currentPvPOpponent = _domain.Matchmaking.Opponents[0];
			}
			if (currentPvPOpponent != null && currentPvPOpponent.Opponent != null && currentPvPOpponent.Opponent.Runes != null)
			{
				List<RuneDO> opponentActiveRunes = new List<RuneDO>();
				opponentActiveRunes = new List<RuneDO>(currentPvPOpponent.Opponent.Runes);
				data.Add("OpponentRuneList", opponentActiveRunes);
			}
		}

		// The popup reference is kept so that rune clicks, home and slot purchases go through it
		// while it is open.
		_itemEquipPopup = UIC.ShowView<ItemEquipPopupView>(data, true, (view, result) =>
		{
			_ftueManager.OnFTUESignal(FtueSignals.RunesScreenState.ToString());
		});
	}

	void OpenStoreToRunesTab()
	{
		// Opens the store on the ITEMS tab with tab navigation and the back button hidden.
		Hashtable data = new Hashtable();
		data.Add("OpenTabKey", "ITEMS");
		data.Add("disable_tab_navigation", true);
		data.Add("Hide_Back_Button", true);
		UIC.ShowView<StoreTabsPopupView>(data);
	}
	
	public override bool UIC_Show(UIC_Callback callback)
	{
		// The show callback is held until the common battle VFX finish precaching.
		this._showWaiter.Wait(OnCommonVFXReady).OnFinished(()=>{
			callback.Invoke(this, true);
		});

		// Pads the root so the screen starts below the global top bar.
		Root.padding.top = (int)_globalUi.Top.AbsoluteHeight;

		// Opponent name, rewards and refresh stay hidden until an opponent is found and
		// SetupPvpUiElements or the fade-in sets them up.
		this.Elements.opponentNameLabel.label.text = string.Empty;
		this.Elements.opponentNameLabel.setEnabled(false);
		this.Elements.rewardsContainer.setEnabled(false);
		this.Elements.rewardsContainerNoBanners.setEnabled(false);
		this.Elements.DisplayMapNodeRewards(false);
		this.Elements.refreshButton.enabled = false;
		this.Elements.RefreshButtonLabel.enabled = false;

		this._currentlyShowingInfoOverlay = false;

		// initialize UI
		this._currentGameEvent = GetTransitionInfoItem("current-game-event") as GameEventDO;
		// Plain PVP shows trophy reward and loss icons, and PVP events show banner icons. Other
		// modes leave both as they are.
		if (this._currentBattleMode == BattleMode.PVP)
		{			
			this.Elements.reward2Icon.setEnabled(true);
			this.Elements.banner2Icon.setEnabled(false);
			
			this.Elements.defeatIcon.setEnabled(true);
			this.Elements.bannerDefeatIcon.setEnabled(false);			
		}
		else if (this._currentBattleMode == BattleMode.PVP_EVENT)
		{
			this.Elements.reward2Icon.setEnabled(false);
			this.Elements.banner2Icon.setEnabled(true);
			
			this.Elements.defeatIcon.setEnabled(false);
			this.Elements.bannerDefeatIcon.setEnabled(true);
		}

		// bind squads to squad selection ui
		this.Elements.SquadCollectionView.BindTo(_domain.Squads);

		this.Elements.DisplayMapNodeInfo(false);
		
		// fixes bug with opening store and exceeding screen range
		SmartObjectUtil.RefreshRectAfterOneFrame(this.Elements.pvpMatchmakingScreenRoot);
		
		// Hides the world scene while the battle environment is shown. CleanUp(false) makes it
		// visible again.
		this._cameraTransitionManager.BeginTransition("PVPMatchmakingScreenView", Camera.main);
		this._worldSceneSystem.SetWorldElementsActive(false);
		this._worldSceneSystem.SetCurrentSceneActive(false);

		this._audioSystem.StartPreCombatMusic();

		this.Elements.DarkenBackgroundImage.enabled = false;
		this.Elements.overlayMasterContainer.enabled = false;
		
		this.Elements.infoButton.enabled = true;
		
		// These handlers rebuild the player squad on a squad switch and react to slot purchases.
		// UIC_Destroy removes them.
		_domain.Squads.SelectedSquadChanged += OnSelectedSquadChanged;
		_domain.Squads.NumberOfSlotsChanged += OnNumberOfSlotsChanged;

		// Holds the start time until OnCommonVFXReady turns it into a duration. For example, a
		// start at 12.5 s and a finish at 14.0 s store 1.5.
		this._commonVFXPrecacheTime = Time.time;
		this._battleSystem.PrecacheCommonVFX(this._currentBattleMode, this._currentGameEvent, delegate
		{
			OnCommonVFXReady();
		});
		// Reopens the info overlay if the player left it open last time, except on a boss node,
		// where StartInTacticalView is false.
		if (StartInTacticalView == true)
		{
			SetInfoState(true);
		}

		Root.IsTooltipShouldBeShown = IsTooltipShouldBeShown;

		Elements.SquadCollectionView.ScrollToSlot(_domain.Squads.CurrentSquadIndex);

		return base.UIC_Show();
	}
	
	/// <summary>
	/// precache vfx finished
	/// </summary>
	private void OnCommonVFXReady()
	{
		this._commonVFXPrecacheTime = Time.time - this._commonVFXPrecacheTime;
		this._showWaiter.Called(OnCommonVFXReady);
	}

	/// <summary>
	/// Starts the mode's opponent lookup once the screen has faded in.
	/// </summary>
	public override void UIC_OnFadeInComplete()
	{
		// initialize battle
		this._globalUi.Top.CurrentGameEvent = null;

		switch (_currentBattleMode)
		{
		case BattleMode.PVE:
		case BattleMode.PVE_NEXUS:
		{

			this.FindPVENodeOpponent();
			
			// PVE and Nexus fights cost the node's current energy. PVP fights show a cost of 1,
			// which matches HandleFight's Stamina < 1 check.
			this.Elements.SetFightCost(_questMap.SelectedNode.CurrentEnergyCost);
			ResourceCacheUtil.LoadTextureIntoIGUIImage(POTION_ORANGE, this.Elements.FightPotionImage, this._textureHandles);
			
			// Check for levelup
			if (_levelUpMessageManager.ShouldWeShowLevelUpMessage())
			{
				_levelUpMessageManager.ShowLevelUpMessage(null);
			}
			break;
		}
		
		case BattleMode.PVP:
		case BattleMode.PVP_EVENT:
		{

			this.FindBattleOpponent();
			
			this._globalUi.Top.PremiumCurrencyVisible = false;
			if (this._currentBattleMode == BattleMode.PVP_EVENT)
			{
				this._globalUi.Top.CurrentGameEvent = _currentGameEvent;
			}
			// A PVP event that hides banners shows leaderboard rank, other PVP events show
			// banners, and plain PVP shows trophies.
			this._globalUi.Top.PVPProgressMode = (this._currentBattleMode == BattleMode.PVP_EVENT) ? ((CurrentPvPEventHidesBanners) ? GlobalTopUiView.PVPProgressDisplayMode.LeaderboardRank : GlobalTopUiView.PVPProgressDisplayMode.Banners) : GlobalTopUiView.PVPProgressDisplayMode.Trophies;
			
			this.Elements.SetFightCost(1);
			ResourceCacheUtil.LoadTextureIntoIGUIImage(POTION_MAGENTA, this.Elements.FightPotionImage, this._textureHandles);

			this.Elements.refreshButton.enabled = true;
			this.Elements.RefreshButtonLabel.enabled = true;
			break;
		}
		
		// A replay already has both sides in the domain, so no service is called. The info button
		// is disabled.
		case BattleMode.REPLAY:
		{
			this.Elements.infoButton.enabled = false;
			this.FindOpponentSucceeded();
			break;
		}
		
		default:
		{
			// An unset mode has nothing to match, so the player is returned to the main screen.
			this._logger.LogError(this, "BattleMatchmakingScreenView called with no battle mode.");
			this._stateController.EnterState<MainScreenState>(null, BusyOverlay.BusyOverlayMode.rotatingTips, 0.0f, "CLICKCATCHER_WAIT");
			break;
		}
		}
	}
	
	public override bool UIC_Hide(UIC_Callback callback)
	{
		// Restores the default home action that UIC_OnReadyToShow replaced, and removes the squad
		// button handlers.
		GlobalUi.Instance.Top.Home = GlobalUi.Instance.Top.DefaultHomeAction;
		
		this.Elements.SquadCollectionView.ClearBoundItem();
		this.Elements.SquadCollectionView.SquadButtonLockedClicked -= OnSquadButtonLockedClicked;
		this.Elements.SquadCollectionView.SquadButtonClicked -= OnSquadButtonClicked;

		// From here on, pending environment and unit loads discard their results.
		this._exitCalled = true;
		
		UnityEngine.Camera.main.GetComponent<UnityEngine.Animation>().Stop();

		// Skipped when a fight took over the prefabs. The flag is then reset for the next visit.
		if (this._needCleanupOnExit)
		{
			CleanUp(false);
		}
		this._needCleanupOnExit = true;
		
		// Only cleared, not released: the handles were either released by CleanUp(false) or now
		// belong to the battle system.
		_opponentHealthBars.Clear();
		_playerHealthBars.Clear();
		
		this.OpponentUnitHandleList.Clear();
		this.PlayerUnitHandleList.Clear();

		this._battleSystem = null;
		this._numberOfBasesRequested = 0;
		
		// Releases the rune icons and guild textures loaded for this visit.
		this.Elements.ReleaseRuneResources();

		ResourceCacheUtil.ReleaseAndClearResourceHandles(this._textureHandles);
		
		_domain.MissionStatus.MissionStatusUpdatedEvent -= HandleMissionsUpdated;
		
		return base.UIC_Hide(callback);
	}

	/// <summary>
	/// Back closes the top layer first: the unit card, then the info overlay. Only then does it
	/// leave, through HandleReturn for PVE and Nexus and HandleRetreat for every other mode. It
	/// always reports the press as handled.
	/// </summary>
	public override bool OnBackPressed()
	{
		if (Active == false)
			return true;
		
		if (Elements.UnitDetailsEnabled())
		{
			OnCloseUnitDetails();
			return true;
		}

		if (Elements.overlayMasterContainer.enabled == true)
		{
			SetInfoState(!Elements.overlayMasterContainer.enabled);
			return true;
		}

		switch (this._currentBattleMode)
		{
			case BattleMode.PVE_NEXUS:
			case BattleMode.PVE:
				HandleReturn();
				break;
			default:
				HandleRetreat();
				break;
		}
		
		return true;
	}
	
	public override void UIC_Update()
	{
		// Keeps every unit base turned toward the z axis each frame.
		foreach (UnitActionsController uac in UacList)
		{
			if (uac != null)
			{
				uac.unitCharacterBase.OrientBaseToZAxis();
			}
		}
		
		// When the boss fly-by ends, the camera returns to the matchmaking view. The info button
		// is re-enabled and the saved overlay state restored once that transition finishes.
		if (this.cameraAnimation != null && this.cameraAnimation.isPlaying == false)
		{
			this._cameraTransitionManager.BeginTransition("BattleMatchmakingAfterBoss", Camera.main, null, () =>
			{
				this.Elements.MatchmakingInfoButton.passive = false;
				SetInfoState(_localPrefs.GetBool(PLAYER_PREFERENCE_TACTICAL_VIEW_KEY, false));
			});
			
			this.cameraAnimation = null;
		}
	}
	
	/// <summary>
	/// Load and cache the battle icons (suitable for use across rounds).
	/// </summary>
	private void LoadIcons()
	{
		// The HashSet drops duplicate icon ids before the request.
		HashSet<string> resourceIds = new HashSet<string>(BattleReplayCore.BATTLE_ICON_ASSETS);

		this._resourceCache.GetResources(
				new List<string>(resourceIds),
				IconLoadComplete,
				null,
				delegate(ResourceError resError, List<object> payload)
				{
			        this._logger.LogError(this, "Could not load icons for battle! Quit!");
				}
		);
	}
	
	private void IconLoadComplete(ResourceCollection resCollection, List<object> payload)
	{
		this._battleTextureCollection = resCollection;
		this._loadUIResourcesWaiter.Called(LoadIcons);
	}
	
	/// <summary>
	/// Gets the victory/defeat prefab queued up for future use.
	/// </summary>
	private void PrepareVictoryDefeatPrefabs()
	{
		this._resourceCache.GetResources(
				new List<string>(VICTORY_DEFEAT_RESOURCES),
				VictoryDefeatPrefabsLoaded,
				null,
				delegate(ResourceError resError, List<object> payload)
				{
			        this._logger.LogError(this, "[BattleMatchmakingScreenView] Could not load battle victory/defeat prefabs! Quit!");
				}
		);
	}
	
	private void VictoryDefeatPrefabsLoaded(ResourceCollection resCollection, List<object> payload)
	{
		this._victoryDefeatResources = resCollection;
		this._loadUIResourcesWaiter.Called(PrepareVictoryDefeatPrefabs);
	}

	/// <summary>
	/// Looks up the environment marker and battle container, both required. It moves the container
	/// to the marker and loads the scene for the mode. PVE and Nexus use the selected node's
	/// environment, replays use the configured tutorial scene, and other modes pick a random PVP
	/// environment.
	/// </summary>
	private void LoadEnvironment()
	{
		GameObject envGameObject = GameObject.Find("BattleEnvironmentMarker");
		
		if (envGameObject == null)
		{
			this._logger.LogError(this, "BattleMatchmakingScreenView : envGameObject inside LoadEnvironment() is null!");
			return;
		}

		GameObject battleGameObject = GameObject.Find(BATTLE_CONTAINER_NAME);
		
		if (battleGameObject == null)
		{
			this._logger.LogError(this, "BattleMatchmakingScreenView : battleGameObject inside LoadEnvironment() is null!");
			return;
		}
		
		battleGameObject.transform.position = envGameObject.transform.position;

		List<object> extraPayload = new List<object>();
		// The payload holds position then rotation, and AsyncEnvironmentLoadComplete applies index
		// 0.
		extraPayload.Add(envGameObject.transform.position);
		extraPayload.Add(envGameObject.transform.rotation);

		string battleEnvPath = null;

		switch (_currentBattleMode)
		{
		case BattleMode.PVE:
		{
			// load the battle environment
			battleEnvPath = this._questMap.SelectedNode.BattleEnvironment;
			break;
		}
		case BattleMode.PVE_NEXUS:
		{
			battleEnvPath = this._questMap.SelectedNode.BattleEnvironment;
			break;
		}
		case BattleMode.REPLAY:
		{
			battleEnvPath = this._config.GetClientFtueBattleScene();
			break;
		}
		default:
		{
			battleEnvPath = this._domain.BattleEnvironments.GetRandomPvpEnvironment();
			break;
		}
		}

		this._resourceCache.GetResource(battleEnvPath, AsyncEnvironmentLoadComplete, null, null, extraPayload);
	}
	
	private void AsyncEnvironmentLoadComplete(ResourceHandle resHandle, List<object> extraPayload)
	{
		// The screen may have been hidden while the scene loaded, so the handle is released
		// instead of kept.
		if (this._exitCalled == true)
		{
			this._logger.Log(this, "Discarding environment resource because the screen is exiting");
			
			resHandle.Release();
			return;
		}

		this._battleEnvironmentHandle = resHandle;
		var battleEnvGameObject = (GameObject)this._battleEnvironmentHandle.Get();

		battleEnvGameObject.transform.position = (Vector3)extraPayload[0];
		
		// move player's mainstage to new locaiton
		var playerMainStage = GameObject.Find("BattleStage");
		// Moves the level-up location to the player's battle stage.
		var playerMainStageZero = GameObject.Find(LEVELUP_LOCATION_NAME).transform;
		playerMainStageZero.position = playerMainStage.transform.position;
		
		// The combat grid in the loaded scene supplies every unit marker. InitializeSquad stops if
		// it is missing.
		this.CombatGrid = battleEnvGameObject.GetComponentInChildren<CombatGridComponent>();
		
		BattleEnvironmentData combatBattleEnvironmentData = battleEnvGameObject.GetComponentInChildren<BattleEnvironmentData>();
		if (combatBattleEnvironmentData != null)
		{
			this._audioSystem.StartAmbientSound(combatBattleEnvironmentData.AmbientAudioClip);
		}

		this.InitializeSquad();
	}
	
	private void InitializeSquad()
	{
		// Without a grid there are no markers for units, so nothing more loads.
		if (this.CombatGrid == null)
		{
			this._logger.LogError(this, "ERROR: No combat grid available for PVPMatchmakingScreenState.");
			return;
		}

		// Rune slots are refreshed once the rune service succeeds, which also completes the UI
		// resource waiter. The player squad starts loading at the same time.
		this._getRunesService.Call(new ServiceActions()
		{
			Succeeded = () =>
			{
				GetRunesSucceeded();
				_loadUIResourcesWaiter.Called(GetRunesSucceeded);
			}
		});

		InstantiatePlayerSquad();
	}
	
	/// <summary>
	/// Fills three rune slots: regular runes take slots 0 and 1 in order, and a GOD rune always
	/// takes slot 2. For [G(god), B, C], SortRunes gives [B, C, G], so B goes to slot 0, C to slot
	/// 1 and G to slot 2. For [B, G], B goes to slot 0, G to slot 2, and slot 1 stays null.
	/// </summary>
	private void GetRunesSucceeded()
	{
		List<RuneDO> runeList = this._domain.Runes.GetActiveRunes();
		SortRunes(ref runeList);
		RuneDO[] SortedRuneArray = new RuneDO[3];
		int SlotIndex;
		int TrueRuneIndex = 0;
		foreach (RuneDO rune in runeList)
		{
			SlotIndex = TrueRuneIndex++;
			if (rune.Rarity == (int)RuneDefinitionTable.RuneDefinitionDORuneRarity.GOD)
			{
				SlotIndex = 2;
			}
			SortedRuneArray[SlotIndex] = rune;
		}
		for (int i = 0; i < 3; ++i)
		{
			Elements.SetPlayerRune(SortedRuneArray[i], i);
		}
	}

	/// <summary>
	/// Moves the first GOD rune to the end of the list. The loop must break right after Remove,
	/// because continuing to enumerate a modified list throws. Only one GOD rune is moved.
	/// </summary>
	private void SortRunes(ref List<RuneDO> runes)
	{
		RuneDO godRune = null;
		foreach (RuneDO rune in runes)
		{
			if (rune.Rarity == (int)RuneDefinitionTable.RuneDefinitionDORuneRarity.GOD)
			{
				godRune = rune;
				runes.Remove(rune);
				break;
			}
		}
		if (godRune != null)
		{
			runes.Add(godRune);
		}
	}

	void OnSelectedSquadChanged()
	{
		// In PVE the opponent's relative difficulty is stored per player squad, so it is re-read
		// by the new squad index.
		if (_domain.Matchmaking.Opponents.Count > 0 && this._currentBattleMode == BattleMode.PVE)
		{
			Elements.SetDifficultSquadDifficulty(_domain.Matchmaking.Opponents[0].OpponentSquads.RelativeDifficulty[_domain.Squads.CurrentSquadIndex]);
		}

		// A different squad can carry different runes and units, so both are rebuilt.
		GetRunesSucceeded();
		
		InstantiatePlayerSquad();
	}

	/// <summary>
	/// When a slot is bought, the player goes to the formation editor for the new slot. With 4
	/// slots after purchase, slot index 3 is passed. An open equip popup first gets to deal with
	/// unapplied rune changes.
	/// </summary>
	void OnNumberOfSlotsChanged(int numberOfSlots, SquadCollectionDO.SlotUnlockMethodType unlockMethod)
	{
		// The player just unlocked a new squad
		if (unlockMethod == SquadCollectionDO.SlotUnlockMethodType.Purchase)
		{
			// go to edit formation screen
			Action<bool> EnterEditFormationScreenState = isUnappliedChanges =>
			{
				Hashtable startingData = new Hashtable();
				startingData.Add("SQUAD_SLOT_UNLOCKED", (numberOfSlots - 1));
				_stateController.EnterState<EditFormationScreenState>(startingData);
			};

			if (_itemEquipPopup == null)
			{
				EnterEditFormationScreenState(false);
			}
			else
			{
				_itemEquipPopup.CheckForUnappliedRuneChanges(true, EnterEditFormationScreenState);
			}
		}
	}
	
	public void OnSquadButtonClicked(int index)
	{
		// With the overlay open, input is blocked and the squad switches only after the overlay's
		// camera transition ends.
		if (!_currentlyShowingInfoOverlay)
		{
			_domain.Squads.SetCurrentSelectedSquad(index);
		}
		else
		{
			InputEnabled = false;
			SetInfoState(false, () =>
			{
				_domain.Squads.SetCurrentSelectedSquad(index);
				InputEnabled = true;
			});
		}
	}

	/// <summary>
	/// Releases the opponent's units, health bars and overlays, and resets the overlay to the saved
	/// view. It removes the opponent id so the next FindBattleOpponent request no longer names that
	/// player.
	/// </summary>
	private void ResetOpponent()
	{
		this.Elements.DisplayMapNodeInfo(false);
		
		CleanHandles(ref OpponentUnitHandleList);
		CleanHandles(ref _opponentHealthBars);
		CleanSmartObjects(ref _opponentSmartObjectReference);
		
		if (this.Elements.overlayMasterContainer.enabled)
		{
			SetInfoState(StartInTacticalView, null);
		}
		
		RemoveTransitionInfoItem(OpponentIDInfoKey);
	}
	
	private void HandleRetreat(iGUIElement caller = null)
	{
		if (caller != null)
		{
			this._audioSystem.PlayUIButtonClick();
		}
		
		// Telemetry flags are 1 or 0: whether any rune is active and whether the faction bonus is
		// above zero.
		int numOfActiveRunes = _domain.Runes.GetActiveRunes().Count > 0 ? 1 : 0;
		int isBonusFactionUser = UnitFactionUtil.GetGroupFaction().factionBonusPercent > 0 ? 1 : 0;
		int trophyDifference = _domain.Matchmaking.GetCurrentPVPTrophyDifference();
		
		_synergyProxy.SendGameTelemetryEvent(2394, SynergyTrackingEventKey.KEY_2, isBonusFactionUser.ToString(), 
																					SynergyTrackingEventKey.KEY_3, numOfActiveRunes.ToString(), 
																					SynergyTrackingEventKey.KEY_4, trophyDifference.ToString());
		
		// Reads the current PVP opponent's trophy gain and loss for the telemetry event.
		_synergyProxy.SendGameTelemetryEvent(2406, SynergyTrackingEventKey.KEY_2, this._domain.Matchmaking.GetCurrentPVPOpponent().Opponent.TrophiesGain.ToString(), 
	    	                                 SynergyTrackingEventKey.KEY_3, this._domain.Matchmaking.GetCurrentPVPOpponent().Opponent.TrophiesLost.ToString(), 
	        	                             SynergyTrackingEventKey.NONE, string.Empty);
		this._stateController.EnterState<MainScreenState>(null, BusyOverlay.BusyOverlayMode.rotatingTips, 0.0f, "CLICKCATCHER_WAIT");
	}
	
	/// <summary>
	/// Leaves toward the screen the player came from. A PVP event goes to the main screen with the
	/// event leaderboard popup, PVE goes to the battle map at the selected node, and every other
	/// mode enters the Nexus screen with _questMap.
	/// </summary>
	private void HandleReturn(iGUIElement caller = null)
	{
		if (caller != null)
		{
			this._audioSystem.PlayUIButtonClick();
		}

		_synergyProxy.SendGameTelemetryEvent(2406, SynergyTrackingEventKey.KEY_2, this._domain.Matchmaking.Opponents[0].Opponent.TrophiesGain.ToString(), 
	        	                                 SynergyTrackingEventKey.KEY_3, this._domain.Matchmaking.Opponents[0].Opponent.TrophiesLost.ToString(), 
	        	                                 SynergyTrackingEventKey.NONE, string.Empty);

		if (_currentBattleMode == BattleMode.PVP_EVENT)
		{
			var data = new Hashtable();
			data.Add("current-game-event", _currentGameEvent);
			data.Add("initMainScreenPopup", "KoTHLeaderboardView");
			this._stateController.EnterState<MainScreenState>(data, BusyOverlay.BusyOverlayMode.rotatingTips, 0.0f, "CLICKCATCHER_WAIT");
		}
		else if (_currentBattleMode == BattleMode.PVE)
		{
			var data = new Hashtable();
			data.Add(BattleMapScreenView.START_AT_MAP_ID_INFO_KEY, this._questMap.Id);
			data.Add(BattleMapScreenView.START_AT_NODE_STEP_INFO_KEY, this._questMap.SelectedNode.Step);
			this._stateController.EnterState<BattleMapScreenState>(data, BusyOverlay.BusyOverlayMode.rotatingTips, 0.0f, "CLICKCATCHER_WAIT");
		}
		else
		{
			var data = new Hashtable();
			data.Add(NexusScreenView.SELECTED_NEXUS_MAP, this._questMap);
		
			this._stateController.EnterState<NexusScreenState>(data, BusyOverlay.BusyOverlayMode.rotatingTips, 0.0f, "CLICKCATCHER_WAIT");
		}
	}

	public void OnSquadButtonLockedClicked()
	{
		UIC.ShowView<BuySquadSlotPopupView>();
	}

	/// <summary>
	/// Rebuilt from both handle lists once all units load, so UIC_Update orients every placed unit.
	/// </summary>
	private void BuildUACList()
	{
		this.UacList.Clear();
		
		AddUACElements(PlayerUnitHandleList);
		AddUACElements(OpponentUnitHandleList);
	}

	private void AddUACElements(List<ResourceHandle> relevantList)
	{
		foreach (ResourceHandle resourceHandle in relevantList)
		{
			var uac = ((GameObject)resourceHandle.Get()).GetComponentInChildren<UnitActionsController>();
			if (uac != null)
			{
				this.UacList.Add(uac);
			}
		}
	}

	/// <summary>
	/// In replays, the replay is handed to the battle system only after every unit base has loaded.
	/// The counter goes up before the -1 checks, so bases that load before the counts are known
	/// still count. For example, with 5 player and 6 opponent units, the 11th call starts the
	/// replay.
	/// </summary>
	private void BaseLoadedCallback()
	{
		if (this._currentBattleMode != BattleMode.REPLAY)
		{
			return;
		}

		this._numberOfBasesRequested++;

		if (this.InitializedOpponentCount < 0)
		{
			return;
		}

		if (this.InitializedPlayerCount < 0)
		{
			return;
		}
		
		int InitializedUnitCount = this.InitializedPlayerCount + this.InitializedOpponentCount;
		
		if (this._numberOfBasesRequested == InitializedUnitCount)
		{
			BattleDataReadyFromReplay();
		}
		else if (this._numberOfBasesRequested < 0 || _numberOfBasesRequested > InitializedUnitCount)
		{
			this._logger.LogError(this, "BattleMatchmakingScreenView BaseLoadedCallback _numberOfBasesToWaitFor mismatch");
		}
	}

	private void HandleInfo(iGUIElement caller = null) 
	{
		SetInfoState(!Elements.overlayMasterContainer.enabled);
	}

	/// <summary>
	/// Shows or hides the tactical overlay and prepares each unit overlay before showing it. It
	/// switches the labels, tooltips and reward panels for PvP or PVE, plays a sound, moves the
	/// camera, and saves the choice as the player's preference. finishedCallback runs when the
	/// camera transition ends.
	/// </summary>
	private void SetInfoState(bool showInfoOverlay, Action finishedCallback = null)
	{
		_currentlyShowingInfoOverlay = showInfoOverlay;
		Elements.overlayMasterContainer.enabled = showInfoOverlay;
		Elements.DarkenBackgroundImage.enabled = showInfoOverlay;
		if (showInfoOverlay)
		{
			foreach (var reference in _playerSmartObjectReference)
			{
				reference.OnPreDisplay();
			}
			foreach (var reference in _opponentSmartObjectReference)
			{
				reference.OnPreDisplay();
			}
		}

		// PvP toggles the "vs" note and the reward panels. CurrentPvPEventHidesBanners picks the
		// no-banner panel.
		if (this._currentBattleMode == BattleMode.PVP || this._currentBattleMode == BattleMode.PVP_EVENT)
		{
			this.Elements.SetUnitDetailsVSNoteState(showInfoOverlay);
			this.Elements.infoButton.label.text = showInfoOverlay ? _localizationManager.Localize(LESS_INFO_LOC_STRING) : _localizationManager.Localize(MORE_INFO_LOC_STRING);
			
			if (CurrentPvPEventHidesBanners)
			{
				Elements.rewardsContainer.enabled = false;
				Elements.rewardsContainerNoBanners.enabled = !showInfoOverlay;
			}
			else
			{
				Elements.rewardsContainer.enabled = !showInfoOverlay;
				Elements.rewardsContainerNoBanners.enabled = false;
			}

			string tooltip = showInfoOverlay ? _localizationManager.Localize(TOOLTIP_LESS_INFO_LOC_STRING) : _localizationManager.Localize(TOOLTIP_MORE_INFO_LOC_STRING);
			Elements.infoButton.label.tooltip = tooltip;
			Elements.MatchmakingInfoButton.label.tooltip = tooltip;
		}
		else
		{
			// PVE and Nexus swap the node rewards with the overlay and never show the PvP reward
			// panels.
			Elements.SetUnitDetailsMatchmakingNoteState(showInfoOverlay);
			Elements.MatchmakingInfoButton.label.text = showInfoOverlay ? _localizationManager.Localize(LESS_INFO_LOC_STRING) : _localizationManager.Localize(MORE_INFO_LOC_STRING);
			string tooltip = showInfoOverlay ? _localizationManager.Localize(TOOLTIP_LESS_INFO_LOC_STRING) : _localizationManager.Localize(TOOLTIP_MORE_INFO_LOC_STRING);
			Elements.infoButton.label.tooltip = tooltip;
			Elements.MatchmakingInfoButton.label.tooltip = tooltip;

			Elements.DisplayMapNodeRewards(!showInfoOverlay);
			Elements.rewardsContainer.enabled = false;
			Elements.rewardsContainerNoBanners.enabled = false;
		}
		
		if (Elements.overlayMasterContainer.enabled == true)
		{
			this._audioSystem.PlayBattleInfoOpenSound();
		}
		else
		{
			this._audioSystem.PlayBattleInfoCloseSound();
		}

		string transitionName = Elements.overlayMasterContainer.enabled ? "PVPMatchmakingScreenViewCentered" : "PVPMatchmakingScreenSmooth";

		this._cameraTransitionManager.BeginTransition(transitionName, Camera.main, null, finishedCallback);
		this._localPrefs.SetBool(PLAYER_PREFERENCE_TACTICAL_VIEW_KEY, showInfoOverlay, true);
	}

	/// <summary>
	/// HandleFight runs under the async input block, so closing a resource popup is what frees
	/// input again.
	/// </summary>
	private void UnblockInputAfterHandleFightMessage(IView view, bool result)
	{
		UnblockInput();
	}

	/// <summary>
	/// Checks run in order: all units loaded, then stamina for PvP or energy for the other modes,
	/// then roster space. Each failure shows a popup or message and frees input. Passing every
	/// check sends the fight request through GetRosterSucceeded.
	/// </summary>
	private void HandleFight(iGUIElement caller = null)
	{
		if (ReadyToFight == false)
		{
			this._logger.Log(this, "HandleFight Failed ReadyToFight(" + ReadyToFight + ")");
			return;
		}
		
		if (caller != null)
		{
			this._audioSystem.PlayUIButtonClick();
		}
		
		if (this._currentBattleMode == BattleMode.PVP || this._currentBattleMode == BattleMode.PVP_EVENT)
		{
			if (this._domain.Player.Stamina < 1)
			{
				UIC.ShowView<BuyStaminaPopupView>(null, true, UnblockInputAfterHandleFightMessage);
				return;
			}
		}
		else
		{
			int energyCost;
			// The current user status in the Nexus is different than regular pve
			if (this._currentBattleMode == BattleMode.PVE_NEXUS || this._currentBattleMode == BattleMode.PVE)
			{
				energyCost = this._questMap.SelectedNode.CurrentEnergyCost;
			}
			else
			{
				energyCost = this._questMap.SelectedNode.EnergyCost;
			}

			// The cap is checked before the balance because buying energy cannot raise it past
			// EnergyMax. With EnergyMax 30 and a cost of 40, the over-max popup shows however much
			// energy the player has.
			if (this._domain.Player.EnergyMax < energyCost)
			{
				UIC.ShowView<EnergyExceedsMaxPopupView>(null, true, UnblockInputAfterHandleFightMessage);
				return;
			}
			
			if (this._domain.Player.Energy < energyCost)
			{
				UIC.ShowView<BuyEnergyPopupView>(null, true, UnblockInputAfterHandleFightMessage);
				return;
			}
		}
		
		// The top bar's currency animations are held here, and its domain auto-update is switched
		// off in GetRosterSucceeded before the fight request goes out.
		this._globalUi.Top.HoldPremiumCurrencyAnimation();
		this._globalUi.Top.HoldSoftCurrencyAnimation();

		// The roster check asks whether one more unit would exceed the limit. Nexus fights skip
		// it.
		if (this._currentBattleMode != BattleMode.PVE_NEXUS && this._domain.Roster.PutsOverMaxRosterSizeLimit(1))
		{
			this._consumeScreenHelper.RosterFullMessage();
			UnblockInput();
		}
		else
		{
			// Set before the service call so SetPassiveInputMode and the tutorial trigger treat
			// the screen as busy. Every failure path clears it again, except an expired event,
			// which sends the player home.
			this.FightStarted = true;
			GetRosterSucceeded();
		}
	}

	/// <summary>
	/// Sends the fight request for the mode: plain PVP and PVP events send the squad index, and
	/// events add the event id. PVE and Nexus send the map, step and squad, and Nexus adds its
	/// event id. Success leads to BattleDataReady, directly or through DoPVEBattleSucceeded.
	/// </summary>
	protected virtual void GetRosterSucceeded()
	{
		_globalUi.Top.AutoUpdateOnDomainChange(false);

		if (this._currentBattleMode == BattleMode.PVP)
		{
			this._doBattleService.Call(new ServiceActions()
			{
				Failed = (string error) =>
				{
					this._logger.LogWarning(this, "DoBattle service failed! " + error);
					FightStarted = false;
					UnblockInput();
				},
				Succeeded = BattleDataReady
			}, new BattleRequest()
			   {
					SquadIndex = _domain.Squads.CurrentSquadIndex
			   });
		}
		else if (this._currentBattleMode == BattleMode.PVP_EVENT)
		{
			this._doPVPEventService.Call(new ServiceActions()
			{
				Failed = (string error) =>
				{
					this._logger.LogWarning(this, "DoPVPEvent service failed! " + error);
					// An expired event sends the player home after the message and does not clear
					// FightStarted. The two NODUPE cases and any other error clear it and free
					// input.
					if (error.Contains(EVENT_EXPIRED_ERROR))
					{
						this._messageManager.ShowMessage(string.Empty, this._localizationManager.Localize("PVP_EVENT_ENDED"), () =>
						{
							this._stateController.EnterState<MainScreenState>(null, BusyOverlay.BusyOverlayMode.rotatingTips, 0.0f, "CLICKCATCHER_WAIT");
						}, string.Empty, false);
					}
					else if (error.Contains(NO_DUPE_ERROR))
					{
						this._messageManager.ShowMessage(string.Empty, this._localizationManager.Localize("PVP_EVENT_NODUPE_FAILED"), () =>
						{
							FightStarted = false;
							UnblockInput();
						}, string.Empty, false);
					}
					else if (error.Contains(NO_DUPE_DEFENSE_ERROR))
					{
						this._messageManager.ShowMessage(string.Empty, this._localizationManager.Localize("PVP_EVENT_NODUPE_SQUAD_FAILED"), () =>
						{
							FightStarted = false;
							UnblockInput();
						}, string.Empty, false);
					}
					else
					{
						FightStarted = false;
						UnblockInput();
					}
				},
				Succeeded = BattleDataReady
			}, new BattleRequest()
			   {
					SquadIndex = _domain.Squads.CurrentSquadIndex,
					EventId = _currentGameEvent.Id
			   });
		}
		else
		{
			this._logger.Log(this, "BattleMatchmakingScreenView Services.DoPVE()");

			var battleRequest = new BattleRequest
			{
				TargetId = this._questMap.Id,
				PveNodeStep = this._questMap.SelectedStep,
				SquadIndex = this._domain.Squads.CurrentSquadIndex
			};

			if (this._currentBattleMode == BattleMode.PVE_NEXUS)
			{
				var nexusMap = (NexusMapDO)this._questMap;
				battleRequest.EventId = nexusMap.NexusEvent.Id;
			}

			this._doPVEService.Call(new ServiceActions()
			{
				Failed = (string error) =>
				{
					this._logger.LogWarning(this, "DoBattle service failed! " + error);
					FightStarted = false;
					UnblockInput();
				},
				Succeeded = DoPVEBattleSucceeded
			}, battleRequest);
		}
	}

	/// <summary>
	/// Records the result on the selected node and advances map progress, sends telemetry and then
	/// builds the battle. Progress advances only when the selected step is the current frontier,
	/// and never past NodeCount. With NodeCount 10, winning step 4 at frontier 4 moves the frontier
	/// to 5, and winning step 10 at frontier 10 leaves it at 10.
	/// </summary>
	private void DoPVEBattleSucceeded()
	{
		if (this._domain.BattleResult == null)
		{
			this.LogErrorAndShowServiceFailedMessage();
			return;
		}

		string result = "0";
		// Telemetry map key in the form "mapId-step".
		string mapData = this._questMap.Id + "-" + this._questMap.SelectedNode.Step;
		bool didWin = this._domain.BattleResult.Result == Outcome.WIN;
		if (didWin)
		{
			result = "1";
			this._questMap.SelectedNode.Wins += 1;

			//Update the map progress after winning a battle
			if (this._questMap.CurrentNodeStep == this._questMap.SelectedStep )
			{
				// The player has beaten the current map progress step
				if (this._questMap.CurrentNodeStep + 1 <= this._questMap.NodeCount)				
				{
					//  Ensure that we do not increment past the map's node count
					this._questMap.CurrentNodeStep++;
				}
			}
		}
		else
		{
			this._questMap.SelectedNode.Losses += 1;
		}

		string battlesOnNode = (this._questMap.SelectedNode.Wins + this._questMap.SelectedNode.Losses).ToString();
		this._synergyProxy.SendGameTelemetryEvent(2402, SynergyTrackingEventKey.UPSIGHT_BATTLE_DATA, mapData,
		                                          SynergyTrackingEventKey.UPSIGHT_BATTLE_ATTEMPTS, battlesOnNode,
		                                          SynergyTrackingEventKey.UPSIGHT_BATTLE_OUTCOME, result);

		// Sent only while the node's wins are between 1 and WinsToMaster.
		if (this._questMap.SelectedNode.Wins > 0 && this._questMap.SelectedNode.Wins <= this._questMap.SelectedNode.WinsToMaster)
		{
			this._synergyProxy.SendGameTelemetryEvent(2403, SynergyTrackingEventKey.UPSIGHT_BATTLE_OUTCOME, didWin.ToString(),
													                            SynergyTrackingEventKey.UPSIGHT_BATTLE_DATA, mapData,
													                            SynergyTrackingEventKey.UPSIGHT_PLAYER_LEVEL, this._domain.Player.Level.ToString());				
		}

		var bossMap = this._questMap as MapStatusDO;
		// Marks the first win on a boss node for maps that also have a grind node.
		if (didWin && bossMap != null && bossMap.GrindNode != null && this._questMap.SelectedNode.Wins == 1 && this._questMap.SelectedNode == bossMap.BossNode)
		{
			this._synergyProxy.SendGameTelemetryEvent(2457, SynergyTrackingEventKey.UPSIGHT_BATTLE_DATA, mapData);
		}
		// Grind nodes also report each unit and rune reward on a win.
		if (this._questMap.SelectedNode.IsGrindNode)
		{
			this._synergyProxy.SendGameTelemetryEvent(2456, SynergyTrackingEventKey.UPSIGHT_BATTLE_OUTCOME, didWin ? "1" : "0", 
			                                          SynergyTrackingEventKey.UPSIGHT_BATTLE_ATTEMPTS, (this._questMap.SelectedNode.Wins + this._questMap.SelectedNode.Losses).ToString(),
			                                          SynergyTrackingEventKey.UPSIGHT_BATTLE_DATA, mapData);
			if (didWin)
			{
				foreach (UnitDO reward in this._domain.BattleResult.UnitRewards)
				{
					this._synergyProxy.SendGameTelemetryEvent(2455, SynergyTrackingEventKey.UPSIGHT_BATTLE_DATA, reward.UnitDef.Rarity.ToString(),
					                                          SynergyTrackingEventKey.UPSIGHT_CUSTOM_DATA_1, "Unit: " + reward.UnitDefinitionId.ToString(),
					                                          SynergyTrackingEventKey.UPSIGHT_BATTLE_ATTEMPTS, mapData);
				}
				foreach (RuneDO reward in this._domain.BattleResult.RuneRewards)
				{
					this._synergyProxy.SendGameTelemetryEvent(2455, SynergyTrackingEventKey.UPSIGHT_BATTLE_DATA, reward.Rarity.ToString(),
					                                          SynergyTrackingEventKey.UPSIGHT_CUSTOM_DATA_1, "Rune: " + reward.DefinitionId,
					                                          SynergyTrackingEventKey.UPSIGHT_BATTLE_ATTEMPTS, mapData);
				}
			}
		}

		BattleDataReady();
	}

	/// <summary>
	/// Builds the battle from replay data, where the ally side plays the player and the enemy side
	/// the opponent. Unit handles are merged player first, then opponent. Ownership moves to the
	/// battle system here, so UIC_Hide will not release them.
	/// </summary>
	protected void BattleDataReadyFromReplay()
	{
		// load scene and battle data
		List<ResourceHandle> unitHandles = new List<ResourceHandle>();
		unitHandles.AddRange(PlayerUnitHandleList);
		unitHandles.AddRange(OpponentUnitHandleList);
		
		Dictionary<string, ResourceHandle> unitHealthBars = new Dictionary<string, ResourceHandle>();
		foreach (KeyValuePair<string, ResourceHandle> kvp in _playerHealthBars)
		{
			unitHealthBars.Add(kvp.Key, kvp.Value);
		}
		foreach (KeyValuePair<string, ResourceHandle> kvp in _opponentHealthBars)
		{
			unitHealthBars.Add(kvp.Key, kvp.Value);
		}
		
		var battleSystemData = new BattleSystemData()
		{
			Id = this._domain.BattleReplay.Id,
			unitBattleDataLookup = this._domain.BattleReplay.UnitBattleDataCollection.LookUpUnitBattleHealthForUnit,

			Opponent = this._domain.BattleReplay.EnemySide,
			enemySquadCells = this._domain.BattleReplay.EnemySide.OpponentSquads.Cells,
			enemyGiantUnit = string.IsNullOrEmpty(this._domain.BattleReplay.EnemySide.OpponentSquads.GiantUnitId) ? null : this._domain.BattleReplay.EnemySide.GetUnitByUuid(this._domain.BattleReplay.EnemySide.OpponentSquads.GiantUnitId),
			enemyUnitLookup = this._domain.BattleReplay.EnemySide.GetUnitByUuid,
			enemyUnitBattleDataLookup = this._domain.BattleReplay.UnitBattleDataCollection.LookUpUnitBattleHealthForEnemy,

			// Player is on the 'right' in the replay.
			playerSquadCells = this._domain.BattleReplay.AllySide.OpponentSquads.Cells,
			playerGiantUnit = string.IsNullOrEmpty(this._domain.BattleReplay.AllySide.OpponentSquads.GiantUnitId) ? null : this._domain.BattleReplay.AllySide.GetUnitByUuid(this._domain.BattleReplay.AllySide.OpponentSquads.GiantUnitId),
			playerUnitLookup = this._domain.BattleReplay.AllySide.GetUnitByUuid,
			playerUnitBattleDataLookup = this._domain.BattleReplay.UnitBattleDataCollection.LookUpUnitBattleHealthForPlayer,

			BattleActions = this._domain.BattleReplay.BattleTimeline,
			Result = this._domain.BattleReplay.Result,
			ResultReason = _domain.BattleReplay.ResultReason,
			PlayerRunes = _domain.BattleReplay.Runes,
			PlayerUnitRunes = _domain.BattleReplay.UnitRunes,
			OpponentRunes = _domain.BattleReplay.EnemyRunes,
			OpponentUnitRunes = _domain.BattleReplay.EnemyUnitRunes
		};

		this._needCleanupOnExit = false;
		this._battleSystem.SetBattleData(battleSystemData,
		                                 unitHandles,
		                                 unitHealthBars,
		                                 this._battleEnvironmentHandle,
		                                 this._battleTextureCollection,
		                                 this._currentBattleMode,
		                                 false);

		this._battleSystem.LoadBattleData(BattleSystemDataLoaded);
	}

	private void LogErrorAndShowServiceFailedMessage()
	{
		// The failure message soft-reboots the app when dismissed.
		this._messageManager.ShowServiceFailedMessage(_lifecycleController.SoftReboot);
		this._logger.LogError(this, "Not able to begin battle replay, the BattleResultDO instance in Domain is null. This could be the result of a failed attempted to call _doBattleHelper.UpdateDomain()");
	}
	
	/// <summary>
	/// Builds the battle from the fight result the service left in the domain. Player units come
	/// from the current squad and roster, and opponent units and runes come from the result.
	/// </summary>
	protected void BattleDataReady()
	{
		if (this._domain.BattleResult == null)
		{
			this.LogErrorAndShowServiceFailedMessage();
			return;
		}
		
		// load scene and battle data
		List<ResourceHandle> unitHandles = new List<ResourceHandle>();
		unitHandles.AddRange(PlayerUnitHandleList);
		unitHandles.AddRange(OpponentUnitHandleList);
		
		Dictionary<string, ResourceHandle> unitHealthBars = new Dictionary<string, ResourceHandle>();
		foreach (KeyValuePair<string, ResourceHandle> kvp in _playerHealthBars)
		{
			unitHealthBars.Add(kvp.Key, kvp.Value);
		}
		foreach (KeyValuePair<string, ResourceHandle> kvp in _opponentHealthBars)
		{
			unitHealthBars.Add(kvp.Key, kvp.Value);
		}
		
		var battleSystemData = new BattleSystemData()
		{
			Id = this._domain.BattleResult.Id,
			unitBattleDataLookup = this._domain.BattleResult.UnitBattleDataCollection.LookUpUnitBattleHealthForUnit,

			Opponent = this._domain.BattleResult.Opponent,
			enemySquadCells = this._domain.BattleResult.Opponent.OpponentSquads.Cells,
			enemyGiantUnit = string.IsNullOrEmpty(this._domain.BattleResult.Opponent.OpponentSquads.GiantUnitId) ? null : this._domain.BattleResult.Opponent.GetUnitByUuid(this._domain.BattleResult.Opponent.OpponentSquads.GiantUnitId),
			enemyUnitLookup = this._domain.BattleResult.Opponent.GetUnitByUuid,
			enemyUnitBattleDataLookup = this._domain.BattleResult.UnitBattleDataCollection.LookUpUnitBattleHealthForEnemy,

			playerSquadCells = this._domain.Squads.CurrentSquad.Cells,
			playerGiantUnit = string.IsNullOrEmpty(this._domain.Squads.CurrentSquad.GiantUnitId) ? null : this._domain.Roster.GetUnitByUuid(this._domain.Squads.CurrentSquad.GiantUnitId),
			playerUnitLookup = this._domain.Roster.GetUnitByUuid,
			playerUnitBattleDataLookup = this._domain.BattleResult.UnitBattleDataCollection.LookUpUnitBattleHealthForPlayer,

			BattleActions = this._domain.BattleResult.BattleTimeline,
			Result = this._domain.BattleResult.Result,
			ResultReason = _domain.BattleResult.ResultReason,
			PlayerRunes = _domain.BattleResult.Runes,
			PlayerUnitRunes = _domain.BattleResult.UnitRunes,
			OpponentRunes = _domain.BattleResult.EnemyRunes,
			OpponentUnitRunes = _domain.BattleResult.UnitEnemyRunes,

			GameChangerEffects = _domain.BattleResult.GameChangerEffects
		};

		this._battleSystem.SetBattleData(battleSystemData, unitHandles, unitHealthBars, this._battleEnvironmentHandle, this._battleTextureCollection, this._currentBattleMode, true);
		this._battleSystem.LoadBattleData(BattleSystemDataLoaded);
	}
	
	/// <summary>
	/// Runs once the battle system has loaded its data. It passes the battle system, textures,
	/// victory/defeat resources and transition info to BattleScreenState, with a profile name for
	/// the mode. CleanUp(true) then returns the overlays but leaves the unit prefabs to the battle.
	/// </summary>
	protected void BattleSystemDataLoaded(BattleSystem bs)
	{
		this._needCleanupOnExit = false;

		BattleTransitionInfo transitionInfo = new BattleTransitionInfo()
		{
			BattleMode = this._currentBattleMode,
			PvpEvent = this._currentGameEvent,
			Map = this._questMap,
			Outcome = this._domain.BattleResult.Result,
			RetryCount = this.HasTransitionInfoItem(RETRY_COUNT_KEY) ? (int)this.GetTransitionInfoItem(RETRY_COUNT_KEY) : 0
		};

		var battleData = new Hashtable()
		{
			{"BattleMessageTextures", this._battleTextureCollection},
			{"BattleSystem", bs},
			{"VictoryDefeatResources", this._victoryDefeatResources},
			{"BATTLE_TRANSITION_INFO", transitionInfo},
		};

		if (this._currentBattleMode == BattleMode.REPLAY)
		{
			Profile.StartProfile("ReplayFightStarted");
			battleData.Add("battleprofile", "ReplayFightStarted");
			this._stateController.EnterState<BattleScreenState>(battleData, BusyOverlay.BusyOverlayMode.disabled, 0.0f, "CLICKCATCHER_WAIT");
		}
		else if (this._currentBattleMode == BattleMode.PVP)
		{
			Profile.StartProfile("PVPFightStarted");
			battleData.Add("battleprofile", "PVPFightStarted");
			this._stateController.EnterState<BattleScreenState>(battleData, BusyOverlay.BusyOverlayMode.disabled, 0.0f, "CLICKCATCHER_WAIT");
		}
		else if (this._currentBattleMode == BattleMode.PVP_EVENT)
		{
			Profile.StartProfile("PVPEventFightStarted");
			battleData.Add("battleprofile", "PVPEventFightStarted");
			battleData.Add("current-game-event", _currentGameEvent);
			this._stateController.EnterState<BattleScreenState>(battleData, BusyOverlay.BusyOverlayMode.disabled, 0.0f, "CLICKCATCHER_WAIT");
		}
		else // PVE
		{
			Profile.StartProfile("PVEFightStarted");
			battleData.Add("battleprofile", "PVEFightStarted");
			this._stateController.EnterState<BattleScreenState>(battleData, BusyOverlay.BusyOverlayMode.disabled, 0.0f, "CLICKCATCHER_WAIT");
		}

		this.CleanUp(true);
	}
	
	private void HandleRefresh(iGUIElement caller = null)
	{

		// Clearing ReadyToFight makes another press do nothing until the next opponent has fully
		// loaded.
		if (!ReadyToFight)
		{
			return;
		}
		
		ReadyToFight = false;
		
		this._audioSystem.PlayUIButtonClick();
		
		_synergyProxy.SendGameTelemetryEvent(2407, SynergyTrackingEventKey.KEY_2, this._domain.Matchmaking.GetCurrentPVPOpponent().Opponent.TrophiesGain.ToString(), 
												   SynergyTrackingEventKey.KEY_3, this._domain.Matchmaking.GetCurrentPVPOpponent().Opponent.TrophiesLost.ToString(), 
				                                   SynergyTrackingEventKey.KEY_4, this._domain.Player.Level.ToString());
		
		ResetOpponent();
		FindBattleOpponent();
	}

	/// <summary>
	/// Input stays blocked from here until HandleUnitRefreshComplete. The player's old overlays,
	/// health bars and unit prefabs are released before the squad is placed again. Replays place
	/// the replay's ally side instead of the player's current squad.
	/// </summary>
	void InstantiatePlayerSquad()
	{
		AsyncBlockInput();
		CleanSmartObjects(ref _playerSmartObjectReference);
		CleanHandles(ref _playerHealthBars);
		CleanHandles(ref PlayerUnitHandleList);
		
		bool isReplay = this._currentBattleMode == BattleMode.REPLAY;

		var squad = isReplay ? _domain.BattleReplay.AllySide.OpponentSquads : _domain.Squads.CurrentSquad;
		var battleDataCollection = isReplay ? _domain.BattleReplay.UnitBattleDataCollection : _domain.Matchmaking.UnitBattleDataCollection;
		
		// OnUnitResourceLoaded compares PlayerUnitHandleList.Count against this value.
		this.InitializedPlayerCount = squad.NumberOfUnitsInSquad;
		
		_domain.Matchmaking.UnitBattleDataCollection.SetPlayerSquadIndex(_domain.Squads.CurrentSquadIndex);
		
		if (squad.IsEmpty == false)
		{
			if (string.IsNullOrEmpty(squad.GiantUnitId) == false)
			{
				var unit = isReplay ? _domain.BattleReplay.AllySide.GetUnitByUuid(squad.GiantUnitId) : _domain.Roster.GetUnitByUuid(squad.GiantUnitId);
				var data = battleDataCollection.LookUpUnitBattleHealthForPlayer(squad.GiantUnitId);
				
				// A giant goes on the grid's dedicated giant marker, not a cell.
				if (unit != null && unit.UnitDef != null && string.IsNullOrEmpty(unit.UnitDef.UnitPrefab) == false)
				{
					SetupUnit(unit, data, this.CombatGrid.PlayerGiantPosition.gameObject, PlayerUnitHandleList, _playerHealthBars);
				}
				else
				{
					this._logger.LogWarning(this, "No unit def or no unit prefab found for GIANT unit " + _domain.Squads.CurrentSquad.GiantUnitId);
				}
			}
			
			// Initialize the units
			for (int i = 0; i < squad.Cells.Count; i++)
			{
				// Empty cells have no UUID and are skipped.
				if (string.IsNullOrEmpty(squad.Cells[i].UUID))
				{
					continue;
				}
				
				var cell = squad.Cells[i];
				
				var uuid = cell.UUID;
				
				var unit = isReplay ? _domain.BattleReplay.AllySide.GetUnitByUuid(uuid) : _domain.Roster.GetUnitByUuid(uuid);
				
				var data = battleDataCollection.LookUpUnitBattleHealthForPlayer(uuid);
				
				if (unit == null || unit.UnitDef == null || string.IsNullOrEmpty(unit.UnitDef.UnitPrefab))
				{
					this._logger.LogWarning(this, "No unit def or no unit prefab found for unit " + uuid);
					continue;
				}

				// Each unit's marker comes from its grid cell coordinates.
				var marker = this.CombatGrid.GetPlayerPos(cell.x, cell.y);
				
				SetupUnit(unit, data, marker, PlayerUnitHandleList, _playerHealthBars);
			}
		}
		//this covers the situation where the opponent has updated before the player, as well as where the opponent had an empty squad
		else if (OpponentUnitHandleList.Count == InitializedOpponentCount)	
		{
			HandleUnitRefreshComplete();
		}
		
		SmartObjectUtil.RefreshRectAfterOneFrame(Elements.overlayContainer);

		//covers the situation where the player is updated after the opponent
		if (_findOpponentSucceeded == true)
		{
			foreach (UnitOverlaySmartElements overlay in _opponentSmartObjectReference)
			{
				overlay.SetBattleData(battleDataCollection.LookUpUnitBattleHealthForEnemy(overlay.Unit.UUID));
			}
		}
	}

	/// <summary>
	/// Refreshes each player overlay's battle data in place without reloading prefabs. A UUID with
	/// no overlay is only logged.
	/// </summary>
	void UpdatePlayerSquad()
	{
		bool isReplay = this._currentBattleMode == BattleMode.REPLAY;
		
		var squad = isReplay ? _domain.BattleReplay.AllySide.OpponentSquads : _domain.Squads.CurrentSquad;
		var battleDataCollection = isReplay ? _domain.BattleReplay.UnitBattleDataCollection : _domain.Matchmaking.UnitBattleDataCollection;

		foreach (var uuid in squad.UnitUUIDs)
		{
			var unitOverlay = _playerSmartObjectReference.Find(overlay => { return overlay.Unit.UUID == uuid; });
			if (unitOverlay != null)
			{
				unitOverlay.SetBattleData(battleDataCollection.LookUpUnitBattleHealthForPlayer(uuid));
			}
			else
			{
				this._logger.LogWarning(this, "No overlay found for unit: " + uuid);
			}
		}

		_isPlayerSquadUpdated = true;
	}
	
	/// <summary>
	/// Requests the unit prefab and a circular health bar together, so OnUnitResourceLoaded
	/// receives both in one collection. The list passed in tells which side the unit belongs to.
	/// </summary>
	void SetupUnit(UnitDO unit,
				   UnitBattleDataDO battleData, 
				   GameObject marker,
				   List<ResourceHandle> unitHandleList,
				   Dictionary<string, ResourceHandle> unitHealthBars)
	{
		var requestedResources = new List<String>()
		{
			unit.UnitDef.UnitPrefab,
			CIRCULAR_HEALTH_BAR_ALPHA
		};

		_resourceCache.GetResources(requestedResources, delegate(ResourceCollection resourceCollection, List<object> extraPayload)
		{
			OnUnitResourceLoaded(resourceCollection, unitHandleList, unit, battleData, marker, unitHealthBars);
		}, null, null, null, true);
	}
	
	/// <summary>
	/// Puts the health bar at the unit's marker for it, parents it to the unit and resets its
	/// scale. Only Nexus enemies start with their stored health, so PercentHealth 0.4 shows 40. A
	/// missing marker or base data only logs, and the bar is left unplaced.
	/// </summary>
	private void AddCircularHealthBarToUnit(GameObject circularHealthBarGO,
	                                        string uuid,
	                                        GameObject unitGO,
	                                        UnitBattleDataDO data,
	                                        bool isEnemy)
	{
		Transform circularHealthBartTransform = circularHealthBarGO.transform;

		Vector3 location;

		CharacterBaseData characterBaseData = unitGO.GetComponentInChildren<CharacterBaseData>();

		if (characterBaseData != null)
		{
			if (characterBaseData.CircularHealthBarLocationMarker != null)
			{
				location = characterBaseData.CircularHealthBarLocationMarker.transform.position;
			}
			else
			{
				this._logger.LogError(this, "CircularHealthBarLocationMarker is missing for unit: " + uuid);
				return;
			}
		}
		else
		{
			this._logger.LogError(this, "CharacterBaseData is missing for unit: " + uuid);
			return;
		}
		
		circularHealthBartTransform.position = location;
		circularHealthBartTransform.parent = unitGO.transform;
		circularHealthBartTransform.localScale = Vector3.one;
		
		CircularHealthBar circularHealthBar = circularHealthBarGO.GetComponentInChildren<CircularHealthBar>();
		circularHealthBar.Reset();

		if (data != null && isEnemy && this._currentBattleMode == BattleMode.PVE_NEXUS)
		{
			circularHealthBar.HealthPercentage = data.PercentHealth * 100f;
		}
	}

	private void OnUnitResourceLoaded(ResourceCollection resourceCollection,
	                                  List<ResourceHandle> unitHandleList,
	                                  UnitDO unit,
	                                  UnitBattleDataDO battleData,
	                                  GameObject marker,
	                                  Dictionary<string, ResourceHandle> unitHealthBars)
	{
		// The screen may have been hidden during the load, so everything in the collection is
		// released.
		if (this._exitCalled == true)
		{
			this._logger.Log(this, "Discarding unit resource because the screen is exiting");
			
			resourceCollection.ReleaseAll();
			return;
		}
		
		var unitPrefabHandle = resourceCollection.GetFirst(unit.UnitDef.UnitPrefab);
		// The handle joins the side's list before the null check.
		unitHandleList.Add(unitPrefabHandle);
		
		GameObject unitPrefab = (GameObject)unitPrefabHandle.Get();
		if (unitPrefab == null)
		{
			this._logger.LogError(this, "Error: Unit pool contains references to something that was destroyed externally. Keep track of what was occuring before");
			return;
		}
		
		unitPrefab.transform.parent = marker.transform;
		unitPrefab.transform.position = marker.transform.position;
		unitPrefab.transform.rotation = marker.transform.rotation;
		
		var uac = unitPrefab.GetComponent<UnitActionsController>();

		// A unit with battle data and 0 health is shown without its mesh. A unit without battle
		// data is always shown.
		uac.ToggleUnitMesh(battleData == null || battleData.Health > 0);

		var unitBase = uac.unitCharacterBase;
		
		// Once the base prefab loads, the base is oriented, counted for replays, and given its
		// health bar, keyed by UUID.
		unitBase.SetUnitBasePrefabName(unit.UnitDef.BasePrefab, delegate()
		{
			unitBase.OrientBaseToZAxis();
			BaseLoadedCallback();
			
			var circularHealthBarHandle = resourceCollection.GetFirst(CIRCULAR_HEALTH_BAR_ALPHA);
			
			if (circularHealthBarHandle != null)
			{
				unitHealthBars.Add(unit.UUID, circularHealthBarHandle);
				AddCircularHealthBarToUnit((GameObject)circularHealthBarHandle.Get(), unit.UUID, unitPrefab, battleData, unitHandleList == OpponentUnitHandleList);
			}
			else
			{
				this._logger.LogError(this, "circularResource was null for unit id: " + unit.UUID + " with definition id: " + unit.UnitDefinitionId + " def name: " + unit.UnitDef.DefaultName);
			}
		});

		unitBase.SetFactionPrefabName(unit.UnitDef.FactionPrefab, delegate()
		{
			unitBase.OrientBaseToZAxis();
		});
		
		if (unit.UnitDef.Giant == true)
		{
			// Giants are doubled in size and raised by twice the base offset. An offset of 0.5
			// puts the unit at y = 1.0 above its marker.
			unitPrefab.transform.localScale *= 2f;
			unitPrefab.transform.localPosition = new Vector3(0, (uac.BaseToCharacterOffset * 2f), 0);
		}

		// Each unit gets a pooled overlay whose click opens the unit card. The card is read-only
		// for PVE and Nexus opponents.
		UnitOverlaySmartElements smartElements = SmartObjectUtil.PushListItemWithAllocatedElement<UnitOverlaySmartElements>
			(Elements.overlayContainer, _playerInfoSmartObjectPool.GetElement());
		smartElements.SetData(unit, battleData, unitPrefab, Elements.overlayMasterContainer,
							   delegate
							   {
								   ShowUnitDetails(unit, unitHandleList == OpponentUnitHandleList && (this._currentBattleMode == BattleMode.PVE || this._currentBattleMode == BattleMode.PVE_NEXUS));
							   });

		if (unitHandleList == OpponentUnitHandleList)
		{
			_opponentSmartObjectReference.Add(smartElements);
		}
		else
		{
			_playerSmartObjectReference.Add(smartElements);
		}
		
		
		// Whichever side finishes last triggers completion. A side still at -1 cannot match.
		bool unitRefreshComplete = 
			this.PlayerUnitHandleList.Count == this.InitializedPlayerCount && 
			this.OpponentUnitHandleList.Count == this.InitializedOpponentCount;
		
		if (unitRefreshComplete == true)
		{
			HandleUnitRefreshComplete();
		}
	}

	/// <summary>
	/// Frees input and allows Fight, collects unit controllers, fills the PvP or PVE panels, and
	/// plays a boss fly-by if the opponent has bosses.
	/// </summary>
	private void HandleUnitRefreshComplete()
	{
		UnblockInput();
		this.ReadyToFight = true;
		BuildUACList();

		if (this._currentBattleMode == BattleMode.PVP || this._currentBattleMode == BattleMode.PVP_EVENT)
		{
			OpponentsDO pVPOpponent = this._domain.Matchmaking.Opponents[0];
			SetupPvpUiElements(pVPOpponent);
		}
		else if (this._currentBattleMode == BattleMode.PVE || this._currentBattleMode == BattleMode.PVE_NEXUS)
		{
			this.SetupPveUiElements();
		}
		
		this.Elements.MatchmakingInfoButton.passive = false;

		// play camera animation if there's a boss in one of the squads
		List<string> BossUnitList = new List<string>();
		bool giantUnitIsPartOfSquadCells = false;

		// Replays read bosses and the giant from the enemy side. Other modes read them from the
		// first matchmaking opponent.
		if (this._currentBattleMode == BattleMode.REPLAY)
		{
			BossUnitList = this._domain.BattleReplay.EnemySide.GetBossUnitIds();

			if (string.IsNullOrEmpty(this._domain.BattleReplay.EnemySide.OpponentSquads.GiantUnitId) == false)
			{
				giantUnitIsPartOfSquadCells = true;
			}
		}
		else
		{
			BossUnitList = this._domain.Matchmaking.Opponents[0].GetBossUnitIds();
			
			if (string.IsNullOrEmpty(this._domain.Matchmaking.Opponents[0].OpponentSquads.GiantUnitId) == false)
			{
				giantUnitIsPartOfSquadCells = true;
			}
		}
		
		if (BossUnitList.Count > 0)
		{
			this.cameraAnimation = Camera.main.gameObject.GetComponent<UnityEngine.Animation>();
			
			string currentAnimation = string.Empty;
			
			// Random.Range with ints excludes the upper bound, so squads with a giant get
			// animation 1 or 2 and others get 4 or 5.
			if (giantUnitIsPartOfSquadCells == true)
			{
				currentAnimation = BOSS_CAMERAFLY_ANIMATION + UnityEngine.Random.Range(1, 3);
			}
			else
			{
				currentAnimation = BOSS_CAMERAFLY_ANIMATION + UnityEngine.Random.Range(4, 6);
			}

			_logger.Log(this, "BattleMatchmakingScreenView BossCamera:" + currentAnimation);
			// The info button stays passive until UIC_Update sees the animation end.
			this.cameraAnimation.transform.position = this.CombatGrid.transform.position;
			this.Elements.MatchmakingInfoButton.passive = true;
			this.cameraAnimation.Play(currentAnimation);
		}
	}

	private void FindBattleOpponent()
	{
		// Asks for the player named in the transition info if any. Only events send their event
		// id.
		this._findPlayerService.Call(new ServiceActions()
		                             {
										 Failed = FindOpponentFailed,
	                                     Succeeded = FindOpponentSucceeded
		                             }, new MatchMakingRequest()
		                             {
										 EnemyPlayerId = this.GetTransitionInfoItemString(OpponentIDInfoKey),
		                                 EventId = (this._currentBattleMode == BattleMode.PVP_EVENT) ? this._currentGameEvent.Id : string.Empty
		                             });
	}
	
	private void FindPVENodeOpponent()
	{
		// Gets the squad for the selected map node. Only Nexus maps send an event id.
		this._getSquadForNodeService.Call(new ServiceActions()
		                                  {
												 Failed = FindOpponentFailed,
			                                     Succeeded = FindOpponentSucceeded
		                                  }, new PVESquadRequest()
		                                  {
												 MapId = this._questMap.Id,
		                                         Step = this._questMap.SelectedNode.Step,
			                                     EventId = (this._currentBattleMode == BattleMode.PVE_NEXUS) ? ((NexusMapDO)this._questMap).NexusEvent.Id : string.Empty
		                                  });
	}

	private void AttemptToRecoverFromBadMatchmakingData(string errorMessage)
	{
		// Frees input and leaves for the main screen when the opponent's data cannot be placed.
		this._logger.LogError(this, "Bad matchmaking data is causing us to leave the current matchmaking screen: " + errorMessage);
		UnblockInput();
		this._stateController.EnterState<MainScreenState>(null, BusyOverlay.BusyOverlayMode.rotatingTips, 0.0f, "CLICKCATCHER_WAIT");
	}
	
	private void FindOpponentSucceeded()
	{
		// Ignored once the screen is hiding or its root is gone.
		if (_exitCalled || Root == null || Root.gameObject == null)
		{
			return;
		}
		
		_findOpponentSucceeded = true;
		
		//covers the situation where the opponent updates before the player squad is updated
		if (!_isPlayerSquadUpdated)
		{
			UpdatePlayerSquad();
		}
		
		OpponentsDO activeBattleOpponent = null;
		UnitBattleDataCollectionDO battleDataCollection = null;
		
		if (this._currentBattleMode == BattleMode.REPLAY)
		{
			activeBattleOpponent = _domain.BattleReplay.EnemySide;
			battleDataCollection = _domain.BattleReplay.UnitBattleDataCollection;
		}
		else
		{
			activeBattleOpponent = _domain.Matchmaking.Opponents[0];
			battleDataCollection = _domain.Matchmaking.UnitBattleDataCollection;
		}

		// The opponent count is every cell plus one for a giant. Four cells and a giant give 5.
		this.InitializedOpponentCount = activeBattleOpponent.OpponentSquads.Cells.Count;

		// Initialize the giant
		if (string.IsNullOrEmpty(activeBattleOpponent.OpponentSquads.GiantUnitId) == false)
		{
			InitializedOpponentCount++;

			var unit = activeBattleOpponent.GetUnitByUuid(activeBattleOpponent.OpponentSquads.GiantUnitId);
			var data = battleDataCollection.LookUpUnitBattleHealthForEnemy(activeBattleOpponent.OpponentSquads.GiantUnitId);

			if (unit != null)
			{
				SetupUnit(unit, data, this.CombatGrid.OpponentGiantPosition.gameObject, OpponentUnitHandleList, _opponentHealthBars);
			}
			else
			{
				AttemptToRecoverFromBadMatchmakingData("Opponent's giant unit could not be found.");
				return;
			}
		}
		
		// Initialize the units
		foreach (SquadCellDO cell in activeBattleOpponent.OpponentSquads.Cells)
		{
			UnitDO unit = activeBattleOpponent.GetUnitByUuid(cell.UUID);

			if (unit == null)
			{
				this._logger.Log(this, "Unit is null");
				AttemptToRecoverFromBadMatchmakingData("Opponent's Unit in cell " + cell.x + ", " + cell.y + " is null");
				return;
			}

			if (unit.UnitDef == null)
			{
				this._logger.Log(this, "Unit is definition null");
				AttemptToRecoverFromBadMatchmakingData("Opponent's Unit Definition in cell " + cell.x + ", " + cell.y + " is null");
				return;
			}

			var data = battleDataCollection.LookUpUnitBattleHealthForEnemy(cell.UUID);
			var markerObject = this.CombatGrid.GetOpponentPos(cell.x, cell.y);
			
			SetupUnit(unit, data, markerObject, OpponentUnitHandleList, _opponentHealthBars);
		}

		// Initialize runes
		List<RuneDO> opponentActiveRunes = activeBattleOpponent.Opponent != null ? activeBattleOpponent.Opponent.Runes : null;
		if (opponentActiveRunes != null)
		{
			SortRunes(ref opponentActiveRunes);
		}
		for (int i = 0; i < 3; ++i)
		{
			Elements.SetOpponentRune(opponentActiveRunes != null && i < opponentActiveRunes.Count ? opponentActiveRunes[i] : null, i);
		}
		SmartObjectUtil.RefreshRectAfterOneFrame(Elements.OpponentRuneContainer);

		// Load guild icon
		if (_guildHelper.IsPlayerAGuildMember())
		{
			ResourceCacheUtil.LoadTextureIntoIGUIImage(this._domain.GuildIconList.GetIconAtIndex(this._domain.Player.Guild.Icon), this.Elements.playerGuildIcon, _textureHandles);
		}

		if (activeBattleOpponent.Opponent != null && activeBattleOpponent.Opponent.OtherPlayerGuildInfo != null)
		{
			ResourceCacheUtil.LoadTextureIntoIGUIImage(this._domain.GuildIconList.GetIconAtIndex(activeBattleOpponent.Opponent.OtherPlayerGuildInfo.GuildIcon), this.Elements.opponentGuildIcon, _textureHandles);
		}

		// A count of 0 or more is appended to the label, as in "(3)". A negative count leaves the
		// plain label.
		if (activeBattleOpponent.RemainingNexts >= 0)
		{
			this.Elements.RefreshButtonLabel.label.text = _localizationManager.Localize("BUTTON_MATCHMAKING_NEXT") + " (" + activeBattleOpponent.RemainingNexts + ")";
		}
		
		if (activeBattleOpponent.RemainingNexts == 0)
		{
			//temporarily set these labels to disabled - halfway between enabled value (2f) and disabled value (1.1f)
			this.Elements.refreshButton.dontAllowMouseOver();
			this.Elements.refreshButton.passive = true;
			
			this.Elements.refreshButton.setOpacity(1.1f);
		}
		else
		{
			this.Elements.refreshButton.allowMouseOver();
			this.Elements.refreshButton.passive = false;
			
			this.Elements.refreshButton.setOpacity(2f);
		}

	}

	/// <summary>
	/// Shows the first opponent's difficulty relative to the selected squad, indexed by squad
	/// index.
	/// </summary>
	private void UpdateOpponentDifficulty()
	{
		if (_domain.Matchmaking.Opponents.Count > 0)
		{
			Elements.SetDifficultSquadDifficulty(_domain.Matchmaking.Opponents[0].OpponentSquads.RelativeDifficulty[_domain.Squads.CurrentSquadIndex]);
		}
	}
	
	/// <summary>
	/// Leaderboard and invalid-event errors show a failure message and return home. Expired events
	/// show an ended message and return to the main screen. Anything else soft-reboots after the
	/// message.
	/// </summary>
	private void FindOpponentFailed(string e)
	{
		if (e.Contains("LEADERBOARDMATCHMAKINGERROR") || e.Contains(BattleMatchmakingScreenView.INVALID_EVENT_ERROR))
		{
			this._messageManager.ShowServiceFailedMessageAndReturnHome();
		}
		else if (e.Contains(BattleMatchmakingScreenView.EVENT_EXPIRED_ERROR))
		{
			this._messageManager.ShowMessage(string.Empty, this._localizationManager.Localize("PVP_EVENT_ENDED"), () =>
			{
				this._stateController.EnterState<MainScreenState>(null, BusyOverlay.BusyOverlayMode.rotatingTips, 0.0f, "CLICKCATCHER_WAIT");
			}, string.Empty, false);
		}
		else
		{
			this._logger.LogError(this, "Couldn't load opponent from server for " + _currentBattleMode.ToString() + " mode.");
			this._messageManager.ShowServiceFailedMessage(_lifecycleController.SoftReboot);
		}
	}

	private void SetupPveUiElements()
	{
		this.Elements.rewardsContainer.setEnabled(false);
		this.Elements.rewardsContainerNoBanners.setEnabled(false);
		
		this.Elements.DisplayMapNodeInfo(true);
		
		// While a tutorial script runs, the node info and info button stay hidden. Otherwise the
		// saved overlay state is restored.
		if (FTUEManager.Instance.IsFtueScriptInPlay())
		{
			this.Elements.MatchmakingInfoButton.label.text = _localizationManager.Localize(MORE_INFO_LOC_STRING);
			this.Elements.DisplayMapNodeInfo(false);
			this.Elements.infoButton.setEnabled(false);
		}
		else
		{
			this.Elements.DisplayMapNodeInfo(true);
			SetInfoState(StartInTacticalView);
		}

		this.Elements.retreatContainer.setEnabled(true);
		this.Elements.refreshContainer.setEnabled(false);
		this.Elements.opponentDataContainer.setEnabled(false);
		// The node screen's info button toggles the overlay from _currentlyShowingInfoOverlay, not
		// from the container's state.
		this.Elements.MatchmakingInfoButton.clickUpCallback = BlockInput(HandleMatchmakingInfo,
		                                                                 BusyOverlay.BusyOverlayMode.disabled, 0,
		                                                                 "CLICKCATCHER_WAIT");


		if (_currentBattleMode == BattleMode.PVE_NEXUS)
		{
			Elements.SetNexusMapData(_questMap as NexusMapDO);
			// Nexus maps get a countdown that refreshes every second while the screen is active.
			_coroutineCreator.StartCoroutine(UpdateNexusRemainingTimeHelper());
		}
		else
		{
			Elements.SetNodeData(_questMap, _questMap.SelectedNode);
		}

		Elements.SetMapNodeRewards(_questMap.SelectedNode.Rewards);

		UpdateOpponentDifficulty();
	}
	
	private void HandleMatchmakingInfo(iGUIElement caller)
	{
		SetInfoState(!_currentlyShowingInfoOverlay);
	}

	/// <summary>
	/// Ticks the timer label once per second. It stops if the screen goes inactive, the map stops
	/// being a Nexus map, the expiry popup is shown, or the event is no longer active and unlocked.
	/// </summary>
	private IEnumerator UpdateNexusRemainingTimeHelper()
	{
		while (Active == true && _questMap is NexusMapDO)
		{
			Elements.UpdateTimerLabel();

			var nexusEvent = ((NexusMapDO)_questMap).NexusEvent;

			if (_nexusTimeoutHelper.ShowExpiredPopupIfNecessary(nexusEvent, _nexusTimeoutHelper.DefaultContinueCallback()))
			{
				yield break;
			}

			if (!nexusEvent.IsActiveAndUnlocked)
			{
				break;
			}

			// wait until the update second
			yield return new WaitForSeconds(1.0f);
		}
	}


	/// <summary>
	/// Fills the PvP panels from the opponent and records it in the domain as opponent index 0.
	/// Banner modes sum gold, and no-banner events sum gold and XP separately. With rewards of 100
	/// gold, 50 gold and 20 XP, the banner panel shows 150, and the no-banner panel shows 150 and
	/// 20.
	/// </summary>
	private void SetupPvpUiElements(OpponentsDO opponent)
	{
		if (!CurrentPvPEventHidesBanners)
		{
			this.Elements.retreatContainer.setEnabled(false);
			this.Elements.rewardsContainer.setEnabled(!StartInTacticalView);
			this.Elements.rewardsContainerNoBanners.setEnabled(false);
			
			int rewardCount = 0;
			CurrencyRewardDO reward;
			for (int x = 0; x < opponent.CurrencyRewards.Count; x++)
			{
				reward = opponent.CurrencyRewards[x];
				
				if (reward.CurrencyType == (int)CurrencyEnum.Gold)
				{
					rewardCount += reward.Quantity;
				}
			}
			this.Elements.reward1Label.label.text = rewardCount.ToString();
		}
		else
		{
			this.Elements.retreatContainer.setEnabled(true);
			this.Elements.rewardsContainer.setEnabled(false);
			// Only show the tactical version of the data on the hud because we don't know who will earn more in the banner fight
			this.Elements.rewardsContainerNoBanners.setEnabled(!StartInTacticalView);
			
			int currencyRewardCount = 0;
			int experienceRewardCount = 0;
			CurrencyRewardDO reward;
			for (int x = 0; x < opponent.CurrencyRewards.Count; x++)
			{
				reward = opponent.CurrencyRewards[x];
				
				if (reward.CurrencyType == (int)CurrencyEnum.Gold)
				{
					currencyRewardCount += reward.Quantity;
				}
				if (reward.CurrencyType == (int)CurrencyEnum.Xp)
				{
					experienceRewardCount += reward.Quantity;
				}
			}	
			
			this.Elements.noBannerCurrencyRewardLabel.label.text = currencyRewardCount.ToString();
			this.Elements.noBannerXPRewardLabel.label.text = experienceRewardCount.ToString();
		}
	
		this.Elements.DisplayMapNodeInfo(false);
		this.Elements.opponentDataContainer.setEnabled(true);
		
		this.Elements.reward2Label.label.text = opponent.Opponent.TrophiesGain.ToString();
		this.Elements.defeatLabel.label.text = opponent.Opponent.TrophiesLost.ToString();
		
		_domain.CurrentPVPOpponent.PlayerId = opponent.Opponent.Id;
		_domain.CurrentPVPOpponent.PlayerName = opponent.Opponent.Name;
		_domain.CurrentPVPOpponent.MatchmakingOpponentsIndex = 0;
		
		this.Elements.opponentNameLabel.setEnabled(true);

		
		this.Elements.infoButton.label.text = (this._currentlyShowingInfoOverlay) ? _localizationManager.Localize(LESS_INFO_LOC_STRING) : _localizationManager.Localize(MORE_INFO_LOC_STRING);

		this.Elements.vsLabel.label.text = _localizationManager.Localize("BATTLE_SUMMARY_VS");
		
		this.Elements.refreshContainer.setEnabled(true);	
		
		bool isOpponentInAGuild = opponent.Opponent.OtherPlayerGuildInfo != null;
		bool isPlayerInAGuild = _guildHelper.IsPlayerAGuildMember();
		
		if (isOpponentInAGuild)
		{
			this.Elements.opponentNameLabel.enabled = false;
			this.Elements.opponentNameWithGuildContainer.enabled = true;
			
			this.Elements.opponentGuildNameLabel.label.text = opponent.Opponent.OtherPlayerGuildInfo.GuildName;
			
			// set Guild rank if guild event
			if (_currentGameEvent != null && _currentGameEvent.GuildEvent)
			{
				if (opponent.Opponent.OtherPlayerGuildInfo.GuildEventRank != -1)
				{
					Elements.opponentGuildRankContainer.enabled = true;
					// Guild ranks are zero-based, so rank 0 shows "#1". A rank of -1 hides the
					// rank.
					Elements.opponentGuildRankLabel.label.text = "#" + (opponent.Opponent.OtherPlayerGuildInfo.GuildEventRank + 1);
				}
				else
				{
					Elements.opponentGuildRankContainer.enabled = false;
				}
			}
			else
			{
				Elements.opponentGuildRankContainer.enabled = false;
			}
		}
		else
		{
			this.Elements.opponentNameLabel.enabled = true;
			this.Elements.opponentNameWithGuildContainer.enabled = false;
			Elements.opponentGuildRankContainer.enabled = false;
		}
		
		if (isPlayerInAGuild)
		{
			this.Elements.playerNameLabel.enabled = false;
			this.Elements.playerNameWithGuildContainer.enabled = true;
			
			this.Elements.playerGuildNameLabel.label.text = this._domain.Player.Guild.Name;
			
			// set Guild rank if guild event
			if (_currentGameEvent != null && _currentGameEvent.GuildEvent)
			{
				if (_domain.GuildLeaderboard.PlayerRank != -1)
				{
					Elements.playerGuildRankContainer.enabled = true;
					Elements.playerGuildRankLabel.label.text = "#" + (_domain.GuildLeaderboard.PlayerRank + 1);
				}
				else
				{
					Elements.playerGuildRankContainer.enabled = false;
				}
			}
			else
			{
				Elements.playerGuildRankContainer.enabled = false;
			}
		}
		else
		{
			this.Elements.playerNameLabel.enabled = true;
			this.Elements.playerNameWithGuildContainer.enabled = false;
			Elements.playerGuildRankContainer.enabled = false;
		}

		// Events that hide banners prefix both names with leaderboard positions.
		bool showLeaderboardPositions = CurrentPvPEventHidesBanners;
		if (!showLeaderboardPositions)
		{
			if (isOpponentInAGuild)
			{
				this.Elements.opponentNameWithGuildLabel.label.text = opponent.Opponent.Name;
			}
			else
			{
				Elements.opponentNameLabel.label.text = opponent.Opponent.Name;
			}
			
			if (isPlayerInAGuild)
			{
				Elements.playerNameWithGuildLabel.label.text = _domain.Player.Name;
			}
			else
			{
				Elements.playerNameLabel.label.text = _domain.Player.Name;
			}

		}
		else
		{
			int myPosition, opponentsPosition;
			GetLeaderboardPositionsForMyselfAndMyOpponent(opponent, out myPosition, out opponentsPosition);
			
			if (isOpponentInAGuild)
			{
				this.Elements.opponentNameWithGuildLabel.label.text = "#" + opponentsPosition + " " + opponent.Opponent.Name;
			}
			else
			{
				Elements.opponentNameLabel.label.text = "#" + opponentsPosition + " " + opponent.Opponent.Name;
			}
			
			if (isPlayerInAGuild)
			{
				Elements.playerNameWithGuildLabel.label.text = "#" + myPosition + " " + _domain.Player.Name;
			}
			else
			{
				Elements.playerNameLabel.label.text = "#" + myPosition + " " + _domain.Player.Name;
			}
		}
	}

	/// <summary>
	/// The player's position is the event rank plus one. The opponent's is their one-based place in
	/// the loaded leaderboard list, so the third entry gives 3. If the opponent is not listed, it
	/// stays at the leaderboard's total count.
	/// </summary>
	private void GetLeaderboardPositionsForMyselfAndMyOpponent(OpponentsDO opponent, out int myPosition, out int opponentsPosition)
	{
		myPosition = _domain.GameEvents.CurrentEventPlayerRank + 1;
		opponentsPosition = _domain.Leaderboard.TotalCount;
		
		int leaderboardPosition = 1;
		bool foundOpponent = false;
		
		foreach (LeaderboardPlayerDO player in _domain.Leaderboard.LeaderboardPlayers)
		{
			if (player.Id.Equals(opponent.Opponent.Id))
			{
				opponentsPosition = leaderboardPosition;
				foundOpponent = true;
				break;
			}
			
			++leaderboardPosition;
		}
		
		if (!foundOpponent)
		{
			this._logger.LogWarning(this, "Could not find opponent with ID " + opponent.Opponent.Id + " in leaderboard when trying to retrieve their leaderboard position");
		}
	}
	
	private bool StartInTacticalView
	{
		get
		{
			// A boss node always starts in the normal view. Other nodes and modes follow the saved
			// preference.
			MapStatusDO mapModel = this._questMap as MapStatusDO;
			if (mapModel != null && mapModel.BossNode == this._questMap.SelectedNode)
			{
				return false;
			}
			return _localPrefs.GetBool(PLAYER_PREFERENCE_TACTICAL_VIEW_KEY);
		}
	}

	private void OnPlayerRuneClick(iGUIElement element)
	{
		_stateController.EnterState<RunesScreenState>(null, BusyOverlay.BusyOverlayMode.rotatingTips, 0.0f, "CLICKCATCHER_WAIT");
	}
	
	/// <summary>
	/// Releases every handle, then empties the list. The ref only names the field to clear.
	/// </summary>
	private void CleanHandles(ref List<ResourceHandle> list)
	{
		foreach (ResourceHandle handle in list)
		{
			handle.Release();
		}
		
		list.Clear();
	}
	
	private void CleanHandles(ref Dictionary<string, ResourceHandle> dict)
	{
		foreach (KeyValuePair<string, ResourceHandle> kvp in dict)
		{
			kvp.Value.Release();
		}
		
		dict.Clear();
	}
	
	/// <summary>
	/// Returns each overlay object to the shared pool, then empties the list.
	/// </summary>
	private void CleanSmartObjects(ref List<UnitOverlaySmartElements> list)
	{
		foreach (UnitOverlaySmartElements smartObject in list)
		{
			this._playerInfoSmartObjectPool.CleanElement(smartObject.gameObject);
		}
		
		list.Clear();
	}
	
	/// <summary>
	/// With preserveBattlePrefabs, only the overlays are returned, because the battle now owns the
	/// units. Otherwise hidden unit meshes are shown again, then unit and health bar handles, the
	/// battle system and the environment are released, and the world scene is shown again.
	/// </summary>
	public void CleanUp(bool preserveBattlePrefabs)
	{
		CleanSmartObjects(ref _playerSmartObjectReference);
		CleanSmartObjects(ref _opponentSmartObjectReference);
		
		if (!preserveBattlePrefabs)
		{
			foreach (UnitActionsController uac in UacList)
			{
				uac.ToggleUnitMesh(true);
			}
			
			CleanHandles(ref _playerHealthBars);
			CleanHandles(ref _opponentHealthBars);
			CleanHandles(ref PlayerUnitHandleList);
			CleanHandles(ref OpponentUnitHandleList);
			
			this._battleSystem.Destroy();
			
			this._battleEnvironmentHandle.Release();
			
			this._worldSceneSystem.SetWorldElementsActive(true);
			this._worldSceneSystem.SetCurrentSceneActive(true);
		}
	}
	
	public BattleMode CurrentBattleMode
	{
		get
		{
			return this._currentBattleMode;
		}
	}

	/// <summary>
	/// Passes mission ids to the battle system when one exists. Otherwise they are only logged.
	/// </summary>
	public void HandleMissionsUpdated(List<string> missionIds)
	{
		if(_battleSystem != null)
			_battleSystem.UpdatedMissonsIds = missionIds;
		else
		{
			_logger.LogWarning(this, "Received updated missions but didn't have a battle system to save them to.");
		}
	}

	private void HideInterfaceForItemEquipPopup(bool itemEquipPopupIsVisible)
	{
		// Elements can be null here, so nothing is changed then.
		if (Elements == null)
		{
			return;
		}

		Elements.BottomButtonsContainer.enabled = !itemEquipPopupIsVisible;
		Elements.InterfaceElementsHiddenByPopupsContainer.enabled = !itemEquipPopupIsVisible;
		// Player runes are hidden under the popup. During a tutorial they show only when at least
		// one rune is active.
		Elements.DisplayPlayerRunes(!itemEquipPopupIsVisible && (!_ftueManager.IsFtueScriptInPlay() || _domain.Runes.GetActiveRunes().Count != 0));

		if (_currentBattleMode == BattleMode.PVE || _currentBattleMode == BattleMode.PVE_NEXUS)
		{
			// we don't clearly know when there's an FTUE being played
			// rest assure we'll never show bandits customers in an FTUE battle
			if(!_ftueManager.IsFtueScriptInPlay())
				Elements.DisplayMapNodeInfo(!itemEquipPopupIsVisible);
		}
	}

	public override UnityEngine.MonoBehaviour GetElementForFtue(FtueHighlightedElements elementType)
	{
		// The retreat highlight points at the top bar's home button, which is how the player
		// retreats here.
		if (elementType == FtueHighlightedElements.BattleMatchmakingScreen_FightButton)
			return Elements.fightButton;

		if (elementType == FtueHighlightedElements.BattleMatchmakingScreen_RetreatButton)
			return _globalUi.Top.Elements.HomeButton;

		return null;
	}
	
	public override UnityEngine.MonoBehaviour GetElementForFtue(FtueHiddenElements elementType)
	{
		if (elementType == FtueHiddenElements.BattleMatchmakingScreen_FightButton)
			return Elements.FightButtonContainer;
		
		if (elementType == FtueHiddenElements.BattleMatchmakingScreen_RetreatButton)
			return Elements.retreatContainer;
		
		return null;
	}
	
	public override bool TriggerButtonEvent(FtueHighlightedElements elementType)
	{
		if (elementType == FtueHighlightedElements.BattleMatchmakingScreen_FightButton)
		{
			// Returns false without fighting if units are still loading or a fight request is
			// already in flight.
			if (!ReadyToFight || FightStarted)
				return false;
			HandleFight(Elements.fightButton);
		}
		else if (elementType == FtueHighlightedElements.BattleMatchmakingScreen_RetreatButton)
		{
			HandleRetreat();
		}
		return true;
	}

	#region ItemEquipPopup
	public void OnStartedRuneDragging()
	{
		// no op
	}

	public void OnRefreshedDragPanel()
	{
		// no op
	}

	/// <summary>
	/// Plays one effect on each occupied player cell, in grid order, and one on the giant marker,
	/// taking the preloaded handles in sequence. Three occupied cells and a giant use handles 0 to
	/// 3.
	/// </summary>
	public void PlayRuneActivationFX()
	{
		int effectIndex = 0;

		foreach (CombatPositionComponent markerObject in this.CombatGrid.PlayerPositions)
		{
			if (string.IsNullOrEmpty(_domain.Squads.CurrentSquad.GetUnitAtLocation(markerObject.CellX, markerObject.CellY)))
			{
				continue;
			}

			var runeVfxHandle = this._runeActivationVFX[effectIndex++];
			GameObject vfx = (GameObject)runeVfxHandle.Get();
			if (vfx != null)
			{
				vfx.SetActive(false);
				vfx.transform.position = markerObject.transform.position;
				vfx.SetActive(true);
			}
			else
			{
				this._logger.LogWarning(this, "Unable to retrieve rune activation effect for grid (" + markerObject.CellX + ", " + markerObject.CellY + ").  Effect index = " + (effectIndex - 1) + " and we have " + _runeActivationVFX.Count + " available effects.");
			}
		}

		// Check for giant
		if (string.IsNullOrEmpty(_domain.Squads.CurrentSquad.GiantUnitId) == false)
		{
			var runeVfxHandle = this._runeActivationVFX[effectIndex++];
			GameObject vfx = (GameObject)runeVfxHandle.Get();
			if (vfx != null)
			{
				vfx.SetActive(false);
				vfx.transform.position = CombatGrid.PlayerGiantPosition.transform.position;
				vfx.SetActive(true);
			}
			else
			{
				this._logger.LogWarning(this, "Unable to retrieve rune activation effect for giant unit.  Effect index = " + (effectIndex - 1) + " and we have " + _runeActivationVFX.Count + " available effects.");
			}
		}
	}

	public void OnToggleLockUI(bool isLocked)
	{
		// Locking the popup's UI also disables home and the other top bar buttons.
		GlobalUi.Instance.Top.HomeButtonActive = !isLocked;
		GlobalUi.Instance.Top.EnableTopUiButtons(!isLocked);
	}

	public void OnEquipPopupOccluded()
	{
		// no op
	}

	public void OnEquipPopupRevealed()
	{
		// no op
	}

	public void OnActivationButtonsShown(bool shown)
	{
		// no op
	}

	/// <summary>
	/// Removes the current opponent and refreshes the player's runes. In PvP it re-queries battle
	/// stats and, on success, places the opponent again through FindOpponentSucceeded. Input is
	/// freed whatever the result.
	/// </summary>
	public void RefreshPVPOpponent()
	{
		ResetOpponent();

		GetRunesSucceeded();

		if (_currentBattleMode == BattleMode.PVP || _currentBattleMode == BattleMode.PVP_EVENT)
		{
			_checkBattleStatsService.Call(new ServiceActions()
			                              {
				                              Failed = RefreshPVPOpponentFailed,
				                              Succeeded = RefreshPVPOpponentSucceeded
			                              }, new MatchMakingRequest()
			                              {
				                              EventId = _currentBattleMode == BattleMode.PVP_EVENT ? _currentGameEvent.Id : string.Empty
			                              });
		}
	}

	private void RefreshPVPOpponentFailed(string e)
	{
		FindOpponentFailed(e);
		UnblockInput();
	}

	private void RefreshPVPOpponentSucceeded()
	{
		FindOpponentSucceeded();
		UnblockInput();
	}

	/// <summary>
	/// Refreshes the rune slots, then re-queries the mode's opponent data so the overlays pick up
	/// changed stats. PVE also updates the difficulty. Other modes only refresh the slots.
	/// </summary>
	public void OnActiveRunesChanged()
	{
		// This may have been triggered by god rune expiration, refresh the rune display so the expired rune goes away
		GetRunesSucceeded();

		switch (_currentBattleMode)
		{
			case BattleMode.PVE:
			case BattleMode.PVE_NEXUS:
			{
				_getSquadForNodeService.Call(new ServiceActions()
				                             {
					                             Failed = FindOpponentFailed,
					                             Succeeded = () =>
					                             {
						                             UpdatePlayerSquad();
													 UpdateOpponentDifficulty();
					                             }
				                             }, new PVESquadRequest()
				                             {
					                             MapId = _questMap.Id,
					                             Step = _questMap.SelectedNode.Step,
					                             EventId = _currentBattleMode == BattleMode.PVE_NEXUS ? ((NexusMapDO)_questMap).NexusEvent.Id : string.Empty
				                             });
				break;
			}
			
			case BattleMode.PVP:
			case BattleMode.PVP_EVENT:
			{
				_checkBattleStatsService.Call(new ServiceActions()
				                              {
					                              Failed = FindOpponentFailed,
					                              Succeeded = UpdatePlayerSquad
				                              }, new MatchMakingRequest()
				                              {
					                              EventId = _currentBattleMode == BattleMode.PVP_EVENT ? _currentGameEvent.Id : string.Empty
				                              });
				break;
			}
		}
	}

	public void OnItemEquipPopupViewShown()
	{
		HideInterfaceForItemEquipPopup(true);
	}

	public void OnItemEquipPopupViewHidden()
	{
		// Restores the hidden interface and clears the popup reference. An empty squad left after
		// editing is replaced by the main squad.
		AudioPoolSystem.Instance.PlayPopupCloseSound();

		HideInterfaceForItemEquipPopup(false);
		_itemEquipPopup = null;

		if (_domain.Squads.CurrentSquad.IsEmpty)
		{
			_domain.Squads.SelectMainSquad();
		}
	}

	public void UpdateCurrentlyDisplayedSquad()
	{
		// no op
	}

	private void OnHome()
	{
		// Home does nothing while a tutorial controls input. With the popup open, the popup checks
		// for unapplied rune changes first, then the main screen is entered.
		if (FTUEManager.Instance.IsFtueOverridingInput())
			return;

		Action enterMainScreenState = () =>
		{
			_stateController.EnterState<MainScreenState>(null, BusyOverlay.BusyOverlayMode.existing, 0.0f, "CLICKCATCHER_WAIT");
		};
		if (_itemEquipPopup == null)
		{
			enterMainScreenState();
		}
		else
		{
			_itemEquipPopup.CheckForUnappliedRuneChanges(true, (isSaveOccuring)=>
			                                             {
				                                             enterMainScreenState();
			                                             });
		}
	}
	#endregion
}
