/*
 * Plays a ground-targeted ability while the unit moves toward the battle stage, placing one effect
 * at each target's own position. Its Update walks the same animator steps as the other stage
 * abilities. It raises ProjectileAbility from Movement, latches on reaching the ProjectileAbility
 * state, and launches at the percentage in the ProjectileLaunch float. VFXComplete forwards stats
 * and messages through the controller once the effects finish.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UCS_StageTargetedGroundAbility : UCState<UnitActionsController> {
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
	
	public UCS_StageTargetedGroundAbility () { }
	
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
		// Counts only after launch.
		if (projectilesSpawned) {		
			elapsedTime += Time.deltaTime;
		}
		UnitMover.GetInstance().MoveToLocation(this.gameObject, FSM.StageGO.transform.position, FSM.moveSpeed, FSM.StartingPosition);
		
		AnimatorStateInfo currentState = FSM.UnitAnimator.GetCurrentAnimatorStateInfo(0);
		bool isInMovement = currentState.nameHash == movementHash;
		bool isInProjectile = currentState.nameHash == projectileHash;
		if(!isInMovement && !isInProjectile) return;
		
		if(!isInProjectile && !projectileAnimationStarted) {
			FSM.sfxController.PlayAbilityVocalSounds();
			FSM.UnitAnimator.SetBool("ProjectileAbility", true);
			projectileAnimationStarted = true;
			return;
		}
		
		// Latched so the launch test continues even if the animator state changes before the
		// launch point.
		if(currentState.nameHash == projectileHash) {
			projectStateSet = true;
		}
		if(!projectilesSpawned && projectStateSet) {
			// For ProjectileLaunch 30, launch happens on the first frame where normalizedTime is
			// at least 0.3.
			if(currentState.normalizedTime*100 >= FSM.UnitAnimator.GetFloat(Animator.StringToHash("ProjectileLaunch"))) {
				FSM.StartCoroutine(TurnOffAnimation());
				// Copies each full transform position, y included, in Targets order.
				List<Vector3> positions = new List<Vector3>();
				foreach (var item in FSM.Targets) {
					positions.Add(item.transform.position);
				}
				FSM.vfxController.PlayEffects(positions, VFXComplete);
				FSM.sfxController.PlayAbilityStartSounds();
				projectilesSpawned = true;
			}
		}
	}
	
	/// <summary>
	/// Runs when the effects report completion, so stats and messages follow the visuals.
	/// </summary>
	void VFXComplete()
	{
		FSM.UpdateStats();
		FSM.DisplayBattleMessages();
	}
}
