/*
 * Requests a matchmaking opponent over the matchmaking RPC and, on success, rebuilds the domain's
 * single opponent entry from the response. Call goes to Start, which sends the request and
 * subscribes Succeeded, Failed and Completed to the returned task. Succeeded runs
 * updateDomainHook, which by default is UpdateDomain and so PopulateOpponent, and then the
 * caller's success action. Failures go through the shared error handler, which either resends
 * through RetrySucceeded or reports through RetryFailed. The requestTask field is the in-flight
 * guard: Start sets it and Completed clears it, so only one request runs at a time.
 */
using System;
using System.Collections.Generic;
using Protos;
using UnityEngine;

public class FindPlayerService : Service
{
	public delegate bool ReturnsBoolDelegate();

	static System.Action<Protos.MatchMakingRequest, Protos.MatchMakingResponse, byte[]> testUpdateDomainHook;

	static FindPlayerService.ReturnsBoolDelegate testUseServerHook;

	static System.Action<Protos.MatchMakingRequest, Protos.MatchMakingResponse, byte[]> previousUpdateDomainHook;

	/// <summary>
	/// Runs on each successful response with the stored request, the parsed result and its raw
	/// bytes; the constructor points it at UpdateDomain.
	/// </summary>
	private System.Action<Protos.MatchMakingRequest, Protos.MatchMakingResponse, byte[]> updateDomainHook;

	/// <summary>
	/// Start checks this to decide whether a network request is sent; the default returns true, and
	/// a false result makes the call succeed and complete at once without touching the domain.
	/// </summary>
	private ReturnsBoolDelegate useServerHook = () => {return true;};
	
	private ServiceActions actions;
	
	private Protos.MatchMakingRequest originalRequest;

	private MatchMakingRpc.MatchMakingResponseTask requestTask;
	
	/// <summary>
	/// Passed by reference to the error handler, which may change it across retries; Start and
	/// RetrySucceeded set it back to zero.
	/// </summary>
	private int retryCount;

	public FindPlayerService()
	{
		this.updateDomainHook = this.UpdateDomain;
	}
	
	private void UpdateDomain(Protos.MatchMakingRequest request, Protos.MatchMakingResponse response, byte[] resultBytes)
	{
		this.PopulateOpponent(request, response);
	}

	/// <summary>
	/// Public so GetEnemyPlayerService can reuse it for its own matchmaking response. The opponent
	/// list is cleared first, so afterwards it holds only the one opponent built here.
	/// </summary>
	public void PopulateOpponent(MatchMakingRequest request, MatchMakingResponse response)
	{
		this._domain.Matchmaking.UnitBattleDataCollection.Populate(response.UnitBattleData);
		this._domain.Matchmaking.Opponents.Clear();
		Protos.MatchedPlayer proto = response.Player;
		OpponentsDO opponentsDO = new OpponentsDO
		{
			Opponent = new OpponentPlayer(),
			OpponentSquads = new SquadDO(),
			OpponentUnits = new List<UnitDO>()
		};
		opponentsDO.Opponent.Id = proto.Id;
		opponentsDO.Opponent.Name = proto.FullName;
		opponentsDO.Opponent.Avatar = proto.AvatarRef;
		opponentsDO.Opponent.Xp = proto.Xp;
		opponentsDO.Opponent.Level = proto.Level;
		opponentsDO.Opponent.TrophiesGain = proto.TrophiesGain;
		opponentsDO.Opponent.TrophiesLost = proto.TrophiesLoss;
		opponentsDO.RemainingNexts = response.RemainingNexts;
		// Guild info is optional; without it OtherPlayerGuildInfo is left unset.
		if (proto.GuildInfo != null)
		{
			opponentsDO.Opponent.OtherPlayerGuildInfo = ObservedGuildInfoDO.CreateFromProto(proto.GuildInfo);
		}
		this._domain.GuildLeaderboard.PlayerRank = response.CurrentGuildEventRank;
		foreach (Protos.Rune current in proto.Rune)
		{
			opponentsDO.Opponent.Runes.Add(new RuneDO
			{
				UUID = current.Id,
				DefinitionId = current.RuneDefId
			});
		}
		foreach (Protos.SquadCell cell in proto.Squad.Cell)
		{
			opponentsDO.OpponentSquads.AddCell(new SquadCellDO
			{
				UUID = cell.UnitId,
				x = cell.X,
				y = cell.Y
			});
		}
		opponentsDO.OpponentSquads.GiantUnitId = proto.Squad.GiantUnitId;
		opponentsDO.OpponentSquads.RelativeDifficulty = proto.Squad.RelativeDifficulty;
		foreach (Protos.Unit unit in proto.SquadUnit)
		{
			opponentsDO.OpponentUnits.Add(UnitUtil.CreateUnitDO(unit));
		}
		// The list is sized up front to the number of guaranteed award items, so three items give
		// a capacity of three.
		opponentsDO.CurrencyRewards = new List<CurrencyRewardDO>(proto.GuaranteedAward.Item.Count);
		foreach (Protos.InventoryItem item in proto.GuaranteedAward.Item)
		{
			CurrencyRewardDO currencyRewardDO = new CurrencyRewardDO
			{
				CurrencyType = item.Id,
				Quantity = item.Quantity
			};
			opponentsDO.CurrencyRewards.Add(currencyRewardDO);
		}
		this._domain.Matchmaking.Opponents.Add(opponentsDO);
	}

	~FindPlayerService()
	{
		// At finalization the hook is swapped for an empty delegate.
		this.updateDomainHook = delegate(Protos.MatchMakingRequest request, Protos.MatchMakingResponse response, byte[] resultBytes)
		{
		};
	}
	
	public void Call(ServiceActions serviceActions, Protos.MatchMakingRequest request)
	{
		this.Start(serviceActions, request);
	}
	
	private void Start(ServiceActions serviceActions, Protos.MatchMakingRequest request)
	{
		// The count is reset before the in-flight check, so a call made while a request is pending
		// sends nothing but still zeroes the count.
		this.retryCount = 0;
		if (this.requestTask != null)
		{
			return;
		}
		this.actions = serviceActions;
		if (this.useServerHook())
		{
			// Kept so Succeeded can hand it to the domain hook and RetrySucceeded can resend it.
			this.originalRequest = request;
			this.requestTask = MatchMakingRpc.findPlayer(request, serviceActions);
			this.requestTask.Succeeded += new Action<MatchMakingRpc.MatchMakingResponseTask>(this.Succeeded);
			this.requestTask.Failed += new Action<MatchMakingRpc.MatchMakingResponseTask>(this.Failed);
			this.requestTask.Completed += new Action<MatchMakingRpc.MatchMakingResponseTask>(this.Completed);
		}
		else
		{
			// With the server hook returning false, success and completion are both reported
			// synchronously inside this call.
			ImmediatelySucceeded();
		}
	}
	
	private void Succeeded(MatchMakingRpc.MatchMakingResponseTask response)
	{
		this.updateDomainHook(this.originalRequest, response.Result, response.ResultBytes);
		this.actions.Succeeded();
	}

	private void Failed(MatchMakingRpc.MatchMakingResponseTask response)
	{
		(this._serviceErrorHandler ?? Injector.Instance.Get<ServiceErrorHandler>(null, null)).HandleServiceError(ref this.retryCount, response, new Action(this.RetrySucceeded), new Action<string>(this.RetryFailed));
	}

	private void RetrySucceeded()
	{
		this.retryCount = 0;
		this.Start(this.actions, this.originalRequest);
	}

	private void RetryFailed(string message)
	{
		this.actions.Failed(message);
	}
	
	private void Completed(MatchMakingRpc.MatchMakingResponseTask response)
	{
		// The callback is read first and run last, so when it runs requestTask is already null and
		// it can start a new call; unsubscribing stops the finished task from calling back into
		// this instance.
		Action completed = this.actions.Completed;
		this.requestTask.Succeeded -= new Action<MatchMakingRpc.MatchMakingResponseTask>(this.Succeeded);
		this.requestTask.Failed -= new Action<MatchMakingRpc.MatchMakingResponseTask>(this.Failed);
		this.requestTask.Completed -= new Action<MatchMakingRpc.MatchMakingResponseTask>(this.Completed);
		this.requestTask = null;
		completed();
	}
	
	private void ImmediatelySucceeded()
	{
		this.actions.Succeeded();
		this.ImmediatelyCompleted();
	}
	
	private void ImmediatelyCompleted()
	{
		Action completed = this.actions.Completed;
		this.requestTask = null;
		// Unlike Completed, this path also drops the stored actions.
		this.actions = null;
		completed();
	}
}
