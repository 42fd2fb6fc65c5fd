/*
 * Sends a matchmaking request through checkBattleStats and, on success, rebuilds the matchmaking
 * opponent list from the response. UpdateDomain repopulates the unit battle data and clears the
 * opponents. It then builds one OpponentsDO from the matched player's profile, guild info, runes,
 * squad cells, giant unit, squad units and guaranteed currency rewards. It also stores the guild
 * event rank and adds the opponent. The request lifecycle matches the other services, and
 * useServerHook can skip the RPC and report success at once.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using Protos;

public class CheckBattleStatsService : Service
{
	public delegate bool ReturnsBoolDelegate();
	
	private Action<MatchMakingRequest, MatchMakingResponse, byte[]> updateDomainHook = (a, b, e) => {};
	private ReturnsBoolDelegate useServerHook = () => true;
	
	public CheckBattleStatsService()
	{
		updateDomainHook = UpdateDomain;
	}

	void UpdateDomain(MatchMakingRequest request, MatchMakingResponse response, byte[] resultBytes)
	{
        _domain.Matchmaking.UnitBattleDataCollection.Populate(response.UnitBattleData);
        // Cleared before the single Add at the end, so after each success the list holds only the
        // opponent built from this response.
        _domain.Matchmaking.Opponents.Clear();

        MatchedPlayer player = response.Player;

        // Squads and units start as empty containers filled below; Opponent.Runes is not created
        // here, and the rune loop adds to whatever list OpponentPlayer provides.
        var opponent = new OpponentsDO() { Opponent = new OpponentPlayer(), OpponentSquads = new SquadDO(), OpponentUnits = new System.Collections.Generic.List<UnitDO>() };
        opponent.Opponent.Id = player.Id;
        opponent.Opponent.Name = player.FullName;
        opponent.Opponent.Avatar = player.AvatarRef;
        opponent.Opponent.Xp = player.Xp;
        opponent.Opponent.Level = player.Level;
        opponent.Opponent.TrophiesGain = player.TrophiesGain;
        opponent.Opponent.TrophiesLost = player.TrophiesLoss;
        opponent.RemainingNexts = response.RemainingNexts;
        // Guild info is optional; when the player has none, OtherPlayerGuildInfo keeps
        // OpponentPlayer's default.
        if(player.GuildInfo != null)
        {
            opponent.Opponent.OtherPlayerGuildInfo = ObservedGuildInfoDO.CreateFromProto(player.GuildInfo);
        }

        _domain.GuildLeaderboard.PlayerRank = response.CurrentGuildEventRank;

        foreach (Rune rune in player.Rune)
        {
            opponent.Opponent.Runes.Add(new RuneDO() { UUID = rune.Id, DefinitionId = rune.RuneDefId });
		}
        foreach (SquadCell cell in player.Squad.Cell)
        {
            opponent.OpponentSquads.AddCell(new SquadCellDO() { UUID = cell.UnitId, x = cell.X, y = cell.Y });
        }
        // The giant unit id is set separately from the cells, after all cells are added.
        opponent.OpponentSquads.GiantUnitId = player.Squad.GiantUnitId;

        foreach (Unit unit in player.SquadUnit)
        {
            opponent.OpponentUnits.Add(UnitUtil.CreateUnitDO(unit));
        }

		// Sized to the award item count up front; an award of two items, such as gold and gems,
		// yields two CurrencyRewardDO entries in award order.
		opponent.CurrencyRewards = new System.Collections.Generic.List<CurrencyRewardDO>(player.GuaranteedAward.Item.Count);
		foreach( InventoryItem item in player.GuaranteedAward.Item )
		{
			var reward = new CurrencyRewardDO() { CurrencyType = item.Id, Quantity = item.Quantity };
			opponent.CurrencyRewards.Add(reward);
		}

        _domain.Matchmaking.Opponents.Add(opponent);

	}
	
	~CheckBattleStatsService()
	{
		updateDomainHook = (a, b, e) => {};
	}
	
	private ServiceActions actions;
	private MatchMakingRequest originalRequest;
	private MatchMakingRpc.MatchMakingResponseTask requestTask;
	private int retryCount;
	
	public void Call(ServiceActions serviceActions, MatchMakingRequest request)
	{
		Start(serviceActions, request);
	}
	
	private void Start(ServiceActions serviceActions, MatchMakingRequest request)
	{
		retryCount = 0;
		if (requestTask != null) {
			return;
		}
		actions = serviceActions;
		// useServerHook defaults to true; when it returns false UpdateDomain never runs, so the
		// opponent list and battle data keep their previous contents.
		if (useServerHook()) {
			originalRequest = request;
			requestTask = MatchMakingRpc.checkBattleStats(request, serviceActions);
			requestTask.Succeeded += Succeeded;
			requestTask.Failed += Failed;
			requestTask.Completed += Completed;
		}
		else {
			ImmediatelySucceeded();
		}
	}
	
	private void Succeeded(MatchMakingRpc.MatchMakingResponseTask response)
	{
		updateDomainHook(originalRequest, response.Result, response.ResultBytes);
		actions.Succeeded();
	}
	
	private void Failed(MatchMakingRpc.MatchMakingResponseTask response)
	{
		(_serviceErrorHandler ?? Injector.Instance.Get<ServiceErrorHandler>(null, null)).HandleServiceError(ref retryCount, response, RetrySucceeded, RetryFailed);
	}
	
	private void RetrySucceeded()
	{
		retryCount = 0;
		Start(actions, originalRequest);
	}
	
	private void RetryFailed(string message)
	{
		actions.Failed(message);
	}
	
	private void Completed(MatchMakingRpc.MatchMakingResponseTask response)
	{
		Action serviceActionsCompleted = actions.Completed;
		requestTask.Succeeded -= Succeeded;
		requestTask.Failed -= Failed;
		requestTask.Completed -= Completed;
		requestTask = null;
		serviceActionsCompleted();
	}
	
	private void ImmediatelySucceeded()
	{
		actions.Succeeded();
		ImmediatelyCompleted();
	}
	
	private void ImmediatelyCompleted()
	{
		Action serviceActionsCompleted = actions.Completed;
		requestTask = null;
		actions = null;
		serviceActionsCompleted();
	}
}
