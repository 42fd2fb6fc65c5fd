/*
 * Static facade that forwards every call to the UIController singleton, so callers can show, hide,
 * find and destroy views without holding a controller reference. Any member except IsInitialized
 * resolves the controller through UIController.Instance, which fetches it from the injector on
 * first use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class UIC
{

	public static UIController Instance { get { return UIController.Instance; } }

    /// <summary>
    /// Checks for an existing controller without creating one, unlike every other member here.
    /// </summary>
    public static bool IsInitialized { get { return UIController.IsInitialized; } }

	public static void ShowView(IView view, UIC_Callback onShownOrReadyToShowCallback = null) { Instance.ShowView(view, onShownOrReadyToShowCallback); }
	public static void HideView(IView view) { Instance.HideView(view); }
	public static void EnableView(IView view, bool enabled) { Instance.EnableView(view, enabled); }
	public static void DestroyView(IView view) { Instance.DestroyView(view); }
    public static bool IsVisible<TView>() where TView : IView { return Instance.IsVisible<TView>(); }

    /// <summary>
    /// Reuses a hidden active view of exactly TView or creates a new one. When a busy overlay mode
    /// is given, initialization runs inside the overlay callback, so the returned view may later
    /// fail and be destroyed. The tips message key is not passed through, so the controller's
    /// default applies.
    /// </summary>
    public static TView ShowView<TView>(Hashtable transitionInfo = null, bool showWhenReady = true, UIC_Callback onReadyToShowCallback = null, BusyOverlay.BusyOverlayMode busyOverlayMode = BusyOverlay.BusyOverlayMode.disabled, float busyOverlayDelay = 0f) where TView : IView, new() { return Instance.ShowView<TView>(transitionInfo, showWhenReady, onReadyToShowCallback, busyOverlayMode, busyOverlayDelay); }
	public static bool HideView<TView>() where TView : IView { return Instance.HideView<TView>(); }
	public static bool DestroyView<TView>() where TView : IView { return Instance.DestroyView<TView>(); }

	public static void OnScrimClicked() { Instance.OnScrimClicked(); }
	public static bool ArePopupsVisible() { return Instance.ArePopupsVisible(); }
	public static void HideAllPopups() { Instance.HideAllPopups(); }
	public static void DestroyAllPopups() { Instance.DestroyAllPopups(); }
	
	/// <summary>
	/// Searches from the most recently added view unless isOldestInStack is set, and matches
	/// subclasses of the type. It returns null whenever the controller's game object is inactive.
	/// </summary>
	public static TView GetView<TView>(bool visibleOnly = false, bool isOldestInStack = false) where TView : IView { return Instance.GetView<TView>(visibleOnly, isOldestInStack); }
	public static IView GetView(Type viewType, bool visibleOnly, bool isOldestInStack = false) { return Instance.GetView(viewType, visibleOnly, isOldestInStack); }
	public static List<IView> Views(ViewType filterTypes = ViewType.Any, bool visibleOnly = false) { return Instance.Views(filterTypes, visibleOnly); }
	public static IView FocusView() { return Instance.FocusView(); }
	/// <summary>
	/// Picks the view with the smallest Depth, which is the front-most one, and never returns a
	/// Global view.
	/// </summary>
	public static IView TopMostView(ViewType filterTypes = ViewType.Any, bool visibleOnly = true) { return Instance.TopMostView(filterTypes, visibleOnly); }
	public static IView NewFocusViewCheck(IView changedView) { return Instance.NewFocusViewCheck(changedView); }
	public static event Action<IView> OnNewFocusViewEvent
	
    {
        add
        {
			// Removing before adding means a handler subscribed twice still runs only once per
			// focus change.
			Instance.OnNewFocusView -= value;
			Instance.OnNewFocusView += value;
        }
        remove
        {
            Instance.OnNewFocusView -= value;
        }
    }

	public static bool BringToForeground(IView view, ViewType viewType = ViewType.Unknown) { return Instance.BringToForeground(view, viewType); }
	public static int GetViewCount(ViewType filterTypes = ViewType.Any) { return Instance.GetViewCount(filterTypes); }

	/// <summary>
	/// A negative value means no override, which is what the clear call sets; a value of zero or
	/// more takes effect on the next scrim update.
	/// </summary>
	public static void SetScrimOpacityOverride(float opacityOverride) { Instance.SetScrimOpacityOverride(opacityOverride); }
	public static void ClearScrimOpacityOverride() { Instance.ClearScrimOpacityOverride(); }
	public static float GetScrimOpacityOverride() { return Instance.GetScrimOpacityOverride(); }
}
