/*
 * Sends a reset-map-progress request through BattleRpc.ResetMapProgress and reports the outcome to
 * the caller's ServiceActions. A successful reply goes through the update hook, which changes
 * nothing in the domain, and then to actions.Succeeded. A failure goes to the ServiceErrorHandler,
 * which can resend the stored request or report a message. Completed detaches the task handlers
 * and clears requestTask before the caller's Completed runs. Only one request is held at a time,
 * in requestTask and originalRequest.
 */
using System;

/// <summary>
/// Wraps the reset-map-progress RPC: the map starts again from its first node.
/// </summary>
public class ResetMapProgressService : Service
{
    public delegate Boolean ReturnsBoolDelegate ();

    private ServiceActions actions;
    private Protos.ResetMapProgressRequest originalRequest;
    private BattleRpc.ResetMapProgressResponseTask requestTask;
    private int retryCount;

    private System.Action<Protos.ResetMapProgressRequest,Protos.ResetMapProgressResponse,byte[]> updateDomainHook = new System.Action<Protos.ResetMapProgressRequest,Protos.ResetMapProgressResponse,byte[]>((Protos.ResetMapProgressRequest a, Protos.ResetMapProgressResponse b, byte[] e) => {});
    /// <summary>
    /// Always true here, so Start takes the server branch; the else branch reports success and
    /// completion without sending a request.
    /// </summary>
    private ReturnsBoolDelegate useServerHook = new ReturnsBoolDelegate(() => { return true;});

    public ResetMapProgressService() {
        this.updateDomainHook = UpdateDomain;
    }

    private void UpdateDomain(Protos.ResetMapProgressRequest request, Protos.ResetMapProgressResponse response, byte[] resultBytes)
    {
        // The reply carries nothing; the caller resets the map's progress (NexusMapDO.ResetProgressNexus).
    }

    ~ResetMapProgressService() 
    {
        this.updateDomainHook = ((Protos.ResetMapProgressRequest a, Protos.ResetMapProgressResponse b, byte[] e) => {});
    }

    public void Call(ServiceActions serviceActions, Protos.ResetMapProgressRequest request)
    {
        Start(serviceActions, request);
    }

    private void Start(ServiceActions serviceActions, Protos.ResetMapProgressRequest request)
    {
        // The retry counter starts again from zero for each Call, so retries do not carry over
        // from an earlier request.
        retryCount = 0;
        if (requestTask != null)
        {
            return;
        }

        actions = serviceActions;

        if (useServerHook()) {
            originalRequest = request;
            requestTask = BattleRpc.ResetMapProgress(request, serviceActions);
            requestTask.Succeeded += Succeeded;
            requestTask.Failed += Failed;
            requestTask.Completed += Completed;
        } else {
            this.ImmediatelySucceeded();
        }
    }

    private void Succeeded(BattleRpc.ResetMapProgressResponseTask response)
    {
        updateDomainHook(originalRequest, response.Result, response.ResultBytes);
        actions.Succeeded();
    }

    private void Failed(BattleRpc.ResetMapProgressResponseTask response)
    {
        (this._serviceErrorHandler ?? Injector.Instance.Get<ServiceErrorHandler>()).HandleServiceError(ref retryCount, response, RetrySucceeded, RetryFailed);
    }

    private void RetrySucceeded()
    {
        retryCount = 0;
        // Resends the request kept from the first attempt, with the ServiceActions stored by
        // Start.
        Start(actions, originalRequest);
    }

    private void RetryFailed(String message)
    {
        actions.Failed(message);
    }

    private void Completed(BattleRpc.ResetMapProgressResponseTask response)
    {
        // Taken before cleanup so a new Call from the handler is not dropped.
        var resultHandler = actions.Completed;

        requestTask.Succeeded -= Succeeded;
        requestTask.Failed -= Failed;
        requestTask.Completed -= Completed;
        // Clearing requestTask is what lets the next Start go through; until this line, Start
        // returns early.
        requestTask = null;

        resultHandler();
    }

    private void ImmediatelySucceeded() {
        actions.Succeeded();
        ImmediatelyCompleted();
    }

    private void ImmediatelyCompleted() {
        var resultHandler = actions.Completed;

        // Unlike Completed, this path also clears actions; the Completed handler was read out
        // first, so it can still run.
        requestTask = null;
        actions = null;

        resultHandler();
    }
}
