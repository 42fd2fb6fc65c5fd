/*
 * Transition moves the state controller to a new state and, if transition data exists under the
 * state type's full name, starts a camera transition that calls back the state's OnShow and
 * OnTransitionComplete. It also runs fades whose durations come from that data, or 0.2 seconds
 * without it. GameState is the abstract base: it holds transition info read by key, exposes
 * virtual lifecycle, back-button and FTUE hooks with permissive defaults, and notifies FTUEManager
 * whenever Initialized is set true.
 */
using System;
using System.Linq;
using System.Collections;
using iGUI;

public static class Transition
{
        public static void ToState<TGameState>(Hashtable transitionInfo = null) where TGameState : GameState, new()
        {
            // Profiling is started here only for these two state types; no matching end call
            // appears in this method.
            if (typeof(TGameState) == typeof(EditFormationScreenGS) || typeof(TGameState) == typeof(BattleMatchmakingScreenGS))
                Profile.StartProfile(typeof(TGameState).Name);
            CameraTransitionManager cameraTransition = CameraTransitionManager.Instance;
            String stateKey = typeof(TGameState).ToString();
            GameState gameState = StateController.Instance.Go<TGameState>(transitionInfo);

            // On a null state the error is logged and no camera transition starts, so OnShow and
            // OnTransitionComplete are not handed to it.
            if (gameState == null)
            {
                UnityEngine.Debug.LogError("Can't get state " + typeof(TGameState).Name);
                return;
            }

            // The key is Type.ToString(), the namespace-qualified name, so transition data must be
            // registered under that exact string.
            if (cameraTransition.ContainsTransitionData(stateKey))
            {
                cameraTransition.BeginTransition(stateKey, UnityEngine.Camera.main, gameState.OnShow, gameState.OnTransitionComplete);
            }
        }

        /// <summary>
        /// Non-generic twin of the method above for callers holding a Type; it skips profiling and
        /// does not constrain the type at compile time.
        /// </summary>
        public static void ToState(Type state, Hashtable transitionInfo = null)
        {
            CameraTransitionManager cameraTransition = CameraTransitionManager.Instance;
            GameState gameState = StateController.Instance.Go(state, transitionInfo);

            if (gameState == null)
            {
                UnityEngine.Debug.LogError("Can't get state " + state.Name);
                return;
            }

            if (cameraTransition.ContainsTransitionData(state.ToString()))
            {
                cameraTransition.BeginTransition(state.ToString(), UnityEngine.Camera.main, gameState.OnShow, gameState.OnTransitionComplete);
            }
        }

        /// <summary>
        /// Unlike FadeOut, there is no default for globalUiSettings and the top UI is faded in
        /// whether or not it is currently visible.
        /// </summary>
        public static void FadeIn<TGameState>(TGameState gameState, Action<float, Action> fadeFunction, Action fadeFinishedCallback, Fade globalUiSettings) where TGameState : GameState
        {
            float duration = FadeInDuration(gameState.GetType());
            // The caller's fade function receives the computed duration and is responsible for
            // invoking the finished callback.
            fadeFunction(duration, fadeFinishedCallback);

            if (globalUiSettings == Fade.ScreenAndTopUi || globalUiSettings == Fade.All)
            {
                GlobalUi.Instance.Top.FadeIn(null, duration);
            }
        }
        public static void FadeOut<TGameState>(TGameState gameState, Action<float, Action> fadeFunction, Action fadeFinishedCallback, Fade globalUiSettings = Fade.All) where TGameState : GameState
        {
            float duration = FadeOutDuration(gameState.GetType());
            fadeFunction(duration, fadeFinishedCallback);

            // The top UI is faded out only if it is visible at the moment of the call.
            if (GlobalUi.Instance.Top.Visible)
            {
                if (globalUiSettings == Fade.ScreenAndTopUi || globalUiSettings == Fade.All)
                {
                    GlobalUi.Instance.Top.FadeOut(null, duration);
                }
            }
        }

	private static CameraTransitionManager.TransitionData FindTransitionData(Type type)
	{
		string key = type.ToString();
		CameraTransitionManager cameraTransition = CameraTransitionManager.Instance;
		
		// Returns null when no data is registered under the type's full name, which sends both
		// duration helpers to their 0.2-second fallback.
		return (cameraTransition.ContainsTransitionData(key) ? cameraTransition.GetTransitionData(key) : null);
	}
	
	private static float FadeInDuration(Type type)
	{
		CameraTransitionManager.TransitionData data = FindTransitionData(type);
		
		// Scales the duration by how much fading remains: a fade-in value of 0.25 with 2 seconds
		// gives (1 - 0.25) * 2 = 1.5 seconds.
		return (data != null ? (1.0f - data.DestinationScreenFadeInValue) * data.DurationSeconds : 0.2f);
	}
	
	private static float FadeOutDuration(Type type)
	{
		CameraTransitionManager.TransitionData data = FindTransitionData(type);
		
		// Scales the duration by the source fade-out value: 0.5 with 2 seconds gives 1.0 second.
		return (data != null ? data.SourceScreenFadeOutValue * data.DurationSeconds : 0.2f);
	}
}

public abstract class GameState
{
    /// <summary>
    /// Read through the two getters below, which return null when the table is null or lacks the
    /// key.
    /// </summary>
    public Hashtable TransitionInfo;

    // The game states read the domain as Domain.X; this is the injector's one.
    protected static Domain Domain { get { return Injector.Instance.Get<Domain>(); } }

    protected string GetTransitionInfo(string key)
    {
        if (TransitionInfo == null || !TransitionInfo.ContainsKey(key))
        {
            return null;
        }
        // Converts the stored value with ToString, so non-string values come back in string form;
        // GetTransitionObject returns the value itself.
        return TransitionInfo[key].ToString();
    }

    protected object GetTransitionObject(string key)
    {
        if (TransitionInfo == null || !TransitionInfo.ContainsKey(key))
        {
            return null;
        }
        return TransitionInfo[key];
    }

    //
    // IsModal
    //
    // This tells the state controller whether or not your
    // state is a "dialog" or "modal" state. This means:
    // - any states below you on the stack will be visible
    // - you are expected to determine whether an underlying state needs to receive OnUpdate calls
    //
    // By default all states are modal.
    //
    public virtual bool IsModal
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// States that must not be left for home, such as BootupGS and InitialLoadGS, override this to
    /// false.
    /// </summary>
    public virtual bool CanGoHomeNow
    {
        get
        {
            return true;
        }
    }

    public bool Initialized
    {
        get
        {
            return _Initialized;
        }
        set
        {
            // Every assignment of true notifies FTUEManager, even if the state was already
            // initialized; setting false notifies nothing.
            _Initialized = value;
            if (_Initialized)
            {
                FTUEManager.getInstance().EnteredGameState(this);
            }

        }
    }

    public virtual void OnEnter()
    {
    }

    public virtual void OnUpdate()
    {
    }

    public virtual void OnShow()
    {
    }

    public virtual void OnTransitionComplete()
    {
    }

    public virtual void OnExit()
    {
    }

    public virtual void OnShutdown()
    {
    }

    /// <summary>
    /// The FTUE hooks default to offering no element and to letting button events through
    /// (TriggerButtonEvent returns true).
    /// </summary>
    public virtual iGUIElement GetUnitButtonForFtue(int rarity, DragArrowStartItemTypes type)
    {
        return null;
    }

    public virtual iGUIElement GetElementForFtue(FtueHighlightedElements elementType)
    {
        return null;
    }

    public virtual bool TriggerButtonEvent(FtueHighlightedElements elementType)
    {
        return true;
    }

    /// <summary>
    /// Returning false by default reports that the state did not handle the back press.
    /// </summary>
    public virtual bool OnBackPressed()
    {
        return false;
    }

    public virtual void OnReveal(GameState popupBeingHidden)
    {
    }

    private bool _Initialized;
}
