using UnityEngine;

/// <summary>
/// The unit's combat state machine: holds the current state, updates it every frame and moves
/// between states (the current one exits before the new one enters).
/// </summary>
public class UnitControllerFSM : MonoBehaviour, ILoggable
{
    /// <summary>
    /// The state being updated; null stops the per-frame updates until the next Transition.
    /// </summary>
    public UCState<UnitActionsController> CurrentState { get; set; }

    public void Transition(UCState<UnitActionsController> newState)
    {
        if (CurrentState != null)
        {
            CurrentState.Exit();
        }
        CurrentState = newState;
        if (CurrentState != null)
        {
            CurrentState.FSM = this as UnitActionsController;
            CurrentState.Enter();
        }
    }

    public virtual void Update()
    {
        if (CurrentState != null)
        {
            CurrentState.Update();
        }
    }
}
