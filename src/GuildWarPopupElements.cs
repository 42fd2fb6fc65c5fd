/*
 * Holds the iGUI widgets of the guild war popup as public fields with no behaviour of their own,
 * each hidden from the Unity Inspector by HideInInspector but public for code. The tab bar, guild
 * header, settings, applications and leave widgets repeat the field names used in
 * GuildHomePopupElements.
 */
using iGUI;
using UnityEngine;

/// <summary>
/// Elements of the guild war popup (GuildWarV): the onslaught event banner, the guild and member leaderboards with the player's guild row, the reward list, the claim button and the guild footer.
/// </summary>
public class GuildWarPopupElements : Elements
{
    [HideInInspector]
    public iGUILabel ApplicationsBadgeLabel;

    [HideInInspector]
    public iGUIButton ApplicationsButton;

    [HideInInspector]
    public iGUIContainer ApplicationsButtonContainer;

    [HideInInspector]
    public iGUIButton ApplicationsDisabledButton;

    [HideInInspector]
    public iGUIButton ChatButton;

    [HideInInspector]
    public iGUILabel ChatButtonLabel;

    [HideInInspector]
    public iGUIImage ChatSelectedImage;

    [HideInInspector]
    public iGUIButton ClaimButton;

    [HideInInspector]
    public iGUIButton CloseButton;

    [HideInInspector]
    public iGUIButton DisabledGuildSettingsButton;

    [HideInInspector]
    public iGUIImage GuildIcon;

    /// <summary>
    /// Guild mode and member mode each have an active and an inactive button, so there are two
    /// widgets per mode, next to the single LeaderboardList.
    /// </summary>
    [HideInInspector]
    public iGUIButton GuildModeActiveButton;

    [HideInInspector]
    public iGUIButton GuildModeInactiveButton;

    [HideInInspector]
    public iGUILabel GuildNameLabel;

    [HideInInspector]
    public iGUIButton GuildSettingsButton;

    [HideInInspector]
    public iGUILabel GuildStatusLabel;

    [HideInInspector]
    public iGUIButton GuildWarButton;

    [HideInInspector]
    public iGUILabel GuildWarButtonLabel;

    [HideInInspector]
    public iGUIImage GuildWarSelectedImage;

    [HideInInspector]
    public iGUIButton HelpButton;

    [HideInInspector]
    public iGUILabel LeaderboardHelpLabel;

    [HideInInspector]
    public iGUIListBox LeaderboardList;

    [HideInInspector]
    public iGUILabel LeaderboardTitle;

    /// <summary>
    /// As in the home popup, leaving the guild has an enabled button and a disabled button as two
    /// separate widgets.
    /// </summary>
    [HideInInspector]
    public iGUIButton LeaveGuildButton;

    [HideInInspector]
    public iGUIButton LeaveGuildDisabledButton;

    [HideInInspector]
    public iGUIButton MemberModeActiveButton;

    [HideInInspector]
    public iGUIButton MemberModeInactiveButton;

    [HideInInspector]
    public iGUILabel MinimumBannersLabel;

    [HideInInspector]
    public iGUIButton MyGuildButton;

    [HideInInspector]
    public iGUILabel MyGuildButtonLabel;

    [HideInInspector]
    public iGUIImage MyGuildSelectedImage;

    [HideInInspector]
    public iGUILabel NoEntriesLabel;

    [HideInInspector]
    public iGUIButton OnslaughtButton;

    [HideInInspector]
    public iGUILabel OnslaughtEventName;

    [HideInInspector]
    public iGUILabel OnslaughtStatusMessage;

    [HideInInspector]
    public iGUILabel PlayerGuildBannersLabel;

    [HideInInspector]
    public iGUILabel PlayerGuildEventRankLabel;

    [HideInInspector]
    public iGUIImage PlayerGuildIcon;

    /// <summary>
    /// A container for the player's own guild row, whose icon, name, event rank and banner labels
    /// are kept as fields of their own, apart from LeaderboardList.
    /// </summary>
    [HideInInspector]
    public iGUIContainer PlayerGuildLeaderboardFooter;

    [HideInInspector]
    public iGUILabel PlayerGuildNameLabel;

    [HideInInspector]
    public iGUILabel PreviousResultsLabel;

    [HideInInspector]
    public iGUIButton ReportAbuseButton;

    /// <summary>
    /// Rewards have their own list box, separate from LeaderboardList, and ClaimButton is a single
    /// button with no disabled twin, unlike the leave and settings buttons.
    /// </summary>
    [HideInInspector]
    public iGUIListBox RewardList;

    [HideInInspector]
    public iGUILabel RewardsTitle;

    [HideInInspector]
    public iGUIContainer TabNavigationContainer;

    [HideInInspector]
    public iGUILabel TitleLabel;
}
