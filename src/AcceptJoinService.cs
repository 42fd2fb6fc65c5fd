/*
 * Sends one accept-join guild request through GuildRpc.AcceptJoin and, on success, copies the
 * reply into the shared domain before telling the caller's ServiceActions. Call hands off to
 * Start, which subscribes Succeeded, Failed and Completed to the request task. Failed asks the
 * service error handler whether to retry, and Completed unhooks the task and clears it so the next
 * Call can send. requestTask, actions, originalRequest and retryCount are shared by these
 * callbacks, so one instance handles one request at a time.
 */
using System;

public class AcceptJoinService : Service
{
    public delegate Boolean ReturnsBoolDelegate ();

    private ServiceActions actions;
    private Protos.AcceptJoinRequest originalRequest;
    private GuildRpc.AcceptJoinResponseTask requestTask;
    private int retryCount;

    /// <summary>
    /// Starts as a no-op and is pointed at UpdateDomain by the constructor; the finalizer puts a
    /// no-op back.
    /// </summary>
    private System.Action<Protos.AcceptJoinRequest,Protos.AcceptJoinResponse,byte[]> updateDomainHook = new System.Action<Protos.AcceptJoinRequest,Protos.AcceptJoinResponse,byte[]>((Protos.AcceptJoinRequest a, Protos.AcceptJoinResponse b, byte[] e) => {});
    private ReturnsBoolDelegate useServerHook = new ReturnsBoolDelegate(() => { return true;});

    public AcceptJoinService() {
        this.updateDomainHook = UpdateDomain;
    }

    private void UpdateDomain(Protos.AcceptJoinRequest request, Protos.AcceptJoinResponse response, byte[] resultBytes)
    {
        // The response code is recorded on every reply that reaches here, so non-success codes can
        // still be read from the domain; only SUCCESS replaces the player's guild and stamps its
        // cache time.
        _domain.LastGuildResponseCode = GuildHelper.GuildResponseProtoToEnum(response.ResponseCode);
        if (response.ResponseCode == Protos.GuildResponseCode.SUCCESS) 
        {
            _domain.Player.Guild = GuildHelper.GuildDataToGuildDO(response.GuildData);
            _domain.Player.GuildCacheTimestamp.Cache();
        }
        
    }

    ~AcceptJoinService() 
    {
        this.updateDomainHook = ((Protos.AcceptJoinRequest a, Protos.AcceptJoinResponse b, byte[] e) => {});
    }

    public void Call(ServiceActions serviceActions, Protos.AcceptJoinRequest request)
    {
        Start(serviceActions, request);
    }

    private void Start(ServiceActions serviceActions, Protos.AcceptJoinRequest request)
    {
        retryCount = 0;
        // While a request is in flight, a second Call returns here and its ServiceActions are
        // never invoked.
        if (requestTask != null)
        {
            return;
        }

        actions = serviceActions;

        if (useServerHook()) {
            originalRequest = request;
            requestTask = GuildRpc.AcceptJoin(request, serviceActions);
            requestTask.Succeeded +=Succeeded;
            requestTask.Failed += Failed;
            requestTask.Completed += Completed;
        } else {
            this.ImmediatelySucceeded();
        }
    }

    private void Succeeded(GuildRpc.AcceptJoinResponseTask response)
    {
        updateDomainHook(originalRequest, response.Result, response.ResultBytes);
        actions.Succeeded();
    }

    private void Failed(GuildRpc.AcceptJoinResponseTask response)
    {
        (this._serviceErrorHandler ?? Injector.Instance.Get<ServiceErrorHandler>() ).HandleServiceError(ref retryCount, response, RetrySucceeded, RetryFailed);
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

    private void Completed(GuildRpc.AcceptJoinResponseTask response)
    {
        // The handler is read before requestTask is cleared and invoked last, so a caller that
        // starts a new Call from it finds requestTask already null.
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
