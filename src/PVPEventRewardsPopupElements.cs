/*
 * Holds references to a PVP event rewards popup. It has a rewards list box and container, a title
 * and description, labels for reward quantity, banners earned and remaining, banner rank and
 * achievements, a reward icon, an OK button, and top and bottom scroll arrows.
 */
using UnityEngine;
using iGUI;

public class PVPEventRewardsPopupElements : Elements {
	[HideInInspector]
	public iGUIListBox
	EventRewardsListBox;
	[HideInInspector]
	public iGUIContainer
	PVPEventRewardsPopup_rewardsContainer;
	[HideInInspector]
	public iGUILabel
	RewardTitle;
	[HideInInspector]
	public iGUIButton
	OkButton;
	[HideInInspector]
	public iGUILabel
	EventDescriptionLabel;
	[HideInInspector]
	public iGUILabel
	PVPEventRewardsPopup_RewardQuantityLabel;
	[HideInInspector]
	public iGUILabel
	PVPEventRewardsPopup_RemainingBannersLabel;
	[HideInInspector]
	public iGUILabel
	PVPEventRewardsPopup_BannersEarnedLabel;
	[HideInInspector]
	public iGUILabel
	PVPEventRewardsPopup_RewardLabel;
	[HideInInspector]
	public iGUIImage
	PVPEventRewardsPopup_RewardIcon;
	[HideInInspector]
	public iGUILabel
	PVPEventRewardsPopup_BannerRankLabel;
	[HideInInspector]
	public iGUILabel
	PVPEventRewardsPopup_AchievementsLabel;
	/// <summary>
	/// The arrow container groups the two scroll buttons for the rewards list.
	/// </summary>
	[HideInInspector]
	public iGUIContainer
	EventRewardsArrowContainer;
	[HideInInspector]
	public iGUIButton
	TopScrollButton;
	[HideInInspector]
	public iGUIButton
	BottomScrollButton;
}
