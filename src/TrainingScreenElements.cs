/*
 * Holds references to the training screen's iGUI elements, each hidden from the inspector, for the
 * screen's code to use; ActionButtons exposes the action-button container through an Enabler.
 */
using iGUI;
using UnityEngine;

/// <summary>
/// The elements of the training screen's prefab (TrainingScreenV).
/// </summary>
public class TrainingScreenElements : Elements
{
	/// <summary>
	/// The container that ActionButtons wraps, so the buttons inside it go on and off as one.
	/// </summary>
	[HideInInspector] public iGUIContainer ActionButtonsContainer;

	/// <summary>
	/// Turns the consume, cancel and train-again buttons on and off together.
	/// </summary>
	public Enabler ActionButtons
	{
		// A new Enabler is made on every read, so nothing is kept between reads.
		get { return new Enabler(ActionButtonsContainer); }
	}

	/// <summary>
	/// Goes with TrainingScreen_callToActionText below, the label inside it.
	/// </summary>
	[HideInInspector] public iGUIContainer TrainingScreen_CallToActionContainer;
	[HideInInspector] public iGUIButton TrainingScreen_CancelButton;
	[HideInInspector] public GridLayout TrainingScreen_Grid;
	[HideInInspector] public iGUIButton TrainingScreen_InfoButton;
	[HideInInspector] public iGUIContainer TrainingScreen_MainTrainingContainer;
	[HideInInspector] public iGUIContainer TrainingScreen_RosterSide;
	[HideInInspector] public iGUIButton TrainingScreen_StoreButton;
	[HideInInspector] public iGUILabel TrainingScreen_TapForInfoLabel;
	[HideInInspector] public iGUILabel TrainingScreen_TitleLabel;
	[HideInInspector] public iGUIContainer TrainingScreen_TrainSuccessContainer;
	[HideInInspector] public iGUIButton TrainingScreen_TrainingAgainButton;
	[HideInInspector] public iGUIButton TrainingScreen_TrainingHeroesButton;
	[HideInInspector] public iGUIButton TrainingScreen_TrainingPVEButton;
	[HideInInspector] public iGUIButton TrainingScreen_TrainingPVPButton;
	[HideInInspector] public iGUIScrollView TrainingScreen_TrainingRosterGridView;
	[HideInInspector] public iGUILabel TrainingScreen_callToActionText;
	/// <summary>
	/// The old and new bars of the current XP display; the preview pair below has the same form.
	/// </summary>
	[HideInInspector] public iGUIProgressBar TrainingScreen_newXpBar;
	[HideInInspector] public iGUIProgressBar TrainingScreen_oldXpBar;
	[HideInInspector] public iGUIContainer TrainingScreen_previewDataContainer;
	[HideInInspector] public iGUIProgressBar TrainingScreen_previewNewXpBar;
	[HideInInspector] public iGUIProgressBar TrainingScreen_previewOldXpBar;
	/// <summary>
	/// Labels for the preview: one shows the XP amount and one shows when XP is maxed out, as
	/// TrainingScreen_xpMaxedOutLabel does for the current data.
	/// </summary>
	[HideInInspector] public iGUILabel TrainingScreen_previewXpAmountLabel;
	[HideInInspector] public iGUILabel TrainingScreen_previewXpMaxedOutLabel;
	[HideInInspector] public iGUIButton TrainingScreen_trainButton;
	[HideInInspector] public iGUILabel TrainingScreen_trainingLevelLabel;
	[HideInInspector] public iGUIContainer TrainingScreen_xpDataContainer;
	[HideInInspector] public iGUILabel TrainingScreen_xpMaxedOutLabel;
}
