using System;
using Protos;
using UnityEngine;

/// <summary>
/// Loads the player's battle history, newest first, into the battle history model.
/// </summary>
public class GetHistoryService : Service {
    public delegate bool ReturnsBoolDelegate();

    [Inject] private TimeInfo _timeInfo;

    private ServiceActions actions;
    private Protos.BattleHistoryRequest originalRequest;
    private BattleRpc.BattleHistoryResponseTask requestTask;
    private int retryCount;
    private Action<Protos.BattleHistoryRequest, Protos.BattleHistoryResponse, byte[]> updateDomainHook = (a, b, e) => { };
    private ReturnsBoolDelegate useServerHook = () => true;

    public GetHistoryService() {
        updateDomainHook = UpdateDomain;
    }

    private void UpdateDomain(Protos.BattleHistoryRequest request, Protos.BattleHistoryResponse response, byte[] resultBytes) {
        // Sorting is done on the response list before any records are copied.
        response.Battle.Sort(MostRecentUnixTimestampFirst);
        // The old records are cleared even when the response is empty, so an empty history shows
        // as empty.
        _domain.BattleHistory.Records.Clear();
        foreach (var battle in response.Battle) {
            BattleRecordDO record = new BattleRecordDO();
            record.Id = battle.Id;
            record.OpponentAvatar = battle.TargetPlayerAvatarRef;
            record.OpponentId = battle.TargetPlayerId;
            record.OpponentName = battle.TargetPlayerFullName;
            record.PlayerInitiatedBattle = battle.Initiated;
            record.PlayerWon = battle.Outcome == Outcome.WIN;
            record.WonXp = battle.TotalXp;
            record.Timestamp = battle.UnixTime;
            record.ReplayAvailable = battle.ReplayAvailable;
            // The server sends the time left until revenge. Adding it to the server-adjusted clock
            // turns it into an absolute time. For example, a clock of 1000 plus 300 gives 1300.
            record.RevengeAvailableTime = _domain.DeviceInfo.ServerAdjustedCurrentTime + battle.TimeTillNextRevenge;
            // Guild info is optional, and the record keeps its default when the opponent has no
            // guild.
            if (battle.TargetGuildInfo != null) {
                record.OtherPlayerGuildInfo = ObservedGuildInfoDO.CreateFromProto(battle.TargetGuildInfo);
            }
            _domain.BattleHistory.Records.Add(record);
        }
    }

    private static int MostRecentUnixTimestampFirst(Protos.BattleRecord a, Protos.BattleRecord b) {
        // Compares b with a, so the sort is descending and larger Unix times come first.
        return b.UnixTime.CompareTo(a.UnixTime);
    }

    ~GetHistoryService() {
        updateDomainHook = (a, b, e) => { };
    }

    public void Call(ServiceActions serviceActions, Protos.BattleHistoryRequest request) {
        Start(serviceActions, request);
    }

    private void Start(ServiceActions serviceActions, Protos.BattleHistoryRequest request) {
        retryCount = 0;
        // A history request already in flight makes this call a no-op.
        if (requestTask != null) {
            return;
        }
        actions = serviceActions;
        if (useServerHook()) {
            originalRequest = request;
            requestTask = BattleRpc.GetHistory(request, serviceActions);
            requestTask.Succeeded += Succeeded;
            requestTask.Failed += Failed;
            requestTask.Completed += Completed;
        }
        else {
            ImmediatelySucceeded();
        }
    }

    private void Succeeded(BattleRpc.BattleHistoryResponseTask response) {
        updateDomainHook(originalRequest, response.Result, response.ResultBytes);
        actions.Succeeded();
    }

    private void Failed(BattleRpc.BattleHistoryResponseTask response) {
        (_serviceErrorHandler ?? Injector.Instance.Get<ServiceErrorHandler>())
            .HandleServiceError(ref retryCount, response, RetrySucceeded, RetryFailed);
    }

    /// <summary>
    /// The retry resends the same stored request object.
    /// </summary>
    private void RetrySucceeded() {
        retryCount = 0;
        Start(actions, originalRequest);
    }

    private void RetryFailed(string message) {
        actions.Failed(message);
    }

    private void Completed(BattleRpc.BattleHistoryResponseTask response) {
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

    /// <summary>
    /// Offline path: Succeeded has already run. Here the caller is released and then told that work
    /// is complete.
    /// </summary>
    private void ImmediatelyCompleted() {
        Action methodCompleted = actions.Completed;
        requestTask = null;
        actions = null;
        methodCompleted();
    }
}
