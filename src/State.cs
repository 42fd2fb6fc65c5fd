using System.Collections;

public delegate void SC_Callback(State state);

/// <summary>
/// A view state entered through StateController.EnterState. SC_Enter and SC_Exit report to their
/// callback when done (the base ones at once).
/// </summary>
public class State : ILoggable
{
    [Inject]
    protected Domain _domain;
    [Inject]
    protected StateController _stateController;

    public Hashtable TransitionInfo { get; set; }

    protected UIController UIC
    {
        get { return UIController.Instance; }
    }

    /// <summary>
    /// Whether the state may be entered before the player has logged in.
    /// </summary>
    public virtual bool IsPreLogin()
    {
        return false;
    }

    public virtual bool SC_Enter(SC_Callback onEnterCompleted = null)
    {
        if (onEnterCompleted != null)
        {
            onEnterCompleted(this);
        }
        return true;
    }

    public virtual void SC_Exit(bool result, SC_Callback onCompleteCallback)
    {
        if (onCompleteCallback != null)
        {
            onCompleteCallback(this);
        }
    }
}

public class ScreenState
{
    public const string CLICKCATCHER_WAIT = BusyOverlay.DEFAULT_TIP_MESSAGE_KEY;
}

/// <summary>
/// A full screen: entering it closes every popup and shows its view.
/// </summary>
public class ScreenState<TView> : ViewState<TView> where TView : IView, new()
{
}

/// <summary>
/// A popup shown over the current screen, which stays as it is.
/// </summary>
public class PopupState<TView> : State where TView : IView, new()
{
    private TView _view;

    public override bool SC_Enter(SC_Callback onEnterCompleted = null)
    {
        base.SC_Enter(null);
        _view = UIC.ShowView<TView>(TransitionInfo, true, (view, result) =>
            {
                if (result && onEnterCompleted != null)
                {
                    onEnterCompleted(this);
                }
            });
        return _view != null;
    }

    public override void SC_Exit(bool result, SC_Callback onCompleteCallback)
    {
        if (_view != null)
        {
            UIC.DestroyView(_view);
            _view = default(TView);
        }
        base.SC_Exit(result, onCompleteCallback);
    }
}
