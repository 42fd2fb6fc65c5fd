/*
 * Walks a unit back to its saved starting pose after an ability, then hands control back. Each
 * frame it moves toward FSM.StartingPosition and realigns the base. Exit reports completion
 * through FSM.UnitActionCompleted, so the move to Idle is what tells the battle the action is
 * over.
 */
using UnityEngine;

public class UCS_MoveToStartingPosition : UCState<UnitActionsController> {
	// Timer
	private float elaspedAbilityTime;
	
	public UCS_MoveToStartingPosition () { }
	
	public override void Enter() {
		elaspedAbilityTime = 0;
		FSM.UnitAnimator.SetFloat("Speed", 0);
		FSM.sfxController.PlayMoveBackSound();
	}
	
	public override void Exit() {
		FSM.UnitActionCompleted();
	}
	
	public override void Update() {	
		// Update the Timer
		elaspedAbilityTime += Time.deltaTime;
		if(UnitMover.GetInstance().MoveToLocation(this.gameObject, FSM.StartingPosition, FSM.moveSpeed, FSM.StartingPosition)) {
			FSM.UnitAnimator.SetFloat("Speed", 0);
			this.gameObject.transform.rotation = FSM.StartingOrientation;
			this.gameObject.transform.position = FSM.StartingPosition;
			
			// Arriving alone does not end the state. With MinimunDelayAfterAbility 1.5 and arrival
			// at 0.8s, the unit is re-snapped every frame until 1.5s, and only then goes Idle.
			if(elaspedAbilityTime >= FSM.MinimunDelayAfterAbility)
				FSM.Transition(new UCS_Idle());
		}
		
		FSM.unitCharacterBase.OrientBaseToZAxis();
	}
}
