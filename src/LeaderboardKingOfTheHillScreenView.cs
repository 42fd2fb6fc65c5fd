/*
 * Shows the King of the Hill event leaderboard in one of two modes. In live mode, rows above the
 * local player get battle buttons. In final mode, after the event has ended, the local player's
 * row gets a claim button. Two Waiter gates hold back the resource-loaded and shown callbacks
 * until the row smart-object pool is ready and the server's leaderboard data has arrived.
 * UIC_OnReadyToShow reads the event from transition info, wires the buttons and fills the
 * rank-reward slots, then hands the list box and this view's callbacks to LeaderBoardController.
 * Each frame, UIC_Update runs the refresh cooldown and highlights the rank bracket of the row at
 * the scroll position. The closing flag makes the navigation handlers act only once.
 */
using System.Collections;
using System.Collections.Generic;
using Protos;
using UnityEngine;
using iGUI;

public class LeaderboardKingOfTheHillScreenView : PopupView
{
  /// <summary>
  /// Transition-info key whose bool value selects final-leaderboard mode; a missing key means live
  /// mode.
  /// </summary>
  public static string SHOW_FINAL_LEADERBOARD_KEY = "show-final-leaderboard";
  /// <summary>
  /// Transition-info key for the GameEventDO of an ended event; it stands in for the current event
  /// when no current event is given.
  /// </summary>
  public static string FINISHED_EVENT_KEY = "KOTH-finished-event";
  /// <summary>
  /// Prefix of a local preference key; the finished event's Id is appended, so each ended event has
  /// its own flag.
  /// </summary>
  public static string PLAYERPREF_SHOWN_FINAL_LEADERBOARD = "Show-Koth-Final-Leaderboard";

  [Inject]
  private LocalPrefs _localPrefs;

  [Inject]
  private PrototypeSynergyService _synergyProxy;

  private const string LEADERBOARD_ITEM_SMART = "LeaderboardKingOfTheHillRowSmartObject";
  /// <summary>
  /// Passed to LeaderBoardController.Initialize as its player limit.
  /// </summary>
  private const int    LEADERBOARD_PLAYER_MAX  = 400;

  /// <summary>
  /// Taken from transition info on show; falls back to _finishedEvent, so after UIC_OnReadyToShow
  /// at least one of the two is set or the view has left for the main screen.
  /// </summary>
  private GameEventDO _currentGameEvent = null;
  private GameEventDO _finishedEvent = null;
  private bool        _showFinalLeaderboard;

  /// <summary>
  /// Opponent id from the clicked row's userData, kept for StartBattleCallback, which runs after
  /// this view has been destroyed.
  /// </summary>
  private string                _SelectedPlayerId = string.Empty;
  private LeaderBoardController _leaderboardController = new LeaderBoardController();

  /// <summary>
  /// Released by SmartObjectPoolReady; holds back the load callback of UIC_LoadUIResources.
  /// </summary>
  private readonly Waiter _loadUIResourcesWaiter = new Waiter();
  /// <summary>
  /// Released by ServerDataReady; holds back the show callback of UIC_Show.
  /// </summary>
  private readonly Waiter _showUIResourcesWaiter = new Waiter();

  /// <summary>
  /// Handles of the reward textures loaded by SetRewardRanks; ReleaseTextures releases them on hide
  /// and on destroy.
  /// </summary>
  private List<ResourceHandle> _textureHandles = new List<ResourceHandle>();
  /// <summary>
  /// The local player's rank before the fresh data arrived; -1 turns off the rank-change effect in
  /// SetupBattleButtonAtIndex.
  /// </summary>
  private int                  previousRank    = -1;

  /// <summary>
  /// Set by the claim, back and close handlers so a second tap during the transition does nothing;
  /// the back handler clears it again when it cannot navigate.
  /// </summary>
  private bool closing = false;

  private LeaderboardKingOfTheHillElements Elements
  {
    get { return (LeaderboardKingOfTheHillElements)_elements; }
  }

  /// <summary>
  /// Always returns true, so the back press is consumed even while the view is hidden.
  /// </summary>
  public override bool OnBackPressed()
  {
    if (Visible)
    {
      OnBackButtonClicked(null);
    }

    return true;
  }

  public override bool UIC_Initialize(UIC_Callback callback)
  {
    this.SetPrefab("LeaderboardKingOfTheHillV");

    closing = false;
    return base.UIC_Initialize(callback);
  }

  /// <summary>
  /// Records the player rank before base teardown, and clears the finished event so a reuse does
  /// not see a stale one.
  /// </summary>
  public override bool UIC_Destroy(UIC_Callback callback = null)
  {
    ReleaseTextures();
    _leaderboardController.Reset();
    _finishedEvent = null;
    previousRank = _domain.Leaderboard.PlayerRank;
    return base.UIC_Destroy(callback);
  }

  /// <summary>
  /// The base is called with a null callback, so this view reports loaded only through the waiter.
  /// When the base fails, false is returned and the callback never fires.
  /// </summary>
  public override bool UIC_LoadUIResources(UIC_Callback callback = null)
  {
    if (!base.UIC_LoadUIResources(null))
    {
      return false;
    }

    // The wait is registered before the load starts, so a callback from LoadResource always finds
    // it in place.
    _loadUIResourcesWaiter
      .Wait(SmartObjectPoolReady)
      .OnFinished(()=>{
        callback(this, true);
      });

    _leaderboardController.LoadResource(LEADERBOARD_ITEM_SMART, SmartObjectPoolReady);

    return true;
  }

  public override void UIC_OnReadyToShow()
  {
    base.UIC_OnReadyToShow();

    // A missing "current-game-event" item gives null here, through the as cast.
    _currentGameEvent    = GetTransitionInfoItem("current-game-event") as GameEventDO;
    // Keys are checked first, so an absent key gives false or null instead of a cast of a missing
    // item.
    _showFinalLeaderboard = TransitionInfo.ContainsKey(SHOW_FINAL_LEADERBOARD_KEY) ? (bool)GetTransitionInfoItem(SHOW_FINAL_LEADERBOARD_KEY) : false;
    _finishedEvent       = TransitionInfo.ContainsKey(FINISHED_EVENT_KEY) ? (GameEventDO)GetTransitionInfoItem(FINISHED_EVENT_KEY) : null;

    // With neither event there are no brackets or attack ranges to work with, so the view returns
    // to the main screen.
    if (_currentGameEvent == null && _finishedEvent == null)
    {
      Log.Error("Invalid current game event. Can not be null.");
      _stateController.EnterState<MainScreenState>();
      return;
    }

    if (_currentGameEvent == null)
    {
      // previously active event which we can show final leaderboard for.
      _currentGameEvent = _finishedEvent;
    }

    if (_showFinalLeaderboard)
    {
      // For example, an event with Id 42 sets the pref named by the prefix plus "42" to true.
      _localPrefs.SetBool(PLAYERPREF_SHOWN_FINAL_LEADERBOARD + _finishedEvent.Id, true, true);
    }

    SetUIButtonCallbacks();

    // A rank only carries over when the domain leaderboard belongs to a King of the Hill event;
    // otherwise -1 disables the rank-change comparison.
    if (  _domain.Leaderboard.AssociatedGameEvent != null
      &&  _domain.Leaderboard.AssociatedGameEvent.GameEventType == GameEventDO.GameType.KING_OF_THE_HILL)
    {
      previousRank = _domain.Leaderboard.PlayerRank;
    }
    else
    {
      previousRank = -1;
    }

    // The controller calls back OnBattleButtonClicked, ToggleBattleButtons and
    // OnLeaderboardRegionUpdated to set up row buttons as data and scrolling change.
    _leaderboardController.Initialize(_domain, Elements.ListBoxLeaderboard, OnBattleButtonClicked, _currentGameEvent, ToggleBattleButtons, LEADERBOARD_PLAYER_MAX, OnLeaderboardRegionUpdated);
    // ServerDataReady releases _showUIResourcesWaiter, which completes the show started in
    // UIC_Show.
    _leaderboardController.RequestLeaderBoardData(ServerDataReady);

    // Load rewards into rank reward slots.
    SetRewardRanks();

    Localize();
  }

  public override bool UIC_Show(UIC_Callback callback)
  {
    // The data request was made in UIC_OnReadyToShow; the show callback waits here until
    // ServerDataReady reports it.
    _showUIResourcesWaiter.Wait(ServerDataReady).OnFinished(() => { callback(this, true); });

    return base.UIC_Show(callback);
  }

  public override bool UIC_Hide(UIC_Callback callback)
  {
    // Reward textures are released on hide, and again on destroy if any were loaded since.
    ReleaseTextures();

    return  base.UIC_Hide(callback);
  }

  public override void UIC_Update()
  {
    base.UIC_Update();

    // Counts the refresh cooldown down by real time since the last tick and rounds it to
    // hundredths. For example, 75.4 s shows "1:15". While it runs, the refresh button is passive
    // and the timer label is shown.
    if (refreshWaitTimer > 0)
    {
      refreshWaitTimer -= Time.realtimeSinceStartup - prevTimeSinceStart;
      refreshWaitTimer = System.Math.Round(refreshWaitTimer, 2);
      Elements.LabelRefreshTimer.label.text = string.Format("{0}:{1}", (int)(refreshWaitTimer / 60), ((int)(refreshWaitTimer % 60)).ToString("00"));
      Elements.LabelRefreshTimer.enabled = true;
      Elements.ButtonRefresh.passive = true;

      // Only updated while counting; OnRefreshButtonClicked sets it when the cooldown starts.
      prevTimeSinceStart = Time.realtimeSinceStartup;
    }
    else
    {
      Elements.LabelRefreshTimer.enabled = false;
      Elements.ButtonRefresh.passive = false;
    }

    // Maps the scroll position to a player index by giving each player an equal share of the
    // scroll height. For example, 800 units over 400 players is 2 per player, so position 100
    // gives index 50.
    float viewableArea      = Elements.ListBoxLeaderboard.GetScrollArea().height;
    float playerContentSize = _domain.Leaderboard.LeaderboardPlayers.Count;
    float playerScrollHeight = viewableArea / playerContentSize;
    int playerIndex         = (int)(Elements.ListBoxLeaderboard.getVerticalScrollPosition() / playerScrollHeight);

    GameEventRankAwardDO currentRankAward = null;
    // That index picks a rank bracket whose reward box is highlighted; indices past the list leave
    // the highlight unchanged.
    if(playerIndex < _domain.Leaderboard.LeaderboardPlayers.Count && _currentGameEvent != null)
    {
      HighlightRankBox(_currentGameEvent.FindCurrentRankBracket(playerIndex, out currentRankAward));
    }
  }

  /// <summary>
  /// Reports itself to the waiter, which treats it as one of the calls it was told to wait for.
  /// </summary>
  private void SmartObjectPoolReady()
  {
    _loadUIResourcesWaiter.Called(SmartObjectPoolReady);
  }

  private void ServerDataReady()
  {
    _showUIResourcesWaiter.Called(ServerDataReady);
  }

  /// <summary>
  /// The row's userData carries the player id. The enemy is requested with this event's Id, and on
  /// success StartBattleCallback enters matchmaking. Destroy is called at once, without waiting for
  /// the request.
  /// </summary>
  private void OnBattleButtonClicked(iGUIElement element)
  {
    // Launch instanct PVP battle.  This will need to prefetch the battle maps before going into the battle proper
    _SelectedPlayerId = element.userData as string; //userdata for this has been replaced by PlayerID

    AudioPoolSystem.Instance.PlayUIBigButtonClick();

    // Get the full enemyPlayer
    Services.GetEnemyPlayer(new ServiceActions(null, null, null, true, true, true){
      Succeeded = StartBattleCallback
    }, new Protos.MatchMakingRequest{
      EnemyPlayerId = _SelectedPlayerId,
      EventId       = _currentGameEvent.Id
    });

    Destroy();
  }

  /// <summary>
  /// Attached by BlockLeaderboardPlayerBattleButton to rows whose button is blocked; it shows only
  /// a localized out-of-range message.
  /// </summary>
  private void OnDisabledBattleButtonClicked(iGUIElement element)
  {
    _messageManager.ShowMessage(string.Empty, LocalizationManager.Instance.Localize("KOTH_EVENT_ERROR_OUT_OF_RANGE"));
  }

  /// <summary>
  /// Clears the rows, requests the data again and starts the 30 s cooldown that UIC_Update counts
  /// down.
  /// </summary>
  private void OnRefreshButtonClicked(iGUIElement element)
  {
    _leaderboardController.Clean();
    _leaderboardController.RequestLeaderBoardData(ServerDataReady);
    refreshWaitTimer = REFRESH_START_WAIT_TIME;
    prevTimeSinceStart = Time.realtimeSinceStartup;
  }

  /// <summary>
  /// Opens LeaderboardPopupView over a darkened screen and destroys this view.
  /// </summary>
  private void OnClaimButtonClicked(iGUIElement element)
  {
    if(!closing)
    {
      closing = true;
      UIC.ShowView<LeaderboardPopupView>(null, true, null, BusyOverlay.BusyOverlayMode.darkenedScreen);
      Destroy();
    }
  }

  private void OnClaimSucceeded()
  {
  }

  private void EndClaimSequence(string error = null)
  {
    LogExtensions.LogError(this, error);
  }

  /// <summary>
  /// Goes to the event info popup for the domain's current active event, which need not be
  /// _currentGameEvent. If no event is active it logs, and closing is reset so other buttons still
  /// work.
  /// </summary>
  private void OnBackButtonClicked(iGUIElement element)
  {
    if(!closing)
    {
      closing = true;
      GameEventDO gameEvent = _domain.GameEvents.CurrentActiveEvent;
      if (gameEvent != null)
      {
        Hashtable transitionHash = new Hashtable()
        {
          { "current-game-event", gameEvent },
        };

        UIC.ShowView<PVPEventInfoPopupView> (transitionHash, true, null, BusyOverlay.BusyOverlayMode.disabled);
        Destroy();
      }
      else
      {
        closing = false;
        LogExtensions.LogError(this, "Client received a PvP event interstitial when no event was active", null);
      }
    }
  }

  private void OnCloseButtonClicked(iGUIElement caller=null)
  {
    if(!closing)
    {
      closing = true;
      AudioPoolSystem.Instance.PlayPopupCloseSound();
      _stateController.EnterState<MainScreenState>();
      Destroy();
    }
  }

  /// <summary>
  /// Finds the reward slot whose ButtonToRank was tapped and compares that slot's index with the
  /// local player's bracket. Tapping the player's own bracket centers on the player's row; any
  /// other bracket scrolls its first rank to the top.
  /// </summary>
  private void ToRankButtonClicked(iGUIElement element)
  {
    //find the associate rank bracket element
    LeaderboardKingOfTheHillElements.RankRewardContainer rankBracketElement = Elements.ListBoxRankRewards.Find(x => x.ButtonToRank == element);
    LeaderboardPlayerDO localPlayer = _domain.Leaderboard.LeaderboardPlayers.Find(x => x.Id == _domain.Player.Id);
    GameEventRankAwardDO currentRankAward = null;
    int currentRankBracket = _currentGameEvent.FindCurrentRankBracket(_domain.Leaderboard.LeaderboardPlayers.IndexOf(localPlayer), out currentRankAward);

    if (rankBracketElement != null)
    {
      int clickedBracket = Elements.ListBoxRankRewards.IndexOf(rankBracketElement);

      if(clickedBracket == currentRankBracket) //they clicked to their rank bracket, so snap to their player location in the leaderboard
      {
        _leaderboardController.AutoScrollToPlayer(localPlayer, 3f, LeaderBoardController.LeaderboardRowPlacement.Center);
      }
      else //only do the auto scroll when clicking other rank brackets
      {
        ScrollToPrizeBracket(clickedBracket);
      }
    }
  }

  /// <summary>
  /// Sends the battle-start telemetry with the event Id as a string, then enters matchmaking with
  /// the PVP_EVENT mode, the opponent id and the event.
  /// </summary>
  public void StartBattleCallback()
  {
    Hashtable transitionHash = new Hashtable()
    {
      { "battleMode", BattleMode.PVP_EVENT },
      {"opponentId", _SelectedPlayerId},
      { "current-game-event", _currentGameEvent }
    };
    _synergyProxy.SendGameTelemetryEvent((int)TAMProtoIds.KOTH_EVENT, SynergyTrackingEventKey.KOTH_BATTLE_START, _domain.Player.Id, SynergyTrackingEventKey.KOTH_EVENT_ID, _currentGameEvent.Id + "", SynergyTrackingEventKey.CUSTOM, "");
    StateController.Instance.EnterState<BattleMatchmakingScreenState>(transitionHash, BusyOverlay.BusyOverlayMode.rotatingTips);
  }

  /// <summary>
  /// Clears every highlight, then lights the box at the given bracket index. A negative or
  /// too-large index, such as -1, leaves none lit.
  /// </summary>
  private void HighlightRankBox(int playerLeaderboardPosition)
  {
    //clear out highlighted ranks
    for (int i = 0; i < Elements.ListBoxRankRewards.Count; i++)
    {
      Elements.ListBoxRankRewards[i].ContainerHighlight.enabled = false;
    }

    if (playerLeaderboardPosition >= Elements.ListBoxRankRewards.Count || playerLeaderboardPosition < 0)
      return;

    //Highlight the right rank box
    Elements.ListBoxRankRewards[playerLeaderboardPosition].ContainerHighlight.enabled = true;
  }

  /// <summary>
  /// The PVP event title label is only set in live mode; in final mode only the leaderboard title
  /// and subtitle change.
  /// </summary>
  private void Localize()
  {
    if(_showFinalLeaderboard)
    {
      Elements.LabelLeaderboardTitle.label.text            = LocalizationManager.Instance.Localize("KOTH_FINAL_LEADERBOARD_TITLE");
      Elements.LabelLeaderboardSubTitle.label.text         = LocalizationManager.Instance.Localize("KOTH_FINAL_LEADERBOARD_DESCRIPTION");
    }
    else
    {
      Elements.LabelPVPEventTitle.label.text               = LocalizationManager.Instance.Localize("KOTH_EVENT_TITLE");
      Elements.LabelLeaderboardTitle.label.text            = LocalizationManager.Instance.Localize("KOTH_LEADERBOARD_TITLE");
      Elements.LabelLeaderboardSubTitle.label.text         = LocalizationManager.Instance.Localize("KOTH_LEADERBOARD_DESCRIPTION");
    }

    for (int i = 0; i < Elements.ListBoxRankRewards.Count; i++)
    {
      Elements.ListBoxRankRewards[i].Localize();
    }
  }

  /// <summary>
  /// topIndex is the leaderboard index of the first row shown. For example, topIndex 20 with 8 rows
  /// sets up players 20 to 27. Indices outside the player list are logged and skipped.
  /// </summary>
  private void OnLeaderboardRegionUpdated(int topIndex, List<LeaderboardItemSmartElements> leaderboardElements)
  {
    int localPlayerIndex;
    int attackDistance;

    if (!FindPlayersAttackDistanceAndPlacement(out localPlayerIndex, out attackDistance))
    {
      // As in ToggleBattleButtons: without the local player, rows that scroll into view show no
      // battle or claim button.
      for (int i = 0; i < leaderboardElements.Count; i++)
      {
        leaderboardElements[i].BattleButton.enabled = false;
        leaderboardElements[i].ClaimButton.enabled = false;
      }
      return;
    }

    for (int i = topIndex; i < topIndex + leaderboardElements.Count; i++)
    {
      if (i < 0 || i >= _domain.Leaderboard.LeaderboardPlayers.Count)
      {
        LogExtensions.LogError(this, "While updating leaderboard region with top index " + topIndex + " and element count " + leaderboardElements.Count + ", we found an invalid player leaderboard index " + i);
        continue;
      }

      SetupBattleButtonAtIndex(i, localPlayerIndex, attackDistance);
    }
  }

  /// <summary>
  /// Resets the row's battle, claim and rank-change state, then applies the current mode. In live
  /// mode there are three bands. With the local player at index 10 and attackDistance 3, rows 10
  /// and below hide the button, rows 7 to 9 are blocked, and rows 0 to 6 are unblocked.
  /// </summary>
  private void SetupBattleButtonAtIndex(int index, int localPlayerIndex, int attackDistance)
  {
    LeaderboardPlayerDO player = _domain.Leaderboard.LeaderboardPlayers[index];

    // Reset the big battle buttons by default.
    _leaderboardController.ToggleLeaderboardPlayerBattleButton(player, false);

    // Set the claim button to invisible by default.
    _leaderboardController.ToggleLeaderboardPlayerClaimButton(player, false);

    // turn off rank change indicators
    _leaderboardController.ToggleAndAnimateRankChangeEffect(player, false);

    if (!_showFinalLeaderboard)
    {
      if(index >= localPlayerIndex) // the local player and anything below is unavailable for battle
      {
        _leaderboardController.HideLeaderboardPlayerBattleButton(player);
      }
      else if (index >= localPlayerIndex - attackDistance)
      {
        _leaderboardController.BlockLeaderboardPlayerBattleButton(player, true, OnBattleButtonClicked, OnDisabledBattleButtonClicked);
      }
      else
      {
        _leaderboardController.BlockLeaderboardPlayerBattleButton(player, false, OnBattleButtonClicked, OnDisabledBattleButtonClicked);
      }

      _leaderboardController.ToggleLeaderboardPlayerLocalElementContainer(player, index == localPlayerIndex);

      // The rank-change effect plays on the local row only when its bracket number has dropped
      // from that of previousRank.
      if (previousRank != -1)
      {
        if (index == localPlayerIndex)
        {
          GameEventRankAwardDO rankAward;
          int previousRankBracket = _currentGameEvent.FindCurrentRankBracket(previousRank, out rankAward );
          int currentRankBracket = _currentGameEvent.FindCurrentRankBracket(index, out rankAward);
          if (previousRankBracket > currentRankBracket)
          {
            _leaderboardController.ToggleAndAnimateRankChangeEffect(player, true);
          }
        }
      }

    }
    else // leaderboard
    {
      // In final mode, only the local player's row gets a claim button, and only when a finished
      // event was passed in.
      if (_finishedEvent != null)
      {
        if (index == localPlayerIndex)
        {
          LeaderboardPlayerDO localPlayer = _domain.Leaderboard.LeaderboardPlayers.Find(x => x.Id == _domain.Player.Id);
          _leaderboardController.ToggleLeaderboardPlayerClaimButton(localPlayer, true, OnClaimButtonClicked);
        }
      }
    }
  }

  /// <summary>
  /// Returns false when the local player is not in the list, leaving the defaults set at the top.
  /// Otherwise it gives the player's 0-based index and the event's attack range for the 1-based
  /// rank, so index 0 asks for rank 1.
  /// </summary>
  private bool FindPlayersAttackDistanceAndPlacement(out int localPlayerIndex, out int attackDistance)
  {
    localPlayerIndex = 1;
    attackDistance = int.MaxValue;

    LeaderboardPlayerDO localPlayer = _domain.Leaderboard.LeaderboardPlayers.Find(x => x.Id == _domain.Player.Id);
    if (localPlayer == null)
    {
      LogExtensions.LogError(this, "Local player does not exist on the leaderboard, returning maxiumum attack distance");
      return false;
    }

    localPlayerIndex = _domain.Leaderboard.LeaderboardPlayers.IndexOf(localPlayer);

    // the top players attack range however will be 1 to N instead of just N because you cant have a crossdelta of 0 and your local player is always 0
    attackDistance = _currentGameEvent.GetLeaderboardAttackRange(localPlayerIndex + 1);

    return true;
  }

  //turn off all battle buttons to start and then turn them on based on content
  private void ToggleBattleButtons()
  {
    // Clears every row first, so rows keep no buttons when the local player is missing and the
    // method returns early.
    for (int i = 0; i < _domain.Leaderboard.LeaderboardPlayers.Count; i++)
    {
      LeaderboardPlayerDO player = _domain.Leaderboard.LeaderboardPlayers[i];
      _leaderboardController.ToggleLeaderboardPlayerBattleButton(player, false);
      _leaderboardController.ToggleLeaderboardPlayerClaimButton(player, false);
    }

    int localPlayerIndex;
    int attackDistance;
    if (!FindPlayersAttackDistanceAndPlacement(out localPlayerIndex, out attackDistance))
    {
      LogExtensions.LogError(this, "Local player does not exist on the leaderboard, not continuing leaderboard population");
      return;
    }

    for (int i = 0; i < _domain.Leaderboard.LeaderboardPlayers.Count; i++)
    {
      SetupBattleButtonAtIndex(i, localPlayerIndex, attackDistance);
    }

    if (!_showFinalLeaderboard)
    {
      Elements.ButtonPrevious.enabled = true;

      // we want the scrollview at the player, panel is a bottom placement so we add 1 to the local index to give us rows Above the local player and not cut off
      _leaderboardController.AutoScrollToPlaceOnLeaderboard(localPlayerIndex + 1, 3f, LeaderBoardController.LeaderboardRowPlacement.Bottom);

      GlobalTopUiView view = UIC.GetView<GlobalTopUiView>();
      if (view != null)
      {
        view.CurrentGameEvent = _currentGameEvent;
        // The top bar gets the 1-based rank, so index 0 shows as 1.
        view.SetLeaderboardRankLabel(localPlayerIndex + 1);
      }
    }
    else // leaderboard
    {
      // In final mode without a finished event, the list is neither scrolled nor is the previous
      // button changed.
      if (_finishedEvent != null)
      {
        Elements.ButtonPrevious.enabled = false;

        // we want the scrollview at the player, panel is a bottom placement so we add 1 to the local index to give us rows Above the local player and not cut off
        _leaderboardController.AutoScrollToPlaceOnLeaderboard(localPlayerIndex + 1, 3f, LeaderBoardController.LeaderboardRowPlacement.Bottom);
      }
    }
  }

  /// <summary>
  /// Fills one reward slot per rank award; awards beyond the slots are skipped. The last bracket
  /// shows only its HighestRank, and the others show a range such as "1 - 10". The top reward
  /// texture and its collection layer go into the portrait, and their handles are kept for
  /// ReleaseTextures.
  /// </summary>
  private void SetRewardRanks()
  {
    for (int i = 0; i < _currentGameEvent.RankAwards.Count; i++)
    {
      GameEventRankAwardDO rankAward = _currentGameEvent.RankAwards[i];

      if (i >= Elements.ListBoxRankRewards.Count)
        continue;

      LeaderboardKingOfTheHillElements.RankRewardContainer rankReward = Elements.ListBoxRankRewards[i];

      if (i == _currentGameEvent.RankAwards.Count - 1)
      {
        rankReward.LabelrankValue.label.text = "" + rankAward.HighestRank;
      }
      else
      {
        rankReward.LabelrankValue.label.text = "" + rankAward.HighestRank + " - " + rankAward.LowestRank;
      }

      string texturePath, collectionTexturePath;
      int quantity;
      if (rankAward.GetTopRewardAsset(out texturePath, out quantity, out collectionTexturePath))
      {
        ResourceCacheUtil.LoadTextureIntoIGUIImage (texturePath, rankReward.ImagePortrait, _textureHandles);
        ResourceCacheUtil.LoadTextureIntoIGUICompositeLayer(collectionTexturePath, rankReward.ImagePortrait, 0, _textureHandles);
        rankReward.LabelRewardCount.label.text = quantity.ToString();
      }
    }
  }

  private void SetUIButtonCallbacks()
  {
    Elements.ButtonRefresh.clickUpCallback = OnRefreshButtonClicked;
    Elements.ButtonPrevious.clickUpCallback = OnBackButtonClicked;
    Elements.ButtonClose.clickUpCallback = OnCloseButtonClicked;

    //hook up callbacks for to rank buttons
    for (int i = 0; i < Elements.ListBoxRankRewards.Count; i++)
    {
      Elements.ListBoxRankRewards[i].ButtonToRank.clickUpCallback = ToRankButtonClicked;
    }
  }

  private void ReleaseTextures()
  {
    // Clearing after release stops a later hide or destroy from releasing the same handles again.
    foreach (ResourceHandle handle in _textureHandles)
    {
      handle.Release ();
    }
    _textureHandles.Clear ();
  }

  /// <summary>
  /// Out-of-range bracket numbers are logged and ignored; valid ones scroll to that award.
  /// </summary>
  private void ScrollToPrizeBracket(int bracketNumber)
  {
    if (bracketNumber < 0 || bracketNumber >= _currentGameEvent.RankAwards.Count)
    {
      LogExtensions.LogWarning(this, "Attempted to scroll to prize bracket " + bracketNumber + " and we have only " + _currentGameEvent.RankAwards.Count + " brackets.");
      return;
    }

    GameEventRankAwardDO rankAward = _currentGameEvent.RankAwards[bracketNumber];
    ScrollToPrizeBracket(rankAward);
  }

  private void ScrollToPrizeBracket(GameEventRankAwardDO rankAward)
  {
    // Puts the bracket's HighestRank row at the top of the list.
    _leaderboardController.AutoScrollToPlaceOnLeaderboard(rankAward.HighestRank, 3f, LeaderBoardController.LeaderboardRowPlacement.Top);
  }

  /// <summary>
  /// Cooldown in seconds after a refresh, before the refresh button becomes active again.
  /// </summary>
  private const float REFRESH_START_WAIT_TIME = 30.0f;
  /// <summary>
  /// Kept as a double and rounded each tick; zero or below means no cooldown.
  /// </summary>
  private double refreshWaitTimer = 0;
  private float prevTimeSinceStart = 0;
}
