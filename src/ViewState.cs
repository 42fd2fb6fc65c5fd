/// <summary>
/// State to handle loading, showing, destroying and removing views. See also <seealso cref="UIView"/>.
/// </summary>
public class ViewState<TView> : State where TView : IView, new()
{
    #region Instance Variables
    private TView _view;
    SC_Callback _onEnterCompleted;
    #endregion

    #region Public Methods
    // show view when entering state. Optional callback called when the view is shown;
    public override bool SC_Enter(SC_Callback onEnterCompleted = null)
    {
        // The caller's callback is kept back from the base state and fires only after the view is
        // shown and any camera transition ends.
        _onEnterCompleted = onEnterCompleted;
        base.SC_Enter(null);

        var uiController = UIC;
        // Any open popups are destroyed before this state's view is shown.
        uiController.DestroyAllPopups();
        // If the show result is false, OnViewShown is skipped, so the enter callback never fires.
        _view = uiController.ShowView<TView>(TransitionInfo, true, (view, result) =>
            {
                if (result)
                {
                    OnViewShown(view);
                }
            });

        // The return value only reports whether ShowView returned a non-null view.
        var retVal = _view != null;
        return retVal;
    }

    private void OnViewShown(IView view)
    {
        var stateClassName = GetType().ToString();
        var cameraTransitionManager = CameraTransitionManager.Instance;

        // Transition data is looked up by this state's type name; without it, entering completes
        // at once.
        if (cameraTransitionManager.ContainsTransitionData(stateClassName))
        {
            cameraTransitionManager.BeginTransition(stateClassName, UnityEngine.Camera.main, OnCameraTransitionShow, OnCameraTransitionComplete);
        }
        else
        {
            OnEnterCompleted();
        }
    }

    public void OnCameraTransitionShow()
    {
    }

    public void OnCameraTransitionComplete()
    {
        OnEnterCompleted();
    }

    private void OnEnterCompleted()
    {
        if (_onEnterCompleted != null)
        {
            _onEnterCompleted(this);
            // Cleared after the call so a later completion cannot invoke it again.
            _onEnterCompleted = null;
        }
    }

    // remove this state's view when exiting.
    override public void SC_Exit(bool result, SC_Callback onCompleteCallback)
    {
        if (_view != null)
        {
            // Resetting to default lets a repeated exit skip destruction.
            UIC.DestroyView(_view);
            _view = default(TView);
        }
        base.SC_Exit(result, onCompleteCallback);
    }
    #endregion
}
