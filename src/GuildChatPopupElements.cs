/*
 * Holds the iGUI controls of the guild chat popup as public fields for code to reach by name;
 * there is no behaviour of its own.
 */
using iGUI;
using UnityEngine;

/// <summary>
/// Elements of the guild chat popup (GuildChatV): the chat and event-log lines, the text entry with its send button, the mode buttons and the guild footer (tabs, applications, leave, settings).
/// </summary>
public class GuildChatPopupElements : Elements
{
    /// <summary>
    /// HideInInspector keeps these public, serialized fields out of Unity's inspector.
    /// </summary>
    [HideInInspector]
    public iGUILabel ApplicationsBadgeLabel;

    [HideInInspector]
    public iGUIButton ApplicationsButton;

    [HideInInspector]
    public iGUIContainer ApplicationsButtonContainer;

    /// <summary>
    /// ApplicationsDisabledButton, LeaveGuildDisabledButton and DisabledGuildSettingsButton are the
    /// disabled twins that GuildCommonFooter shows instead of the live control.
    /// </summary>
    [HideInInspector]
    public iGUIButton ApplicationsDisabledButton;

    [HideInInspector]
    public iGUIButton ChatButton;

    [HideInInspector]
    public iGUILabel ChatButtonLabel;

    [HideInInspector]
    public iGUIListBox ChatLinesList;

    [HideInInspector]
    public iGUIButton ChatModeButton;

    /// <summary>
    /// ChatSelectedImage, GuildWarSelectedImage and MyGuildSelectedImage mark the current tab;
    /// GuildCommonFooter enables only the selected tab's image.
    /// </summary>
    [HideInInspector]
    public iGUIImage ChatSelectedImage;

    [HideInInspector]
    public iGUITextfield ChatTextfield;

    [HideInInspector]
    public iGUIButton CloseButton;

    [HideInInspector]
    public iGUIButton DisabledGuildSettingsButton;

    [HideInInspector]
    public iGUILabel DummyMessageLabel;

    [HideInInspector]
    public iGUIButton EventModeButton;

    [HideInInspector]
    public iGUIButton GuildSettingsButton;

    [HideInInspector]
    public iGUIButton GuildWarButton;

    [HideInInspector]
    public iGUILabel GuildWarButtonLabel;

    [HideInInspector]
    public iGUIImage GuildWarSelectedImage;

    [HideInInspector]
    public iGUIButton LeaveGuildButton;

    [HideInInspector]
    public iGUIButton LeaveGuildDisabledButton;

    [HideInInspector]
    public iGUIButton MyGuildButton;

    [HideInInspector]
    public iGUILabel MyGuildButtonLabel;

    [HideInInspector]
    public iGUIImage MyGuildSelectedImage;

    [HideInInspector]
    public iGUIButton ReportAbuseButton;

    [HideInInspector]
    public iGUIButton SendButton;

    [HideInInspector]
    public iGUIContainer TabNavigationContainer;

    [HideInInspector]
    public iGUILabel TitleLabel;
}
