using System.Collections;

/// <summary>
/// Shows popup game states over the current state (the StateController's stack of modal states)
/// and takes them down again, newest first.
/// </summary>
public class PopupManager : ILoggable
{
    public static PopupManager Instance
    {
        get { return Injector.Instance.Get<PopupManager>(); }
    }

    /// <summary>
    /// Whether a popup is showing.
    /// </summary>
    public bool IsActive
    {
        get { return StateController.Instance.PushedStateCount > 0; }
    }

    /// <summary>
    /// Whether the showing popup is modal (the states under it get no input).
    /// </summary>
    public bool IsModal
    {
        get { return IsActive && GetActivePopup().IsModal; }
    }

    /// <summary>
    /// The newest popup, or null.
    /// </summary>
    public GameState GetActivePopup()
    {
        return IsActive ? StateController.Instance.TopState : null;
    }

    public GameState Show<TGameState>(Hashtable transitionInfo = null) where TGameState : GameState, new()
    {
        return StateController.Instance.Push(typeof(TGameState), transitionInfo);
    }

    /// <summary>
    /// Takes the newest popup down. With reveal the state under it is told it shows again; callers
    /// that go on to another state pass false.
    /// </summary>
    public void Hide(bool reveal = true)
    {
        StateController.Instance.Pop(reveal);
    }
}
