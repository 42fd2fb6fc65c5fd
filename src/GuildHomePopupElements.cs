/*
 * Holds the iGUI widgets of the guild home popup as public fields with no behaviour of their own,
 * each hidden from the Unity Inspector by HideInInspector but public for code to use. Several
 * actions come as enabled and disabled pairs: applications, guild settings, join and leave. The
 * tab bar of my guild, chat and guild war buttons, each with a label and a selected image, uses
 * the same field names in GuildWarPopupElements.
 */
using iGUI;
using UnityEngine;

/// <summary>
/// Elements of the guild home popup (GuildHomeV): the guild's name, status, icon, description and message of the day, the member (or application) list, the join, cancel and back buttons and the guild footer.
/// </summary>
public class GuildHomePopupElements : Elements
{
    [HideInInspector]
    public iGUIButton ApplicationsBackButton;

    [HideInInspector]
    public iGUILabel ApplicationsBadgeLabel;

    [HideInInspector]
    public iGUIButton ApplicationsButton;

    [HideInInspector]
    public iGUIContainer ApplicationsButtonContainer;

    [HideInInspector]
    public iGUIButton ApplicationsDisabledButton;

    [HideInInspector]
    public iGUIButton BackButton;

    [HideInInspector]
    public iGUIButton CancelRequestButton;

    [HideInInspector]
    public iGUIButton ChatButton;

    [HideInInspector]
    public iGUILabel ChatButtonLabel;

    [HideInInspector]
    public iGUIImage ChatSelectedImage;

    [HideInInspector]
    public iGUIButton CloseButton;

    [HideInInspector]
    public iGUIButton DisabledGuildSettingsButton;

    [HideInInspector]
    public iGUIButton DisabledJoinGuildButton;

    [HideInInspector]
    public iGUILabel GuildDescriptionLabel;

    [HideInInspector]
    public iGUILabel GuildDescriptionTitleLabel;

    /// <summary>
    /// GuildDO.Icon is an int index, and GuildIconListDO.GetIconAtIndex turns it into a texture
    /// path, giving the path of emblem 1 for 0 or for anything above 16.
    /// </summary>
    [HideInInspector]
    public iGUIImage GuildIcon;

    /// <summary>
    /// GuildDO keeps members and pending requests as two lists of different types, GuildMemberDO
    /// and GuildPendingJoinRequestDO, yet this popup has only one list box.
    /// </summary>
    [HideInInspector]
    public iGUIListBox GuildMemberList;

    [HideInInspector]
    public iGUILabel GuildNameLabel;

    [HideInInspector]
    public iGUIButton GuildSettingsButton;

    /// <summary>
    /// This is a label, so each of the three GuildStatus values has to be turned into text to be
    /// shown here.
    /// </summary>
    [HideInInspector]
    public iGUILabel GuildStatusLabel;

    [HideInInspector]
    public iGUILabel GuildWarAnnouncementLabel;

    [HideInInspector]
    public iGUIButton GuildWarButton;

    [HideInInspector]
    public iGUILabel GuildWarButtonLabel;

    [HideInInspector]
    public iGUIImage GuildWarSelectedImage;

    [HideInInspector]
    public iGUIButton JoinGuildButton;

    [HideInInspector]
    public iGUILabel LastLoginTimeTitle;

    [HideInInspector]
    public iGUIButton LeaveGuildButton;

    [HideInInspector]
    public iGUIButton LeaveGuildDisabledButton;

    [HideInInspector]
    public iGUILabel MemberCountLabel;

    [HideInInspector]
    public iGUILabel MemberLevelLabel;

    [HideInInspector]
    public iGUILabel MemberNameLabel;

    [HideInInspector]
    public iGUILabel MemberTitleLabel;

    [HideInInspector]
    public iGUILabel MessageOfTheDayLabel;

    [HideInInspector]
    public iGUILabel MessageOfTheDayTitleLabel;

    [HideInInspector]
    public iGUIButton MyGuildButton;

    [HideInInspector]
    public iGUILabel MyGuildButtonLabel;

    [HideInInspector]
    public iGUIImage MyGuildSelectedImage;

    [HideInInspector]
    public iGUIButton ReportAbuseButton;

    [HideInInspector]
    public iGUIContainer TabNavigationContainer;

    [HideInInspector]
    public iGUILabel TitleLabel;
}
