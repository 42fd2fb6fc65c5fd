/*
 * Holds the promote screen's iGUI widgets as public fields, hidden from the Unity Inspector, with
 * one wrapper, ActionButtons, for switching the action button group.
 */
using iGUI;
using UnityEngine;

/// <summary>
/// The elements of the promote screen's prefab (PromoteScreenV).
/// </summary>
public class PromoteScreenElements : Elements
{
	[HideInInspector] public iGUIContainer ActionButtonsContainer;

	/// <summary>
	/// Turns the consume, cancel and train-again buttons on and off together.
	/// </summary>
	public Enabler ActionButtons
	{
		// Each read builds a new Enabler around ActionButtonsContainer, so nothing is cached and
		// the container must be assigned before this is used.
		get { return new Enabler(ActionButtonsContainer); }
	}

	[HideInInspector] public iGUIContainer PromoteScreen_CallToActionContainer;
	[HideInInspector] public iGUIButton PromoteScreen_CancelButton;
	[HideInInspector] public GridLayout PromoteScreen_Grid;
	[HideInInspector] public iGUIButton PromoteScreen_InfoButton;
	[HideInInspector] public iGUIButton PromoteScreen_PromoteAgainButton;
	[HideInInspector] public iGUIButton PromoteScreen_PromoteHeroesButton;
	[HideInInspector] public iGUIButton PromoteScreen_PromotePVEButton;
	[HideInInspector] public iGUIButton PromoteScreen_PromotePVPButton;
	[HideInInspector] public iGUIScrollView PromoteScreen_PromoteRosterGridView;
	[HideInInspector] public iGUIContainer PromoteScreen_PromoteSuccessContainer;
	[HideInInspector] public iGUIContainer PromoteScreen_RosterSide;
	[HideInInspector] public iGUIButton PromoteScreen_StoreButton;
	[HideInInspector] public iGUILabel PromoteScreen_TapForInfoLabel;
	[HideInInspector] public iGUILabel PromoteScreen_TitleLabel;
	[HideInInspector] public iGUIContainer PromoteScreen_XpBonusContainer;
	[HideInInspector] public iGUILabel PromoteScreen_XpBonusDescLabel;
	[HideInInspector] public iGUILabel PromoteScreen_callToActionLabel;
	[HideInInspector] public iGUIContainer PromoteScreen_newUnitDetailsContainer;
	/// <summary>
	/// The new unit has a details container and promote icon but, unlike the seeds, no level label
	/// here.
	/// </summary>
	[HideInInspector] public iGUIImage PromoteScreen_newUnitPromoteIcon;
	[HideInInspector] public iGUIButton PromoteScreen_promoteButton;
	/// <summary>
	/// The seed1 and seed2 fields come in matching sets of container, level label and promote icon,
	/// one set per seed.
	/// </summary>
	[HideInInspector] public iGUIContainer PromoteScreen_seed1DetailsContainer;
	[HideInInspector] public iGUILabel PromoteScreen_seed1LevelLabel;
	[HideInInspector] public iGUIImage PromoteScreen_seed1PromoteIcon;
	[HideInInspector] public iGUIContainer PromoteScreen_seed2DetailsContainer;
	[HideInInspector] public iGUILabel PromoteScreen_seed2LevelLabel;
	[HideInInspector] public iGUIImage PromoteScreen_seed2PromoteIcon;
}
