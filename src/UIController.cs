using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = System.Object;

#pragma warning disable 0168

/// <summary>
/// Owns the list of active views and the list of views still loading, keeps each view type's depths
/// contiguous, and decides which views take input. Smaller depth means nearer the front, while list
/// order runs oldest first, newest last.
/// </summary>
public class UIController : MonoBehaviour, ILifecycleAware, ILoggable
{
	private String Name
	{
		get { return GetType().Name; }
	}

	/// <summary>
	/// Nothing reads this constant in this class.
	/// </summary>
	private const int PAST_STATES_CAPACITY = 11;
	[Inject]
	private static IInjector _injector;
	[Inject]
	private LifecycleController _lifecycleController;
	[Inject]
	private CoroutineCreator _coroutineCreator;
	private LinkedList<IView> _activeViews;
	private LinkedList<IView> _pendingViews;
	private List<String> _pastUI;
	private static UIController _instance;
	private int _lastNewFocusViewPresentationChg = -1;	
	private IView _lastNewFocusView;
	public event Action<IView> OnNewFocusView;
	
	// Instance
	public static UIController Instance
	{
		get
		{
			// Resolved lazily from the injector on first access and cached until Reset clears it.
			if (_instance == null)
				_instance = Injector.Instance.Get<UIController>();
			
			return _instance;
		}
	}
	
	public static bool IsInitialized
	{
		// False before the first Instance access and again after Reset, so callers can check this
		// without creating the controller.
		get { return _instance != null; }
	}
	
	// Initialization
	private void Initialize()
	{
		_activeViews = new LinkedList<IView>();
		_pendingViews = new LinkedList<IView>();
		_pastUI = new List<String>();
        
        _lifecycleController.SubscribeOnReset(OnLifecycleReset);
        _lifecycleController.SubscribeOnSoftReset(OnLifecycleSoftReset);
	}
	
	public bool IsVisible<TView>() where TView : IView
	{
		TView view = GetView<TView>(true);
		return (view != null && view.Visible);
	}

	public TView GetView<TView>(bool visibleOnly, bool isOldestInStack = false) where TView : IView
	{
		return (TView)GetView(typeof(TView), visibleOnly, isOldestInStack);
	}
	
	public IView GetView(Type viewType, bool visibleOnly, bool isOldestInStack = false)
	{
		if(gameObject.activeInHierarchy)
		{
			// With isOldestInStack the search runs from the first (oldest) node forwards,
			// otherwise from the last (newest) node backwards. The first match in that direction
			// wins.
			LinkedListNode<IView> next = isOldestInStack ? _activeViews.First : _activeViews.Last;

			while (next != null)
			{
				IView view = next.Value;
				if (!visibleOnly || view.Visible)
				{
					// IsAssignableFrom lets a base type or interface match any subclass, unlike
					// the exact type test in GetViewInstance.
					if (viewType.IsAssignableFrom(view.GetType()))
					{
						return view;	
					}
				}
				next = isOldestInStack ? next.Next : next.Previous;
			}
		}
		return null;
	}

	public List<IView> Views(ViewType filterTypes = ViewType.Any, bool visibleOnly = false)
	{
		List<IView>allViews = new List<IView>();
		// A filter that shares no bit with Any gives an empty result without walking the list.
		if ((filterTypes & ViewType.Any) != ViewType.Unknown)
		{
			foreach (IView view in _activeViews)
			{
				if ((view.ViewType & filterTypes) != ViewType.Unknown)
				{
					if (!visibleOnly || view.Visible)
					{
						allViews.Add(view);
					}
				}
			}
		}
		return allViews;
	}

	public IView TopmostModalView()
	{
		IView topmostModalView = null;
		foreach (IView activeView in _activeViews)
		{
			if (activeView.Modal && activeView.Visible)
			{
				// The lowest depth wins. On a tie the view met first, the older one, is kept.
				if (topmostModalView == null || activeView.Depth < topmostModalView.Depth) // Smaller depth means higher up on depth stack
				{
					topmostModalView = activeView;
				}
			}
		}
		return topmostModalView;
	}

	public IView FocusView()
	{
		IView focusView = null;
		focusView = TopmostModalView();
		if (focusView == null)
		{
			// Special cases for older dialog architectures that lack Modal flag to ensure proper focus.
			focusView = TopMostView(ViewType.PopupMsgOrScreen, true, true, false);
		}	
		return focusView;
	}
	
	public IView TopMostView(ViewType filterTypes = ViewType.Any, bool visibleOnly = true, bool enabledOnly = true, bool focusableOnly = false)
	{
		IView topMostView = null;
		if ((filterTypes & ViewType.Any) != ViewType.Unknown)
		{
			foreach (IView view in _activeViews)
			{
				// Global views are skipped whatever filterTypes says, so asking for
				// ViewType.Global alone always returns null.
				if (view.ViewType != ViewType.Global) // Skip global views, never considered TopMost view.
				{
					if (!visibleOnly || view.Visible)
					{
						if (!enabledOnly || view.Enabled)
						{
							if (!focusableOnly || view.CanReceiveInput)
							{
								if ((view.ViewType & filterTypes) != ViewType.Unknown)
								{
									if (topMostView == null || view.Depth < topMostView.Depth)
									{
										topMostView = view;
									}
								}
							}
						}
					}
				}
			}
		}
		return topMostView;
	}

	public int GetViewCount(ViewType filterTypes = ViewType.Any)
	{
		int numViews = 0;
		if ((filterTypes & ViewType.Any) != ViewType.Unknown)
		{
			foreach (IView view in _activeViews)
			{
				if ((view.ViewType & filterTypes) != ViewType.Unknown)
				{
					++numViews;
				}
			}
		}
		return numViews;
	}

	// Delete this controller and all of its views
	public void Reset()
	{
		// Clearing the cached instance first makes IsInitialized false, and the next Instance
		// access resolves a fresh controller.
		_instance = null;
		_lifecycleController.UnsubscribeOnReset(OnLifecycleReset);
        _lifecycleController.UnsubscribeOnSoftReset(OnLifecycleSoftReset);
		this.DestroyAll();
	}

	private void OnLifecycleReset()
	{
		DestroyAllViews();
	}

	private void OnLifecycleSoftReset()
	{
		// Views still loading have not reached the active list, so only their busy overlays are
		// hidden here. Their loading callbacks are not cancelled.
		foreach (IView view in _pendingViews)
		{
			HideTransitionBO(view);
		}
		_pendingViews.Clear();
	}

	// Show a view.
	// @param busyOverlayDelay time to wait before showing the busy overlay. Default value will be <=0 if BusyOverlayMode.disabled
    public void ShowTransitionBO(IView view, BusyOverlay.BusyOverlayMode busyOverlayMode, float delay, string tipsMessageKey = "CLICKCATCHER_WAIT", UIC_Callback onShownCallback = null)
    {
        // With no overlay the callback runs at once with a null view, so a callback must not rely
        // on its view argument.
        if (busyOverlayMode == BusyOverlay.BusyOverlayMode.disabled) // No BO active, just fire callback
        {
            if(onShownCallback != null)
                onShownCallback(null, true);
            return;
        }
        // A new overlay replaces whatever UIC_TransitionBO held before, without hiding the old
        // one.
        view.UIC_TransitionBO = new BusyOverlay();
        view.UIC_TransitionBO.Show(busyOverlayMode, delay, tipsMessageKey, onShownCallback);
    }

    public void HideTransitionBO(IView view)
    {
        if (view.UIC_TransitionBO != null)
        {
            view.UIC_TransitionBO.Hide();
            view.UIC_TransitionBO = null;
        }
    }


    // Flow for showing views. Note that order of all calls is critical.
    // ShowView()
    //     (GetViewInstance)
    //     SetTransitionInfo
    //     UIC_Initialize() [BLOCKS]
    // OnViewInialized()
    //     UIC_LoadState() [BLOCKS]
    //     Add to pending views
    // OnViewStateLoaded()
    //     UIC_LoadMainPrefab() [BLOCKS]
    // OnMainPrefabLoaded()
    //     UIC_LoadUIResources() [BLOCKS]
    // OnViewUIResourcesLoaded()
    //     Remove from pending views, add to active views
    //     UIC_OnReadyToShow()
    //     UIC_ShowWhenReady()
    // OnViewShown()
    //     FadeIn() [BLOCKS]
    // OnFadeInFinished(FadingView)
	public TView ShowView<TView>(Hashtable transitionInfo = null, bool showWhenReady = true, UIC_Callback onShownOrReadyToShow = null, BusyOverlay.BusyOverlayMode busyOverlayMode = BusyOverlay.BusyOverlayMode.disabled, float busyOverlayDelay = 0f, string tipsMessageKey = "CLICKCATCHER_WAIT") where TView : IView, new()
	{
		TView toView = GetViewInstance<TView>(true);
		// A null instance means the view could not be found or built, so nothing is configured or
		// initialized.
		if(EqualityComparer<TView>.Default.Equals(toView , default(TView)))
		{
			return default(TView);
		}

		toView.UIC_SetShowWhenReady(showWhenReady);
		toView.UIC_SetOnShownOrReadyToShowCallback(onShownOrReadyToShow);
		toView.SetTransitionInfo(transitionInfo);

		if(busyOverlayMode != BusyOverlay.BusyOverlayMode.disabled) // Start busy overlay
		{
			ShowTransitionBO(toView, busyOverlayMode, busyOverlayDelay, tipsMessageKey, delegate(IView view, bool result) 
                {
                	// Initialization starts only once the overlay reports it is shown, so the
                	// overlay is up before loading begins. On failure, toView is cleared inside
                	// the callback, which can run after this method has already returned the
                	// instance.
                	if (!toView.UIC_Initialize(OnViewInitialized))
					{
						toView.UIC_Destroy(OnViewDestroyed);
						toView = default(TView);
					}
				});
		}
		else
		{
		    if (!toView.UIC_Initialize(OnViewInitialized))
			{
				toView.UIC_Destroy(OnViewDestroyed);
				toView = default(TView);
			}
		}
		return toView;
	}

	// @param allowForNewTopView Allows for the correct sorting of new views which have not been added to the active views list.
	private void SortViews(ViewType type, int baseDepth, bool allowForNewTopView = false)
	{
		List<IView> viewsOfType = UIC.Views(type);
		// Starts at int.MaxValue so the first view at this base depth sets the minimum.
		int minDepthAdjustment = int.MaxValue;
		foreach(IView view in viewsOfType)
		{
			if(view.InitialDepth == baseDepth)
				minDepthAdjustment = Math.Min(minDepthAdjustment, view.Depth) ;
		}
		// Shifts the group so its frontmost view sits at baseDepth. For example, base 100 with
		// depths 97 and 98 gives +3, moving them to 100 and 101.
		int depthAdjustment = baseDepth - minDepthAdjustment; // amount to transform every depth by to put base depth at the front.
		// The extra +1 frees baseDepth for a view that is about to be added. With base 100 and
		// depths 100 and 101 the shift is 1, giving 101 and 102, and the new view then takes 100.
		if(allowForNewTopView)
			depthAdjustment = depthAdjustment + 1;
		// Also returns when no view has this base depth: minDepthAdjustment stays at int.MaxValue,
		// so baseDepth minus it goes negative and is never zero.
		if(depthAdjustment == 0)
			return;
		foreach(IView view in viewsOfType)
		{
			if(view.InitialDepth == baseDepth)
				view.UIC_Depth = view.Depth + depthAdjustment;
		}
	}
	
	public void OnViewInitialized(IView view, bool result)
	{
		if(!result)
		{
			this.Log("Failure initializing View " + view.Name);
			return;
		}

		// Removing before adding keeps one node per view even when initialization reports more
		// than once.
		_pendingViews.Remove(view);
		_pendingViews.AddLast(view);

	    if (!view.UIC_LoadState(OnViewStateLoaded))
	    {
	    	view.UIC_Destroy(OnViewDestroyed);
			return;
	    }
	}
	
	public void OnViewStateLoaded(IView view, bool result)
	{
		if(!result)
		{
			this.Log("Failure preparing state for View " + view.Name);
			return;
		}
		
	    if (!view.UIC_LoadMainPrefab(OnMainPrefabLoaded))
	    {
	    	view.UIC_Destroy(OnViewDestroyed);
			return;
	    }
	}
	
	public void OnMainPrefabLoaded(IView view, bool result)
	{
		if(!result)
		{
			this.Log("Failure loading main prefab for View " + view.Name);
			return;
		}
		
	    if(!view.UIC_LoadUIResources(OnViewUIResourcesLoaded))
	    {
	    	view.UIC_Destroy(OnViewDestroyed);
			return;
		}
	}
	
	public void OnViewUIResourcesLoaded(IView view, bool result)
	{
		Type viewType = view.GetType();

		if(!result)
		{
			this.Log("Failure loading UI resources for View " + view.Name);
			FireOnShownOrReadyToShowCallback(view, result);
			return;
		}

		// Add the new view to the top of the stack. Note: they are stored in a stack/linked list opposite to their depth values.
		_pendingViews.Remove(view);
		_activeViews.Remove(view);
		SortViews(view.ViewType, view.InitialDepth, true);
		_activeViews.AddLast(view);
		view.UIC_SetActive(true);
		view.UIC_OnReadyToShow();
	
		// When showWhenReady is false the callback fires here with the view loaded but hidden, and
		// ShowView(IView) shows it later.
		if(!view.UIC_ShowWhenReady())
		{
			FireOnShownOrReadyToShowCallback(view, result);
			return;
		}
		
        if ((viewType != typeof(BusyOverlayView)) && (viewType != typeof(ScrimView))) // Disable input for everyone except BusyOverlay before showing.
	    {
			// The busy overlay and scrim skip the input lock so they do not take input away from
			// the views they sit over.
			if(!DisableInputAndShowView(view)) // Disable input for all.
			{
			    view.UIC_Destroy(OnViewDestroyed);
			}
		} 
		else
		{
		    if (!view.UIC_Show(OnViewShown))
		    {
				view.UIC_Destroy(OnViewDestroyed);
			}
		}
	}
		
	private bool DisableInputAndShowView(IView showView)
	{
		showView.InputEnabled = false;
		
		//Disable input for all UI below new view, or below Global when new view is Global
		ViewType showViewType = showView.ViewType;
		// A message or global view also locks global views. Any other view leaves global views
		// taking input.
		bool showViewIsGlobalOrMessage = (showViewType == ViewType.Message || showViewType == ViewType.Global);
		foreach (IView view in _activeViews)
		{
			// The new view is already in _activeViews at this point, so it is disabled too and
			// waits for NewFocusViewCheck to enable it again.
			if (showViewIsGlobalOrMessage || view.ViewType != ViewType.Global) // Global or Message view always undermine Global views.
				view.InputEnabled = false;
		}

		// Hook to environment animation
        if ((showView.ViewType & ViewType.Screen) > 0)
        {
            var environmentAnimationController = CameraTransitionManager.Instance;
            string viewName = showView.Name;
			if (environmentAnimationController.ContainsTransitionData(viewName))
            {
				// The EnvironmentAnimationController needs to call methods on this View to both show/hide it, since there's no other way
				//    for it to do it.
                Action doNothing = delegate { };
                // Showing is deferred until the camera transition completes, and true is returned
                // at once, so a failure inside UIC_Show here is not reported to the caller.
                Action showAndDisconnectCallbacks = delegate
                {
                    showView.UIC_Show(OnViewShown); // This is what we promised to do in the EnvironmentAnimationController's arguments.
                    showView.UIC_On3DCameraTransitionComplete();
                };

                environmentAnimationController.BeginTransition(viewName, Camera.main, doNothing, showAndDisconnectCallbacks);
                return true;
            }
        }
		
		return showView.UIC_Show(OnViewShown);
	}

	public void OnViewShown(IView view, bool result)
	{
		// The overlay is hidden on failure as well, so it cannot stay on screen after a load
		// error.
		HideTransitionBO(view);
		if(!result)
		{
			this.Log("Failure preparing to show View" + view.Name);
			return;
		}
		if (view.ViewType == ViewType.Screen) // Fade out current screen when new one shows. 
		{
		    // The new screen is already active, so this can return the new screen itself if its
		    // depth is lowest, in which case the new screen is faded out.
		    IView currentScreen = TopMostView(ViewType.Screen);
			if(currentScreen != null)
				currentScreen.FadeOut();
		}

		view.FadeIn(OnViewFadeInFinished);
	}

	private void OnViewFadeInFinished(IView fadedView)
	{
		NewFocusViewCheck(fadedView);
		if (fadedView.ViewType != ViewType.Global)
		{
			// Only the nearest non-global view behind the faded-in view is told it is occluded.
			// Views further back are not notified.
			IView underView = UnderView(fadedView, ViewType.PopupMsgOrScreen);
			if (underView != null) // A popup or Screen has faded in - notify to block interactions.
			{
				underView.UIC_OnOccluded(fadedView);
			}
		}
		if (FTUEManager.IsInitialized && FTUEManager.Instance.FtueState != FTUEManager.FTUEState.Off && !_lifecycleController.ResetInProgress && !FTUEManager.Instance.Suspended)
		{
			FTUEManager.Instance.OnFTUESignal(fadedView.Name);
		}

		// Call in case we used the do all the show before callbacks. (Ready to Show)
		if(fadedView.UIC_ShowWhenReady())
			FireOnShownOrReadyToShowCallback(fadedView, true);
	}

	private void FireOnShownOrReadyToShowCallback( IView view, bool result)
	{
		UIC_Callback callback = view.UIC_OnShownOrReadyToShowCallback();
		if(callback != null)
		{
			// The callback is cleared before it is called, so it fires at most once even though
			// several paths call this method.
			view.UIC_SetOnShownOrReadyToShowCallback(null);
			callback(view, result);
		}
	}

	// Destroy a view.
	// Returns TRUE if successful, FALSE otherwise
	public bool DestroyView<TView>() where TView : IView
	{
		TView view = GetView<TView>(false);
		if(view != null)
		{
			// Finds the newest active instance, visible or not, and destroys only that one.
			DestroyView(view);
		}
		return (view != null);
	}
	
	public bool HideView<TView>() where TView : IView
	{
		TView view = GetView<TView>(true);
		if(view != null)
		{
			HideView(view);
		}
		return (view != null);
	}
	
	public void OnViewHidden(IView hiddenView, bool result)
	{
		hiddenView.FinishPendingFade();
		OnViewFadeOutFinished(hiddenView);		
	}
	
	private void OnViewFadeOutFinished(IView fadedView)
	{
		if(fadedView.ViewType != ViewType.Global)
		{
			IView underView = UnderView(fadedView, ViewType.PopupMsgOrScreen);
			if(underView != null) // A popup or Screen fade out is completely finished - notify to allow refreshing of interactions.
			{
				underView.UIC_OnRevealed();
			}
		}

		// A view that is neither modal nor able to take input cannot have held focus, so its
		// disappearance leaves input unchanged.
		if (fadedView.Modal || fadedView.CanReceiveInput)
		{
			NewFocusViewCheck(fadedView);
		}
	}	
	
	public void OnViewDestroyed(IView destroyedView, bool result)
	{
		destroyedView.UIC_SetActive(false);
		_activeViews.Remove(destroyedView);
		SortViews(destroyedView.ViewType, destroyedView.InitialDepth, false);
		// A scrim destroyed here would call NewFocusViewCheck, which calls UpdateScrim, which can
		// create a new scrim.
		if (destroyedView != _scrim)
		{
			NewFocusViewCheck(destroyedView);
		}
	}

	public void ShowView(IView showView, UIC_Callback onShownOrReadyToShowCallback = null)
	{
		if(onShownOrReadyToShowCallback != null)
		{
			showView.UIC_SetShowWhenReady(true);
			showView.UIC_SetOnShownOrReadyToShowCallback(onShownOrReadyToShowCallback);
		}
		this.DisableInputAndShowView(showView);
	}
	
	public void HideView(IView hideView)
	{
		hideView.UIC_Hide(OnViewHidden);
	}

	public void EnableView(IView view, bool enabled)
	{
		if(enabled != view.Enabled)
		{
			view.UIC_Enabled = enabled;
			NewFocusViewCheck(view);
		}
	}

	public void DestroyView(IView destroyView)
	{
		// Removed up front so lookups, focus checks and a second DestroyView no longer see it
		// while the hide animation plays.
		_activeViews.Remove(destroyView); // Preemptively remove from active views to avoid race conditions or accidental double calling of view destruction.
		// Only a concrete View that reached ReadyToShow is hidden first. Any other view goes
		// straight to destruction.
		if (destroyView.ReadyToShow && destroyView is View) // If View is being hidden, let the hide anim finish before destroying.
		{
			((View)destroyView).UIC_Hide(OnViewReadyForDestruction);
		}
		else
		{
			OnViewReadyForDestruction(destroyView, true);
		}
	}
	
	private void OnViewReadyForDestruction(IView destroyView, bool result)
	{
		OnViewHidden(destroyView, result);
		destroyView.UIC_Destroy(OnViewDestroyed);
	}

	private void DestroyAllViews()
	{
		IView view = null;
		LinkedListNode<IView> next = _activeViews.First;
		while (next != null)
		{
			view = next.Value;
			// Each node is removed before UIC_Destroy runs, and the loop reads First again
			// afterwards, so views that callbacks remove meanwhile are not visited twice.
			_activeViews.Remove(next);
			if(view != null) // Make sure that we can't call destroy multiple times by someone else preemptively destroying a view while this is in progress.
			{
				view.UIC_Destroy(OnViewDestroyed);
			}
			next = _activeViews.First;
		}
	}
	
	public IView TopMost()
	{
		// Unlike TopMostView this includes global and hidden views. On equal depths the older view
		// wins.
		IView topView = _activeViews.First != null ? _activeViews.First.Value : null;
		if(topView != null)
		{
			foreach (IView view in _activeViews)
			{
				if (view.Depth < topView.Depth)
				{
					topView = view;
				}
			}
		}
		return topView;
	}
	
	// This function will re-evaluate the InputEnabled of all active views given a change to one view - checking for a new focus view and enabled views under it.
	// @param removedView	View that changed - could have become removed, deactivated, etc. Used for global views only.
	// @return				Current topmost View.
	public IView NewFocusViewCheck(IView changedView)
	{

		// Starts as a copy of every active view. Views moved to the enable list are taken out of
		// it, and all that remain lose input.
		LinkedList<IView> viewsToDisable = new LinkedList<IView>(_activeViews);		
		IView focusView = FocusView();


		//This is the fix for sub-screen network transitions.
		if (focusView == null && changedView != null && changedView.Enabled && changedView.Visible && changedView.ViewType == ViewType.Global) // No focus view? Check and return removed ambient global view. (if it was global)
		{
			focusView = changedView;
		}

		// Don't waste cycles re-enabling the same view - same as last time, do same as last time.
		if (focusView != null && changedView == focusView && focusView == _lastNewFocusView && 
		    _lastNewFocusViewPresentationChg > 0 && _lastNewFocusViewPresentationChg == focusView.UIC_PresentationChg())
		{
		    return focusView;
		}
		
		_lastNewFocusView = focusView;
		_lastNewFocusViewPresentationChg = 0;
		
		if (focusView != null)
		{
		    _lastNewFocusViewPresentationChg = focusView.UIC_PresentationChg();
			List<IView> viewsToEnable = new List<IView>();
			// Global popups and popup-modals block input to all global views
			bool topViewIsPopup = !focusView.Modal && (focusView.ViewType & ViewType.PopupOrScreen) != ViewType.Unknown;
			
			LinkedListNode<IView> nextView = viewsToDisable.First;
			LinkedListNode<IView> lastView = null;
			while(nextView != null)
			{
				lastView = nextView;
				// Advanced before any removal so removing the current node does not break the
				// walk.
				nextView = nextView.Next; // Update now in case we remove the node.
				IView view = lastView.Value;
				if (!view.InputBlocked)
				{
					// The scrim must keep input while the focus view uses it so that scrim clicks
					// still reach the focus view.
					if (view == focusView ||
				        (topViewIsPopup && view.Enabled && view.Visible && view.ViewType == ViewType.Global && view.CanReceiveInput) ||
					    (focusView.UseScrim &&
					     view.GetType() == typeof(ScrimView))) // This prevents the sub-screen modals from Dialogs from blocking views behind it, stopping soft-locks.
					{
						viewsToDisable.Remove(view);
						viewsToEnable.Add(view);
					}
				}
			}
			foreach(IView enabledView in viewsToEnable)
			{
				enabledView.InputEnabled = true;
			}
		}

		foreach(IView disabledView in viewsToDisable)
		{
			disabledView.InputEnabled = false;
		}

		if (OnNewFocusView != null)
		{
			OnNewFocusView(focusView);
		}
		
		this.UpdateScrim();
		return focusView;
	}

	public bool BringToForeground(IView view, ViewType viewType = ViewType.Unknown)
	{
		bool result = false;
		if (view != null && view.Visible)
		{
			// Nothing moves when the view is already frontmost for its type. ViewType.Unknown
			// means use the view's own type.
			if (view != TopMostView(viewType != ViewType.Unknown ? viewType : view.ViewType))
			{
				_activeViews.Remove(view);
				SortViews(view.ViewType, view.InitialDepth, true);
				_activeViews.AddLast(view);
				// After the +1 shift in SortViews, InitialDepth is free, so the raised view takes
				// the front slot.
				view.Depth = view.InitialDepth;
			}
			result = true;
		}
		return result;
	}
	
	// ---------Scrim----------------------
	public void OnScrimClicked()
	{
		IView focus = FocusView();
		// Clicks are dropped while the focus view has input blocked.
		if (focus == null || focus.InputBlocked)
		{
			return;
		}
		focus.UIC_OnScrimClicked();
	}
	
	public bool ArePopupsVisible()
	{
		// Counts hidden views as well as visible ones, so a hidden popup or message still counts.
		return (UIC.GetViewCount(ViewType.PopupOrMsg) > 0);
	}
	
	public void HideAllPopups()
	{
		// Works on a copied list so hiding cannot change the collection being iterated.
		List<IView> views = Views(ViewType.Popup, true);
		foreach(IView view in views)
		{
	    	HideView(view);
		}
	}
	
	public void DestroyAllPopups()
	{
		LinkedListNode<IView> next = _activeViews.First;
		LinkedListNode<IView> last = null;
		while (next != null)
		{
			last = next;
			// The next node is taken before DestroyView removes the current one. Exact-type match
			// only, so combined popup flags are skipped.
			next = next.Next; // Update now in case we remove the node.
			IView view = last.Value;
			if(view.ViewType == ViewType.Popup)
			{
				DestroyView(view);
			}
		}
	}

	/// <summary>
	/// Negative means no override. Zero is a valid override, fully transparent.
	/// </summary>
	private float _scrimOpacityOverride = -1f;
	
	public void SetScrimOpacityOverride(float opacityOverride)
	{
		_scrimOpacityOverride = opacityOverride;
	}
	
	public void ClearScrimOpacityOverride()
	{
		_scrimOpacityOverride = -1f;
	}
	
	public float GetScrimOpacityOverride()
	{
		return _scrimOpacityOverride;
	}
	
	
    private int _scrimDepth;
	private ScrimView _scrim;
	private void UpdateScrim()
	{
		bool scrimNeeded = false;
		foreach (IView view in _activeViews)
		{
			if (view.UseScrim && view.Active && view.Enabled)
			{
				if(!scrimNeeded)
				{
					scrimNeeded = true;
					// The scrim sits one step behind the frontmost view that wants it. Depth 10
					// puts the scrim at 11.
					_scrimDepth = view.Depth + 1;
				}
				else if(view.Depth < _scrimDepth)
				{
					_scrimDepth = view.Depth + 1;
				}
			}
		}
		
		if(scrimNeeded)
		{
			if(_scrim == null) // No active scrim.
			{
				// Assigned before the view finishes loading. Loading can fail after this call
				// returns a non-null scrim, and _scrim then still holds it.
				_scrim = ShowView<ScrimView>(null, true, OnScrimReady);
			}
			else if (_scrim.Visible)
			{
				OnScrimReady(_scrim, true);
			}
			else
			{
				_scrim.Show(OnScrimReady);	
			}
			if (_scrim == null)
			{
				return;
			}
			if (_scrimOpacityOverride >= 0f)
			{
				_scrim.setOpacity(_scrimOpacityOverride);
			}
			else
			{
				_scrim.resetOpacity();
			}
		}
		else if(_scrim != null) // Scrim not needed, but present, hide it.
		{
			_scrim.Hide();
		}
	}

	private void OnScrimReady(IView view, bool result)
	{
		// The depth is applied once the scrim is ready, because loading may finish after
		// UpdateScrim returns.
		view.UIC_Depth = _scrimDepth;
	}
	
	[PostConstruct]
	private void PostConstruct()
	{
		Initialize();
	}

	public void Update ()
	{
		// Reset or a late frame can leave this uninitialized. The same guard is used by every
		// handler below.
		if (_activeViews == null)
		{
			// This routine can be in the process of executing when Reset is called, having the affect of cleaning this 
			// up prematurely and setting the linked list null.  This avoids a Unity exception because of that.
			return;
		}
		LinkedListNode<IView> nextView = _activeViews.First;
		LinkedListNode<IView> lastView = null;
		while(nextView != null)
		{
			lastView = nextView;
			// The next node is taken first so a view that removes itself during UIC_Update does
			// not break the walk.
			nextView = nextView.Next; // Updated now in case we remove the node.
			if(lastView.Value.Active)
			{
				if(lastView.Value.Visible || lastView.Value.UpdatesWhenHidden)
				{
					lastView.Value.UIC_Update();
				}
			}
		}
	}

	private void OnApplicationPause(bool isPaused)
	{
		if (_activeViews == null)
		{
			return;
		}
		foreach(IView view in _activeViews)
		{
		    view.UIC_OnApplicationPause(isPaused);
		}

		if (isPaused && Application.platform == RuntimePlatform.Android) {
			// On pause on Android the screen is captured and handed to the activity as an overlay
			// image. The activity handle is disposed on both paths.
			using (AndroidJavaClass unityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
				AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject> ("currentActivity");

				// isFinishing() prevents overlay bug that caused a resizing when user entered app due to recent apps list.
				if (!activity.Call<bool> ("isFinishing")) {
					// Start a coroutine that used to capture the screen. Once complete, pass bytes to our custom function.
					_coroutineCreator.StartCoroutine(UIUtils.CaptureScreen (new Rect (0, 0, Screen.width, Screen.height), (byte[] bytes) => {
						// runOnUiThread is a function of the current Activity. Pass a runner to call on the thread.
						activity.Call("runOnUiThread", new AndroidJavaRunnable( () =>  {
							// Pass the screenshot bytes to the activity to be displayed and dispose when done.
							activity.Call ("setOverlay", bytes);
							activity.Dispose ();
						}));
					}));
				} else {
					activity.Dispose ();
				}
			}
		}
	}
	
	private void OnApplicationFocus(bool isFocused)
	{
		if (_activeViews == null)
		{
			return;
		}
		foreach(IView view in _activeViews)
		{
		    view.UIC_OnApplicationFocus(isFocused);
		}
	}
	
	public void OnScreenSizeChanged()
	{
		if (_activeViews == null)
		{
			return;
		}
		foreach(IView view in _activeViews)
		{
		    view.UIC_OnScreenSizeChanged();
		}
	}

	public void OnToggleMusic()
	{
		if (_activeViews == null)
		{
			return;
		}
		foreach(IView view in _activeViews)
		{
		    view.UIC_OnToggleMusic();
		}
	}

	public void OnToggleSFX()
	{
		if (_activeViews == null)
		{
			return;
		}
		foreach(IView view in _activeViews)
		{
		    view.UIC_OnToggleSFX();
		}
	}

	private IView UnderView(IView subjectView, ViewType filterTypes)
	{
		IView underView = null;
		int subjectViewDepth = subjectView.Depth;
		foreach (IView view in _activeViews)
		{
			// Picks the nearest view with a greater depth. A view at the same depth as the subject
			// is never chosen.
			if(view.ViewType != ViewType.Global && view != subjectView && view.Depth > subjectViewDepth)
			{
				if (underView == null || view.Depth < underView.Depth)
				{
					underView = view;
				}
			}
		}
		return underView;
	}
	
	private TView GetViewInstance<TView>(bool createAsNeeded) where TView : IView, new()
	{
		Type viewType = typeof(TView);
		TView searchResult = default(TView);
		foreach(IView view in _activeViews)
		{
			// Only a hidden instance of the exact type is reused. A visible one makes a new
			// instance, so the same type can be stacked.
			if(view.GetType() == viewType && !view.Visible)
			{
				searchResult = (TView)view;
				break;
			}
		}

		if(EqualityComparer<TView>.Default.Equals(searchResult , default(TView)) && createAsNeeded)
		{
			return CreateViewInstance<TView>();
		}
		return searchResult;
	}
	
	
	private TView CreateViewInstance<TView>() where TView : IView, new()
	{
		TView viewInstance = new TView();
		_injector.Inject(viewInstance);
		return viewInstance;
	}

	public String PastUI(int index)
	{
		// Out-of-range indexes return an empty string instead of throwing.
		if(index < 0 || index >=_pastUI.Count)
		{
			return string.Empty;
		}
		return _pastUI[index];
	}
}
