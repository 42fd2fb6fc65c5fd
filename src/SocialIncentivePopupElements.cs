/*
 * Holds references to a social sharing popup. It has email, SMS and close buttons, title, message
 * and small-text labels, and a container for the sharing channels.
 */
using UnityEngine;
using iGUI;

public class SocialIncentivePopupElements : Elements {
	/// <summary>
	/// This generically named container is exposed alongside the SocialBannerPressed fields.
	/// </summary>
	[HideInInspector]
	public iGUIContainer
	container2;
	[HideInInspector]
	public iGUIButton
	SocialBannerPressed_EmailButton;
	[HideInInspector]
	public iGUIButton
	SocialBannerPressed_SMSButton;
	[HideInInspector]
	public iGUIButton
	SocialBannerPressed_CloseButton;
	[HideInInspector]
	public iGUILabel
	SocialBannerPressed_TitleLabel;
	[HideInInspector]
	public iGUILabel
	SocialBannerPressed_MessageLabel;
	[HideInInspector]
	public iGUILabel
	SocialBannerPressed_SmallTextLabel;
	[HideInInspector]
	public iGUIContainer
	SocialBannerPressed_ViralChannelsContainer;
}
