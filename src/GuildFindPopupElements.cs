/*
 * Holds the iGUI widgets of the guild finder popup as public fields with no behaviour of their
 * own. HideInInspector hides each one from the Unity Inspector, while it stays public for code to
 * reach. Which of the paired widgets are shown at a given time is decided by the code that uses
 * the class.
 */
using iGUI;
using UnityEngine;

/// <summary>
/// Elements of the guild finder popup (GuildFindV): the name search, the list of found or recommended guilds, the create button and the applications badge.
/// </summary>
public class GuildFindPopupElements : Elements
{
    [HideInInspector]
    public iGUIContainer ApplicationsBadgeContainer;

    [HideInInspector]
    public iGUILabel ApplicationsBadgeLabel;

    [HideInInspector]
    public iGUIButton BackButton;

    [HideInInspector]
    public iGUIButton BackButton2;

    [HideInInspector]
    public iGUIButton CancelRequestButton;

    [HideInInspector]
    public iGUIButton CloseButton;

    [HideInInspector]
    public iGUIButton CreateGuildButton;

    /// <summary>
    /// The enabled and disabled applications buttons are two separate widgets, not two states of
    /// one button.
    /// </summary>
    [HideInInspector]
    public iGUIButton DisabledApplicationsButton;

    [HideInInspector]
    public iGUIButton EnabledApplicationsButton;

    [HideInInspector]
    public iGUIButton FindGuildButton;

    [HideInInspector]
    public iGUILabel GuildEmblemLabel;

    [HideInInspector]
    public iGUIContainer GuildFindPopupContainer;

    /// <summary>
    /// GuildListDO keeps recommended guilds and search results in two separate lists that both
    /// start empty, while this popup has only this one list box for guilds.
    /// </summary>
    [HideInInspector]
    public iGUIListBox GuildList;

    [HideInInspector]
    public iGUILabel GuildNameLabel;

    [HideInInspector]
    public iGUITextfield GuildNameTextfield;

    [HideInInspector]
    public iGUILabel InstructionalLabel;

    [HideInInspector]
    public iGUILabel LanguageLabel;

    [HideInInspector]
    public iGUILabel ListBoxTitleLabel;

    [HideInInspector]
    public iGUILabel MinimumLevelLabel;

    [HideInInspector]
    public iGUILabel NoResultsBottomLabel;

    [HideInInspector]
    public iGUIContainer NoResultsContainer;

    [HideInInspector]
    public iGUILabel NoResultsTopLabel;

    [HideInInspector]
    public iGUILabel StatusLabel;

    [HideInInspector]
    public iGUILabel TitleLabel;

    [HideInInspector]
    public iGUILabel TopLeftBodyLabel;

    [HideInInspector]
    public iGUILabel TopLeftTitleLabel;

    [HideInInspector]
    public iGUILabel TopRightTitleLabel;
}
