/*
 * Holds references to a transaction-complete popup. It has title and message labels, a currency
 * container with an icon and label, a pack container with an icon, and a claim button.
 */
using UnityEngine;
using iGUI;

public class TransactionCompletePopupElements : Elements {
	[HideInInspector]
	public iGUILabel
	TitleLabel;
	[HideInInspector]
	public iGUILabel
	MessageLabel;
	[HideInInspector]
	public iGUIContainer
	CurrencyContainer;
	[HideInInspector]
	public iGUIImage
	CurrencyIconImage;
	[HideInInspector]
	public iGUILabel
	CurrencyLabel;
	[HideInInspector]
	public iGUIContainer
	PackContainer;
	[HideInInspector]
	public iGUIImage
	PackIconImage;
	[HideInInspector]
	public iGUIButton
	ClaimButton;
}
