using UnityEngine;
using System.Collections;

/// <summary>
/// Ability used in place that fires effects at each target at the heights from
/// GetTargetsFixedHeight.
/// </summary>
public class UCS_TargetedAbility : UCState<UnitActionsController> {
	private bool projectilesSpawned = false;
	
	// these two values will be used to track projectile animation;
	private bool projectileAnimationStarted = false, projectStateSet = false;
	// the animator will have a value named ProjectileLaunch that stores a float;
	// this float represents the normalized time when projectiles are launched.;
	// Ex. ProjectileLaunch = 70.f means the enemies launched the projectile at 70%;
	
	private int movementHash;
	private int projectileHash;

	private const float DELAY_AFTER_VFX = 0.25f;
	
	public UCS_TargetedAbility () { }
	
	public override void Enter() {
		movementHash = Animator.StringToHash("Base Layer.Movement");
		projectileHash = Animator.StringToHash("Base Layer.ProjectileAbility");
	}
	
	IEnumerator TurnOffAnimation() {
		yield return 0;
		FSM.UnitAnimator.SetBool("ProjectileAbility", false);
	}
	
	public override void Exit() {
		// Resets the time scale on leaving.
		Time.timeScale = 1;
	}
	
	public override void Update() {	
		AnimatorStateInfo currentState = FSM.UnitAnimator.GetCurrentAnimatorStateInfo(0);
		bool isInMovement = currentState.nameHash == movementHash;
		bool isInProjectile = currentState.nameHash == projectileHash;
		// Ignores any other animator state.
		if(!isInMovement && !isInProjectile) return;
		
		// The first Movement frame only triggers the animation.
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
			// Launch happens at the animator's ProjectileLaunch percentage of the clip.
			if(currentState.normalizedTime*100 >= FSM.UnitAnimator.GetFloat(Animator.StringToHash("ProjectileLaunch"))) {
				FSM.StartCoroutine(TurnOffAnimation());
				
				FSM.vfxController.PlayEffects(UnitVFXController.GetTargetsFixedHeight(FSM.Targets), VFXComplete);

				FSM.sfxController.PlayAbilityStartSounds();
				
				projectilesSpawned = true;
			}
		}
	}
	
	/// <summary>
	/// Stats and messages follow the effects' completion.
	/// </summary>
	void VFXComplete()
	{
		FSM.UpdateStats();
		FSM.DisplayBattleMessages();
	}
}
