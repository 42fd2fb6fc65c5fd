using UnityEngine;
using iGUI;

/// <summary>
/// Holds references to an invite-friends popup: invite and decline buttons, a promotion image, and
/// two text labels.
/// </summary>
public class SocialInviteFriendsPopupElements : Elements {
	[HideInInspector]
	public iGUIButton
	InviteButton;
	[HideInInspector]
	public iGUIButton
	NoThanksButton;
	[HideInInspector]
	public iGUIImage
	PromotionImage;
	[HideInInspector]
	public iGUILabel
	CTATitleLabel;
	[HideInInspector]
	public iGUILabel
	MessageLabel;
}
