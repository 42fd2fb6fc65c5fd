using System.Collections.Generic;
using UnityEngine;
using iGUI;

/// <summary>
/// Elements holder for the runes screen (prefab RunesScreenV): the rune roster, the two active
/// rune slots of the selected unit, the apply/cancel buttons and the rune details panel.
/// </summary>
public class RunesScreenElements : Elements
{
	// The elements the runes game state names; the layout follows the item equip popup's rune
	// elements (ItemEquipPopupElements), which has a third slot.
	[HideInInspector] public iGUIContainer RunesScreen_RosterSide;
	[HideInInspector] public iGUIContainer RunesScreen_ActivationSide;
	[HideInInspector] public iGUIScrollViewExposedBeforeDraw RunesScreen_RunesRosterGridView;
	[System.NonSerialized] public GridLayout RunesScreen_Grid;
	[HideInInspector] public iGUILabel RunesScreen_InstructionsLabel;
	[HideInInspector] public iGUILabel RunesScreen_TitleLabel;
	[HideInInspector] public iGUILabel RunesScreen_TapForInfoLabel;
	[HideInInspector] public iGUIButton RunesScreen_InfoButton;
	[HideInInspector] public iGUIButton RunesScreen_StoreButton;
	[HideInInspector] public iGUIContainer RunesScreen_ActiveRuneDropLocation1;
	[HideInInspector] public iGUIContainer RunesScreen_ActiveRuneDropLocation2;
	[HideInInspector] public iGUILabel RunesScreen_ActiveRune1Power;
	[HideInInspector] public iGUIImage RunesScreen_ActiveRune1BuffType;
	[HideInInspector] public iGUILabel RunesScreen_ActiveRune1Duration;
	[HideInInspector] public iGUILabel RunesScreen_AddARune1;
	[HideInInspector] public iGUILabel RunesScreen_ActiveRune2Power;
	[HideInInspector] public iGUIImage RunesScreen_ActiveRune2BuffType;
	[HideInInspector] public iGUILabel RunesScreen_ActiveRune2Duration;
	[HideInInspector] public iGUILabel RunesScreen_AddARune2;
	[HideInInspector] public iGUIContainer RunesScreen_ApplyCancelButtonContainer;
	[HideInInspector] public iGUIButton RunesScreen_ApplyButton;
	[HideInInspector] public iGUIButton RunesScreen_CancelButton;
	[HideInInspector] public iGUIContainer RunesScreen_ActivatedRuneMessageContainer;
	[HideInInspector] public iGUIImage RunesScreen_ActivatedRuneModifierImage;
	[HideInInspector] public iGUILabel RunesScreen_ActivatedRuneMessageLabel;
	[HideInInspector] public iGUIContainer RuneDetailContainer;
	[HideInInspector] public iGUIImage CloseDetailsImage;
	[HideInInspector] public iGUIImage CommonHeader;
	[HideInInspector] public iGUIImage UncommonHeader;
	[HideInInspector] public iGUIImage RareHeader;
	[HideInInspector] public iGUIImage EpicHeader;
	[HideInInspector] public iGUIImage LegendaryHeader;
	[HideInInspector] public iGUILabel RuneTitleLabel;
	[HideInInspector] public iGUILabel RuneRarityLabel;
	[HideInInspector] public iGUIImage RunesScreen_RuneImage;
	[HideInInspector] public iGUILabel DurationTitleLabel;
	[HideInInspector] public iGUILabel DurationLabel;
	[HideInInspector] public iGUILabel ExpirationTitleLabel;
	[HideInInspector] public iGUILabel ExpirationLabel;
	[HideInInspector] public iGUILabel RuneDescriptionLabel;
	[HideInInspector] public iGUILabel BoostValueLabel;
	[HideInInspector] public iGUILabel BoostTypeLabel;
	[HideInInspector] public iGUIImage BoostImage;

	public RunesScreenElements() {}

	/// <summary>
	/// Lays the rune roster out again once its runes are in place.
	/// </summary>
	public void UpdateRosterLayout()
	{
		if (RunesScreen_Grid == null)
		{
			RunesScreen_Grid = RunesScreen_RunesRosterGridView.GetComponent<GridLayout>();
		}
		RunesScreen_RunesRosterGridView.refreshRect();
		RunesScreen_Grid.UpdateLayout(true);
	}

	/// <summary>
	/// A slot shows either its rune's details or its add prompt.
	/// </summary>
	public void EnableRuneSlotDetails(RuneSlot slot, bool slotIsPopulated)
	{
		switch (slot)
		{
			case RuneSlot.SlotOne:
				RunesScreen_ActiveRune1Power.setEnabled(slotIsPopulated);
				RunesScreen_ActiveRune1BuffType.setEnabled(slotIsPopulated);
				RunesScreen_ActiveRune1Duration.setEnabled(slotIsPopulated);
				RunesScreen_AddARune1.setEnabled(!slotIsPopulated);
				break;
			case RuneSlot.SlotTwo:
				RunesScreen_ActiveRune2Power.setEnabled(slotIsPopulated);
				RunesScreen_ActiveRune2BuffType.setEnabled(slotIsPopulated);
				RunesScreen_ActiveRune2Duration.setEnabled(slotIsPopulated);
				RunesScreen_AddARune2.setEnabled(!slotIsPopulated);
				break;
		}
	}

	/// <summary>
	/// Pulses the apply button's scale between 0.975 and 1.025 with the given time.
	/// </summary>
	public void PulseApplyButton(float time)
	{
		RunesScreen_ApplyButton.setScale(Vector2.one * (Mathf.Sin(time) * 0.025f + 1));
	}

	public void ShowActivatedRuneInfo(string message, string modifierImageKey, List<ResourceHandle> trackingList)
	{
		RunesScreen_ActivatedRuneMessageContainer.setEnabled(true);
		ResourceCacheUtil.LoadTextureIntoIGUIImage(modifierImageKey, RunesScreen_ActivatedRuneModifierImage, trackingList);
		RunesScreen_ActivatedRuneMessageLabel.label.text = message;
	}
}
