/*
 * Asks the server to remove a player from the guild and, once it answers, removes that player from
 * the local guild. Start sends the request through GuildRpc unless one is already running. On
 * success UpdateDomain records a success code and filters the player out of the member and
 * pending-request lists. On failure the error handler may send the same request again. Completed
 * clears the running task.
 */
using System;
using System.Linq;

/// <summary>
/// Wraps the remove-player RPC (kick a member or deny an application); the guild reply replaces the player's guild when it succeeded.
/// </summary>
public class RemovePlayerService : Service
{
    public delegate Boolean ReturnsBoolDelegate ();

    private ServiceActions actions;
    private Protos.RemovePlayerRequest originalRequest;
    private GuildRpc.RemovePlayerResponseTask requestTask;
    private int retryCount;

    private System.Action<Protos.RemovePlayerRequest,Protos.RemovePlayerResponse,byte[]> updateDomainHook = new System.Action<Protos.RemovePlayerRequest,Protos.RemovePlayerResponse,byte[]>((Protos.RemovePlayerRequest a, Protos.RemovePlayerResponse b, byte[] e) => {});
    /// <summary>
    /// Returns true by default, so requests go to the server.
    /// </summary>
    private ReturnsBoolDelegate useServerHook = new ReturnsBoolDelegate(() => { return true;});

    public RemovePlayerService() {
        this.updateDomainHook = UpdateDomain;
    }

    private void UpdateDomain(Protos.RemovePlayerRequest request, Protos.RemovePlayerResponse response, byte[] resultBytes)
    {
        // The reply carries nothing: a refusal comes back as a failure, so a reply means the player is
        // out of the guild (or the application is denied).
        _domain.LastGuildResponseCode = GuildResponseCode.SUCCESS;
        // With no guild, only the response code is set.
        GuildDO guild = _domain.Player.Guild;
        if (guild != null)
        {
            // Both lists are rebuilt without request.PlayerId, so a kick and a denied application
            // take the same path; each is replaced by a new list object.
            guild.Members = guild.Members.Where(m => m.Id != request.PlayerId).ToList();
            guild.PendingRequests = guild.PendingRequests.Where(p => p.Id != request.PlayerId).ToList();
        }
    }

    ~RemovePlayerService() 
    {
        this.updateDomainHook = ((Protos.RemovePlayerRequest a, Protos.RemovePlayerResponse b, byte[] e) => {});
    }

    public void Call(ServiceActions serviceActions, Protos.RemovePlayerRequest request)
    {
        Start(serviceActions, request);
    }

    private void Start(ServiceActions serviceActions, Protos.RemovePlayerRequest request)
    {
        retryCount = 0;
        // A call made while a request is running returns here and its actions are not used.
        if (requestTask != null)
        {
            return;
        }

        actions = serviceActions;

        // Without the server, success is reported at once and the guild and response code stay
        // unchanged.
        if (useServerHook()) {
            originalRequest = request;
            requestTask = GuildRpc.RemovePlayer(request, serviceActions);
            requestTask.Succeeded += Succeeded;
            requestTask.Failed += Failed;
            requestTask.Completed += Completed;
        } else {
            this.ImmediatelySucceeded();
        }
    }

    private void Succeeded(GuildRpc.RemovePlayerResponseTask response)
    {
        // The guild lists and response code change before the caller's Succeeded handler runs.
        updateDomainHook(originalRequest, response.Result, response.ResultBytes);
        actions.Succeeded();
    }

    private void Failed(GuildRpc.RemovePlayerResponseTask response)
    {
        (this._serviceErrorHandler ?? Injector.Instance.Get<ServiceErrorHandler>()).HandleServiceError(ref retryCount, response, RetrySucceeded, RetryFailed);
    }

    private void RetrySucceeded()
    {
        retryCount = 0;
        // Sends the stored request again with the same caller actions.
        Start(actions, originalRequest);
    }

    private void RetryFailed(String message)
    {
        actions.Failed(message);
    }

    private void Completed(GuildRpc.RemovePlayerResponseTask response)
    {
        // Taken before cleanup so a new Call from the handler is not dropped.
        var resultHandler = actions.Completed;

        // Unhooks the finished task and clears requestTask so the next Start can send.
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

        // Cleared before the handler runs, so the handler can start another call.
        requestTask = null;
        actions = null;

        resultHandler();
    }
}
