using UnityEngine;

/// <summary>
/// Walks the unit to the battle stage; once it has arrived (within the mover's threshold) the
/// UCS_StageProjectileAbility takes over and keeps easing it onto the centre.
/// </summary>
public class UCS_MoveToStageProjectile : UCState<UnitActionsController> {
	public UCS_MoveToStageProjectile () { }

	public override void Enter() {
		FSM.UnitAnimator.SetFloat("Speed", FSM.moveSpeed);
		FSM.sfxController.PlayMoveToCenterSound();
	}

	public override void Update() {
		if (UnitMover.GetInstance().MoveToLocation(this.gameObject, FSM.StageGO.transform.position, FSM.moveSpeed, FSM.StartingPosition)) {
			FSM.Transition(new UCS_StageProjectileAbility());
		}
	}
}
