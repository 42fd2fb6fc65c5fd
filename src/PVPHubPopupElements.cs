/*
 * Holds references to the PVP hub popup. The left side shows a banner icon, the current event's
 * title, remaining time and game changer, a defense label, and a button into the PVP event. The
 * right side shows a trophy icon, weekly rewards with a list, a defense label, and a proving
 * grounds button. The popup also has a title, a close button, a recommended label and a stamina
 * label.
 */
using UnityEngine;
using iGUI;

public class PVPHubPopupElements : Elements {
	/// <summary>
	/// This field uses the iGUIListBoxExposedBeforeDraw type rather than the plain iGUIListBox used
	/// for RewardsList.
	/// </summary>
	[HideInInspector]
	public iGUIListBoxExposedBeforeDraw
	listBoxExposedBeforeDraw1;
	[HideInInspector]
	public iGUIRoot
	PVPHubPopupV;
	[HideInInspector]
	public iGUILabel
	TitleLabel;
	[HideInInspector]
	public iGUIButton
	CloseButton;
	[HideInInspector]
	public iGUILabel
	LeftSideTitle;
	[HideInInspector]
	public iGUIImage
	BannerIcon;
	[HideInInspector]
	public iGUILabel
	LeftSideDescription;
	[HideInInspector]
	public iGUILabel
	EventTitle;
	[HideInInspector]
	public iGUILabel
	RemainingEventTime;
	[HideInInspector]
	public iGUILabel
	GameChanger;
	[HideInInspector]
	public iGUIButton
	PVPEventButton;
	[HideInInspector]
	public iGUILabel
	LeftSideDefenseLabel;
	[HideInInspector]
	public iGUILabel
	RecommendedLabel;
	[HideInInspector]
	public iGUILabel
	RightSideTitle;
	[HideInInspector]
	public iGUIImage
	TrophyIcon;
	[HideInInspector]
	public iGUILabel
	RightSideDescription;
	[HideInInspector]
	public iGUILabel
	WeeklyRewardsTitle;
	[HideInInspector]
	public iGUIListBox
	RewardsList;
	[HideInInspector]
	public iGUIButton
	ProvingGroundsButton;
	[HideInInspector]
	public iGUILabel
	RightSideDefenseLabel;
	[HideInInspector]
	public iGUIContainer
	BottomLineSizingContainer;
	[HideInInspector]
	public iGUILabel
	StaminaLabel;
}
