using UnityEngine;

/// <summary>
/// Walks the unit to the battle stage; once it has arrived (within the mover's threshold) the
/// UCS_StageTargetedAbility takes over and keeps easing it onto the centre.
/// A Targeted ability is used in place and goes straight to UCS_TargetedAbility.
/// </summary>
public class UCS_MoveToStageTargeted : UCState<UnitActionsController> {
	public UCS_MoveToStageTargeted () { }

	public override void Enter() {
		if (FSM.abilityType == UnitActionsController.AbilityType.Targeted) {
			FSM.Transition(new UCS_TargetedAbility());
			return;
		}
		FSM.UnitAnimator.SetFloat("Speed", FSM.moveSpeed);
		FSM.sfxController.PlayMoveToCenterSound();
	}

	public override void Update() {
		if (UnitMover.GetInstance().MoveToLocation(this.gameObject, FSM.StageGO.transform.position, FSM.moveSpeed, FSM.StartingPosition)) {
			FSM.UnitAtStage();
			FSM.Transition(new UCS_StageTargetedAbility());
		}
	}
}
