/*
 * Sends the leave-guild request and reports its outcome through the caller's ServiceActions. Start
 * stores the actions and request, opens the RPC task and subscribes to its Succeeded, Failed and
 * Completed events. Succeeded writes the domain through updateDomainHook before telling the
 * caller. Failed passes the retry choice to the error handler, whose retry path calls Start again
 * with the stored request. Completed unsubscribes and clears requestTask so a later call can run;
 * when useServerHook returns false, success and completion are reported at once without a request.
 */
using System;

/// <summary>
/// Wraps the leave-guild RPC, which also withdraws a pending application; the player has no guild afterwards.
/// </summary>
public class LeaveGuildService : Service
{
    public delegate Boolean ReturnsBoolDelegate ();

    private ServiceActions actions;
    private Protos.LeaveGuildRequest originalRequest;
    private GuildRpc.LeaveGuildResponseTask requestTask;
    private int retryCount;

    /// <summary>
    /// Starts as a no-op; the constructor swaps in UpdateDomain and the finalizer swaps the no-op
    /// back.
    /// </summary>
    private System.Action<Protos.LeaveGuildRequest,Protos.LeaveGuildResponse,byte[]> updateDomainHook = new System.Action<Protos.LeaveGuildRequest,Protos.LeaveGuildResponse,byte[]>((Protos.LeaveGuildRequest a, Protos.LeaveGuildResponse b, byte[] e) => {});
    /// <summary>
    /// Nothing here reassigns it, so Start always sends the RPC.
    /// </summary>
    private ReturnsBoolDelegate useServerHook = new ReturnsBoolDelegate(() => { return true;});

    public LeaveGuildService() {
        this.updateDomainHook = UpdateDomain;
    }

    private void UpdateDomain(Protos.LeaveGuildRequest request, Protos.LeaveGuildResponse response, byte[] resultBytes)
    {
        // The reply carries nothing: a refusal comes back as a failure, so a reply means the player left.
        _domain.LastGuildResponseCode = GuildResponseCode.SUCCESS;
        _domain.Player.Guild = null;
    }

    ~LeaveGuildService() 
    {
        this.updateDomainHook = ((Protos.LeaveGuildRequest a, Protos.LeaveGuildResponse b, byte[] e) => {});
    }

    public void Call(ServiceActions serviceActions)
    {
        Start(serviceActions, new Protos.LeaveGuildRequest());
    }

    public void Call(ServiceActions serviceActions, Protos.LeaveGuildRequest request)
    {
        Start(serviceActions, request);
    }

    private void Start(ServiceActions serviceActions, Protos.LeaveGuildRequest request)
    {
        // The count that Failed passes by ref to the error handler begins at zero for each started
        // request.
        retryCount = 0;
        // Only one request runs at a time; a call made meanwhile is dropped without callbacks.
        if (requestTask != null)
        {
            return;
        }

        actions = serviceActions;

        if (useServerHook()) {
            originalRequest = request;
            requestTask = GuildRpc.LeaveGuild(request, serviceActions);
            requestTask.Succeeded += Succeeded;
            requestTask.Failed += Failed;
            requestTask.Completed += Completed;
        } else {
            this.ImmediatelySucceeded();
        }
    }

    private void Succeeded(GuildRpc.LeaveGuildResponseTask response)
    {
        // The domain changes before actions.Succeeded, so the caller already sees the player
        // without a guild.
        updateDomainHook(originalRequest, response.Result, response.ResultBytes);
        actions.Succeeded();
    }

    private void Failed(GuildRpc.LeaveGuildResponseTask response)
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

    private void Completed(GuildRpc.LeaveGuildResponseTask response)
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
        // Taken before actions is cleared, since the handler is called last.
        var resultHandler = actions.Completed;

        requestTask = null;
        actions = null;

        resultHandler();
    }
}
