using UnityEngine;

/// <summary>
/// The unit stands at its place, waiting for its next action.
/// </summary>
public class UCS_Idle : UCState<UnitActionsController> {
	public UCS_Idle () { }

	public override void Enter() {
		FSM.UnitAnimator.SetFloat("Speed", 0);
	}
}
