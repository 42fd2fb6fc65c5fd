/*
 * Plays a projectile ability that is launched from the battle stage at every target. On Enter it
 * notifies the battle through FSM.UnitAtStage. Each Update then moves the unit toward the stage
 * and starts the ProjectileAbility animation from the Movement state. Once the ProjectileAbility
 * state passes the percentage in the animator's ProjectileLaunch float, it fires effects at the
 * targets. VFXComplete then plays the impact sound and has the controller apply stats and show
 * messages.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UCS_StageProjectileAbility : UCState<UnitActionsController> {
	private bool projectilesSpawned = false;
	private float elapsedAbilityTimer;
	
	private bool isInMovement = false, isInProjectile = false;
	private int projectileHash, movementHash;
	
	private List<GameObject> projectiles = new List<GameObject>();
	// these two values will be used to track projectile animation;
	private bool projectileAnimationStarted = false, projectStateSet = false;
	// the animator will have a value named ProjectileLaunch that stores a float;
	// this float represents the normalized time when projectiles are launched.;
	// Ex. ProjectileLaunch = 70.f means the enemies launched the projectile at 70%;
	private float projectileLaunchAnimationTime;
	
	public UCS_StageProjectileAbility () {}
	
	public override void Enter() {
		movementHash = Animator.StringToHash("Base Layer.Movement");
		projectileHash = Animator.StringToHash("Base Layer.ProjectileAbility");
		projectileLaunchAnimationTime = FSM.UnitAnimator.GetFloat(Animator.StringToHash("ProjectileLaunch"));
		elapsedAbilityTimer = 0.0f;
		// Invokes the optional hook given to PlayAbility on entry to this state. It does nothing
		// when no hook was passed.
		FSM.UnitAtStage();
	}
	
	IEnumerator TurnOffAnimation() {
		yield return 0;
		FSM.UnitAnimator.SetBool("ProjectileAbility", false);
	}
	
	public override void Exit() {
		projectiles.Clear();
	}
	
	public override void Update() {
		UnitMover.GetInstance().MoveToLocation(this.gameObject, FSM.StageGO.transform.position, FSM.moveSpeed, FSM.StartingPosition);
		elapsedAbilityTimer += Time.deltaTime;
		
		AnimatorStateInfo currentState = FSM.UnitAnimator.GetCurrentAnimatorStateInfo(0);
		isInMovement = currentState.nameHash == movementHash;
		isInProjectile = currentState.nameHash == projectileHash;
		
		// Frames in any state other than Movement or ProjectileAbility do nothing beyond the move
		// and timer above.
		if(!isInMovement && !isInProjectile) return;
		
		// The vocal sound and bool are set only once, then the frame ends so the animator can pick
		// up the bool.
		if(!isInProjectile && !projectileAnimationStarted) {
			FSM.sfxController.PlayAbilityVocalSounds();
			FSM.UnitAnimator.SetBool("ProjectileAbility", true);
			projectileAnimationStarted = true;
			return;
		}
		
		if(currentState.nameHash == projectileHash)
			projectStateSet = true;
		
		if(!projectilesSpawned && projectStateSet) {
			// Example: with ProjectileLaunch 40, launch happens on the first frame where
			// normalizedTime reaches 0.4.
			if(currentState.normalizedTime*100 >= projectileLaunchAnimationTime) {
				FSM.StartCoroutine(TurnOffAnimation());
				FSM.vfxController.PlayEffects(UnitVFXController.GetTargetsFixedHeight(FSM.Targets), VFXComplete);
				FSM.sfxController.PlayAbilityStartSounds();
				// Setting this in the same frame makes the effects and start sounds play once per
				// use of this state.
				projectilesSpawned = true;
			}
		}
	}
	
	void VFXComplete()
	{
		FSM.sfxController.PlayImpactSound();
		FSM.UpdateStats();
		FSM.DisplayBattleMessages();
	}
}
