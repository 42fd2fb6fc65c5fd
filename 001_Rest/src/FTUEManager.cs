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
/// One step of a tutorial script.
/// </summary>
public class FtueScriptStep
{
}

/// <summary>
/// The first-time-user tutorial, on the systems prefab (ui.ftue_manager). It follows the game
/// states and views the player reaches; while a tutorial script runs it can take over input. No
/// tutorial script ships with this code, so the tutorial stays Off: it never overrides input and
/// no script is in play.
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

    public FTUEState FtueState { get; private set; }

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
    public void AbortFtue(bool notifyServer)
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

    public void OnHomePressed()
    {
        HideAllScreens();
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
