using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fetches a leaderboard, rebuilds the player list in the shared state, links it to a game event
/// and records where the local player stands.
/// </summary>
public class GetLeaderboardService : Service
{
    public delegate bool ReturnsBoolDelegate();

    private Action<Protos.LeaderboardRequest, Protos.LeaderboardResponse, byte[]> updateDomainHook = (a, b, c) => { };

    public GetLeaderboardService()
    {
        updateDomainHook = UpdateDomain;
    }

    /// <summary>
    /// This method takes the response received from the server and uses it to update the domain.
    /// </summary>
    /// <param name="request">
    /// A <see cref="Protos.LeaderboardRequest"/>
    /// </param>
    /// <param name="response">
    /// A <see cref="Protos.LeaderboardResponse"/>
    /// </param>
    private void UpdateDomain(Protos.LeaderboardRequest request, Protos.LeaderboardResponse response, byte[] resultBytes)
    {
        string playerId = _domain.Player.Id;

        // A new list replaces the old one, so entries from an earlier leaderboard never mix with
        // this reply.
        _domain.Leaderboard.LeaderboardPlayers = new List<LeaderboardPlayerDO>();
        _domain.Leaderboard.TotalCount = response.TotalCount;

        if (_domain.GameEvents != null) {
            // The current event is checked first; the full list is scanned only when the requested
            // event is some other one.
            if (_domain.GameEvents.CurrentActiveEvent != null &&
                _domain.GameEvents.CurrentActiveEvent.Id == request.EventId) {
                _domain.Leaderboard.AssociatedGameEvent = _domain.GameEvents.CurrentActiveEvent;
            } else {
                for (var i = 0; i < _domain.GameEvents.AllGameEvents.Count; i++) {
                    GameEventDO gameEvent = _domain.GameEvents.AllGameEvents[i];
                    if (gameEvent.Id == request.EventId) {
                        _domain.Leaderboard.AssociatedGameEvent = gameEvent;
                        break;
                    }
                }
            }
        }

        // The association is not cleared beforehand, so an event linked by an earlier reply stays
        // in place when this one finds no match.
        if (_domain.Leaderboard.AssociatedGameEvent == null) {
            this.LogError("While attempting to associate leaderboard with game event " + request.EventId +
                ", we were unable to find a record of that event.");
        }

        foreach (Protos.LeaderboardPlayer currentPlayer in response.Player)
        {
            _domain.Leaderboard.LeaderboardPlayers.Add(new LeaderboardPlayerDO
            {
                Id = currentPlayer.Id,
                Name = currentPlayer.FullName,
                Trophies = currentPlayer.SquadXp,
                Rank = currentPlayer.Rank + 1,
                Wins = currentPlayer.Wins,
                Losses = currentPlayer.Losses
            });

            if (currentPlayer.Id == playerId)
            {
                _domain.Leaderboard.PlayerRank = currentPlayer.Rank + 1;
                _domain.Leaderboard.PlayerName = currentPlayer.FullName;
                // With an event id, SquadXp counts as event banners; without one, it counts as
                // trophies.
                if (request.EventId != string.Empty) {
                    _domain.Leaderboard.PlayerBanners = currentPlayer.SquadXp;
                    // this must happen after we get the player banner count from the leaderboard
                    var gameEvent = _domain.GameEvents != null
                        ? _domain.GameEvents.GetGameEventUsingId(request.EventId)
                        : null;
                    if (gameEvent != null && gameEvent.PlayerIsRanked) {
                        // The event keeps the server's zero-based rank, unlike the one-based
                        // PlayerRank stored just above.
                        gameEvent.PlayerRank = currentPlayer.Rank;
                    }
                } else {
                    _domain.Leaderboard.PlayerTrophies = currentPlayer.SquadXp;
                }
            }
        }

        var players = _domain.Leaderboard.LeaderboardPlayers;
        var lastIndex = players.Count - 1; //NOLINT
        // When the list is incomplete and its last row has the player's rank, that row is dropped.
        // For example, with 11 rows, a total of 500 and a last row at rank 11 while the player is
        // at 11, that row is removed and 10 are left.
        if (lastIndex >= 0 && //NOLINT
            players[lastIndex].Rank == _domain.Leaderboard.PlayerRank &&
            players.Count != _domain.Leaderboard.TotalCount) //NOLINT
        {
            players.RemoveAt(lastIndex);
        }
    }

    ~GetLeaderboardService()
    {
        updateDomainHook = (a, b, c) => { };
    }


    #region Boilerplate
    /// <summary>
    /// Backing field for whether the original request should be send to the server
    /// or simply ignored.
    /// </summary>
    private ReturnsBoolDelegate useServerHook = () => true;

    /// <summary>
    /// Allows the caller to supply the actions they wish to be performed upon
    /// completion.
    /// </summary>
    /// <param name="serviceActions">
    /// A strongly-typed object that contains the actions to be performed
    /// upon completion of the service.
    /// </param>
    public void Call(ServiceActions serviceActions, Protos.LeaderboardRequest request)
    {
        Start(serviceActions, request);
    }

    /// <summary>
    /// Associates a protocol request, the action associated with its issuance,
    /// and the actions to be performed upon the resultant's receipt.
    /// </summary>
    private void Start(ServiceActions serviceActions, Protos.LeaderboardRequest request)
    {
        _retryCount = 0;
        if (_requestTask != null)
        {
            return;
        }

        _actions = serviceActions;

        if (useServerHook())
        {
            _originalRequest = request;
            _requestTask = LeaderboardRpc.getLeaderboard(request, serviceActions);
            _requestTask.Succeeded += Succeeded;
            _requestTask.Failed += Failed;
            _requestTask.Completed += Completed;
        }
        else
        {
            ImmediatelySucceeded();
        }
    }

    /// <summary>
    /// Execute our delegate then call our callback.
    /// </summary>
    private void Succeeded(LeaderboardRpc.LeaderboardResponseTask response)
    {
        updateDomainHook(_originalRequest, response.Result, response.ResultBytes);
        _actions.Succeeded();
    }

    /// <summary>
    /// Invokes our delegate for desired behavior if there is an error.
    /// Invokes our failure callback.
    /// </summary>
    private void Failed(LeaderboardRpc.LeaderboardResponseTask response)
    {
        (_serviceErrorHandler ?? Injector.Instance.Get<ServiceErrorHandler>()).HandleServiceError(
            ref _retryCount, response,
            RetrySucceeded,
            RetryFailed);
    }

    private void RetrySucceeded()
    {
        _retryCount = 0;
        Start(_actions, _originalRequest);
    }

    private void RetryFailed(string message)
    {
        _actions.Failed(message);
    }

    /// <summary>
    /// Clear our mess up, and call our callback.
    /// </summary>
    private void Completed(LeaderboardRpc.LeaderboardResponseTask response)
    {
        var callback = _actions.Completed;

        _requestTask.Succeeded -= Succeeded;
        _requestTask.Failed -= Failed;

        _requestTask.Completed -= Completed;

        _requestTask = null;

        callback();
    }

    private void ImmediatelySucceeded()
    {
        _actions.Succeeded();
        ImmediatelyCompleted();
    }

    private void ImmediatelyCompleted()
    {
        var callback = _actions.Completed;

        _requestTask = null;
        _actions = null;
        
        callback();
    }

    /// <summary>
    /// The class containing what to do on completion.
    /// </summary>
    private ServiceActions _actions;

    /// <summary>
    /// The original request that generated this call
    /// </summary>
    private Protos.LeaderboardRequest _originalRequest;

    /// <summary>
    /// The service request that stores our issued Protocol.
    /// </summary>
    private LeaderboardRpc.LeaderboardResponseTask _requestTask;

    private int _retryCount;
    #endregion

} //end class GetLeaderboardService
