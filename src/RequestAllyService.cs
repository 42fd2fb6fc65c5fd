/*
 * Sends one ally change request through AllyListRpc.RequestAlly and drives the reply along a fixed
 * path. Succeeded writes the returned ally into the domain and then tells the caller. Failed hands
 * the error to a ServiceErrorHandler. Completed detaches the handlers, frees the service and fires
 * the caller's Completed. The fields actions, originalRequest, requestTask and retryCount hold the
 * state of the single request in flight, so one instance carries one request at a time. When
 * useServerHook returns false, the server is skipped and success and completion are reported at
 * once.
 */
using System;

/// <summary>
/// Wraps the request-ally RPC; the ally in the reply is stored, as in ApproveAllyService.
/// </summary>
public class RequestAllyService : Service
{
    public delegate Boolean ReturnsBoolDelegate ();

    private ServiceActions actions;
    private Protos.AllyChangeRequest originalRequest;
    private AllyListRpc.AllyChangeResponseTask requestTask;
    private int retryCount;

    /// <summary>
    /// Starts as a no-op and is pointed at UpdateDomain by the constructor; Succeeded calls it
    /// before notifying the caller.
    /// </summary>
    private System.Action<Protos.AllyChangeRequest,Protos.AllyChangeResponse,byte[]> updateDomainHook = new System.Action<Protos.AllyChangeRequest,Protos.AllyChangeResponse,byte[]>((Protos.AllyChangeRequest a, Protos.AllyChangeResponse b, byte[] e) => {});
    private ReturnsBoolDelegate useServerHook = new ReturnsBoolDelegate(() => { return true;});

    public RequestAllyService() {
        this.updateDomainHook = UpdateDomain;
    }

    private void UpdateDomain(Protos.AllyChangeRequest request, Protos.AllyChangeResponse response, byte[] resultBytes)
    {
        // The reply's ally is converted with AllyUtil.CreateAllyDO before it goes to the ally
        // list.
        _domain.AllyList.updateAlly(AllyUtil.CreateAllyDO(response.Ally));
    }

    ~RequestAllyService() 
    {
        this.updateDomainHook = ((Protos.AllyChangeRequest a, Protos.AllyChangeResponse b, byte[] e) => {});
    }

    public void Call(ServiceActions serviceActions, Protos.AllyChangeRequest request)
    {
        Start(serviceActions, request);
    }

    private void Start(ServiceActions serviceActions, Protos.AllyChangeRequest request)
    {
        retryCount = 0;
        // A Call made while an earlier request is still in flight returns here without sending
        // anything or storing the new actions.
        if (requestTask != null)
        {
            return;
        }

        actions = serviceActions;

        if (useServerHook()) {
            originalRequest = request;
            requestTask = AllyListRpc.RequestAlly(request, serviceActions);
            requestTask.Succeeded += Succeeded;
            requestTask.Failed += Failed;
            requestTask.Completed += Completed;
        } else {
            this.ImmediatelySucceeded();
        }
    }

    private void Succeeded(AllyListRpc.AllyChangeResponseTask response)
    {
        updateDomainHook(originalRequest, response.Result, response.ResultBytes);
        actions.Succeeded();
    }

    /// <summary>
    /// The error handler gets retryCount by reference, together with RetrySucceeded, which resends
    /// originalRequest, and RetryFailed, which passes the message to the caller.
    /// </summary>
    private void Failed(AllyListRpc.AllyChangeResponseTask response)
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

    private void Completed(AllyListRpc.AllyChangeResponseTask response)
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
