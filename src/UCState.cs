using UnityEngine;

/// <summary>
/// One state of a unit's combat state machine (the FSM, a behaviour on the unit): entered, updated
/// every frame while current, and exited when the FSM moves to another state.
/// </summary>
public abstract class UCState<TFSM> where TFSM : MonoBehaviour
{
    /// <summary>
    /// The state machine running this state; set by the FSM when it enters the state.
    /// </summary>
    public TFSM FSM { get; set; }

    public GameObject gameObject
    {
        get { return FSM.gameObject; }
    }

    public Transform transform
    {
        get { return FSM.transform; }
    }

    public virtual void Enter()
    {
    }

    public virtual void Update()
    {
    }

    public virtual void Exit()
    {
    }
}
