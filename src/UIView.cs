using System;
using iGUI;
using UnityEngine;

/// <summary>
/// A view drawn by an iGUI prefab: the prefab named with SetPrefab is loaded through the
/// ResourceCache ("ui." + name) or, with SetUseBuiltInResources, straight from Resources. Its root
/// must carry an iGUIRoot and the view's Elements. Each load step reports to its callback on the
/// next frame, after the step has returned; show, hide and destroy report as soon as they are done,
/// as the screens' own steps do, so that what a screen does right after it shows (or hides) is not
/// undone by a late report. A view hides at once (View's default fade-out): a screen or popup that
/// the controller destroys is gone, and what was under it revealed, before the next one shows.
/// </summary>
public class UIView : View
{
    protected readonly CommonLogger _logger = new CommonLogger();
    protected Elements _elements;
    protected GameObject _mainPrefab;
    private ResourceHandle _mainPrefabHandle;
    private int _depth;
    private bool _depthSet;
    private bool _inputEnabled;

    protected iGUIRoot Root { get; private set; }

    public Elements BaseElements
    {
        get { return _elements; }
    }

    protected void Complete(UIC_Callback callback, bool result = true)
    {
        if (callback == null)
        {
            return;
        }
        CoroutineCreator coroutineCreator = _coroutineCreator ?? CoroutineCreator.Instance;
        coroutineCreator.DelayActionOneFrame(() => callback(this, result));
    }

    private void Report(UIC_Callback callback)
    {
        if (callback != null)
        {
            callback(this, true);
        }
    }

    #region Load Methods
    public override bool UIC_Initialize(UIC_Callback callback = null)
    {
        Initialized = true;
        Complete(callback);
        return true;
    }

    public override bool UIC_LoadState(UIC_Callback callback = null)
    {
        StateLoaded = true;
        Complete(callback);
        return true;
    }

    public override bool UIC_LoadMainPrefab(UIC_Callback callback = null)
    {
        if (string.IsNullOrEmpty(_prefabName))
        {
            this.LogError(Name + " has no prefab set");
            return false;
        }
        if (_useBuiltInResources)
        {
            UnityEngine.Object prefab = Resources.Load(_prefabName);
            OnMainPrefabLoaded(prefab != null ? (GameObject)UnityEngine.Object.Instantiate(prefab) : null, callback);
        }
        else
        {
            ResourceCache resourceCache = _resourceCache ?? ResourceCache.Instance;
            resourceCache.GetResource(UI_PREFAB_PREFIX + _prefabName,
                (handle, payload) =>
                {
                    _mainPrefabHandle = handle;
                    OnMainPrefabLoaded((GameObject)handle.Get(), callback);
                }, null,
                (error, payload) =>
                {
                    this.LogError("Unable to load the prefab of " + Name + ": " + error);
                    Complete(callback, false);
                });
        }
        return true;
    }

    private void OnMainPrefabLoaded(GameObject mainPrefab, UIC_Callback callback)
    {
        if (mainPrefab == null)
        {
            this.LogError("Prefab " + _prefabName + " of " + Name + " does not exist");
            Complete(callback, false);
            return;
        }
        _mainPrefab = mainPrefab;
        Root = mainPrefab.GetComponent<iGUIRoot>();
        _elements = mainPrefab.GetComponent<Elements>();
        if (Root == null || _elements == null)
        {
            this.LogError("Prefab " + _prefabName + " of " + Name + " needs an iGUIRoot and an Elements on its root");
            Complete(callback, false);
            return;
        }
        mainPrefab.SetActive(true);
        Root.opacity = 0f;
        Root.setEnabled(false);
        Root.depth = Depth;
        Root.passive = !_inputEnabled;
        // The view's elements set themselves up (their own smart objects) before the view goes on.
        _elements.Initialize(() => Complete(callback));
    }

    public override bool UIC_LoadUIResources(UIC_Callback callback = null)
    {
        UIResourcesLoaded = true;
        Complete(callback);
        return true;
    }

    public override bool UIC_Show(UIC_Callback callback = null)
    {
        if (Root == null)
        {
            return false;
        }
        Root.setEnabled(true);
        TickPresentationChg();
        Report(callback);
        return true;
    }

    public override bool UIC_Hide(UIC_Callback callback = null)
    {
        if (Root == null || !Root.enabled)
        {
            Report(callback);
            return true;
        }
        FadeOut(view => Report(callback));
        return true;
    }

    public override bool UIC_Destroy(UIC_Callback callback = null)
    {
        // The view stops being active as its elements go, so its coroutines that run while it is
        // active stop here; the overlay that blocked its input while an action ran goes with it.
        UIC_SetActive(false);
        HideAsyncBlockInputBO();
        FinishPendingFade();
        if (_elements != null)
        {
            _elements.Shutdown();
        }
        if (_mainPrefabHandle != null)
        {
            _mainPrefabHandle.Release();
            _mainPrefabHandle = null;
        }
        else if (_mainPrefab != null)
        {
            UnityEngine.Object.Destroy(_mainPrefab);
        }
        _mainPrefab = null;
        _elements = null;
        Root = null;
        ReadyToShow = false;
        Report(callback);
        return true;
    }
    #endregion

    #region View Properties
    public override bool Visible
    {
        get { return Root != null && Root.enabled && Root.gameObject.activeInHierarchy; }
    }

    public override bool Enabled
    {
        get { return Root != null && Root.enabled; }
        set { base.Enabled = value; }
    }

    public override bool UIC_Enabled
    {
        set
        {
            if (Root != null)
            {
                Root.setEnabled(value);
            }
            base.UIC_Enabled = value;
        }
    }

    public override float Opacity
    {
        get { return Root != null ? Root.opacity : 0f; }
        set
        {
            if (Root != null)
            {
                Root.opacity = value;
            }
            base.Opacity = value;
        }
    }

    public override int Depth
    {
        get
        {
            if (!_depthSet)
            {
                _depth = InitialDepth;
                _depthSet = true;
            }
            return _depth;
        }
        set { base.Depth = value; }
    }

    public override int UIC_Depth
    {
        set
        {
            _depth = value;
            _depthSet = true;
            if (Root != null)
            {
                Root.depth = value;
            }
            base.UIC_Depth = value;
        }
    }

    public override bool InputEnabled
    {
        get { return _inputEnabled; }
        set
        {
            _inputEnabled = value;
            if (Root != null)
            {
                Root.passive = !value;
            }
            base.InputEnabled = value;
        }
    }

    public override float DefaultFadeInDuration()
    {
        return DEFAULT_POPUP_FADE_DURATION;
    }

    public virtual bool IsTooltipShouldBeShown()
    {
        return true;
    }

    /// <summary>
    /// Wraps an element's click handler so input stays blocked while it runs, as BlockAction
    /// does for plain actions.
    /// </summary>
    protected iGUIEventCallback BlockInput(iGUIEventCallback handler,
        BusyOverlay.BusyOverlayMode busyOverlayMode = BusyOverlay.BusyOverlayMode.disabled, float busyOverlayDelay = 0f, string tipsMessageKey = "CLICKCATCHER_WAIT")
    {
        return caller => BlockAction(() => handler(caller), busyOverlayMode, busyOverlayDelay, tipsMessageKey)();
    }

    /// <summary>
    /// As BlockInput, but the handler also runs while the tutorial holds input.
    /// </summary>
    protected iGUIEventCallback BlockInput_FTUEInputAllowed(iGUIEventCallback handler,
        BusyOverlay.BusyOverlayMode busyOverlayMode = BusyOverlay.BusyOverlayMode.disabled, float busyOverlayDelay = 0f, string tipsMessageKey = "CLICKCATCHER_WAIT")
    {
        return caller => AsyncBlockAction_FTUEInputAllowed(() => { handler(caller); UnblockInput(); }, busyOverlayMode, busyOverlayDelay, tipsMessageKey)();
    }

    /// <summary>
    /// Blocks the view's input while its load runs, until the load's UnblockInput. A load that
    /// finished at once (the view is ready to show: its pools and data were at hand) has unblocked
    /// already and is not blocked again.
    /// </summary>
    protected void BlockInput()
    {
        if (ReadyToShow)
        {
            return;
        }
        InputBlocked = true;
        InputEnabled = false;
    }

    protected void LogWarning(object message)
    {
        LogExtensions.LogWarning(this, message);
    }

    /// <summary>
    /// Destroys an object the view made (the view itself is not an engine object).
    /// </summary>
    protected static void Destroy(UnityEngine.Object obj)
    {
        UnityEngine.Object.Destroy(obj);
    }

    /// <summary>
    /// Wraps a click handler (or nothing) so input stays blocked until the handler's work calls
    /// UnblockInput, as AsyncBlockAction does for plain actions.
    /// </summary>
    protected iGUIEventCallback AsyncBlockInput(iGUIEventCallback handler,
        BusyOverlay.BusyOverlayMode busyOverlayMode = BusyOverlay.BusyOverlayMode.disabled, float busyOverlayDelay = 0f, string tipsMessageKey = "CLICKCATCHER_WAIT")
    {
        return caller => AsyncBlockAction(() => { if (handler != null) handler(caller); }, busyOverlayMode, busyOverlayDelay, tipsMessageKey)();
    }
    #endregion
}

/// <summary>
/// A full screen. Only one screen shows at a time: a new one fades the previous one out.
/// </summary>
public class ScreenView : UIView
{
    public override ViewType ViewType { get { return ViewType.Screen; } }
    public override int InitialDepth { get { return 300; } }
}

/// <summary>
/// A popup over the current screen, with a scrim behind it that takes the clicks around it.
/// </summary>
public class PopupView : UIView, IPopupView
{
    public override ViewType ViewType { get { return ViewType.Popup; } }
    public override int InitialDepth { get { return 200; } }
    public override bool UseScrim { get { return true; } }
}

/// <summary>
/// One message box of the MessageManager, above screens and popups (prefab
/// Prefabs/MessageManagerV). Every dialog of the prefab starts hidden; Setup shows and fills the
/// one this message uses.
/// </summary>
public class MessageView : UIView
{
    public enum ConsumeMultipleType
    {
        NONE,
        IDENTICAL,
        RARITY,
        FACTION
    }

    public Action<MessageManagerElements, MessageView> Setup;
    public Action<MessageView> OnClosed;
    public Action BackAction;

    private MessageManagerElements Elements
    {
        get { return (MessageManagerElements)BaseElements; }
    }

    public override ViewType ViewType { get { return ViewType.Message; } }
    public override int InitialDepth { get { return 150; } }
    public override bool Modal { get { return true; } }
    public override bool UseScrim { get { return true; } }

    public override bool UIC_Initialize(UIC_Callback callback = null)
    {
        SetPrefab("Prefabs/MessageManagerV");
        SetUseBuiltInResources(true);
        return base.UIC_Initialize(callback);
    }

    public override void UIC_OnReadyToShow()
    {
        base.UIC_OnReadyToShow();
        MessageManagerElements e = Elements;
        foreach (iGUIElement dialog in new iGUIElement[] { e.MainMessageContainer, e.LongMessageContainer, e.ConfirmContainer, e.ConfirmCheckboxContainer,
            e.FSConfirmationDialog, e.FBLikePopup, e.FanfareMessageContainer, e.PurchaseMessageContainer, e.AscensionMessageContainer, e.SellMessageContainer,
            e.UnfortifyMessageContainer, e.UnfortifyAllMessageContainer, e.ConsumeMultipleTypeContainer, e.ConsumeMultipleConfirmContainer, e.ConfirmGemSpendContainer })
        {
            dialog.setEnabled(false);
        }
        if (Setup != null)
        {
            Setup(e, this);
        }
    }

    /// <summary>
    /// Takes the message down.
    /// </summary>
    public void Close()
    {
        Action<MessageView> onClosed = OnClosed;
        OnClosed = null;
        if (onClosed != null)
        {
            onClosed(this);
        }
        Destroy();
    }

    public override bool OnBackPressed()
    {
        Action back = BackAction;
        Close();
        if (back != null)
        {
            back();
        }
        return true;
    }
}

/// <summary>
/// A view that stays over everything else (the busy overlay).
/// </summary>
public class GlobalView : UIView
{
    public override ViewType ViewType { get { return ViewType.Global; } }
    public override int InitialDepth { get { return 100; } }
}

/// <summary>
/// The dimmed backdrop the UI controller puts right behind the frontmost view that uses a scrim;
/// a click on it goes to that view (UIC_OnScrimClicked).
/// </summary>
public class ScrimView : GlobalView
{
    private float _prefabOpacity = -1f;

    private ScrimElements Elements
    {
        get { return (ScrimElements)BaseElements; }
    }

    public override bool UIC_Initialize(UIC_Callback callback = null)
    {
        SetPrefab("Prefabs/ScrimV");
        SetUseBuiltInResources(true);
        return base.UIC_Initialize(callback);
    }

    // The controller hides the scrim at every focus check that needs none; a scrim already hidden
    // has nothing to report (its report would check the focus, and hide it, again).
    public override bool UIC_Hide(UIC_Callback callback = null)
    {
        if (Root == null || !Root.enabled)
        {
            return true;
        }
        return base.UIC_Hide(callback);
    }

    public override void UIC_OnReadyToShow()
    {
        base.UIC_OnReadyToShow();
        Elements.BackgroundImage.clickCallback = element => UIC.OnScrimClicked();
        _prefabOpacity = Elements.BackgroundImage.opacity;
    }

    public void setOpacity(float opacity)
    {
        if (Elements != null)
        {
            Elements.BackgroundImage.opacity = opacity;
        }
    }

    public void resetOpacity()
    {
        if (Elements != null && _prefabOpacity >= 0f)
        {
            Elements.BackgroundImage.opacity = _prefabOpacity;
        }
    }
}
