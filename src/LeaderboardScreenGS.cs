/*
 * Runs the leaderboard popup, with two tabs: a ranked list of players and the player's own battle
 * history, both filled from pooled row objects. Two waiters gate loading. loadWaiter collects view
 * readiness, both pools and the history and leaderboard service replies, then runs OnLoadFinished.
 * showWaiter then needs OnLoadFinished plus base OnShow before FadeIn enables the view. Rows store
 * a player id or a battle record in userData, and their battle buttons send a matchmaking or
 * revenge request that, on success, moves to BattleMatchmakingScreenGS. OnExit hands every row it
 * took back to its pool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class LeaderboardScreenGS : GameState
{
	private readonly View<LeaderboardScreenElements> view = new View<LeaderboardScreenElements>();
	/// <summary>
	/// Id from the last tapped leaderboard battle button; EnemyPlayerCallback reads it again after
	/// the server replies, so it must stay set until then.
	/// </summary>
	private string SelectedPlayerId = string.Empty;
	private readonly Waiter loadWaiter = new Waiter();
	private readonly Waiter showWaiter = new Waiter();
	private const string POOL_SUFFIX = "Pool";
	private const string HISTORY_LINE_SMART = "HistoryLineSmart";
	private const string LEADERBOARD_ITEM_SMART = "LeaderboardItemSmart";
	/// <summary>
	/// Sent as Limit in the leaderboard request.
	/// </summary>
	private const int LEADERBOARD_RECORDS_TO_DISPLAY = 250;
	private const int MAX_LEADERBOARD_RECORD_TO_DISPLAY = 250;
	/// <summary>
	/// Offset sent as Start in the leaderboard request.
	/// </summary>
	private int start;
	
	/// <summary>
	/// Each row taken from a pool is recorded in one of these lists so that OnExit can return it; a
	/// row left out would never go back to its pool.
	/// </summary>
	private List<GameObject> _leaderElementsToClean = new List<GameObject>();
	private List<GameObject> _historyElementsToClean = new List<GameObject>();
	
	/// <summary>
	/// Record from the last revenge tap; RevengePlayerCallback reads its OpponentId once the server
	/// replies.
	/// </summary>
	private BattleRecordDO battleRecordClicked;
	
	// Pools
	private SmartObjectPool _historySmartObjectPool;
	private SmartObjectPool _leaderboardSmartObjectPool;
	/// <summary>
	/// True from OnShow until OnExit; OnLoadFinished fills rows only while it is set, so a load
	/// that finishes outside that window pushes nothing into the lists.
	/// </summary>
	private bool _isReadyForCallback;
	
	public LeaderboardScreenGS()
	{
		Initialized = false;
		// FIRST CALLBACK PARAMETERS
		this.loadWaiter.Wait(this.ViewReady).Wait(this.ServerReturned).Wait(this.OnPoolReady, 2).Wait(this.LeaderboardDataReceived).OnFinished(this.OnLoadFinished);
		// FadeIn runs only after both the load has finished and base OnShow has run, in either
		// order.
		this.showWaiter.Wait(this.OnLoadFinished).Wait(base.OnShow).OnFinished(this.FadeIn);
		
		// Create pool game objects and attach SmartObjectPool components to them
		_historySmartObjectPool = new GameObject(HISTORY_LINE_SMART+POOL_SUFFIX).AddComponent<SmartObjectPool>();
		// Pool objects are named from the row type plus the suffix, for example
		// "HistoryLineSmartPool".
		_leaderboardSmartObjectPool = new GameObject(LEADERBOARD_ITEM_SMART+POOL_SUFFIX).AddComponent<SmartObjectPool>();
		// Both pools report readiness through OnPoolReady, which is why the first load chain
		// registers that step with a count of 2.
		_historySmartObjectPool.Initialize(HISTORY_LINE_SMART, delegate(SmartObjectPool smp) { this.OnPoolReady(); });
		_leaderboardSmartObjectPool.Initialize(LEADERBOARD_ITEM_SMART, delegate(SmartObjectPool smp) { this.OnPoolReady(); });
		
	}
	
	public override void OnEnter()
	{
		// The darkened wait overlay stays up until RefreshView or FadeIn clears it.
		ClickCatcher.Instance.ShowWaitMessage(ClickCatcher.ClickCatcherState.darkenedScreen);
		// ViewReady runs once the layout is loaded, and it is also one of the load waiter's steps.
		this.view.Startup("LeaderboardScreenV", ViewReady);
		GlobalUi.Instance.Top.SetTrophiesSelected(true);
	}

	// CALLBACKS
	private void OnPoolReady()
	{
		loadWaiter.Called(OnPoolReady);
	}
	
	private void ViewReady() {
		// Kept disabled until FadeIn, so the user cannot touch empty lists while data is loading.
		this.view.Enabled = false;
		
		// Opens on the leaderboard tab; the call passes no caller, so no tab sound plays.
		OnLeaderboardTabHit();

		this.view.Elements.LeaderboardButton.label.text = LocalizationManager.Instance.LocalizeString("LEADERBOARD_BUTTON");
		this.view.Elements.MyBattlesButton.label.text = LocalizationManager.Instance.LocalizeString("LEADERBOARD_MYBATTLES_BUTTON");
		this.view.Elements.TitleLabel.label.text = LocalizationManager.Instance.LocalizeString("LEADERBOARD_TITLE");
		this.view.Elements.LeaderboardButton.clickUpCallback = OnLeaderboardTabHit;
		this.view.Elements.MyBattlesButton.clickUpCallback = OnMyBattlesTabHit;
		this.view.Elements.CloseButton.clickUpCallback = Back;

		this.view.Elements.TitleNameLabel.label.text = LocalizationManager.Instance.LocalizeString("LEADERBOARD_NAME");
		this.view.Elements.TitleRankLabel.label.text = LocalizationManager.Instance.LocalizeString("LEADERBOARD_RANK");
		this.view.Elements.TitleTrophiesLabel.label.text = LocalizationManager.Instance.LocalizeString("LEADERBOARD_TROPHIES");
		this.view.Elements.ClickCatcher.clickCallback = this.Back;


		// Marked only after every label and callback is wired, so OnLoadFinished never sees a
		// half-built view.
		loadWaiter.Called(this.ViewReady);
		GlobalUi.Instance.Top.HomeButtonActive = true;
	}

	public override iGUI.iGUIElement GetElementForFtue(FtueHighlightedElements elementType)
	{
		switch(elementType)
		{
			case FtueHighlightedElements.LeaderboardScreen_CloseButton : return view.Elements.CloseButton;
			default : return null;
		}
	}
	
	public override bool TriggerButtonEvent(FtueHighlightedElements elementType)
	{
		switch(elementType)
		{
			case FtueHighlightedElements.LeaderboardScreen_CloseButton : Back(null); break;
		}
		// Reports the event as handled for every element type, including types that have no case.
		return true;
	}

	private void ServerReturned()
	{
		loadWaiter.Called(ServerReturned);
	}

	private void LeaderboardDataReceived()
	{
		loadWaiter.Called(LeaderboardDataReceived);
	}
	
	private void OnLoadFinished()
	{
		// Re-arms the load waiter for the next show with only the view, leaderboard and history
		// steps; the pools are created once in the constructor and are not awaited again.
		loadWaiter.Wait(this.ViewReady).Wait(this.LeaderboardDataReceived).Wait(this.ServerReturned).OnFinished(this.OnLoadFinished);
		if( _isReadyForCallback )
		{
			RefreshView();
		}
		// Completes the first half of showWaiter; FadeIn still needs base OnShow.
		showWaiter.Called(OnLoadFinished);
	}

	public override void OnShow() 
	{
		//show blocking WAIT message here
		ClickCatcher.Instance.ShowWaitMessage(ClickCatcher.ClickCatcherState.darkenedScreen);
		// Set before the requests go out, so the refresh in OnLoadFinished runs when their replies
		// complete the load.
		_isReadyForCallback = true;
		
		// The leaderboard step advances on either success or failure, so the load always finishes.
		Services.GetLeaderboard(new ServiceActions() { Completed = this.LeaderboardDataReceived }, new Protos.LeaderboardRequest() { Start = start, Limit = LEADERBOARD_RECORDS_TO_DISPLAY });
		// The history reply completes the ServerReturned step.
		Services.GetHistory(new ServiceActions() { Completed = this.ServerReturned });
		
		// Marks this half of showWaiter; the other half is OnLoadFinished.
		showWaiter.Called(this.OnShow);
	}

	private void FadeIn()
	{

		ClickCatcher.Instance.ClearWaitMessage();
	
		// Re-arms showWaiter so the next show goes through the same gate.
		this.showWaiter.Wait(this.OnLoadFinished).Wait(base.OnShow).OnFinished(this.FadeIn);
		Initialized = true;
		this.view.Enabled = true;
		
		Profile.EndProfile(this.GetType().Name);
	}
	
	public override void OnExit()
	{
		// Cleared first, so a load that completes during teardown does not fill the lists.
		_isReadyForCallback = false;
		view.Enabled = false;
		
		// Rows go back to their pools before the fade-out, so the next RefreshView starts from
		// empty lists.
		CleanList(_leaderboardSmartObjectPool, _leaderElementsToClean);
		CleanList(_historySmartObjectPool, _historyElementsToClean);
		
		GlobalUi.Instance.Top.SetTrophiesSelected(false);

		// Unload runs only after the fade-out completes.
		Transition.FadeOut<LeaderboardScreenGS>(this, this.view.FadeOut, this.Unload, Fade.Screen);
	}
	
	private void Unload()
	{
		Initialized = false;
		this.view.Enabled = false;
		this.view.Shutdown();
	}
	
	/// <summary>
	/// Returns each recorded row to the given pool, then empties the list, so the same row cannot
	/// be returned twice.
	/// </summary>
	private void CleanList(SmartObjectPool pool, List<GameObject> toClean)
	{
		foreach(GameObject go in toClean)
		{
			pool.CleanElement(go, false);
		}
		toClean.Clear();
	}

	public override void OnShutdown()
	{
		this.view.Shutdown();
	}

	private void OnLeaderboardTabHit(iGUI.iGUIElement caller = null)
	{
		// Plays the tab sound only for a real tap (non-null caller) that actually switches tabs.
		if (caller != null && !this.view.Elements.LeaderboardTabContents.enabled)
		{
			AudioPoolSystem.Instance.PlayUITabSound();
		}

		this.view.Elements.LeaderboardTabContents.enabled = true;
		this.view.Elements.MyBattlesContents.enabled = false;
		this.view.Elements.LeaderboardButton.setColor(Color.white);
		this.view.Elements.MyBattlesButton.setColor(Color.gray);
		
		// An x scale of 1 here and -1 on the other tab mirrors the background, so its highlighted
		// side follows the selected tab.
		this.view.Elements.TabsBackground.setScale(new Vector2(1, 1));
	}

	private void OnMyBattlesTabHit(iGUI.iGUIElement caller = null)
	{
		if (caller != null && !this.view.Elements.MyBattlesContents.enabled)
		{
			AudioPoolSystem.Instance.PlayUITabSound();
		}

		this.view.Elements.LeaderboardTabContents.enabled = false;
		this.view.Elements.MyBattlesContents.enabled = true;
		this.view.Elements.MyBattlesButton.setColor(Color.white);
		this.view.Elements.LeaderboardButton.setColor(Color.gray);
		
		this.view.Elements.TabsBackground.setScale(new Vector2(-1, 1));
	}
	
	private void Back(iGUI.iGUIElement caller = null)
	{
		// Ignores the close while the tutorial is overriding input.
		if (FTUEManager.getInstance().IsFtueOverridingInput()) return;

		AudioPoolSystem.Instance.PlayPopupCloseSound();

		PopupManager.Instance.Hide(true);
	}

	#region Data Display
	/// <summary>
	/// Fills the player summary and appends one pooled row for each leaderboard player and each
	/// history record, in the order Domain gives them.
	/// </summary>
	private void RefreshView()
	{
		this.view.Elements.PlayerNameLabel.label.text = Domain.LeaderboardDO.PlayerName;
		this.view.Elements.PlayerRankLabel.label.text = Domain.LeaderboardDO.PlayerRank.ToString();

		var trophiesDelta = Domain.LeaderboardDO.PlayerTrophiesDelta;
		var trophyDeltaSignedAndParenthesised = string.Empty;
		// Builds the suffix from the delta, for example 1500 trophies and a delta of 12 give "1500
		// (+12)". A delta of -5 gives "1500 (-5)" because the negative number prints its own
		// minus. A delta of 0 adds nothing.
		if (trophiesDelta != 0)
		{
			var sign = trophiesDelta > 0 ? "+" : string.Empty;
			trophyDeltaSignedAndParenthesised = " (" + sign + trophiesDelta + ")";
		}
		
		this.view.Elements.PlayerTrophiesLabel.label.text = Domain.LeaderboardDO.PlayerTrophies.ToString() + trophyDeltaSignedAndParenthesised;

		// Whenever we refresh the list we want to go to the top
		view.Elements.MainListBox.scrollPosition = Vector2.zero;

		foreach (LeaderboardPlayerDO player in Domain.LeaderboardDO.LeaderboardPlayers)
		{
			// Every row taken here is tracked for OnExit; without that, the pool would lose the
			// object.
			GameObject go = _leaderboardSmartObjectPool.GetElement();
			LeaderboardItemSmartElements context = SmartObjectUtil.PushListItemWithAllocatedElement<LeaderboardItemSmartElements>(this.view.Elements.MainListBox, go);
			this._leaderElementsToClean.Add(go);
			this.SetLeaderboardLineData(context, player);
		}

		foreach (BattleRecordDO battleRecord in Domain.BattleHistory.Records)
		{
			GameObject go = _historySmartObjectPool.GetElement();
			HistoryLineSmartElements historyLine = SmartObjectUtil.PushListItemWithAllocatedElement<HistoryLineSmartElements>(this.view.Elements.MyBattlesList, go);
			this._historyElementsToClean.Add(go);
			this.SetHistoryLineData(historyLine, battleRecord);
		}

		// Recomputes the list layout after all rows have been pushed.
		view.Elements.MainListBox.refreshRect();
		ClickCatcher.Instance.ClearWaitMessage();
	}

	public void OnBattleButtonClicked(iGUI.iGUIElement element)
	{
		// userData holds the player id set in SetLeaderboardLineData.
		SelectedPlayerId = element.userData as string;
		// Any history record against this opponent that is still in revenge cooldown blocks the
		// attack and shows the remaining time instead.
		BattleRecordDO recentBattle = GetRecentRevengeBattleDO(SelectedPlayerId);
		
		if(recentBattle != null)
		{
			//Revenge still on cooldown
			long timeLeft = recentBattle.RevengeAvailableTime - TimeUtil.CurrentTimestamp();
			MessageManager.Instance.ShowMessage(null, string.Format(LocalizationManager.Instance.LocalizeString("LEADERBOARD_DOUBLE_TAP_MESSAGE"), TimeUtil.RelativeTimeString(timeLeft)));
			return;
		}

		// If matchmaking is the active state, its timer is reset before the new request.
		if(StateController.Instance.ActiveState is BattleMatchmakingScreenGS)
		{
			((BattleMatchmakingScreenGS)StateController.Instance.ActiveState).ResetTimer();
		}
		ClickCatcher.Instance.ShowWaitMessage(ClickCatcher.ClickCatcherState.enabledInvisible);
		AudioPoolSystem.Instance.PlayUIBigButtonClick();
		PopupManager.Instance.Hide(true);
		// The view stays disabled while the request is pending, so the rows cannot be tapped
		// again.
		view.Enabled = false;
		// Failure goes to the handler shared with revenge requests.
		Services.GetEnemyPlayer(new ServiceActions { Succeeded = this.EnemyPlayerCallback, Failed = this.RevengePlayerFailed }, new Protos.MatchMakingRequest {EnemyPlayerId = SelectedPlayerId});
	}
	
	public void EnemyPlayerCallback()
	{
		ClickCatcher.Instance.ClearWaitMessage();
		// Passes the opponent as SelectedPlayerId, which was stored when the button was tapped.
		Transition.ToState<BattleMatchmakingScreenGS>(new Hashtable { { "battleMode", BattleMode.PVP }, { "opponentId", SelectedPlayerId } });
	}
	
	private void SetLeaderboardLineData(LeaderboardItemSmartElements context, LeaderboardPlayerDO player)
	{
		context.RankLabel.label.text = player.Rank.ToString();
		context.NameLabel.label.text = player.Name;
		context.TrophiesLabel.label.text = player.Trophies.ToString();
		
		// The player's own row has no battle button.
		if(player.Id == Domain.Player.Id)
		{
			context.BattleButton.enabled = false;
		}
		else
		{
			context.BattleButton.enabled = true;
			// A gray button stays clickable; tapping it shows the cooldown message from
			// OnBattleButtonClicked.
			if(IsOpponentInRevengeCooldown(player.Id)) context.BattleButton.setColor(Color.gray);
			else context.BattleButton.setColor(Color.white);
			context.BattleButton.clickUpCallback = OnBattleButtonClicked;
			context.BattleButton.userData = player.Id;
		}
	}
	
	/// <summary>
	/// Returns the first history record whose opponent matches and whose revenge time is still in
	/// the future, or null if none does.
	/// </summary>
	private BattleRecordDO GetRecentRevengeBattleDO(string playerId)
	{
		foreach(BattleRecordDO record in Domain.BattleHistory.Records) 
		{
			if(record.OpponentId == playerId && record.RevengeAvailableTime > TimeUtil.CurrentTimestamp()) return record;
		}
		
		return null;
	}
	
	/// <summary>
	/// Uses the same test as GetRecentRevengeBattleDO, but answers only yes or no.
	/// </summary>
	private bool IsOpponentInRevengeCooldown(string playerId)
	{
		foreach(BattleRecordDO record in Domain.BattleHistory.Records) 
		{
			if(record.OpponentId == playerId && record.RevengeAvailableTime > TimeUtil.CurrentTimestamp()) return true;
		}
		return false;
	}

	private void SetHistoryLineData(HistoryLineSmartElements historyLine, BattleRecordDO battleRecord)
	{
		// Builds the localization key from two flags; for example, an attack the player lost gives
		// "BATTLE_HISTORY_ATTACK_&_LOSE".
		var historyLineSubKey = "BATTLE_HISTORY_";
		historyLineSubKey += battleRecord.PlayerInitiatedBattle ? "ATTACK_&_" : "DEFEND_&_";
		historyLineSubKey += battleRecord.PlayerWon ? "WIN" : "LOSE";
		
		var line = LocalizationManager.Instance.LocalizeString(historyLineSubKey);
		// Fills the opponent name and XP placeholders in the localized template.
		line = line.Replace("[opponent]", battleRecord.OpponentName)
					.Replace("[xp]", battleRecord.WonXp.ToString());
		
		// XP of zero or less hides the XP badge.
		if (battleRecord.WonXp > 0)
		{
			historyLine.XPContainer.setEnabled(true);
			historyLine.XPLabel.label.text = battleRecord.WonXp.ToString(CultureInfo.InvariantCulture);
		}
		else
		{
			historyLine.XPContainer.setEnabled(false);
		}

		// Elapsed time since the battle, shown with the "_AGO" phrasing.
		var timeSpan = TimeUtil.CurrentTimestamp() - battleRecord.Timestamp; 
		var timeString = TimeUtil.RelativeTimeString(timeSpan, "_AGO");

		historyLine.DescriptionLabel.label.text = line;
		historyLine.TimeLabel.label.text = timeString;
		
		// Battles the player started have no revenge button; only defences offer one.
		if(battleRecord.PlayerInitiatedBattle)
		{
			historyLine.BattleButton.enabled = false;
		}
		else
		{
			historyLine.BattleButton.enabled = true;
			if( battleRecord.RevengeAvailableTime > TimeUtil.CurrentTimestamp())
				historyLine.BattleButton.setColor(Color.gray);
			else
				historyLine.BattleButton.setColor(Color.white);
			historyLine.BattleButton.userData = battleRecord;
			historyLine.BattleButton.clickUpCallback = OnRevengeButton;
		}
	}
	
	public void OnRevengeButton(iGUI.iGUIElement element)
	{
		// userData holds the BattleRecordDO set in SetHistoryLineData.
		battleRecordClicked = element.userData as BattleRecordDO;

		if(battleRecordClicked.RevengeAvailableTime > TimeUtil.CurrentTimestamp())
		{
			//Revenge still on cooldown
			long timeLeft = battleRecordClicked.RevengeAvailableTime - TimeUtil.CurrentTimestamp();
			MessageManager.Instance.ShowMessage(null, string.Format(LocalizationManager.Instance.LocalizeString("LEADERBOARD_DOUBLE_TAP_MESSAGE"), TimeUtil.RelativeTimeString(timeLeft)));
			return;
		}

		if(StateController.Instance.ActiveState is BattleMatchmakingScreenGS)
		{
			((BattleMatchmakingScreenGS)StateController.Instance.ActiveState).ResetTimer();
		}
		ClickCatcher.Instance.ShowWaitMessage(ClickCatcher.ClickCatcherState.enabledInvisible);
		AudioPoolSystem.Instance.PlayPopupCloseSound();
		view.Enabled = false;
		PopupManager.Instance.Hide(true);

		// Failure uses the same handler as a leaderboard attack.
		Services.InitiateRevenge(new ServiceActions { Succeeded = this.RevengePlayerCallback, Failed = this.RevengePlayerFailed }, new Protos.MatchMakingRequest {EnemyPlayerId = battleRecordClicked.OpponentId});
	}
	
	public void RevengePlayerCallback()
	{
		ClickCatcher.Instance.ClearWaitMessage();
		Transition.ToState<BattleMatchmakingScreenGS>(new Hashtable { { "battleMode", BattleMode.PVP }, { "opponentId", battleRecordClicked.OpponentId } });
	}

	/// <summary>
	/// Handles failures for both attack and revenge requests: it logs the message and removes the
	/// invisible wait overlay.
	/// </summary>
	public void RevengePlayerFailed(string msg)
	{
		Debug.LogWarning("LeaderboardScreenGS RevengePlayerFailed + " + msg);
		ClickCatcher.Instance.ClearWaitMessage();
	}

	#endregion

	/// <summary>
	/// The hardware back button acts like the close button, and the press is always reported as
	/// handled.
	/// </summary>
	public override bool OnBackPressed()
	{
		Back();
		return true;
	}
}
