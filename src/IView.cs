using System;

/// <summary>
/// Called by the UI controller when a step of a view's life (initialize, load, show, hide,
/// destroy) has finished; result is false when the step failed.
/// </summary>
public delegate void UIC_Callback(IView view, bool result);

/// <summary>
/// The kind of a view. Depths are kept per kind, and the combined values are used as filters.
/// </summary>
[Flags]
public enum ViewType
{
    Unknown = 0,
    Screen = 1,
    Popup = 2,
    Message = 4,
    Global = 8,
    Custom = 16,
    Custom1 = 32,
    PopupOrScreen = Popup | Screen,
    PopupOrMsg = Popup | Message,
    PopupMsgOrScreen = Popup | Message | Screen,
    Any = Screen | Popup | Message | Global | Custom | Custom1
}

/// <summary>
/// A popup view, which callers can ask whether it has finished initializing.
/// </summary>
public interface IPopupView : IView
{
    bool Initialized { get; }
}

/// <summary>
/// A view as the UI controller sees it; <see cref="View"/> implements it.
/// </summary>
public interface IView : ITransitionInfo
{
    string Name { get; }
    ViewType ViewType { get; }
    int InitialDepth { get; }
    int Depth { get; set; }
    int UIC_Depth { set; }
    bool Modal { get; }
    bool CanReceiveInput { get; }
    bool UpdatesWhenHidden { get; }
    bool UseScrim { get; }
    bool Visible { get; }
    bool Active { get; }
    bool Enabled { get; set; }
    bool UIC_Enabled { set; }
    bool InputBlocked { get; }
    bool InputEnabled { get; set; }
    bool ReadyToShow { get; }
    BusyOverlay UIC_TransitionBO { get; set; }

    bool UIC_Initialize(UIC_Callback callback = null);
    bool UIC_LoadState(UIC_Callback callback = null);
    bool UIC_LoadMainPrefab(UIC_Callback callback = null);
    bool UIC_LoadUIResources(UIC_Callback callback = null);
    bool UIC_Show(UIC_Callback callback = null);
    bool UIC_Hide(UIC_Callback callback = null);
    bool UIC_Destroy(UIC_Callback callback = null);

    void UIC_OnReadyToShow();
    void UIC_On3DCameraTransitionComplete();
    void UIC_OnOccluded(IView occludedBy);
    void UIC_OnRevealed();
    void UIC_OnScrimClicked();
    void UIC_Update();
    void UIC_OnApplicationPause(bool isPaused);
    void UIC_OnApplicationFocus(bool isFocused);
    void UIC_OnScreenSizeChanged();
    void UIC_OnToggleMusic();
    void UIC_OnToggleSFX();
    int UIC_PresentationChg();
    void UIC_SetActive(bool active);
    void UIC_SetShowWhenReady(bool showWhenReady);
    bool UIC_ShowWhenReady();
    void UIC_SetOnShownOrReadyToShowCallback(UIC_Callback callback);
    UIC_Callback UIC_OnShownOrReadyToShowCallback();

    void FadeIn(Action<IView> addlOnFinished = null, float? duration = null);
    void FadeOut(Action<IView> addlOnFinished = null, float? duration = null);
    void FinishPendingFade();
    void Show(UIC_Callback onShownCallback = null);
    void Hide();
    void Destroy();
    bool OnBackPressed();
    bool GU_TopUIHomeButtonEnabled();
    bool GU_TopUIEnabled();
    bool GU_TopUIVisible();
}
