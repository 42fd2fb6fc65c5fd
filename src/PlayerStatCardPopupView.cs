/// <summary>
/// Fills a player stat card with account name, guild, level, ally code, player ID, XP to the next
/// level and, where present, ranked and PvP statistics, then closes it when the close button, the
/// scrim or back is used. All three close paths go through Close, which plays the close sound and
/// destroys the popup. Each optional statistic is shown only when its Has flag is set; when there
/// is no PlayerStats record at all, every optional label is left blank.
/// </summary>
public class PlayerStatCardPopupView : PopupView
{

	private PlayerStatCardPopupElements Elements { get { return _elements as PlayerStatCardPopupElements; } }

	public override bool UIC_Initialize(UIC_Callback callback)
	{
		SetPrefab("PlayerStatCardPopupV");
		return base.UIC_Initialize(callback);
	}
	
	public override void UIC_OnReadyToShow()
	{
		base.UIC_OnReadyToShow();
	
		Elements.CloseButton.clickUpCallback 					= OnCloseButton;
		
		Elements.TitleLabel.label.text							= _localizationManager.Localize("PLAYER_STATS_POPUP_TITLE");
		// XP still needed is the level's maximum minus current XP, with digit grouping; 5000 and
		// 3250 give "1,750" in a culture that groups with commas.
		Elements.ExperienceToLevelLabel.label.text				= string.Format("{0:n0}", (_domain.Player.LevelMaxXp - _domain.Player.Xp));

		Elements.PlayerStatsLabel.label.text					= _localizationManager.Localize("PLAYER_STATS_HEADER");
		Elements.AccountNameLabel.label.text					= string.Format(_localizationManager.Localize("PLAYER_STATS_ACCOUNT_NAME"), _domain.Player.Name);
		// A player with no guild gets an empty name in the formatted text rather than a missing
		// label.
		Elements.GuildNameLabel.label.text						= string.Format(_localizationManager.Localize("PLAYER_STATS_CURRENT_GUILD"), (_domain.Player.Guild != null? _domain.Player.Guild.Name : string.Empty));
		Elements.LevelLabel.label.text							= string.Format(_localizationManager.Localize("PLAYER_STATS_CURRENT_LEVEL"), _domain.Player.Level);
		Elements.AllyCodeLabel.label.text						= string.Format(_localizationManager.Localize("PLAYER_STATS_ALLY_CODE"), _domain.Player.AllyCodeString);
		Elements.PlayerIdLabel.label.text						= string.Format(_localizationManager.Localize("OPTIONS_PLAYER_ID"), _domain.Player.Id);

		// Each optional label depends on its own Has flag, so one missing statistic leaves only
		// that label blank.
		if(_domain.Player.PlayerStats != null)
		{
			Elements.AscendancyRankLabel.label.text 			= _domain.Player.PlayerStats.HasAscendancyRank? string.Format(_localizationManager.Localize("PLAYER_STATS_ASCENDANCY_RANK"), _domain.Player.PlayerStats.AscendancyRank) : string.Empty;
			Elements.TrophyCountLabel.label.text 				= _domain.Player.PlayerStats.HasBestTrophyCount? string.Format(_localizationManager.Localize("PLAYER_STATS_BEST_TROPHY_COUNT"), _domain.Player.PlayerStats.BestTrophyCount)	: string.Empty;
			Elements.PVPWinStreakLabel.label.text 				= _domain.Player.PlayerStats.HasCurrentPvPStreak? string.Format(_localizationManager.Localize("PLAYER_STATS_PVP_STREAK"), _domain.Player.PlayerStats.CurrentPvPStreak)		: string.Empty;
			// Wins and losses appear together only when both are present; if either is missing,
			// the whole line is blank.
			Elements.PVPWinLossesLabel.label.text  				= (_domain.Player.PlayerStats.HasPvPWins && _domain.Player.PlayerStats.HasPvPLosses)? string.Format(_localizationManager.Localize("PLAYER_STATS_PVP_WINS_LOSSES"), _domain.Player.PlayerStats.PvPWins, _domain.Player.PlayerStats.PvPLosses)	: string.Empty;
			Elements.EventWinLossesLabel.label.text 			= (_domain.Player.PlayerStats.HasPvPEventWins && _domain.Player.PlayerStats.HasPvPEventLosses)? string.Format(_localizationManager.Localize("PLAYER_STATS_PVP_EVENT_WINS_LOSSES"), _domain.Player.PlayerStats.PvPEventWins, _domain.Player.PlayerStats.PvPEventLosses)	: string.Empty;
			Elements.BannerCountLabel.label.text 				= _domain.Player.PlayerStats.HasBestBannerCount	? string.Format(_localizationManager.Localize("PLAYER_STATS_BEST_BANNER_COUNT"), _domain.Player.PlayerStats.BestBannerCount)	: string.Empty;
			Elements.JoinDateLabel.label.text 					= _domain.Player.PlayerStats.HasJoinDate? string.Format(_localizationManager.Localize("PLAYER_STATS_JOIN_DATE"), _domain.Player.PlayerStats.JoinDateString) : string.Empty;
		}
		else
		{
			// With no stats record, every optional label is cleared so no text from the prefab
			// shows.
			Elements.AscendancyRankLabel.label.text 			= string.Empty;
			Elements.TrophyCountLabel.label.text 				= string.Empty;
			Elements.PVPWinStreakLabel.label.text 				= string.Empty;
			Elements.PVPWinLossesLabel.label.text 				= string.Empty;
			Elements.EventWinLossesLabel.label.text 			= string.Empty;
			Elements.BannerCountLabel.label.text 				= string.Empty;
			Elements.JoinDateLabel.label.text 					= string.Empty;
		}
	}
	
	public override void UIC_OnScrimClicked()
	{
		Close();
	}
	
	/// <summary>
	/// Returning true reports that back has been handled after the popup closes.
	/// </summary>
	public override bool OnBackPressed()
	{
		Close();
		return true;
	}
	
	public void Close()
	{
		AudioPoolSystem.Instance.PlayPopupCloseSound();
		Destroy();
	}

	void OnCloseButton(iGUI.iGUIElement caller = null)
	{
		Close();
	}
}
