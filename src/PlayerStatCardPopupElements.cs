/*
 * Holds references to a player stat card popup. It has labels for account, guild, level, rank,
 * trophies, PVP and event records, banners, ally code, player id and join date, plus a close
 * button.
 */
using UnityEngine;
using iGUI;

public class PlayerStatCardPopupElements : Elements {
	/// <summary>
	/// Public fields are serialized regardless of this attribute. Because these fields lack
	/// HideInInspector, they also show in the Inspector.
	/// </summary>
	[SerializeField]
	public iGUILabel
	TitleLabel;
	[SerializeField]
	public iGUILabel
	ExperienceToLevelLabel;
	[SerializeField]
	public iGUILabel
	PlayerStatsLabel;
	[SerializeField]
	public iGUILabel
	AccountNameLabel;
	[SerializeField]
	public iGUILabel
	GuildNameLabel;
	[SerializeField]
	public iGUILabel
	LevelLabel;
	[SerializeField]
	public iGUILabel
	AscendancyRankLabel;
	[SerializeField]
	public iGUILabel
	TrophyCountLabel;
	[SerializeField]
	public iGUILabel
	PVPWinStreakLabel;
	[SerializeField]
	public iGUILabel
	PVPWinLossesLabel;
	[SerializeField]
	public iGUILabel
	EventWinLossesLabel;
	[SerializeField]
	public iGUILabel
	BannerCountLabel;
	[SerializeField]
	public iGUILabel
	AllyCodeLabel;
	[SerializeField]
	public iGUILabel
	PlayerIdLabel;
	[SerializeField]
	public iGUILabel
	JoinDateLabel;
	[SerializeField]
	public iGUIButton
	CloseButton;
}
