/*
 * Drives the battle screen from load through results. It reads the battle mode, the prebuilt
 * battle system and the preloaded victory/defeat effects from the transition info, fills the
 * summary panel, and runs the replay with a speed setting kept in shared local prefs. The call
 * order is UIC_LoadState, then UIC_LoadUIResources (which holds its callback until the tip icons
 * arrive), then UIC_Show, with the replay starting in UIC_OnFadeInComplete. Each frame, UIC_Update
 * reapplies the current speed to Time.timeScale and copies team health into the bars. When the
 * replay ends, ReplayFinished shows the result, and continue leads through the summary to
 * TransitionNextState, which picks the next screen from the mode and the battle result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Protos;
using UnityEngine;

public class BattleScreenView : ScreenView
{
    /// <summary>
    /// Stored as ints under BATTLE_SPEED_KEY, so PAUSED=0, NORMAL=1 and FAST=2 must keep their
    /// numbers. SetBattleSpeed never writes PAUSED to prefs; it is held only in _battleSpeed.
    /// </summary>
    private enum BattleSpeed
    {
        PAUSED = 0,
        NORMAL,
        FAST
    }

    /// <summary>
    /// Each member is an index into BATTLE_TIP_ICONS, so the member order must match the array
    /// order. POWER is 0 and selects the first entry; GRIND_MASTERED_NODES is 5 and selects the
    /// last.
    /// </summary>
    private enum BattleTipIcons
    {
        POWER, 
        HEALTH, 
        INITIATIVE_HOURGLASS,
        DEBUFF_STUN,
        RUNE_EPIC, 
        GRIND_MASTERED_NODES, 
    }
    
    /// <summary>
    /// All entries load as one collection in SetupIcons. ReplayFinished looks icons up by these
    /// exact strings, so a tip can only show an icon whose key is listed here.
    /// </summary>
    private static readonly string[] BATTLE_TIP_ICONS = new string[]
    {
        "tex.Ico_Power",
        "tex.Ico_Health",
        "tex.Ico_BuffInit",
        "tex.Ico_DebuffStun",
        "tex.Rune_Epic",
        "tex.Grind_Mastered_Nodes"
    };

    
    private const string NEW_MAP_MESSAGE_LOC_KEY = "MAP_PVE_NEWMAPUNLOCK";
    private const string PLAYER_LEVEL_UP_SINGLE_LINE_LOC_KEY = "PLAYER_LEVEL_UP_SINGLE_LINE_STRING";
    private const string PLAYER_MAP_NODE_COMPLETE_LOC_KEY = "PLAYER_MAP_NODE_COMPLETE_STRING";

    private const string VFX_VICTORY_MESSAGE_CHILD_NAME = "victory_mid_text";
    private const string VFX_DEFEAT_MESSAGE_CHILD_NAME = "defeat_mid_text";
    /// <summary>
    /// SpawnVFXPrefab looks up VFX_NEW_MAP_CHILD_NAME on the effect's root, then this name beneath
    /// that child. A missing child only logs a warning.
    /// </summary>
    private const string VFX_NEW_MAP_MESSAGE_CHILD_NAME = "victory_mid_text_map";
    private const string VFX_NEW_MAP_CHILD_NAME = "newmap";

    /// <summary>
    /// Multiplies the battle system's own time scale when FAST is selected. For example, a base
    /// scale of 1.0 gives Time.timeScale 3.0.
    /// </summary>
    private const float SPEEDUP_TIME_SCALE_FACTOR = 3.0f;
    /// <summary>
    /// Seconds that UIC_Update counts down after a replay before it enters the main screen state.
    /// </summary>
    private const float MAINSCREEN_TRANSITION_DELAY = 0.1f;
    /// <summary>
    /// Keys for items the caller places in this screen's transition info: the BattleTransitionInfo,
    /// the profile name ended in UIC_Show, the prebuilt BattleSystem and the victory/defeat
    /// resource collection.
    /// </summary>
    public const string BATTLE_TRANSITION_INFO = "BATTLE_TRANSITION_INFO";
    public const string BATTLE_PROFILE_KEY = "battleprofile";
    public const string BATTLE_MESSAGE_TEXTURES_KEY = "BattleMessageTextures";
    public const string BATTLE_SYSTEM_KEY = "BattleSystem";
    public const string BATTLE_VICTORYDEFEAT_KEY = "VictoryDefeatResources";
    /// <summary>
    /// Shared local-prefs key that holds the last non-paused BattleSpeed as an int.
    /// </summary>
    private const string BATTLE_SPEED_KEY = "BATTLE_SPEED";

    /// <summary>
    /// Seconds the left health bar takes to fill back to full in PlayReviveAnimation.
    /// </summary>
    private const float REVIVE_ANIMATION_TIME = 1.4f;

    /// <summary>
    /// Handles for the guild emblem textures loaded in UIC_Show. UIC_Destroy releases and clears
    /// them.
    /// </summary>
    private List<ResourceHandle> _textureHandles = new List<ResourceHandle>();

    //victory/defeat stuff
    public const string VICTORY_RESOURCE = "vfx.fx_victoryscreen_pre";
    public const string DEFEAT_RESOURCE = "vfx.fx_defeatscreen_pre";
    /// <summary>
    /// Both handles are taken from _victoryDefeatResources in UIC_Show. SpawnVFXPrefab calls Get()
    /// on one of them to obtain the result effect object.
    /// </summary>
    private ResourceHandle _defeatResource;
    private ResourceHandle _victoryResource;
    /// <summary>
    /// The result effect activated by ShowVictoryDefeat, which CloseWinLossPrefab deactivates. It
    /// is not assigned on replays.
    /// </summary>
    private GameObject _currentVictoryDefeatGO;

    /// <summary>
    /// Seconds AutoProgressToSummary waits before opening the summary, picked by whether the player
    /// won.
    /// </summary>
    private const float VICTORY_AUTO_PROGRESS_TO_SUMMARY_DURATION = 2;
    private const float DEFEAT_AUTO_PROGRESS_TO_SUMMARY_DURATION = 5;

    /// <summary>
    /// Typed view of the base element set. The cast assumes the prefab set in UIC_Initialize
    /// provides BattleScreenElements.
    /// </summary>
    public BattleScreenElements Elements
    {
        get { return (BattleScreenElements)this._elements; }
    }
    
    // < - - - - - - - - - - BEGIN injected members - - - - - - - - - - >
    [Inject]
    private LocalPrefs _localPrefs;

    /// <summary>
    /// Supplies the continue callback for the expired-node popup in TransitionNextState.
    /// </summary>
    [Inject]
    private NexusTimeoutHelper _nexusTimeoutHelper;

    /// <summary>
    /// Sends the hit-stats and node telemetry events.
    /// </summary>
    [Inject]
    private PrototypeSynergyService _synergyProxy;

    /// <summary>
    /// Consulted in UIC_OnApplicationFocus to decide whether losing focus pauses the battle.
    /// </summary>
    [Inject]
    private IPlatformSupportPlugin _platformSupportPlugin;

    /// <summary>
    /// Checked in UIC_Show to choose between the plain name label and the name-with-guild layout
    /// for the player.
    /// </summary>
    [Inject]
    private GuildHelper _guildHelper;
    // < - - - - - - - - - - END injected members - - - - - - - - - - >


    public BattleSystem _battleSystem;
    /// <summary>
    /// Set when UIC_Show finds a BattleSystem, and cleared by ReplayFinished or
    /// DestroyBattleSystem. While it is true, UIC_Update drives the speed and the health bars.
    /// </summary>
    private bool _battleSystemLoaded = false;
    private ResourceHandle _environmentHandle;
    /// <summary>
    /// Every UnitActionsController found when the screen is shown. UIC_Update orients these while a
    /// camera transition runs.
    /// </summary>
    private UnitActionsController[] _unitControllerList;
    private ResourceCollection _battleTipIcons;
    private ResourceCollection _victoryDefeatResources;
    /// <summary>
    /// While above zero, a main-screen transition is pending and UIC_Update counts it down. Only
    /// the replay branch of TransitionNextState sets it.
    /// </summary>
    private float _mainScreenTransitionDelay;
    private BattleTransitionInfo _battleTransitionInfo;
    private GameEventDO _currentGameEvent;

    /// <summary>
    /// Base time scale reported through SetBattleTimeScaleFactor. FAST multiplies it; NORMAL uses
    /// it unchanged.
    /// </summary>
    private float _battleTimeScale = 1f;
    /// <summary>
    /// The speed UIC_Update applies every frame. Occlusion and focus loss set it to PAUSED without
    /// touching prefs. Revealing or refocusing reloads it from prefs.
    /// </summary>
    private BattleSpeed _battleSpeed = BattleSpeed.NORMAL;

    private ResourceCollection _battleMessagingIcons;
    private BattleMode _currentBattleMode;
    /// <summary>
    /// Prevents ReplayFinished from sending node telemetry twice for one showing. UIC_Show resets
    /// it.
    /// </summary>
    private bool _endOfBattleTelemetrySent;

    /// <summary>
    /// Holds back the load callback from UIC_LoadUIResources until IconsLoaded reports SetupIcons
    /// as called.
    /// </summary>
    private Waiter _loadUIResourcesWaiter = new Waiter();
    /// <summary>
    /// Message shown when back is pressed mid-battle. ReplayFinished hides all messages if this one
    /// is still open.
    /// </summary>
    private MessageView _backButtonWarning;
    
    public BattleScreenView()
    {
    }

    public override bool GU_TopUIVisible()
    {
        // The top UI stays hidden for the whole battle screen.
        return false;
    }

    public override bool UIC_Initialize(UIC_Callback callback)
    {
        // The element set built from this prefab is what the Elements property casts.
        SetPrefab("BattleScreenV");
        _backButtonWarning = null;
        return base.UIC_Initialize(callback);
    }

    public override bool UIC_Destroy(UIC_Callback callback)
    {
        // Teardown order: stop the battle, hide the result effect, destroy the battle system for
        // replays only, then release the icons and textures and empty the rune and battle
        // containers.
        _unitControllerList = null;
        if (_battleSystem != null)
        {
            _battleSystem.StopBattle();
        }

        CloseWinLossPrefab();

		///////// Determine if replay and then Destroy Battle Stuff
		if (_currentBattleMode == BattleMode.REPLAY)
		{
            this.Log("DESTROY BATTLE SYSTEM !_!_!_!_!_!_!_!_!__");
			// Only replays destroy the battle system here. In other modes this method only stops
			// it, through the StopBattle call above.
			DestroyBattleSystem();
		}


        if (_battleTipIcons != null)
        {
            // Releases the tip icon handles that SetupIcons loaded.
            _battleTipIcons.ReleaseAll();
            _battleTipIcons = null;
        }
        
        if (_victoryDefeatResources != null)
        {
            // Only this screen's reference is dropped; the collection arrived through transition
            // info.
            _victoryDefeatResources = null;
        }

        // Releases the guild emblem textures collected in UIC_Show.
        ResourceCacheUtil.ReleaseAndClearResourceHandles(_textureHandles);

        this.Elements.battleWindow.removeAll();
		this.Elements.playerRuneContainer.removeAll();
		this.Elements.opponentRuneContainer.removeAll();
        // The gold counter is hidden by setting its opacity, not by disabling it.
        this.Elements.PlayerGoldCounterContainer.opacity = 0f;
		
		return base.UIC_Destroy(callback);
    }

    /// <summary>
    /// Calling this a second time does nothing, because _battleSystem is null after the first call.
    /// Clearing _battleSystemLoaded stops UIC_Update from using the destroyed system.
    /// </summary>
    public void DestroyBattleSystem()
    {
        // kept separate so the battle system can be destroyed deterministically;
		// the battle system needs the camera to be able to kill game objects.
		if (_battleSystem != null)
        {
            _battleSystem.Destroy();
            _battleSystem = null;
            _battleSystemLoaded = false;
        }
    }
    
    public override bool UIC_LoadState(UIC_Callback callback)
    {
        // Precondition: transition info must hold a BattleTransitionInfo under this key. The mode
        // and event are cached because later lifecycle calls branch on them.
        _battleTransitionInfo = this.GetTransitionInfoItem(BATTLE_TRANSITION_INFO) as BattleTransitionInfo;
        _currentBattleMode = _battleTransitionInfo.BattleMode;
        _currentGameEvent = _battleTransitionInfo.PvpEvent;
        
        return base.UIC_LoadState(callback);
    }
    
    public override bool UIC_LoadUIResources(UIC_Callback callback = null)
    {
        // Base loading receives a null callback. This screen calls the real callback itself once
        // the icons have loaded.
        if (!base.UIC_LoadUIResources(null))
        {
            return false;
        }

        // The wait is registered before SetupScreen requests the icons, so IconsLoaded finds the
        // waiter waiting even if the cache answers immediately. When it finishes, the callback
        // reports success.
        _loadUIResourcesWaiter.Wait(SetupIcons).OnFinished(() => { callback(this, true); });
        
        SetupScreen();
        
        return true;
    }

    protected void SetupScreen()
    {
        // Starts the combat music; UIC_Show starts it again.
        InitialAudioAndUnitSetup();
        SetupIcons();
    }

    protected void InitialAudioAndUnitSetup()
    {
        AudioPoolSystem.Instance.StartCombatMusic();
    }
    
    protected void SetupIcons()
    {
        // Requests every tip icon as one collection delivered to IconsLoaded. The error handler
        // only logs, so after a failure the waiter is not released and the load callback does not
        // fire.
        ResourceCache.Instance.GetResources(
            new List<string>(BATTLE_TIP_ICONS),
            IconsLoaded,
            null,
            (resError, payload) =>
            {
                this.LogError("Could not load battle tip icons! Quit!");
            });
    }

    private void
        IconsLoaded(ResourceCollection resCollection, List<object> payload)
    {
        // Stored for the tip-icon lookup in ReplayFinished.
        _battleTipIcons = resCollection;
        // Reports to the waiter only while it is still waiting, so a late or repeated load does
        // not signal again.
        if (_loadUIResourcesWaiter.IsWaiting())
        {
            _loadUIResourcesWaiter.Called(SetupIcons);
        }
    }

    public override void UIC_OnReadyToShow()
    {
        base.UIC_OnReadyToShow();
        // The fixed summary headings are localized on each showing. Only the continue prompt
        // varies, using click wording in web player mode and tap wording otherwise.
        this.Elements.NameVSLabel.label.text = this._localizationManager.Localize("BATTLE_SUMMARY_VS");
		this.Elements.DamageDealtLabel.label.text = this._localizationManager.Localize("BATTLE_SUMMARY_DAMAGE_DEALT");
		this.Elements.StartingHealthLabel.label.text = this._localizationManager.Localize("BATTLE_SUMMARY_STARTING_HEALTH");
		this.Elements.CritHitsLabel.label.text = this._localizationManager.Localize("BATTLE_SUMMARY_CRIT_HITS");
		this.Elements.FactionHitsLabel.label.text = this._localizationManager.Localize("BATTLE_SUMMARY_FACTION_HITS");
		this.Elements.MVPLabel.label.text = this._localizationManager.Localize("BATTLE_SUMMARY_MVP");
		this.Elements.SurvivorsLabel.label.text = this._localizationManager.Localize("BATTLE_SUMMARY_SURVIVORS");
		this.Elements.TapToContinueLabel.label.text = this._localizationManager.Localize(WebPlayerSettings.IsWebPlayerMode ? "CLICK_ANYWHERE_BUTTON_1" :"TAP_TO_CONTINUE");
    }

    public override bool UIC_Show(UIC_Callback callback)
    {
		// Cleared so node telemetry can be sent once for this battle.
		_endOfBattleTelemetrySent = false;
		
        AudioPoolSystem.Instance.StartCombatMusic();
        // A snapshot taken once per showing. UIC_Update orients only the units in this list.
        _unitControllerList = GameObject.FindObjectsOfType(typeof(UnitActionsController)) as UnitActionsController[];
        
        // Falls back to the injector when injection has not filled the field.
        if(_localPrefs == null)
            _localPrefs = Injector.Instance.Get<LocalPrefs>();

        //if the local prefs does not have our current key, set it to the moderate value.
        if (!_localPrefs.HasSharedKey(BATTLE_SPEED_KEY))
        {
            _localPrefs.SetSharedInt(BATTLE_SPEED_KEY, (int)BattleSpeed.NORMAL);
        }

        //get battle speed from the local prefs.
        BattleSpeed battleSpeed = (BattleSpeed)_localPrefs.GetSharedInt(BATTLE_SPEED_KEY, (int)BattleSpeed.PAUSED);

        //if the actual battle speed setting is not paused, set the speed.
        if (battleSpeed != BattleSpeed.PAUSED)
        {
            // A stored 0 (PAUSED) skips this call and leaves _battleSpeed unchanged. UIC_Update
            // applies whatever value it holds on every frame.
            SetBattleSpeed(battleSpeed);    
        }

        this.Elements.CounterLabel.label.text = "0";
        
        // The toggle mirrors the stored speed and is active only when FAST was saved.
        this.Elements.FastForwardButton.Active = (battleSpeed == BattleSpeed.FAST) ? true : false;
        // Skip calls StopBattle and is enabled only when the replay settings allow skipping.
        this.Elements.SkipButton.clickUpCallback = OnSkipBattle;

        this.Elements.SkipButton.enabled = _domain.BattleReplay.AllowSkipBattle;
        this.Elements.FastForwardButton.enabled = true;
        // Added here with += and removed in UIC_Hide with -=, so each show/hide pair leaves no
        // extra handler.
        this.Elements.FastForwardButton.clickUpCallback += OnFastForward;

        this.Elements.PlayerGoldLabel.label.text = "0";

        // Replays hide both health bar containers, the counter and combat text; other modes show
        // them.
        if (_currentBattleMode == BattleMode.REPLAY)
        {
            this.Elements.LeftBarContainer.enabled = false;
            this.Elements.RightBarContainer.enabled = false;
            this.Elements.CounterContainer.enabled = false;
            
            // don't display combat text on replays
            this.Elements.combatTextContainer.enabled = false;
        }
        else
        {
            this.Elements.LeftBarContainer.enabled = true;
            this.Elements.RightBarContainer.enabled = true;
            this.Elements.CounterContainer.enabled = true;
            this.Elements.combatTextContainer.enabled = true;
        }
        
        // Ends the profiling section whose name the caller passed under BATTLE_PROFILE_KEY.
        Profile.EndProfile(GetTransitionInfoItemString(BATTLE_PROFILE_KEY));
        // Continue stays off until ReplayFinished. OnBackPressed uses this flag to choose between
        // continuing and showing a warning.
        this.Elements.ContinueButtonEnabled = false;
        // Both bars start at 100, which the bars treat as full.
        this.Elements.LeftHealthBarValue = 100;
        this.Elements.RightHealthBarValue = 100;

        // The victory and defeat effects come preloaded through transition info. GetFirst picks
        // the handle for each resource name.
        _victoryDefeatResources = this.GetTransitionInfoItem(BATTLE_VICTORYDEFEAT_KEY) as ResourceCollection;
        _victoryResource = _victoryDefeatResources.GetFirst(VICTORY_RESOURCE);
        _defeatResource = _victoryDefeatResources.GetFirst(DEFEAT_RESOURCE);
        
        // If no system is passed, the summary block is skipped and _battleSystemLoaded stays
        // false, so UIC_Update neither changes speed nor reads health.
        _battleSystem = this.GetTransitionInfoItem(BATTLE_SYSTEM_KEY) as BattleSystem;

        if (_battleSystem != null)
        {
            _battleSystemLoaded = true;
            // Team health must be initialized before UIC_Update starts reading TeamHealthValue.
            _battleSystem.InitializeTeamHealth();

            // The summary panel is filled only for live battles, not for replays.
            if (_currentBattleMode != BattleMode.REPLAY)
            {
                bool guildMember = _guildHelper.IsPlayerAGuildMember();

                // Until the first-time tutorial is complete, a localized generic name replaces the
                // player's real name.
                string playerName = _ftueManager.FtueState != FTUEManager.FTUEState.Complete ? _localizationManager.Localize("BATTLE_SUMMARY_PLAYER") : _domain.Player.Name;
                string opponentName = string.Empty;

                // The opponent name is the selected node's name for PVE, the localized map title
                // for PVE_NEXUS, and otherwise the matchmaking opponent at CurrentPVPOpponent's
                // index.
                if (_currentBattleMode == BattleMode.PVE)
                {
                    opponentName = _battleTransitionInfo.Map.SelectedNode.NodeName;
                }
                else if (_currentBattleMode == BattleMode.PVE_NEXUS)
                {
                    opponentName = _localizationManager.Localize(((NexusMapDO)_battleTransitionInfo.Map).TitleKey);
                }
                else
                {
                    opponentName = _domain.Matchmaking.Opponents[_domain.CurrentPVPOpponent.MatchmakingOpponentsIndex].Opponent.Name;
                }

                // The summary is computed once, before the replay starts. Its playerWon flag sets
                // every win/loss colour below.
                BattleSystem.BattleSummaryData bsd = _battleSystem.ComputeBattleSummaryData();

                // display guild name below player name
                if (guildMember)
                {
                    this.Elements.PlayerNameLabel.enabled = false;
                    this.Elements.PlayerNameAndGuildContainer.enabled = true;
                    this.Elements.PlayerNameGuildLabel.label.text = playerName;
                    this.Elements.PlayerGuildLabel.label.text = _domain.Player.Guild.Name;

                    // The emblem's texture handle goes into _textureHandles so that UIC_Destroy
                    // releases it.
                    ResourceCacheUtil.LoadTextureIntoIGUIImage(
                        _domain.GuildIconList.GetIconAtIndex(_domain.Player.Guild.Icon),
                        this.Elements.PlayerGuildEmblem,
                        _textureHandles
                    );

                    // Player elements turn green on a win and red on a loss. The opponent's
                    // elements get the opposite colours.
                    Color playerWinColor = bsd.playerWon ? UIUtils.StyleBrightGreen : UIUtils.StyleBrightRed;
                    this.Elements.PlayerNameGuildLabel.setColor(playerWinColor);
                    this.Elements.PlayerGuildLabel.setColor(playerWinColor);
                    this.Elements.PlayerGuildEmblem.setColor(playerWinColor);
                }
                else
                {
                    this.Elements.PlayerNameLabel.enabled = true;
                    this.Elements.PlayerNameAndGuildContainer.enabled = false;
                    this.Elements.PlayerNameLabel.label.text = playerName;
                    this.Elements.PlayerNameLabel.setColor(bsd.playerWon ? UIUtils.StyleBrightGreen : UIUtils.StyleBrightRed);
                }

                // The matchmaking opponent is read only in PvP modes for the guild display.
                OpponentPlayer opponentPlayer = (_currentBattleMode != BattleMode.PVE && _currentBattleMode != BattleMode.PVE_NEXUS)
                    ? _domain.Matchmaking.Opponents[_domain.CurrentPVPOpponent.MatchmakingOpponentsIndex].Opponent
                    : null;
                // The opponent uses the guild layout only when a PvP opponent carries guild info.
                // Both PVE modes leave opponentPlayer null, so they always use the plain name
                // label.
                bool otherPlayerGuild = opponentPlayer != null && opponentPlayer.OtherPlayerGuildInfo != null;

                // display guild name below opponent name
                if (otherPlayerGuild)
                {
                    this.Elements.OpponentNameLabel.enabled = false;
                    this.Elements.OpponentNameAndGuildContainer.enabled = true;
                    this.Elements.OpponentNameGuildLabel.label.text = opponentName;
                    this.Elements.OpponentGuildLabel.label.text = opponentPlayer.OtherPlayerGuildInfo.GuildName;

                    ResourceCacheUtil.LoadTextureIntoIGUIImage(
                        _domain.GuildIconList.GetIconAtIndex(opponentPlayer.OtherPlayerGuildInfo.GuildIcon),
                        this.Elements.OpponentGuildEmblem,
                        _textureHandles
                    );

                    Color opponentWinColor = bsd.playerWon ? UIUtils.StyleBrightRed : UIUtils.StyleBrightGreen;
                    this.Elements.OpponentNameGuildLabel.setColor(opponentWinColor);
                    this.Elements.OpponentGuildLabel.setColor(opponentWinColor);
                    this.Elements.OpponentGuildEmblem.setColor(opponentWinColor);
                }
                else
                {
                    this.Elements.OpponentNameLabel.enabled = true;
                    this.Elements.OpponentNameAndGuildContainer.enabled = false;
                    this.Elements.OpponentNameLabel.label.text = opponentName;
                    this.Elements.OpponentNameLabel.setColor(bsd.playerWon ? UIUtils.StyleBrightRed : UIUtils.StyleBrightGreen);
                }

                this.Elements.PlayerDamageDealtLabel.label.text = bsd.playerDamageDealt.ToString();
                this.Elements.OpponentDamageDealtLabel.label.text = bsd.opponentDamageDealt.ToString();
                this.Elements.PlayerStartingHealthLabel.label.text = bsd.playerStartingHealth.ToString();
                this.Elements.OpponentStartingHealthLabel.label.text = bsd.opponentStartingHealth.ToString();
                this.Elements.PlayerCritHitsLabel.label.text = bsd.playerCritHits.ToString();
                this.Elements.OpponentCritHitsLabel.label.text = bsd.opponentCritHits.ToString();
                this.Elements.PlayerFactionHitsLabel.label.text = bsd.playerFactionHits.ToString();
                this.Elements.OpponentFactionHitsLabel.label.text = bsd.opponentFactionHits.ToString();
                // Each MVP label shows the localized default name of that side's MVP unit
                // definition.
                this.Elements.PlayerMVPLabel.label.text = _localizationManager.Localize(bsd.playerMVP.UnitDef.DefaultName);
                this.Elements.OpponentMVPLabel.label.text = _localizationManager.Localize(bsd.opponentMVP.UnitDef.DefaultName);
                this.Elements.PlayerSurvivorsLabel.label.text = bsd.playerSurvivors.ToString();
                this.Elements.OpponentSurvivorsLabel.label.text = bsd.opponentSurvivors.ToString();

                // get the total of crits and rune chests to calculate the gold awarded
                int totalGoldAward = 0;

                // Gold is summed from three reward groups on the battle result. Faction hits and
                // crits are dictionaries summed over their values; surviving units are a plain
                // list. For example, rewards of 5, 10 and 20 give a total of 35.
                foreach (CurrencyRewardDO reward in _domain.BattleResult.Opponent.OpposingFactionRewards.Values)
                {
                    totalGoldAward += reward.Quantity;
                }

                foreach (CurrencyRewardDO reward in _domain.BattleResult.Opponent.CritRewards.Values)
                {
                    totalGoldAward += reward.Quantity;
                }

                foreach (CurrencyRewardDO reward in _domain.BattleResult.Opponent.SurvivingUnitRewards)
                {
                    totalGoldAward += reward.Quantity;
                }

                // The HIT_STATS event pairs each value with the same visit-id key, in this order:
                // crit hits, faction hits, total gold.
                _synergyProxy.SendGameTelemetryEvent(TelemetryConsts.EventName.HIT_STATS, SynergyTrackingEventKey.IN_GAME_VISIT_ID,
                    bsd.playerCritHits.ToString(), SynergyTrackingEventKey.IN_GAME_VISIT_ID, bsd.playerFactionHits.ToString(),
                    SynergyTrackingEventKey.IN_GAME_VISIT_ID, totalGoldAward.ToString());
            }
        }

        // The summary stays hidden until OnContinueToSummary enables it.
        this.Elements.BattleSummaryContainer.enabled = false;

        return base.UIC_Show(callback);
    }

    /// <summary>
    /// Maps a speed to Time.timeScale. FAST gives the speed-up factor times _battleTimeScale, so a
    /// base of 1.2 becomes 3.6; PAUSED gives 0; any other value gives _battleTimeScale. UIC_Update
    /// calls this every frame, so prefs are written only when the speed changes, and never for
    /// PAUSED, so a pause keeps the saved choice.
    /// </summary>
    private void SetBattleSpeed(BattleSpeed speed)
    {

        switch (speed)
        {
            case BattleSpeed.FAST:
                Time.timeScale = SPEEDUP_TIME_SCALE_FACTOR * _battleTimeScale;
                break;
            case BattleSpeed.PAUSED:
                Time.timeScale = 0;
                break;
            default:
                Time.timeScale = _battleTimeScale;
                break;
        }

        if (_battleSpeed != speed)
        {
            if (speed != BattleSpeed.PAUSED)
            {
                _localPrefs.SetSharedInt(BATTLE_SPEED_KEY, (int)speed);
            }
            _battleSpeed = speed;
        }
    }

    public override void UIC_OnFadeInComplete()
    {
        // Starts the replay. The battle system reports its time scale through
        // SetBattleTimeScaleFactor and is handed ReplayFinished as its completion callback.
        _battleSystem.ReplayBattle(this, SetBattleTimeScaleFactor, ReplayFinished);
    }

    public override bool UIC_Hide(UIC_Callback callback)
    {
        // Removes the handler added in UIC_Show. Continue becomes a no-op, so a late click does
        // nothing.
        this.Elements.FastForwardButton.clickUpCallback -= OnFastForward;
        this.Elements.ContinueButtonOnClick = () => { };

        // Stops any revive refill still running on the left health bar.
        StopReviveAnimationCoroutines();

        return base.UIC_Hide(callback);
    }

    public override void UIC_OnOccluded(IView occludedBy)
    {
        base.UIC_OnOccluded(occludedBy);
        // Only the field changes. UIC_Update applies time scale 0 on the next frame while a battle
        // system is loaded, and prefs keep the saved speed.
        _battleSpeed = BattleSpeed.PAUSED;
    }

    public override void UIC_OnRevealed()
    {
        base.UIC_OnRevealed();
        // Restores the saved speed; a missing key reads as PAUSED.
        _battleSpeed = (BattleSpeed)_localPrefs.GetSharedInt(BATTLE_SPEED_KEY, (int)BattleSpeed.PAUSED);
    }

    public override void UIC_OnScreenSizeChanged()
    {
    }

    public override void UIC_Update()
    {
        base.UIC_Update();

        // Counts down from MAINSCREEN_TRANSITION_DELAY. On the frame the value crosses zero, the
        // world scene is reactivated and the main screen state entered. This happens once, because
        // the value then stays at or below zero.
        if (_mainScreenTransitionDelay > 0f)
        {
            _mainScreenTransitionDelay -= Time.deltaTime;

            if (_mainScreenTransitionDelay <= 0f)
            {
                WorldSceneSystem.Instance.SetWorldElementsActive(true);
                WorldSceneSystem.Instance.SetCurrentSceneActive(true);
                _stateController.EnterState<MainScreenState>(null, BusyOverlay.BusyOverlayMode.rotatingTips, 0f, ScreenState.CLICKCATCHER_WAIT);
            }
        }

        if (_battleSystemLoaded)
        {
            // Reapplied every frame, so pauses from occlusion or focus loss take effect and FAST
            // follows changes to _battleTimeScale.
            SetBattleSpeed(_battleSpeed);
            _battleSystem.UpdateHealth();

            //percent of health.
            this.Elements.LeftHealthBarValue = _battleSystem.TeamHealthValue.PlayerOnePercentageHealth;
            this.Elements.RightHealthBarValue = _battleSystem.TeamHealthValue.PlayerTwoPercentageHealth;
        }

        // While a camera transition runs, the base of each unit in the snapshot is turned to the Z
        // axis.
        if (CameraTransitionManager.Instance.GetCurrentTransition() != null)
        {
            foreach (UnitActionsController unitController in _unitControllerList)
            {
                unitController.unitCharacterBase.OrientBaseToZAxis();
            }
        }
    }

    public override void UIC_OnApplicationFocus(bool isFocused)
    {
        // Applies only when this screen is topmost and the platform pauses on focus loss. Losing
        // focus pauses; regaining focus restores the saved speed.
        if(this == UIC.TopMostView(ViewType.PopupMsgOrScreen) && _platformSupportPlugin.IsBattlePausedWhenFocusIsLost())
            _battleSpeed = isFocused ? (BattleSpeed)_localPrefs.GetSharedInt(BATTLE_SPEED_KEY, (int)BattleSpeed.PAUSED) : BattleSpeed.PAUSED;
    }

    public override bool OnBackPressed()
    {
        // After the replay, back acts like continue. During the replay it shows a warning, and the
        // warning's close callback clears the reference.
        if (this.Elements.ContinueButtonEnabled)
        {
            OnContinueToNextState();
        }
        else
        {
            _backButtonWarning = (_messageManager ?? Injector.Instance.Get<MessageManager>()).ShowMessage(null, _localizationManager.Localize("BACK_BUTTON_DURING_BATTLE_MESSAGE"), () => 
            {
                _backButtonWarning = null;
            });
        }

        return base.OnBackPressed();
    }

    private void OnSkipBattle(iGUI.iGUIElement element)
    {
        this.Log("OnSkipBattle Entered");

        // Stops the running battle; nothing else on the screen changes here.
        _battleSystem.StopBattle();
    }

    private void OnFastForward(iGUI.iGUIElement element)
    {
        AudioPoolSystem.Instance.PlayCombatSpeedSound();
        // Toggles between NORMAL and FAST. Any other current speed, such as PAUSED, goes to
        // NORMAL.
        BattleSpeed desiredSpeed = _battleSpeed == BattleSpeed.NORMAL ? BattleSpeed.FAST : BattleSpeed.NORMAL;
        SetBattleSpeed(desiredSpeed);
    }

    public override bool TriggerButtonEvent(FtueHighlightedElements elementType)
    {
        // A tutorial highlight tap on the victory screen continues. Every element type is reported
        // as handled.
        if (elementType == FtueHighlightedElements.BattleScreen_VictoryScreenTap)
        {
            OnContinueToNextState();
        }

        return true;
    }

    /// <summary>
    /// Callback passed to ReplayBattle. The new base scale takes effect the next time
    /// SetBattleSpeed runs, normally on the next frame.
    /// </summary>
    public void SetBattleTimeScaleFactor(float t)
    {
        _battleTimeScale = t;
    }

    /// <summary>
    /// Runs when the replay ends. It clears any back-button warning, stops per-frame driving,
    /// restores normal time, swaps skip and speed for continue, plays the result sound and effect,
    /// shows the first battle tip with its icon, and sends node telemetry at most once.
    /// </summary>
    private void ReplayFinished()
    {
        // No longer should allow "back" to keep user in battle on results screen
        // (force them to use the OK button
        if (_backButtonWarning != null)
        {
            (_messageManager ?? Injector.Instance.Get<MessageManager>()).HideAllMessages();
            _backButtonWarning = null;
        }

        // Cleared before the time scale is reset, so UIC_Update no longer overrides 1.0 with the
        // battle speed.
        _battleSystemLoaded = false;
        Time.timeScale = 1f;
        
        this.Elements.SkipButton.enabled = false;
        this.Elements.FastForwardButton.enabled = false;
        this.Elements.ContinueButtonEnabled = true;

        // Replays continue straight to the next state. Other modes open the summary first, either
        // on click or after the auto-progress delay.
        if (_currentBattleMode == BattleMode.REPLAY)
        {
            this.Elements.ContinueButtonOnClick = AsyncBlockAction_FTUEInputAllowed(OnContinueToNextState);
        }
        else
        {
            this.Elements.ContinueButtonOnClick = BlockAction(OnContinueToSummary);
            this.Elements.StartCoroutine(AutoProgressToSummary());
        }
        
        bool battleWon;
        // Live battles ask isBattleWon, which subclasses may override. Replays read the stored
        // replay outcome.
        if (_currentBattleMode != BattleMode.REPLAY)
        {
            battleWon = isBattleWon();
        }
        else
        {
            battleWon = _domain.BattleReplay.Result == Outcome.VICTORY;
        }

        //play the music and ahh sounds
        AudioPoolSystem audioPool = AudioPoolSystem.Instance;
        // The cast gives both branches of the conditional a common delegate type.
        Action combatOverSound = battleWon ? (Action)audioPool.PlayCombatVictory : audioPool.PlayCombatDefeat;
        combatOverSound();


        //spawn the large victory defeat message.
        GameObject instantiatedObject = SpawnVFXPrefab(battleWon);

        //set some labels that are inside the vfx prefab.
        ShowVictoryDefeat(instantiatedObject);



        //set the tip in the ui.
        
        if(_domain.BattleResult.BattleTips.Count > 0)
        {
            // Only the first tip is used. Its container stays hidden while a tutorial script is
            // playing, but the tip text is still set.
            string tipKey = _domain.BattleResult.BattleTips[0].Key;

            if (!_ftueManager.IsFtueScriptInPlay())
            {
                this.Elements.DefeatTipContainer.enabled = true;
			}
            this.Elements.DefeatTipLabel.label.text = _localizationManager.Localize(tipKey);

            // only show those tips that have an icon associated with them
            string textureKey = string.Empty;

			// Known keys select an icon; both power-related tips share the POWER icon. Unknown
			// keys leave the tip image unchanged.
			switch(tipKey)
				{
				case "tip-general-higher-hero-power-deals-more-damage":
					textureKey = BATTLE_TIP_ICONS[(int) BattleTipIcons.POWER];
					this.Elements.DefeatTipImage.image = (Texture2D)_battleTipIcons.GetFirst(textureKey).Get();
				break;
				
				case "tip-general-higher-hero-health-absorbs-more-damage":
					textureKey = BATTLE_TIP_ICONS[(int) BattleTipIcons.HEALTH];               
					this.Elements.DefeatTipImage.image = (Texture2D)_battleTipIcons.GetFirst(textureKey).Get();
				break;

				case "tip-general-quick-heroes-go-first":
					textureKey = BATTLE_TIP_ICONS[(int) BattleTipIcons.INITIATIVE_HOURGLASS];               
					this.Elements.DefeatTipImage.image = (Texture2D)_battleTipIcons.GetFirst(textureKey).Get();
				break;

				case "tip-general-stun-causes-opponent-to-lose-turn":
					textureKey = BATTLE_TIP_ICONS[(int) BattleTipIcons.DEBUFF_STUN];              
					this.Elements.DefeatTipImage.image = (Texture2D)_battleTipIcons.GetFirst(textureKey).Get();
				break;     

				case "tip-general-faction-team-get-power-bonus":
					textureKey = BATTLE_TIP_ICONS[(int) BattleTipIcons.POWER];               
					this.Elements.DefeatTipImage.image = (Texture2D)_battleTipIcons.GetFirst(textureKey).Get();
				break;

				case "tip-general-runes-give-timed-bonus":
					textureKey = BATTLE_TIP_ICONS[(int) BattleTipIcons.RUNE_EPIC];               
					this.Elements.DefeatTipImage.image = (Texture2D)_battleTipIcons.GetFirst(textureKey).Get();
				break;

				case "tip-general-grind-previously-mastered-nodes":
					textureKey = BATTLE_TIP_ICONS[(int) BattleTipIcons.GRIND_MASTERED_NODES];               
					this.Elements.DefeatTipImage.image = (Texture2D)_battleTipIcons.GetFirst(textureKey).Get();
				break;

				default:
				break;
			}
        }

        // Sent at most once per showing, and only when a map with a selected node is current. The
        // state field is the mode name for PvP modes; otherwise it is the map step and node step,
        // such as 3-2.
        if (!_endOfBattleTelemetrySent && _domain.PVEStatus.CurrentMap != null && _domain.PVEStatus.CurrentMap.SelectedNode != null)
        {
            _endOfBattleTelemetrySent = true;
			
			string state = string.Empty;
			if (_currentBattleMode == BattleMode.PVP || _currentBattleMode == BattleMode.PVP_EVENT)
			{
				state = _currentBattleMode.ToString();
			} 
			else 
			{
				if (_domain.PVEStatus.CurrentMap == null || _domain.PVEStatus.CurrentMap.SelectedNode == null)
				{
					state = "Tutorial";
				} else {
					state = string.Format("{0}-{1}", _domain.PVEStatus.CurrentMap.Step.ToString(), _domain.PVEStatus.CurrentMap.SelectedNode.Step.ToString());
				}
			}
			// NODE_EVENT carries the final battle speed, the state string and the player's
			// post-battle level.
			_synergyProxy.SendGameTelemetryEvent(TelemetryConsts.EventName.NODE_EVENT, SynergyTrackingEventKey.IN_GAME_VISIT_ID, _battleSpeed.ToString(), SynergyTrackingEventKey.IN_GAME_VISIT_ID, state, SynergyTrackingEventKey.START_TIME, _domain.Leveling.PlayerLevelPost.ToString());
		}
    }

    /// <summary>
    /// Started only in non-replay modes. It waits 2 seconds after a victory or 5 after a defeat,
    /// then opens the summary. Clicking continue opens the summary sooner, and its
    /// StopAllCoroutines call ends this wait.
    /// </summary>
    private IEnumerator AutoProgressToSummary()
    {
        yield return new WaitForSeconds(_battleSystem.PlayerWon() ? VICTORY_AUTO_PROGRESS_TO_SUMMARY_DURATION : DEFEAT_AUTO_PROGRESS_TO_SUMMARY_DURATION);
        OnContinueToSummary();
    }

    private void OnContinueToSummary()
    {
        // Stops the auto-progress coroutine so the summary cannot open twice. The next continue
        // goes on to the next state.
        this.Elements.StopAllCoroutines();
        this.Elements.ContinueButtonOnClick = AsyncBlockAction_FTUEInputAllowed(OnContinueToNextState);

        this.Elements.BattleSummaryContainer.enabled = true;
        // Opacity is set to zero through the battle system's view reference, then this container
        // fades in over DEFAULT_POPUP_FADE_DURATION.
        _battleSystem.view.Elements.BattleSummaryContainer.opacity = 0f;
        this.Elements.BattleSummaryContainer.fadeTo(1.0f, DEFAULT_POPUP_FADE_DURATION);
    }

    private void OnContinueToNextState()
    {
        // Hides the effect, the tip and the summary before leaving.
        CloseWinLossPrefab();
        this.Elements.BattleSummaryContainer.enabled = false;

        TransitionNextState();
    }

    /// <summary>
    /// Restarts camera floating if the main camera has that component, cleans up units, stores this
    /// screen in the transition info, then branches on mode. Replays only arm the main-screen
    /// countdown. PVE modes check, in order: nexus expiry, nexus revive cost, unlock interstitial,
    /// player level-up, unit level-up, node completion, then results. PvP modes check level-ups,
    /// then show event rewards or results and hide this screen.
    /// </summary>
    protected virtual void TransitionNextState()
    {
        FloatingCamera floatingCamera = Camera.main.gameObject.GetComponent<FloatingCamera>();
        if (floatingCamera != null)
        {
            floatingCamera.StartFloating();
        }
        _battleSystem.CleanupUnits();
        _battleTransitionInfo.BattleScreen = this;
        switch (_currentBattleMode)
        {
            case BattleMode.REPLAY:
                _mainScreenTransitionDelay = MAINSCREEN_TRANSITION_DELAY;
                break;

            case BattleMode.PVE:
					case BattleMode.PVE_NEXUS:
				
						// A first win means this victory left the node at exactly one win, that
						// is, Wins == 1.
						bool mapStepFirstTimeWin = _domain.BattleResult.Result == Outcome.VICTORY && _battleTransitionInfo.Map.SelectedNode.Wins == 1;
						
						if (_domain.BattleResult.Opponent.ContainsMasteryReward)
						{
							_battleTransitionInfo.MasteredNode = true;
						}

						if (mapStepFirstTimeWin)
						{
							_battleTransitionInfo.FirstWin = true;
						}
				
						Hashtable transitionInfo = new Hashtable();
				
						//if the node time limit expired during battle, transition immediately to a connection timeout message
						NexusMapDO nexusMap = _battleTransitionInfo.Map as NexusMapDO;
						// A loss on a nexus map whose event is no longer active goes to the
						// expired quit popup.
						if (nexusMap != null && _domain.BattleResult.Result == Outcome.DEFEAT && !nexusMap.NexusEvent.CurrentlyActive)
						{
							transitionInfo.Add("NEXUS_MAP", nexusMap);
							transitionInfo.Add("QUIT_MODE", NexusQuitMapPopupView.QuitMode.EXPIRED);
							transitionInfo.Add("CONTINUE_CALLBACK_KEY", _nexusTimeoutHelper.DefaultContinueCallback());
							UIC.ShowView<NexusQuitMapPopupView>(transitionInfo);
						}
						//if there is a cost to continue and we lost, show the revive popup
						else if (nexusMap != null && nexusMap.SelectedNode.PotionCost > 0 && _domain.BattleResult.Result == Outcome.DEFEAT)
						{
							transitionInfo.Add(PlayerLevelUpPopupView.BATTLE_TRANSITION_INFO, _battleTransitionInfo);
							transitionInfo.Add("NEXUS_MAP", nexusMap);
							transitionInfo.Add("QUIT_MODE", NexusQuitMapPopupView.QuitMode.REVIVE);
							UIC.ShowView<NexusQuitMapPopupView>(transitionInfo);
						}
						//else if we have unlocked new units, show the interstitial
						else if (ShowNewPackUnlockedInterstitial(transitionInfo))
						{
						}
						//else if we have leveled up, show leveling popup.
						else if (_domain.Leveling.PlayerLevelPre < _domain.Leveling.PlayerLevelPost)
						{
							transitionInfo.Add(PlayerLevelUpPopupView.BATTLE_TRANSITION_INFO, _battleTransitionInfo);

							UIC.ShowView<PlayerLevelUpPopupView>(transitionInfo);
						}
						else if (_domain.Leveling.AnyUnitsLevelingUp())
						{
							transitionInfo.Add(LevelUpScreenView.BATTLE_TRANSITION_INFO, _battleTransitionInfo);
							
							_stateController.EnterState<LevelUpScreenState>(transitionInfo, BusyOverlay.BusyOverlayMode.disabled, 0f, ScreenState.CLICKCATCHER_WAIT);
						}
						// If this is the first win for a standard map node, we show the node completion screen
				        //	There is also a mastery reward to let the player know of
						else if (!_battleTransitionInfo.Map.SelectedNode.IsGrindNode && _battleTransitionInfo.BattleMode != BattleMode.PVE_NEXUS &&
								(_domain.BattleResult.Opponent.ContainsMasteryReward || mapStepFirstTimeWin))
						{
							// Node completion is skipped for grind nodes and for nexus maps.
							transitionInfo.Add(PVENodeCompletionScreenView.BATTLE_TRANSITION_INFO, _battleTransitionInfo);
						
							_stateController.EnterState<PVENodeCompletionScreenState>(transitionInfo, BusyOverlay.BusyOverlayMode.disabled, 0f, ScreenState.CLICKCATCHER_WAIT);
						}
						//show the regular battle results screen
						else
						{
							transitionInfo.Add(BattleResultsPopupView.BATTLE_TRANSITION_INFO, _battleTransitionInfo);
							_stateController.EnterState<BattleResultsPopupState>(transitionInfo, BusyOverlay.BusyOverlayMode.disabled, 0f, ScreenState.CLICKCATCHER_WAIT);
						}
					break;

            case BattleMode.PVP:
            case BattleMode.PVP_EVENT:
				Hashtable transitionInfo2 = new Hashtable();

				if (_currentBattleMode == BattleMode.PVE && ShowNewPackUnlockedInterstitial(transitionInfo2))
				{
				}
				else if (_domain.Leveling.PlayerLevelPre < _domain.Leveling.PlayerLevelPost)
				{
					transitionInfo2.Add(PlayerLevelUpPopupView.BATTLE_TRANSITION_INFO, _battleTransitionInfo);
					UIC.ShowView<PlayerLevelUpPopupView>(transitionInfo2);
				}
				else if (_domain.Leveling.AnyUnitsLevelingUp())
				{
					transitionInfo2.Add(LevelUpScreenView.BATTLE_TRANSITION_INFO, _battleTransitionInfo);
					
					_stateController.EnterState<LevelUpScreenState>(transitionInfo2, BusyOverlay.BusyOverlayMode.disabled, 0f, ScreenState.CLICKCATCHER_WAIT);
				}
				else if (_currentBattleMode == BattleMode.PVP_EVENT)
				{
					// The event rewards popup appears only when an event is set and banner
					// achievements were awarded.
					if (_currentGameEvent != null && _domain.BattleResult.EventBannerAchievementAwards.Count > 0)
					{
						transitionInfo2.Add(PVPEventRewardsPopupView.BATTLE_TRANSITION_INFO, _battleTransitionInfo);
						UIC.ShowView<PVPEventRewardsPopupView>(transitionInfo2);
					}
					else
					{
						transitionInfo2.Add(BattleResultsPopupView.BATTLE_TRANSITION_INFO, _battleTransitionInfo);
						UIC.ShowView<BattleResultsPopupView>(transitionInfo2);
					}
					
					// These branches show popups over this screen and then hide it; the unit
					// level-up branch enters a new state instead.
					Hide();
				}
				else
				{
					transitionInfo2.Add(BattleResultsPopupView.BATTLE_TRANSITION_INFO, _battleTransitionInfo);
					UIC.ShowView<BattleResultsPopupView>(transitionInfo2);
					Hide();
				}
                break;
        }
    }

	/// <summary>
	/// Returns false for every input, so callers fall through to their next branch.
	/// </summary>
	private bool ShowNewPackUnlockedInterstitial(Hashtable transitionInfo)
	{
        return false;
	}

    /// <summary>
    /// Hides the tip and deactivates the result effect without destroying it.
    /// </summary>
    protected void CloseWinLossPrefab()
    {
        this.Elements.DefeatTipContainer.enabled = false;
        if (this._currentVictoryDefeatGO != null)
        {
            _currentVictoryDefeatGO.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Virtual so subclasses can decide the win differently; this version reads the battle result.
    /// </summary>
    protected virtual bool isBattleWon()
    {
        return _domain.BattleResult.Result == Outcome.VICTORY;
    }

    /// <summary>
    /// Returns the preloaded victory or defeat object, and for a win also sets the new-map child.
    /// In PVE the badge shows only when the won node is on the boss step, this is its first win,
    /// and CurrentMapStep is below the map count, for example step 2 with 3 maps. Other modes hide
    /// the badge.
    /// </summary>
    GameObject SpawnVFXPrefab(bool didWin)
    {
        GameObject instantiatedObject;

        if (didWin)
        {
            instantiatedObject = _victoryResource.Get() as GameObject;
        }
        else
        {
            instantiatedObject = _defeatResource.Get() as GameObject;
        }

        if (didWin)
        {
            Transform newMapTransform = instantiatedObject.transform.Find(VFX_NEW_MAP_CHILD_NAME);
            bool isNewMapBool = false;

            if (_currentBattleMode == BattleMode.PVE)
            {
				//determine if this is the last node in the final step of the map
				bool lastMapStep = _domain.PVEStatus.CurrentMap.SelectedNode.Step == _domain.PVEStatus.CurrentMap.BossNode.Step;
				
				//determine if this is the first win against this map node
				bool firstMapNodeWin = _domain.PVEStatus.CurrentMap.SelectedNode.Wins == 1;
				
				//determine if a new map step is available
				bool mapStepAvailable = _domain.PVEStatus.CurrentMapStep < _domain.PVEStatus.MapStatuses.Count;
	
				//display the 'new map unlock' icon
				isNewMapBool = lastMapStep && firstMapNodeWin && mapStepAvailable;
            }

            // Missing children only log warnings, so an effect without them still shows.
            if (newMapTransform != null)
            {
                newMapTransform.gameObject.SetActive(isNewMapBool);
                Transform newMapMessage = newMapTransform.transform.Find(VFX_NEW_MAP_MESSAGE_CHILD_NAME);
                if (newMapMessage != null)
                {
                    TextMesh textMesh = newMapMessage.GetComponent<TextMesh>();
                    if (textMesh != null)
                    {
                        textMesh.text = _localizationManager.Localize(NEW_MAP_MESSAGE_LOC_KEY);
                    }
                    else
                    {
                        this.LogWarning("Not able to find an instance of TextMesh on " + VFX_NEW_MAP_MESSAGE_CHILD_NAME);
                    }
                }
                else
                {
                    this.LogWarning("Not able to find the child named " + VFX_NEW_MAP_MESSAGE_CHILD_NAME + " on " + newMapTransform);
                }
            }
            else
            {
                this.LogWarning("Not able to find the child named " + VFX_NEW_MAP_CHILD_NAME + " on " + instantiatedObject);
            }
        }
        
        return instantiatedObject;
    }

    /// <summary>
    /// Replays never show the effect, but the tutorial event is raised in every mode.
    /// </summary>
    private void ShowVictoryDefeat(GameObject instantiatedObject)
    {
        if (_currentBattleMode != BattleMode.REPLAY)
        {
            instantiatedObject.SetActive(true);
            _currentVictoryDefeatGO = instantiatedObject;

            //position, face camera, set material.
            _currentVictoryDefeatGO.transform.position = Camera.main.transform.position + (Camera.main.transform.forward * 3.0f);
            // The effect is placed 3 units ahead of the camera and turned to face it. Every child
            // particle system is then started.
            _currentVictoryDefeatGO.transform.LookAt(Camera.main.transform.position);

            _currentVictoryDefeatGO.SetActive(true);
            ParticleSystem[] particleSystems = _currentVictoryDefeatGO.gameObject.GetComponentsInChildren<ParticleSystem>();

            foreach (ParticleSystem ps in particleSystems)
            {
                ps.Play();
            }
        }

        _ftueManager.HandleStateEventForFtue(FtueScriptEvents.VictoryOrDefeatEvent);
    }

    /// <summary>
    /// Animates the left bar back to full over REVIVE_ANIMATION_TIME seconds.
    /// </summary>
    public void PlayReviveAnimation()
    {
        RefillPlayerHealthBar(REVIVE_ANIMATION_TIME);
    }

    private void RefillPlayerHealthBar(float animationTime)
    {
        // Runs on the health bar object so that StopReviveAnimationCoroutines can end it with
        // StopAllCoroutines.
        this.Elements.LeftHealthBar.StartCoroutine(RefillPlayerHealthBarCoroutine(animationTime));
    }

    /// <summary>
    /// Interpolates from the current value to 100 as the remaining time falls. Starting at 40 with
    /// 1.4 s, after 0.7 s the bar shows 40 + 60 * 0.5 = 70. The final assignment lands exactly on
    /// 100 once the loop exits.
    /// </summary>
    private IEnumerator RefillPlayerHealthBarCoroutine(float animationTime)
    {
        //The progress bar expects a value of 100 for full health.
        float initialHealthBarValue = this.Elements.LeftHealthBarValue;
        float maxHealthBarValue = 100f;
        float remainingTime = animationTime;

        while (remainingTime > 0)
        {
            this.Elements.LeftHealthBarValue = initialHealthBarValue + (maxHealthBarValue - initialHealthBarValue) * (1.0f - remainingTime/animationTime);
            this.Elements.LeftHealthBar.refreshRect();
            remainingTime -= Time.deltaTime;
            yield return null;
        }

        this.Elements.LeftHealthBarValue = maxHealthBarValue; 
    }

    private void StopReviveAnimationCoroutines()
    {
        // Stops every coroutine on the left bar, not just the refill.
        this.Elements.LeftHealthBar.StopAllCoroutines();
    }

    /// <summary>
    /// Simulates a tutorial step. A step tied to the victory-or-defeat event waits for that event.
    /// Each call then advances one stage: results to summary (returning false), then summary to the
    /// next state (returning true). Otherwise it defers to the base implementation.
    /// </summary>
    public override bool SimDefFtueAction(FtueScriptStep step)
    {
        if (step.ScriptStepEvent == FtueScriptEvents.VictoryOrDefeatEvent && FTUEManager.Instance.LastEventReceived != FtueScriptEvents.VictoryOrDefeatEvent)
        {//This ensures that this sim action will only execute if this event has come in.
            return false;
        }

        if (this.Elements.BattleSummaryContainer.enabled)
        {
            OnContinueToNextState();
            return true;
        }
        if (this.Elements.ContinueButtonEnabled)
        {
            OnContinueToSummary();
            return false;
        }
        base.SimDefFtueAction(step);
        return false;
    }
}
