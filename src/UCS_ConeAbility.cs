using UnityEngine;

/// <summary>
/// Ability used in place that sweeps a cone over the targets: the effects play at each target at
/// the heights from GetTargetsFixedHeight, then stats and messages follow.
/// </summary>
public class UCS_ConeAbility : UCState<UnitActionsController> {
	public UCS_ConeAbility () { }

	public override void Enter() {
		FSM.sfxController.PlayAbilityVocalSounds();
		FSM.PlayUnitAnimation();
		FSM.vfxController.PlayEffects(UnitVFXController.GetTargetsFixedHeight(FSM.Targets), VFXComplete);
		FSM.sfxController.PlayAbilityStartSounds();
	}

	void VFXComplete()
	{
		FSM.UpdateStats();
		FSM.DisplayBattleMessages();
	}
}
