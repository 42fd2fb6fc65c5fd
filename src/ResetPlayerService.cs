/*
 * Asks the server through PlayerRpc.Reset to start the player over and passes the result to the
 * caller's ServiceActions, keeping nothing from the reply. Call stores the actions and request and
 * attaches Succeeded, Failed and Completed to the RPC task. Further calls are ignored until
 * Completed has cleared that task. Failures go to the service's own ServiceErrorHandler or, when
 * that is null, the one from Injector; that handler may restart the stored request through
 * RetrySucceeded or end it through RetryFailed.
 */
using System;

/// <summary>
/// Debug cheat: the server starts the player over; the caller loads the player again afterwards.
/// </summary>
public class ResetPlayerService : Service
{
    public delegate Boolean ReturnsBoolDelegate ();

    private ServiceActions actions;
    private Protos.PlayerRequest originalRequest;
    private PlayerRpc.PlayerResponseTask requestTask;
    private int retryCount;

    private System.Action<Protos.PlayerRequest,Protos.PlayerResponse,byte[]> updateDomainHook = new System.Action<Protos.PlayerRequest,Protos.PlayerResponse,byte[]>((Protos.PlayerRequest a, Protos.PlayerResponse b, byte[] e) => {});
    private ReturnsBoolDelegate useServerHook = new ReturnsBoolDelegate(() => { return true;});

    public ResetPlayerService() {
        this.updateDomainHook = UpdateDomain;
    }

    private void UpdateDomain(Protos.PlayerRequest request, Protos.PlayerResponse response, byte[] resultBytes)
    {
        // Nothing to keep: the caller loads the player again.
    }

    ~ResetPlayerService() 
    {
        // At finalization the hook is swapped back to a no-op.
        this.updateDomainHook = ((Protos.PlayerRequest a, Protos.PlayerResponse b, byte[] e) => {});
    }

    public void Call(ServiceActions serviceActions)
    {
        // The parameterless overload sends a new, empty PlayerRequest.
        Start(serviceActions, new Protos.PlayerRequest());
    }

    public void Call(ServiceActions serviceActions, Protos.PlayerRequest request)
    {
        Start(serviceActions, request);
    }

    private void Start(ServiceActions serviceActions, Protos.PlayerRequest request)
    {
        retryCount = 0;
        if (requestTask != null)
        {
            return;
        }

        actions = serviceActions;

        if (useServerHook()) {
            originalRequest = request;
            requestTask = PlayerRpc.Reset(request, serviceActions);
            requestTask.Succeeded += Succeeded;
            requestTask.Failed += Failed;
            requestTask.Completed += Completed;
        } else {
            this.ImmediatelySucceeded();
        }
    }

    private void Succeeded(PlayerRpc.PlayerResponseTask response)
    {
        updateDomainHook(originalRequest, response.Result, response.ResultBytes);
        // The hook runs before actions.Succeeded, so the caller's success handler sees whatever
        // the hook changed.
        actions.Succeeded();
    }

    /// <summary>
    /// Uses the service's own _serviceErrorHandler, or the one from Injector when that is null;
    /// retryCount is passed by reference so the handler can change it.
    /// </summary>
    private void Failed(PlayerRpc.PlayerResponseTask response)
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
        // A final failure reports only the message; this method does not call the caller's
        // Completed.
        actions.Failed(message);
    }

    private void Completed(PlayerRpc.PlayerResponseTask response)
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
