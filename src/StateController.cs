using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the game's states. Game states (<see cref="GameState"/>) sit on a stack: Go replaces the
/// whole stack with the new state, and only the topmost state gets OnUpdate each frame (a modal
/// state decides itself whether the states under it update). View states (<see cref="State"/>)
/// are entered one at a time through EnterState, which exits the current one first and can hold a
/// busy overlay up until the new one reports that it has entered.
/// </summary>
public class StateController : MonoBehaviour, ILoggable
{
    [Inject]
    private IInjector _injector;

    private static StateController _instance;

    private readonly List<GameState> _stateStack = new List<GameState>();
    // One instance a game state type, entered again on later visits (the states load their pools
    // once and re-arm their waiters for the next entry).
    private readonly Dictionary<Type, GameState> _gameStates = new Dictionary<Type, GameState>();
    private readonly Stack<State> _meStates = new Stack<State>();
    private State _currentState;
    private int _goCount;
    private BusyOverlay _transitionBO;

    public static StateController Instance
    {
        get { return _instance != null ? _instance : (_instance = Injector.Instance.Get<StateController>()); }
    }

    /// <summary>
    /// The screen's game state (the one Go entered, under any popups), or null before the first Go.
    /// </summary>
    public GameState ActiveState
    {
        get { return _stateStack.Count > 0 ? _stateStack[0] : null; }
    }

    /// <summary>
    /// The topmost game state: the newest popup, else the screen's state.
    /// </summary>
    public GameState TopState
    {
        get { return _stateStack.Count > 0 ? _stateStack[_stateStack.Count - 1] : null; }
    }

    /// <summary>
    /// How many states are pushed over the bottom one (the popups showing).
    /// </summary>
    public int PushedStateCount
    {
        get { return _stateStack.Count > 1 ? _stateStack.Count - 1 : 0; }
    }

    public TGameState Go<TGameState>(Hashtable transitionInfo = null) where TGameState : GameState, new()
    {
        return (TGameState)Go(typeof(TGameState), transitionInfo);
    }

    private GameState StateOf(Type stateType)
    {
        GameState gameState;
        if (!_gameStates.TryGetValue(stateType, out gameState))
        {
            gameState = (GameState)Activator.CreateInstance(stateType);
            _gameStates[stateType] = gameState;
        }
        return gameState;
    }

    /// <summary>
    /// Exits every state on the stack, topmost first, then enters the state of the given type (made on its
    /// first visit). A state whose constructor already went on to another state (BootupGS does all its work
    /// there) is not entered: the later state stands.
    /// </summary>
    public GameState Go(Type stateType, Hashtable transitionInfo = null)
    {
        int ticket = ++_goCount;
        ExitGameStates();
        // A view state showing is left too: one screen shows at a time.
        if (_currentState != null)
        {
            State leavingView = _currentState;
            _currentState = null;
            leavingView.SC_Exit(true, null);
        }

        GameState gameState;
        try
        {
            gameState = StateOf(stateType);
        }
        catch (Exception e)
        {
            this.LogError("Could not create state " + stateType.Name + ": " + (e.InnerException ?? e));
            return null;
        }
        gameState.TransitionInfo = transitionInfo;
        if (ticket != _goCount)
        {
            return gameState;
        }
        _stateStack.Add(gameState);
        this.Log("Entering " + stateType.Name);
        gameState.OnEnter();
        return gameState;
    }

    /// <summary>
    /// Puts a state over the current one (a popup) and shows it; the states under it stay entered.
    /// </summary>
    public GameState Push(Type stateType, Hashtable transitionInfo = null)
    {
        GameState gameState = StateOf(stateType);
        gameState.TransitionInfo = transitionInfo;
        _stateStack.Add(gameState);
        this.Log("Showing " + stateType.Name);
        gameState.OnEnter();
        gameState.OnShow();
        return gameState;
    }

    /// <summary>
    /// Exits the topmost state, if it was pushed over another; the one under it is told it is
    /// revealed when reveal is set.
    /// </summary>
    public GameState Pop(bool reveal)
    {
        if (_stateStack.Count < 2)
        {
            return null;
        }
        GameState leaving = _stateStack[_stateStack.Count - 1];
        _stateStack.RemoveAt(_stateStack.Count - 1);
        leaving.OnExit();
        if (reveal)
        {
            TopState.OnReveal(leaving);
        }
        return leaving;
    }

    void Update()
    {
        GameState active = TopState;
        if (active != null)
        {
            active.OnUpdate();
        }
    }

    public TState EnterState<TState>(Hashtable transitionInfo = null, BusyOverlay.BusyOverlayMode busyMode = BusyOverlay.BusyOverlayMode.disabled, float busyOverlayDelay = 0f, string tipsMessageKey = BusyOverlay.DEFAULT_TIP_MESSAGE_KEY) where TState : State, new()
    {
        if (busyMode != BusyOverlay.BusyOverlayMode.disabled && busyMode != BusyOverlay.BusyOverlayMode.existing)
        {
            HideTransitionBO();
            _transitionBO = new BusyOverlay();
            _injector.Inject(_transitionBO);
            _transitionBO.Show(busyMode, busyOverlayDelay, tipsMessageKey);
        }

        // The game states showing are left too: one screen shows at a time.
        ExitGameStates();
        if (_currentState != null)
        {
            State leaving = _currentState;
            _currentState = null;
            leaving.SC_Exit(true, null);
        }

        TState state = new TState();
        _injector.Inject(state);
        state.TransitionInfo = transitionInfo;
        _currentState = state;
        this.Log("Entering " + typeof(TState).Name);
        state.SC_Enter(entered => HideTransitionBO());
        return state;
    }

    private void ExitGameStates()
    {
        while (_stateStack.Count > 0)
        {
            GameState leaving = _stateStack[_stateStack.Count - 1];
            _stateStack.RemoveAt(_stateStack.Count - 1);
            leaving.OnExit();
        }
    }

    public bool IsStateActive(Type stateType)
    {
        return _currentState != null && _currentState.GetType() == stateType;
    }

    /// <summary>
    /// Keeps the current view state while a popup is opened over it from the main screen.
    /// </summary>
    public void PushMEState()
    {
        _meStates.Push(_currentState);
    }

    public void HideTransitionBO()
    {
        if (_transitionBO != null)
        {
            _transitionBO.Hide();
            _transitionBO = null;
        }
    }
}
