/*
 * Plays a targeted area ability while the unit is moved toward the battle stage, placing one
 * effect at the mean x/z of the targets. Update drives the animator: from Movement it raises
 * ProjectileAbility once, and it latches when the ProjectileAbility state is reached. It launches
 * when normalized time passes the animator's ProjectileLaunch percentage. The finished effect
 * calls VFXComplete, which has the controller push stat updates and battle messages; no impact
 * sound plays here.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UCS_StageTargetedAOEAbility : UCState<UnitActionsController> {
	private bool projectilesSpawned = false;
	private float elapsedTime;
	
	// these two values will be used to track projectile animation;
	private bool projectileAnimationStarted = false, projectStateSet = false;
	private int projectileHash;
	private int movementHash;
	private const float DELAY_AFTER_VFX = 0.5f;

	private List<GameObject> projectiles = new List<GameObject>();
	// the animator will have a value named ProjectileLaunch that stores a float;
	// this float represents the normalized time when projectiles are launched.;
	// Ex. ProjectileLaunch = 70.f means the enemies launched the projectile at 70%;
	
	public UCS_StageTargetedAOEAbility () { }
	
	public override void Enter() {
		movementHash = Animator.StringToHash("Base Layer.Movement");
		projectileHash = Animator.StringToHash("Base Layer.ProjectileAbility");
	}
	
	IEnumerator TurnOffAnimation() {
		yield return 0;
		FSM.UnitAnimator.SetBool("ProjectileAbility", false);
	}
	
	public override void Exit() {
		// Time.timeScale is global, so this returns every time-scaled system to normal speed when
		// the state ends.
		Time.timeScale = 1;
		projectiles.Clear();
	}
	
	public override void Update() {	
		// The timer only counts once the effect has been launched.
		if (projectilesSpawned) {		
			elapsedTime += Time.deltaTime;
		}
		UnitMover.GetInstance().MoveToLocation(this.gameObject, FSM.StageGO.transform.position, FSM.moveSpeed, FSM.StartingPosition);
		
		AnimatorStateInfo currentState = FSM.UnitAnimator.GetCurrentAnimatorStateInfo(0);
		bool isInMovement = currentState.nameHash == movementHash;
		bool isInProjectile = currentState.nameHash == projectileHash;
		if(!isInMovement && !isInProjectile) return;
		
		// Runs once from Movement: vocal sound, bool raised, then the frame ends to let the
		// animator switch.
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
			// ProjectileLaunch is re-read every frame, so its current value applies. For example,
			// 55 launches once normalizedTime reaches 0.55.
			if(currentState.normalizedTime*100 >= FSM.UnitAnimator.GetFloat(Animator.StringToHash("ProjectileLaunch"))) {
				FSM.StartCoroutine(TurnOffAnimation());
				// The vector starts at zero and sums in place, so y stays 0. Targets at x 1 and 5,
				// z 2 and 6 give (3, 0, 4).
				Vector3 target = new Vector3();
				foreach (var item in FSM.Targets) {
					target.x += item.transform.position.x;
					target.z += item.transform.position.z;
				}
				target.x /= FSM.Targets.Count;
				target.z /= FSM.Targets.Count;
				FSM.vfxController.PlayEffects(new List<Vector3>{target}, VFXComplete);
				FSM.sfxController.PlayAbilityStartSounds();
				projectilesSpawned = true;
			}
		}
	}
	
	/// <summary>
	/// Completion callback for PlayEffects, so stats and messages are applied only after the effect
	/// ends.
	/// </summary>
	void VFXComplete()
	{
		FSM.UpdateStats();
		FSM.DisplayBattleMessages();
	}
}
