/*
 * Holds iGUI label, button and image references for one ally list row: name, trophies, leaderboard
 * rank, status text and battle, remove, resend, accept and reject controls. It has no logic.
 */
using iGUI;

public class AllyListSmartElements : Elements
{
	public iGUILabel NameLabel;
	public iGUIButton BattleButton;
	public iGUILabel PendingLabel;
	public iGUIButton RemoveButton;
	public iGUIButton ResendButton;
	public iGUILabel ExpiredLabel;
	public iGUIImage TrophyImage;
	public iGUILabel TrophyCountLabel;
	public iGUILabel AllyLeaderboardRankLabel;
	public iGUIButton AcceptButton;
	public iGUIButton RejectButton;
	public iGUILabel DescriptionLabel;
	
	public AllyListSmartElements()
	{}
}
