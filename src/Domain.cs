/*
 * Holds every domain object the client works with and hands each one out through a getter, so
 * callers reach shared state through one injected instance. Most fields can only be replaced by
 * Reset, which rebuilds the per-session objects at every level, and rebuilds the definition,
 * localization, device, settings and fortify objects only at FULL. Because Reset swaps in new
 * instances, any code that keeps an old reference should subscribe to OnReset and read the
 * properties again. PostConstruct runs a FULL reset right after injection, so every domain object
 * property is non-null from then on, except BattleResult after ResetBattleResult. The Execute
 * overloads run callbacks and log their exceptions instead of rethrowing them.
 */
using System;
using Protos;
using UnityEngine;

public class Domain : ILifecycleAware, ILoggable
{
    /// <summary>
    /// Reset passes this into the new RosterDO, so injection has to fill it before PostConstruct
    /// runs the first reset.
    /// </summary>
    [Inject]
    Config _config;

    AllyListDO _allyListDO;
    MapDefinitionCollectionDO _nexusMapDefinitionCollectionDO;
    NexusMapEventCollectionDO _nexusMapEventCollectionDO;
    FortifyTableDefinitionCollectionDO _fortifyCollectionDO;
    FortifyBonusCalculatorDO _fortifyBonusCalculatorDO;
    AuthenticationDO _authenticationDO;
	LocalizationDO _localizationDO;
    DeviceInfoDO _deviceInfoDO;
	SettingsDO _settingsDO;

    //-------------
    //Game DOs----------------------------------//
    //---------------------------------------------//
    PlayerDO _playerDO;
    BattleResultDO _battleResultDO;
    BattleReplayDO _battleReplayDO;
    BattleHistoryDO _battleHistoryDO;
    CurrentPVPOpponentDO _currentPVPOpponentDO;

    UnitDefinitionsDO _unitDefinitionsDO;
    RuneDefinitionsDO _runeDefinitionsDO;
    BattleEnvironmentsDO _battleEnvironmentsDO;
    InterstitialMessagesDO _interstitialMessagesDO;
    
    // Game event
    GameEventsDO _gameEventsDO;
    /// <summary>
    /// A second, separate GameEventsDO. Reset creates it apart from _gameEventsDO, so the two never
    /// share contents.
    /// </summary>
    GameEventsDO _provingGroundsEventsDO;

    //-------------------------------------------//
    // Collection of DOs from server
    //-------------------------------------------//
    //Gold store
    StoreItemsDO _storeItemsDO;
    PurchasingItemDO _purchasingItemDO;
    RosterDO _rosterDO;
    RunesDO _runesDO;
    GearListDO _gearListDO;
    SquadCollectionDO _squadCollectionDO;
    CurrentUnitDetailDO _currentUnitDetailDO;
    PackContentsDO _packContentsDO;
    MatchmakingDO _matchmakingDO;
    LevelingDO _levelingDO;
    VersionDO _versionDO;
    
    // Leaderboard DO
    LeaderboardDO _leaderboardDO;
    PVEStatusDO _pveStatusDO;
    MissionStatusDO _missionStatusDO;

    // Misc DO
    SessionDataDO _sessionDataDO;
    ConsumeProgressionTablesDO _consumeProgressionTablesDO;
    XpTablesDO _xpTablesDO;
    NexusKeyDefinitionsDO _nexusKeyDefinitions;
    PackVoucherDefinitionsDO _packVoucherDefinitions;
    CurrentPremiumCurrencyTransactionDO _currentPremiumCurrencyTransaction;
    PackOpenTransitionInfoDO _packOpenTransitionInfoDO;
    InboxMessagesDO _inboxMessagesDO;
    TutorialMessagesDO _tutorialMessagesDO;

    // guild
    GuildIconListDO _guildIconList;
    GuildListDO _guildListDO;
    GuildChatDataDO _guildChatDO;
    LeaderboardDO _guildLeaderboardDO;
    LeaderboardDO _guildMemberLeaderboardDO;
    /// <summary>
    /// Reset puts this back to SUCCESS. The public setter lets other code store the latest guild
    /// result between resets.
    /// </summary>
    GuildResponseCode _lastGuildResponseCode;

    //==================================
    //gears
    //==================================
    GearDefinitionsDO _gearDefinitionsDO;
    /// <summary>
    /// Reset never touches these three values, so they keep whatever was last assigned through
    /// their properties across every reset level. The arrays stay null and the cost stays 0 until
    /// first set.
    /// </summary>
    int[] _gearRarityGoldValues;
    int[] _prestigeGearSlotGemCost;
    int _prestigeRuneUnlockCost;

    public AllyListDO AllyList
    {
        get{ return _allyListDO;}
    }

    public MapDefinitionCollectionDO NexusMapDefinitionCollection
    {
        get{ return _nexusMapDefinitionCollectionDO;}
    }

    public NexusMapEventCollectionDO NexusMapEventCollection
    {
        get{ return _nexusMapEventCollectionDO;}
    }

    public FortifyTableDefinitionCollectionDO FortifyTableCollection
    {
        get { return _fortifyCollectionDO; }
    }

    public FortifyBonusCalculatorDO FortifyBonusCalculator
    {
        get { return _fortifyBonusCalculatorDO; }
    }

    public AuthenticationDO Authentication
    {
        get{ return _authenticationDO;}
    }

    public LocalizationDO Localization
    {
        get{ return _localizationDO;}
    }

    public DeviceInfoDO DeviceInfo
    {
        get{ return _deviceInfoDO;}
    }

	public SettingsDO Settings
	{
		get{ return _settingsDO;}
	}
	
    /// <summary>
    /// Player-specific and game-state entities. 
    /// </summary>
    public PlayerDO Player
    {
        get{ return _playerDO;}
    }
    public BattleResultDO BattleResult
    {
        get{ return _battleResultDO;}
    }
    public BattleReplayDO BattleReplay
    {
        get{ return _battleReplayDO;}
    }

    public BattleHistoryDO BattleHistory
    {
        get{ return _battleHistoryDO;}
    }

    public CurrentPVPOpponentDO CurrentPVPOpponent
    {
        get{ return _currentPVPOpponentDO;}
    }
        
    public UnitDefinitionsDO UnitDefinitions
    {
        get{ return _unitDefinitionsDO;}
    }
    public RuneDefinitionsDO RuneDefinitions
    {
        get{ return _runeDefinitionsDO;}
    }
    public BattleEnvironmentsDO BattleEnvironments
    {
        get{ return _battleEnvironmentsDO;}
    }
    public InterstitialMessagesDO InterstitialMessages
    {
        get{ return _interstitialMessagesDO;}
    }

    public GameEventsDO GameEvents
    {
        get{ return _gameEventsDO;}
    }

    /// <summary>
    /// Returns the second GameEventsDO, not the one behind GameEvents.
    /// </summary>
    public GameEventsDO ProvingGroundsEventsDO
    {
        get{ return _provingGroundsEventsDO;}
    }

    public StoreItemsDO Store
    {
        get{ return _storeItemsDO;}
    }
    public PurchasingItemDO PurchasingItem
    {
        get{ return _purchasingItemDO;}
    }
    public RosterDO Roster
    {
        get{ return _rosterDO;}
    }
    public RunesDO Runes
    {
        get{ return _runesDO;}
    }
    public GearListDO GearList
    {
        get{ return _gearListDO;}
    }
    public SquadCollectionDO Squads
    {
        get { return _squadCollectionDO; }
    }

    /// <summary>
    /// The older game states name the current squad Squad.
    /// </summary>
    public SquadDO Squad
    {
        // Reads CurrentSquad from the collection on each call. Reset replaces the collection, so
        // callers should not cache the result across a reset.
        get { return _squadCollectionDO.CurrentSquad; }
    }

    /// <summary>
    /// The unit the unit details popup shows.
    /// </summary>
    public CurrentUnitDetailDO CurrentUnitDetail
    {
        get { return _currentUnitDetailDO; }
    }

    public PackContentsDO PackContents
    {
        get { return _packContentsDO; }
    }
    
    public MatchmakingDO Matchmaking
    {
        get{ return _matchmakingDO;}
    }
    public LevelingDO Leveling
    {
        get{ return _levelingDO;}
    }
    public VersionDO Version
    {
        get{ return _versionDO;}
    }
    public LeaderboardDO Leaderboard
    {
        get{ return _leaderboardDO;}
    }
    // The leaderboard screen state names the leaderboard LeaderboardDO.
    public LeaderboardDO LeaderboardDO
    {
        get{ return _leaderboardDO;}
    }
    public PVEStatusDO PVEStatus
    {
        get{ return _pveStatusDO;}
    }
    public MissionStatusDO MissionStatus
    {
        get{ return _missionStatusDO;}
    }
    public SessionDataDO SessionData
    {
        get{ return _sessionDataDO;}
    }
    public ConsumeProgressionTablesDO ConsumeProgressionTablesDO
    {
        get{ return _consumeProgressionTablesDO;}
    }
    public XpTablesDO XpTablesDO
    {
        get{ return _xpTablesDO;}
    }
    public NexusKeyDefinitionsDO NexusKeyDefinitions
    {
        get{ return _nexusKeyDefinitions;}
    }
    public PackVoucherDefinitionsDO PackVoucherDefinitions
    {
        get { return _packVoucherDefinitions; }
    }

    public CurrentPremiumCurrencyTransactionDO CurrentPremiumCurrencyTransaction
    {
        get { return _currentPremiumCurrencyTransaction; }
    }
    public PackOpenTransitionInfoDO PackOpenTransitionInfo
    {
        get { return _packOpenTransitionInfoDO; }
    }
    public InboxMessagesDO InboxMessages
    {
        get{ return _inboxMessagesDO;}
    }

    public TutorialMessagesDO TutorialMessages
    {
        get{ return _tutorialMessagesDO;}
    }

    public GuildIconListDO GuildIconList
    {
        get { return _guildIconList; }
    }

    public GuildListDO GuildListDO
    {
        get { return _guildListDO; }
    }
    public GuildChatDataDO GuildChatDO
    {
        get { return _guildChatDO; }
    }
    /// <summary>
    /// Guild and guild-member rankings use two more LeaderboardDO instances, each separate from the
    /// main leaderboard.
    /// </summary>
    public LeaderboardDO GuildLeaderboard
    {
        get { return _guildLeaderboardDO; }
    }
    public LeaderboardDO GuildMemberLeaderboard
    {
        get { return _guildMemberLeaderboardDO; }
    }
    public GuildResponseCode LastGuildResponseCode
    {
        get { return _lastGuildResponseCode; }
        set { _lastGuildResponseCode = value; }
    }

    //======================================
    //gears
    //======================================
    public GearDefinitionsDO GearDefinitions
    {
        get{ return _gearDefinitionsDO;}
    }

    public int[] GearRarityGoldValues {
        get { return _gearRarityGoldValues; }
        set { _gearRarityGoldValues = value; }
    }

    public int[] PrestigeGearSlotGemCost {
        get { return _prestigeGearSlotGemCost; }
        set { _prestigeGearSlotGemCost = value; }
    }

    public int PrestigeRuneUnlockCost {
        get { return _prestigeRuneUnlockCost; }
        set { _prestigeRuneUnlockCost = value; }
    }

    /// <summary>
    /// The replacement only lasts until the next Reset at any level, which installs a fresh
    /// AuthenticationDO.
    /// </summary>
    public void SetAuthenticationDO(AuthenticationDO authenticationDO)
    {
        _authenticationDO = authenticationDO;
    }

    public void SetLevelingDO(LevelingDO levelingDO)
    {
        _levelingDO = levelingDO;
    }

    public void SetCurrentPremiumCurrencyTransactionDO(CurrentPremiumCurrencyTransactionDO transaction)
    {
        _currentPremiumCurrencyTransaction = transaction;
    }
    
    /// <summary>
    /// Each handler is removed before it is added, so it holds at most one place in the list. A
    /// view that subscribes twice is still called only once per reset.
    /// </summary>
    event Action _onReset;
    public event Action OnReset
    {
        add
        {
            _onReset -= value;
            _onReset += value;
        }
        remove
        {
            _onReset -= value;
        }
    }
    
    [PostConstruct]
    void PostConstruct ()
    {
        // A FULL reset here fills every domain object field before any other code can read it.
        Reset (ResetLevel.FULL);
    }
    
    public void Reset()
    {
        Reset (ResetLevel.FULL);
    }

    public void ResetBattleResult()
    {
        // Unlike Reset, this leaves the field null, so BattleResult returns null until the next
        // Reset.
        _battleResultDO = null;
    }

    public void ResetForReauth()
    {
        // RESTART_GAME rebuilds only the per-session objects. Definitions, localization, device
        // info, settings and the fortify data keep their contents.
        Reset(ResetLevel.RESTART_GAME);
    }
    
    public void Reset(ResetLevel resetLevel)
    {
        this.Log("Reset(" + resetLevel + ")");

        // Old instances are dropped, not cleared, so holders of the previous objects keep stale
        // data until OnReset tells them to read the properties again.
        _allyListDO = new AllyListDO ();
        _authenticationDO = new AuthenticationDO ();
        _playerDO = new PlayerDO ();
        _battleResultDO = new BattleResultDO ();
        _battleReplayDO = new BattleReplayDO ();
        _battleHistoryDO = new BattleHistoryDO ();
        _currentPVPOpponentDO = new CurrentPVPOpponentDO ();
        _interstitialMessagesDO = new InterstitialMessagesDO ();
        _gameEventsDO = new GameEventsDO ();
        _provingGroundsEventsDO = new GameEventsDO ();
        _storeItemsDO = new StoreItemsDO();
        _purchasingItemDO = new PurchasingItemDO ();
        // Order matters here: the roster is given the GameEventsDO created just above. Building it
        // before that line would pass the previous instance instead, or null on the first reset.
        _rosterDO = new RosterDO (_gameEventsDO, _config);
        _runesDO = new RunesDO ();
        _gearListDO = new GearListDO ();
        // Bound to the PlayerDO created a few lines up, for the same reason of order.
        _squadCollectionDO = new SquadCollectionDO(_playerDO);
        _currentUnitDetailDO = new CurrentUnitDetailDO();
        _packContentsDO = new PackContentsDO();
        _matchmakingDO = new MatchmakingDO ();
        _levelingDO = new LevelingDO ();
        _leaderboardDO = new LeaderboardDO ();
        _pveStatusDO = new PVEStatusDO ();
        _currentPremiumCurrencyTransaction = new CurrentPremiumCurrencyTransactionDO();
        _missionStatusDO = new MissionStatusDO ();
        _sessionDataDO = new SessionDataDO ();
        _packOpenTransitionInfoDO = new PackOpenTransitionInfoDO();
        _consumeProgressionTablesDO = new ConsumeProgressionTablesDO();
        _xpTablesDO = new XpTablesDO();
        _inboxMessagesDO = new InboxMessagesDO();
        _nexusMapEventCollectionDO = new NexusMapEventCollectionDO();
        _guildListDO = new GuildListDO ();
        _guildChatDO = new GuildChatDataDO();
        _guildLeaderboardDO = new LeaderboardDO();
        _guildMemberLeaderboardDO = new LeaderboardDO ();

        _lastGuildResponseCode = GuildResponseCode.SUCCESS;

        // Only a FULL reset rebuilds these. At any other level they survive unchanged, including
        // the unit definitions and fortify calculator that the fortify tables are built against.
        if (resetLevel == ResetLevel.FULL)
        {
            _tutorialMessagesDO = new TutorialMessagesDO();
            _localizationDO = new LocalizationDO ();
            // TimeInfo comes from the global Injector, not from field injection, because this
            // object is created directly with new.
            _deviceInfoDO = new DeviceInfoDO(Injector.Instance.Get<TimeInfo>());
            _settingsDO = new SettingsDO ();
            _unitDefinitionsDO = new UnitDefinitionsDO ();
            _runeDefinitionsDO = new RuneDefinitionsDO ();
            _nexusKeyDefinitions = new NexusKeyDefinitionsDO();
            _packVoucherDefinitions = new PackVoucherDefinitionsDO();
            _battleEnvironmentsDO = new BattleEnvironmentsDO ();
            _versionDO = new VersionDO ();
            // The calculator and the table collection are rebuilt together and at the same level
            // as _unitDefinitionsDO. A lesser reset therefore never leaves tables pointing at a
            // calculator or definitions that have been replaced.
            _fortifyBonusCalculatorDO = new FortifyBonusCalculatorDO();
            _fortifyCollectionDO = new FortifyTableDefinitionCollectionDO();
            _nexusMapDefinitionCollectionDO = new MapDefinitionCollectionDO ();
            _guildIconList = new GuildIconListDO();
            _gearDefinitionsDO = new GearDefinitionsDO ();
        }

        // Listeners run only after every field has been replaced, so reading any property inside a
        // handler returns the new instance.
        if (_onReset != null)
        {
            _onReset();
        }
    }
    //==================================
    //	execute
    //==================================
    public void Execute (Action<Domain> action)
    {
        // A null action is ignored without logging.
        if (action == null)
        {
            return;
        }

        // An exception is logged together with the action's ToString text and the exception, and
        // the caller carries on. Changes the action made before it threw are not undone.
        try
        {
            action(this);
        }catch (System.Exception e)
        {
            this.LogError("Execute() exception on action '" + action + "': " + e);
        }
    }

    public void Execute (Action action)
    {
        // Same as the overload above, but the action does not receive the domain as an argument.
        if (action == null)
        {
            return;
        }

        try
        {
            action();
        }catch (System.Exception e)
        {
            this.LogError("Execute() exception on action '" + action + "': " + e);
        }
    }
}
