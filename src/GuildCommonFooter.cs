using System.Collections;
using iGUI;

/// <summary>
/// Base of the guild popups that share the footer (guild home, chat and guild war): the tabs
/// between them, the applications button with its badge, the leave-guild button and the settings
/// button, each with a disabled twin. It also leaves the guild (or withdraws an application) and
/// reports the shown guild for abuse. Subclasses call SetupElements with their footer elements
/// when they are ready to show, and set _guildData to the guild they show.
/// </summary>
public class GuildCommonFooter : PopupView
{
    protected enum GUILD_TAB
    {
        GUILD_HOME,
        GUILD_CHAT,
        GUILD_ONSLAUGHT,
        HIDE            // The tabs are hidden (outsider view, applications list)
    }

    private const string GUILD_HOME_TAB_STRING = "GUILD_HOME_TITLE";
    private const string GUILD_CHAT_TAB_STRING = "GUILD_CHAT_TITLE";
    private const string GUILD_WAR_TAB_STRING = "GUILD_WAR_TITLE";
    private const string GUILD_HOME_LEAVE_GUILD_BUTTON_STRING = "GUILD_HOME_LEAVE_GUILD_BUTTON";
    private const string GUILD_HOME_SETTINGS_BUTTON_STRING = "GUILD_HOME_SETTINGS_BUTTON";
    private const string GUILD_HOME_APPLICATIONS_BUTTON_STRING = "GUILD_HOME_APPLICATIONS_BUTTON";

    private const string GUILD_LEAVE_CONFIRMATION_TITLE_STRING = "GUILD_LEAVE_CONFIRMATION_TITLE";
    private const string GUILD_LEAVE_CONFIRMATION_MESSAGE_STRING = "GUILD_LEAVE_CONFIRMATION_MESSAGE";
    private const string GUILD_LEAVE_CONFIRMATION_LEADER_TITLE_STRING = "GUILD_LEAVE_CONFIRMATION_LEADER_TITLE";
    private const string GUILD_LEAVE_CONFIRMATION_LEADER_MESSAGE_STRING = "GUILD_LEAVE_CONFIRMATION_LEADER_MESSAGE";
    private const string GUILD_LAST_MEMBER_LEAVE_TITLE_STRING = "GUILD_LAST_MEMBER_LEAVE_TITLE";
    private const string GUILD_LAST_MEMBER_LEAVE_MESSAGE_STRING = "GUILD_LAST_MEMBER_LEAVE_MESSAGE";
    private const string GUILD_LAST_MEMBER_LEAVE_CONFIRM_STRING = "GUILD_LAST_MEMBER_LEAVE_CONFIRM";
    private const string GUILD_LAST_MEMBER_LEAVE_CANCEL_STRING = "GUILD_LAST_MEMBER_LEAVE_CANCEL";

    private const string REPORT_ABUSE_SUCCESS_TITLE_STRING = "REPORT_ABUSE_SUCCESS_TITLE";
    private const string REPORT_ABUSE_SUCCESS_MESSAGE_STRING = "REPORT_ABUSE_SUCCESS_MESSAGE";
    private const string REPORT_ABUSE_FAILED_TITLE_STRING = "REPORT_ABUSE_FAILED_TITLE";
    private const string REPORT_ABUSE_FAILED_MESSAGE_STRING = "REPORT_ABUSE_FAILED_MESSAGE";

    [Inject]
    protected GuildHelper _guildHelper;
    [Inject]
    private LeaveGuildService _leaveGuildService;

    /// <summary>
    /// The guild the popup shows: the player's own, or another one an outsider looks at.
    /// </summary>
    protected GuildDO _guildData;

    private GUILD_TAB _currentTab;

    private iGUIContainer _tabNavigationContainer;
    private iGUIContainer _applicationsButtonContainer;
    private iGUIButton _applicationsDisabledButton;
    private iGUILabel _applicationsBadgeLabel;
    private iGUIButton _leaveGuildButton;
    private iGUIButton _leaveGuildDisabledButton;
    private iGUIImage _myGuildSelectedImage;
    private iGUIImage _chatSelectedImage;
    private iGUIImage _guildWarSelectedImage;
    private iGUIButton _guildSettingsButton;
    private iGUIButton _disabledGuildSettingsButton;

    protected void SetupElements(iGUIContainer tabNavigationContainer,
                                 iGUIContainer applicationsButtonContainer,
                                 iGUIButton applicationsDisabledButton,
                                 iGUILabel applicationsBadgeLabel,
                                 iGUIButton leaveGuildButton,
                                 iGUIButton leaveGuildDisabledButton,
                                 iGUILabel myGuildButtonLabel,
                                 iGUIImage myGuildSelectedImage,
                                 iGUILabel chatButtonLabel,
                                 iGUIImage chatSelectedImage,
                                 iGUILabel guildWarButtonLabel,
                                 iGUIImage guildWarSelectedImage,
                                 iGUIButton myGuildButton,
                                 iGUIButton chatButton,
                                 iGUIButton guildWarButton,
                                 iGUIButton guildSettingsButton,
                                 iGUIButton disabledGuildSettingsButton,
                                 GUILD_TAB currentTab)
    {
        _tabNavigationContainer = tabNavigationContainer;
        _applicationsButtonContainer = applicationsButtonContainer;
        _applicationsDisabledButton = applicationsDisabledButton;
        _applicationsBadgeLabel = applicationsBadgeLabel;
        _leaveGuildButton = leaveGuildButton;
        _leaveGuildDisabledButton = leaveGuildDisabledButton;
        _myGuildSelectedImage = myGuildSelectedImage;
        _chatSelectedImage = chatSelectedImage;
        _guildWarSelectedImage = guildWarSelectedImage;
        _guildSettingsButton = guildSettingsButton;
        _disabledGuildSettingsButton = disabledGuildSettingsButton;

        myGuildButtonLabel.label.text = _localizationManager.Localize(GUILD_HOME_TAB_STRING);
        chatButtonLabel.label.text = _localizationManager.Localize(GUILD_CHAT_TAB_STRING);
        guildWarButtonLabel.label.text = _localizationManager.Localize(GUILD_WAR_TAB_STRING);
        leaveGuildButton.label.text = _localizationManager.Localize(GUILD_HOME_LEAVE_GUILD_BUTTON_STRING);
        leaveGuildDisabledButton.label.text = leaveGuildButton.label.text;
        guildSettingsButton.label.text = _localizationManager.Localize(GUILD_HOME_SETTINGS_BUTTON_STRING);
        disabledGuildSettingsButton.label.text = guildSettingsButton.label.text;
        applicationsDisabledButton.label.text = _localizationManager.Localize(GUILD_HOME_APPLICATIONS_BUTTON_STRING);

        myGuildButton.clickUpCallback = OnMyGuildTab;
        chatButton.clickUpCallback = OnChatTab;
        guildWarButton.clickUpCallback = OnGuildWarTab;
        guildSettingsButton.clickUpCallback = OnGuildSettings;

        _currentTab = currentTab;
        ShowTabNavigationButtons(currentTab);
        ShowGuildSettingsButton();
    }

    /// <summary>
    /// HIDE hides the tabs; any other tab shows them with that tab marked as selected.
    /// </summary>
    protected void ShowTabNavigationButtons(GUILD_TAB selectedTab)
    {
        _tabNavigationContainer.enabled = selectedTab != GUILD_TAB.HIDE;
        _myGuildSelectedImage.enabled = selectedTab == GUILD_TAB.GUILD_HOME;
        _chatSelectedImage.enabled = selectedTab == GUILD_TAB.GUILD_CHAT;
        _guildWarSelectedImage.enabled = selectedTab == GUILD_TAB.GUILD_ONSLAUGHT;
    }

    /// <summary>
    /// Shows the applications button with the number of pending applications on its badge, or its
    /// disabled twin (while the applications are shown, or for a guild the player looks at from
    /// outside).
    /// </summary>
    protected void ShowApplicationsButton(bool disabled)
    {
        int pendingRequests = _guildData != null ? _guildData.PendingRequests.Count : 0;

        _applicationsButtonContainer.enabled = !disabled;
        _applicationsDisabledButton.enabled = disabled;
        _applicationsBadgeLabel.enabled = !disabled && pendingRequests > 0;
        _applicationsBadgeLabel.label.text = pendingRequests.ToString();
    }

    /// <summary>
    /// Only a member of the shown guild can leave it; others see the disabled twin.
    /// </summary>
    protected void ShowLeaveGuildButton()
    {
        bool canLeave = IsPlayersGuild() && _guildHelper.IsPlayerAGuildMember();
        _leaveGuildButton.enabled = canLeave;
        _leaveGuildDisabledButton.enabled = !canLeave;
    }

    /// <summary>
    /// Members open the settings of their own guild (recruits see them without saving).
    /// </summary>
    protected void ShowGuildSettingsButton()
    {
        bool canOpenSettings = IsPlayersGuild() && _guildHelper.IsPlayerAGuildMember();
        _guildSettingsButton.enabled = canOpenSettings;
        _disabledGuildSettingsButton.enabled = !canOpenSettings;
    }

    private bool IsPlayersGuild()
    {
        // Before a subclass sets the guild it shows, the footer stands for the player's own guild.
        return _domain.Player.Guild != null && (_guildData == null || _guildData.Id == _domain.Player.Guild.Id);
    }

    #region Tabs

    private void OnMyGuildTab(iGUIElement caller)
    {
        GoToTab<GuildHomePopupView>(GUILD_TAB.GUILD_HOME);
    }

    private void OnChatTab(iGUIElement caller)
    {
        GoToTab<GuildChatPopupView>(GUILD_TAB.GUILD_CHAT);
    }

    private void OnGuildWarTab(iGUIElement caller)
    {
        GoToTab<GuildWarPopupView>(GUILD_TAB.GUILD_ONSLAUGHT);
    }

    /// <summary>
    /// The selected tab does nothing; another one replaces this popup with its own.
    /// </summary>
    private void GoToTab<TView>(GUILD_TAB tab) where TView : IView, new()
    {
        if (tab == _currentTab)
        {
            return;
        }

        AudioPoolSystem.Instance.PlayUITabSound();
        Destroy();
        UIC.ShowView<TView>(null, true, null, BusyOverlay.BusyOverlayMode.darkenedScreen, 0f);
    }

    private void OnGuildSettings(iGUIElement caller)
    {
        AudioPoolSystem.Instance.PlayUIBigButtonClick();
        Destroy();
        // The create popup shows the settings of the player's guild to its members.
        UIC.ShowView<GuildCreatePopupView>(null, true, null, BusyOverlay.BusyOverlayMode.darkenedScreen, 0f);
    }

    #endregion

    #region Leave guild

    /// <summary>
    /// Asks before leaving: the last member's leave ends the guild, and a leader gets a warning of
    /// their own.
    /// </summary>
    protected void OnLeaveGuild(iGUIElement caller)
    {
        AudioPoolSystem.Instance.PlayUIBigButtonClick();

        if (_guildData.Members.Count <= 1)
        {
            _messageManager.ShowConfirmMessage(_localizationManager.Localize(GUILD_LAST_MEMBER_LEAVE_TITLE_STRING),
                                               _localizationManager.LocalizeAndFormat(GUILD_LAST_MEMBER_LEAVE_MESSAGE_STRING, _guildData.Name),
                                               OnLeaveConfirm,
                                               null,
                                               GUILD_LAST_MEMBER_LEAVE_CONFIRM_STRING,
                                               GUILD_LAST_MEMBER_LEAVE_CANCEL_STRING);
        }
        else if (_guildHelper.GetGuildRank() == GuildRank.LEADER)
        {
            _messageManager.ShowConfirmMessage(_localizationManager.Localize(GUILD_LEAVE_CONFIRMATION_LEADER_TITLE_STRING),
                                               _localizationManager.LocalizeAndFormat(GUILD_LEAVE_CONFIRMATION_LEADER_MESSAGE_STRING, _guildData.Name),
                                               OnLeaveConfirm);
        }
        else
        {
            _messageManager.ShowConfirmMessage(_localizationManager.Localize(GUILD_LEAVE_CONFIRMATION_TITLE_STRING),
                                               _localizationManager.LocalizeAndFormat(GUILD_LEAVE_CONFIRMATION_MESSAGE_STRING, _guildData.Name),
                                               OnLeaveConfirm);
        }
    }

    /// <summary>
    /// Leaves the player's guild, or withdraws the player's application to it.
    /// </summary>
    protected void OnLeaveConfirm()
    {
        AsyncBlockInput(null, BusyOverlay.BusyOverlayMode.darkenedScreen).Invoke(null);

        _leaveGuildService.Call(new ServiceActions(withLoadingScreen: true, showNoInternetMessage: true, canCancel: true)
                                {
                                    Succeeded = LeaveSuccess,
                                    Completed = () =>
                                    {
                                        UnblockInput();
                                    }
                                });
    }

    private void LeaveSuccess()
    {
        // The guild left is stored as the last known state, so it is not reported later as a kick.
        _guildHelper.PersistGuildEventState();

        Destroy();
        UIC.ShowView<GuildFindPopupView>(null, true, null, BusyOverlay.BusyOverlayMode.darkenedScreen, 0f);
    }

    #endregion

    #region Report abuse

    protected void OnReportAbuse(iGUIElement caller)
    {
        AudioPoolSystem.Instance.PlayUIButtonClick();

        var initParams = new Hashtable();
        initParams.Add("display-state", (int)ReportAbusePopupView.DISPLAY_STATE.GUILD_SEARCH);

        ReportAbusePopupView reportAbusePopupView = UIC.ShowView<ReportAbusePopupView>(initParams,
                                                                                       true,
                                                                                       null,
                                                                                       BusyOverlay.BusyOverlayMode.darkenedScreen,
                                                                                       0f);
        reportAbusePopupView.SetupCallbacks(OnSubmitGuildAbuse);
    }

    private void OnSubmitGuildAbuse(ReportAbusePopupView.AbuseType abuseType)
    {
        Services.SubmitHelp(serviceActions: new ServiceActions(withLoadingScreen: true, showNoInternetMessage: true, canCancel: true)
                            {
                                Succeeded = SubmitHelpSucceded,
                                Failed = SubmitHelpFailed
                            },
                            request: new Protos.HelpRequest
                            {
                                Description = "Guild Name: " + _guildData.Name + ", Id: " + _guildData.Id + ", Description: " + _guildData.Description + ", Message Of The Day: " + _guildData.MessageOfTheDay,
                                Email = string.Empty,
                                IssueType = abuseType.ToString(),
                                ClientSpecs = _client.GetClientSpecs()
                            });
    }

    protected void SubmitHelpSucceded()
    {
        _messageManager.ShowMessage(_localizationManager.Localize(REPORT_ABUSE_SUCCESS_TITLE_STRING),
                                    _localizationManager.Localize(REPORT_ABUSE_SUCCESS_MESSAGE_STRING),
                                    null);
    }

    protected void SubmitHelpFailed(string error)
    {
        this.LogError("SubmitHelp (report abuse) failed: " + error);
        _messageManager.ShowMessage(_localizationManager.Localize(REPORT_ABUSE_FAILED_TITLE_STRING),
                                    _localizationManager.Localize(REPORT_ABUSE_FAILED_MESSAGE_STRING),
                                    null);
    }

    #endregion
}
