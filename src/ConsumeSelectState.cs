/// <summary>
/// Routing state that hides the transition overlay and hands off at once: to the consume screen if
/// the player's level has reached the consume unlock level, otherwise to the main screen.
/// </summary>
public class ConsumeSelectState : State
{
    public ConsumeSelectState()
    {
    }
    
    public override bool SC_Enter(SC_Callback onCompleteCallback = null)
    {
        base.SC_Enter();

        _stateController.HideTransitionBO();

        PlayerDO player = _domain.Player;

		// Equal levels count as unlocked: level 5 with an unlock level of 5 goes to the consume
		// screen.
		if( player.Level >= player.ConsumeFeatureUnlockLevel )
		{
			_stateController.EnterState<ConsumeScreenState>();
		}
        else
        {
            _stateController.EnterState<MainScreenState>();
        }

        return true;
    }

    public override void SC_Exit(bool result, SC_Callback onCompleteCallback)
    {
        _stateController.HideTransitionBO();

        base.SC_Exit(result, onCompleteCallback);
    }
}
