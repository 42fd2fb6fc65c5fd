using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Searches guilds by name and replaces the stored search results with the server's answer.
/// </summary>
public class GetGuildByNameService : Service {
    public delegate bool ReturnsBoolDelegate();

    private ServiceActions actions;
    private Protos.GetGuildByNameRequest originalRequest;
    private GuildRpc.GetGuildSearchResponseTask requestTask;
    private int retryCount;
    private Action<Protos.GetGuildByNameRequest, Protos.GetGuildSearchResponse, byte[]> updateDomainHook = (a, b, e) => { };
    private ReturnsBoolDelegate useServerHook = () => true;

    public GetGuildByNameService() {
        updateDomainHook = UpdateDomain;
    }

    private void UpdateDomain(Protos.GetGuildByNameRequest request, Protos.GetGuildSearchResponse response, byte[] resultBytes) {
        // The response code is stored first, so a failed search still records why it failed.
        _domain.LastGuildResponseCode = GuildHelper.GuildResponseProtoToEnum(response.ResponseCode);
        // A new list is built and assigned at the end, so readers never see a half-filled list. An
        // empty result clears the old results.
        List<GuildDO> searchResults = new List<GuildDO>();
        foreach (var protoGuildData in response.GuildData) {
            var guildDO = GuildHelper.GuildDataToGuildDO(protoGuildData);
            searchResults.Add(guildDO);
            // The per-guild log line is written only in debug builds, to keep release logs short.
            if (Debug.isDebugBuild) {
                this.Log("Found Guild: " + guildDO.ToString());
            }
        }
        _domain.GuildListDO.GuildSearchResults = searchResults;
    }

    ~GetGuildByNameService() {
        updateDomainHook = (a, b, e) => { };
    }

    public void Call(ServiceActions serviceActions, Protos.GetGuildByNameRequest request) {
        Start(serviceActions, request);
    }

    private void Start(ServiceActions serviceActions, Protos.GetGuildByNameRequest request) {
        retryCount = 0;
        // A search that is still pending wins, and a new search with a different name is dropped,
        // not queued.
        if (requestTask != null) {
            return;
        }
        actions = serviceActions;
        if (useServerHook()) {
            originalRequest = request;
            requestTask = GuildRpc.GetGuildByName(request, serviceActions);
            requestTask.Succeeded += Succeeded;
            requestTask.Failed += Failed;
            requestTask.Completed += Completed;
        }
        else {
            ImmediatelySucceeded();
        }
    }

    private void Succeeded(GuildRpc.GetGuildSearchResponseTask response) {
        updateDomainHook(originalRequest, response.Result, response.ResultBytes);
        actions.Succeeded();
    }

    private void Failed(GuildRpc.GetGuildSearchResponseTask response) {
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
    /// Handlers are removed before the task is dropped so the finished task holds no reference back
    /// to this service.
    /// </summary>
    private void Completed(GuildRpc.GetGuildSearchResponseTask response) {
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
    /// On the offline path requestTask was never set. Clearing actions here keeps a late callback
    /// from reaching the old caller.
    /// </summary>
    private void ImmediatelyCompleted() {
        Action methodCompleted = actions.Completed;
        requestTask = null;
        actions = null;
        methodCompleted();
    }
}
