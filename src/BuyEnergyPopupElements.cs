/*
 * Holds public, Inspector-hidden references to the energy purchase popup's buttons, labels,
 * currency icon and content container. The class has no behavior, and any field not assigned
 * elsewhere stays null.
 */
using UnityEngine;

public class BuyEnergyPopupElements : Elements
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
	public iGUI.iGUILabel NextEnergyLabel;
	[HideInInspector]
	public iGUI.iGUIButton BattleButton;
	[HideInInspector]
	public iGUI.iGUIButton RefillButton;
	[HideInInspector]
	public iGUI.iGUILabel TimerLabel;
}
