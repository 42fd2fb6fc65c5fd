using System;
using System.Collections.Generic;
using Protos;

/// <summary>
/// Fills two leaderboards from one response: guilds, ranked by the server, and members of the
/// player's guild, ranked here by XP.
/// </summary>
public class GetGuildLeaderboardService : Service {
    public delegate bool ReturnsBoolDelegate();

    private ServiceActions actions;
    private Protos.LeaderboardRequest originalRequest;
    private LeaderboardRpc.LeaderboardResponseTask requestTask;
    private int retryCount;
    private Action<Protos.LeaderboardRequest, Protos.LeaderboardResponse, byte[]> updateDomainHook = (a, b, e) => { };
    private ReturnsBoolDelegate useServerHook = () => true;

    public GetGuildLeaderboardService() {
        updateDomainHook = UpdateDomain;
    }

    private static int CompareLeaderboardPlayersBySquadXp(LeaderboardPlayer l, LeaderboardPlayer r) {
        // Compares with r first, so the sort is descending and the highest XP comes first.
        return r.PlayerXp.CompareTo(l.PlayerXp);
    }

    private void UpdateDomain(Protos.LeaderboardRequest request, Protos.LeaderboardResponse response, byte[] resultBytes) {

        // Assumes the player belongs to a guild. A null Guild throws here before anything is
        // written.
        string playerGuildId = _domain.Player.Guild.Id;

        _domain.GuildLeaderboard.LeaderboardPlayers = new List<LeaderboardPlayerDO>();
        _domain.GuildLeaderboard.TotalCount = response.TotalCount;
        _domain.GuildMemberLeaderboard.LeaderboardPlayers = new List<LeaderboardPlayerDO>();
        // GuildMembers is read here before the null check further down, so a null list throws at
        // this line.
        _domain.GuildMemberLeaderboard.TotalCount = response.GuildMembers.Count;
        if (_domain.GameEvents != null) {
            // The current active event is preferred. Otherwise all events are searched for the
            // requested event id.
            if (_domain.GameEvents.CurrentActiveEvent != null && _domain.GameEvents.CurrentActiveEvent.Id == request.EventId) {
                _domain.GuildLeaderboard.AssociatedGameEvent = _domain.GameEvents.CurrentActiveEvent;
            }
            else {
                for (int i = 0; i < _domain.GameEvents.AllGameEvents.Count; i++) {
                    GameEventDO gameEventDO = _domain.GameEvents.AllGameEvents[i];
                    if (gameEventDO.Id == request.EventId) {
                        _domain.GuildLeaderboard.AssociatedGameEvent = gameEventDO;
                        break;
                    }
                }
            }
        }
        // AssociatedGameEvent is not reset above, so an event left over from an earlier response
        // can hide this error.
        if (_domain.GuildLeaderboard.AssociatedGameEvent == null) {
            this.LogError("While attempting to associate leaderboard with game event " + request.EventId + ", we were unable to find a record of that event.");
        }

        for (int i = 0; i < response.Player.Count; i++) {
            var protoLeaderboardPlayer = response.Player[i];
            _domain.GuildLeaderboard.LeaderboardPlayers.Add(new LeaderboardPlayerDO {
                Id = protoLeaderboardPlayer.Id,
                Name = protoLeaderboardPlayer.FullName,
                Trophies = protoLeaderboardPlayer.SquadXp,
                Rank = (protoLeaderboardPlayer.Rank + 1),
                GuildIcon = protoLeaderboardPlayer.GuildIcon
            });
            // The guild list holds guilds, so the player's row is the one whose id matches the
            // player's guild id.
            if (protoLeaderboardPlayer.Id == playerGuildId) {
                _domain.GuildLeaderboard.PlayerRank = (protoLeaderboardPlayer.Rank + 1);
                _domain.GuildLeaderboard.PlayerName = protoLeaderboardPlayer.FullName;
                // With an event id the score counts as banners. With an empty event id it counts
                // as trophies.
                if (request.EventId != string.Empty) {
                    _domain.GuildLeaderboard.PlayerBanners = protoLeaderboardPlayer.SquadXp;
                }
                else {
                    _domain.GuildLeaderboard.PlayerTrophies = protoLeaderboardPlayer.SquadXp;
                }
            }
        }
        if (response.GuildMembers != null) {
            response.GuildMembers.Sort(CompareLeaderboardPlayersBySquadXp);
            // Ties share a rank and the next distinct score skips places. For example, XP 50, 50,
            // 40 gives ranks 1, 1, 3.
            int rank = 1;
            int position = 1;
            // Starts at int.MaxValue so the first member always opens rank 1.
            int previousXp = int.MaxValue;
            foreach (var protoLeaderboardPlayer in response.GuildMembers) {
                if (protoLeaderboardPlayer.PlayerXp < previousXp) {
                    rank = position;
                    previousXp = protoLeaderboardPlayer.PlayerXp;
                }
                position++;
                _domain.GuildMemberLeaderboard.LeaderboardPlayers.Add(new LeaderboardPlayerDO {
                    Id = protoLeaderboardPlayer.Id,
                    Name = protoLeaderboardPlayer.FullName,
                    Trophies = protoLeaderboardPlayer.PlayerXp,
                    Rank = rank
                });
                if (protoLeaderboardPlayer.Id == _domain.Player.Id) {
                    _domain.GuildMemberLeaderboard.PlayerRank = rank;
                    _domain.GuildMemberLeaderboard.PlayerName = protoLeaderboardPlayer.FullName;
                    _domain.GuildMemberLeaderboard.PlayerBanners = protoLeaderboardPlayer.PlayerXp;
                }
            }
        }
        List<LeaderboardPlayerDO> leaderboardPlayers = _domain.GuildLeaderboard.LeaderboardPlayers;
        int lastIndex = (leaderboardPlayers.Count - 1);
        // When the last row is the player's own rank and the list is not the full board, the row
        // is dropped so it is not shown twice.
        if (lastIndex >= 0 && leaderboardPlayers[lastIndex].Rank == _domain.GuildLeaderboard.PlayerRank && leaderboardPlayers.Count != _domain.GuildLeaderboard.TotalCount) {
            leaderboardPlayers.RemoveAt(lastIndex);
        }
    }

    ~GetGuildLeaderboardService() {
        updateDomainHook = (a, b, e) => { };
    }

    public void Call(ServiceActions serviceActions, Protos.LeaderboardRequest request) {
        Start(serviceActions, request);
    }

    private void Start(ServiceActions serviceActions, Protos.LeaderboardRequest request) {
        retryCount = 0;
        if (requestTask != null) {
            return;
        }
        actions = serviceActions;
        if (useServerHook()) {
            originalRequest = request;
            requestTask = LeaderboardRpc.getGuildLeaderboard(request, serviceActions);
            requestTask.Succeeded += Succeeded;
            requestTask.Failed += Failed;
            requestTask.Completed += Completed;
        }
        else {
            ImmediatelySucceeded();
        }
    }

    private void Succeeded(LeaderboardRpc.LeaderboardResponseTask response) {
        updateDomainHook(originalRequest, response.Result, response.ResultBytes);
        actions.Succeeded();
    }

    private void Failed(LeaderboardRpc.LeaderboardResponseTask response) {
        (_serviceErrorHandler ?? Injector.Instance.Get<ServiceErrorHandler>())
            .HandleServiceError(ref retryCount, response, RetrySucceeded, RetryFailed);
    }

    private void RetrySucceeded() {
        retryCount = 0;
        Start(actions, originalRequest);
    }

    private void RetryFailed(string message) {
        actions.Failed(message);
    }

    private void Completed(LeaderboardRpc.LeaderboardResponseTask response) {
        Action methodCompleted = actions.Completed;
        requestTask.Succeeded -= Succeeded;
        requestTask.Failed -= Failed;
        requestTask.Completed -= Completed;
        requestTask = null;
        methodCompleted();
    }

    private void ImmediatelySucceeded() {
        actions.Succeeded();
        ImmediatelyCompleted();
    }

    private void ImmediatelyCompleted() {
        Action methodCompleted = actions.Completed;
        requestTask = null;
        actions = null;
        methodCompleted();
    }
}
