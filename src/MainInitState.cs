/// <summary>
/// The state the login screen enters once the player is signed in: the main init game state,
/// MainInitGS, loads what the main screen needs (it reads the tutorial step to restore from the
/// same transition info).
/// </summary>
public class MainInitState : State
{
    public override bool SC_Enter(SC_Callback onEnterCompleted = null)
    {
        base.SC_Enter(onEnterCompleted);
        _stateController.Go<MainInitGS>(TransitionInfo);
        return true;
    }
}
