/*
 * Holds references to a PVP event info popup. It has a title, a close button, an enter button,
 * list boxes for the leaderboard, battles and rank rewards, and player and column labels for the
 * leaderboard. It has two tab layouts: one with four tabs including banners and a leaderboard, and
 * a three-tab variant without them. Which layout or tab is shown is decided outside this class.
 */
using UnityEngine;
using iGUI;

public class PVPEventInfoPopupElements : Elements {
	[HideInInspector]
	public iGUILabel
	TitleLabel;
	/// <summary>
	/// Each tab pairs a button with a background image, and each tab has its own contents container
	/// further down.
	/// </summary>
	[HideInInspector]
	public iGUIButton
	EventButton;
	[HideInInspector]
	public iGUIButton
	BannersButton;
	[HideInInspector]
	public iGUIButton
	BattlesButton;
	[HideInInspector]
	public iGUIButton
	RewardsButton;
	[HideInInspector]
	public iGUIImage
	EventTabBackground;
	[HideInInspector]
	public iGUIImage
	BannersTabBackground;
	[HideInInspector]
	public iGUIImage
	BattlesTabBackground;
	[HideInInspector]
	public iGUIImage
	RewardsTabBackground;
	[HideInInspector]
	public iGUIContainer
	EventInfoTabContents;
	[HideInInspector]
	public iGUIContainer
	LeaderboardTabContents;
	[HideInInspector]
	public iGUIContainer
	MyBattlesContents;
	[HideInInspector]
	public iGUIContainer
	RewardsContents;
	[HideInInspector]
	public iGUIListBox
	MainListBox;
	/// <summary>
	/// The Player labels hold the local player's rank, name and trophies. The Title labels are the
	/// leaderboard column headers.
	/// </summary>
	[HideInInspector]
	public iGUILabel
	PlayerRankLabel;
	[HideInInspector]
	public iGUILabel
	PlayerNameLabel;
	[HideInInspector]
	public iGUILabel
	PlayerTrophiesLabel;
	[HideInInspector]
	public iGUILabel
	TitleRankLabel;
	[HideInInspector]
	public iGUILabel
	TitleNameLabel;
	[HideInInspector]
	public iGUILabel
	TitleBannersLabel;
	[HideInInspector]
	public iGUIContainer
	EventPresentationRoot;
	[HideInInspector]
	public iGUIContainer
	BottomGameChangerContainer;
	[HideInInspector]
	public iGUIListBox
	MyBattlesList;
	[HideInInspector]
	public iGUIButton
	CloseButton;
	[HideInInspector]
	public iGUIImage
	PVPEventInfoPopup_GalleryImage;
	[HideInInspector]
	public iGUIButton
	PVPEventInfoPopup_GalleryButton;
	[HideInInspector]
	public iGUILabel
	PVPEventInfoPopup_RulesLabel;
	[HideInInspector]
	public iGUIButton
	PVPEventInfoPopup_EnterButton;
	[HideInInspector]
	public iGUIListBox
	PVPEventInfoPopup_RankRewardsList;
	[HideInInspector]
	public iGUILabel
	PVPEventInfoPopup_RankRewardsLabel;
	[HideInInspector]
	public iGUILabel
	PVPEventInfoPopup_RankRewardsInstructionLabel;
	[HideInInspector]
	public iGUIListBox
	PVPEventInfoPopup_BannersRankRewardsList;
	/// <summary>
	/// These are the two alternative tab strips. The NoLeaderboard fields below are the controls of
	/// the three-tab strip, which has no banners button.
	/// </summary>
	[HideInInspector]
	public iGUIContainer
	TabContainerIncludingLeaderboard;
	[HideInInspector]
	public iGUIContainer
	TabContainterNoLeaderboard;
	[HideInInspector]
	public iGUIImage
	EventTabBackgroundNoLeaderboard;
	[HideInInspector]
	public iGUIImage
	RewardsTabBackgroundNoLeaderboard;
	[HideInInspector]
	public iGUIImage
	BattlesTabBackgroundNoLeaderboard;
	[HideInInspector]
	public iGUIButton
	EventButtonNoLeaderboard;
	[HideInInspector]
	public iGUIButton
	RewardsButtonNoLeaderboard;
	[HideInInspector]
	public iGUIButton
	BattlesButtonNoLeaderboard;
	[HideInInspector]
	public iGUIImage
	PresentationBackgroundSpashImage;
	/// <summary>
	/// The arrow container groups the top and bottom scroll buttons for the event list.
	/// </summary>
	[HideInInspector]
	public iGUIContainer
	EventListArrowContainer;
	[HideInInspector]
	public iGUIButton
	TopScrollButton;
	[HideInInspector]
	public iGUIButton
	BottomScrollButton;
}
