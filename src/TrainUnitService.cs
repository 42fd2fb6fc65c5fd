/*
 * Sends a train-unit request and, on success, writes the server's result into the domain roster
 * before telling the caller. Start lets one request run at a time. It keeps the caller's actions
 * and the request for the success handler and for retries. Failures go to the service error
 * handler, which either starts again with the same request or reports a message. Completed unhooks
 * and clears the task so the next Call can start.
 */
using System;

/// <summary>
/// Wraps the train-unit RPC: the seed units are consumed and the target unit is replaced by the server's copy.
/// </summary>
public class TrainUnitService : Service
{
    public delegate Boolean ReturnsBoolDelegate ();

    private ServiceActions actions;
    private Protos.TrainUnitRequest originalRequest;
    private UnitRpc.TrainUnitResponseTask requestTask;
    private int retryCount;

    /// <summary>
    /// Called on success with the sent request; it starts as a no-op and the constructor points it
    /// at UpdateDomain.
    /// </summary>
    private System.Action<Protos.TrainUnitRequest,Protos.TrainUnitResponse,byte[]> updateDomainHook = new System.Action<Protos.TrainUnitRequest,Protos.TrainUnitResponse,byte[]>((Protos.TrainUnitRequest a, Protos.TrainUnitResponse b, byte[] e) => {});
    /// <summary>
    /// Decides whether Start sends a request at all; when it returns false, success and completion
    /// are reported at once, with no server call and no roster change.
    /// </summary>
    private ReturnsBoolDelegate useServerHook = new ReturnsBoolDelegate(() => { return true;});

    public TrainUnitService() {
        this.updateDomainHook = UpdateDomain;
    }

    private void UpdateDomain(Protos.TrainUnitRequest request, Protos.TrainUnitResponse response, byte[] resultBytes)
    {
        // The target is replaced with a unit built from the response before each seed id of the
        // request is deleted.
        _domain.Roster.EvoUpgradeUnit(request.TargetId, UnitUtil.CreateUnitDO(response.Unit));
        foreach (string seedId in request.SeedId)
        {
            _domain.Roster.DeleteUnitByUuid(seedId);
        }
    }

    ~TrainUnitService() 
    {
        this.updateDomainHook = ((Protos.TrainUnitRequest a, Protos.TrainUnitResponse b, byte[] e) => {});
    }

    public void Call(ServiceActions serviceActions, Protos.TrainUnitRequest request)
    {
        Start(serviceActions, request);
    }

    private void Start(ServiceActions serviceActions, Protos.TrainUnitRequest request)
    {
        // The counter is zeroed before the busy check, so it resets even when this call is
        // dropped.
        retryCount = 0;
        // While a request is still running, this call is dropped and nothing is reported to the
        // new actions.
        if (requestTask != null)
        {
            return;
        }

        actions = serviceActions;

        if (useServerHook()) {
            // Kept for UpdateDomain, which needs the target and seed ids, and for RetrySucceeded
            // to send again.
            originalRequest = request;
            requestTask = UnitRpc.TrainUnit(request, serviceActions);
            requestTask.Succeeded += Succeeded;
            requestTask.Failed += Failed;
            requestTask.Completed += Completed;
        } else {
            this.ImmediatelySucceeded();
        }
    }

    private void Succeeded(UnitRpc.TrainUnitResponseTask response)
    {
        updateDomainHook(originalRequest, response.Result, response.ResultBytes);
        actions.Succeeded();
    }

    /// <summary>
    /// The handler counts attempts through retryCount, then calls RetrySucceeded to resend or
    /// RetryFailed with a message.
    /// </summary>
    private void Failed(UnitRpc.TrainUnitResponseTask response)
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

    private void Completed(UnitRpc.TrainUnitResponseTask response)
    {
        // Taken before cleanup so a new Call from the handler is not dropped.
        var resultHandler = actions.Completed;

        // Unhooking lets the finished task go, and the null requestTask lets Start send again.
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

        // actions is cleared here, unlike in Completed, which leaves it set.
        requestTask = null;
        actions = null;

        resultHandler();
    }
}
