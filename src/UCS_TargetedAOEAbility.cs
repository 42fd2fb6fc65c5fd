/*
 * Plays an area ability in place, without moving the unit, with one effect at the mean x/z of the
 * targets. Update watches animator layer 0 for the Movement and Projectile states and sets the
 * ProjectileAbility bool once from Movement. At the ProjectileLaunch percentage it updates stats,
 * starts the effect and clears the bool a frame later. VFXComplete calls UpdateStats and
 * DisplayBattleMessages when the effect ends.
 */
using UnityEngine;
using System.Collections;

public class UCS_TargetedAOEAbility : UCState<UnitActionsController> {
	private bool projectilesSpawned = false;
	
	// these two values will be used to track projectile animation;
	private bool projectileAnimationStarted = false, projectStateSet = false;
	// the animator will have a value named ProjectileLaunch that stores a float;
	// this float represents the normalized time when projectiles are launched.;
	// Ex. ProjectileLaunch = 70.f means the enemies launched the projectile at 70%;
	
	private int movementHash;
	private int projectileHash;
	
	private float timeout = 2.0f;
	
	public UCS_TargetedAOEAbility () { }
	
	public override void Enter() {
		movementHash = Animator.StringToHash("Base Layer.Movement");
		// This state watches the hash of Base Layer.Projectile, so that is the state the animator
		// must reach for the launch to happen.
		projectileHash = Animator.StringToHash("Base Layer.Projectile");
		// timeout is raised to at least MinimunDelayAfterAbility. 2.0 stays 2.0 with a delay of
		// 1.5, but becomes 3 with a delay of 3.
		if (timeout < FSM.MinimunDelayAfterAbility) {
			timeout = FSM.MinimunDelayAfterAbility;
		}
	}
	
	IEnumerator TurnOffAnimation() {
		yield return 0;
		FSM.UnitAnimator.SetBool("ProjectileAbility", false);
	}
	
	public override void Exit() {
	}
	
	public override void Update() {	
		AnimatorStateInfo currentState = FSM.UnitAnimator.GetCurrentAnimatorStateInfo(0);
		bool isInMovement = currentState.nameHash == movementHash;
		bool isInProjectile = currentState.nameHash == projectileHash;
		if(!isInMovement && !isInProjectile) return;
		
		// Only from Movement and only once: the vocal sound plays, the bool is set, and the frame
		// ends.
		if(!isInProjectile && !projectileAnimationStarted) {
			FSM.sfxController.PlayAbilityVocalSounds();
			FSM.UnitAnimator.SetBool("ProjectileAbility", true);
			projectileAnimationStarted = true;
			return;
		}
		
		if(currentState.nameHash == projectileHash) {
			projectStateSet = true;
		}
		if(!projectilesSpawned && projectStateSet) {
			if(currentState.normalizedTime*100 >= FSM.UnitAnimator.GetFloat(Animator.StringToHash("ProjectileLaunch"))) {
				// Stats are pushed at the launch point, before the effect starts.
				FSM.UpdateStats();
				FSM.StartCoroutine(TurnOffAnimation());
				
				// Mean of target positions, with y left at 0. Targets at x 0 and 6, z 2 and 4 give
				// (3, 0, 3).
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
				FSM.vfxController.PlayEffects(new System.Collections.Generic.List<UnityEngine.Vector3>{target}, VFXComplete);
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
