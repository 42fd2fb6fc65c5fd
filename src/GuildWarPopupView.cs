/*
 * Shows the guild onslaught tab: it picks which guild event to present, fills a leaderboard of
 * guilds or guild members and a list of rank rewards, and sends button presses to other views.
 * UIC_LoadUIResources creates two pooled row sources and reports ready only after both pools
 * exist. UIC_OnReadyToShow then reads the player's guild and the domain's guild events to choose a
 * display state and the event shown. UIC_Show fills the lists, fetching the leaderboard from a
 * service for a running or previous event, and invokes its callback once a waiter has seen every
 * population and row-initialization call. Pooled rows are tracked so they can be shut down and
 * returned to their pools on repopulation and in Clean, which UIC_Hide runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using iGUI;
using ProtoBuf;
using Protos;
using UnityEngine;

/// <summary>
/// Uses inherited members such as _domain, _guildData, _localizationManager and SetupElements for
/// the shared guild tab bar and data access.
/// </summary>
public class GuildWarPopupView : GuildCommonFooter
{
    /// <summary>
    /// Which event section the popup shows. CheckForGuildEvents picks it, and GetDisplayedGameEvent
    /// maps it to the event whose rewards and minimum banners are displayed.
    /// </summary>
    private enum DISPLAY_STATE
    {
        NEXT_EVENT,
        CURRENT_EVENT,
        PREVIOUS_EVENT,
        NO_EVENT,
    }

    /// <summary>
    /// Selects whether the list reads _domain.GuildLeaderboard or _domain.GuildMemberLeaderboard,
    /// and which of the paired mode buttons is active.
    /// </summary>
    private enum LEADERBOARD_STATE
    {
        GUILDS, 
        MEMBERS
    }

#pragma warning disable 0649
    /// <summary>
    /// Fetches the leaderboard for the displayed event; used only for CURRENT_EVENT and
    /// PREVIOUS_EVENT, through GetGuildLeaderboard.
    /// </summary>
    [Inject]
    private GetGuildLeaderboardService _getGuildLeaderboardService;
#pragma warning restore 0649

    private const string  GUILD_WAR_POPUP                                     = "GuildWarV";

    private const string  GUILD_WAR_TITLE                                     = "GUILD_WAR_TITLE";

    private const string  GUILD_WAR_GUILD_EVENT_RUNNING_NOW_STRING            = "GUILD_WAR_GUILD_EVENT_RUNNING_NOW";
    private const string  GUILD_WAR_NEXT_GUILD_EVENT_STRING                   = "GUILD_WAR_NEXT_GUILD_EVENT";
    private const string  GUILD_WAR_ONSLAUGHT_BUTTON_STRING                   = "GUILD_WAR_ONSLAUGHT_BUTTON";

    private const string  GUILD_WAR_LEADERBOARD_TITLE_STRING                  = "GUILD_WAR_LEADERBOARD_TITLE";
    private const string  GUILD_WAR_MY_GUILD_LEADERBOARD_TITLE_STRING         = "GUILD_WAR_MY_GUILD_LEADERBOARD_TITLE";
    private const string  GUILD_WAR_REWARDS_TITLE_STRING                      = "GUILD_WAR_REWARDS_TITLE";

    private const string  GUILD_WAR_MINIMUM_BANNERS_STRING                    = "GUILD_WAR_MINIMUM_BANNERS";
    private const string  GUILD_WAR_CLAIM_BUTTON_STRING                       = "GUILD_WAR_CLAIM_BUTTON";
    private const string  GUILD_WAR_PREVIOUS_RESULTS_STRING                   = "GUILD_WAR_PREVIOUS_RESULTS";

    private const string  GUILD_WAR_NO_LEADERBOARD_STRING                     = "GUILD_WAR_NO_LEADERBOARD";

    private const string  GUILD_WAR_LEADERBOARD_HELP_STRING                   = "GUILD_WAR_LEADERBOARD_HELP";

    private const string  GUILD_WAR_REWARDS_SINGLE_RANK_STRING                = "GUILD_ONSLAUGHT_RANK_TITLE";
    private const string  GUILD_WAR_REWARDS_SINGLE_RANK_RANGE_STRING          = "{0} - {1}";
    /// <summary>
    /// Label for an open-ended final reward tier, for example "51+".
    /// </summary>
    private const string  GUILD_WAR_REWARDS_FINAL_RANK_STRING                 = "{0}+";

    /// <summary>
    /// Both pools are assigned asynchronously by CreateSmartObjectPool and must exist before any
    /// list is populated or Clean runs.
    /// </summary>
    private SmartObjectPool                            _guildLeaderboardSmartObjectPool;
    private SmartObjectPool                            _guildRewardsSmartObjectPool;
    private const string                               GUILD_LEADERBOARD_SMART = "GuildLeaderboardSmart";
    private const string                               GUILD_REWARDS_SMART = "GuildEventRankRewardsSmart";

    /// <summary>
    /// Sent as the request Limit with Start 0, so at most this many rows are requested.
    /// </summary>
    private const int                                  LEADERBOARD_RECORDS_TO_DISPLAY = 100;
    private UIC_Callback                               savedCallback;
    private GameEventDO                                _nextGuildEvent;
    private GameEventDO                                _currentGuildEvent;
    private GameEventDO                                _previousGuildEvent;
    /// <summary>
    /// Null only in NO_EVENT. The reward list, the minimum banner label and the leaderboard request
    /// all read it.
    /// </summary>
    private GameEventDO                                _displayedGameEventDO;
    /// <summary>
    /// Rich-text format: the event title followed by an orange relative time in parentheses.
    /// </summary>
    private const string                               EVENT_STRING_FORMAT = "{0} <color=orange>({1})</color>";

    private DISPLAY_STATE                              _displayState;
    private LEADERBOARD_STATE                          _leaderboardState;

    /// <summary>
    /// Pooled objects currently pushed into each list, kept so they can be shut down and returned
    /// to their pool before the list is refilled or the view hides.
    /// </summary>
    private List<GameObject>                           _guildLeaderboardElementsToClean = new List<GameObject>();
    private List<GameObject>                           _guildRewardsElementsToClean = new List<GameObject>();
    
    /// <summary>
    /// The first waiter gates the load callback on both pools. The second gates the show callback
    /// on leaderboard data, list population and every row's initialization.
    /// </summary>
    private readonly Waiter                         _smartObjectPoolsWaiter = new Waiter();
    private readonly Waiter                         _leaderboardAndRewardsWaiter = new Waiter();

    /// <summary>
    /// Every texture loaded into an image appends a handle here. All handles are released together
    /// in Clean.
    /// </summary>
    protected List<ResourceHandle> _textureHandles = new List<ResourceHandle>();

    private GuildWarPopupElements Elements
    {
        get
        {
            // The `as` cast yields null if the base elements are of another type, which the null
            // check in UIC_OnReadyToShow logs.
            return _elements as GuildWarPopupElements;
        }
    }

    public override bool UIC_Initialize(UIC_Callback callback)
    {
        // The prefab name must be set before base initialization.
        SetPrefab(GUILD_WAR_POPUP);
        return base.UIC_Initialize(callback);
    }

    public override bool UIC_Destroy(UIC_Callback callback)
    {
        return base.UIC_Destroy(callback);
    }

    public override void UIC_OnReadyToShow()
    {
        base.UIC_OnReadyToShow();

        if(Elements == null)
        {
            this.LogError("Elements is null");
        }
        else if(Elements.CloseButton == null)
        {
            this.LogError("Close Button is null");
        }
        else
        {
            Elements.CloseButton.clickUpCallback = OnClose;
        }

        // Hands the shared tab bar controls to the base class, with GUILD_ONSLAUGHT as this view's
        // tab.
        SetupElements(Elements.TabNavigationContainer,
                      Elements.ApplicationsButtonContainer,
                      Elements.ApplicationsDisabledButton,
                      Elements.ApplicationsBadgeLabel,
                      Elements.LeaveGuildButton,
                      Elements.LeaveGuildDisabledButton,
                      Elements.MyGuildButtonLabel,
                      Elements.MyGuildSelectedImage,
                      Elements.ChatButtonLabel,
                      Elements.ChatSelectedImage,
                      Elements.GuildWarButtonLabel,
                      Elements.GuildWarSelectedImage,
                      Elements.MyGuildButton, 
                      Elements.ChatButton,
                      Elements.GuildWarButton,
                      Elements.GuildSettingsButton,
                      Elements.DisabledGuildSettingsButton,
                      GUILD_TAB.GUILD_ONSLAUGHT);

        // Must be assigned before the name, status and icon lines below read it.
        _guildData = _domain.Player.Guild;
        ShowApplicationsButton(false);
        ShowLeaveGuildButton();
        Elements.ApplicationsButton.clickUpCallback = OnApplications;
        Elements.LeaveGuildButton.clickUpCallback = OnLeaveGuild;
        Elements.ReportAbuseButton.clickUpCallback = OnReportAbuse;
        
        // Order matters here. CheckForGuildEvents sets the state, GetDisplayedGameEvent reads that
        // state, and ChangeDisplayState later needs _displayedGameEventDO for the minimum banner
        // label.
        CheckForGuildEvents();
        _displayedGameEventDO = GetDisplayedGameEvent();

        Elements.TitleLabel.label.text = _localizationManager.Localize(GUILD_WAR_TITLE);
        Elements.GuildNameLabel.label.text = _guildData.Name;
        Elements.GuildStatusLabel.label.text = _localizationManager.Localize(GuildHelper.GetLocKeyForGuildStatus(_guildData.Status));
        Elements.LeaderboardTitle.label.text = _localizationManager.Localize(GUILD_WAR_LEADERBOARD_TITLE_STRING);
        Elements.RewardsTitle.label.text = _localizationManager.Localize(GUILD_WAR_REWARDS_TITLE_STRING);
        Elements.NoEntriesLabel.label.text = _localizationManager.Localize(GUILD_WAR_NO_LEADERBOARD_STRING);
        Elements.OnslaughtButton.label.text = _localizationManager.Localize(GUILD_WAR_ONSLAUGHT_BUTTON_STRING);
        Elements.ClaimButton.label.text = _localizationManager.Localize(GUILD_WAR_CLAIM_BUTTON_STRING);
        Elements.PreviousResultsLabel.label.text = _localizationManager.Localize(GUILD_WAR_PREVIOUS_RESULTS_STRING);
        Elements.LeaderboardHelpLabel.label.text = _localizationManager.Localize(GUILD_WAR_LEADERBOARD_HELP_STRING);

        Elements.ClaimButton.clickUpCallback = OnClaim;
        Elements.ApplicationsButton.clickUpCallback = OnApplications;
        Elements.ReportAbuseButton.clickUpCallback = OnReportAbuse;
        Elements.OnslaughtButton.clickUpCallback = OnGoToOnslaughtEvent;
        Elements.GuildModeInactiveButton.clickUpCallback = OnGuildMode;
        Elements.MemberModeInactiveButton.clickUpCallback = OnMemberMode;
        Elements.HelpButton.clickUpCallback = OnHelp;

        // Loads the guild's icon; the handle goes into _textureHandles for release in Clean.
        ResourceCacheUtil.LoadTextureIntoIGUIImage(_domain.GuildIconList.GetIconAtIndex(_guildData.Icon), Elements.GuildIcon, _textureHandles);

        var platformSupport = Injector.Instance.Get<IPlatformSupportPlugin>();
        platformSupport.PrepareVerticalScrollbarCommonStyle(this);

        // Applies the state already chosen by CheckForGuildEvents, setting the status texts and
        // the button and label visibility.
        ChangeDisplayState(_displayState);
        // The first population in UIC_Show always runs in guild mode because of this reset.
        ChangeLeaderboardState(LEADERBOARD_STATE.GUILDS);
    }

    public override bool UIC_LoadUIResources(UIC_Callback callback = null)
    {
        // If base loading fails, no pools are created and the saved callback is never invoked.
        if(!base.UIC_LoadUIResources())
        {
            return false;
        }

        savedCallback = callback;
        // The waiter is armed for two calls before the pools are requested, since a pool delegate
        // may run immediately. The count matches the two GetOrCreateSmartObjectPool calls, each of
        // which calls SmartObjectPoolReady once.
        _smartObjectPoolsWaiter.Wait(SmartObjectPoolReady, 2).OnFinished(SmartObjectPoolsLoaded);
        CreateSmartObjectPool(GUILD_LEADERBOARD_SMART, GUILD_REWARDS_SMART, SmartObjectPoolReady);
        return true;
    }

    /// <summary>
    /// Runs when both pools are ready and reports a successful load to the callback saved in
    /// UIC_LoadUIResources.
    /// </summary>
    private void SmartObjectPoolsLoaded()
    {
        if (savedCallback != null)
        {
            savedCallback(this, true);
        }
    }

    /// <summary>
    /// Assignment goes by position, not by name: the first resource type's pool becomes the
    /// leaderboard pool and the second becomes the rewards pool.
    /// </summary>
    public void CreateSmartObjectPool(string smartObjectResourceType1, string smartObjectResourceType2, Action smartObjectPoolReadyCallback)
    {
        SmartObjectPool.GetOrCreateSmartObjectPool(smartObjectResourceType1, delegate(SmartObjectPool pool)
        {
            _guildLeaderboardSmartObjectPool = pool;
            smartObjectPoolReadyCallback();
        });

        SmartObjectPool.GetOrCreateSmartObjectPool(smartObjectResourceType2, delegate(SmartObjectPool pool)
        {
            _guildRewardsSmartObjectPool = pool;
            smartObjectPoolReadyCallback();
        });
    }

    /// <summary>
    /// Each of these forwarders passes itself as the key, so the waiter can match the call against
    /// the Wait registered for that same method.
    /// </summary>
    private void SmartObjectPoolReady()
    {
        _smartObjectPoolsWaiter.Called(SmartObjectPoolReady);
    }

    private void SmartElementCallback()
    {
        _leaderboardAndRewardsWaiter.Called(SmartElementCallback);
    }

    private void GetGuildLeaderboardComplete()
    {
        _leaderboardAndRewardsWaiter.Called(GetGuildLeaderboardComplete);
    }

    private void PopulateLeaderboardComplete()
    {
        _leaderboardAndRewardsWaiter.Called(PopulateLeaderboardComplete);
    }

    private void PopulateRewardsComplete()
    {
        _leaderboardAndRewardsWaiter.Called(PopulateRewardsComplete);
    }

   public override bool UIC_Show(UIC_Callback callback = null)
   {
        // The leaderboard population wait is registered first, so the show callback cannot fire
        // until PopulateLeaderboardList signals. Further waits are added below, depending on the
        // state.
        _leaderboardAndRewardsWaiter.Wait(PopulateLeaderboardComplete).OnFinished(() => 
        {
            if (callback != null)
            {
                callback(this, true);
            }
        });

        // Reward tiers exist only when an event is displayed. NO_EVENT populates the leaderboard
        // alone.
        if (_displayedGameEventDO != null)
        {
            _leaderboardAndRewardsWaiter.Wait(PopulateRewardsComplete);

            // Only running and finished events fetch fresh data, adding a wait for the request's
            // Completed callback.
            if (_displayState == DISPLAY_STATE.CURRENT_EVENT || _displayState == DISPLAY_STATE.PREVIOUS_EVENT)
            {
                _leaderboardAndRewardsWaiter.Wait(GetGuildLeaderboardComplete);
                // PopulateLeaderboardList runs on success, and on failure from what the domain
                // already holds. GetGuildLeaderboardComplete runs on completion either way.
                GetGuildLeaderboard(PopulateLeaderboardList);
            }
            else
            {
                // NEXT_EVENT makes no request and fills the list from whatever leaderboards the
                // domain already holds.
                PopulateLeaderboardList();
            }

            PopulateRewardsList();
        }
        else
        {
            // With no event, the list shows the domain's leaderboard if it has entries and the
            // empty-state label if not.
            PopulateLeaderboardList();
        }

        // The base show gets no callback; the caller's callback is invoked only through the
        // waiter's OnFinished.
        return base.UIC_Show();
   }

      public override void UIC_OnScrimClicked()
      {
          this.OnClose(null);
      }

    public override void UIC_OnRevealed()
    {
        base.UIC_OnRevealed();
    }
       
    public override void UIC_OnOccluded(IView occludedBy)
    {
        base.UIC_OnOccluded(occludedBy);
    }

    public override bool UIC_Hide(UIC_Callback callback)
    {
        // Pooled rows and textures are returned before the base hide runs.
        Clean();
        return base.UIC_Hide(callback);
    }
    
    /// <summary>
    /// Rebuilds the leaderboard for the current mode from the domain. It runs on first show, after
    /// the fetch succeeds or fails, on mode switches and when help is closed.
    /// </summary>
    private void PopulateLeaderboardList()
    {
        // Old rows go back to the pool first, so repeated calls never stack duplicate rows.
        CleanLeaderboardListItems();

        var useLightGrayBackground = false;

        if (_leaderboardState == LEADERBOARD_STATE.GUILDS)
        {
            // A missing leaderboard or a TotalCount of zero shows the empty-state label and hides
            // the player's footer.
            if (_domain.GuildLeaderboard != null && _domain.GuildLeaderboard.TotalCount > 0)
            {
                Elements.NoEntriesLabel.enabled = false;
                Elements.PlayerGuildLeaderboardFooter.enabled = true;
                SetupPlayerGuildLeaderboardFooter();

                // Rows iterate LeaderboardPlayers, which may hold fewer entries than TotalCount.
                for (int i = 0; i < _domain.GuildLeaderboard.LeaderboardPlayers.Count; i++)
                {
                    LeaderboardPlayerDO leaderboardPlayer = _domain.GuildLeaderboard.LeaderboardPlayers[i];

                    GameObject smartGameObject = _guildLeaderboardSmartObjectPool.GetElement();
                    GuildLeaderboardSmartElements smartElements = SmartObjectUtil.PushListItemWithAllocatedElement<GuildLeaderboardSmartElements>(Elements.LeaderboardList, smartGameObject);
                    
                    // While the show is pending, each row adds one expected SmartElementCallback
                    // before Initialize receives that callback, so the show waits for every row.
                    // Later repopulations skip this.
                    if (_leaderboardAndRewardsWaiter.IsWaiting())
                    {
                        _leaderboardAndRewardsWaiter.Wait(SmartElementCallback);
                    }

                    smartElements.Initialize(leaderboardPlayer.Rank,
                                            _domain.GuildIconList.GetIconAtIndex(leaderboardPlayer.GuildIcon),
                                            leaderboardPlayer.Name,
                                            leaderboardPlayer.Trophies,
                                            useLightGrayBackground,
                                            SmartElementCallback); 
                    _guildLeaderboardElementsToClean.Add(smartGameObject);

                    // Alternates row backgrounds: row 0 false, row 1 true, row 2 false.
                    useLightGrayBackground = !useLightGrayBackground;
                }
            }
            else
            {
                Elements.NoEntriesLabel.enabled = true;
                Elements.PlayerGuildLeaderboardFooter.enabled = false;
            }
        }
        else
        {
            // Unlike the guild branch, this loop registers no SmartElementCallback waits. Member
            // mode is only reachable after the first show, which always starts in guild mode.
            if (_domain.GuildMemberLeaderboard != null && _domain.GuildMemberLeaderboard.TotalCount > 0)
            {
                Elements.NoEntriesLabel.enabled = false;
                Elements.PlayerGuildLeaderboardFooter.enabled = true;
                SetupPlayerGuildLeaderboardFooter();

                for (int i = 0; i < _domain.GuildMemberLeaderboard.LeaderboardPlayers.Count; i++)
                {
                    LeaderboardPlayerDO leaderboardPlayer = _domain.GuildMemberLeaderboard.LeaderboardPlayers[i];

                    GameObject smartGameObject = _guildLeaderboardSmartObjectPool.GetElement();
                    GuildLeaderboardSmartElements smartElements = SmartObjectUtil.PushListItemWithAllocatedElement<GuildLeaderboardSmartElements>(Elements.LeaderboardList, smartGameObject);
                    
                    smartElements.Initialize(leaderboardPlayer.Rank,
                                            _domain.GuildIconList.GetIconAtIndex(leaderboardPlayer.GuildIcon),
                                            leaderboardPlayer.Name,
                                            leaderboardPlayer.Trophies,
                                            useLightGrayBackground,
                                            SmartElementCallback); 
                    _guildLeaderboardElementsToClean.Add(smartGameObject);

                    useLightGrayBackground = !useLightGrayBackground;
                }
            }
            else
            {
                Elements.NoEntriesLabel.enabled = true;
                Elements.PlayerGuildLeaderboardFooter.enabled = false;
            }
        }  
                
        // Recomputes the list layout and scrolls back to the top after each rebuild.
        Elements.LeaderboardList.refreshRect();
        Elements.LeaderboardList.setScrollPosition(Vector2.zero);

        // Signals the wait registered in UIC_Show only during the show. Mode switches after that
        // do not touch the waiter.
        if (_leaderboardAndRewardsWaiter.IsWaiting())
        {
            PopulateLeaderboardComplete();
        }
    }

    /// <summary>
    /// Fills the footer row with the player's rank, banners and name from the leaderboard matching
    /// the current mode. It is only called after that leaderboard is confirmed non-null.
    /// </summary>
    private void SetupPlayerGuildLeaderboardFooter()
    {
        if (_leaderboardState == LEADERBOARD_STATE.GUILDS)
        {
            Elements.PlayerGuildEventRankLabel.label.text = _domain.GuildLeaderboard.PlayerRank.ToString();
            Elements.PlayerGuildBannersLabel.label.text = _domain.GuildLeaderboard.PlayerBanners.ToString();
            Elements.PlayerGuildIcon.enabled = true;
            // Each guild-mode footer setup loads the icon again and appends another handle. All of
            // them are released in Clean.
            ResourceCacheUtil.LoadTextureIntoIGUIImage(_domain.GuildIconList.GetIconAtIndex(_guildData.Icon), Elements.PlayerGuildIcon, _textureHandles);
            Elements.PlayerGuildNameLabel.label.text = _domain.GuildLeaderboard.PlayerName;
        }
        else
        {
            Elements.PlayerGuildEventRankLabel.label.text = _domain.GuildMemberLeaderboard.PlayerRank.ToString();
            Elements.PlayerGuildBannersLabel.label.text = _domain.GuildMemberLeaderboard.PlayerBanners.ToString();
            // Member rows describe players, so the guild icon is hidden.
            Elements.PlayerGuildIcon.enabled = false;
            Elements.PlayerGuildNameLabel.label.text = _domain.GuildMemberLeaderboard.PlayerName;
        }
    }

    /// <summary>
    /// Builds one row per GuildRankAwards tier of the displayed event. It is called only from
    /// UIC_Show, so every RewardSmartElementCallback wait belongs to the pending show.
    /// </summary>
    private void PopulateRewardsList()
    {
        CleanRewardsListItems();

        if (_displayedGameEventDO != null)
        {
            for (int i = 0; i < _displayedGameEventDO.GuildRankAwards.Count; i++)
            {
                GameEventRankAwardDO rankAward = _displayedGameEventDO.GuildRankAwards[i];

                GameObject smartGameObject = _guildRewardsSmartObjectPool.GetElement();

                var smartElements = SmartObjectUtil.PushListItemWithAllocatedElement<GuildEventRankRewardsSmartElements>(Elements.RewardList, smartGameObject);
                smartElements.gameObject.SetChildrenActive(true);
                _guildRewardsElementsToClean.Add(smartGameObject);

                string rewardRank; 

                // A last tier whose LowestRank is at least 10000000 is treated as open-ended. For
                // example, HighestRank 50 gives "51+".
                if (i == _displayedGameEventDO.GuildRankAwards.Count - 1 && rankAward.LowestRank >= 10000000)
                {
                    rewardRank = string.Format(GUILD_WAR_REWARDS_FINAL_RANK_STRING, rankAward.HighestRank + 1);
                }
                else
                {
                    // All other tiers show a single rank or a range; see GenerateRankString.
                    rewardRank = GenerateRankString(rankAward.LowestRank, rankAward.HighestRank);
                }

                // The wait is registered before Initialize, which receives the same callback and
                // must call it once for the show to finish.
                _leaderboardAndRewardsWaiter.Wait(RewardSmartElementCallback);
                smartElements.Initialize(i, rewardRank, rankAward, RewardSmartElementCallback);
            }
        }

        Elements.RewardList.refreshRect();
        Elements.RewardList.setScrollPosition(Vector2.zero);
        // Signals PopulateRewardsComplete even when GuildRankAwards is empty, matching the single
        // wait registered in UIC_Show.
        _leaderboardAndRewardsWaiter.Called(PopulateRewardsComplete);
    }
   
    /// <summary>
    /// Ranks are zero-based and highestRank is the better, lower-numbered end. For example, (0,0)
    /// gives a localized single rank 1, and lowestRank 9 with highestRank 3 gives "4 - 10".
    /// </summary>
    private string GenerateRankString(int lowestRank, int highestRank)
    {
        if (lowestRank == highestRank)
        {
            return _localizationManager.LocalizeAndFormat(GUILD_WAR_REWARDS_SINGLE_RANK_STRING, highestRank + 1);
        }
        else
        {
            return string.Format(GUILD_WAR_REWARDS_SINGLE_RANK_RANGE_STRING, highestRank + 1, lowestRank + 1);
        }    
    }

    private void RewardSmartElementCallback()
    {
        _leaderboardAndRewardsWaiter.Called(RewardSmartElementCallback);
    }

    /// <summary>
    /// Rows must be shut down and returned to their pools before the pools are reset and the lists
    /// are emptied. It needs both pools, so it runs only after loading finished.
    /// </summary>
    public void Clean()
    {
        CleanLeaderboardListItems();
        CleanRewardsListItems();
        _guildLeaderboardSmartObjectPool.Reset();
        _guildRewardsSmartObjectPool.Reset();
        Elements.LeaderboardList.removeAll();
        Elements.RewardList.removeAll();

        foreach (ResourceHandle textureHandle in _textureHandles)
        {
            textureHandle.Release();
        }

        _textureHandles.Clear();
    }

    public void CleanLeaderboardListItems()
    {
        foreach (GameObject guildLeaderboardElement in _guildLeaderboardElementsToClean)
        {
            GuildLeaderboardSmartElements guildLeaderboardSmartElements = guildLeaderboardElement.GetComponent<GuildLeaderboardSmartElements>();
            // Each row is detached from the list before Shutdown and before going back to the
            // pool.
            guildLeaderboardSmartElements.gameObject.transform.parent = null;

            guildLeaderboardSmartElements.Shutdown();
            _guildLeaderboardSmartObjectPool.CleanElement(guildLeaderboardElement);
        }

        // Clearing the tracking list keeps the same object from being returned twice on the next
        // clean.
        _guildLeaderboardElementsToClean.Clear();
    }

    public void CleanRewardsListItems()
    {
        foreach (GameObject guildRewardsElement in _guildRewardsElementsToClean)
        {
            GuildEventRankRewardsSmartElements guildRewardsSmartElements = guildRewardsElement.GetComponent<GuildEventRankRewardsSmartElements>();
            guildRewardsSmartElements.gameObject.transform.parent = null;

            guildRewardsSmartElements.Shutdown();
            _guildRewardsSmartObjectPool.CleanElement(guildRewardsElement);
        }

        _guildRewardsElementsToClean.Clear();
    }
    
    /// <summary>
    /// Stores the state and configures the status texts, the onslaught and claim buttons, and the
    /// minimum banner and previous results labels. Any state but NO_EVENT requires
    /// _displayedGameEventDO to be non-null for SetupMinimumBannerLabel.
    /// </summary>
    private void ChangeDisplayState(DISPLAY_STATE newDisplayState)
    {
        _displayState = newDisplayState;

        switch(newDisplayState)
        {
            case DISPLAY_STATE.NEXT_EVENT:
            {
                SetupNextEventAnnouncement();
                SetupMinimumBannerLabel();
                Elements.ClaimButton.enabled = false;
                Elements.PreviousResultsLabel.enabled = false;
                break;
            }
            
            case DISPLAY_STATE.CURRENT_EVENT:
            {
                // For a running event, the name line shows the time left, computed as EndTime
                // minus the server-adjusted current time. The onslaught button is enabled only in
                // this state.
                Elements.OnslaughtStatusMessage.label.text = _localizationManager.Localize(GUILD_WAR_GUILD_EVENT_RUNNING_NOW_STRING);
                Elements.OnslaughtEventName.label.text = string.Format(EVENT_STRING_FORMAT, 
                                                                       _localizationManager.Localize(_currentGuildEvent.TitleKey), 
                                                                       TimeUtil.RelativeTimeString(_currentGuildEvent.EndTime - _domain.DeviceInfo.ServerAdjustedCurrentTime));
                Elements.OnslaughtButton.enabled = true;
                SetupMinimumBannerLabel();
                Elements.ClaimButton.enabled = false;
                Elements.PreviousResultsLabel.enabled = false;
                break;
            }
            
            case DISPLAY_STATE.PREVIOUS_EVENT:
            {
                // With no upcoming event, the status message, event name and onslaught button are
                // hidden. Otherwise the next event is announced above the previous results.
                if(_nextGuildEvent == null)
                {
                    Elements.OnslaughtStatusMessage.enabled = false;
                    Elements.OnslaughtEventName.enabled = false;
                    Elements.OnslaughtButton.enabled = false;
                }
                else
                {
                    SetupNextEventAnnouncement();
                }

                Elements.MinimumBannersLabel.enabled = false;
                Elements.PreviousResultsLabel.enabled = true;

                // A finished event offers the claim button when a guild rank award is available,
                // and otherwise shows the minimum banner requirement.
                if (_previousGuildEvent.IsGuildRankAwardAvailable)
                {
                    Elements.MinimumBannersLabel.enabled = false;
                    Elements.ClaimButton.enabled = true;
                }
                else
                {
                    SetupMinimumBannerLabel();
                    Elements.ClaimButton.enabled = false;
                }

                break;
            }
            
            case DISPLAY_STATE.NO_EVENT:
            {
                // Same announcement choice as PREVIOUS_EVENT, but claiming, the banner minimum and
                // previous results are all hidden.
                if(_nextGuildEvent == null)
                {
                    Elements.OnslaughtStatusMessage.enabled = false;
                    Elements.OnslaughtEventName.enabled = false;
                    Elements.OnslaughtButton.enabled = false;
                }
                else
                {
                    SetupNextEventAnnouncement();
                }
                Elements.ClaimButton.enabled = false;
                Elements.MinimumBannersLabel.enabled = false;
                Elements.PreviousResultsLabel.enabled = false;
                break;
            }
        }
    }

    /// <summary>
    /// Shows the next event's title and the time until it starts, as StartTime minus the
    /// server-adjusted current time. The onslaught button stays disabled until the event runs.
    /// Requires _nextGuildEvent to be non-null.
    /// </summary>
    private void SetupNextEventAnnouncement()
    {
        Elements.OnslaughtStatusMessage.enabled = true;
        Elements.OnslaughtStatusMessage.label.text = _localizationManager.Localize(GUILD_WAR_NEXT_GUILD_EVENT_STRING); 
        Elements.OnslaughtEventName.enabled = true;
        Elements.OnslaughtEventName.label.text = string.Format(EVENT_STRING_FORMAT, 
                                                               _localizationManager.Localize(_nextGuildEvent.TitleKey), 
                                                               TimeUtil.RelativeTimeString(_nextGuildEvent.StartTime - _domain.DeviceInfo.ServerAdjustedCurrentTime));
        Elements.OnslaughtButton.enabled = false;
    }

    /// <summary>
    /// Stores the mode, hides the help text, re-shows the list, and swaps which button of each
    /// active/inactive pair is visible. Only the inactive buttons have click handlers, so only the
    /// other mode can be selected. The list itself is not rebuilt here.
    /// </summary>
    private void ChangeLeaderboardState(LEADERBOARD_STATE newLeaderboardState)
    {
        _leaderboardState = newLeaderboardState;

        Elements.LeaderboardHelpLabel.enabled = false;
        Elements.LeaderboardList.enabled = true;
        
        switch(newLeaderboardState)
        {
            case LEADERBOARD_STATE.GUILDS:
            {
                Elements.LeaderboardTitle.label.text = _localizationManager.Localize(GUILD_WAR_LEADERBOARD_TITLE_STRING);
                Elements.GuildModeInactiveButton.enabled = false;
                Elements.GuildModeActiveButton.enabled = true;
                Elements.MemberModeInactiveButton.enabled = true;
                Elements.MemberModeActiveButton.enabled = false;
                break;
            }
            
            case LEADERBOARD_STATE.MEMBERS:
            {
                Elements.LeaderboardTitle.label.text = _localizationManager.Localize(GUILD_WAR_MY_GUILD_LEADERBOARD_TITLE_STRING);
                Elements.GuildModeInactiveButton.enabled = true;
                Elements.GuildModeActiveButton.enabled = false;
                Elements.MemberModeInactiveButton.enabled = false;
                Elements.MemberModeActiveButton.enabled = true;
                break;
            }
        }
    }

    /// <summary>
    /// The requirement line appears only when the displayed event's minimum is above zero. A
    /// minimum of 0 hides it.
    /// </summary>
    private void SetupMinimumBannerLabel()
    {
        if (_displayedGameEventDO.GuildEventMinimumBanners > 0)
        {
            Elements.MinimumBannersLabel.enabled = true;
            Elements.MinimumBannersLabel.label.text = _localizationManager.LocalizeAndFormat(GUILD_WAR_MINIMUM_BANNERS_STRING, _displayedGameEventDO.GuildEventMinimumBanners.ToString());
        }
        else
        {
            Elements.MinimumBannersLabel.enabled = false;
        }
    }

    /// <summary>
    /// Every exit path goes through here: the close button, the scrim, back, and the navigation
    /// handlers below. Each plays the close sound and destroys the view.
    /// </summary>
    private void OnClose(iGUI.iGUIElement caller)
    {
        AudioPoolSystem.Instance.PlayPopupCloseSound();
        Destroy();
    }

    private void OnApplications(iGUI.iGUIElement caller)
    {
        Hashtable pars = new Hashtable();
        // The key is sent with a null value, so only its presence reaches GuildHomePopupView.
        pars.Add("go-to-applications", null);
        UIC.ShowView<GuildHomePopupView>(pars, true, null, BusyOverlay.BusyOverlayMode.disabled, 0f);
        OnClose(null);
    }

    private void OnClaim(iGUI.iGUIElement caller)
    {
        // Opens LeaderboardPopupView with a darkened busy overlay, then closes this popup.
        UIC.ShowView<LeaderboardPopupView>(null, true, null, BusyOverlay.BusyOverlayMode.darkenedScreen, 0f);
        OnClose(null);
    }

    private void OnGoToOnslaughtEvent(iGUI.iGUIElement caller)
    {
        Hashtable stateParams = new Hashtable();
        // Enters MainScreenState with a parameter naming PVPEventInfoPopupView as the popup to
        // open.
        stateParams.Add("initMainScreenPopup", "PVPEventInfoPopupView");
        _stateController.EnterState<MainScreenState>(stateParams, BusyOverlay.BusyOverlayMode.disabled, 0f, "CLICKCATCHER_WAIT");
        OnClose(null);
    }

    /// <summary>
    /// The mode switch only updates button and title state, so the list must be rebuilt afterwards.
    /// </summary>
    private void OnGuildMode(iGUI.iGUIElement caller)
    {
        ChangeLeaderboardState(LEADERBOARD_STATE.GUILDS);
        PopulateLeaderboardList();
    }

    private void OnMemberMode(iGUI.iGUIElement caller)
    {
        ChangeLeaderboardState(LEADERBOARD_STATE.MEMBERS);
        PopulateLeaderboardList();
    }

    /// <summary>
    /// Toggles help. Hiding it reapplies the current mode, which re-enables the list, and then
    /// rebuilds the rows and the empty-state label. Showing it hides both the list and the empty
    /// label.
    /// </summary>
    private void OnHelp(iGUI.iGUIElement caller)
    {
        bool isEnabled = Elements.LeaderboardHelpLabel.enabled;

        if (isEnabled)
        {
            ChangeLeaderboardState(this._leaderboardState);
            PopulateLeaderboardList();
        }
        else
        {
            Elements.LeaderboardList.enabled = false;
            Elements.NoEntriesLabel.enabled = false;
            Elements.LeaderboardHelpLabel.enabled = true;
        }
    }

    /// <summary>
    /// Requests the first page of the displayed event's leaderboard. The success action is the
    /// caller's, a failure still repopulates from the domain, and Completed signals the waiter.
    /// </summary>
    private void GetGuildLeaderboard(Action successCallback)
    {
        string eventId = null;

        if (_displayedGameEventDO != null)
        {
            eventId = _displayedGameEventDO.Id;
        }
        else
        {
            // Returns without calling Completed, so GetGuildLeaderboardComplete never fires.
            // UIC_Show only calls this method when an event is displayed.
            this.LogError("GetGuildLeaderboard called when there is no current or previous guild event");
            return;
        }

        LeaderboardRequest request = new LeaderboardRequest() { EventId = eventId, Start = 0, Limit = LEADERBOARD_RECORDS_TO_DISPLAY };

        _getGuildLeaderboardService.Call(
            new ServiceActions(null, null, null, true, true, true)
            {
                Succeeded = successCallback,
                Failed    = GetGuildLeaderboardFailed,
                Completed = () =>
                {
                    GetGuildLeaderboardComplete();
                }
            },
            request
        );
    }

    /// <summary>
    /// The error text is ignored, and the list is rebuilt from the leaderboards the domain already
    /// holds.
    /// </summary>
    private void GetGuildLeaderboardFailed(string error)
    {
        PopulateLeaderboardList();
    }

    /// <summary>
    /// Loads the previous, current and next guild events from the domain and picks one display
    /// state.
    /// </summary>
    private void CheckForGuildEvents()
    {
        _domain.GameEvents.GetGuildEvents(out _previousGuildEvent, out _currentGuildEvent, out _nextGuildEvent);

        // Priority: a running event, then a next event starting within the configured lead time,
        // then a previous event, then none. For example, if the next event starts in 3600 against
        // a lead time of 7200 it is announced. If it starts in 9000 and a previous event exists,
        // PREVIOUS_EVENT is shown instead.
        if (_currentGuildEvent != null)
        {
            _displayState = DISPLAY_STATE.CURRENT_EVENT;
        }
        else if (_nextGuildEvent != null && _nextGuildEvent.StartTime - _domain.DeviceInfo.ServerAdjustedCurrentTime < _config.GetClientOnslaughtScreenShowNextEventTime())
        {
            _displayState = DISPLAY_STATE.NEXT_EVENT;
        }
        else if (_previousGuildEvent != null)
        {
            _displayState = DISPLAY_STATE.PREVIOUS_EVENT;
        }
        else
        {
            _displayState = DISPLAY_STATE.NO_EVENT;
        }
    }

    /// <summary>
    /// Maps the state to its event, so the result is non-null in every state except NO_EVENT.
    /// </summary>
    private GameEventDO GetDisplayedGameEvent()
    {
        switch(_displayState)
        {
            case DISPLAY_STATE.CURRENT_EVENT:
            {
                return _currentGuildEvent;
            }

            case DISPLAY_STATE.NEXT_EVENT:
            {
                return _nextGuildEvent;
            }

            case DISPLAY_STATE.PREVIOUS_EVENT:
            {
                return _previousGuildEvent;
            }

            default:
            {
                return null;
            }
        }
    }

    /// <summary>
    /// Back behaves like the close button: it plays the close sound, destroys the view, and reports
    /// the press as handled.
    /// </summary>
    public override bool OnBackPressed()
    {
        OnClose(null);
        return true;
    }
}
