/*
 * Holds references to the ally popup's widgets as public fields: buttons, labels, images,
 * containers, one text field and two recycling list boxes. Other code reads and drives these
 * widgets. The class has no behavior of its own and nothing in it assigns these fields, so each
 * one stays null until it is set from elsewhere.
 */
using UnityEngine;

/// <summary>
/// Each field is public and marked HideInInspector, so Unity hides it in the Inspector but still
/// serializes it by name. Renaming a field breaks any code or saved data that refers to the old
/// name.
/// </summary>
public class AllyPopupElements : Elements
{
	[HideInInspector]
	public iGUI.iGUIImage image1;
	[HideInInspector]
	public iGUI.iGUIButton button1;
	[HideInInspector]
	public iGUI.iGUIButton AllyPopup_CloseButton;
	[HideInInspector]
	public iGUI.iGUILabel AllyPopup_TitleLabel;
	[HideInInspector]
	public iGUI.iGUILabel AllyPopup_TitleNameLabel;
	[HideInInspector]
	public iGUI.iGUILabel AllyPopup_TitleRankLabel;
	[HideInInspector]
	public iGUI.iGUILabel AllyPopup_TitleTrophiesLabel;
	/// <summary>
	/// The main list and the ally request list use iGUIObverixSmartObjectRecyclingListBox rather
	/// than a plain iGUI control. Code that fills them must use that type's API.
	/// </summary>
	[HideInInspector]
	public iGUIObverixSmartObjectRecyclingListBox AllyPopup_MainListBox;
	[HideInInspector]
	public iGUI.iGUILabel AllyPopup_PlayerNameLabel;
	[HideInInspector]
	public iGUI.iGUILabel AllyPopup_PlayerTrophyCountLabel;
	[HideInInspector]
	public iGUI.iGUILabel AllyPopup_PlayerRankLabel;
	[HideInInspector]
	public iGUI.iGUIButton AllyPopup_AllyRequestButton;
	[HideInInspector]
	public iGUI.iGUIButton AllyPopup_AllyListButton;
	[HideInInspector]
	public iGUI.iGUIButton AllyPopup_AddAlliesButton;
	/// <summary>
	/// Separate containers hold the contents for the ally, ally request, add-by-code, add-via-FB
	/// and add-ally sections. Showing or hiding a section is done through these containers by other
	/// code.
	/// </summary>
	[HideInInspector]
	public iGUI.iGUIContainer AllyPopup_AllyTabContents;
	[HideInInspector]
	public iGUI.iGUIContainer AllyPopup_AllyRequestTabContents;
	[HideInInspector]
	public iGUI.iGUIContainer AllyPopup_AddAllyViaCodeTabContents;
	[HideInInspector]
	public iGUI.iGUIContainer AllyPopup_AddAllyViaFBTabContents;
	[HideInInspector]
	public iGUI.iGUIContainer AllyPopup_AddAllyTabContents;
	[HideInInspector]
	public iGUI.iGUIImage AllyPopup_AllyTabBackground;
	[HideInInspector]
	public iGUI.iGUIImage AllyPopup_AddAlliesTabBackground;
	[HideInInspector]
	public iGUI.iGUIImage AllyPopup_AllyRequestsTabBackground;
	[HideInInspector]
	public iGUI.iGUIImage AllyPopup_TabsBackground;
	[HideInInspector]
	public iGUIObverixSmartObjectRecyclingListBox AllyPopup_AllyRequestList;
	/// <summary>
	/// The invite call-to-action container holds a label plus SMS and email buttons. Each button
	/// has its own container declared just below.
	/// </summary>
	[HideInInspector]
	public iGUI.iGUIContainer AllyPopup_InviteCTAContainer;
	[HideInInspector]
	public iGUI.iGUILabel AllyPopup_InviteCTALabel;
	[HideInInspector]
	public iGUI.iGUIButton AllyPopup_InviteSMSButton;
	[HideInInspector]
	public iGUI.iGUIButton AllyPopup_InviteEmailButton;
	[HideInInspector]
	public iGUI.iGUIContainer AllyPopup_InviteSMSContainer;
	[HideInInspector]
	public iGUI.iGUIContainer AllyPopup_InviteEmailContainer;
	[HideInInspector]
	public iGUI.iGUIContainer AllyPopup_NoAllyCodeMessageContainer;
	[HideInInspector]
	public iGUI.iGUILabel AllyPopup_NoAllyCodeMessageLabel;
	[HideInInspector]
	public iGUI.iGUIImage AllyPopup_RedeemAllyCodeBackground;
	[HideInInspector]
	public iGUI.iGUIButton AllyPopup_AddAllyHelpButton;
	[HideInInspector]
	public iGUI.iGUIContainer AllyPopup_RedeemAllyCodeContainer;
	[HideInInspector]
	public iGUI.iGUIButton AllyPopup_RedeemAllyCodeButton;
	/// <summary>
	/// This is the popup's only text input. Every other field is a label, button, image, container
	/// or list box.
	/// </summary>
	[HideInInspector]
	public iGUI.iGUITextfield AllyPopup_EnterAllyCodeBox;
	[HideInInspector]
	public iGUI.iGUIContainer AllyPopup_AllyCodeInformationContainer;
	[HideInInspector]
	public iGUI.iGUILabel AllyPopup_AllyCodeInformationLabel;
	[HideInInspector]
	public iGUI.iGUILabel AllyPopup_MyAllyCodeLabel;
	[HideInInspector]
	public iGUI.iGUILabel AllyPopup_CodeEntryBoxExplanation;
	[HideInInspector]
	public iGUI.iGUIImage AllyPopup_FreeRareHeroImage;
	[HideInInspector]
	public iGUI.iGUILabel AllyPopup_BattleWithFriendsLabel;
	[HideInInspector]
	public iGUI.iGUIButton AllyPopup_AddAllyViaFBHelpButton;
	[HideInInspector]
	public iGUI.iGUIContainer AllyPopup_AddAllyViaFBControlsContainer;
	[HideInInspector]
	public iGUI.iGUIButton AllyPopup_InviteFBFriendsButton;
	[HideInInspector]
	public iGUI.iGUILabel AllyPopup_AddAllyViaFBExplanationLabel;
	[HideInInspector]
	public iGUI.iGUIContainer AllyPopup_InviteAllyViaFBInformationContainer;
	[HideInInspector]
	public iGUI.iGUILabel AllyPopup_InviteAllyViaFBInformationLabel;
	[HideInInspector]
	public iGUI.iGUIButton AllyPopup_AddAlliesMoreInviteOptionsButton;
	[HideInInspector]
	public iGUI.iGUILabel AllyPopup_AddAlliesMoreInviteOptionsExplinationLabel;
	[HideInInspector]
	public iGUI.iGUIImage AllyPopup_FBFreeHeroImage;
}
