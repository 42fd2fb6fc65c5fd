using iGUI;
using UnityEngine;

/// <summary>
/// The iGUI elements of the leaderboard screen (LeaderboardScreenGS): the leaderboard and my
/// battles tabs, the title row and the player's own row.
/// </summary>
public class LeaderboardScreenElements : Elements {
	public iGUILabel TitleLabel;
	public iGUIButton CloseButton;
	public iGUIImage ClickCatcher;
	public iGUIButton LeaderboardButton;
	public iGUIButton MyBattlesButton;
	public iGUIImage TabsBackground;
	public iGUIContainer LeaderboardTabContents;
	public iGUIContainer MyBattlesContents;
	public iGUILabel TitleNameLabel;
	public iGUILabel TitleRankLabel;
	public iGUILabel TitleTrophiesLabel;
	public iGUILabel PlayerNameLabel;
	public iGUILabel PlayerRankLabel;
	public iGUILabel PlayerTrophiesLabel;
	public iGUIListBox MainListBox;
	public iGUIListBox MyBattlesList;
}
