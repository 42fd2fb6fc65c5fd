/*
 * Holds public, Inspector-hidden references to the squad slot purchase popup's close and purchase
 * buttons and its question, cost and explanation labels.
 */
using UnityEngine;

public class BuySquadSlotPopupElements : Elements
{
	[HideInInspector]
	public iGUI.iGUIButton BuySquadSlot_CloseButton;
	[HideInInspector]
	public iGUI.iGUILabel BuySquadSlot_QuestionLabel;
	[HideInInspector]
	public iGUI.iGUILabel BuySquadSlot_CostTitleLabel;
	[HideInInspector]
	public iGUI.iGUILabel BuySquadSlot_CostLabelElement;
	[HideInInspector]
	public iGUI.iGUIButton BuySquadSlot_PurchaseButton;
	[HideInInspector]
	public iGUI.iGUILabel BuySquadSlot_ExplanationLabel;
}
