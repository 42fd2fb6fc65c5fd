/*
 * Runs the pre-battle matchmaking screen for PVP, PVE and replay battles. It loads a battle
 * environment, places the player's squad and the opponent's squad on its combat grid, shows
 * opponent, reward and rune details, and then hands a prepared BattleSystem to the battle screen
 * state. Two Waiter chains order the asynchronous loading: LoadWaiter gates LoadEnvironment, and
 * ShowWaiter gates ReadyToShow on the environment, the view and the prefabs. The opponent lookup
 * starts only after the screen is shown, and fighting is enabled once every expected unit handle
 * has loaded. A fight request runs the roster service, then the battle or PVE service, then battle
 * data loading, and ends with a transition that keeps the loaded units and environment.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using static EASP;

/// <summary>
/// One instance serves repeated visits. The constructor arms both waiters and starts the one-time
/// loads. OnEnter, LoadEnvironment, ReadyToShow and OnExit reset the per-visit state.
/// </summary>
public class BattleMatchmakingScreenGS : GameState
{
	/// <summary>
	/// The transition info under this key holds the BattleMode as a boxed number. When it is
	/// absent, OnEnter falls back to NONE, and FadeIn then logs an error and returns to the main
	/// screen.
	/// </summary>
	public const string BATTLE_MODE_INFO_KEY = "battleMode";
	/// <summary>
	/// In PVP, a non-empty value here makes FadeIn skip the server search and load
	/// Domain.Matchmaking.Opponents[0] directly.
	/// </summary>
	public const string OpponentIDInfoKey = "opponentId";
	/// <summary>
	/// This value is read as a string and passed to bool.Parse in SetupPveUiElements, so a present
	/// value must spell true or false (any letter case) or the parse throws.
	/// </summary>
	public const string ShouldAnimateProgressBarInfoKey = "shouldAnimateProgressBar";
	private const string POTION_ORANGE = "tex.Ico_PotionOrange";
	private const string POTION_MAGENTA = "tex.Ico_PotionMagenta";

	/// <summary>
	/// OnUpdate appends one digit to this name: 1 or 2 for squads with a giant, and 4 or 5
	/// otherwise.
	/// </summary>
	private const string BOSS_CAMERAFLY_ANIMATION = "Boss_Flyby_Camera_Animation_0";

	private readonly View<PVPMatchmakingScreenElements> View = new View<PVPMatchmakingScreenElements>();

	private GameObject PveNodeDetailsPrefab;
	private PveNodeDetailsSmartElements NodeDetailsSmartObject;

	private BattleMode _currentBattleMode;

	// PRAGMA MARK - Matchmaking
	private const string RUNE_SMART = "RuneSmart";
	/// <summary>
	/// Seconds on the PVP auto-fight countdown. FadeIn, HandleRefresh, ResetFightState and
	/// ResetTimer restore it.
	/// </summary>
	private const float TIME_TILL_BATTLE = 30f;
	private float TimeRemaining;
	/// <summary>
	/// True while an opponent request is outstanding. OnUpdate shows the darkened wait message when
	/// this becomes true and clears it when it turns false, which can also start a boss flyby.
	/// </summary>
	private bool IsWaitingForServer;
	/// <summary>
	/// Set only by HandleRefreshComplete once every expected unit handle has loaded. HandleFight
	/// and the countdown both require it.
	/// </summary>
	private bool ReadyToFight;
	/// <summary>
	/// Blocks repeated fight requests until ResetFightState clears it after a stamina, energy or
	/// service failure.
	/// </summary>
	private bool FightStarted;
	/// <summary>
	/// Remembers whether the wait message is up, so SetLoading runs once per change of
	/// IsWaitingForServer instead of every frame.
	/// </summary>
	private bool DisplayedClickCatcher;
	/// <summary>
	/// Raised by FindRandomOpponentFailed, checked by FindRandomOpponentCompleted, and reset to
	/// zero on success.
	/// </summary>
	private int ServerRetryCount;
	private const int SERVER_RETRY_LIMIT = 3;

	// PRAGMA MARK - Opponent Units
	private const string UNIT_OVERLAY_SMART = "UnitOverlaySmart";
	/// <summary>
	/// Expected handle counts for each side. The value -1 means the side has not been counted yet,
	/// which keeps the readiness test in OnUnitResourceLoaded and the replay test in
	/// BaseLoadedCallback from passing early.
	/// </summary>
	private int InitializedPlayerCount = -1;
	private int InitializedOpponentCount = -1;
	private CombatGridComponent CombatGrid;
	/// <summary>
	/// OnUnitResourceLoaded tells the sides apart by comparing list references, so these two list
	/// objects must stay the same instances while loads are pending.
	/// </summary>
	private List<ResourceHandle> PlayerUnitHandleList = new List<ResourceHandle>();
	private List<ResourceHandle> OpponentUnitHandleList = new List<ResourceHandle>();
	private ResourceHandle _battleEnvironmentHandle;
	private List<UnitActionsController> UacList = new List<UnitActionsController>();
	/// <summary>
	/// Its result is LoadEnvironment, which waits for entry plus the one-time pools, icons and
	/// victory/defeat prefabs.
	/// </summary>
	private readonly Waiter LoadWaiter = new Waiter();
	/// <summary>
	/// Its result is ReadyToShow, which waits for the environment, the view with its VFX precache,
	/// and the node details prefab.
	/// </summary>
	private readonly Waiter ShowWaiter = new Waiter();
	private const string BATTLE_CONTAINER_NAME = "prefab.BattleContainer";
	private const string LEVELUP_LOCATION_NAME = "LevelUplLocation";
	
	private List<UnitOverlaySmartElements> _playerSmartObjectReference = new List<UnitOverlaySmartElements>();
	private List<UnitOverlaySmartElements> _opponentSmartObjectReference = new List<UnitOverlaySmartElements>();
	private List<ResourceHandle> _textureHandles = new List<ResourceHandle>();
	
	private List<RuneSmartElements> _opponentRuneReferences = new List<RuneSmartElements>();
	
	private SmartObjectPool _playerInfoSmartObjectPool;
	private SmartObjectPool _matchmakingRewardPool;
	private SmartObjectPool _runeSmartObjectPool;

	private ResourceCollection _initResources;
	/// <summary>
	/// This list is requested on every entry by LoadPrefabs. OnExit releases the collection it
	/// produces.
	/// </summary>
	private List<string> _initPrefabsToLoad = new List<string>(new string[] { BattleMapGS.PVE_NODE_DETAILS_SMART });
	
	/// <summary>
	/// Set to false once a battle is handed to the next state, so OnExit skips the destructive
	/// CleanUp. OnExit sets it back to true for the next visit.
	/// </summary>
	private bool _needCleanupOnExit = true;
    private Animation cameraAnimation;
    /// <summary>
    /// In replay mode, counts base-loaded callbacks from the unit bases. OnExit resets it to zero.
    /// </summary>
    private int _numberOfBasesRequested = 0;
    /// <summary>
    /// Set in OnExit and cleared in OnEnter. Async load callbacks that arrive while it is set
    /// release their handle instead of placing it.
    /// </summary>
    private bool _exitCalled = false;
	
	public BattleMatchmakingScreenGS()
	{
		Initialized = false;

		// LoadSmartObjects is listed three times because it reports once per pool callback. After
		// all reports arrive, LoadEnvironment runs. LoadEnvironment re-arms this waiter with only
		// OnEnter, so later visits do not wait for the one-time loads again.
		LoadWaiter.Wait(OnEnter)
				  .Wait(LoadSmartObjects, 3)
				  .Wait(LoadIcons)
		          .Wait(PrepareVictoryDefeatPrefabs)
				  .OnFinished(LoadEnvironment);
		
		// ReadyToShow re-arms this chain each time it runs, so every visit waits for the same
		// three steps.
		ShowWaiter.Wait(LoadEnvironment)
			      .Wait(ViewReady)
				  .Wait(LoadPrefabs)
				  .OnFinished(ReadyToShow);

		// These loads run once per instance, not once per entry. Their results are kept in fields
		// across visits.
		LoadSmartObjects();
		PrepareVictoryDefeatPrefabs();
		LoadIcons();
	}

	/// <summary>
	/// The icon collection and the victory/defeat resources go to the battle state through the
	/// transition info and are kept across visits. OnExit leaves them in place, and they are
	/// released here.
	/// </summary>
	~BattleMatchmakingScreenGS()
	{
		if(_battleTextureCollection != null)
		{
			_battleTextureCollection.ReleaseAll();
			_battleTextureCollection = null;
		}

		if(_victoryDefeatResources != null)
		{
			_victoryDefeatResources.ReleaseAll();
			_victoryDefeatResources = null;
		}
	}

	private void LoadIcons()
	{
		// The HashSet removes duplicate asset names before the list is requested.
		HashSet<string> tempSet = new HashSet<string>(BattleReplayCore.BATTLE_ICON_ASSETS);
		
		ResourceCache.Instance.GetResources(
			new List<string>(tempSet),
			IconLoadComplete,
			null, 
			(ResourceError resError, List<object> payload ) => {
				// On this path only an error is logged, and LoadWaiter gets no report for
				// LoadIcons.
				Debug.LogError("Could not load icons for battle! Quit!");
			});
	}

	private void IconLoadComplete(ResourceCollection resCollection, List<object> payload)
	{
		// This collection is passed to SetBattleData and to the battle state under the key
		// "BattleMessageTextures".
		_battleTextureCollection = resCollection;

		LoadWaiter.Called(LoadIcons);
	}

	private void LoadPrefabs()
	{
		// Called from OnEnter on every visit. The loaded collection is kept in _initResources
		// until OnExit releases it.
		ResourceCache.Instance.GetResources(
			_initPrefabsToLoad, 
			PrefabsLoaded, 
			null, 
			(ResourceError resError, List<object> payload ) => {
				Debug.LogError("Could not load prefabs for matchmaking! Quit.");
			},
			null,
            true);	// Persist onto next screen
	}
	
	private void PrefabsLoaded(ResourceCollection resCollection, List<object> payload)
	{
		_initResources = resCollection;
		// The node details prefab is taken by key and activated before ReadyToShow pushes it into
		// the details container.
		PveNodeDetailsPrefab = (GameObject)_initResources.GetFirst(BattleMapGS.PVE_NODE_DETAILS_SMART).Get();
		PveNodeDetailsPrefab.SetActive(true);
		
		ShowWaiter.Called(LoadPrefabs);
	}

    private ResourceCollection _victoryDefeatResources;
    private static readonly string[] VICTORY_DEFEAT_RESOURCES = 
    {
        "vfx.fx_victoryscreen_pre",
        "vfx.fx_defeatscreen_pre"
    };

    /// <summary>
    /// Loads the victory and defeat effect prefabs once. BattleSystemDataLoaded forwards the
    /// collection to the battle state under the key "VictoryDefeatResources".
    /// </summary>
    private void PrepareVictoryDefeatPrefabs()
	{
        ResourceCache.Instance.GetResources(
            new List<string>(VICTORY_DEFEAT_RESOURCES),
                VictoryDefeatPrefabsLoaded, null, 
                (ResourceError resError, List<object> payload) => {
                    Debug.LogError("[BattleMatchmakingScreenGS] Could not load battle victory/defeat prefabs! Quit!");
                }
            );
	}

    private void VictoryDefeatPrefabsLoaded(ResourceCollection resCollection, List<object> payload)
    {
        _victoryDefeatResources = resCollection;
        LoadWaiter.Called(PrepareVictoryDefeatPrefabs);
    }

	private void LoadSmartObjects()
	{
		// Each pool callback stores its pool and reports once to LoadWaiter, which adds up to the
		// three reports it expects.
		SmartObjectPool.GetOrCreateSmartObjectPool(UNIT_OVERLAY_SMART, pool => { _playerInfoSmartObjectPool = pool;	LoadWaiter.Called(LoadSmartObjects); });
		SmartObjectPool.GetOrCreateSmartObjectPool(RUNE_SMART, pool => { _runeSmartObjectPool = pool;	LoadWaiter.Called(LoadSmartObjects); });
		SmartObjectPool.GetOrCreateSmartObjectPool(BattleMapGS.MATCHMAKING_REWARD_SMART, pool => { _matchmakingRewardPool = pool; LoadWaiter.Called(LoadSmartObjects); });
	}

	/// <summary>
	/// Gives the tutorial system the fight or retreat button to highlight. Any other element type
	/// gets null.
	/// </summary>
	public override iGUI.iGUIElement GetElementForFtue(FtueHighlightedElements elementType)
	{
		if(elementType == FtueHighlightedElements.BattleMatchmakingScreen_FightButton)
		{
			return View.Elements.fightButton;
		}
		else if(elementType == FtueHighlightedElements.BattleMatchmakingScreen_RetreatButton)
		{
			return View.Elements.retreatButton;
		}
		else
		{
			return null;
		}
	}

	/// <summary>
	/// Returns false only when the fight button is pressed while no fight is allowed. Retreat and
	/// unknown element types report true, even though HandleRetreat itself may return early while
	/// the tutorial overrides input.
	/// </summary>
	public override bool TriggerButtonEvent(FtueHighlightedElements elementType)
	{
		if(elementType == FtueHighlightedElements.BattleMatchmakingScreen_FightButton)
		{
			if (!ReadyToFight || FightStarted) 
				return false;

			HandleFight(View.Elements.fightButton);
		}
		else if(elementType == FtueHighlightedElements.BattleMatchmakingScreen_RetreatButton)
		{
			HandleRetreat(null);
		}
		
		return true;
	}

	public override void OnEnter()
	{
		// While a tutorial script is running, the wait overlay shows a tutorial tip instead of
		// rotating tips.
		if(FTUEManager.getInstance().IsFtueScriptInPlay())
		{
			ClickCatcher.Instance.ShowWaitMessage(ClickCatcher.ClickCatcherState.ftueTip);
		}
		else
		{
			ClickCatcher.Instance.ShowWaitMessage(ClickCatcher.ClickCatcherState.rotatingTips);
		}
		
		// These flags are reset on each entry because the same instance is reused.
		FightStarted = false;
		ReadyToFight = false;

        _exitCalled = false;
        View.Startup("BattleMatchmakingScreenV", ViewReady, false); // Just show after we are done

        // ShowWaiter also waits for this load, so the show step cannot start until PrefabsLoaded
        // reports.
        LoadPrefabs(); // View startup does this..

        // For example, a stored BattleMode.PVE is cast through int back to PVE, and a missing key
        // gives NONE.
        _currentBattleMode = (BattleMode)(GetTransitionInfo(BATTLE_MODE_INFO_KEY) != null ? (int)TransitionInfo[BATTLE_MODE_INFO_KEY] : (int)BattleMode.NONE);

        // On the first visit, LoadEnvironment still waits for the pools, icons and prefabs started
        // by the constructor.
        LoadWaiter.Called(OnEnter);
    }

	private void LoadEnvironment()
	{
		// The waiter is re-armed with only OnEnter, so on later visits the environment load starts
		// as soon as OnEnter reports.
		LoadWaiter.Wait(OnEnter).OnFinished(LoadEnvironment);

		List<object> extra = new List<object>();
		// Both named objects must exist in the scene. GameObject.Find returns null otherwise, and
		// reading transform then throws.
		Transform marker = GameObject.Find("BattleEnvironmentMarker").transform;
		
		//move the battle container
		Transform battleContainer = GameObject.Find(BATTLE_CONTAINER_NAME).transform;
		battleContainer.position = marker.position;

		// AsyncEnvironmentLoadComplete reads the position at index 0 of this payload to place the
		// loaded environment.
		extra.Add(marker.position);
		extra.Add(marker.rotation);

		string casingName = null;

		// PVP and NONE both take the default branch and get a random PVP environment.
		switch(_currentBattleMode)
		{
			case BattleMode.PVE:
				casingName = Domain.PVEStatus.CurrentMap.SelectedNode.BattleEnvironment;
				break;

			case BattleMode.REPLAY:
				casingName = Config.Instance.GetClientFtueBattleScene();
				break;
			default:
				casingName = Domain.BattleEnvironments.GetRandomPvpEnvironment();
				break;
		}

		ResourceCache.Instance.GetResource(casingName, AsyncEnvironmentLoadComplete, null, null, extra, true);
	}

	private void ViewReady()
	{
		// The view stays hidden until FadeIn fades it in through Transition.FadeIn.
		View.Enabled = false;
		// The top padding equals the global top bar height, so content starts below that bar.
		View.Root.padding.top = (int)GlobalUi.Instance.Top.AbsoluteHeight;

        View.Elements.opponentNameLabel.label.text = string.Empty;
        View.Elements.opponentNameLabel.setEnabled(false);
        View.Elements.LevelContainer.setEnabled(false);
		
		View.Elements.retreatButton.label.text = LocalizationManager.Instance.LocalizeString("BUTTON_MATCHMAKING_RETREAT");
        View.Elements.returnButton.label.text = LocalizationManager.Instance.LocalizeString("BUTTON_MATCHMAKING_RETURN");
        View.Elements.RefreshButtonLabel.label.text = LocalizationManager.Instance.LocalizeString("BUTTON_MATCHMAKING_NEXT");
		View.Elements.FightLabel.label.text = LocalizationManager.Instance.LocalizeString("BUTTON_MATCHMAKING_FIGHT");
		View.Elements.DefeatLabel.label.text = LocalizationManager.Instance.LocalizeString("MATCHMAKING_DEFEAT");

        View.Elements.retreatButton.clickUpCallback = HandleRetreat;
        View.Elements.returnButton.clickUpCallback = HandleReturn;
        View.Elements.infoButton.clickUpCallback = HandleInfo;
		View.Elements.fightButton.clickUpCallback = HandleFight;
		View.Elements.refreshButton.clickUpCallback = HandleRefresh;
		// The overlay button runs the same toggle as the info button, so tapping the overlay
		// closes it.
		View.Elements.overlayButton.clickUpCallback = HandleInfo;
        View.Elements.rewardsContainer.setEnabled(false);

		// The buttons are re-enabled here because a previous visit may have left them passive
		// after a fight or a countdown.
		View.Elements.retreatButton.passive = false;
		View.Elements.refreshButton.passive = false;
		View.Elements.fightButton.passive = false;
		
		View.Elements.timerLabel.label.text = string.Empty;

		GlobalUi.Instance.Top.HomeButtonActive = true;

		// A fresh BattleSystem is created on every visit. OnExit clears the reference, and
		// CleanUp(false) destroys it first.
		_battleSystem = new BattleSystem();

		// ShowWaiter is told ViewReady is done only after the shared VFX precache finishes, not
		// when the view itself is ready.
		_battleSystem.PrecacheCommonVFX(_currentBattleMode, null, (bs) => {
                ShowWaiter.Called(ViewReady);
            }
		);
	}

	private void ReadyToShow()
	{
		// The waiter is re-armed with LoadPrefabs too, because OnEnter calls LoadPrefabs again on
		// every entry. On later entries the show step therefore waits for the environment, the
		// view and the prefabs.
		ShowWaiter.Wait(LoadEnvironment)
			      .Wait(ViewReady)
				  .Wait(LoadPrefabs)
				  .OnFinished(ReadyToShow);
		// The node details prefab is activated again on every show.
		PveNodeDetailsPrefab.SetActive(true);
        NodeDetailsSmartObject = View.Elements.PveNodeDetailsContainer.PushListItemWithAllocatedElement<PveNodeDetailsSmartElements>(PveNodeDetailsPrefab);
		NodeDetailsSmartObject.MatchmakingRewardPrefabPool = _matchmakingRewardPool;
		// The node data stays hidden until SetupPveUiElements or SetupPvpUiElements decides which
		// panel applies.
		NodeDetailsSmartObject.nodeDataContainer.setEnabled(false);
        
        View.Elements.pvpMatchmakingScreenRoot.RefreshRectAfterOneFrame();
		CameraTransitionManager.Instance.BeginTransition("PVPMatchmakingScreenGS", Camera.main);
		
		Profile.EndProfile(GetType().Name);

        // The world scene is hidden while this screen is up. CleanUp(false) turns it back on.
        WorldSceneSystem.Instance.SetWorldElementsActive(false);
        WorldSceneSystem.Instance.SetCurrentSceneActive(false);

		// FadeIn starts the mode-specific opponent lookup, so the lookup begins only after the
		// environment, and with it CombatGrid, is set.
		FadeIn();
	}
	
	private void ResetOpponent()
	{
		NodeDetailsSmartObject.nodeDataContainer.setEnabled(false);
		
		// Only opponent handles are released. Player handles stay, so the readiness count for the
		// player side still holds when the next opponent loads.
		CleanHandles(ref OpponentUnitHandleList);
		CleanSmartObjects(ref _opponentSmartObjectReference);
		CleanRuneSmartObjects(ref _opponentRuneReferences);
		
		// The info overlay is closed so the new opponent is not shown behind it.
		if(View.Elements.overlayMasterContainer.enabled)
        {
			SetInfoState(false);
		}
	}
	
	private void HandleRetreat(iGUI.iGUIElement caller=null)
	{
		if(FTUEManager.getInstance().IsFtueOverridingInput())
		{
			return;
		}
		
		// Both values are sent as flags: for example, one or more active runes gives 1, and none
		// gives 0.
		int hasRunes = Domain.Runes.GetActiveRunes().Count > 0 ? 1 : 0;
        int factionMultiplierIncrease = UnitFactionUtil.GetGroupFaction().factionBonusPercent > 0 ? 1 : 0;
		int trophyDifference = Domain.Matchmaking.GetCurrentPVPTrophyDifference();
		
		EASPProxy.SendGameTelemetryEvent( Tracking.EventType.EVT_FLEE_WHEN_ATTACKING,
			                              Tracking.EventKeyType.EVT_KEYTYPE_ENUMERATION, factionMultiplierIncrease.ToString(),
			                              Tracking.EventKeyType.EVT_KEYTYPE_ENUMERATION, hasRunes.ToString(), 
		                                  Tracking.EventKeyType.EVT_KEYTYPE_ENUMERATION, trophyDifference.ToString());
		
		
		// The current opponent's trophy gain and trophy loss are recorded before leaving for the
		// main screen.
		EASPProxy.SendGameTelemetryEvent( Tracking.EventType.EVT_UI_RETREAT,
                                          Tracking.EventKeyType.EVT_KEYTYPE_ENUMERATION, Domain.Matchmaking.GetCurrentPVPOpponent().Opponent.TrophiesGain.ToString(),
                                          Tracking.EventKeyType.EVT_KEYTYPE_ENUMERATION, Domain.Matchmaking.GetCurrentPVPOpponent().Opponent.TrophiesLost.ToString(), 
		                                  Tracking.EventKeyType.EVT_KEYTYPE_NONE, string.Empty);
		
		Transition.ToState<MainScreenGS>();
	}
	
	private void HandleReturn(iGUI.iGUIElement caller=null)
	{
		if(FTUEManager.getInstance().IsFtueOverridingInput())
		{
			return;
		}
		
		Hashtable info = new Hashtable();
		// The map id and selected step are passed to BattleMapGS under these keys.
		info.Add("previousMapId", Domain.PVEStatus.CurrentMap.Id);
		info.Add("previousNodeStep", Domain.PVEStatus.CurrentMap.SelectedStep);
		Transition.ToState<BattleMapGS>(info);
	}

	private void FadeIn()
	{
		// The loading screen is switched off here, after the environment and view are ready.
		LoadingScreenController.Instance.Active = false;

		AudioPoolSystem.Instance.StartPreCombatMusic();

		View.Elements.overlayMasterContainer.enabled = false;
        View.Elements.infoButton.enabled = true;
		// Each visit starts with a full countdown.
		TimeRemaining = TIME_TILL_BATTLE;
		
		switch(_currentBattleMode)
		{
			case BattleMode.PVP:
				
				// An opponent id in the transition info means matchmaking data is already in the
				// domain, so the server search is skipped.
				string opponentId = GetTransitionInfo(OpponentIDInfoKey);
				if(string.IsNullOrEmpty(opponentId))
				{
					FindRandomOpponent();
				}
				else
				{
					FindRandomOpponentSucceeded();
				}
				
				GlobalUi.Instance.Top.PremiumCurrencyVisible = false;
				// The potion texture handle is added to _textureHandles, which OnExit releases.
				ResourceCacheUtil.LoadTextureIntoIGUIImage(POTION_MAGENTA, View.Elements.FightPotionImage, _textureHandles);

				View.Elements.returnButton.enabled = false;
				View.Elements.retreatButton.enabled = true;
				break;
			
			case BattleMode.PVE:
				FindPVENodeOpponent();
				ResourceCacheUtil.LoadTextureIntoIGUIImage(POTION_ORANGE, View.Elements.FightPotionImage, _textureHandles);
				View.Elements.returnButton.enabled = true;
				View.Elements.retreatButton.enabled = false;
				break;
			
			// Replay returns before Transition.FadeIn, so FadeInFinished never runs. Initialized
			// stays false, and OnBackPressed does nothing during a replay.
			case BattleMode.REPLAY:
                ClickCatcher.Instance.ClearWaitMessage();
				View.Elements.infoButton.enabled = false;
				View.Elements.returnButton.enabled = false;
				View.Elements.retreatButton.enabled = false;
                
				FindRandomOpponentSucceeded();
				return;
			
			// Without a mode, no battle can be set up, so the screen returns to the main screen
			// without fading in.
			case BattleMode.NONE:
			default:
				Debug.LogError("BattleMatchmakingScreenGS called with no battle mode.");
                ClickCatcher.Instance.ClearWaitMessage();
                Transition.ToState<MainScreenGS>();
				return;
		}
		
		// The fade finishes in FadeInFinished, which clears the wait message and marks the state
		// initialized.
		Transition.FadeIn<BattleMatchmakingScreenGS>(this, View.FadeIn, FadeInFinished, Fade.ScreenAndTopUi);

	}
	
	private void FadeInFinished()
	{
		ClickCatcher.Instance.ClearWaitMessage();
		// OnBackPressed ignores the back key until this is set.
		Initialized = true;
	}

	public override void OnExit()
	{
        // From this point, unit and environment loads that arrive late are released instead of
        // placed.
        _exitCalled = true;
		//stop the camera animation if its in progress
		Camera.main.animation.Stop();

		// CleanUp runs only when no battle was handed on. Either way the flag is set back to true
		// for the next visit.
		if(_needCleanupOnExit)
		{
			CleanUp(preserveBattlePrefabs:false);
		}
		_needCleanupOnExit = true;

		// These lists are cleared without releasing their handles. After a handoff, the handles
		// were passed to the battle system through SetBattleData. After CleanUp(false), they are
		// already released and empty.
		OpponentUnitHandleList.Clear();
		PlayerUnitHandleList.Clear();

		if(_initResources != null)
		{
			_initResources.ReleaseAll();
			PveNodeDetailsPrefab = null;
			_initResources = null;
		}

		_battleSystem = null;

        // Player rune items are not tracked in a list the way opponent runes are, so the container
        // is emptied in one call.
        View.Elements.PlayerRuneContainer.removeAll();

        // The replay base counter restarts for the next visit.
        _numberOfBasesRequested = 0;

		ResourceCacheUtil.ReleaseAndClearResourceHandles(_textureHandles);

		// Unload runs after the fade out and shuts the view down.
		Transition.FadeOut<BattleMatchmakingScreenGS>(this, View.FadeOut, Unload, Fade.All);
	}
	
	private void Unload()
	{
		// FadeIn hides premium currency in PVP, so it is made visible again here for every mode.
		GlobalUi.Instance.Top.PremiumCurrencyVisible = true;

		Initialized = false;
		
		View.Enabled = false;
		View.Shutdown();
	}
	
	/// <summary>
	/// Shows or clears the darkened full-screen wait overlay. Only OnUpdate calls it, on each
	/// change of IsWaitingForServer.
	/// </summary>
	private void SetLoading(bool value)
	{
		if(value == true)
		{
			ClickCatcher.Instance.ShowWaitMessage(ClickCatcher.ClickCatcherState.darkenedScreen);
		}
		else
		{
			ClickCatcher.Instance.ClearWaitMessage();			
		}
	}
	
	public override void OnUpdate()
	{
		// Each frame, every loaded unit's base is turned back to the Z axis. Null controllers are
		// skipped.
		foreach(UnitActionsController uac in UacList)
		{
			if(uac != null)
			{
				uac.unitCharacterBase.OrientBaseToZAxis();
			}
		}

		// The countdown runs only in PVP, and only when no wait overlay or popup is up, the
		// opponent is ready, and the tutorial's reactive combat is off.
		if(!ClickCatcher.Instance.IsWaitMessageShowing() && ReadyToFight && !FTUEManager.getInstance().ReactiveCombat.enabled
			&& PopupManager.Instance.IsActive == false && _currentBattleMode == BattleMode.PVP)
		{
			TimeRemaining -= Time.deltaTime;
			// The label shows whole seconds and never goes below zero. For example, 29.4 shows
			// "29", and -0.2 shows "0".
			View.Elements.timerLabel.label.text = Mathf.Max(0, Mathf.Round(TimeRemaining)).ToString();
			
			// When the time runs out, the buttons lock and a fight starts. On later frames
			// FightStarted is set, so HandleFight returns at its guard.
			if(TimeRemaining <= 0 && IsWaitingForServer == false)
			{
				View.Elements.retreatButton.passive = true;
				View.Elements.refreshButton.passive = true;
				View.Elements.fightButton.passive = true;
				
				// A null caller means no click sound is played for this automatic fight.
				HandleFight();
			}
		}

		if(IsWaitingForServer && DisplayedClickCatcher == false)
		{
			DisplayedClickCatcher = true;
			SetLoading(true);
		}
		else if(IsWaitingForServer == false && DisplayedClickCatcher)
		{
			// This branch runs once, when a server wait that OnUpdate saw ends. A flyby therefore
			// follows only a server request. The replay path and the PVP path with a given
			// opponent id never reach it.
			DisplayedClickCatcher  = false;
			SetLoading(false);

			List<string> uuidStr = new List<string>();
			bool uuidGiant = false;
			// Replay reads boss ids from the replay's enemy side. PVP and PVE both read the first
			// matchmaking opponent.
			if(_currentBattleMode == BattleMode.REPLAY)
			{
				uuidStr = Domain.BattleReplay.EnemySide.GetBossUnitIds();
				if(!string.IsNullOrEmpty(Domain.BattleReplay.EnemySide.OpponentSquads.GiantUnitId))
				{
					uuidGiant = true;
				}
			}
			else
			{
				uuidStr = Domain.Matchmaking.Opponents[0].GetBossUnitIds();
				if(!string.IsNullOrEmpty(Domain.Matchmaking.Opponents[0].OpponentSquads.GiantUnitId))
				{
					uuidGiant = true;
				}
			}
			
			// A flyby plays only when the opponent has at least one boss unit.
			if(uuidStr.Count > 0)
			{
				cameraAnimation = Camera.main.gameObject.GetComponent<Animation>();
				string cameraFlyAnimationStr = string.Empty;
				if(uuidGiant)
				{
					// Random.Range with integers excludes the upper bound. A giant squad gets
					// suffix 1 or 2, and any other squad gets 4 or 5, for example
					// "Boss_Flyby_Camera_Animation_05".
					cameraFlyAnimationStr = BOSS_CAMERAFLY_ANIMATION + UnityEngine.Random.Range(1, 3).ToString();
				}
				else
				{
					cameraFlyAnimationStr = BOSS_CAMERAFLY_ANIMATION + UnityEngine.Random.Range(4, 6).ToString();
				}
				
				Debug.Log("BattleMatchmakingScreenGS BossCamera:" + cameraFlyAnimationStr);
				
				// The camera is moved to the combat grid so the flyby clip plays relative to the
				// battle.
				cameraAnimation.transform.position = CombatGrid.transform.position;
				cameraAnimation.Play(cameraFlyAnimationStr);
			}
		}

        // this is to get called on next update
        if (cameraAnimation != null && !cameraAnimation.isPlaying)
        {
            // Once the flyby has stopped, the camera moves to the post-boss view once, and the
            // field is cleared so this runs only one time.
            CameraTransitionManager.Instance.BeginTransition("BattleMatchmakingAfterBoss", Camera.main);
            cameraAnimation = null;
        }
    }

    private void BuildUACList()
	{
		// The list is rebuilt from scratch so controllers from a replaced opponent are dropped.
		UacList.Clear();
		
		AddUACElements(PlayerUnitHandleList);
		AddUACElements(OpponentUnitHandleList);
	}
	
	private void AddUACElements(List<ResourceHandle> relevantList)
	{
		foreach(ResourceHandle rh in relevantList)
		{
			// Each handle is expected to hold a GameObject. Units without a controller are
			// skipped.
			UnitActionsController uac = ((GameObject)rh.Get()).GetComponentInChildren<UnitActionsController>();
			if(uac != null)
			{
				UacList.Add(uac);
			}
		}
	}
	
	/**
	 * REPLAY MODE RELEVANT METHOD
	 * The matchmaking screen and units live in a different scene from your squad and your enemy's or
	 * the battle screen. Because the BaseLoadedCallback is async, it can occur after the matchmaking screen has left,
	 * creating a race condition on whether the units you saw in that scene are dirty, and if the check is
	 * dependent on the matchmaking screen leaving then it would never be removed (as it would be waiting for a dead object).
	 * With the division of processing between battle, matchmaking, and squad/opponentsquad,
	 * we can make the replay class hold on to variables to ensure all processing is done before moving to the next state,
	 * preventing the race condition.
	 * */
	public void BaseLoadedCallback()
	{
		if(_currentBattleMode == BattleMode.REPLAY)
		{
            // The counter is raised even before both side counts are known, so bases that load
            // early still count.
            _numberOfBasesRequested++;
			
			if(InitializedOpponentCount < 0)
			{
				return;
			}
			
			if(InitializedPlayerCount < 0)
			{
				return;
			}
			
			// For example, with 5 player units and 6 opponent units, the 11th base callback starts
			// the replay battle. Any callback after that only logs an error.
			int baseCheckCount = InitializedPlayerCount + InitializedOpponentCount;
			if(_numberOfBasesRequested == baseCheckCount)
			{
				BattleDataReadyFromReplay();
			}
			else if(_numberOfBasesRequested < 0 || _numberOfBasesRequested > baseCheckCount)
			{
				Debug.LogError("BattleMatchmakingScreenGS BaseLoadedCallback _numberOfBasesToWaitFor mismatch");
			}
        }
    }
	
	private void HandleInfo(iGUI.iGUIElement caller=null)
	{
		if(FTUEManager.getInstance().IsFtueOverridingInput())
		{
			return;
		}
		
		// The overlay toggles: if it is open, this closes it, and if it is closed, this opens it.
		SetInfoState(!View.Elements.overlayMasterContainer.enabled);
	}
	
	private void SetInfoState(bool showInfoOverlay)
	{
		View.Elements.overlayMasterContainer.enabled = showInfoOverlay;
        View.Elements.infoButton.enabled = !showInfoOverlay;

		// In PVP, the opponent panel and the rewards are hidden while the overlay is open. The
		// other modes hide the node details instead.
		if(_currentBattleMode == BattleMode.PVP)
		{
			View.Elements.opponentDataContainer.enabled = !showInfoOverlay;
            View.Elements.rewardsContainer.enabled = !showInfoOverlay;
		}
		else
		{
			NodeDetailsSmartObject.nodeDataContainer.enabled = !showInfoOverlay;
		}

		if(View.Elements.overlayMasterContainer.enabled)
		{
			AudioPoolSystem.Instance.PlayBattleInfoOpenSound();
		}
		else
		{
			AudioPoolSystem.Instance.PlayBattleInfoCloseSound();
		}
		
		// Choose the camera path by the new overlay state: centered when it is open, smooth when
		// it is closed.
		string pointArray = View.Elements.overlayMasterContainer.enabled ? "PVPMatchmakingScreenGSCentered" : "PVPMatchmakingScreenSmooth";
		CameraTransitionManager.Instance.BeginTransition(pointArray, Camera.main);
	}
	
	private void HandleFight(iGUI.iGUIElement caller=null)
	{
		// This guard stops fights before the units are ready and stops a second request while one
		// is in progress.
		if(!ReadyToFight || FightStarted)
        {
            Debug.Log("HandleFight Failed ReadyToFight(" + ReadyToFight + ") FightStarted(" + FightStarted + ")");
			return;
		}
		
		if(FTUEManager.getInstance().IsFtueOverridingInput())
        {
            Debug.Log("HandleFight Failed IsFtueOverridingInput");
            return;
		}
		
		// Only real button presses pass a caller. The countdown passes null, so no click sound
		// plays.
		if(caller != null)
		{
            AudioPoolSystem.Instance.PlayUIButtonClick();
		}

		// All three buttons lock before the service calls. ResetFightState or RestorePreFightState
		// unlocks them on failure.
		View.Elements.refreshButton.passive = true;
		View.Elements.fightButton.passive = true;
		View.Elements.retreatButton.passive = true;
		FightStarted = true;

		// PVP costs stamina. Every other mode is checked against energy. A value below 1 opens the
		// matching purchase popup and restores the buttons.
		if(_currentBattleMode == BattleMode.PVP)
        {
			if(Domain.Player.Stamina < 1)
			{
				PopupManager.Instance.Show<BuyStaminaPopupGS>();
				ResetFightState();
				return;
			}
		}
        else if(Domain.Player.Energy < 1)
        {
            PopupManager.Instance.Show<BuyEnergyPopupGS>();
			ResetFightState();
			return;
		}
		
		ClickCatcher.Instance.ShowWaitMessage(ClickCatcher.ClickCatcherState.darkenedScreen);
		// The home button is disabled until RestorePreFightState turns it back on after a failure.
		GlobalUi.Instance.Top.HomeButtonActive = false;
		
		// prepare data for battle transition and transition 
		PreparedTransitionServices();
	}
	
	/// <summary>
	/// A failure here routes to RestorePreFightState, which undoes everything HandleFight locked.
	/// </summary>
	protected virtual void PreparedTransitionServices()
	{
		//the user may have no/different changes to their squad ( misc on change order )
		//so ensure server log matches client log to prevent desync clients.
		Services.GetRoster(new ServiceActions{
			                   Failed = (string error) => { Debug.LogError("GetRoster service failed!"); RestorePreFightState(); },
			                   Succeeded = GetRosterSucceeded
			});
	}

	private void RestorePreFightState()
	{
		// RestorePreFightState is used after HandleFight has shown the wait overlay and disabled
		// the home button. It undoes both before resetting the fight state.
		ClickCatcher.Instance.ClearWaitMessage();
		GlobalUi.Instance.Top.HomeButtonActive = true;
		ResetFightState();
	}

	// The timer restarts, the buttons unlock and the fight-started flag clears.
	private void ResetFightState()
	{
		TimeRemaining = TIME_TILL_BATTLE;
		View.Elements.retreatButton.passive = false;
		View.Elements.refreshButton.passive = false;
		View.Elements.fightButton.passive = false;
		FightStarted = false;
	}
	
	protected virtual void GetRosterSucceeded()
	{
		// The top UI stops updating from domain changes while the battle is requested. Both
		// failure handlers turn it back on.
		GlobalUi.Instance.Top.AutoUpdateOnDomainChange(false);
		if(_currentBattleMode == BattleMode.PVP)
		{
			// PVP asks DoBattle for the battle outcome, and BattleDataReady then reads
			// Domain.BattleResult.
			Services.DoBattle(new ServiceActions{
				                  Failed = (string error) => { Debug.LogWarning("DoBattle service failed! " + error); GlobalUi.Instance.Top.AutoUpdateOnDomainChange(true); RestorePreFightState(); }, 
				                  Succeeded = BattleDataReady
				});
		}
		else
		{
			Debug.LogWarning("BattleMatchmakingScreenGS Services.DoPVE()");
			// Every non-PVP mode requests a PVE battle for the current map and the selected step.
			Services.DoPVE(new ServiceActions{
				                  Failed = (string error) => { Debug.LogWarning("DoBattle service failed! " + error); GlobalUi.Instance.Top.AutoUpdateOnDomainChange(true); RestorePreFightState(); }, 
				                  Succeeded = DoPVEBattleSucceeded,
				                  },
			               new Protos.BattleRequest{						
				                   TargetId = Domain.PVEStatus.CurrentMap.Id,
				                   PveNodeStep = Domain.PVEStatus.CurrentMap.SelectedStep,
				                   });
		}
	}
	
	private void DoPVEBattleSucceeded()
	{
		Debug.LogWarning("BattleMatchmakingScreenGS DoPVEBattleSucceeded");
		
		int outcome = 0;
		// The target id and the step are captured before a victory can advance CurrentNodeStep, so
		// the telemetry reports the node that was attempted.
		string targetId = Domain.PVEStatus.CurrentMap.Id + "-" + Domain.PVEStatus.CurrentMap.CurrentNodeStep;
		string currentStep = Domain.PVEStatus.CurrentMap.CurrentNode.Step.ToString();
		
		if(Domain.BattleResult.Result == Protos.Outcome.Victory)
		{
			outcome = 1;
			// A win counts for the selected node even when it is replayed behind the current step.
			Domain.PVEStatus.CurrentMap.SelectedNode.Wins++;
			if(Domain.PVEStatus.CurrentMap.CurrentNodeStep == Domain.PVEStatus.CurrentMap.SelectedStep)
			{
                // Progress advances only when the selected node is the current one and a next node
                // exists. For example, on a 5-node map, step 3 moves to 4, and step 5 stays at 5
                // because 6 is more than 5.
                if(Domain.PVEStatus.CurrentMap.CurrentNodeStep + 1 <= Domain.PVEStatus.CurrentMap.Nodes.Count)
				{
					Domain.PVEStatus.CurrentMap.CurrentNodeStep += 1;
				}
			}
		}
		
		EASPProxy.SendGameTelemetryEvent( Tracking.EventType.EVT_NODE_ATTEMPTED, 
		                                  Tracking.EventKeyType.EVT_KEYTYPE_ENUMERATION, targetId,
		                                  Tracking.EventKeyType.EVT_KEYTYPE_ENUMERATION, currentStep,
		                                  Tracking.EventKeyType.EVT_KEYTYPE_NONE, outcome.ToString());
		
		// A separate mastery event is sent when the battle result's opponent carries a mastery
		// reward.
		if(Domain.BattleResult.Opponent.ContainsMasteryReward)
		{
			EASPProxy.SendGameTelemetryEvent( Tracking.EventType.EVT_NODE_MASTERED,
		                                      Tracking.EventKeyType.EVT_KEYTYPE_ENUMERATION, targetId,
		                                      Tracking.EventKeyType.EVT_KEYTYPE_NONE, string.Empty,
		                                      Tracking.EventKeyType.EVT_KEYTYPE_NONE, string.Empty);
		}
		
		BattleDataReady();
	}
	
	/** REPLAY MODE RELEVANT METHOD  **/
	protected void BattleDataReadyFromReplay()
	{
		// Player handles come first, then opponent handles, in the same order that BattleDataReady
		// uses.
		List<ResourceHandle> unitHandleList = new List<ResourceHandle>();
		unitHandleList.AddRange(PlayerUnitHandleList);
		unitHandleList.AddRange(OpponentUnitHandleList);
		
        BattleSystemData data = new BattleSystemData()
		{
			Id = Domain.BattleReplay.Id,
			Opponent = Domain.BattleReplay.EnemySide,
            enemySquadCells = Domain.BattleReplay.EnemySide.OpponentSquads.Cells,
            enemyUnitLookup = new BattleSystemData.UnitCellLookup(Domain.BattleReplay.EnemySide.GetUnitByUuid),
            playerSquadCells = Domain.BattleReplay.AllySide.OpponentSquads.Cells,
            playerGiantUnit = string.IsNullOrEmpty(Domain.BattleReplay.AllySide.OpponentSquads.GiantUnitId) ? null : Domain.BattleReplay.AllySide.GetUnitByUuid(Domain.BattleReplay.AllySide.OpponentSquads.GiantUnitId),
            playerUnitLookup = new BattleSystemData.UnitCellLookup(Domain.BattleReplay.AllySide.GetUnitByUuid),//Unit lookup - All unit dos available to combat
            BattleActions = Domain.BattleReplay.BattleTimeline,
			Result = Domain.BattleReplay.Result,
			ResultReason = Domain.BattleReplay.ResultReason,
			PlayerRunes = Domain.BattleReplay.Runes,
			OpponentRunes = Domain.BattleReplay.EnemyRunes
		};
		
		// This is set before loading so that an exit during loading does not destroy the battle
		// system that is being prepared.
		_needCleanupOnExit = false;
		
		// Loads the environment casing again and will make the assoc units movable for combat.
		_battleSystem.SetBattleData( data, unitHandleList, null,
		                             _battleEnvironmentHandle, _battleTextureCollection,
		                             _currentBattleMode );

		// BattleSystemDataLoaded moves on to the battle screen once the battle system reports that
		// it has loaded.
		_battleSystem.LoadBattleData(BattleSystemDataLoaded);
	}
	
	/** REPLAY MODE DON'T DEPEND ON THIS **/
	protected void BattleDataReady()
	{
		// The live fight path uses the same handle order as replay: player units first, then
		// opponent units.
		List<ResourceHandle> unitHandleList = new List<ResourceHandle>();
		unitHandleList.AddRange(PlayerUnitHandleList);
		unitHandleList.AddRange(OpponentUnitHandleList);
		
		// The player side comes from the live squad and roster, and the enemy side comes from the
		// server's battle result.
		BattleSystemData data = new BattleSystemData()
		{
			Id = Domain.BattleResult.Id,
			Opponent = Domain.BattleResult.Opponent,
            enemySquadCells = Domain.BattleResult.Opponent.OpponentSquads.Cells,
            enemyUnitLookup = new BattleSystemData.UnitCellLookup( Domain.BattleResult.Opponent.GetUnitByUuid ),
            playerSquadCells = Domain.Squad.Cells,
            playerGiantUnit = string.IsNullOrEmpty( Domain.Squad.GiantUnitId ) ? null : Domain.Roster.GetUnitByUuid( Domain.Squad.GiantUnitId ),
            playerUnitLookup = new BattleSystemData.UnitCellLookup( Domain.Roster.GetUnitByUuid ),
			BattleActions = Domain.BattleResult.BattleTimeline,
			Result = Domain.BattleResult.Result,
			ResultReason = Domain.BattleResult.ResultReason,
			PlayerRunes = Domain.BattleResult.Runes,
			OpponentRunes = Domain.BattleResult.EnemyRunes
		};

		// Loads the environment casing again and will make the assoc units movable for combat.
		_battleSystem.SetBattleData( data, unitHandleList, null,
		                             _battleEnvironmentHandle, _battleTextureCollection,
		                             _currentBattleMode );

		// _needCleanupOnExit stays true until BattleSystemDataLoaded runs, so an exit before then
		// still destroys everything.
		_battleSystem.LoadBattleData(BattleSystemDataLoaded);
	}

	protected void BattleSystemDataLoaded(BattleSystem bs)
	{
       	// From here OnExit skips destruction, because the battle system, environment and unit
       	// handles move on to the next state.
       	_needCleanupOnExit = false;
		Hashtable info = new Hashtable();
		
		info.Add("BattleMessageTextures", _battleTextureCollection);
		info.Add("BattleSystem", bs);
		info.Add("VictoryDefeatResources", _victoryDefeatResources);

		// Replay also passes its mode to the battle screen. PVP goes to the same screen without a
		// mode key.
		if(_currentBattleMode == BattleMode.REPLAY)
		{
			Profile.StartProfile("ReplayFightStarted");
			info.Add("battleprofile", "ReplayFightStarted");
			info.Add(BATTLE_MODE_INFO_KEY, BattleMode.REPLAY);
            Transition.ToState<BattleScreenGS>(info);
        }
		else if(_currentBattleMode == BattleMode.PVP)
		{
			Profile.StartProfile("PVPFightStarted");
			info.Add("battleprofile", "PVPFightStarted");
            Transition.ToState<BattleScreenGS>(info);
        }
		else	// PVE
		{
            // Every mode other than replay and PVP goes to the PVE battle screen.
            Profile.StartProfile("PVEFightStarted");
			info.Add("battleprofile", "PVEFightStarted");
			Transition.ToState<PVEBattleScreenGS>(info);
		}
		
		ClickCatcher.Instance.ClearWaitMessage();
		
		// Only overlays and opponent runes are returned to their pools. The battle prefabs stay
		// loaded for the battle state.
		CleanUp(preserveBattlePrefabs:true);
	}
	
	private void HandleRefresh(iGUI.iGUIElement caller=null)
	{
		if(FTUEManager.getInstance().IsFtueOverridingInput())
		{
			return;
		}

		AudioPoolSystem.Instance.PlayUIButtonClick();

		// The opponent is no longer ready, so the countdown stops and the fight cannot start until
		// the new units load.
		IsWaitingForServer = true;
		ReadyToFight = false;
		TimeRemaining = TIME_TILL_BATTLE;
		// Retreat stays active during a refresh. Only next and fight lock.
		View.Elements.refreshButton.passive = true;
		View.Elements.fightButton.passive = true;

        // The telemetry reads the outgoing opponent, so it must run before ResetOpponent and the
        // new search.
        EASPProxy.SendGameTelemetryEvent(Tracking.EventType.EVT_UI_NEXT, 
                                    Tracking.EventKeyType.EVT_KEYTYPE_ENUMERATION, Domain.Matchmaking.GetCurrentPVPOpponent().Opponent.TrophiesGain.ToString(),
                                    Tracking.EventKeyType.EVT_KEYTYPE_ENUMERATION, Domain.Matchmaking.GetCurrentPVPOpponent().Opponent.TrophiesLost.ToString(),
                                    Tracking.EventKeyType.EVT_KEYTYPE_NONE, string.Empty);
		ResetOpponent();

		// HandleRefreshComplete unlocks next and fight again once the new opponent's units have
		// loaded.
		FindRandomOpponent();
	}
	
	private void InitializeSquad()
	{
		// CombatGrid is set by AsyncEnvironmentLoadComplete just before this call. Without it, no
		// unit can be placed.
		if(CombatGrid == null)
		{
			Debug.LogError("ERROR: No combat grid available for PVPMatchmakingScreenGS.");
			return;
		}
		
		// The rune request runs alongside the unit loads. GetRunesSucceeded fills the player rune
		// slots.
		Services.GetRunes(new ServiceActions{
			                  Failed = GetRunesFailed, 
			                  Succeeded = GetRunesSucceeded
			});
		
		SquadDO squadDO = null;
		if(_currentBattleMode == BattleMode.REPLAY)
		{
			squadDO = Domain.BattleReplay.AllySide.OpponentSquads;
		}
		else
		{
			squadDO = Domain.Squad;
		}
		
		// The player list is refilled from empty, so units from a previous visit do not count
		// toward the readiness test.
		PlayerUnitHandleList.Clear();
		// The player side's expected count is set before any unit load is requested, so it is in
		// place when the first OnUnitResourceLoaded call compares against it.
		InitializedPlayerCount = squadDO.NumberOfUnitsInSquad;
		if(!string.IsNullOrEmpty(squadDO.GiantUnitId))
		{
			// In replay, the giant comes from the replay's ally side instead of the local roster.
			UnitDO giantUnitDO = Domain.Roster.GetUnitByUuid(squadDO.GiantUnitId);
			if(_currentBattleMode == BattleMode.REPLAY)
			{
				giantUnitDO = Domain.BattleReplay.AllySide.GetUnitByUuid(squadDO.GiantUnitId);
			}
			if(giantUnitDO.UnitDef != null && !string.IsNullOrEmpty(giantUnitDO.UnitDef.UnitPrefab))
			{
				SetupUnit(giantUnitDO, CombatGrid.PlayerGiantPosition.gameObject, isPlayer: true);
			}
			else
			{
				Debug.LogWarning("No unit def or no unit prefab found for GIANT unit " + Domain.Squad.GiantUnitId);
			}
		}

		// Empty cells are skipped. A unit without a definition or prefab is skipped with a
		// warning.
		for(int i = 0; i < squadDO.Cells.Count; i++)
		{
			if(string.IsNullOrEmpty(squadDO.Cells[i].UUID))
			{
				continue;
			}
			
			SquadCellDO cell = squadDO.Cells[i];
			string unitUuid = cell.UUID;
			
			UnitDO unitDO = Domain.Roster.GetUnitByUuid(unitUuid);    //Define the unit based on the uuid of the unit in squad
			if(_currentBattleMode == BattleMode.REPLAY)
			{
				unitDO = Domain.BattleReplay.AllySide.GetUnitByUuid(unitUuid);
			}

			if(unitDO.UnitDef == null || string.IsNullOrEmpty(unitDO.UnitDef.UnitPrefab))
			{
				Debug.LogWarning("No unit def or no unit prefab found for unit " + unitUuid);
				continue;
			}

			// The grid marker at the cell's x and y coordinates becomes the unit's parent when the
			// unit loads.
			GameObject marker = CombatGrid.GetPlayerPos(cell.x, cell.y);         // Find the park where it needs to be positioned
			SetupUnit(unitDO, marker, isPlayer: true);
		}

		View.Elements.overlayContainer.RefreshRectAfterOneFrame();
	}
	
	private void SetupUnit(UnitDO unitDO, GameObject marker, bool isPlayer = false)
	{
		// The payload order is the marker, the unit data, then the target list.
		// OnUnitResourceLoaded reads it back by index 0, 1 and 2.
		List<object> extra = new List<object>();
		extra.Add(marker);
		extra.Add(unitDO);
		extra.Add(isPlayer ? PlayerUnitHandleList : OpponentUnitHandleList);
		
		bool doNotLoad = false;
		// Only player markers are checked. A player marker that already has a controller under it
		// is not loaded again.
		if(isPlayer)
		{
			UnitActionsController uac = marker.GetComponentInChildren<UnitActionsController>();
			if(uac != null)
			{
				// Another battle is using this unit already!
				doNotLoad = true;
			}
		}
		
		if(doNotLoad == false)
		{
			ResourceCache.Instance.GetResource(unitDO.UnitDef.UnitPrefab, OnUnitResourceLoaded, null, null, extra, true);
		}
	}

	//Get the prefab that is required and instatiate it.
	private void AsyncEnvironmentLoadComplete(ResourceHandle resHandle, List<object> extraPayload)
	{
		// A load that finishes after OnExit is released at once, so nothing is placed into a
		// screen that is closing.
		if(_exitCalled)
		{
			Debug.Log("Discarding environment resource because the screen is exiting");
			resHandle.Release();
			return;
		}
		
		_battleEnvironmentHandle = resHandle;
		GameObject newBattle = (GameObject)_battleEnvironmentHandle.Get();
		// The environment goes to the marker position captured in LoadEnvironment.
		newBattle.transform.position = (Vector3)extraPayload[0];
		
		// The level-up location is moved onto the stage of the environment that was just loaded.
		Transform levelupMarker = GameObject.Find(LEVELUP_LOCATION_NAME).transform;
		levelupMarker.position = GameObject.Find("BattleStage").transform.position;
		
		// Both player and opponent unit placement read this grid.
		CombatGrid = newBattle.GetComponentInChildren<CombatGridComponent>();

		BattleEnvironmentData battleEnvData = newBattle.GetComponentInChildren<BattleEnvironmentData>();
		if(battleEnvData != null)
		{
			AudioPoolSystem.Instance.StartAmbientSound(battleEnvData.AmbientAudioClip);
		}

		// The player squad is requested before ShowWaiter is told the environment is ready, so the
		// player loads start before the screen shows.
		InitializeSquad();
		// This is the environment report that ShowWaiter needs before ReadyToShow.
		ShowWaiter.Called(LoadEnvironment);
	}

	//Move the loaded unit to the position it needs to be, setup its parent and ui elements.
	private void OnUnitResourceLoaded(ResourceHandle resHandle, List<object> extraPayload)
	{
		// Late unit loads are released instead of attached to a screen that is closing.
		if(_exitCalled)
		{
			Debug.Log("Discarding unit resource because the screen is exiting");
			resHandle.Release();
			return;
		}

		GameObject newUnit = (GameObject)resHandle.Get();
		GameObject marker = (GameObject)extraPayload[0];
		
		UnitDO unitDO = (UnitDO)extraPayload[1];
		// This reference picks the side. It is compared by identity with OpponentUnitHandleList a
		// few steps below.
		List<ResourceHandle> relevantList = (List<ResourceHandle>)extraPayload[2];
		
		if(newUnit == null)
		{
			Debug.LogError("Error: Unit pool contains references to something that was destroyed externally. Keep track of what was occuring before");
			return;
		}
		
		// The unit is parented to its grid marker and copies the marker's position and rotation.
		newUnit.transform.parent = marker.transform;
		newUnit.transform.position = marker.transform.position;
		newUnit.transform.rotation = marker.transform.rotation;
		
		UnitActionsController uac = newUnit.GetComponent<UnitActionsController>();
		// In replay mode, each finished base load calls BaseLoadedCallback, and that callback
		// starts the battle once every expected base has loaded.
		uac.unitCharacterBase.SetUnitBasePrefabName(unitDO.UnitDef.BasePrefab, BaseLoadedCallback); // Define the right base
		uac.unitCharacterBase.SetFactionPrefabName(unitDO.UnitDef.FactionPrefab); // Define the right faction
		
		// A giant is doubled in scale, and its height offset is doubled too. For example, an
		// offset of 0.5 places it at local height 1.
		if(unitDO.UnitDef.Giant)
		{
			newUnit.transform.localScale *= 2;
			newUnit.transform.localPosition = new Vector3(0, uac.BaseToCharacterOffset * 2, 0);
		}
		
		// Each unit gets an overlay from the unit overlay pool. CleanSmartObjects later returns it
		// to that pool.
		UnitOverlaySmartElements overlay = View.Elements.overlayContainer.PushListItemWithAllocatedElement<UnitOverlaySmartElements>(_playerInfoSmartObjectPool.GetElement());
		overlay.SetData(unitDO, null, newUnit, View.Elements.overlayMasterContainer, null); // Defined the placement and info of small icon
		
		// The overlay is recorded per side, so ResetOpponent can drop only the opponent overlays.
		if(relevantList == OpponentUnitHandleList)
		{
			_opponentSmartObjectReference.Add(overlay);
		}
		else
		{
			_playerSmartObjectReference.Add(overlay);			
		}

		relevantList.Add(resHandle);
		
		// A screen is ready only when both handle lists reach their expected counts. Each expected
		// count starts at -1, so neither matches before its side has been counted. Player units
		// with no prefab are skipped but still counted, so in that case this test
		// never passes.
		bool didLastLoad = PlayerUnitHandleList.Count == InitializedPlayerCount && OpponentUnitHandleList.Count == InitializedOpponentCount;
		if(didLastLoad)
		{
			HandleRefreshComplete();
		}
	}
	
	///Player units are loaded assincronously and the client is called for each unit. 
	///Then the client will use this method to ensure all units are loaded before runniong any 
	///code intended for the the Loadings of all units.
	private void HandleRefreshComplete()
	{
		// Clearing the wait flag here lets OnUpdate remove the wait overlay on its next frame.
		IsWaitingForServer = false;
		View.Elements.refreshButton.passive = false;
		View.Elements.fightButton.passive = false;
		ReadyToFight = true;
		
		// The controller list is rebuilt from both sides so OnUpdate orients the new units.
		BuildUACList();
		
		// Replay sets up no opponent or node panels here. Its battle starts from
		// BaseLoadedCallback.
		if(_currentBattleMode == BattleMode.PVP)
		{
            OpponentsDO opponent = Domain.Matchmaking.Opponents[0];
			SetupPvpUiElements(opponent);
		}
		else if(_currentBattleMode == BattleMode.PVE)
		{
			SetupPveUiElements();
		}

		View.Elements.overlayContainer.RefreshRectAfterOneFrame();
		ClickCatcher.Instance.ClearWaitMessage();
	}

	private void FindPVENodeOpponent()
	{
		// The same success, failure and completion handlers as the PVP search are used, so a PVE
		// failure retries through FindRandomOpponentCompleted.
		IsWaitingForServer = true;
		
		Services.GetSquadForNode(new ServiceActions{
			                         Completed = FindRandomOpponentCompleted, 
			                         Failed = FindRandomOpponentFailed, 
			                         Succeeded = FindRandomOpponentSucceeded
			}, 
		                         new Protos.PVESquadRequest{
			                         MapId = Domain.PVEStatus.CurrentMap.Id, 
			                         Step = Domain.PVEStatus.CurrentMap.SelectedStep,});
	}

	private void FindRandomOpponent()
	{
		// An empty matchmaking request is sent. On success the opponent is read from
		// Domain.Matchmaking.Opponents[0].
		IsWaitingForServer = true;
		
		Services.FindPlayer(new ServiceActions{
			                    Completed = FindRandomOpponentCompleted, 
			                    Failed = FindRandomOpponentFailed, 
			                    Succeeded = FindRandomOpponentSucceeded},
		                    new Protos.MatchMakingRequest());
	}

	private void FindRandomOpponentSucceeded()
	{
		// A reply that arrives after exit, or after the view is gone, is ignored.
		if(_exitCalled || this.View == null || this.View.Root == null || this.View.Root.gameObject == null)
			return;

		IsWaitingForServer = false;
		// A success clears the failure count, so FindRandomOpponentCompleted then returns without
		// retrying.
		ServerRetryCount = 0;

		OpponentsDO opponent = null;
		if(_currentBattleMode == BattleMode.REPLAY)
		{
			opponent = Domain.BattleReplay.EnemySide;
		}
		else
		{
			opponent = Domain.Matchmaking.Opponents[0];
		}
		
		// The count is rebuilt from zero with the same skip rules as the load loop below: the
		// giant counts only when found, and a cell counts only when its unit and definition exist.
		// For example, 6 cells with one missing definition plus a giant give 6.
		InitializedOpponentCount = 0;
		UnitDO giantUnitDO = null;
		if(!string.IsNullOrEmpty(opponent.OpponentSquads.GiantUnitId))
		{
			giantUnitDO = opponent.GetUnitByUuid(opponent.OpponentSquads.GiantUnitId);
			if(giantUnitDO != null)
			{
				InitializedOpponentCount++;
			}
		}
		foreach(SquadCellDO countedCell in opponent.OpponentSquads.Cells)
		{
			UnitDO countedUnit = opponent.GetUnitByUuid(countedCell.UUID);
			if(countedUnit != null && countedUnit.UnitDef != null)
			{
				InitializedOpponentCount++;
			}
		}
		
		// The opponent giant goes to the grid's dedicated giant position.
		if(giantUnitDO != null)
		{
			SetupUnit(giantUnitDO, CombatGrid.OpponentGiantPosition.gameObject);
		}
		
		foreach(SquadCellDO squadInfo in opponent.OpponentSquads.Cells)
		{
			UnitDO unit = opponent.GetUnitByUuid(squadInfo.UUID);
			
			// A missing unit or definition is skipped. The count leaves those cells out.
			if(unit == null)
			{
				Debug.Log("Unit is null");
				continue;
			}
			
			if(unit.UnitDef == null)
			{
				Debug.Log("Unit is definition null");
				continue;
			}
			
			GameObject marker = CombatGrid.GetOpponentPos(squadInfo.x, squadInfo.y);
			SetupUnit(unit, marker);
		}

		//Opponent info
		if(opponent.Opponent != null)
		{
			// Opponent rune items are tracked so ResetOpponent and CleanUp can return them to the
			// rune pool.
			RuneSmartElements opponentRune;
			foreach(RuneDO runeDo in opponent.Opponent.Runes)
			{
				opponentRune = View.Elements.OpponentRuneContainer.PushListItemWithAllocatedElement<RuneSmartElements>(_runeSmartObjectPool.GetElement());
				_opponentRuneReferences.Add(opponentRune);
				
				ResourceCacheUtil.LoadTextureIntoIGUIImage(runeDo.RuneDef.Icon, opponentRune.RuneImage, _textureHandles);
			}
			
			// The row is padded to two slots with empty-slot images. For example, 1 rune adds 1
			// empty slot, and 3 runes give a negative count, so nothing is added.
			int maxRunes = 2;
			int missingRunes = maxRunes - opponent.Opponent.Runes.Count;
			
			for(int k = 0; k < missingRunes; k++)
			{
				opponentRune = View.Elements.OpponentRuneContainer.PushListItemWithAllocatedElement<RuneSmartElements>(_runeSmartObjectPool.GetElement());
				_opponentRuneReferences.Add(opponentRune);
				ResourceCacheUtil.LoadTextureIntoIGUIImage("tex.empty_rune_slot", opponentRune.RuneImage, _textureHandles);
			}
		}
		
		View.Elements.OpponentRuneContainer.RefreshRectAfterOneFrame();
	}

	private void SetupPveUiElements()
	{
		// PVE hides the PVP reward, refresh, timer and opponent panels and shows the node details
		// instead.
		View.Elements.rewardsContainer.setEnabled(false);
        NodeDetailsSmartObject.nodeDataContainer.setEnabled(true);
        View.Elements.refreshContainer.setEnabled(false);
        View.Elements.timerContainer.setEnabled(false);
        View.Elements.opponentDataContainer.setEnabled(false);
		MapNodeDO nodeDO = (MapNodeDO)Domain.PVEStatus.CurrentMap.SelectedNode;
		
		string enabled = GetTransitionInfo(ShouldAnimateProgressBarInfoKey);
		// A missing key means no easing. A present value goes through bool.Parse.
		bool shouldEase = enabled != null && bool.Parse(enabled);
		NodeDetailsSmartObject.SetData(nodeDO, false, shouldEase);
		if(shouldEase)
		{
			NodeDetailsSmartObject.StartEasing();
		}
	}

	private void SetupPvpUiElements(OpponentsDO opponent)
	{
		View.Elements.rewardsContainer.setEnabled(true);
		NodeDetailsSmartObject.nodeDataContainer.setEnabled(false);
        View.Elements.timerContainer.setEnabled(true);
        View.Elements.opponentDataContainer.setEnabled(true);
		
		// Only the first currency reward is shown. When there are none, the label keeps its
		// previous text.
		if(opponent.CurrencyRewards.Count > 0)
		{
			CurrencyRewardDO reward = opponent.CurrencyRewards[0];
			View.Elements.reward1Label.label.text = reward.Quantity.ToString();
		}
		
		View.Elements.reward2Label.label.text  = opponent.Opponent.TrophiesGain.ToString();
		View.Elements.defeatLabel.label.text = opponent.Opponent.TrophiesLost.ToString();
		
		// The chosen opponent is written to the domain with index 0, matching Opponents[0], which
		// this screen always reads.
		Domain.CurrentPVPOpponent.PlayerId = opponent.Opponent.Id;
		Domain.CurrentPVPOpponent.PlayerName = opponent.Opponent.Name;
		Domain.CurrentPVPOpponent.MatchmakingOpponentsIndex = 0;
		
		View.Elements.opponentNameLabel.setEnabled(true);
		View.Elements.LevelContainer.setEnabled(true);
		View.Elements.opponentNameLabel.label.text  = opponent.Opponent.Name;
		View.Elements.opponentLevelLabel.label.text = opponent.Opponent.Level.ToString();
		View.Elements.refreshContainer.setEnabled(true);
	}
	
	private void FindRandomOpponentFailed(string e)
	{
		// The raised count is what FindRandomOpponentCompleted uses to decide whether to retry.
		ServerRetryCount++;
		
		Debug.LogError("Random opponent request failed " + e);
	}
	
	private void FindRandomOpponentCompleted()
	{
		// A zero count means no failure since the last success, so there is nothing to retry.
		if(ServerRetryCount == 0)
		{
			return;
		}

		// With a limit of 3, counts 1 and 2 send another request in the same mode. Count 3 gives
		// up and returns home through the service-failed message.
		if(ServerRetryCount < SERVER_RETRY_LIMIT)
		{
			if(_currentBattleMode == BattleMode.PVE)
			{
				FindPVENodeOpponent();
			}
			else
			{
				FindRandomOpponent();
			}
		}
		else
		{
			//Don't wanna keep doing this forever. ( Set to 3 )
            Debug.LogError("Couldn't load random opponent from server; giving up on retrying the action.");
			
            MessageManager.Instance.ShowServiceFailedMessageAndReturnHome();
		}
	}
	
	/// <summary>
	/// A rune failure is only logged. The player rune row then stays empty.
	/// </summary>
	private void GetRunesFailed(string e)
	{
		Debug.LogError("Rune request failed " + e);
	}
	
	private void GetRunesSucceeded()
	{
		//Player runes
		RuneSmartElements playerRune;
        List<RuneDO> activeRunes = Domain.Runes.GetActiveRunes();
		foreach(RuneDO runeDo in activeRunes)
		{
			playerRune = View.Elements.PlayerRuneContainer.PushListItemWithAllocatedElement<RuneSmartElements>(_runeSmartObjectPool.GetElement());
			ResourceCacheUtil.LoadTextureIntoIGUIImage(runeDo.RuneDef.Icon, playerRune.RuneImage, _textureHandles);
		}

		// The player's row is padded to two slots. Each padding slot shows an add-slot image that
		// opens the runes screen.
		int maxRunes = 2;
        int missingRunes = maxRunes - Domain.Runes.GetActiveRunes().Count;
		
		for(int i = 0; i < missingRunes; i++)
		{
			playerRune = View.Elements.PlayerRuneContainer.PushListItemWithAllocatedElement<RuneSmartElements>(_runeSmartObjectPool.GetElement());
			ResourceCacheUtil.LoadTextureIntoIGUIImage("tex.add_rune_slot", playerRune.RuneImage, _textureHandles);
			// Only the padding slots get this handler. Slots that show active runes are not
			// clickable.
			playerRune.RuneImage.clickCallback += OnPlayerRuneClick;
		}
		
		View.Elements.PlayerRuneContainer.RefreshRectAfterOneFrame();
	}
	
	private void OnPlayerRuneClick(iGUI.iGUIElement element)
	{
		// An invisible wait overlay is shown so no other input lands during the transition to the
		// runes screen.
		ClickCatcher.Instance.ShowWaitMessage(ClickCatcher.ClickCatcherState.enabledInvisible);
		Transition.ToState<RunesScreenGS>();
	}

	/// <summary>
	/// Releases every handle in the list, then empties the list. The list object itself is kept, so
	/// the reference checks in OnUnitResourceLoaded still match.
	/// </summary>
	private void CleanHandles(ref List<ResourceHandle> list)
	{
		foreach(ResourceHandle rh in list)
		{
			rh.Release();
		}
		
		list.Clear();
	}
	
	/// <summary>
	/// Returns each overlay to the unit overlay pool, then empties the list. Both player and
	/// opponent overlays come from that same pool.
	/// </summary>
	private void CleanSmartObjects(ref List<UnitOverlaySmartElements> list)
	{
		foreach(UnitOverlaySmartElements uo in list)
		{
			_playerInfoSmartObjectPool.CleanElement(uo.gameObject);
		}

		list.Clear();
	}
	
	/// <summary>
	/// Returns each opponent rune item to the rune pool, then empties the list.
	/// </summary>
	private void CleanRuneSmartObjects(ref List<RuneSmartElements> runes)
	{
		foreach(RuneSmartElements sm in runes)
		{
			_runeSmartObjectPool.CleanElement(sm.gameObject);
		}
		
		runes.Clear();
	}
	
	/// <summary>
	/// Overlays and opponent runes are always returned to their pools. With preserveBattlePrefabs
	/// true, the battle system, environment and unit handles stay for the battle state.
	/// </summary>
	public void CleanUp(bool preserveBattlePrefabs)
	{
		CleanSmartObjects(ref _playerSmartObjectReference);
		CleanSmartObjects(ref _opponentSmartObjectReference);
		
		CleanRuneSmartObjects(ref _opponentRuneReferences);
		
		// The full teardown destroys the battle system, releases the environment and both sides'
		// unit handles, and shows the world scene again.
		if(preserveBattlePrefabs == false)
		{
			_battleSystem.Destroy( );
			_battleEnvironmentHandle.Release();
			
			CleanHandles(ref PlayerUnitHandleList);
			CleanHandles(ref OpponentUnitHandleList);

            WorldSceneSystem.Instance.SetWorldElementsActive(true);
            WorldSceneSystem.Instance.SetCurrentSceneActive(true);
        }
	}
	
	public override void OnShutdown()
	{
		// The view is shut down when the state shuts down, apart from the shutdown that Unload
		// does after each fade out.
		View.Shutdown();
	}
	
	public BattleMode CurrentBattleMode { get { return _currentBattleMode; } }
	
	/// <summary>
	/// Restores the full countdown without changing any other fight state.
	/// </summary>
	public void ResetTimer()
	{
		TimeRemaining = TIME_TILL_BATTLE;
	}
	
	/// <summary>
	/// Created on each visit by ViewReady and set to null in OnExit. After a handoff it also
	/// travels to the battle state in the transition info.
	/// </summary>
	private BattleSystem _battleSystem;
	/// <summary>
	/// Filled once by IconLoadComplete, passed to SetBattleData and the battle state, and released
	/// only by the finalizer.
	/// </summary>
	private ResourceCollection _battleTextureCollection;
	
	/// <summary>
	/// Before initialization the back key is consumed and ignored. After that, PVE returns to the
	/// map, and every other mode retreats to the main screen.
	/// </summary>
	public override bool OnBackPressed()
	{
		if(!Initialized)
			return true;
		
		switch(_currentBattleMode)
		{
			case BattleMode.PVE:
				HandleReturn();
				break;
			default:
				HandleRetreat();
				break;
		}
		
		return true;
	}
}
