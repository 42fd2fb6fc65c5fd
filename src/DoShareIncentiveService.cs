/*
 * Sends one share-incentive request at a time and reports its outcome through the caller's
 * ServiceActions. Call goes to Start, which either starts the RPC and subscribes to its success,
 * failure and completion events, or, when useServerHook says no, reports success and completion at
 * once. A failure goes to the service error handler, which either reruns Start with the saved
 * request or passes its message to actions.Failed. Completed unsubscribes and clears requestTask
 * before running the completion handler, which frees the service for the next Call.
 */
using System;

/// <summary>
/// Wraps the share-incentive RPC, which reports an invitation sent through a share channel.
/// </summary>
public class DoShareIncentiveService : Service
{
    public delegate Boolean ReturnsBoolDelegate ();

    private ServiceActions actions;
    private Protos.ShareIncentiveRequest originalRequest;
    private AllyListRpc.ShareIncentiveResponseTask requestTask;
    private int retryCount;

    private System.Action<Protos.ShareIncentiveRequest,Protos.ShareIncentiveResponse,byte[]> updateDomainHook = new System.Action<Protos.ShareIncentiveRequest,Protos.ShareIncentiveResponse,byte[]>((Protos.ShareIncentiveRequest a, Protos.ShareIncentiveResponse b, byte[] e) => {});
    /// <summary>
    /// This field is private and nothing in this class reassigns it, so Start always takes the RPC
    /// path.
    /// </summary>
    private ReturnsBoolDelegate useServerHook = new ReturnsBoolDelegate(() => { return true;});

    public DoShareIncentiveService() {
        this.updateDomainHook = UpdateDomain;
    }

    private void UpdateDomain(Protos.ShareIncentiveRequest request, Protos.ShareIncentiveResponse response, byte[] resultBytes)
    {
        // Nothing to keep: the reward arrives with the next player load.
    }

    ~DoShareIncentiveService() 
    {
        this.updateDomainHook = ((Protos.ShareIncentiveRequest a, Protos.ShareIncentiveResponse b, byte[] e) => {});
    }

    public void Call(ServiceActions serviceActions, Protos.ShareIncentiveRequest request)
    {
        Start(serviceActions, request);
    }

    private void Start(ServiceActions serviceActions, Protos.ShareIncentiveRequest request)
    {
        retryCount = 0;
        // While a request is still in flight, this call does nothing; requestTask is cleared only
        // in Completed and ImmediatelyCompleted.
        if (requestTask != null)
        {
            return;
        }

        actions = serviceActions;

        if (useServerHook()) {
            originalRequest = request;
            requestTask = AllyListRpc.DoShareIncentive(request, serviceActions);
            requestTask.Succeeded += Succeeded;
            requestTask.Failed += Failed;
            requestTask.Completed += Completed;
        } else {
            this.ImmediatelySucceeded();
        }
    }

    private void Succeeded(AllyListRpc.ShareIncentiveResponseTask response)
    {
        // updateDomainHook was set to UpdateDomain by the constructor, so nothing is stored before
        // the caller hears of the success.
        updateDomainHook(originalRequest, response.Result, response.ResultBytes);
        actions.Succeeded();
    }

    /// <summary>
    /// retryCount is passed by reference so the handler can count attempts across retries;
    /// RetrySucceeded and RetryFailed are its two possible outcomes.
    /// </summary>
    private void Failed(AllyListRpc.ShareIncentiveResponseTask response)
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

    private void Completed(AllyListRpc.ShareIncentiveResponseTask response)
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
