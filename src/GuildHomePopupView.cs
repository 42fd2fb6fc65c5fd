/*
 * Drives a guild popup that shows one guild's name, status, description, message of the day and
 * icon, above a scrolling list of either its members or its pending join requests. Loading fetches
 * a row object pool and reports readiness through a waiter. When the view is ready, transition
 * info decides whether the player sees another guild as a non-member, their own guild, or its
 * applications, and ChangeDisplayState sets the buttons to match. Row actions confirm where
 * needed, block input and call a guild service. After a SUCCESS response code they re-read
 * _domain.Player.Guild and rebuild the list. Hiding returns the rows to the pool and releases
 * loaded textures.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class GuildHomePopupView : GuildCommonFooter
{
    #region Consts
    /// <summary>
    /// Prefab name handed to SetPrefab in UIC_Initialize, so it must be set before base
    /// initialization loads the view.
    /// </summary>
    private const string GUILD_HOME_POPUP = "GuildHomeV";

    // Localized string constants

    private const string GUILD_HOME_TITLE = "GUILD_HOME_TITLE";

    private const string GUILD_HOME_GUILD_DESCRIPTION_TITLE_STRING = "GUILD_HOME_GUILD_DESCRIPTION_TITLE";
    private const string GUILD_HOME_MEMBER_COUNT_STRING = "GUILD_HOME_MEMBER_COUNT_STRING";
    /// <summary>
    /// Formatted in ChangeDisplayState with the pending request count and the constant 10 as
    /// arguments, while the member count key gets the member count and 30.
    /// </summary>
    private const string GUILD_HOME_APPICATION_COUNT_STRING = "GUILD_HOME_APPLICATION_COUNT_STRING";

    private const string GUILD_HOME_MEMBER_LEVEL_STRING = "GUILD_HOME_MEMBER_LEVEL";
    private const string GUILD_HOME_MEMBER_NAME_STRING = "GUILD_HOME_MEMBER_NAME";
    private const string GUILD_HOME_MEMBER_TITLE_STRING = "GUILD_HOME_MEMBER_TITLE";
    private const string GUILD_HOME_MEMBER_GUILD_XP_STRING = "GUILD_HOME_MEMBER_GUILD_XP";
    private const string GUILD_LAST_LOGIN_TITLE_STRING = "GUILD_LAST_LOGIN_TITLE";

    private const string GUILD_HOME_LEAVE_GUILD_BUTTON_STRING = "GUILD_HOME_LEAVE_GUILD_BUTTON";
    private const string GUILD_HOME_SETTINGS_BUTTON_STRING = "GUILD_HOME_SETTINGS_BUTTON";
    private const string GUILD_HOME_APPLICATIONS_BUTTON_STRING = "GUILD_HOME_APPLICATIONS_BUTTON";
    private const string GUILD_HOME_JOIN_BUTTON_STRING = "GUILD_HOME_JOIN_BUTTON";
    private const string GUILD_HOME_APPLY_BUTTON_STRING = "GUILD_HOME_APPLY_BUTTON";
    /// <summary>
    /// Used for the cancel request button label, which only appears in the NON_MEMBER state when
    /// the player already has a request open with this guild.
    /// </summary>
    private const string GUILD_HOME_CANCEL_REQUEST_STRING = "GUILD_FIND_CANCEL_REQUEST";
    private const string GUILD_HOME_REPORT_ABUSE_BUTTON_STRING = "GUILD_HOME_REPORT_ABUSE_BUTTON";

    private const string GUILD_MEMBER_DUEL_BUTTON_STRING = "GUILD_MEMBER_DUEL_BUTTON";
    private const string GUILD_MEMBER_PROMOTE_BUTTON_STRING = "GUILD_MEMBER_PROMOTE_BUTTON";
    private const string GUILD_MEMBER_DEMOTE_BUTTON_STRING = "GUILD_MEMBER_DEMOTE_BUTTON";
    private const string GUILD_MEMBER_KICK_BUTTON_STRING = "GUILD_MEMBER_KICK_BUTTON";
    private const string GUILD_MEMBER_ACCEPT_BUTTON_STRING = "GUILD_MEMBER_ACCEPT_BUTTON";
    private const string GUILD_MEMBER_DENY_BUTTON_STRING = "GUILD_MEMBER_DENY_BUTTON";
    private const string GUILD_MEMBER_PENDING_STRING = "GUILD_MEMBER_PENDING";
    private const string GUILD_APPLICATION_INFO_BUTTON_STRING = "GUILD_APPLICATION_INFO_BUTTON";

    private const string GUILD_LEAVE_CONFIRMATION_TITLE_STRING = "GUILD_LEAVE_CONFIRMATION_TITLE";
    private const string GUILD_LEAVE_CONFIRMATION_MESSAGE_STRING = "GUILD_LEAVE_CONFIRMATION_MESSAGE";
    private const string GUILD_LEAVE_CONFIRMATION_LEADER_TITLE_STRING = "GUILD_LEAVE_CONFIRMATION_LEADER_TITLE";
    private const string GUILD_LEAVE_CONFIRMATION_LEADER_MESSAGE_STRING = "GUILD_LEAVE_CONFIRMATION_LEADER_MESSAGE";
    private const string GUILD_CANCEL_CONFIRMATION_TITLE_STRING = "GUILD_CANCEL_CONFIRMATION_TITLE";
    private const string GUILD_CANCEL_CONFIRMATION_MESSAGE_STRING = "GUILD_CANCEL_CONFIRMATION_MESSAGE";

    private const string GUILD_MEMBER_PROMOTE_CONFIRMATION_TITLE_STRING = "GUILD_MEMBER_PROMOTE_CONFIRMATION_TITLE";
    private const string GUILD_MEMBER_PROMOTE_CONFIRMATION_MESSAGE_STRING = "GUILD_MEMBER_PROMOTE_CONFIRMATION_MESSAGE";
    private const string GUILD_PROMOTE_NEW_LEADER_CONFIRMATION_TITLE_STRING = "GUILD_PROMOTE_NEW_LEADER_CONFIRMATION_TITLE";
    private const string GUILD_PROMOTE_NEW_LEADER_CONFIRMATION_MESSAGE_STRING = "GUILD_PROMOTE_NEW_LEADER_CONFIRMATION_MESSAGE";
    private const string GUILD_MEMBER_DEMOTE_CONFIRMATION_TITLE_STRING = "GUILD_MEMBER_DEMOTE_CONFIRMATION_TITLE";
    private const string GUILD_MEMBER_DEMOTE_CONFIRMATION_MESSAGE_STRING = "GUILD_MEMBER_DEMOTE_CONFIRMATION_MESSAGE";
    private const string GUILD_MEMBER_KICK_CONFIRMATION_TITLE_STRING = "GUILD_MEMBER_KICK_CONFIRMATION_TITLE";
    private const string GUILD_MEMBER_KICK_CONFIRMATION_MESSAGE_STRING = "GUILD_MEMBER_KICK_CONFIRMATION_MESSAGE";

    private const string GUILD_APPLICATION_SUCCESS_TITLE_STRING = "GUILD_APPLICATION_SUCCESS_TITLE";
    private const string GUILD_APPLICATION_SUCCESS_MESSAGE_STRING = "GUILD_APPLICATION_SUCCESS_MESSAGE";
    /// <summary>
    /// Shown by OnJoinGuild when the player is already an applicant somewhere, formatted with this
    /// guild's name and the name in _domain.Player.Guild.
    /// </summary>
    private const string ERROR_MULTIPLE_APPLICATIONS_TITLE_STRING = "ERROR_MULTIPLE_APPLICATIONS_TITLE";
    private const string ERROR_MULTIPLE_APPLICATIONS_MESSAGE_STRING = "ERROR_MULTIPLE_APPLICATIONS_MESSAGE";

    private const string GUILD_LAST_MEMBER_LEAVE_TITLE_STRING = "GUILD_LAST_MEMBER_LEAVE_TITLE";
    private const string GUILD_LAST_MEMBER_LEAVE_MESSAGE_STRING = "GUILD_LAST_MEMBER_LEAVE_MESSAGE";
    private const string GUILD_LAST_MEMBER_LEAVE_CONFIRM_STRING = "GUILD_LAST_MEMBER_LEAVE_CONFIRM";
    private const string GUILD_LAST_MEMBER_LEAVE_CANCEL_STRING = "GUILD_LAST_MEMBER_LEAVE_CANCEL";

    /// <summary>
    /// The error keys from here down to the guild-full pair are picked by JoinSuccess according to
    /// the response code the join service stored in _domain.LastGuildResponseCode.
    /// </summary>
    private const string ERROR_GUILD_NOT_FOUND_TITLE_STRING = "ERROR_GUILD_NOT_FOUND_TITLE";
    private const string ERROR_GUILD_NOT_FOUND_MESSAGE_STRING = "ERROR_GUILD_NOT_FOUND_MESSAGE";
    private const string ERROR_GUILD_FULL_TITLE_STRING = "ERROR_GUILD_FULL_TITLE";
    /// <summary>
    /// Key for the guild-full message, paired with ERROR_GUILD_FULL_TITLE_STRING in the GUILD_FULL
    /// case of JoinSuccess.
    /// </summary>
    private const string ERROR_GUILD_FULL_MESSAGE_STIRNG = "ERROR_GUILD_FULL_MESSAGE";
    private const string ERROR_MAX_APPLICATIONS_REACHED_TITLE_STRING = "ERROR_MAX_APPLICATIONS_REACHED_TITLE";
    private const string ERROR_MAX_APPLICATIONS_REACHED_MESSAGE_STRING = "ERROR_MAX_APPLICATIONS_REACHED_MESSAGE";
    private const string GUILD_CREATE_GUILD_MOTD_TITLE_STRING = "GUILD_CREATE_GUILD_MOTD_TITLE";
    private const string GUILD_HOME_GUILD_WAR_ANNOUNCEMENT_STRING = "GUILD_HOME_GUILD_WAR_ANNOUNCEMENT";

    private const string REPORT_ABUSE_SUCCESS_TITLE_STRING = "REPORT_ABUSE_SUCCESS_TITLE";
    private const string REPORT_ABUSE_SUCCESS_MESSAGE_STRING = "REPORT_ABUSE_SUCCESS_MESSAGE";
    private const string REPORT_ABUSE_FAILED_TITLE_STRING = "REPORT_ABUSE_FAILED_TITLE";
    private const string REPORT_ABUSE_FAILED_MESSAGE_STRING = "REPORT_ABUSE_FAILED_MESSAGE";

    /// <summary>
    /// Chooses what the list shows and which buttons are enabled. GUILD_MEMBER and NON_MEMBER list
    /// members; APPLICATIONS lists pending join requests. It is set only through
    /// ChangeDisplayState, so the buttons always get reconfigured alongside it.
    /// </summary>
    private enum DISPLAY_STATE
    {
        GUILD_MEMBER,   // User is a guild member
        NON_MEMBER,     // User is not currently a member of this guild
        APPLICATIONS    // User is viewing pending applications
    }
    /// <summary>
    /// Transition info key whose value is the GuildDO to display. When present, the popup treats
    /// the player as a non-member viewing that guild instead of their own.
    /// </summary>
    public const string OTHER_GUILD_KEY = "other-guild";
    /// <summary>
    /// Only the presence of this transition info key is checked: if set, and OTHER_GUILD_KEY is
    /// absent, the popup opens on the player's own guild in the APPLICATIONS state.
    /// </summary>
    public const string GO_TO_APPLICATIONS = "go-to-applications";
    #endregion

    #region Injected Services
    /// <summary>
    /// Guild services are supplied by injection; each is called with ServiceActions carrying the
    /// success and completion handlers that refresh this view.
    /// </summary>
    [Inject]
    private RankChangeService _rankChangeService;
    [Inject]
    private RemovePlayerService _removePlayerService;
    [Inject]
    private JoinGuildService _joinGuildService;
    [Inject]
    private AcceptJoinService _acceptJoinService;
    [Inject]
    private GetGuildInfoService _getGuildInfoService;
    #endregion

    #region Guild State
    /// <summary>
    /// Pool that supplies and takes back the GameObjects for list rows. It is assigned
    /// asynchronously by CreateSmartObjectPool, so PopulateMemberList and Clean depend on resource
    /// loading having finished.
    /// </summary>
    private SmartObjectPool _guildMemberSmartObjectPool;
    private const string GUILD_MEMBER_SMART = "GuildMemberSmart";
    /// <summary>
    /// Callback handed to UIC_LoadUIResources, held until the pool is ready so the caller only
    /// hears back once list rows can be allocated.
    /// </summary>
    private UIC_Callback savedCallback;
    /// <summary>
    /// Collects readiness signals. It is told to wait for SmartObjectPoolReady and to run
    /// SmartObjectPoolsLoaded when finished.
    /// </summary>
    private readonly Waiter _smartObjectPoolsWaiter = new Waiter();
    /// <summary>
    /// Remembered between DuelCallback and EnemyPlayerSuccess, because the enemy lookup completes
    /// later and the matchmaking state needs this member's Id.
    /// </summary>
    private GuildMemberDO _selectedDuelOpponent;
    /// <summary>
    /// Set when a request's details are opened. The accept, reject and report handlers of the
    /// application popup take no arguments and act on this stored request.
    /// </summary>
    private GuildPendingJoinRequestDO _selectedPendingJoinRequest;

    /// <summary>
    /// Every row taken from the pool by PopulateMemberList is recorded here so CleanMemberListItems
    /// can shut it down and return it before the list is rebuilt or hidden.
    /// </summary>
    private List<GameObject> _guildMemberElementsToClean = new List<GameObject>();

    /// <summary>
    /// Handles for textures loaded into the guild icon. Clean releases each one and empties the
    /// list when the view hides.
    /// </summary>
    protected List<ResourceHandle> _textureHandles = new List<ResourceHandle>();
    private GuildHomePopupView.DISPLAY_STATE _displayState;
    #endregion

    public GuildHomePopupView()
    {
    }

    public override bool UIC_Initialize(UIC_Callback callback)
    {
        SetPrefab(GUILD_HOME_POPUP);
        return base.UIC_Initialize(callback);
    }

    public override bool UIC_Destroy(UIC_Callback callback)
    {

        return base.UIC_Destroy(callback);
    }

    /// <summary>
    /// Typed view of the base _elements, cast on every access. Any element lookup on this view goes
    /// through here.
    /// </summary>
    private GuildHomePopupElements Elements { get { return (GuildHomePopupElements)_elements; } }

    /// <summary>
    /// Completes setup once the prefab is ready. It picks the display state before filling labels,
    /// because ChangeDisplayState reads _guildData's member and request counts. It builds the list
    /// last, after all labels, callbacks and the icon are in place.
    /// </summary>
    public override void UIC_OnReadyToShow()
    {
        base.UIC_OnReadyToShow();

        if (Elements == null)
        {
            this.LogError("Elements is null");
        }
        else if (Elements.CloseButton == null)
        {
            this.LogError("Close Button is null");
        }
        else
        {
            // The close button is wired only when both Elements and the button exist; the null
            // cases are logged instead.
            Elements.CloseButton.clickUpCallback = OnClose;
        }

        // Shared footer and tab setup from GuildCommonFooter, given every tab, applications and
        // leave control, with GUILD_HOME as the active tab.
        SetupElements(Elements.TabNavigationContainer, Elements.ApplicationsButtonContainer, Elements.ApplicationsDisabledButton, Elements.ApplicationsBadgeLabel,
                      Elements.LeaveGuildButton, Elements.LeaveGuildDisabledButton, Elements.MyGuildButtonLabel, Elements.MyGuildSelectedImage,
                      Elements.ChatButtonLabel, Elements.ChatSelectedImage, Elements.GuildWarButtonLabel, Elements.GuildWarSelectedImage,
                      Elements.MyGuildButton, Elements.ChatButton, Elements.GuildWarButton,
                      Elements.GuildSettingsButton, Elements.DisabledGuildSettingsButton,
                      GUILD_TAB.GUILD_HOME);

        Elements.TitleLabel.label.text = _localizationManager.Localize(GUILD_HOME_TITLE);

        // Determine if this guild is already my guild
        if (HasTransitionInfoItem(OTHER_GUILD_KEY))
        {
            // The `as` cast yields null for a missing or non-GuildDO value, and the null case is
            // logged.
            GuildDO guildData = GetTransitionInfoItem(OTHER_GUILD_KEY) as GuildDO;

            if (guildData == null)
            {
                this.LogError("TransitionInfo contains null value for key " + OTHER_GUILD_KEY);
            }
            _guildData = guildData;

            // Guilds that accept applications only get an Apply label; all other statuses get
            // Join. Both the enabled and disabled join buttons take the same text.
            if (_guildData.Status == GuildStatus.APPLICATION_ONLY)
            {
                SetJoinButtonLabel(_localizationManager.Localize(GUILD_HOME_APPLY_BUTTON_STRING));
            }
            else
            {
                SetJoinButtonLabel(_localizationManager.Localize(GUILD_HOME_JOIN_BUTTON_STRING));
            }

            ChangeDisplayState(DISPLAY_STATE.NON_MEMBER);
        }
        else
        {
            // Without OTHER_GUILD_KEY the popup shows the player's own guild. A null guild is
            // logged, and _guildData is still taken from _domain.Player.Guild.
            if (_domain.Player.Guild == null)
            {
                // This shouldn't ever happen.
                this.LogError("User is not a guild member.  This UI should not have been shown.");
            }

            _guildData = _domain.Player.Guild;

            if (HasTransitionInfoItem(GO_TO_APPLICATIONS))
            {
                ChangeDisplayState(DISPLAY_STATE.APPLICATIONS);
            }
            else
            {
                ChangeDisplayState(DISPLAY_STATE.GUILD_MEMBER);
            }
        }

        // Runs after ChangeDisplayState, so this replaces whatever that state chose for the
        // applications button with false for the initial display.
        ShowApplicationsButton(false);
        ShowLeaveGuildButton();

        // Click handlers are assigned after the display state is chosen. ChangeDisplayState only
        // toggles enabled flags and never reads these callbacks.
        Elements.LeaveGuildButton.clickUpCallback = OnLeaveGuild;
        Elements.BackButton.clickUpCallback = OnBack;
        Elements.ApplicationsBackButton.clickUpCallback = OnBack;
        Elements.JoinGuildButton.clickUpCallback = OnJoinGuild;
        Elements.CancelRequestButton.clickUpCallback = OnCancelRequest;
        Elements.ApplicationsButton.clickUpCallback = OnApplications;
        Elements.ReportAbuseButton.clickUpCallback = OnReportAbuse;

        Elements.GuildNameLabel.label.text = _guildData.Name;
        // The status enum is turned into a localization key by GuildHelper before localizing, so
        // each status shows translated text.
        Elements.GuildStatusLabel.label.text = _localizationManager.Localize(GuildHelper.GetLocKeyForGuildStatus(_guildData.Status));

        Elements.GuildDescriptionTitleLabel.label.text = _localizationManager.Localize(GUILD_HOME_GUILD_DESCRIPTION_TITLE_STRING);
        Elements.GuildDescriptionLabel.label.text = _guildData.Description;

        Elements.MessageOfTheDayTitleLabel.label.text = _localizationManager.Localize(GUILD_CREATE_GUILD_MOTD_TITLE_STRING);
        Elements.MessageOfTheDayLabel.label.text = _guildData.MessageOfTheDay;

        Elements.GuildWarAnnouncementLabel.label.text = _localizationManager.Localize(GUILD_HOME_GUILD_WAR_ANNOUNCEMENT_STRING);

        Elements.MemberLevelLabel.label.text = _localizationManager.Localize(GUILD_HOME_MEMBER_LEVEL_STRING);
        Elements.MemberNameLabel.label.text = _localizationManager.Localize(GUILD_HOME_MEMBER_NAME_STRING);
        Elements.MemberTitleLabel.label.text = _localizationManager.Localize(GUILD_HOME_MEMBER_TITLE_STRING);
        Elements.LastLoginTimeTitle.label.text = _localizationManager.Localize(GUILD_LAST_LOGIN_TITLE_STRING);
        Elements.CancelRequestButton.label.text = _localizationManager.Localize(GUILD_HOME_CANCEL_REQUEST_STRING);

        // Looks up the icon by the guild's icon index and loads it into GuildIcon. The resulting
        // handle is added to _textureHandles so Clean can release it.
        ResourceCacheUtil.LoadTextureIntoIGUIImage(_domain.GuildIconList.GetIconAtIndex(_guildData.Icon), Elements.GuildIcon, _textureHandles, null, null, true);

        // initialize scrollbar
        Injector.Instance.Get<IPlatformSupportPlugin>().PrepareVerticalScrollbarCommonStyle(this);
        
        // Fills the list using _guildMemberSmartObjectPool, which UIC_LoadUIResources must already
        // have obtained.
        PopulateMemberList();
    }

    /// <summary>
    /// Returns true right away after starting pool creation; the saved callback is invoked later,
    /// when the pool arrives. If base loading fails, false is returned and the callback is never
    /// called.
    /// </summary>
    public override bool UIC_LoadUIResources(UIC_Callback callback = null)
    {
        if (!base.UIC_LoadUIResources())
        {
            return false;
        }
        
        // Saved before the waiter and pool request are set up so SmartObjectPoolsLoaded has the
        // callback even if the pool reports back at once.
        savedCallback = callback;
        
        // Registers SmartObjectPoolReady as the only awaited step; when it is marked called, the
        // waiter runs SmartObjectPoolsLoaded.
        _smartObjectPoolsWaiter
            .Wait(SmartObjectPoolReady)
            .OnFinished(SmartObjectPoolsLoaded);

        CreateSmartObjectPool(GUILD_MEMBER_SMART, SmartObjectPoolReady);

        return true;
    }
    
    /// <summary>
    /// Runs when the waiter finishes and reports success to the caller of UIC_LoadUIResources; a
    /// null callback is simply skipped.
    /// </summary>
    private void SmartObjectPoolsLoaded()
    {
        if (savedCallback != null)
        {
            savedCallback.Invoke(this, true); 
        }
    }

    /// <summary>
    /// Asks SmartObjectPool for a pool of the given resource type and, in its callback, stores the
    /// pool in _guildMemberSmartObjectPool whatever type was requested, then calls the supplied
    /// ready callback.
    /// </summary>
    public void CreateSmartObjectPool(string smartObjectResourceType, Action smartObjectPoolReadyCallback)
    {
        SmartObjectPool.GetOrCreateSmartObjectPool(smartObjectResourceType, (pool) =>
        {
            _guildMemberSmartObjectPool = pool;
            smartObjectPoolReadyCallback();
        });
    }
    
    /// <summary>
    /// Marks this step as done on the waiter, which is what triggers SmartObjectPoolsLoaded.
    /// </summary>
    private void SmartObjectPoolReady()
    {
        _smartObjectPoolsWaiter.Called(SmartObjectPoolReady);
    }

    /// <summary>
    /// Reports guild data readiness to the same waiter under its own method key, and is called by
    /// UpdateGuildData once the data is fresh.
    /// </summary>
    private void GuildDataRefreshed()
    {
        _smartObjectPoolsWaiter.Called(GuildDataRefreshed);
    }

    /// <summary>
    /// Passed as the final callback to every row's Initialize; it does nothing when a row invokes
    /// it.
    /// </summary>
    private void SmartElementCallback()
    {
    }
    
    public override bool UIC_Show(UIC_Callback callback = null)
    {
        return base.UIC_Show(callback);
    }

    /// <summary>
    /// Cleans rows, pool contents and textures before the base hide.
    /// </summary>
    public override bool UIC_Hide(UIC_Callback callback)
    {
        Clean();
        return base.UIC_Hide(callback);
    }

    /// <summary>
    /// Clicking outside the popup behaves exactly like the close button, including the close sound
    /// and Destroy.
    /// </summary>
    public override void UIC_OnScrimClicked()
    {
        OnClose(null);
    }

    public override void UIC_OnRevealed()
    {
        base.UIC_OnRevealed();
    }

    public override void UIC_OnOccluded(IView occludedBy)
    {
        base.UIC_OnOccluded(occludedBy);
    }
    
    /// <summary>
    /// Reuses the cached guild when GuildCacheTimestamp is not stale. Otherwise it calls
    /// GetGuildInfoService with a loading screen and reports GuildDataRefreshed in Completed, so
    /// the signal fires on any finish of the call, not only success.
    /// </summary>
    private void UpdateGuildData()
    {
        // Refresh the current guild data to see if there are any pending requests
        if (!_domain.Player.GuildCacheTimestamp.IsCacheStale())
        {
            // The cache isn't stale, so we can just use the data we already have
            GuildDataRefreshed();
        }
        else
        {
            ServiceActions serviceActions = new ServiceActions(withLoadingScreen: true,
                showNoInternetMessage:true,
                canCancel:true)
            {
                Completed = () =>
                {
                    GuildDataRefreshed();
                }
            };
                
            _getGuildInfoService.Call(serviceActions);
        }
    }
    
    /// <summary>
    /// Rebuilds the list from scratch: old rows go back to the pool first. In APPLICATIONS each
    /// pending request becomes a row. Otherwise members are sorted by level, and their buttons are
    /// gated by display state, the viewer's rank and the member's rank. It ends by refreshing
    /// layout and scrolling to the top.
    /// </summary>
    private void PopulateMemberList()
    {
        CleanMemberListItems();

        // Toggled after each row, so successive rows receive false, true, false, true as the flag
        // passed to Initialize.
        bool first = false;

        if (_displayState == DISPLAY_STATE.APPLICATIONS) // If we are reviewing current applications show them in this list
        {
            foreach (GuildPendingJoinRequestDO pendingRequest in _guildData.PendingRequests)
            {
                GameObject guildMemberGameObject = _guildMemberSmartObjectPool.GetElement();
                // Each pooled GameObject is pushed into GuildMemberList, and its
                // GuildMemberSmartElements component is returned for setup.
                GuildMemberSmartElements guildMemberElements = SmartObjectUtil.PushListItemWithAllocatedElement<GuildMemberSmartElements>(Elements.GuildMemberList, guildMemberGameObject, -2);

                string acceptButtonText = _localizationManager.Localize(GUILD_MEMBER_ACCEPT_BUTTON_STRING);
                string denyButtonText = _localizationManager.Localize(GUILD_MEMBER_DENY_BUTTON_STRING);
                string pendingText = _localizationManager.Localize(GUILD_MEMBER_PENDING_STRING);
                string appicationInfoText = _localizationManager.Localize(GUILD_APPLICATION_INFO_BUTTON_STRING);

                // The rank flag is true for any viewer rank other than MEMBER. Accept, deny and
                // view-details route back to this class, with the row's request as argument.
                guildMemberElements.Initialize(pendingRequest, 
                                               acceptButtonText, 
                                               denyButtonText, 
                                               appicationInfoText, 
                                               pendingText, 
                                               _guildHelper.GetGuildRank() != GuildRank.MEMBER,
                                               AcceptCallback, 
                                               DenyCallback,
                                               ShowApplicationCallback, 
                                               first, 
                                               SmartElementCallback);

                _guildMemberElementsToClean.Add(guildMemberGameObject);

                first = !first;
            }
        }
        else
        {
            // Outside the GUILD_MEMBER state the viewer is treated as NOT_MEMBER, so the
            // rank-based buttons below stay hidden for guilds viewed from outside.
            GuildRank displayRank = GuildRank.NOT_MEMBER;

            if (_displayState == DISPLAY_STATE.GUILD_MEMBER)
            {
                displayRank = _guildHelper.GetGuildRank();
            }

            // Sorting a copy leaves _guildData.Members in its original order. The negated
            // comparison sorts by descending level, so levels 12, 40 and 7 are listed as 40, 12,
            // 7.
            List<GuildMemberDO> sortedMembers = new List<GuildMemberDO>(_guildData.Members);
            sortedMembers.Sort((a, b) => -(a.PlayerLevel.CompareTo(b.PlayerLevel)));

            foreach (GuildMemberDO guildMember in sortedMembers)
            {
                GameObject guildMemberGameObject = _guildMemberSmartObjectPool.GetElement();
                GuildMemberSmartElements guildMemberElements = SmartObjectUtil.PushListItemWithAllocatedElement<GuildMemberSmartElements>(Elements.GuildMemberList, guildMemberGameObject, -2);

                string rank = _localizationManager.Localize(GuildHelper.GetLocKeyForGuildRank(guildMember.Rank));

                string duelButtonText = _localizationManager.Localize(GUILD_MEMBER_DUEL_BUTTON_STRING);
                // Duel is offered on every row but the player's own, only while viewing the
                // player's own guild. Whether it is clickable comes from the config flag on the
                // next line.
                bool duelButtonVisible = _displayState == DISPLAY_STATE.GUILD_MEMBER && guildMember.Id != _domain.Player.Id;
                bool duelButtonEnabled = _config.GetGuildAllowDuels();

                string promoteButtonText = _localizationManager.Localize(GUILD_MEMBER_PROMOTE_BUTTON_STRING);
                // Only a leader sees promote, and never on another leader's row; an officer row
                // reaches the new-leader confirmation in PromoteCallback.
                bool promoteButtonVisible = _displayState == DISPLAY_STATE.GUILD_MEMBER && displayRank == GuildRank.LEADER && guildMember.Rank != GuildRank.LEADER;

                string demoteButtonText = _localizationManager.Localize(GUILD_MEMBER_DEMOTE_BUTTON_STRING);
                bool demoteButtonVisible = _displayState == DISPLAY_STATE.GUILD_MEMBER && displayRank == GuildRank.LEADER && guildMember.Rank == GuildRank.OFFICER;

                string kickButtonText = _localizationManager.Localize(GUILD_MEMBER_KICK_BUTTON_STRING);
                // Compares GuildRank enum values, so it depends on the declared order of
                // GuildRank: a row is kickable only when the viewer's rank value is higher than
                // the member's, and never on a leader.
                bool kickButtonVisible = _displayState == DISPLAY_STATE.GUILD_MEMBER && displayRank > guildMember.Rank && guildMember.Rank != GuildRank.LEADER;

                bool showGuildXp = _displayState == DISPLAY_STATE.GUILD_MEMBER;

                // Only LastLoginDate is divided by 1000 (division binds tighter than subtraction),
                // and Abs keeps the result non-negative. LastLoginDate 5,000,000 gives 5,000; with
                // a current time of 8,600 the span is 3,600, which is then formatted as a short
                // past-tense string.
                long timespan = System.Math.Abs(_domain.DeviceInfo.ServerAdjustedCurrentTime - guildMember.LastLoginDate / 1000L);
                string lastLoginTime = TimeUtil.ShortTimeStringPastTenseOneTerm(timespan);

                guildMemberElements.Initialize(guildMember,
                                               rank,
                                               lastLoginTime,
                                               duelButtonText,
                                               duelButtonVisible,
                                               duelButtonEnabled,
                                               promoteButtonText,
                                               promoteButtonVisible,
                                               demoteButtonText,
                                               demoteButtonVisible,
                                               kickButtonText,
                                               kickButtonVisible,
                                               showGuildXp,
                                               DuelCallback,
                                               PromoteCallback,
                                               DemoteCallback,
                                               KickCallback,
                                               first,
                                               SmartElementCallback);

                _guildMemberElementsToClean.Add(guildMemberGameObject);

                first = !first;
            }
        }

        // Runs after all rows are added so the list lays out the new content, then resets the
        // scroll to the start.
        Elements.GuildMemberList.refreshRect();
        Elements.GuildMemberList.setScrollPosition(Vector2.zero);
    }

    /// <summary>
    /// Returns rows to the pool before resetting it and emptying the iGUI list, then releases every
    /// loaded texture handle and clears the list so none is released twice.
    /// </summary>
    public void Clean()
    {
        CleanMemberListItems();
        _guildMemberSmartObjectPool.Reset();
        
        Elements.GuildMemberList.removeAll();
        
        foreach (var textureHandle in _textureHandles)
        {
            textureHandle.Release();
        }
        
        _textureHandles.Clear();
    }

    /// <summary>
    /// For each tracked row it detaches the row from its parent, shuts down its element component
    /// and hands it back through CleanElement. Clearing the tracking list afterwards keeps a
    /// rebuild from processing the same rows again.
    /// </summary>
    public void CleanMemberListItems()
    {
        foreach (GameObject element in _guildMemberElementsToClean)
        {
            GuildMemberSmartElements guildMemberSmartElements = element.GetComponent<GuildMemberSmartElements>();

            guildMemberSmartElements.gameObject.transform.parent = null;
            guildMemberSmartElements.Shutdown();
            _guildMemberSmartObjectPool.CleanElement(element);
        }
        
        _guildMemberElementsToClean.Clear();
    }

    #region States

    /// <summary>
    /// Stores the opponent, blocks input and asks for the enemy player. Input is unblocked in
    /// Failed here, or in EnemyPlayerSuccess, rather than in a Completed handler as the guild calls
    /// use.
    /// </summary>
    private void DuelCallback(GuildMemberDO opponent)
    {
        _selectedDuelOpponent = opponent;
        AudioPoolSystem.Instance.PlayUIBigButtonClick();

        // AsyncBlockInput returns a callable that is invoked immediately, so the darkened block is
        // in place before the request is sent.
        AsyncBlockInput(null, BusyOverlay.BusyOverlayMode.darkenedScreen).Invoke(null);

        Action<ServiceActions, Protos.MatchMakingRequest> getEnemyPlayer = Services.GetEnemyPlayer;
        ServiceActions serviceActions = new ServiceActions(
            withLoadingScreen: true,
            showNoInternetMessage: true, canCancel: true)
        {
            Succeeded = EnemyPlayerSuccess,
            Failed = (error) =>
            {
               UnblockInput();
            }
        };

        getEnemyPlayer.Invoke(serviceActions, new Protos.MatchMakingRequest { EnemyPlayerId = opponent.Id });
    }

    /// <summary>
    /// Unblocks input, then enters the matchmaking state with PVP mode and the stored opponent's Id
    /// under the keys "battleMode" and "opponentId".
    /// </summary>
    private void EnemyPlayerSuccess()
    {
        UnblockInput();

        var initParams = new Hashtable();

        initParams.Add("battleMode", BattleMode.PVP);

        initParams.Add("opponentId", _selectedDuelOpponent.Id);

        StateController.Instance.EnterState<BattleMatchmakingScreenState>(initParams, BusyOverlay.BusyOverlayMode.rotatingTips);
    }

    /// <summary>
    /// A leader promoting an officer gets the new-leader confirmation. Any other promotion uses the
    /// ordinary one. Both confirm with OnPromoteConfirm for the same member.
    /// </summary>
    private void PromoteCallback(GuildMemberDO guildMember)
    {
        AudioPoolSystem.Instance.PlayUIBigButtonClick();

        if (_guildHelper.GetGuildRank() == GuildRank.LEADER && guildMember.Rank == GuildRank.OFFICER)
        {
            _messageManager.ShowConfirmMessage(_localizationManager.Localize(GUILD_PROMOTE_NEW_LEADER_CONFIRMATION_TITLE_STRING),
                                               _localizationManager.LocalizeAndFormat(GUILD_PROMOTE_NEW_LEADER_CONFIRMATION_MESSAGE_STRING, guildMember.Name),
                                               () => OnPromoteConfirm(guildMember));
        }
        else
        {
            _messageManager.ShowConfirmMessage(_localizationManager.Localize(GUILD_MEMBER_PROMOTE_CONFIRMATION_TITLE_STRING),
                                               _localizationManager.LocalizeAndFormat(GUILD_MEMBER_PROMOTE_CONFIRMATION_MESSAGE_STRING, guildMember.Name),
                                               () => OnPromoteConfirm(guildMember));
        }
    }

    /// <summary>
    /// Requests the member's rank as the next value in GuildRank's declared order, converted to its
    /// proto form. Input stays blocked until the request's Completed handler runs.
    /// </summary>
    private void OnPromoteConfirm(GuildMemberDO guildMember)
    {
        AsyncBlockInput(null, BusyOverlay.BusyOverlayMode.darkenedScreen).Invoke(null);

        GuildRank newRank = guildMember.Rank + 1;

        _rankChangeService.Call(serviceActions: new ServiceActions(withLoadingScreen: true, showNoInternetMessage: true, canCancel: true)
                                                                    {
                                                                        Succeeded = PromoteSuccess,
                                                                        Completed = () =>
                                                                        {
                                                                            UnblockInput();
                                                                        }
                                                                    },
                                request: new Protos.RankChangeRequest
                                {
                                    PlayerId = guildMember.Id,
                                    TargetRank = GuildHelper.GuildRankToProto(newRank),
                                }
                                );
    }

    /// <summary>
    /// A Succeeded call can still carry a guild failure code, so the stored LastGuildResponseCode
    /// decides the outcome. On SUCCESS the guild is re-read, event state is persisted and the list
    /// rebuilt. Otherwise an error message is shown with SoftReboot as its follow-up action.
    /// </summary>
    private void PromoteSuccess()
    {
        if (_domain.LastGuildResponseCode == GuildResponseCode.SUCCESS)
        {
            _guildData = _domain.Player.Guild;
            _guildHelper.PersistGuildEventState();

            PopulateMemberList();
        }
        else
        {
            this.LogError("RankChangeService (promote) returned error: " + _domain.LastGuildResponseCode.ToString());
            _messageManager.ShowGuildErrorMessage(_lifecycleController.SoftReboot);
        }
    }

    /// <summary>
    /// Asks for confirmation, formatted with the member's name, before OnDemoteConfirm sends the
    /// request.
    /// </summary>
    private void DemoteCallback(GuildMemberDO guildMember)
    {
        AudioPoolSystem.Instance.PlayUIBigButtonClick();

        _messageManager.ShowConfirmMessage(_localizationManager.Localize(GUILD_MEMBER_DEMOTE_CONFIRMATION_TITLE_STRING),
            _localizationManager.LocalizeAndFormat(GUILD_MEMBER_DEMOTE_CONFIRMATION_MESSAGE_STRING, guildMember.Name), 
            () => OnDemoteConfirm(guildMember));
    }

    /// <summary>
    /// Mirrors OnPromoteConfirm, targeting the previous GuildRank value instead of the next.
    /// </summary>
    private void OnDemoteConfirm(GuildMemberDO guildMember)
    {
        AsyncBlockInput(null, BusyOverlay.BusyOverlayMode.darkenedScreen).Invoke(null);

        GuildRank newRank = guildMember.Rank - 1;

        _rankChangeService.Call(serviceActions: new ServiceActions(withLoadingScreen: true, showNoInternetMessage: true, canCancel: true)
                                                                       {
                                                                           Succeeded = DemoteSuccess,
                                                                           Completed = () =>
                                                                           {
                                                                               UnblockInput();
                                                                           }
                                                                       },
                                request: new Protos.RankChangeRequest
                                {
                                    PlayerId = guildMember.Id,
                                    TargetRank = GuildHelper.GuildRankToProto(newRank),
                                }
                                );
    }

    /// <summary>
    /// Same response-code check as PromoteSuccess, but without persisting guild event state.
    /// </summary>
    private void DemoteSuccess()
    {
        if (_domain.LastGuildResponseCode == GuildResponseCode.SUCCESS)
        {
            _guildData = _domain.Player.Guild;
            PopulateMemberList();
        }
        else
        {
            this.LogError("RankChangeService (demote) returned error: " + _domain.LastGuildResponseCode.ToString());
            _messageManager.ShowGuildErrorMessage(_lifecycleController.SoftReboot);
        }
    }

    /// <summary>
    /// Confirmation with explicit yes/no label keys and extra dialog options; confirming passes
    /// only the member's Id on to OnKickConfirm.
    /// </summary>
    private void KickCallback(GuildMemberDO guildMember)
    {
        AudioPoolSystem.Instance.PlayUIBigButtonClick();

        _messageManager.ShowConfirmMessage(_localizationManager.Localize(GUILD_MEMBER_KICK_CONFIRMATION_TITLE_STRING),
            _localizationManager.LocalizeAndFormat(GUILD_MEMBER_KICK_CONFIRMATION_MESSAGE_STRING, guildMember.Name), 
            () => OnKickConfirm(guildMember.Id),
            null, "CONFIRM_DIALOG_YES", "CONFIRM_DIALOG_NO", false, false, null, true, false, false);
    }

    /// <summary>
    /// Sends a RemovePlayerRequest for the Id with input blocked until completion, and the outcome
    /// is handled in KickSuccess.
    /// </summary>
    private void OnKickConfirm(string guildMemberId)
    {
        AsyncBlockInput(null, BusyOverlay.BusyOverlayMode.darkenedScreen).Invoke(null);

        _removePlayerService.Call(serviceActions: new ServiceActions(withLoadingScreen: true, showNoInternetMessage: true, canCancel: true)
                                                                         {
                                                                             Succeeded = KickSuccess,
                                                                             Completed = () =>
                                                                             {
                                                                                 UnblockInput();
                                                                             }
                                                                         },
                                  request: new Protos.RemovePlayerRequest
                                  {
                                      PlayerId = guildMemberId,
                                  }
                                  );
    }

    private void KickSuccess()
    {
        if (_domain.LastGuildResponseCode == GuildResponseCode.SUCCESS)
        {
            _guildData = _domain.Player.Guild;
            PopulateMemberList();
        }
        else
        {
            this.LogError("RemovePlayerService (Kick) returned error: " + _domain.LastGuildResponseCode.ToString());
            _messageManager.ShowGuildErrorMessage(_lifecycleController.SoftReboot);
        }
    }

    /// <summary>
    /// Accepts without a confirmation dialog, whether called from a row or from the application
    /// popup through OnAcceptGuildApplication.
    /// </summary>
    private void AcceptCallback(GuildPendingJoinRequestDO pendingJoinRequest)
    {
        AudioPoolSystem.Instance.PlayUIBigButtonClick();

        AsyncBlockInput(null, BusyOverlay.BusyOverlayMode.darkenedScreen).Invoke(null);

        _acceptJoinService.Call(serviceActions: new ServiceActions(withLoadingScreen: true, showNoInternetMessage: true, canCancel: true)
                                                                       {
                                                                           Succeeded = AcceptSuccess,
                                                                           Completed = () =>
                                                                           {
                                                                               UnblockInput();
                                                                           }
                                                                       },
                                request: new Protos.AcceptJoinRequest
                                {
                                    PlayerId = pendingJoinRequest.Id
                                });
    }

    /// <summary>
    /// On SUCCESS the refreshed guild should now list the applicant among members; the list is
    /// rebuilt in the current display state.
    /// </summary>
    private void AcceptSuccess()
    {
        if (_domain.LastGuildResponseCode == GuildResponseCode.SUCCESS)
        {
            _guildData = _domain.Player.Guild;
            PopulateMemberList();
        }
        else
        {
            this.LogError("AcceptJoinService returned error: " + _domain.LastGuildResponseCode.ToString());
            _messageManager.ShowGuildErrorMessage(_lifecycleController.SoftReboot);
        }
    }

    /// <summary>
    /// Denying reuses RemovePlayerService with the applicant's Id, the same service that kicks
    /// members.
    /// </summary>
    private void DenyCallback(GuildPendingJoinRequestDO pendingJoinRequest)
    {
        AudioPoolSystem.Instance.PlayUIBigButtonClick();

        AsyncBlockInput(null, BusyOverlay.BusyOverlayMode.darkenedScreen).Invoke(null);

        _removePlayerService.Call(serviceActions: new ServiceActions(withLoadingScreen: true, showNoInternetMessage: true, canCancel: true)
                                                                         {
                                                                             Succeeded = DenySuccess,
                                                                             Completed = () =>
                                                                             {
                                                                                 UnblockInput();
                                                                             }
                                                                         },
                                  request: new Protos.RemovePlayerRequest
                                  {
                                      PlayerId = pendingJoinRequest.Id
                                  });
    }

    private void DenySuccess()
    {
        if (_domain.LastGuildResponseCode == GuildResponseCode.SUCCESS)
        {
            _guildData = _domain.Player.Guild;
            PopulateMemberList();
        }
        else
        {
            this.LogError("RemovePlayerService (Deny) returned error: " + _domain.LastGuildResponseCode.ToString());
            _messageManager.ShowGuildErrorMessage(_lifecycleController.SoftReboot);
        }
    }

    /// <summary>
    /// Opens the application popup in REVIEWER mode with the applicant's name and text. The request
    /// is stored first because the popup's accept, reject and report callbacks take no request
    /// argument.
    /// </summary>
    private void ShowApplicationCallback(GuildPendingJoinRequestDO pendingJoinRequest)
    {
        _selectedPendingJoinRequest = pendingJoinRequest;

        var initParams = new Hashtable();

        initParams.Add("display-state", (int)GuildApplicationPopupView.DISPLAY_STATE.REVIEWER);
        initParams.Add("player-name", pendingJoinRequest.Name);
        initParams.Add("application-text", pendingJoinRequest.ApplicationText);

        GuildApplicationPopupView guildApplicationPopupView = UIC.ShowView<GuildApplicationPopupView>(initParams,
                                                                                                      true,
                                                                                                      null,
                                                                                                      BusyOverlay.BusyOverlayMode.darkenedScreen,
                                                                                                      0f);
        guildApplicationPopupView.SetupCallbacks(OnSubmitGuildApplication,
                                                 OnAcceptGuildApplication,
                                                 OnRejectGuildApplication,
                                                 OnReportAbuseGuildApplication);
    }

    private void OnSubmitGuildApplication(string applicationText)
    {
        SendGuildApplication(applicationText);
    }

    private void OnAcceptGuildApplication()
    {
        AcceptCallback(_selectedPendingJoinRequest);
    }

    private void OnRejectGuildApplication()
    {
        DenyCallback(_selectedPendingJoinRequest);
    }

    /// <summary>
    /// Opens the report popup prefilled from the stored pending request; its submit callback builds
    /// the help ticket from that same request.
    /// </summary>
    private void OnReportAbuseGuildApplication()
    {
        var initParams = new Hashtable();

        initParams.Add("display-state", (int)ReportAbusePopupView.DISPLAY_STATE.PLAYER_MAP_SEARCH);
        initParams.Add("player-name", _selectedPendingJoinRequest.Name);
        initParams.Add("application-text", _selectedPendingJoinRequest.ApplicationText);

        ReportAbusePopupView reportAbusePopupView = UIC.ShowView<ReportAbusePopupView>(initParams,
                                                                                       true,
                                                                                       null,
                                                                                       BusyOverlay.BusyOverlayMode.darkenedScreen,
                                                                                       0f);
        reportAbusePopupView.SetupCallbacks(OnSubmitApplicationAbuse);
    }

    /// <summary>
    /// From NON_MEMBER this popup is destroyed and the guild search popup shown. From any other
    /// state it returns to the member view and rebuilds the list, which takes APPLICATIONS back to
    /// the roster.
    /// </summary>
    private void OnBack(iGUI.iGUIElement caller)
    {
        AudioPoolSystem.Instance.PlayPopupCloseSound();

        if (_displayState == DISPLAY_STATE.NON_MEMBER)
        {
            Destroy();

            UIC.ShowView<GuildFindPopupView>(null,
                                             true,
                                             null,
                                             BusyOverlay.BusyOverlayMode.darkenedScreen,
                                             0.0f);
        }
        else
        {
            ChangeDisplayState(DISPLAY_STATE.GUILD_MEMBER);
            PopulateMemberList();
        }
    }

    /// <summary>
    /// A player who is already an applicant must confirm before the join goes ahead. Otherwise
    /// OnJoinConfirm runs at once.
    /// </summary>
    private void OnJoinGuild(iGUI.iGUIElement caller)
    {
        AudioPoolSystem.Instance.PlayUIBigButtonClick();

        // Check if the user has pending applications
        if (_guildHelper.IsPlayerAGuildApplicant())
        {
            _messageManager.ShowConfirmMessage(_localizationManager.Localize(ERROR_MULTIPLE_APPLICATIONS_TITLE_STRING),
                                               _localizationManager.LocalizeAndFormat(ERROR_MULTIPLE_APPLICATIONS_MESSAGE_STRING, _guildData.Name, _domain.Player.Guild.Name),
                                               OnJoinConfirm);
        }
        else
        {
            OnJoinConfirm();
        }
    }

    /// <summary>
    /// Application-only guilds open the application popup in APPLICANT mode to collect text. Any
    /// other status sends the join right away with empty application text.
    /// </summary>
    private void OnJoinConfirm()
    {
        if (_guildData.Status == GuildStatus.APPLICATION_ONLY)
        {
            var initParams = new Hashtable();

            initParams.Add("display-state", (int)GuildApplicationPopupView.DISPLAY_STATE.APPLICANT);

            GuildApplicationPopupView guildApplicationPopupView = UIC.ShowView<GuildApplicationPopupView>(initParams,
                                                                                                          true,
                                                                                                          null,
                                                                                                          BusyOverlay.BusyOverlayMode.darkenedScreen,
                                                                                                          0f);
            guildApplicationPopupView.SetupCallbacks(OnSubmitGuildApplication,
                                                     OnAcceptGuildApplication,
                                                     OnRejectGuildApplication,
                                                     OnReportAbuseGuildApplication);
        }
        else
        {
            SendGuildApplication(String.Empty);
        }
    }

    /// <summary>
    /// Confirmation is formatted with the player's current guild name from _domain, and confirming
    /// calls OnLeaveConfirm.
    /// </summary>
    private void OnCancelRequest(iGUI.iGUIElement caller)
    {
        AudioPoolSystem.Instance.PlayUIBigButtonClick();

        _messageManager.ShowConfirmMessage(_localizationManager.Localize(GUILD_CANCEL_CONFIRMATION_TITLE_STRING),
                                           _localizationManager.LocalizeAndFormat(GUILD_CANCEL_CONFIRMATION_MESSAGE_STRING, _domain.Player.Guild.Name),
                                           OnLeaveConfirm);
    }

    /// <summary>
    /// Switches to the pending request list; the list must be rebuilt because ChangeDisplayState
    /// only toggles controls.
    /// </summary>
    private void OnApplications(iGUI.iGUIElement caller)
    {
        AudioPoolSystem.Instance.PlayUIBigButtonClick();
        ChangeDisplayState(DISPLAY_STATE.APPLICATIONS);
        PopulateMemberList();
    }

    /// <summary>
    /// Builds the help request description from the stored applicant. Name N, Id 7 and text T give
    /// "Player Name: N, Id: 7, Application Text: T". The abuse type's enum name is sent as the
    /// issue type.
    /// </summary>
    private void OnSubmitApplicationAbuse(ReportAbusePopupView.AbuseType abuseType)
    {
        Services.SubmitHelp(serviceActions: new ServiceActions(withLoadingScreen: true, showNoInternetMessage: true, canCancel: true)
                            {
                                Succeeded = SubmitHelpSucceded,
                                Failed = SubmitHelpFailed
                            },
                            request: new Protos.HelpRequest
                            {
                                Description = "Player Name: " + _selectedPendingJoinRequest.Name + ", Id: " + _selectedPendingJoinRequest.Id + ", Application Text: " + _selectedPendingJoinRequest.ApplicationText,
                                Email = String.Empty,
                                IssueType = abuseType.ToString(),
                                ClientSpecs = _client.GetClientSpecs()
                            });
    }

    /// <summary>
    /// Stores the state, then sets each control's visibility for it. Every case writes each of the
    /// listed controls, so switching states never leaves stale flags behind. Count labels read
    /// _guildData, so it must be assigned before the first call.
    /// </summary>
    private void ChangeDisplayState(DISPLAY_STATE newDisplayState)
    {
        _displayState = newDisplayState;

        switch (newDisplayState)
        {
            case DISPLAY_STATE.GUILD_MEMBER:
                ShowApplicationsButton(false);
                ShowTabNavigationButtons(GUILD_TAB.GUILD_HOME);
                ShowLeaveGuildButton();
                ShowGuildSettingsButton();
                // Formats the member count with the constant 30 as a second argument.
                Elements.MemberCountLabel.label.text = _localizationManager.LocalizeAndFormat(GUILD_HOME_MEMBER_COUNT_STRING, _guildData.Members.Count, 30);
                Elements.ReportAbuseButton.enabled = true;
                Elements.BackButton.enabled = false;
                Elements.ApplicationsBackButton.enabled = false;
                Elements.JoinGuildButton.enabled = false;
                Elements.DisabledJoinGuildButton.enabled = false;
                Elements.CancelRequestButton.enabled = false;
                Elements.LastLoginTimeTitle.enabled = true;
                break;
            case DISPLAY_STATE.APPLICATIONS:
                ShowApplicationsButton(true);
                ShowTabNavigationButtons(GUILD_TAB.HIDE);
                ShowLeaveGuildButton();
                ShowGuildSettingsButton();
                Elements.MemberCountLabel.label.text = _localizationManager.LocalizeAndFormat(GUILD_HOME_APPICATION_COUNT_STRING, _guildData.PendingRequests.Count, 10);
                Elements.ReportAbuseButton.enabled = false;
                Elements.BackButton.enabled = false;
                Elements.ApplicationsBackButton.enabled = true;
                Elements.JoinGuildButton.enabled = false;
                Elements.DisabledJoinGuildButton.enabled = false;
                Elements.CancelRequestButton.enabled = false;
                Elements.LastLoginTimeTitle.enabled = false;
                break;
            case DISPLAY_STATE.NON_MEMBER:
                ShowApplicationsButton(true);
                ShowTabNavigationButtons(GUILD_TAB.HIDE);
                ShowLeaveGuildButton();
                ShowGuildSettingsButton();
                Elements.MemberCountLabel.label.text = _localizationManager.LocalizeAndFormat(GUILD_HOME_MEMBER_COUNT_STRING, _guildData.Members.Count, 30);
                Elements.ReportAbuseButton.enabled = true;
                Elements.BackButton.enabled = true;
                Elements.ApplicationsBackButton.enabled = false;
                Elements.LastLoginTimeTitle.enabled = true;

                // A player who has already applied here sees only cancel request. Otherwise
                // exactly one of the enabled or disabled join buttons is shown.
                if (_guildHelper.IsPlayerAnApplicantToThisGuild(_guildData))
                {
                    Elements.CancelRequestButton.enabled = true;
                    Elements.JoinGuildButton.enabled = false;
                    Elements.DisabledJoinGuildButton.enabled = false;
                }
                else
                {
                    Elements.CancelRequestButton.enabled = false;
                    // Join is enabled when the guild is not CLOSED and the player meets its
                    // minimum level. With a minimum of 20, a level 18 player gets the disabled
                    // button.
                    bool enabled = _guildData.Status != GuildStatus.CLOSED && _domain.Player.Level >= _guildData.MinimumPlayerLevel;
                    Elements.JoinGuildButton.enabled = enabled;
                    Elements.DisabledJoinGuildButton.enabled = !enabled;
                }
                break;
        }
    }

    /// <summary>
    /// Sends the join with this guild's Id and the given text, with input blocked until the call
    /// completes. JoinSuccess then interprets the response code.
    /// </summary>
    private void SendGuildApplication(string applicationText)
    {
        AsyncBlockInput(null, BusyOverlay.BusyOverlayMode.darkenedScreen).Invoke(null);

        _joinGuildService.Call(serviceActions: new ServiceActions(withLoadingScreen: true, showNoInternetMessage: true, canCancel: true)
                                                                      {
                                                                          Succeeded = JoinSuccess,
                                                                          Completed = () =>
                                                                          {
                                                                              UnblockInput();
                                                                          }
                                                                      },
                               request: new Protos.JoinGuildRequest
                               {
                                   GuildId = _guildData.Id,
                                   ApplicationText = applicationText
                               });
    }

    /// <summary>
    /// A SUCCESS code for an open guild means the player joined: a fanfare message is shown and the
    /// view switches to the member roster. For application-only guilds it means an application was
    /// filed. Three known error codes get their own messages, and any other code logs and shows the
    /// guild error with SoftReboot.
    /// </summary>
    private void JoinSuccess()
    {
        switch (_domain.LastGuildResponseCode)
        {
            case GuildResponseCode.SUCCESS:
                _guildData = _domain.Player.Guild;

                if (_guildData.Status != GuildStatus.APPLICATION_ONLY)
                {
                    _guildHelper.PersistGuildEventState();

                    _messageManager.ShowFanfareMessage(title: null,
                                                       message: _localizationManager.LocalizeAndFormat("GUILD_PENDING_EVENT_APPLICATION_ACCEPTED", _domain.Player.Guild.Name),
                                                       confirm: _localizationManager.Localize("GUILD_PENDING_EVENT_CONGRATULATIONS"));

                    ChangeDisplayState(DISPLAY_STATE.GUILD_MEMBER);
                    PopulateMemberList();
                }
                else
                {
                    _messageManager.ShowMessage(_localizationManager.Localize(GUILD_APPLICATION_SUCCESS_TITLE_STRING),
                                                _localizationManager.Localize(GUILD_APPLICATION_SUCCESS_MESSAGE_STRING),
                                                null);

                    _guildHelper.PersistGuildEventState();
 
                    // Re-applies the current state so the applicant check in the NON_MEMBER case
                    // runs again, swapping the join button for cancel request.
                    ChangeDisplayState(_displayState);
                }
                break;
            case GuildResponseCode.GUILD_APPLICATIONS_FULL:
                _messageManager.ShowMessage(_localizationManager.Localize(ERROR_MAX_APPLICATIONS_REACHED_TITLE_STRING),
                                                                          _localizationManager.Localize(ERROR_MAX_APPLICATIONS_REACHED_MESSAGE_STRING),
                                                                          null);
                break;
            case GuildResponseCode.GUILD_NOT_FOUND:
                _messageManager.ShowMessage(_localizationManager.Localize(ERROR_GUILD_NOT_FOUND_TITLE_STRING),
                                                                          _localizationManager.Localize(ERROR_GUILD_NOT_FOUND_MESSAGE_STRING),
                                                                          null);
                break;
            case GuildResponseCode.GUILD_FULL:
                _messageManager.ShowMessage(_localizationManager.Localize(ERROR_GUILD_FULL_TITLE_STRING),
                                                                          _localizationManager.Localize(ERROR_GUILD_FULL_MESSAGE_STIRNG),
                                                                          null);
                break;
            default: // Failure
                this.LogError("JoinSuccessService returned error: " + _domain.LastGuildResponseCode.ToString());
                _messageManager.ShowGuildErrorMessage(_lifecycleController.SoftReboot);
                break;
        }
    }

    /// <summary>
    /// Shared by the close button, scrim clicks and the back key: plays the close sound and
    /// destroys the popup.
    /// </summary>
    private void OnClose(iGUI.iGUIElement caller)
    {
        AudioPoolSystem.Instance.PlayPopupCloseSound();
        Destroy();
    }

    #endregion

    /// <summary>
    /// Both join button variants receive the same text so the label does not change when
    /// ChangeDisplayState swaps which one is enabled.
    /// </summary>
    private void SetJoinButtonLabel(string localizedText)
    {
        Elements.JoinGuildButton.label.text = localizedText;
        Elements.DisabledJoinGuildButton.label.text = localizedText;
    }

    /// <summary>
    /// Closes the popup and returns true.
    /// </summary>
    public override bool OnBackPressed()
    {
        OnClose(null);
        return true;
    }
}
