/*
 * Shows a popup with four tabs: missions, the trophy leaderboard, the player's battle history and
 * past event rankings. UIC_LoadUIResources asks for four smart object pools, and _poolWaiter waits
 * for all four before it picks the opening tab. _loadWaiter waits for one ServerDataReady call
 * before it reports the load as done through the callback. Leaderboard and battle history data
 * come from Services when a tab needs them. Their rows are taken from the pools, tracked in one
 * list per pool and handed back in UIC_Hide. Battle buttons on leaderboard rows and revenge
 * buttons on history rows check cooldowns before they start PVP matchmaking.
 */
using UnityEngine;
using iGUI;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Protos;

public class LeaderboardPopupView : PopupView
{
    /// <summary>
    /// Failure reasons are matched against this by substring in ServerDataInitializationFailed.
    /// Only failures that contain it close the popup.
    /// </summary>
    public const string REDIS_FAILURE_ERROR_MESSAGE = "LEADERBOARDMATCHMAKINGERROR";
    /// <summary>
    /// Used for the "claimed/total" labels on the missions tab; for example 3 claimed of 10 gives
    /// "3/10".
    /// </summary>
    private const string PROGRESS_PATTERN = "{0}/{1}";
    private const string POOL_SUFFIX = "Pool";
    /// <summary>
    /// Pool keys passed to SmartObjectPool.GetOrCreateSmartObjectPool, one pool per kind of list
    /// row.
    /// </summary>
    private const string MISSION_LINE_SMART = "MissionLineSmart";
    private const string HISTORY_LINE_SMART = "HistoryLineSmart";
    private const string LEADERBOARD_ITEM_SMART = "LeaderboardItemSmart";
    private const string PVP_EVENT_ITEM_SMART = "PVPEventRankHistorySmart";

    /// <summary>
    /// Sent as the Limit of the LeaderboardRequest.
    /// </summary>
    private const int LEADERBOARD_RECORDS_TO_DISPLAY = 250;
    
    private const int MAX_LEADERBOARD_RECORD_TO_DISPLAY = 250;
    /// <summary>
    /// When this key is in TransitionInfo, the popup opens on the trophies tab and its load waits
    /// for the leaderboard reply.
    /// </summary>
    public const string GO_TO_LEADERBOARD_INFO_KEY = "GO_TO_LEADERBOARD";

    [Inject] private TimeInfo _timeInfo;
    [Inject] private GlobalUi _globalUi;
    [Inject] private PrototypeSynergyService _synergyProxy;
    [Inject] private IPlatformSupportPlugin _platformSupportPlugin;
    [Inject] private GuildHelper _guildHelper;

    private enum LeaderboardTab
    {
        TROPHIES,
        MISSIONS,
        MY_EVENTS,
        MY_BATTLES
    }

    private LeaderboardPopupElements Elements { get { return (LeaderboardPopupElements)_elements;} }

    /// <summary>
    /// Id of the leaderboard player whose battle button was tapped last. EnemyPlayerRPCSuccess
    /// reads it back, so it is set before GetEnemyPlayer is called.
    /// </summary>
    private string SelectedPlayerId = string.Empty;
    /// <summary>
    /// Offset sent as Start in the LeaderboardRequest.
    /// </summary>
    private int start;

    /// <summary>
    /// Each of these four lists records the elements taken from one pool. CleanList returns them to
    /// that same pool in UIC_Hide.
    /// </summary>
    private readonly List<GameObject> _missionElementsToClean = new List<GameObject>();
    private readonly List<GameObject> _leaderElementsToClean = new List<GameObject>();
    private readonly List<GameObject> _historyElementsToClean = new List<GameObject>();
    private readonly List<GameObject> _pvpEventElementsToClean = new List<GameObject>();
    /// <summary>
    /// Mission rows kept so that UpdatedForUpdatedMissions can refresh them; the list is emptied at
    /// the start of PopulateMissions.
    /// </summary>
    private readonly List<MissionLineSmartElements> _missionLineSmartElements = new List<MissionLineSmartElements>();

    /// <summary>
    /// History record whose revenge button was tapped last, read again in RevengePlayerRPCSuccess.
    /// </summary>
    private BattleRecordDO battleRecordClicked;
    /// <summary>
    /// Window after a battle the player started during which the same opponent can't be attacked
    /// again from the leaderboard.
    /// </summary>
    private int BATTLE_DOUBLE_TAP_TIME_RESTRICTION = 86400; //24 HOURS IN SECONDS

    /// <summary>
    /// Each stays null until its GetOrCreateSmartObjectPool callback arrives; UIC_Initialize resets
    /// them.
    /// </summary>
    private SmartObjectPool _missionSmartObjectPool = null;
    private SmartObjectPool _historySmartObjectPool = null;
    private SmartObjectPool _leaderboardSmartObjectPool = null;
    private SmartObjectPool _pvpEventSmartObjectPool = null;

    /// <summary>
    /// Set once the rows are drawn. The checks on these flags keep later tab hits from refetching
    /// and adding duplicate rows.
    /// </summary>
    private bool _leaderboardReceived = false;
    private bool _battlesReceived = false;

    /// <summary>
    /// Counts pool callbacks; the load code waits for four SmartObjectPoolReady calls.
    /// </summary>
    private Waiter _poolWaiter = new Waiter();
    /// <summary>
    /// Waits for a single ServerDataReady call, then reports the load to the caller.
    /// </summary>
    private Waiter _loadWaiter = new Waiter();

    /// <summary>
    /// Handles of guild emblem textures loaded into history rows; UIC_Hide releases and clears
    /// them.
    /// </summary>
    protected List<ResourceHandle> _textureHandles = new List<ResourceHandle>();

    /// <summary>
    /// True only while the first leaderboard request made during loading is pending. Its Completed
    /// handler then calls ServerDataReady once and clears the flag, so the load ends only after
    /// that reply, whether it succeeded or failed.
    /// </summary>
    private bool _leaderboardServerDataPendingDuringViewInitializing;

    /// <summary>
    /// Resets the pools and received flags, so a reused instance asks for its pools again and
    /// refetches its data.
    /// </summary>
    public override bool UIC_Initialize(UIC_Callback callback)
    {
        SetPrefab("LeaderboardPopupV");
        _missionSmartObjectPool = null;
        _historySmartObjectPool = null;
        _leaderboardSmartObjectPool = null;
        _pvpEventSmartObjectPool = null;
        _leaderboardReceived = false;
        _battlesReceived = false;
        return base.UIC_Initialize(callback);
    }

    public override bool UIC_Destroy(UIC_Callback callback)
    {
        return base.UIC_Destroy(callback);
    }
    
    public override bool UIC_LoadUIResources(UIC_Callback callback)
    {
        // The base load gets a null callback; this method's own callback is called later, when
        // _loadWaiter finishes.
        if(!base.UIC_LoadUIResources(null))
        {
            return false;
        }

        // Both waiters are set up before the pools are requested, so every pool callback finds
        // them ready. This block runs once all four pools have arrived.
        _poolWaiter.Wait(SmartObjectPoolReady, 4)
            .OnFinished(() =>
            {
                // During the FTUE, or when the transition asks for the leaderboard, the trophies
                // tab opens first. ServerDataReady is then left to the Completed handler of the
                // leaderboard request.
                if (FTUEManager.Instance.FtueState == FTUEManager.FTUEState.CURRENTLY_RUNNING_FTUE)
                {
                    _leaderboardServerDataPendingDuringViewInitializing = true;
                    OnLeaderboardTabHit();
                }
                else if (TransitionInfo != null && TransitionInfo.ContainsKey(GO_TO_LEADERBOARD_INFO_KEY))
                {
                    _leaderboardServerDataPendingDuringViewInitializing = true;
                    OnLeaderboardTabHit();
                }
                else
                {
                    // Other openings need no server data, so ServerDataReady is called right away.
                    // With 2 unclaimed events the popup opens on My Events; with 0 it opens on
                    // Missions.
                    int unclaimedEvents = _domain.GameEvents.GetUnclaimedEvents().Count;
                    if (unclaimedEvents > 0)
                    {
                        OnMyEventsTabHit();
                    }
                    else
                    {
                        OnMissionsTapHit();
                    }
                    ServerDataReady();
                }
            });
        
        // callback(this, true) tells the caller that loading is finished.
        _loadWaiter.Wait(ServerDataReady).OnFinished(() =>
        {
            callback(this, true);
        });
        
        // Each pool callback stores its pool and counts one of the four calls _poolWaiter expects.
        SmartObjectPool.GetOrCreateSmartObjectPool(MISSION_LINE_SMART, (SmartObjectPool pool) =>
        {
            _missionSmartObjectPool = pool;
            SmartObjectPoolReady();
        });
        
        SmartObjectPool.GetOrCreateSmartObjectPool(HISTORY_LINE_SMART, (SmartObjectPool pool) =>
        {
            _historySmartObjectPool = pool;
            SmartObjectPoolReady();
        });
        
        SmartObjectPool.GetOrCreateSmartObjectPool(LEADERBOARD_ITEM_SMART, (SmartObjectPool pool) =>
        {
            _leaderboardSmartObjectPool = pool;
            SmartObjectPoolReady();
        });
        
        SmartObjectPool.GetOrCreateSmartObjectPool(PVP_EVENT_ITEM_SMART, (SmartObjectPool pool) =>
        {
            _pvpEventSmartObjectPool = pool;
            SmartObjectPoolReady();
        });
        
        return true;
    }

    private void SmartObjectPoolReady()
    {
        // The method passes itself as the key, matching the one given to Wait.
        _poolWaiter.Called(SmartObjectPoolReady);
    }
    
    private void ServerDataReady()
    {
        _loadWaiter.Called(ServerDataReady);
    }

    public override void UIC_OnReadyToShow()
    {
        base.UIC_OnReadyToShow();

        // The close button is wrapped in BlockInput, so input is blocked while Back runs.
        Elements.CloseButton.clickUpCallback = BlockInput(Back, BusyOverlay.BusyOverlayMode.disabled, 0, "CLICKCATCHER_WAIT");


        Elements.MissionsButton.label.text = _localizationManager.Localize("LEADERBOARD_MISSIONS_BUTTON");
        Elements.MyBattlesButton.label.text = _localizationManager.Localize("LEADERBOARD_MYBATTLES_BUTTON");
        Elements.MyEventsButton.label.text = _localizationManager.Localize("LEADERBOARD_MYEVENTS_BUTTON");
        Elements.TitleLabel.label.text = _localizationManager.Localize("LEADERBOARD_TITLE");
        // Tab buttons are wired here; when a user taps one, it passes itself as caller, which
        // turns on the tab sound.
        Elements.Leaderboard_TrophiesButton.clickUpCallback = OnLeaderboardTabHit;
        Elements.MyBattlesButton.clickUpCallback = OnMyBattlesTabHit;
        Elements.MyEventsButton.clickUpCallback = OnMyEventsTabHit;
        Elements.MissionsButton.clickUpCallback = OnMissionsTapHit;

        Elements.TitleNameLabel.label.text = _localizationManager.Localize("LEADERBOARD_NAME");
        Elements.TitleRankLabel.label.text = _localizationManager.Localize("LEADERBOARD_RANK");
        Elements.TitleTrophiesLabel.label.text = _localizationManager.Localize("LEADERBOARD_TROPHIES");
    }

    public override bool UIC_Show(UIC_Callback callback)
    {
        // Missions and events come from local domain data. The load can only finish after the pool
        // waiter has run, so the pools are set by this point.
        PopulateMissions();
        PopulatePVPEvents();

        Profile.EndProfile(GetType().Name);

		// Highlights trophies in the top bar; UIC_Hide turns it off again.
		GlobalUi.Instance.Top.SetTrophiesSelected(true);

        return base.UIC_Show(callback);
    }

    private void PopulateMissions()
    {
        _missionLineSmartElements.Clear();
        
        // Adds one row per mission series in display order and marks each mission of the series as
        // Seen.
        foreach (MissionSeriesDO mission in _domain.MissionStatus.GetMissionSeriesByDisplayOrder())
        {
            GameObject elementObj = _missionSmartObjectPool.GetElement();
            
            var smart = SmartObjectUtil.PushListItemWithAllocatedElement<MissionLineSmartElements>(Elements.MissionsListBox, elementObj);
            smart.gameObject.SetChildrenActive(true);
            _missionElementsToClean.Add(elementObj);
            
            smart.InitAndSetData(mission,this);
            _missionLineSmartElements.Add(smart);
            
            foreach (MissionDO mission_loop in mission.GetMissions())
            {
                mission_loop.Seen = true;
            }
        }

        // Called after all rows are pushed, so the root change and rect refresh cover the whole
        // list.
        ReassigniGUIRoot(Elements.MissionsListBox);
        UpdateMissionTotals();
    }

    /// <summary>
    /// Recounts everything from the domain on each call, so it can be called again after a claim.
    /// Only Gold and Gems rewards are summed. Example: mission A is claimed and gives 50 gold,
    /// mission B is unclaimed and gives 30 gold; the result is missions "1/2" and gold "50/80".
    /// </summary>
    public void UpdateMissionTotals()
    {
        int totalMissions = 0;
        int claimedMissions = 0;
        int totalGold = 0;
        int claimedGold = 0;
        int totalGems = 0;
        int claimedGems = 0;

        foreach (MissionSeriesDO missionSeries in _domain.MissionStatus.GetMissionSeriesByDisplayOrder())
        {
            foreach (MissionDO mission in missionSeries.GetMissions())
            {
                totalMissions++;
                claimedMissions += mission.Claimed ? 1 : 0;

                // Walks the mission's currency/amount pairs; currencies other than Gold and Gems
                // add nothing.
                var t = mission.GetCurrencyRewardsEnumerator();
                while (t.MoveNext())
                {
                    var currencyType = t.Current;
                    if (currencyType.Key == CurrencyEnum.Gold)
                    {
                        totalGold += currencyType.Value;
                        claimedGold += mission.Claimed ? currencyType.Value : 0;
                    }
                    else if (currencyType.Key == CurrencyEnum.Gems)
                    {
                        totalGems += currencyType.Value;
                        claimedGems += mission.Claimed ? currencyType.Value : 0;
                    }
                }
            }
        }

        Elements.MissionsCountLabel.label.text = string.Format(PROGRESS_PATTERN, claimedMissions.ToString(), totalMissions.ToString());
        Elements.GoldTotalLabel.label.text = string.Format(PROGRESS_PATTERN, claimedGold.ToString(), totalGold.ToString());
        Elements.GemsTotalLabel.label.text = string.Format(PROGRESS_PATTERN, claimedGems.ToString(), totalGems.ToString());
    }

    public override void UIC_OnFadeInComplete()
    {
        _platformSupportPlugin.PrepareVerticalScrollbarCommonStyle(this);
    }

    public override bool UIC_Hide(UIC_Callback callback)
    {
        // Hands every row taken from the pools back to its pool before the base hide runs.
        CleanList(_missionSmartObjectPool, _missionElementsToClean);
        CleanList(_leaderboardSmartObjectPool, _leaderElementsToClean);
        CleanList(_historySmartObjectPool, _historyElementsToClean);
        CleanList(_pvpEventSmartObjectPool, _pvpEventElementsToClean);

        // Releases the emblem textures loaded by SetHistoryLineData.
        foreach(var handle in _textureHandles)
        {
            handle.Release();
        }
        _textureHandles.Clear();

		GlobalUi.Instance.Top.SetTrophiesSelected(false);

        return base.UIC_Hide(callback);
    }

    public override void UIC_Update()
    {
        // Runs every update. The three lists are locked while a message is showing, and each one
        // is unlocked once no message is up.
        if(_messageManager.IsMessageShowing())
        {
            Elements.MyBattlesList.isLocked = true;
            Elements.MissionsListBox.isLocked = true;
            Elements.MainListBox.isLocked = true;
        }
        else
        {
            if(Elements.MyBattlesList.isLocked)
            {
                Elements.MyBattlesList.isLocked = false;
            }

            if(Elements.MissionsListBox.isLocked)
            {
                Elements.MissionsListBox.isLocked = false;
            }

            if(Elements.MainListBox.isLocked)
            {
                Elements.MainListBox.isLocked = false;
            }
        }

        base.UIC_Update();
    }

    /// <summary>
    /// The hardware back button closes the popup the same way the close button does.
    /// </summary>
    public override bool OnBackPressed()
    {
        Back();
        return true;
    }

    /// <summary>
    /// Returns every element in toClean to the given pool, then empties the list so no element is
    /// returned twice.
    /// </summary>
    private void CleanList(SmartObjectPool pool, List<GameObject> toClean)
    {
        foreach (var obj in toClean)
        {
            pool.CleanElement(obj);
        }

        toClean.Clear();
    }
    #region Battle History & Leaderboard

    /// <summary>
    /// Requests the battle history only until PopulateBattles has run once. It is called from both
    /// the trophies tab and the battles tab.
    /// </summary>
    private void PopulateBattleHistory()
    {
        if (!_battlesReceived)
        {
            //  BattleRecord Call
            ServiceActions actions = new ServiceActions()
            {
                Completed = PopulateBattles,
				Failed = ServerDataInitializationFailed
            };

            Services.GetHistory(actions, new BattleHistoryRequest());
        }
    }

    private void OnLeaderboardTabHit(iGUIElement caller = null)
    {
        // The tab sound plays only for a user tap (caller is not null) on a tab that isn't already
        // shown. Calls made by the code itself pass null.
        if (caller!=null && Elements.LeaderboardTabContents.enabled == false)
        {
            AudioPoolSystem.Instance.PlayUITabSound();
        }
        
        PopulateBattleHistory();
        if (!_leaderboardReceived)
        {
            // Asks for the leaderboard only while it hasn't been drawn. PopulateLeaderboard builds
            // the rows on success.
            Services.GetLeaderboard(new ServiceActions()
            {
                Succeeded = PopulateLeaderboard,
                Failed = ServerDataInitializationFailed,
                Completed = () =>
                {
                    // Only the loading path sets this flag. Clearing it keeps later leaderboard
                    // replies from calling ServerDataReady again.
                    if (_leaderboardServerDataPendingDuringViewInitializing)
                    {
                        _leaderboardServerDataPendingDuringViewInitializing = false;
                        ServerDataReady();
                    }
                }
            }, new LeaderboardRequest
            {
                Start = this.start,
                Limit = LEADERBOARD_RECORDS_TO_DISPLAY
            });
        }
        // The tab switches at once; the rows appear when the reply arrives.
        SetTab(LeaderboardTab.TROPHIES);
    }

    private void OnMyBattlesTabHit(iGUIElement caller = null)
    {
        if (caller!=null && Elements.MyBattlesContents.enabled == false)
        {
            AudioPoolSystem.Instance.PlayUITabSound();
        }
        
        PopulateBattleHistory();
        SetTab(LeaderboardTab.MY_BATTLES);
    }

    private void OnMyEventsTabHit(iGUIElement caller = null)
    {
        if (caller!=null && Elements.MyEventsContents.enabled == false)
        {
            AudioPoolSystem.Instance.PlayUITabSound();
        }
        
        SetTab(LeaderboardTab.MY_EVENTS);
    }

    /// <summary>
    /// Handles failures of the leaderboard and history requests. Only a reason containing
    /// REDIS_FAILURE_ERROR_MESSAGE, while the popup is active, shows the error message and destroys
    /// the popup; other failures are ignored here.
    /// </summary>
    private void ServerDataInitializationFailed(string reason)
    {
        if (reason.Contains(REDIS_FAILURE_ERROR_MESSAGE) && Active)
        {
            _messageManager.ShowMessage(_localizationManager.Localize("ERROR_SERVICE_CALL_FAILED_TITLE"),
                _localizationManager.Localize("ERROR_SERVICE_CALL_FAILED_MESSAGE"),
                null,
                string.Empty, false);
            Destroy();
        }
    }

    private void OnMissionsTapHit(iGUIElement caller = null)
    {
        if (caller != null && Elements.MissionsContents.enabled == false)
        {
            AudioPoolSystem.Instance.PlayUITabSound();
        }

        SetTab(LeaderboardTab.MISSIONS);
    }

    /// <summary>
    /// Since tab holds one value, exactly one content panel and one selected image end up enabled,
    /// and every other one is disabled.
    /// </summary>
    private void SetTab(LeaderboardTab tab)
    {
        //Enabled
        Elements.MissionsContents.setEnabled(tab == LeaderboardTab.MISSIONS);
        Elements.LeaderboardTabContents.setEnabled(tab == LeaderboardTab.TROPHIES);
        Elements.MyBattlesContents.setEnabled(tab == LeaderboardTab.MY_BATTLES);
        Elements.MyEventsContents.setEnabled(tab == LeaderboardTab.MY_EVENTS);

        //Color
        Elements.MissionsButton.setColor(tab == LeaderboardTab.MISSIONS ? Color.white : Color.gray);
        Elements.MyBattlesButton.setColor(tab == LeaderboardTab.MY_BATTLES ? Color.white : Color.gray);
        Elements.MyEventsButton.setColor(tab == LeaderboardTab.MY_EVENTS ? Color.white : Color.gray);

        //Selected Images
        Elements.MissionsSelectedImage.setEnabled(tab == LeaderboardTab.MISSIONS);
        Elements.TrophiesSelectedImage.setEnabled(tab == LeaderboardTab.TROPHIES);
        Elements.MyBattlesSelectedImage.setEnabled(tab == LeaderboardTab.MY_BATTLES);
        Elements.MyEventsSelectedImage.setEnabled(tab == LeaderboardTab.MY_EVENTS);
    }

    public override void UIC_OnScrimClicked()
    {
        Back();
    }

    private void Back(iGUIElement caller = null)
    {
        AudioPoolSystem.Instance.PlayPopupCloseSound();
        Destroy();
    }

    /// <summary>
    /// Asks each mission row built by PopulateMissions to refresh itself.
    /// </summary>
    public void UpdatedForUpdatedMissions()
    {
        foreach(MissionLineSmartElements missionLineSmart in _missionLineSmartElements)
        {
            missionLineSmart.UpdateForUpdatedMission();
        }
    }

    /// <summary>
    /// Combines the expired events from GameEvents and ProvingGroundsEventsDO and sorts them.
    /// Events with a rank award available come first; the rest are ordered by EndTime, latest
    /// first. Example: if a ends at 100 and b ends at 200, Sign(200 - 100) is 1, so b comes before
    /// a.
    /// </summary>
    private void PopulatePVPEvents()
    {
        List<GameEventDO> eventList = new List<GameEventDO>(_domain.GameEvents.ExpiredEvents);
        eventList.AddRange(_domain.ProvingGroundsEventsDO.ExpiredEvents);
        
        eventList.Sort((GameEventDO a, GameEventDO b) =>
        {
            bool aIsRankAwardAvailable = a.IsRankAwardAvailable;
            bool bIsRankAwardAvailable = b.IsRankAwardAvailable;
            
            return aIsRankAwardAvailable && !bIsRankAwardAvailable ? -1 : !aIsRankAwardAvailable && bIsRankAwardAvailable ? 1 :
                (int)Mathf.Sign(b.EndTime - a.EndTime);
        });

        foreach(GameEventDO evt in eventList)
        {
            // Only events that are completed and in which the player was ranked get a row, and
            // only those are marked as Seen.
            if(evt.Completed && evt.PlayerIsRanked)
            {
                GameObject element = _pvpEventSmartObjectPool.GetElement();
                var rankHistorySmartElement = SmartObjectUtil.PushListItemWithAllocatedElement<PVPEventRankHistorySmartElements>(Elements.MyEventsList, element);
                rankHistorySmartElement.gameObject.SetChildrenActive(true);
                
                // Proving grounds events get their own history type; every other event is shown as
                // a PVP event.
                PVPEventRankHistorySmartElements.EventHistoryType eventHistoryType =
                    (evt.GameEventType == GameEventDO.GameType.PROVING_GROUNDS) ? 
                        PVPEventRankHistorySmartElements.EventHistoryType.ProvingGrounds : PVPEventRankHistorySmartElements.EventHistoryType.PVPEvent;
                
                rankHistorySmartElement.SetData(evt, eventHistoryType);
                
                _pvpEventElementsToClean.Add(element);

                // A guild event with an earned guild award gets a second row of type GuildPVPEvent
                // for the same event.
                if (evt.GuildEvent && evt.EarnedGuildAward != null)
                {
                    GameObject elementTwo = _pvpEventSmartObjectPool.GetElement();
                    var rankHistorySmartElementTwo = SmartObjectUtil.PushListItemWithAllocatedElement<PVPEventRankHistorySmartElements>(Elements.MyEventsList, elementTwo);
                    rankHistorySmartElementTwo.gameObject.SetChildrenActive(true);
                    rankHistorySmartElementTwo.SetData(evt, PVPEventRankHistorySmartElements.EventHistoryType.GuildPVPEvent);
                    
                    _pvpEventElementsToClean.Add(elementTwo);
                }

                evt.Seen = true;
            }
        }

        ReassigniGUIRoot(Elements.MyEventsList);
    }

    /// <summary>
    /// Fills the player's header row and then one row per leaderboard player. A trophy delta of 5
    /// shows "1200 (+5)" and -3 shows "1200 (-3)"; the minus sign comes from the number itself. A
    /// delta of 0 shows only "1200".
    /// </summary>
    private void PopulateLeaderboard()
    {
        //Trophies Tab
        Elements.PlayerNameLabel.label.text = _domain.Leaderboard.PlayerName;
        Elements.PlayerRankLabel.label.text = _domain.Leaderboard.PlayerRank.ToString();

        int trophiesDelta = _domain.Leaderboard.PlayerTrophiesDelta;
        string deltaText = string.Empty;

        if (trophiesDelta != 0)
        {
            string deltaSymbol = trophiesDelta > 0 ? "+" : string.Empty;
            deltaText = " (" + deltaSymbol + trophiesDelta + ")";
        }

        Elements.PlayerTrophiesLabel.label.text = _domain.Leaderboard.PlayerTrophies + deltaText;
        // The scroll position is reset to the top before the new rows are added.
        Elements.MainListBox.setScrollPosition(Vector2.zero);

        foreach (LeaderboardPlayerDO player in _domain.Leaderboard.LeaderboardPlayers)
        {
            GameObject element = _leaderboardSmartObjectPool.GetElement();
            var leaderboardItem = SmartObjectUtil.PushListItemWithAllocatedElement<LeaderboardItemSmartElements>(Elements.MainListBox, element);
            leaderboardItem.gameObject.SetChildrenActive(true);
            _leaderElementsToClean.Add(element);

            SetLeaderboardLineData(leaderboardItem, player);
        }

        ReassigniGUIRoot(Elements.MainListBox);

        _leaderboardReceived = true;

        // The leaderboard visit telemetry event is sent at most once per session, guarded by the
        // flag in SessionData.
        if (!_domain.SessionData.HasReportedLeaderboardVisit)
        {
            _synergyProxy.SendGameTelemetryEvent((int)SynergyGameTelemetryType.LeaderboardVisit, SynergyTrackingEventKey.NONE, string.Empty);
            _domain.SessionData.HasReportedLeaderboardVisit = true;
        }
    }

    /// <summary>
    /// refreshRect runs at once. Setting each item's root to this view's Root waits one frame, and
    /// the Elements check skips that step if the view has gone in the meantime.
    /// </summary>
    private void ReassigniGUIRoot(iGUIListBoxExposedBeforeDraw listbox)
    {
        _coroutineCreator.DelayActionOneFrame(() =>
        {
            if (Elements != null)
            {
                foreach (iGUIElement element in listbox.items)
                {
                    element.root = Root;
                }
            }
        });
        listbox.refreshRect();
    }

    /// <summary>
    /// Adds one history row per battle record, then sends the battle history telemetry event once
    /// per session.
    /// </summary>
    private void PopulateBattles()
    {
        foreach (BattleRecordDO battleRecord in _domain.BattleHistory.Records)
        {
            GameObject element = _historySmartObjectPool.GetElement();
            var historyLine = SmartObjectUtil.PushListItemWithAllocatedElement<HistoryLineSmartElements>(Elements.MyBattlesList, element);
            historyLine.gameObject.SetChildrenActive(true);
            _historyElementsToClean.Add(element);
            SetHistoryLineData(historyLine, battleRecord);
        }

        _battlesReceived = true;

        if (!_domain.SessionData.HasReportedBattleHistoryVisit)
        {
            _synergyProxy.SendGameTelemetryEvent((int)SynergyGameTelemetryType.BattleHistoryVisit, SynergyTrackingEventKey.NONE, string.Empty);
            _domain.SessionData.HasReportedBattleHistoryVisit = true;
        }

        ReassigniGUIRoot(Elements.MyBattlesList);
    }

    /// <summary>
    /// Runs inside AsyncBlockInput, so input stays blocked until UnblockInput is called on the
    /// cooldown or failure path, or until matchmaking is entered. Example of the remaining wait: a
    /// battle started at T, with the time now T+3600, gives T + 86400 - (T + 3600) = 82800 seconds.
    /// </summary>
    public void OnBattleButtonClicked(iGUIElement element)
    {
        // The home button is turned off while matchmaking may start, and it is turned back on in
        // the cooldown path and in the failure handler.
        _globalUi.Top.HomeButtonActive = false;
        // SetLeaderboardLineData stores the player id in the button's userData.
        SelectedPlayerId = element.userData as string;

        BattleRecordDO recentRevengeBattle = GetRecentRevengeBattleDO(SelectedPlayerId);
        if (recentRevengeBattle != null)
        {
            long timeElapsed = recentRevengeBattle.Timestamp + BATTLE_DOUBLE_TAP_TIME_RESTRICTION
                - _domain.DeviceInfo.ServerAdjustedCurrentTime;
            _messageManager.ShowMessage(null,
                string.Format(_localizationManager.Localize("LEADERBOARD_DOUBLE_TAP_MESSAGE"),
                    TimeUtil.RelativeTimeString(timeElapsed)),
                null, string.Empty, false);

            _globalUi.Top.HomeButtonActive = true;
            UnblockInput();
        }
        else
        {
            AudioPoolSystem.Instance.PlayUIBigButtonClick();
            Services.GetEnemyPlayer(new ServiceActions() { Succeeded = EnemyPlayerRPCSuccess, Failed = EnemyPlayerRPCFailure },
                new MatchMakingRequest { EnemyPlayerId = SelectedPlayerId });
        }
    }

    /// <summary>
    /// Enters matchmaking in PVP mode against the player stored in SelectedPlayerId.
    /// </summary>
    public void EnemyPlayerRPCSuccess()
    {
        Hashtable info = new Hashtable();
        info.Add("battleMode", BattleMode.PVP);
        info.Add("opponentId", SelectedPlayerId);
        StateController.Instance.EnterState<BattleMatchmakingScreenState>(info, BusyOverlay.BusyOverlayMode.rotatingTips, 0, "CLICKCATCHER_WAIT");
    }

    public void EnemyPlayerRPCFailure(string msg)
    {
        this.LogWarning("LeaderboardPopupView Enemy Player RPC Failed + " + msg);
        _globalUi.Top.HomeButtonActive = true;
        UnblockInput();
    }

    /// <summary>
    /// The player's own row has no battle button. Other rows get a button that is gray while the
    /// opponent is in revenge cooldown, but it stays enabled. The tap then checks the separate rule
    /// in GetRecentRevengeBattleDO.
    /// </summary>
    private void SetLeaderboardLineData(LeaderboardItemSmartElements context,LeaderboardPlayerDO player)
    {
        context.RankLabel.label.text = player.Rank.ToString();
        context.NameLabel.label.text = player.Name;
        context.TrophiesLabel.label.text = player.Trophies.ToString();

        if (player.Id == _domain.Player.Id)
        {
            context.BattleButton.enabled = false;
        }
        else
        {
            context.BattleButton.enabled = true;
            if (IsOpponentInRevengeCooldown(player.Id))
            {
                context.BattleButton.setColor(Color.gray);
            }
            else
            {
                context.BattleButton.setColor(Color.white);
            }
            context.BattleButton.clickUpCallback =  AsyncBlockInput(OnBattleButtonClicked, BusyOverlay.BusyOverlayMode.disabled, 0, "CLICKCATCHER_WAIT");
            context.BattleButton.userData = player.Id;
        }
    }

    /// <summary>
    /// Returns the first record with this opponent that the player started within the last
    /// BATTLE_DOUBLE_TAP_TIME_RESTRICTION seconds, or null. Example: a record with Timestamp 1000
    /// still matches at time 87399, but no longer at 87400.
    /// </summary>
    private BattleRecordDO GetRecentRevengeBattleDO(string playerId)
    {
        foreach (BattleRecordDO battleRecord in _domain.BattleHistory.Records)
        {
            if (battleRecord.OpponentId == playerId)
            {
                if (battleRecord.PlayerInitiatedBattle)
                {
                    if (battleRecord.Timestamp + BATTLE_DOUBLE_TAP_TIME_RESTRICTION > _domain.DeviceInfo.ServerAdjustedCurrentTime)
                    {
                        return battleRecord;
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// True if any record with this opponent has a RevengeAvailableTime later than the current
    /// server-adjusted time.
    /// </summary>
    private bool IsOpponentInRevengeCooldown(string playerId)
    {
        foreach (BattleRecordDO battleRecord in _domain.BattleHistory.Records)
        {
            if (battleRecord.OpponentId == playerId)
            {
                if (battleRecord.RevengeAvailableTime > _domain.DeviceInfo.ServerAdjustedCurrentTime)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public const string HISTORY_LINE_VERSUS_STRING = "HISTORY_LINE_VERSUS";
    /// <summary>
    /// Builds the localization key from the battle's kind. A guild battle that the player defended
    /// and lost gives "BATTLE_HISTORY_GUILD_DEFEND_&amp;_LOSE". The localized text then has
    /// [opponent], [xp] and, for guild battles, [guild] filled in.
    /// </summary>
    private void SetHistoryLineData(HistoryLineSmartElements historyLine, BattleRecordDO battleRecord)
    {
        var usingGuildBattle = battleRecord.OtherPlayerGuildInfo != null;
        string result = "BATTLE_HISTORY_";
        if (usingGuildBattle)
        {
            result += "GUILD_";
        }
        result += battleRecord.PlayerInitiatedBattle ? "ATTACK_&_" : "DEFEND_&_";
        result += battleRecord.PlayerWon ? "WIN" : "LOSE";
        string result_table = _localizationManager.Localize(result);
        result_table = result_table.Replace("[opponent]", battleRecord.OpponentName).Replace("[xp]", battleRecord.WonXp.ToString());
        if (usingGuildBattle)
        {
            result_table = result_table.Replace("[guild]", battleRecord.OtherPlayerGuildInfo.GuildName);
        }

        //XP
        if (battleRecord.WonXp > 0)
        {
            historyLine.XPContainer.setEnabled(true);
            // The XP label uses InvariantCulture, while the [xp] value in the description uses the
            // default ToString.
            historyLine.XPLabel.label.text = battleRecord.WonXp.ToString(CultureInfo.InvariantCulture);
        }
        else
        {
            historyLine.XPContainer.setEnabled(false);
        }

        // Elapsed time since the battle, shown with the "_AGO" suffix.
        string timeLabel = TimeUtil.RelativeTimeString(_domain.DeviceInfo.ServerAdjustedCurrentTime - battleRecord.Timestamp, "_AGO");

        historyLine.DescriptionLabel.label.text = result_table;
        historyLine.TimeLabel.label.text = timeLabel;

        // Revenge is offered only on battles that another player started; it is gray but still
        // enabled while the cooldown runs.
        if (battleRecord.PlayerInitiatedBattle)
        {
            historyLine.BattleButton.enabled = false;
        }
        else
        {
            historyLine.BattleButton.enabled = true;
            if (battleRecord.RevengeAvailableTime > _domain.DeviceInfo.ServerAdjustedCurrentTime)
            {
                historyLine.BattleButton.setColor(Color.gray);
            }
            else
            {
                historyLine.BattleButton.setColor(Color.white);
            }
            // The record is kept in userData so that OnRevengeButton can read it back.
            historyLine.BattleButton.userData = battleRecord;
            historyLine.BattleButton.clickUpCallback = OnRevengeButton;
        }

        //Guild emblems
        if (usingGuildBattle && _guildHelper.IsPlayerAGuildMember())
        {
            // get urls for the emblems
            historyLine.GuildContainer.enabled = true;
            historyLine.VersusLabel.label.text = _localizationManager.Localize(HISTORY_LINE_VERSUS_STRING);
            var playerGuildIconUrl =  string.Empty;
            var otherPlayerIconUrl = string.Empty;
            // The attacker slot always gets the attacking guild's icon: the player's guild when
            // the player started the battle, otherwise the opponent's guild.
            if (battleRecord.PlayerInitiatedBattle)
            {
                playerGuildIconUrl = _domain.GuildIconList.GetIconAtIndex(_domain.Player.Guild.Icon);
                otherPlayerIconUrl = _domain.GuildIconList.GetIconAtIndex(battleRecord.OtherPlayerGuildInfo.GuildIcon);
            }
            else
            {
                playerGuildIconUrl =  _domain.GuildIconList.GetIconAtIndex(battleRecord.OtherPlayerGuildInfo.GuildIcon);
                otherPlayerIconUrl = _domain.GuildIconList.GetIconAtIndex(_domain.Player.Guild.Icon);
            }
            
            // The winner's emblem is green and the loser's red. For example, when the player
            // defended and won, the defender emblem, which holds the player's guild, is green.
            if (battleRecord.PlayerInitiatedBattle)
            {
                if (battleRecord.PlayerWon)
                {
                    historyLine.AttackerGuildEmblem.backgroundColor = Color.green;
                    historyLine.DefenderGuildEmblem.backgroundColor = Color.red;
                }
                else
                {
                    historyLine.AttackerGuildEmblem.backgroundColor = Color.red;
                    historyLine.DefenderGuildEmblem.backgroundColor = Color.green;
                }
            }
            else
            {
                if (battleRecord.PlayerWon)
                {
                    historyLine.AttackerGuildEmblem.backgroundColor = Color.red;
                    historyLine.DefenderGuildEmblem.backgroundColor = Color.green;
                }
                else
                {
                    historyLine.AttackerGuildEmblem.backgroundColor = Color.green;
                    historyLine.DefenderGuildEmblem.backgroundColor = Color.red;
                }
            }

            // The handles go into _textureHandles so that UIC_Hide can release them.
            ResourceCacheUtil.LoadTextureIntoIGUIImage(playerGuildIconUrl, historyLine.AttackerGuildEmblem, _textureHandles);
            ResourceCacheUtil.LoadTextureIntoIGUIImage(otherPlayerIconUrl, historyLine.DefenderGuildEmblem, _textureHandles);
        }
        else
        {
            historyLine.GuildContainer.enabled = false;
        }
    }

    /// <summary>
    /// During the cooldown this only shows the remaining time; otherwise it asks the server to
    /// start a revenge battle against the record's opponent.
    /// </summary>
    public void OnRevengeButton(iGUIElement element)
    {
        battleRecordClicked = element.userData as BattleRecordDO;
        if (battleRecordClicked.RevengeAvailableTime > _domain.DeviceInfo.ServerAdjustedCurrentTime)
        {
            //show message
            long timeElapsed = battleRecordClicked.RevengeAvailableTime - _domain.DeviceInfo.ServerAdjustedCurrentTime;
            AudioPoolSystem.Instance.PlayUIButtonClick();
            _messageManager.ShowMessage(null,
                string.Format(_localizationManager.Localize("LEADERBOARD_DOUBLE_TAP_MESSAGE"), TimeUtil.RelativeTimeString(timeElapsed)),
                null, string.Empty, false);
        }
        else
        {
            AudioPoolSystem.Instance.PlayPopupCloseSound();
            Services.InitiateRevenge(new ServiceActions()
            {
                Succeeded = RevengePlayerRPCSuccess,
                Failed = RevengePlayerRPCFailure
            },
            new MatchMakingRequest { EnemyPlayerId = battleRecordClicked.OpponentId });
        }
    }

    /// <summary>
    /// Enters matchmaking in PVP mode against the opponent of the record tapped last.
    /// </summary>
    public void RevengePlayerRPCSuccess()
    {
        Hashtable info = new Hashtable();
        info.Add("battleMode", BattleMode.PVP);
        info.Add("opponentId", battleRecordClicked.OpponentId);
        StateController.Instance.EnterState<BattleMatchmakingScreenState>(info, BusyOverlay.BusyOverlayMode.rotatingTips, 0, "CLICKCATCHER_WAIT");
    }

    public void RevengePlayerRPCFailure(string msg)
    {
        // On failure this only logs the reason.
        this.LogWarning("LeaderboardPopupView Revenge Player RPC Failed + " + msg);
    }

    #endregion

    #region FTUE

    /// <summary>
    /// Only the close button is offered as an FTUE highlight target; every other element type
    /// returns null.
    /// </summary>
    public override MonoBehaviour GetElementForFtue(FtueHighlightedElements elementType)
    {
        switch (elementType)
        {
            case FtueHighlightedElements.LeaderboardPopup_CloseButton:
                return Elements.CloseButton;
        }

        return null;
    }

    /// <summary>
    /// Reports true for every element type, but only the close button type triggers an action.
    /// </summary>
    public override bool TriggerButtonEvent(FtueHighlightedElements elementType)
    {
        switch (elementType)
        {
            case FtueHighlightedElements.LeaderboardPopup_CloseButton:
                CloseButtonForFtue();
                break;
        }

        return true;
    }

    /// <summary>
    /// The FTUE close goes straight to MainScreenState and does not call Destroy as Back does.
    /// </summary>
    private void CloseButtonForFtue()
    {
        AudioPoolSystem.Instance.PlayPopupCloseSound();
        _stateController.EnterState<MainScreenState>();
    }

    #endregion
}
