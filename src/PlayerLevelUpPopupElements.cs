/*
 * Holds references to the player level-up popup, with three message lines, a gold reward and a max
 * energy reward. SetupEnergyReward hides the energy reward when the change is zero. Otherwise it
 * shows the localized label and the signed amount.
 */
using UnityEngine;
using iGUI;

public class PlayerLevelUpPopupElements : Elements {
	[HideInInspector]
	public iGUIImage
	PlayerLevelUp_Background;
	[HideInInspector]
	public iGUILabel
	LevelUpLabel;
	[HideInInspector]
	public iGUILabel
	TapToContinueLabel;
	[HideInInspector]
	public iGUILabel
	LevelUpMessage1;
	[HideInInspector]
	public iGUILabel
	LevelUpMessage2;
	[HideInInspector]
	public iGUILabel
	LevelUpMessage3;
	[HideInInspector]
	public iGUIContainer
	GoldRewardContainer;
	[HideInInspector]
	public iGUILabel
	GoldRewardLabel;
	[SerializeField]
	private iGUIContainer
	_maxEnergyReward;
	[SerializeField]
	private iGUILabel
	_maxEnergyIndicator;
	[SerializeField]
	private iGUILabel
	_maxEnergyRewardAmount;

	/// <summary>
	/// The localization manager is filled in by the Inject call in Awake, so SetupEnergyReward
	/// depends on Awake having run first.
	/// </summary>
	[Inject]
	private LocalizationManager _lm;

	private static readonly string PLAYER_LEVEL_UP_MAX_KEY = "PLAYER_LEVEL_UP_MAX";

	private void Awake()
	{
		InjectorExtensions.Inject(this);
	}

	public void SetupEnergyReward(int delta)
	{
		if(delta == 0)
		{
			_maxEnergyReward.enabled = false;
		}
		else
		{
			_maxEnergyReward.enabled = true;
			_maxEnergyIndicator.label.text = _lm.Localize(PLAYER_LEVEL_UP_MAX_KEY);
			// The custom format always shows a sign. For example, 5 becomes "+5" and -3 becomes
			// "-3"; the zero case never reaches this line.
			_maxEnergyRewardAmount.label.text = delta.ToString("+#;-#;+0");
		}
	}
}
