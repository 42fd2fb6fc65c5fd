using UnityEngine;

/// <summary>
/// Walks the unit to the battle stage; once it has arrived (within the mover's threshold) the
/// UCS_StageTargetedAOEAbility takes over and keeps easing it onto the centre.
/// A TargetedAOE ability is used in place and goes straight to UCS_TargetedAOEAbility.
/// </summary>
public class UCS_MoveToStageTargetedAOE : UCState<UnitActionsController> {
	public UCS_MoveToStageTargetedAOE () { }

	public override void Enter() {
		if (FSM.abilityType == UnitActionsController.AbilityType.TargetedAOE) {
			FSM.Transition(new UCS_TargetedAOEAbility());
			return;
		}
		FSM.UnitAnimator.SetFloat("Speed", FSM.moveSpeed);
		FSM.sfxController.PlayMoveToCenterSound();
	}

	public override void Update() {
		if (UnitMover.GetInstance().MoveToLocation(this.gameObject, FSM.StageGO.transform.position, FSM.moveSpeed, FSM.StartingPosition)) {
			FSM.UnitAtStage();
			FSM.Transition(new UCS_StageTargetedAOEAbility());
		}
	}
}
