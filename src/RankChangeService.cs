/*
 * Sends a guild rank-change request through GuildRpc and routes the task's Succeeded, Failed and
 * Completed events to the caller's ServiceActions. On success the hook sets the guild response
 * code and changes the matching member's rank in the player's guild to the request's target rank.
 * Failures go to the service error handler, which either starts the same request again or reports
 * a message. When useServerHook returns false, no request is sent and the caller gets Succeeded,
 * then Completed, at once.
 */
using System;

/// <summary>
/// Wraps the rank-change RPC (promote or demote a member); the guild reply replaces the player's guild when it succeeded.
/// </summary>
public class RankChangeService : Service
{
    public delegate Boolean ReturnsBoolDelegate ();

    private ServiceActions actions;
    private Protos.RankChangeRequest originalRequest;
    private GuildRpc.RankChangeResponseTask requestTask;
    private int retryCount;

    /// <summary>
    /// Starts as a no-op and the constructor points it at UpdateDomain. Succeeded calls it before
    /// actions.Succeeded, so listeners already see the new rank.
    /// </summary>
    private System.Action<Protos.RankChangeRequest,Protos.RankChangeResponse,byte[]> updateDomainHook = new System.Action<Protos.RankChangeRequest,Protos.RankChangeResponse,byte[]>((Protos.RankChangeRequest a, Protos.RankChangeResponse b, byte[] e) => {});
    private ReturnsBoolDelegate useServerHook = new ReturnsBoolDelegate(() => { return true;});

    public RankChangeService() {
        this.updateDomainHook = UpdateDomain;
    }

    private void UpdateDomain(Protos.RankChangeRequest request, Protos.RankChangeResponse response, byte[] resultBytes)
    {
        // The reply carries nothing: a refusal comes back as a failure, so a reply means the rank changed.
        _domain.LastGuildResponseCode = GuildResponseCode.SUCCESS;
        GuildDO guild = _domain.Player.Guild;
        // Finds the member whose Id equals request.PlayerId. A missing guild or an unknown id
        // gives null, and the rank is then left unchanged.
        GuildMemberDO member = guild == null ? null : guild.Members.Find(m => m.Id == request.PlayerId);
        if (member != null)
        {
            member.Rank = GuildHelper.GuildRankProtoToGuildRank(request.TargetRank);
        }
    }

    ~RankChangeService() 
    {
        this.updateDomainHook = ((Protos.RankChangeRequest a, Protos.RankChangeResponse b, byte[] e) => {});
    }

    public void Call(ServiceActions serviceActions, Protos.RankChangeRequest request)
    {
        Start(serviceActions, request);
    }

    private void Start(ServiceActions serviceActions, Protos.RankChangeRequest request)
    {
        retryCount = 0;
        // Only one request runs at a time; a call made meanwhile is dropped without callbacks.
        if (requestTask != null)
        {
            return;
        }

        actions = serviceActions;

        if (useServerHook()) {
            originalRequest = request;
            // originalRequest is kept so that Succeeded can hand it to the hook and a retry can
            // send it again.
            requestTask = GuildRpc.RankChange(request, serviceActions);
            requestTask.Succeeded += Succeeded;
            requestTask.Failed += Failed;
            requestTask.Completed += Completed;
        } else {
            this.ImmediatelySucceeded();
        }
    }

    private void Succeeded(GuildRpc.RankChangeResponseTask response)
    {
        updateDomainHook(originalRequest, response.Result, response.ResultBytes);
        actions.Succeeded();
    }

    /// <summary>
    /// retryCount is passed by ref, so the error handler can count attempts across the retries of
    /// this request.
    /// </summary>
    private void Failed(GuildRpc.RankChangeResponseTask response)
    {
        (this._serviceErrorHandler ?? Injector.Instance.Get<ServiceErrorHandler>()).HandleServiceError(ref retryCount, response, RetrySucceeded, RetryFailed);
    }

    private void RetrySucceeded()
    {
        retryCount = 0;
        Start(actions, originalRequest);
    }

    private void RetryFailed(String message)
    {
        actions.Failed(message);
    }

    private void Completed(GuildRpc.RankChangeResponseTask response)
    {
        // Taken before cleanup so a new Call from the handler is not dropped.
        var resultHandler = actions.Completed;

        requestTask.Succeeded -= Succeeded;
        requestTask.Failed -= Failed;
        requestTask.Completed -= Completed;
        requestTask = null;

        resultHandler();
    }

    private void ImmediatelySucceeded() {
        actions.Succeeded();
        ImmediatelyCompleted();
    }

    private void ImmediatelyCompleted() {
        var resultHandler = actions.Completed;

        requestTask = null;
        actions = null;

        resultHandler();
    }
}
