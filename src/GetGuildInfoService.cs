using System;
using UnityEngine;

/// <summary>
/// Loads the player's own guild details into the player model and stamps the guild cache time.
/// </summary>
public class GetGuildInfoService : Service {
    public delegate bool ReturnsBoolDelegate();

    private ServiceActions actions;
    private Protos.GuildInfoRequest originalRequest;
    private GuildRpc.GuildInfoResponseTask requestTask;
    private int retryCount;
    private Action<Protos.GuildInfoRequest, Protos.GuildInfoResponse, byte[]> updateDomainHook = (a, b, e) => { };
    private ReturnsBoolDelegate useServerHook = () => true;

    public GetGuildInfoService() {
        updateDomainHook = UpdateDomain;
    }

    private void UpdateDomain(Protos.GuildInfoRequest request, Protos.GuildInfoResponse response, byte[] resultBytes) {
        _domain.LastGuildResponseCode = GuildHelper.GuildResponseProtoToEnum(response.ResponseCode);
        // Any code other than SUCCESS means the player has no guild, so the stored guild is
        // cleared.
        if (response.ResponseCode == Protos.GuildResponseCode.SUCCESS) {
            // If data is missing on success, the previous guild and cache time are kept and only
            // an error is logged.
            if (response.GuildData != null) {
                _domain.Player.Guild = GuildHelper.GuildDataToGuildDO(response.GuildData);
                // The cache is stamped only when a guild was actually stored.
                _domain.Player.GuildCacheTimestamp.Cache();
            } else {
                this.LogError("Server response did not include required GuildData");
            }
        } else {
            _domain.Player.Guild = null;
        }
    }

    ~GetGuildInfoService() {
        updateDomainHook = (a, b, e) => { };
    }

    public void Call(ServiceActions serviceActions) {
        Start(serviceActions, new Protos.GuildInfoRequest());
    }

    private void Start(ServiceActions serviceActions, Protos.GuildInfoRequest request) {
        retryCount = 0;
        // A request already running makes this call a no-op. Its actions get no callbacks at all.
        if (requestTask != null) {
            return;
        }
        actions = serviceActions;
        if (useServerHook()) {
            originalRequest = request;
            requestTask = GuildRpc.GetGuildInfo(request, serviceActions);
            requestTask.Succeeded += Succeeded;
            requestTask.Failed += Failed;
            requestTask.Completed += Completed;
        }
        else {
            ImmediatelySucceeded();
        }
    }

    private void Succeeded(GuildRpc.GuildInfoResponseTask response) {
        updateDomainHook(originalRequest, response.Result, response.ResultBytes);
        actions.Succeeded();
    }

    private void Failed(GuildRpc.GuildInfoResponseTask response) {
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

    /// <summary>
    /// The caller's Completed callback is read first, then the task is detached, and the callback
    /// runs last.
    /// </summary>
    private void Completed(GuildRpc.GuildInfoResponseTask response) {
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
