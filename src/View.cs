using System;
using UnityEngine;

public class View : TransitionInfoImpl, IView, ILoggable, ITransitionInfo, IGestureInputListener
{
    // prefab name for classes that use the load resource type (for example, new View("MyPrefabName");)
    protected const string UI_PREFAB_PREFIX = "ui.";

    // default fade duration for popup
    public const float DEFAULT_POPUP_FADE_DURATION = 0.2f;
    public const float DEFAULT_POPUP_POP_DURATION = 0.2f;

    #region DI Injected Objects
    [Inject]
    protected Domain _domain;
    [Inject]
    protected Config _config;
    [Inject]
    protected Client _client;
    [Inject]
    protected LifecycleController _lifecycleController;
    [Inject]
    protected StateController _stateController;
    [Inject]
    protected LocalizationManager _localizationManager;
    [Inject]
    protected MessageManager _messageManager;
    [Inject]
    protected CoroutineCreator _coroutineCreator;
    [Inject]
    protected InputController _inputController;
    [Inject]
    protected ResourceCache _resourceCache;
    [Inject]
    protected FTUEManager _ftueManager;
    #endregion

    #region Cached Local Namespace ID and Name
    string _fullId;
    public string FullId
    {
        get
        {
            // Built lazily once; Name is the runtime type, so subclasses get their own prefix.
            return _fullId ?? (_fullId = Name + ":" + _id);
        }
    }
    /// <summary>
    /// New per instance, so two views of the same type still have distinct FullIds.
    /// </summary>
    readonly string _id = Guid.NewGuid().ToString();
    public string Id
    {
        get
        {
            return _id;
        }
    }

    public string Name { 
        get {
            return GetType().Name;
        }
    }

    #endregion

    #region Load Methods State Flags
    private bool _isInitialized;
    public bool Initialized { 
        get
        {
            return _isInitialized;
        }
        protected set
        {
            _isInitialized = value;
        }
    }
    private bool _areUIResourcesLoaded;
    public bool UIResourcesLoaded
    {
        get
        {
            return _areUIResourcesLoaded;
        }
        protected set
        {
            _areUIResourcesLoaded = value;
        }
    }
    private bool _isStateLoaded;
    public bool StateLoaded
    {
        get
        {
            return _isStateLoaded;
        }
        protected set
        {
            _isStateLoaded = value;
        }
    }
    private bool _isReadyToShow; // the prefab is done being cloned and added to the UIController
    public bool ReadyToShow
    {
        get
        {
            return _isReadyToShow;
        }
        protected set
        {
            _isReadyToShow = value;
        }
    }
    #endregion

    #region Depth
    public virtual int InitialDepth
    {
        get
        {
            return 0;
        }
    }

    public virtual int Depth
    {
        get
        {
            return 0;
        }
        set
        {
            // Depth changes go through the UI controller setter before the focus check, so the
            // check sees the re-sorted order.
            UIC_Depth = value;

            // after we re-sort, check for new focus view.
            UIC.NewFocusViewCheck(this);
        }
    }

    public virtual int UIC_Depth
    {
        set
        {
            TickPresentationChg();
        }
    }
    #endregion

    #region Input

    public virtual bool UseScrim { get{ return false; } }

    protected bool _blockInput;
    public virtual bool InputBlocked
    {
        get
        {
            return _blockInput;
        }
        protected set
        {
            // Only a real change bumps the presentation counter and rechecks focus, so repeated
            // sets cost nothing.
            if(_blockInput != value)
            {
                _blockInput = value;

                TickPresentationChg();

                // A hidden view cannot take focus, so the focus check is skipped.
                if(Visible)
                {
                    UIC.NewFocusViewCheck(this);
                }
            }
        }
    }

    public virtual bool InputEnabled 
    {
        get
        {
            return false;
        }
        set
        {
            TickPresentationChg();
        }
    }

    public virtual void SetPassiveInputMode(bool passive) {}

    BusyOverlay _asyncBlockInputBO;
    public void ShowAsyncBlockInputBO(BusyOverlay.BusyOverlayMode busyOverlayMode = BusyOverlay.BusyOverlayMode.darkenedScreen, float busyOverlayDelay = 0f, string tipsMessageKey = "CLICKCATCHER_WAIT",
        UIC_Callback onShownCallback = null)
    {
        // Replaces any earlier overlay reference without hiding it, so HideAsyncBlockInputBO only
        // reaches the newest one.
        _asyncBlockInputBO = new BusyOverlay();
        _asyncBlockInputBO.Show(busyOverlayMode, busyOverlayDelay, tipsMessageKey, onShownCallback);
    }

    public void HideAsyncBlockInputBO()
    {
        if (_asyncBlockInputBO != null)
        {
            _asyncBlockInputBO.Hide();
            _asyncBlockInputBO = null;
        }
    }

    /// <summary>
    /// Blocks input and shows a darkened overlay with no delay; pair with UnblockInput.
    /// </summary>
    public virtual void AsyncBlockInput()
    {
        InputBlocked = true;
        InputEnabled = false;

        ShowAsyncBlockInputBO(BusyOverlay.BusyOverlayMode.darkenedScreen, 0f);
    }

    /// <summary>
    /// Hides the overlay first, then clears the flags.
    /// </summary>
    public virtual void UnblockInput()
    {
        HideAsyncBlockInputBO();
        InputBlocked = false;
        InputEnabled = true;
    }

    /// <summary>
    /// Wrap calls to mouse button presses with a call to this BlockAction method to ensure that input will be blocked for the
    /// scene's intended duration (or immediately, if the handler's duration is unknown).
    /// </summary>
    public Action BlockAction(Action actionHandler,
        BusyOverlay.BusyOverlayMode busyOverlayMode = BusyOverlay.BusyOverlayMode.disabled, float busyOverlayDelay = 0f, string tipsMessageKey = "CLICKCATCHER_WAIT")
    {
        return () => BlockedActionHandler(actionHandler, false, false, busyOverlayMode, busyOverlayDelay, tipsMessageKey);
    }

    /// <summary>
    /// Handle an action (as specified by the->actionHandler parameter) by blocking input until all aymc-calls
    /// that that first-frame action handler triggers are complete.
    /// </summary>
    public Action AsyncBlockAction(Action actionHandler,
        BusyOverlay.BusyOverlayMode busyOverlayMode = BusyOverlay.BusyOverlayMode.disabled, float busyOverlayDelay = 0f, string tipsMessageKey = "CLICKCATCHER_WAIT")
    {
        return () => BlockedActionHandler(actionHandler, true, false, busyOverlayMode, busyOverlayDelay, tipsMessageKey);
    }

    public Action AsyncBlockAction_FTUEInputAllowed(Action actionHandler, 
	   BusyOverlay.BusyOverlayMode busyOverlayMode = BusyOverlay.BusyOverlayMode.disabled, float busyOverlayDelay = 0f, string tipsMessageKey = "CLICKCATCHER_WAIT")
    {
        return () => BlockedActionHandler(actionHandler, true, true, busyOverlayMode, busyOverlayDelay, tipsMessageKey);
    }

    /// <summary>
    /// Shared body of BlockAction, AsyncBlockAction and AsyncBlockAction_FTUEInputAllowed; async
    /// and allowDuringFTUE pick the variant.
    /// </summary>
    void BlockedActionHandler(Action actionHandler, bool async, bool allowDuringFTUE,
		BusyOverlay.BusyOverlayMode busyOverlayMode, float busyOverlayDelay, string tipsMessageKey)
    {
        // Re-entry guard: a second tap while an earlier blocked action is still running is
        // dropped, not queued.
        if (InputBlocked) return;

		// Tutorial input override drops the action unless the caller opted in; this check runs
		// before InputBlocked is set, so nothing needs undoing.
		if (allowDuringFTUE == false && _ftueManager.IsFtueOverridingInput()) return;

        // Set before the one-frame delay or overlay wait so taps arriving in between are rejected
        // by the guard above.
        InputBlocked = true;

        if (busyOverlayMode != BusyOverlay.BusyOverlayMode.disabled) 
        {
            // The action runs only once the overlay reports it is shown, so the busy screen is up
            // before work starts.
            ShowAsyncBlockInputBO(busyOverlayMode, busyOverlayDelay, tipsMessageKey,
                (_, __) => ContinueAfterBlockedAction(actionHandler, async));
        }
        else
        {
            // Falls back to the injector when injection has not filled the field yet.
            var cc = _coroutineCreator ?? Injector.Instance.Get<CoroutineCreator> ();
            cc.DelayActionOneFrame (() => ContinueAfterBlockedAction (actionHandler, async));
        }
    }

    void ContinueAfterBlockedAction(Action inputHandler, bool async)
    {
        if(inputHandler != null) inputHandler();

        // Async handlers must call UnblockInput themselves when their work completes; otherwise
        // input stays blocked.
        if (async == false)
        {
            HideAsyncBlockInputBO();
            UnblockInput();
        }
    }
    #endregion

    #region InputEvents
    public virtual bool ListenForGestureInput { get { return false; } }

    public virtual void OnDragStartCallback(Vector3 currentPosition) {}
    public virtual void OnDragCallback(Vector3 lastPosition, Vector3 currentPosition) {}
    public virtual void OnDragEndCallback(Vector3 currentPosition) {}
    public virtual void OnDragCancelCallback() {}
    public virtual void OnTapCallback(Vector3 currentPosition) {}

    #endregion

    #region Load Methods
    // note that Initialize, Load*, Show, Hide, and Destroy return true if they complete synchronously.
    // If this returns false an async operation is taking place and your callback will be called upon
    // completion. Note that if you pass an async callback and the method completes synchronously, your
    // callback will be called after the method returns. The general pattern for implementing these
    // is to initialize any instance variables needed and call a private method to do the work if needed
    // so that your callback can be called from multiple paths.
    public virtual bool UIC_Initialize(UIC_Callback callback = null) {
        return false;
    }
    public virtual bool UIC_LoadState(UIC_Callback callback = null)
    {
        return false;
    }
    public virtual bool UIC_LoadMainPrefab(UIC_Callback callback = null)
    {
        return false;
    }
    public virtual bool UIC_LoadUIResources(UIC_Callback callback = null)
    {
        return false;
    }
    public virtual bool UIC_Show(UIC_Callback callback = null) {        
        return false;
    }
    public virtual bool UIC_Hide(UIC_Callback callback = null) {
        return false;
    }
    public virtual bool UIC_Destroy(UIC_Callback callback = null) {        
        return false;
    }

    protected string _prefabName;
    protected bool _useBuiltInResources;

    public void SetPrefab(string prefabName)
    {
        _prefabName = prefabName;
    }

    public void SetUseBuiltInResources(bool useBuiltInResources)
    {
        _useBuiltInResources = useBuiltInResources;
    }
    #endregion

    #region View Properties
    public virtual ViewType ViewType { 
        get 
        {
            return global::ViewType.Unknown;
        }
    }

    public virtual bool Modal { get { return false; } }
    public virtual bool CanReceiveInput { get { return true; } }
    public virtual bool UpdatesWhenHidden { get { return false; } }
    #endregion

    #region UI Controller
    public virtual bool Active
    {
        get
        {
            return _UIC_Active;
        }
    }

    public virtual bool GU_TopUIHomeButtonEnabled()
    {
        return true;
    }

    public virtual bool GU_TopUIEnabled()
    {
        return true;
    }
    public virtual bool GU_TopUIVisible()
    {
        return true;
    }

    /// <summary>
    /// Gets a value indicating whether this <see cref="View"/> is visible. If the view does not have a renderable for a visual representation, and instead
    /// overlays a map, for example, it should override this method and return the appropriate value.
    /// </summary>
    /// <value><c>true</c> if visible; otherwise, <c>false</c>.</value>
    public virtual bool Visible { get { return false; } }

    // show/hide
    public void Show(UIC_Callback onShownCallback = null)
    {
        UIC.ShowView(this, onShownCallback);
    }

    public void Hide()
    {
        UIC.HideView(this);
    }

    public void Destroy()
    {
        UIC.DestroyView(this);
    }
    #endregion
    
    #region Properties
    // sets the rendercollection's enabled state
    public virtual bool Enabled
    {
        get { return false; }
        set { UIC.EnableView(this, value); }
    }

    public virtual bool UIC_Enabled
    {
        set
        {
            TickPresentationChg();
        }
    }

    public virtual float Opacity
    {
        get { return 0f; }
        set
        {
            TickPresentationChg();
        }
    }

    protected virtual void SetEnabled(bool enabled)
    {
        Enabled = enabled;
    }

    protected virtual void SetOpacity(float opacity)
    {
        Opacity = opacity;
    }
    #endregion
    
    #region Callback Methods Called By UIController
    public void UIC_OnViewInitialized(bool result = true)
    { 
        UIController.Instance.OnViewInitialized(this, result);
    }

    public void UIC_OnStateLoaded(bool result = true)
    {
        UIController.Instance.OnViewStateLoaded(this, result);
    }

    public void UIC_OnMainPrefabLoaded(bool result = true)
    {
        UIController.Instance.OnMainPrefabLoaded(this, result);
    }

    public void UIC_OnUIResourcesLoaded(bool result = true)
    {
        UIController.Instance.OnViewUIResourcesLoaded(this, result);
    }

    public void UIC_OnShown(bool result = true)
    {
        TickPresentationChg();

        UIController.Instance.OnViewShown(this, result);
    }

    public void UIC_OnHidden(bool result = true)
    {
        TickPresentationChg();

        UIController.Instance.OnViewHidden(this, result);
    }

    public void UIC_OnDestroyed(bool result = true)
    {
        UIController.Instance.OnViewDestroyed(this, result);
    }

    // called when the view is ready to show (ie 2D content has loaded) by the UIController.
    public virtual void UIC_OnReadyToShow()
    {
        ReadyToShow = true;
    }

    // called when the camera transition for the view is complete
    public virtual void UIC_On3DCameraTransitionComplete()
    {
    }

    // called when view fade in is complete
    public virtual void UIC_OnFadeInComplete()
    {
    }

    // called when view fade out is complete
    public virtual void UIC_OnFadeOutComplete()
    {
        // Disables the view once fully transparent so it stops rendering and taking input.
        Enabled = false;
    }

    // called by the UI Controller when this view is occluded (covered entirely) by
    // the view whose reference is passed in.
    public virtual void UIC_OnOccluded(IView occludedBy) 
    {
    }
    
    // called by the UI Controller when this was occluded, and is now not occluded.
    public virtual void UIC_OnRevealed() 
    {
    }

    // called when the scrim is clicked on.
    public virtual void UIC_OnScrimClicked() 
    {
    }

    // Called when the UIC is setting up fade in
    public virtual float DefaultFadeInDuration()
    {
        return 0f;
    }

    // Called when the UIC is setting up fade out
    public virtual float DefaultFadeOutDuration()
    {
        return 0f;
    }

    private float FadeInDuration(Type type)
    {
        var transitionData = FindTransitionData(type);
        // Fade-in covers only the part from the destination fade value up to fully opaque, e.g.
        // value 0.25 with 2 s gives 1.5 s; no transition data gives 0.
        return transitionData != null ? (1f - transitionData.DestinationScreenFadeInValue) * transitionData.DurationSeconds : 0f;
    }

    private float FadeOutDuration(Type type)
    {
        var transitionData = FindTransitionData(type);
        // Fade-out time scales with the source fade value, e.g. 0.5 with 2 s gives 1 s.
        return transitionData != null ? transitionData.SourceScreenFadeOutValue * transitionData.DurationSeconds : 0f;
    }

    private static CameraTransitionManager.TransitionData FindTransitionData(Type type)
    {
        // Transition data is keyed by the full type name, the same key ViewState uses.
        string stateClassName = type.ToString();
        var cameraTransitionManager = CameraTransitionManager.Instance;

        return cameraTransitionManager.ContainsTransitionData(stateClassName) ? cameraTransitionManager.GetTransitionData(stateClassName) : null;
    }

    public void FadeIn(Action<IView> addlOnFinished = null, float? duration = null)
    {
        duration = duration ?? DefaultFadeInDuration();
        // Any running fade is snapped to its end first so two fades never write opacity at once.
        FinishPendingFade();
        _fadeOp = new FadeOp()
        {
            OnFinish = () =>
            {
                // Cleared before the callbacks so a callback may start a new fade without it being
                // finished by FinishPendingFade.
                _fadeOp = null;
                if (addlOnFinished != null)
                {
                    addlOnFinished(this);
                }
                // Fade-in runs the caller's callback before the view hook; fade-out below runs the
                // hook (which disables the view) first.
                UIC_OnFadeInComplete();
            }
        };
        _fadeOp.Start(0, 1, duration.Value, SetOpacity, SetEnabled);
    }

    public void FadeOut(Action<IView> addlOnFinished = null, float? duration = null)
    {
        duration = duration ?? DefaultFadeOutDuration();
        FinishPendingFade();
        _fadeOp = new FadeOp()
        {
            OnFinish = () =>
            {
                _fadeOp = null;
                UIC_OnFadeOutComplete();
                if (addlOnFinished != null)
                {
                    addlOnFinished(this);
                }
            }
        };
        _fadeOp.Start(1, 0, duration.Value, SetOpacity, SetEnabled);
    }

    public void FinishPendingFade()
    {
        // A finished fade is left alone so its OnFinish is not run twice.
        if (_fadeOp != null && !_fadeOp.Finished)
        {
            _fadeOp.FinishImmediately();
            _fadeOp = null;
        }
    }

    public const float DEFAULT_TRANSITION_FADE_DURATION = 0f;
    FadeOp _fadeOp;

    public virtual void UIC_Update()
    {
    }

    // called when the application is paused (i.e. alt+tab or home button)
    public virtual void UIC_OnApplicationPause(bool isPaused)
    {
    }

    // called when the application gets or loses focus
    public virtual void UIC_OnApplicationFocus(bool isFocused)
    {
    }

    // called when the screen size changes
    public virtual void UIC_OnScreenSizeChanged()
    {
    }

    // toggles for enabling/disabling music and sfx
    public virtual void UIC_OnToggleMusic()
    {
    }

    public virtual void UIC_OnToggleSFX()
    {
    }

    public virtual bool OnBackPressed()
    {
        return true;
    }
    #endregion

    #region Update Flags

    public virtual int UIC_PresentationChg()
    {
        return _UIC_PresentationChg;
    }

    /// <summary>
    /// Counter that only grows; readers compare it with a stored value to detect any presentation
    /// change since they last looked.
    /// </summary>
    protected void TickPresentationChg()
    {
        _UIC_PresentationChg ++;
    }

    public virtual void UIC_SetActive(bool active)
    {
        _UIC_Active = active;
    }

    // note that this function is mainly internal to the ui controller.
    public virtual void UIC_SetShowWhenReady(bool showWhenReady)
    {
        _UIC_ShowWhenReady = showWhenReady;
    }

    // note that this function is mainly internal to the ui controller.
    public virtual bool UIC_ShowWhenReady()
    {
        return _UIC_ShowWhenReady;
    }

    // set a callback that is executed on show or readytoshow. Set null to clear. Callback cleared upon execution.
    public virtual void UIC_SetOnShownOrReadyToShowCallback(UIC_Callback callback)
    {
        // Both branches just store the argument; the call with null clears it.
        if(callback == null)
        {
            _UIC_OnShownOrReadyToShowCallback = null;   
        }
        else
        {
            _UIC_OnShownOrReadyToShowCallback = callback;
        }
    }

    // the callback that is executed on show or readytoshow.
    public virtual UIC_Callback UIC_OnShownOrReadyToShowCallback()
    {
        return _UIC_OnShownOrReadyToShowCallback;
    }

    // The UI ClickCatcher
    public virtual BusyOverlay UIC_TransitionBO 
    { 
        get
        {
            return _UIC_TransitionBO;
        }
        set
        {
            _UIC_TransitionBO = value;
        }
    }

    bool _UIC_Active;
    bool _UIC_ShowWhenReady;

    UIC_Callback _UIC_OnShownOrReadyToShowCallback = null;
    BusyOverlay _UIC_TransitionBO;
    
    int _UIC_PresentationChg = 0;
    #endregion

    public virtual MonoBehaviour GetUnitButtonForFtue(int rarity, int rarityChild, DragArrowStartItemTypes type, ConsumeUnitType consumeUnitType)
    {
        return null;
    }

    public virtual MonoBehaviour GetElementForFtue(FtueHighlightedElements elementType)
    {
        return null;
    }

    public virtual MonoBehaviour GetElementForFtue(FtueHiddenElements elementType)
    {
        return null;
    }

    public virtual void HighlightElementForFtue(FtueHighlightedElements elementType, float toOpacity, float duration)
    {}

    public virtual void ResetElementHighlightForFtue(FtueHighlightedElements elementType)
    {}

    public virtual bool TriggerButtonEvent(FtueHighlightedElements elementType)
    {
        return true;
    }

    /// <summary>
    /// Default tutorial step simulates a guide click and reports not handled; overrides return true
    /// when they handle the step.
    /// </summary>
    public virtual bool SimDefFtueAction(FtueScriptStep step)
    {
        // Depends on _ftueManager being injected.
        _ftueManager.SimGuideClick();

        return false;
    }
}
