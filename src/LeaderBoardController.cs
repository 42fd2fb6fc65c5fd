/*
 * Fills a scrolling list with leaderboard rows taken from the domain's leaderboard players, and
 * lets callers change single rows afterwards. Initialize stores the battle callback, the optional
 * event and the row limit, then hands off to the base list setup. RequestLeaderBoardData asks the
 * service once and calls Populate on success. SetupElementsAtIndex and DataSourceSize supply row
 * data by index from the same player list. Later lookups find a row by matching its battle
 * button's userData to a player's Id, so the toggle, block and animate helpers only reach rows
 * that have been set up. The AutoScroll methods turn a rank into a vertical scroll offset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using iGUI;
public class LeaderBoardController : SmartScrollableListController<LeaderboardItemSmartElements>
{
    public enum LeaderboardRowPlacement
    {
        Top,
        Center,
        Bottom,
    }

    /// <summary>
    /// Callers set this before requesting data. When it is true at completion, the Completed
    /// handler clears it and runs the data-ready callback.
    /// </summary>
    public bool _leaderboardServerDataPendingDuringViewInitializing = false;
    public iGUIEventCallback _onBattlesButtonClicked;
    private const string REDIS_FAILURE_ERROR_MESSAGE = "LEADERBOARDMATCHMAKINGERROR";
    /// <summary>
    /// Default Limit for the leaderboard request. Initialize can replace it for each instance.
    /// </summary>
    private const int DEFAULT_LEADERBOARD_RECORDS_TO_DISPLAY = 250;
    private const float DEFAULT_SCROLL_TIME = 3.0f;

    private const float BURST_ROTATION_SPEED = 15f;
    private const float BURST_SCALE_TIME = .15f;

    /// <summary>
    /// Guards RequestLeaderBoardData so the service is called only until data arrives, or until
    /// Clean or Initialize clears the flag.
    /// </summary>
    private bool _leaderboardReceived = false;
    private int _maxRecordsToDisplay = DEFAULT_LEADERBOARD_RECORDS_TO_DISPLAY;
    private int _start = 0;
    /// <summary>
    /// When set, the request asks for that event's board through EventId. When null, an empty
    /// EventId is sent.
    /// </summary>
    private GameEventDO _currentGameEventDO = null;


    public void Initialize(Domain domain, iGUIListBox listBoxToFill, iGUIEventCallback onBattlesButtonClicked,
        GameEventDO gameEventDO = null, Action onPopulateComplete = null, int maxToDisplay = DEFAULT_LEADERBOARD_RECORDS_TO_DISPLAY, Action<int, List<LeaderboardItemSmartElements>> onRecyclingListScrolled = null)
    {
        // Reset so that a reinitialized controller fetches again instead of keeping the earlier
        // flag.
        _leaderboardReceived = false;
        _currentGameEventDO = gameEventDO;
        _onBattlesButtonClicked = onBattlesButtonClicked;
        _maxRecordsToDisplay = maxToDisplay;
        this.Initialize(domain, listBoxToFill, onPopulateComplete, onRecyclingListScrolled);
    }

    public override void Clean()
    {
        // Clearing the flag after the base cleanup lets the next RequestLeaderBoardData call reach
        // the service again.
        base.Clean();
        _leaderboardReceived = false;
    }

    public void RequestLeaderBoardData(Action dataReadyCallback = null)
    {
        // Does nothing once data was received. Populate runs in the success handler before the
        // flag is set. The callback runs from Completed only when the pending flag was set, so a
        // caller that wants the callback must set
        // _leaderboardServerDataPendingDuringViewInitializing first.
        if (!_leaderboardReceived)
        {
            Services.GetLeaderboard(new ServiceActions(null)
            {
                Succeeded = () =>
                {
                    Populate();
                    _leaderboardReceived = true;
                },
                Failed = ServerDataInitializationFailed,
                Completed = () =>
                {
                    if (_leaderboardServerDataPendingDuringViewInitializing)
                    {
                        _leaderboardServerDataPendingDuringViewInitializing = false;
                        if (dataReadyCallback != null)
                        {
                            dataReadyCallback();
                        }
                    }
                }
            },
            new Protos.LeaderboardRequest
            {
                Start = _start,
                Limit = _maxRecordsToDisplay,
                EventId = (_currentGameEventDO != null) ? _currentGameEventDO.Id : string.Empty,
            });
        }
    }

    public LeaderboardItemSmartElements GetCurrentTopLeaderboardElements()
    {
        return null;
    }

    public void HideLeaderboardPlayerBattleButton(LeaderboardPlayerDO player)
    {
        LeaderboardItemSmartElements ctx = GetPlayerLeaderboardItemSmartElements(player);
        if (ctx != null)
        {
            ctx.BattleButton.enabled = false;
        }
    }

    /// <summary>
    /// The button stays enabled in both cases. When enabled is true, it gets the active callback at
    /// full alpha. Otherwise it gets the disabled callback at alpha 0.5, so it looks dimmed but
    /// still reacts to clicks.
    /// </summary>
    public void BlockLeaderboardPlayerBattleButton(LeaderboardPlayerDO player, bool enabled, iGUIEventCallback activeButtonClicked, iGUIEventCallback disabledButtonClicked)
    {
        LeaderboardItemSmartElements ctx = GetPlayerLeaderboardItemSmartElements(player);
        if (ctx != null)
        {
            ctx.BattleButton.enabled = true;
            if (enabled)
            {
                ctx.BattleButton.clickUpCallback = activeButtonClicked;
                ctx.BattleButton.backgroundColor.a = 1.0f;
            }
            else
            {
                ctx.BattleButton.clickUpCallback = disabledButtonClicked;
                ctx.BattleButton.backgroundColor.a = 0.5f;
            }
        }
    }

    public void ToggleAndAnimateRankChangeEffect(LeaderboardPlayerDO player, bool toggle)
    {
        LeaderboardItemSmartElements ctx = GetPlayerLeaderboardItemSmartElements(player);
        if (ctx != null)
        {
            ctx.RankChangeEffectImage.enabled = toggle;
            if (toggle)
            {
                // The flag stops a second call from stacking another ping-pong tween on the same
                // row object while one is running.
                if (ctx.RunningAnimateChangeEffectCoroutine == false)
                {
                    ctx.RunningAnimateChangeEffectCoroutine = true;

                    // Tweens a value from 1 to 0.5 over one second and back again, calling
                    // UpdateRankChangeEffectScale on the row object with each value.
                    System.Collections.Hashtable iTweenargs = new System.Collections.Hashtable();
                    iTweenargs.Add("from", 1f);
                    iTweenargs.Add("to", .5f);
                    iTweenargs.Add("time", 1f);
                    iTweenargs.Add("onupdate", "UpdateRankChangeEffectScale");
                    iTweenargs.Add("looptype", iTweeniGUI.LoopType.pingPong);
                    iTweeniGUI.ValueTo(ctx.gameObject, iTweenargs);
                }
            }
            else
            {
                // Hiding stops the tween on the row object and clears the flag, so the next toggle
                // on starts a fresh tween.
                iTweeniGUI.Stop(ctx.gameObject);
                ctx.RunningAnimateChangeEffectCoroutine = false;
            }
        }
    }

    public void ToggleLeaderboardPlayerBattleButton(LeaderboardPlayerDO player, bool toggle)
    {
        LeaderboardItemSmartElements ctx = GetPlayerLeaderboardItemSmartElements(player);
        if (ctx != null)
        {
            ctx.BattleButton.enabled = toggle;
        }
    }

    public void ToggleLeaderboardPlayerLocalElementContainer(LeaderboardPlayerDO player, bool toggle)
    {
        LeaderboardItemSmartElements ctx = GetPlayerLeaderboardItemSmartElements(player);
        if (ctx != null)
        {
            ctx.LocalPlayerContainer.enabled = toggle;
        }
    }

    public void ToggleLeaderboardPlayerClaimButton(LeaderboardPlayerDO player, bool toggle, iGUIEventCallback activeButtonClicked = null)
    {
        LeaderboardItemSmartElements ctx = GetPlayerLeaderboardItemSmartElements(player);
        if (ctx != null)
        {
            // The callback is replaced even when hiding, so a call without a callback leaves the
            // button with none.
            ctx.ClaimButton.clickUpCallback = activeButtonClicked;
            ctx.ClaimButton.enabled = toggle;
        }
    }

    /// <summary>
    /// Maps a 1-based rank to a fraction of the list's scroll area. Example: placement 3 of 10 rows
    /// with a 1000-pixel scroll area gives (3-1)/10*1000 = 200, the top of row 3.
    /// </summary>
    public void AutoScrollToPlaceOnLeaderboard(int placement, float transitionTime = DEFAULT_SCROLL_TIME, LeaderboardRowPlacement alignment = LeaderboardRowPlacement.Top)
    {
        int numRowsOnLeaderboard = _domain.Leaderboard.LeaderboardPlayers.Count;
        // Placements are clamped to the range 1 to the row count. With no rows, placement becomes
        // 1 and position stays 0.
        if (placement > numRowsOnLeaderboard)
        {
            placement = numRowsOnLeaderboard;
        }
        if (placement < 1)
        {
            placement = 1;
        }

        float position = 0.0f;
        if (numRowsOnLeaderboard > 0)
        {
            position = ((float)placement - 1.0f) / ((float)numRowsOnLeaderboard);
        }

        Rect drawnLeaderboardCount = _listBox.GetScrollArea();
        position *= drawnLeaderboardCount.height;

        // Top alignment uses the row's top directly. Center and Bottom shift by the height of one
        // row against the list's visible height. Continuing the example with a 100-pixel row and a
        // 400-pixel list, Center gives 200 + 50 - 200 = 50 and Bottom gives 200 + 100 - 400 =
        // -100.
        if (alignment.Equals(LeaderboardRowPlacement.Top) == false)
        {
            if (numRowsOnLeaderboard > 0)
            {
                float scrollboxHeight = drawnLeaderboardCount.height / ((float)numRowsOnLeaderboard);
                float scrollRowHeight = _listBox.rect.height;
                if (alignment.Equals(LeaderboardRowPlacement.Center))
                {
                    position += (scrollboxHeight / 2.0f) - (scrollRowHeight / 2.0f);
                }
                else if (alignment.Equals(LeaderboardRowPlacement.Bottom))
                {
                    position += scrollboxHeight - scrollRowHeight;
                }
            }
        }
        _listBox.scrollToVertical(position, transitionTime);
    }

    public void AutoScrollToPlayer(LeaderboardPlayerDO player, float transitionTime = DEFAULT_SCROLL_TIME, LeaderboardRowPlacement alignment = LeaderboardRowPlacement.Top)
    {
        if (player == null)
        {
            this.LogError("Unable to auto scroll to null player!");
            return;
        }

        // The player's Rank field serves as the 1-based placement.
        AutoScrollToPlaceOnLeaderboard(player.Rank, transitionTime, alignment);
    }

    #region Private Methods

    /// <summary>
    /// Returns null for a null player, or when no row's battle button userData equals the player's
    /// Id, since List.Find yields null when nothing matches.
    /// </summary>
    public LeaderboardItemSmartElements GetPlayerLeaderboardItemSmartElements(LeaderboardPlayerDO player)
    {
        if (player == null)
        {
            this.LogError("Attempted to toggle leaderboard player's attack button with a null player!.");
            return null;
        }

        return _listSmartElements.Find(x => (string)x.BattleButton.userData == player.Id);
    }

    private void ServerDataInitializationFailed(string reason)
    {
        // pass redismatchmakingerror for failures outside of the cloud code (TimeOut, service failures, how Syndicate can't hit Redis, etc..)
        if (reason.Contains(REDIS_FAILURE_ERROR_MESSAGE))
        {
            // Falls back to the injector when no static instance exists.
            MessageManager messageManager = MessageManager.Instance ?? Injector.Instance.Get<MessageManager>();
            messageManager.ShowMessage(LocalizationManager.Instance.Localize("ERROR_SERVICE_CALL_FAILED_TITLE"),
                LocalizationManager.Instance.Localize("ERROR_SERVICE_CALL_FAILED_MESSAGE"),
                null, string.Empty);
            StateController.Instance.EnterState<MainScreenState>(null, BusyOverlay.BusyOverlayMode.disabled, 0, "CLICKCATCHER_WAIT");
        }
    }

    #endregion
    #region PagedScrollableListController

    protected override void SetupElementsAtIndex(LeaderboardItemSmartElements elements, int idx)
    {
        // idx indexes straight into the domain's player list, so it must stay below
        // DataSourceSize.
        LeaderboardPlayerDO playerForRow = _domain.Leaderboard.LeaderboardPlayers[idx];
        SetLeaderboardLineData(elements, playerForRow, idx);
    }

    protected override int DataSourceSize
    {
        get { return _domain.Leaderboard.LeaderboardPlayers.Count; }
    }

    private void SetLeaderboardLineData(LeaderboardItemSmartElements context, LeaderboardPlayerDO player, int index)
    {

        // The local player's row gets a disabled battle button but still carries the Id in
        // userData, so row lookups can find it.
        if (player.Id == _domain.Player.Id)
        {
            context.BattleButton.enabled = false;
            context.BattleButton.userData = player.Id;
        }
        else
        {
            // Set the Battle button to use this player's ID
            context.BattleButton.enabled = true;

            // Show this opponent as blocked if blocked
            if (IsOpponentInRevengeCooldown(player.Id))
            {
                // Gray marks a blocked opponent; other rows are reset so a recycled row does not keep it.
                context.BattleButton.setColor(Color.gray);
            }
            else
            {
                context.BattleButton.setColor(Color.white);
            }

            context.BattleButton.clickUpCallback = _onBattlesButtonClicked;
            // userData holds the player Id that GetPlayerLeaderboardItemSmartElements compares
            // against.
            context.BattleButton.userData = player.Id;
        }


        // The icon color uses the player's position in the list, while the rank label and rank
        // icon below use the row index plus one.
        int playerListIndex = _domain.Leaderboard.LeaderboardPlayers.IndexOf(player);
        context.SetRankIconColor(_currentGameEventDO, playerListIndex);

        // Set labels
        SetLabelIfValid(context.RankLabel, (index + 1).ToString());
        SetLabelIfValid(context.NameLabel, player.Name);
        SetLabelIfValid(context.TrophiesLabel, player.Trophies.ToString());
        SetLabelIfValid(context.WonTitleLabel, LocalizationManager.Instance.Localize("KOTH_LEADERBOARD_WON"));
        SetLabelIfValid(context.LostTitleLabel, LocalizationManager.Instance.Localize("KOTH_LEADERBOARD_LOST"));
        SetLabelIfValid(context.WonValueLabel, player.Wins.ToString());
        SetLabelIfValid(context.LostValueLabel, player.Losses.ToString());

        // Set rank icon
        context.ShowRankIcon(index + 1);
    }

    #endregion

    private void SetLabelIfValid(iGUILabel labelToSet, string strValue)
    {
        // Missing labels are skipped, so row layouts that lack some labels still fill the rest.
        if (labelToSet != null)
        {
            labelToSet.label.text = strValue;
        }
    }

    // Check if this opponent is blocked due to revenge
    private bool IsOpponentInRevengeCooldown(String playerId)
    {
        // Returns true as soon as any battle record against this opponent has a
        // RevengeAvailableTime later than the server-adjusted current time. Otherwise it returns
        // false, including when there are no records.
        List<BattleRecordDO> battleRecords = _domain.BattleHistory.Records;
        foreach (var record in battleRecords)
        {
            if (record.OpponentId == playerId && record.RevengeAvailableTime > _domain.DeviceInfo.ServerAdjustedCurrentTime)
            {
                return true;
            }
        }
        return false;
    }
}
