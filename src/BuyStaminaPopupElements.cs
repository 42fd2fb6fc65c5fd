/*
 * Holds public, Inspector-hidden references to the stamina purchase popup's widgets. The field set
 * matches the energy popup's, with NextStaminaLabel and QuestButton in place of the energy label
 * and battle button.
 */
using UnityEngine;

public class BuyStaminaPopupElements : Elements
{
	[HideInInspector]
	public iGUI.iGUIButton ClickCatcherElement;
	[HideInInspector]
	public iGUI.iGUIButton CloseButton;
	[HideInInspector]
	public iGUI.iGUIContainer BuyContentContainerElement;
	[HideInInspector]
	public iGUI.iGUILabel QuestionLabel;
	[HideInInspector]
	public iGUI.iGUILabel CostTitleLabel;
	[HideInInspector]
	public iGUI.iGUIImage CurrencyIconElement;
	[HideInInspector]
	public iGUI.iGUILabel CostLabelElement;
	[HideInInspector]
	public iGUI.iGUILabel NextStaminaLabel;
	[HideInInspector]
	public iGUI.iGUIButton QuestButton;
	[HideInInspector]
	public iGUI.iGUIButton RefillButton;
	[HideInInspector]
	public iGUI.iGUILabel TimerLabel;
}
