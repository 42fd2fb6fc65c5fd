/*
 * Sends one join-guild request at a time through GuildRpc.JoinGuild and reports the result through
 * the caller's ServiceActions. A reply first goes to UpdateDomain, which records the response code
 * and, on success, replaces the player's guild and refreshes its cache timestamp; then
 * actions.Succeeded runs. On failure, the error handler either resends the stored request or calls
 * actions.Failed. Completed unsubscribes from the task and clears it before calling
 * actions.Completed.
 */
using System;

/// <summary>
/// Wraps the join-guild RPC (apply to or join a guild); the guild reply replaces the player's guild when it succeeded.
/// </summary>
public class JoinGuildService : Service
{
    public delegate Boolean ReturnsBoolDelegate ();

    /// <summary>
    /// Kept between Call and the task's callbacks, so retries resend the same request to the same
    /// caller.
    /// </summary>
    private ServiceActions actions;
    private Protos.JoinGuildRequest originalRequest;
    private GuildRpc.JoinGuildResponseTask requestTask;
    /// <summary>
    /// Passed by ref to the error handler, which counts attempts in it; Start sets it back to zero.
    /// </summary>
    private int retryCount;

    /// <summary>
    /// Starts as a no-op; the constructor points it at UpdateDomain, and the finalizer sets it
    /// back.
    /// </summary>
    private System.Action<Protos.JoinGuildRequest,Protos.JoinGuildResponse,byte[]> updateDomainHook = new System.Action<Protos.JoinGuildRequest,Protos.JoinGuildResponse,byte[]>((Protos.JoinGuildRequest a, Protos.JoinGuildResponse b, byte[] e) => {});
    private ReturnsBoolDelegate useServerHook = new ReturnsBoolDelegate(() => { return true;});

    public JoinGuildService() {
        this.updateDomainHook = UpdateDomain;
    }

    private void UpdateDomain(Protos.JoinGuildRequest request, Protos.JoinGuildResponse response, byte[] resultBytes)
    {
        // Recorded for every reply, so callers can read why a join was refused.
        _domain.LastGuildResponseCode = GuildHelper.GuildResponseProtoToEnum(response.ResponseCode);
        if (_domain.LastGuildResponseCode == GuildResponseCode.SUCCESS && response.GuildData != null)
        {
            _domain.Player.Guild = GuildHelper.GuildDataToGuildDO(response.GuildData);
            _domain.Player.GuildCacheTimestamp.Cache();
        }
    }

    ~JoinGuildService() 
    {
        this.updateDomainHook = ((Protos.JoinGuildRequest a, Protos.JoinGuildResponse b, byte[] e) => {});
    }

    public void Call(ServiceActions serviceActions, Protos.JoinGuildRequest request)
    {
        Start(serviceActions, request);
    }

    private void Start(ServiceActions serviceActions, Protos.JoinGuildRequest request)
    {
        retryCount = 0;
        // While a request is in flight, a new Call sends nothing and its serviceActions get no
        // callback.
        if (requestTask != null)
        {
            return;
        }

        actions = serviceActions;

        // As set here the hook returns true, so the RPC path runs; the other path reports success
        // and completion without a request.
        if (useServerHook()) {
            originalRequest = request;
            requestTask = GuildRpc.JoinGuild(request, serviceActions);
            requestTask.Succeeded += Succeeded;
            requestTask.Failed += Failed;
            requestTask.Completed += Completed;
        } else {
            this.ImmediatelySucceeded();
        }
    }

    private void Succeeded(GuildRpc.JoinGuildResponseTask response)
    {
        // The domain is updated before Succeeded, so the caller already sees the new guild.
        updateDomainHook(originalRequest, response.Result, response.ResultBytes);
        actions.Succeeded();
    }

    private void Failed(GuildRpc.JoinGuildResponseTask response)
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

    private void Completed(GuildRpc.JoinGuildResponseTask response)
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

        // Unlike Completed, this also clears actions.
        requestTask = null;
        actions = null;

        resultHandler();
    }
}
