/*
 * Holds references to the iGUI elements of a family of modal message panels. Each group of fields
 * is one panel: a container, its title and body labels, and the buttons that answer it. Every
 * element field carries HideInInspector, so it stays a public serialized field but is not shown in
 * the Unity inspector. The class has no logic of its own, and nothing in it assigns, shows or
 * hides these elements.
 */
using iGUI;
using UnityEngine;

public class MessageManagerElements : Elements
{
	/// <summary>
	/// Plain message panel: title and body labels with a single button.
	/// </summary>
	[HideInInspector]
	public iGUIContainer MainMessageContainer;

	[HideInInspector]
	public iGUILabel MainMessageTitle;

	[HideInInspector]
	public iGUILabel MainMessageBody;

	[HideInInspector]
	public iGUIButton MainMessageButton;

	/// <summary>
	/// Same shape as the plain panel, but the body is an iGUITextarea rather than a label; it is
	/// the only textarea in this class.
	/// </summary>
	[HideInInspector]
	public iGUIContainer LongMessageContainer;

	[HideInInspector]
	public iGUILabel LongMessageTitle;

	[HideInInspector]
	public iGUITextarea LongMessageBody;

	[HideInInspector]
	public iGUIButton LongMessageButton;

	/// <summary>
	/// Yes/no confirmation panel with separate back and close buttons as well, four buttons in all.
	/// </summary>
	[HideInInspector]
	public iGUIContainer ConfirmContainer;

	[HideInInspector]
	public iGUILabel ConfirmMessageTitle;

	[HideInInspector]
	public iGUILabel ConfirmMessageBody;

	[HideInInspector]
	public iGUIButton ConfirmButtonYes;

	[HideInInspector]
	public iGUIButton ConfirmButtonNo;

	[HideInInspector]
	public iGUIButton ConfirmMessage_BackButton;

	[HideInInspector]
	public iGUIButton ConfirmMessage_CloseButton;

	/// <summary>
	/// Confirmation panel with a toggle: ConfirmCheckboxButton is an iGUIToggleButton and
	/// ConfirmCheckboxLabel is its own text label.
	/// </summary>
	[HideInInspector]
	public iGUIContainer ConfirmCheckboxContainer;

	[HideInInspector]
	public iGUILabel ConfirmCheckboxMessageTitle;

	[HideInInspector]
	public iGUILabel ConfirmCheckboxMessageBody;

	[HideInInspector]
	public iGUILabel ConfirmCheckboxLabel;

	[HideInInspector]
	public iGUIButton ConfirmCheckboxButtonYes;

	[HideInInspector]
	public iGUIButton ConfirmCheckboxButtonNo;

	[HideInInspector]
	public iGUIToggleButton ConfirmCheckboxButton;

	/// <summary>
	/// A lone background image, not grouped with any of the panel containers here.
	/// </summary>
	[HideInInspector]
	public iGUIImage MainContainer_BackgroundImage;

	/// <summary>
	/// This group nests an iGUIWindow inside its container and has a body label but no title label.
	/// </summary>
	[HideInInspector]
	public iGUIContainer FSConfirmationDialog;

	[HideInInspector]
	public iGUIWindow FSWindow;

	[HideInInspector]
	public iGUILabel FSMessageBody;

	[HideInInspector]
	public iGUIButton FSConfirmButtonYes;

	[HideInInspector]
	public iGUIButton FSConfirmButtonNo;

	/// <summary>
	/// Two-button popup with title and body, like the confirm panel but without back or close
	/// buttons.
	/// </summary>
	[HideInInspector]
	public iGUIContainer FBLikePopup;

	[HideInInspector]
	public iGUILabel FBLikeMessageBody;

	[HideInInspector]
	public iGUILabel FBLikeMessageTitle;

	[HideInInspector]
	public iGUIButton FBLikeButtonYes;

	[HideInInspector]
	public iGUIButton FBLikeButtonNo;

	/// <summary>
	/// One-button panel with an extra FanfareLabel besides its title and body.
	/// </summary>
	[HideInInspector]
	public iGUIContainer FanfareMessageContainer;

	[HideInInspector]
	public iGUILabel FanfareMessageTitle;

	[HideInInspector]
	public iGUILabel FanfareMessageBody;

	[HideInInspector]
	public iGUIButton FanfareMessageButton;

	[HideInInspector]
	public iGUILabel FanfareLabel;

	/// <summary>
	/// Ok and cancel buttons plus separate labels for the ok text and the cost.
	/// </summary>
	[HideInInspector]
	public iGUIContainer PurchaseMessageContainer;

	[HideInInspector]
	public iGUILabel PurchaseMessageTitle;

	[HideInInspector]
	public iGUILabel PurchaseMessageBody;

	[HideInInspector]
	public iGUILabel PurchaseOkLabel;

	[HideInInspector]
	public iGUIButton PurchaseOkButton;

	[HideInInspector]
	public iGUILabel PurchaseCostLabel;

	[HideInInspector]
	public iGUIButton PurchaseCancelButton;

	/// <summary>
	/// Body, tome count and footer labels with ok and cancel buttons; this panel has no title
	/// label.
	/// </summary>
	[HideInInspector]
	public iGUIContainer AscensionMessageContainer;

	[HideInInspector]
	public iGUILabel AscendMessageBody;

	[HideInInspector]
	public iGUILabel AscendTomeCount;

	[HideInInspector]
	public iGUILabel AscendFooter;

	[HideInInspector]
	public iGUIButton AscendOkButton;

	[HideInInspector]
	public iGUIButton AscendCancelButton;

	/// <summary>
	/// Two body labels and a separate SellValue label, with ok and cancel buttons.
	/// </summary>
	[HideInInspector]
	public iGUIContainer SellMessageContainer;

	[HideInInspector]
	public iGUILabel SellMessageBody1;

	[HideInInspector]
	public iGUILabel SellMessageBody2;

	[HideInInspector]
	public iGUILabel SellValue;

	[HideInInspector]
	public iGUIButton SellOkButton;

	[HideInInspector]
	public iGUIButton SellCancelButton;

	/// <summary>
	/// Single-unit variant: a unit icon and cost labels for three named rarities (mythic,
	/// legendary, epic) under a cost title.
	/// </summary>
	[HideInInspector]
	public iGUIContainer UnfortifyMessageContainer;

	[HideInInspector]
	public iGUILabel Unfortify_PurchaseMessageTitle;

	[HideInInspector]
	public iGUILabel Unfortify_PurchaseMessageBody;

	[HideInInspector]
	public iGUIButton Unfortify_RemoveOkButton;

	[HideInInspector]
	public iGUILabel Unfortify_PurchaseOkLabel;

	[HideInInspector]
	public iGUILabel Unfortify_PurchaseCostLabel;

	[HideInInspector]
	public iGUIButton Unfortify_PurchaseCancelButton;

	[HideInInspector]
	public iGUIButton Unfortify_RemoveAllButton;

	[HideInInspector]
	public iGUIImage Unfortify_UnitIcon;

	[HideInInspector]
	public iGUILabel Unfortify_CostTitle;

	[HideInInspector]
	public iGUILabel Unfortify_MythicCost;

	[HideInInspector]
	public iGUILabel Unfortify_LegendaryCost;

	[HideInInspector]
	public iGUILabel Unfortify_EpicCost;

	/// <summary>
	/// Counterpart of the group above with the same labels and buttons, minus the unit icon and the
	/// remove-all button.
	/// </summary>
	[HideInInspector]
	public iGUIContainer UnfortifyAllMessageContainer;

	[HideInInspector]
	public iGUILabel UnfortifyAll_PurchaseMessageTitle;

	[HideInInspector]
	public iGUILabel UnfortifyAll_PurchaseMessageBody;

	[HideInInspector]
	public iGUIButton UnfortifyAll_RemoveOkButton;

	[HideInInspector]
	public iGUILabel UnfortifyAll_PurchaseOkLabel;

	[HideInInspector]
	public iGUILabel UnfortifyAll_PurchaseCostLabel;

	[HideInInspector]
	public iGUIButton UnfortifyAll_PurchaseCancelButton;

	[HideInInspector]
	public iGUILabel UnfortifyAll_CostTitle;

	[HideInInspector]
	public iGUILabel UnfortifyAll_MythicCost;

	[HideInInspector]
	public iGUILabel UnfortifyAll_LegendaryCost;

	[HideInInspector]
	public iGUILabel UnfortifyAll_EpicCost;

	/// <summary>
	/// Choice panel with an inner popup container: three option buttons (identical, rarity,
	/// faction), each with its own message label, plus a faction footnote, a footer and a close
	/// button.
	/// </summary>
	[HideInInspector]
	public iGUIContainer ConsumeMultipleTypeContainer;

	[HideInInspector]
	public iGUIContainer ConsumeMultipleType_PopupContainer;

	[HideInInspector]
	public iGUILabel ConsumeMultipleType_HeaderMessage;

	[HideInInspector]
	public iGUIButton ConsumeMultipleType_IdenticalButton;

	[HideInInspector]
	public iGUILabel ConsumeMultipleType_IdenticalMessage;

	[HideInInspector]
	public iGUIButton ConsumeMultipleType_RarityButton;

	[HideInInspector]
	public iGUILabel ConsumeMultipleType_RarityMessage;

	[HideInInspector]
	public iGUIButton ConsumeMultipleType_FactionButton;

	[HideInInspector]
	public iGUILabel ConsumeMultipleType_FactionMessage;

	[HideInInspector]
	public iGUILabel ConsumeMultipleType_FactionFootnoteMessage;

	[HideInInspector]
	public iGUILabel ConsumeMultipleType_FooterMessage;

	[HideInInspector]
	public iGUIButton ConsumeMultipleType_CloseButton;

	/// <summary>
	/// Cancel, consume and view-all buttons, title and body, then a fixed set of unit slots.
	/// </summary>
	[HideInInspector]
	public iGUIContainer ConsumeMultipleConfirmContainer;

	[HideInInspector]
	public iGUIContainer ConsumeMultipleConfirm_PopupContainer;

	[HideInInspector]
	public iGUIButton ConsumeMultipleConfirm_CancelButton;

	[HideInInspector]
	public iGUIButton ConsumeMultipleConfirm_ConsumeButton;

	[HideInInspector]
	public iGUIButton ConsumeMultipleConfirm_ViewAllButton;

	[HideInInspector]
	public iGUILabel ConsumeMultipleConfirm_MessageTitle;

	[HideInInspector]
	public iGUILabel ConsumeMultipleConfirm_MessageBody;

	/// <summary>
	/// Five slots numbered 1 to 5, each a container with an icon image and a number label; the slot
	/// count is fixed by these fields.
	/// </summary>
	[HideInInspector]
	public iGUIContainer ConsumeMultipleConfirm_UnitContainer_1;

	[HideInInspector]
	public iGUIImage ConsumeMultipleConfirm_UnitIcon_1;

	[HideInInspector]
	public iGUILabel ConsumeMultipleConfirm_UnitNumber_1;

	[HideInInspector]
	public iGUIContainer ConsumeMultipleConfirm_UnitContainer_2;

	[HideInInspector]
	public iGUIImage ConsumeMultipleConfirm_UnitIcon_2;

	[HideInInspector]
	public iGUILabel ConsumeMultipleConfirm_UnitNumber_2;

	[HideInInspector]
	public iGUIContainer ConsumeMultipleConfirm_UnitContainer_3;

	[HideInInspector]
	public iGUIImage ConsumeMultipleConfirm_UnitIcon_3;

	[HideInInspector]
	public iGUILabel ConsumeMultipleConfirm_UnitNumber_3;

	[HideInInspector]
	public iGUIContainer ConsumeMultipleConfirm_UnitContainer_4;

	[HideInInspector]
	public iGUIImage ConsumeMultipleConfirm_UnitIcon_4;

	[HideInInspector]
	public iGUILabel ConsumeMultipleConfirm_UnitNumber_4;

	[HideInInspector]
	public iGUIContainer ConsumeMultipleConfirm_UnitContainer_5;

	[HideInInspector]
	public iGUIImage ConsumeMultipleConfirm_UnitIcon_5;

	[HideInInspector]
	public iGUILabel ConsumeMultipleConfirm_UnitNumber_5;

	/// <summary>
	/// Title, body, cost and currency labels with confirm and cancel buttons.
	/// </summary>
	[HideInInspector]
	public iGUIContainer ConfirmGemSpendContainer;

	[HideInInspector]
	public iGUILabel ConfirmGemSpendMessageTitle;

	[HideInInspector]
	public iGUILabel ConfirmGemSpendMessageBody;

	[HideInInspector]
	public iGUILabel ConfirmGemSpendCostLabel;

	[HideInInspector]
	public iGUILabel ConfirmGemSpendCurrencyLabel;

	[HideInInspector]
	public iGUIButton ConfirmGemSpendConfirmButton;

	[HideInInspector]
	public iGUIButton ConfirmGemSpendCancelButton;

	/// <summary>
	/// The only field here without HideInInspector, so it is the one the Unity inspector shows.
	/// </summary>
	public AudioClip ButtonClickSFX;
}
