/*
 * Sends an ally-change request through AllyListRpc.ApproveAlly and, on success, writes the
 * returned ally into the domain's ally list before notifying the caller's ServiceActions. Call
 * goes through Start, which subscribes to the task's Succeeded, Failed and Completed events.
 * Failed defers to the service error handler, which can restart the same request via
 * RetrySucceeded or end it via RetryFailed. Completed unsubscribes and clears requestTask so later
 * calls can send.
 */
using System;

public class ApproveAllyService : Service
{
    public delegate Boolean ReturnsBoolDelegate ();

    private ServiceActions actions;
    private Protos.AllyChangeRequest originalRequest;
    private AllyListRpc.AllyChangeResponseTask requestTask;
    private int retryCount;

    private System.Action<Protos.AllyChangeRequest,Protos.AllyChangeResponse,byte[]> updateDomainHook = new System.Action<Protos.AllyChangeRequest,Protos.AllyChangeResponse,byte[]>((Protos.AllyChangeRequest a, Protos.AllyChangeResponse b, byte[] e) => {});
    /// <summary>
    /// Returns true as initialised, so Start takes the server path; the other branch skips
    /// UpdateDomain and signals success and completion at once.
    /// </summary>
    private ReturnsBoolDelegate useServerHook = new ReturnsBoolDelegate(() => { return true;});

    public ApproveAllyService() {
        this.updateDomainHook = UpdateDomain;
    }

    private void UpdateDomain(Protos.AllyChangeRequest request, Protos.AllyChangeResponse response, byte[] resultBytes)
    {
        // Only the ally in the reply is converted and passed to updateAlly; the request is not
        // read.
        _domain.AllyList.updateAlly(AllyUtil.CreateAllyDO(response.Ally));
    }

    ~ApproveAllyService() 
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
        if (requestTask != null)
        {
            return;
        }

        actions = serviceActions;

        if (useServerHook()) {
            originalRequest = request;
            requestTask = AllyListRpc.ApproveAlly(request, serviceActions);
            requestTask.Succeeded +=Succeeded;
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

    private void Failed(AllyListRpc.AllyChangeResponseTask response)
    {
        (this._serviceErrorHandler ?? Injector.Instance.Get<ServiceErrorHandler>() ).HandleServiceError(ref retryCount, response, RetrySucceeded, RetryFailed);
    }

    /// <summary>
    /// Start sends again only once Completed has cleared requestTask; otherwise it returns without
    /// sending.
    /// </summary>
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
        var resultHandler = actions.Completed;

        // Unsubscribing stops this instance from receiving further events from a task it has
        // dropped.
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
