/*
 * Plays a projectile-style area ability from the battle stage, aimed at the average ground
 * position of all targets. Each Update keeps moving the unit toward the stage and watches animator
 * layer 0. From the Movement state it raises the ProjectileAbility bool once, then waits until the
 * ProjectileAbility state is reached. At the launch point given by the animator's ProjectileLaunch
 * float it fires a single effect. When that effect reports back, VFXComplete plays the impact
 * sound and pushes stat updates and battle messages through the controller.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UCS_StageProjectileAOEAbility : UCState<UnitActionsController> {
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
	
	public UCS_StageProjectileAOEAbility () {}
	
	public override void Enter() {
		movementHash = Animator.StringToHash("Base Layer.Movement");
		projectileHash = Animator.StringToHash("Base Layer.ProjectileAbility");
		// Read once on Enter, so later changes to the ProjectileLaunch parameter do not affect
		// this use of the ability.
		projectileLaunchAnimationTime = FSM.UnitAnimator.GetFloat(Animator.StringToHash("ProjectileLaunch"));
		elapsedAbilityTimer = 0.0f;
	}
	
	/// <summary>
	/// Waits one frame before clearing the bool, and runs on the controller through
	/// FSM.StartCoroutine.
	/// </summary>
	IEnumerator TurnOffAnimation() {
		yield return 0;
		FSM.UnitAnimator.SetBool("ProjectileAbility", false);
	}
	
	public override void Exit() {
		projectiles.Clear();
		
		// bring time back to normal
		Time.timeScale = 1;
	}
	
	public override void Update() {
		UnitMover.GetInstance().MoveToLocation(this.gameObject, FSM.StageGO.transform.position, FSM.moveSpeed, FSM.StartingPosition);
		elapsedAbilityTimer += Time.deltaTime;
		
		AnimatorStateInfo currentState = FSM.UnitAnimator.GetCurrentAnimatorStateInfo(0);
		isInMovement = currentState.nameHash == movementHash;
		isInProjectile = currentState.nameHash == projectileHash;
		// Any other animator state skips the rest of the frame without advancing the ability.
		if(!isInMovement && !isInProjectile) return;
		
		// Happens once, from Movement: the vocal sound plays and the bool is set, then the frame
		// ends so the animator can switch state.
		if(!isInProjectile && !projectileAnimationStarted) {
			FSM.sfxController.PlayAbilityVocalSounds();
			FSM.UnitAnimator.SetBool("ProjectileAbility", true);
			projectileAnimationStarted = true;
			return;
		}
		
		// This latches, so the launch check below keeps running even after the animator leaves the
		// ability state.
		if(currentState.nameHash == projectileHash)
			projectStateSet = true;
		
		if(!projectilesSpawned && projectStateSet) {
			// normalizedTime is a 0 to 1 fraction, scaled here to match the percentage. With
			// ProjectileLaunch 70, a normalizedTime of 0.72 gives 72 and launches.
			if(currentState.normalizedTime*100 >= projectileLaunchAnimationTime) {
				FSM.StartCoroutine(TurnOffAnimation());
				
				// Averages target x and z, leaving y at 0. Targets at x 2 and 4, z 4 and 8 give
				// (3, 0, 6).
				float avgX = 0, avgZ = 0;
				foreach (var item in FSM.Targets) {
					avgX += item.transform.position.x;
					avgZ += item.transform.position.z;
				}
				avgX /= FSM.Targets.Count;
				avgZ /= FSM.Targets.Count;
				
				Vector3 target = new Vector3();
				target.x =  avgX;
				target.z = avgZ;
				FSM.vfxController.PlayEffects(new List<Vector3>{target}, VFXComplete);
				FSM.sfxController.PlayAbilityStartSounds();
				projectilesSpawned = true;
			}
		}
	}
	
	/// <summary>
	/// Passed to PlayEffects as the completion callback, so stat changes and messages follow the
	/// visual impact.
	/// </summary>
	void VFXComplete()
	{
		FSM.sfxController.PlayImpactSound();
		FSM.UpdateStats();
		FSM.DisplayBattleMessages();
	}
}
