/*
 * Plays a targeted ability with the unit heading for the battle stage, aiming effects at the
 * positions from UnitVFXController.GetTargetsFixedHeight. Update follows the animator: it requests
 * the ProjectileAbility state once from Movement and latches once that state is current. At the
 * ProjectileLaunch percentage it starts the effects and start sounds. VFXComplete runs when the
 * effects end and forwards stats and battle messages through the controller. Exit resets the
 * global time scale.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UCS_StageTargetedAbility : UCState<UnitActionsController> {
	private bool projectilesSpawned = false;
	private float elapsedTime;
	
	// these two values will be used to track projectile animation;
	private bool projectileAnimationStarted = false, projectStateSet = false;
	private int movementHash;
	private int projectileHash;
	private const float DELAY_AFTER_VFX = 0.25f;

	// the animator will have a value named ProjectileLaunch that stores a float;
	// this float represents the normalized time when projectiles are launched.;
	// Ex. ProjectileLaunch = 70.f means the enemies launched the projectile at 70%;
	
	public UCS_StageTargetedAbility () { }
	
	public override void Enter() {
		movementHash = Animator.StringToHash("Base Layer.Movement");
		projectileHash = Animator.StringToHash("Base Layer.ProjectileAbility");
	}
	
	IEnumerator TurnOffAnimation() {
		yield return 0;
		FSM.UnitAnimator.SetBool("ProjectileAbility", false);
	}
	
	public override void Exit() {
		Time.timeScale = 1;
	}
	
	public override void Update() {	
		if (projectilesSpawned) {		
			elapsedTime += Time.deltaTime;
		}
		UnitMover.GetInstance().MoveToLocation(this.gameObject, FSM.StageGO.transform.position, FSM.moveSpeed, FSM.StartingPosition);
		
		AnimatorStateInfo currentState = FSM.UnitAnimator.GetCurrentAnimatorStateInfo(0);
		bool isInMovement = currentState.nameHash == movementHash;
		bool isInProjectile = currentState.nameHash == projectileHash;
		// Frames spent in any other animator state do nothing beyond the movement and timer.
		if(!isInMovement && !isInProjectile) return;
		
		// Setting the bool only once keeps the vocal sound from repeating while the animator is
		// still in Movement.
		if(!isInProjectile && !projectileAnimationStarted) {
			FSM.sfxController.PlayAbilityVocalSounds();
			FSM.UnitAnimator.SetBool("ProjectileAbility", true);
			projectileAnimationStarted = true;
			return;
		}
		
		// Latched so the launch test keeps running after the animator first reaches the ability
		// state.
		if(currentState.nameHash == projectileHash) {
			projectStateSet = true;
		}
		if(!projectilesSpawned && projectStateSet) {
			// Compared as a percentage. ProjectileLaunch 25 fires on the first frame where
			// normalizedTime is at least 0.25.
			if(currentState.normalizedTime*100 >= FSM.UnitAnimator.GetFloat(Animator.StringToHash("ProjectileLaunch"))) {
				// The coroutine clears the ProjectileAbility bool one frame after launch.
				FSM.StartCoroutine(TurnOffAnimation());
				FSM.vfxController.PlayEffects(UnitVFXController.GetTargetsFixedHeight(FSM.Targets), VFXComplete);
				FSM.sfxController.PlayAbilityStartSounds();
				projectilesSpawned = true;
			}
		}
	}
	
	void VFXComplete()
	{
		FSM.UpdateStats();
		FSM.DisplayBattleMessages();
	}
}
