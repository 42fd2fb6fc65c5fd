using UnityEngine;

/// <summary>
/// What the tutorial's drag arrow starts from.
/// </summary>
public enum DragArrowStartItemTypes
{
    Unit,
    GiantUnit,
    FortifyParentUnit,
    FortifyChildUnit
}

/// <summary>
/// The game events a tutorial script step can wait for.
/// </summary>
public enum FtueScriptEvents
{
    None,
    BattleMapNodePanFinished,
    EncyclopediaClosed,
    FortifyChildAdded,
    FortifyParentAdded,
    GiantUnitAddedToSquad,
    RuneActivationCompleted,
    RuneActivationStarted,
    RuneDetailsClosed,
    RuneDetailsShowing,
    RuneDroppedInWorld,
    SeedUnitAdded,
    TargetUnitAdded,
    TrainingComplete,
    UnitAddedToSquad,
    UnitDetailsClosed,
    UnitDetailsShowing,
    UnitPurchaseFinished,
    UnitPurchaseNextButtonAppeared,
    UnitPurchaseSucceeded,
    VictoryOrDefeatEvent
}

/// <summary>
/// The screens a tutorial step can wait to be shown.
/// </summary>
public enum FtueSignals
{
    None,
    BattleMapScreenState,
    PVENodeCompletionScreenState,
    RunesScreenState
}

/// <summary>
/// How the tutorial ended, for the tutorial funnel.
/// </summary>
public enum FtueFunnelEnd
{
    None,
    Regular
}

/// <summary>
/// One step of a tutorial script: the game event and the screen it waits for.
/// </summary>
public class FtueScriptStep
{
    public FtueScriptEvents ScriptStepEvent;
    public FtueSignals RequiredSignal;
}

/// <summary>
/// The first-time-user tutorial, on the systems prefab (ui.ftue_manager). It follows the game
/// states and views the player reaches; while a tutorial script runs it can take over input. No
/// tutorial script ships with this code, so the tutorial never runs (Off, or Complete once the
/// player has finished it): it never overrides input and no script is in play.
/// </summary>
public class FTUEManager : MonoBehaviour, ILoggable
{
    public enum FTUEState
    {
        Off,
        CURRENTLY_RUNNING_FTUE,
        Complete
    }

    private static FTUEManager _instance;

    private GameState _currentGameState;
    private string _lastSignal;
    private string _pveAboutHeader;
    private bool _useFortifyFtueFilter;

    public static FTUEManager Instance
    {
        get { return _instance != null ? _instance : (_instance = Injector.Instance.Get<FTUEManager>(null, SystemsPrefabLoader.FTUE_PREFAB_NAME)); }
    }

    public static FTUEManager getInstance()
    {
        return Instance;
    }

    public static bool IsInitialized
    {
        get { return _instance != null; }
    }

    /// <summary>
    /// How far the player's tutorial got.
    /// </summary>
    public enum FtueProgressionStates
    {
        NOT_STARTED,
        IN_PROGRESS,
        COMPLETE
    }

    private FTUEState _ftueState;

    /// <summary>
    /// A player who has finished the tutorial (the server's FTUEComplete) counts as complete.
    /// </summary>
    public FTUEState FtueState
    {
        get
        {
            PlayerDO player = Injector.Instance.Get<Domain>().Player;
            return _ftueState == FTUEState.Off && player != null && player.FTUEComplete ? FTUEState.Complete : _ftueState;
        }
        private set { _ftueState = value; }
    }

    public FtueProgressionStates ftueState
    {
        get { return FtueState == FTUEState.Complete ? FtueProgressionStates.COMPLETE : FtueState == FTUEState.Off ? FtueProgressionStates.NOT_STARTED : FtueProgressionStates.IN_PROGRESS; }
    }

    /// <summary>
    /// The last game event the tutorial was told about.
    /// </summary>
    public FtueScriptEvents LastEventReceived { get; private set; }

    /// <summary>
    /// Whether tutorial steps are reported to telemetry as a funnel.
    /// </summary>
    public bool EnableFtueFunnel { get; set; }

    /// <summary>
    /// While suspended the tutorial ignores signals.
    /// </summary>
    public bool Suspended { get; set; }

    public bool IsFtueScriptInPlay()
    {
        return FtueState == FTUEState.CURRENTLY_RUNNING_FTUE;
    }

    public bool IsFtueOverridingInput()
    {
        return IsFtueScriptInPlay() && !Suspended;
    }

    /// <summary>
    /// A game state reports an event a tutorial step may wait for.
    /// </summary>
    public void HandleGameStateEventForFtue(FtueScriptEvents scriptEvent)
    {
        HandleStateEventForFtue(scriptEvent);
    }

    /// <summary>
    /// A view reports an event a tutorial step may wait for, with the text the step may show.
    /// </summary>
    public void HandleStateEventForFtue(FtueScriptEvents scriptEvent, string text = null)
    {
        if (!Suspended)
        {
            LastEventReceived = scriptEvent;
        }
    }

    public bool IsConsumeFtueRunning()
    {
        return false;
    }

    public bool ScriptWantsBattleToWait()
    {
        return false;
    }

    public bool IsLastFTUEStepFinished()
    {
        return FtueState != FTUEState.CURRENTLY_RUNNING_FTUE;
    }

    public bool IsAboutTabOnScreen()
    {
        return false;
    }

    /// <summary>
    /// Whether the running script forbids dragging this unit.
    /// </summary>
    public bool IsUnitInvalidForDragging(UnitDO unit)
    {
        return false;
    }

    public void EnteredGameState(GameState gameState)
    {
        _currentGameState = gameState;
    }

    /// <summary>
    /// A view named signal has finished fading in.
    /// </summary>
    public void OnFTUESignal(string signal)
    {
        if (!Suspended)
        {
            _lastSignal = signal;
        }
    }

    /// <summary>
    /// Ends the tutorial: it counts as complete from now on.
    /// </summary>
    public void AbortFtue(bool notifyServer, FtueFunnelEnd funnelEnd = FtueFunnelEnd.None)
    {
        FtueState = FTUEState.Complete;
        this.Log("Tutorial ended" + (notifyServer ? " (server told)" : string.Empty));
    }

    /// <summary>
    /// Resumes the tutorial at a saved step and gives the game state that step needs, or None when
    /// there is no such step.
    /// </summary>
    public FtueRequiredGameStates SetCurrentStep(int step)
    {
        return FtueRequiredGameStates.None;
    }

    /// <summary>
    /// Takes down the tutorial's own screens (guide, arrows) before the game opens another.
    /// </summary>
    public void HideAllScreens()
    {
    }

    /// <summary>
    /// Adds the store items a running tutorial script offers beside the catalogue (none while no
    /// script is in play).
    /// </summary>
    public void AddAdditionalStoreItems()
    {
    }

    public void OnHomePressed()
    {
        HideAllScreens();
    }

    /// <summary>
    /// The map's "about" text and pictures, shown by ShowPveAbout.
    /// </summary>
    public void SetPVEAboutContent(string header, string quote, string description, string linkLabel, Texture quoteTexture, Texture thumbnailTexture, int hardLevelUnlockReward, bool progress)
    {
        _pveAboutHeader = header;
    }

    /// <summary>
    /// Opens the guide dialog on the current map's about content; this build has no guide screen,
    /// so no about tab comes on screen.
    /// </summary>
    public void ShowPveAbout()
    {
        this.Log("PVE about: " + _pveAboutHeader);
    }

    /// <summary>
    /// Shows the guide's last about screen again (the encyclopedia's about tab); this build has
    /// no guide screen, so nothing comes on screen.
    /// </summary>
    public void ShowMostRecentAboutScreen()
    {
        this.Log("About screen: " + _pveAboutHeader);
    }

    /// <summary>
    /// Shows the guide's explanation of a screen the first time it opens, then calls back. No
    /// explanation is on screen in this build, so the callback runs at once.
    /// </summary>
    /// <summary>
    /// Whether the fortify screen opens on the tutorial's unit filter (once, while the script
    /// that set it runs).
    /// </summary>
    public bool UseFortifyFtueFilter()
    {
        return _useFortifyFtueFilter;
    }

    public void SetFortifyFtueFilter(bool use)
    {
        _useFortifyFtueFilter = use;
    }

    /// <summary>
    /// The units the fortify tutorial has the player drag, from the roster by the configured ids
    /// (null when the roster has no such unit).
    /// </summary>
    public UnitDO GetFortifyFtueParentUnit()
    {
        return FindRosterUnit(Config.Instance.GetFortifyFtueParentUnitId());
    }

    public UnitDO GetFortifyFtueChildUnit()
    {
        return FindRosterUnit(Config.Instance.GetFortifyFtueChildUnitId());
    }

    private static UnitDO FindRosterUnit(int unitDefinitionId)
    {
        foreach (UnitDO unit in Injector.Instance.Get<Domain>().Roster.Units)
        {
            if (unit.UnitDefinitionId == unitDefinitionId)
            {
                return unit;
            }
        }
        return null;
    }

    /// <summary>
    /// Whether the player has seen the tutorial message with this id. This build shows no tutorial
    /// messages, so every message counts as seen.
    /// </summary>
    public bool TutorialMessageHasBeenViewed(string messageId)
    {
        return true;
    }

    /// <summary>
    /// Runs once the reactive tutorial message closes; no message is on screen in this build, so
    /// it runs at once and nothing is left to clear.
    /// </summary>
    public void SetReactiveCallback(System.Action callback)
    {
        if (callback != null)
        {
            callback();
        }
    }

    public void ClearReactiveCallback()
    {
    }

    /// <summary>
    /// The reactive combat tutorial's panel: a script step shows it, so it starts hidden (no
    /// script runs in this build).
    /// </summary>
    public iGUI.iGUIContainer ReactiveCombat;

    void Start()
    {
        if (ReactiveCombat != null)
        {
            ReactiveCombat.enabled = false;
        }
    }

    /// <summary>
    /// The guide's explanation of the promote screen; no guide
    /// screen is in this build.
    /// </summary>
    public void ShowReactivePromote()
    {
    }

    public void ShowReactiveTraining(System.Action onClosed = null)
    {
        if (onClosed != null)
        {
            onClosed();
        }
    }

    /// <summary>
    /// Acts as if the player clicked the tutorial guide, moving the running script on.
    /// </summary>
    public void SimGuideClick()
    {
        if (IsFtueScriptInPlay())
        {
            this.Log("Guide click at " + _lastSignal + " in " + (_currentGameState != null ? _currentGameState.GetType().Name : "no state"));
        }
    }
}
