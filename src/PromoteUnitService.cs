/*
 * Call starts a UnitRpc.PromoteUnit task and listens to its Succeeded, Failed and Completed
 * events. On success the roster is updated before the caller's Succeeded runs, so the caller sees
 * the promoted unit. On failure the error handler either resends the saved request or reports a
 * message. Only one request runs at a time: Start ignores a call while requestTask is set, and
 * Completed clears it.
 */
using System;

/// <summary>
/// Wraps the promote-unit RPC: the seed unit is consumed and the target unit is replaced by the server's copy.
/// </summary>
public class PromoteUnitService : Service
{
    public delegate Boolean ReturnsBoolDelegate ();

    private ServiceActions actions;
    /// <summary>
    /// Retries resend this, and UpdateDomain reads TargetId and SeedId from it.
    /// </summary>
    private Protos.PromoteUnitRequest originalRequest;
    private UnitRpc.PromoteUnitResponseTask requestTask;
    private int retryCount;

    private System.Action<Protos.PromoteUnitRequest,Protos.PromoteUnitResponse,byte[]> updateDomainHook = new System.Action<Protos.PromoteUnitRequest,Protos.PromoteUnitResponse,byte[]>((Protos.PromoteUnitRequest a, Protos.PromoteUnitResponse b, byte[] e) => {});
    /// <summary>
    /// As initialised this returns true; when false the call succeeds at once, with no request and
    /// no roster change.
    /// </summary>
    private ReturnsBoolDelegate useServerHook = new ReturnsBoolDelegate(() => { return true;});

    public PromoteUnitService() {
        this.updateDomainHook = UpdateDomain;
    }

    private void UpdateDomain(Protos.PromoteUnitRequest request, Protos.PromoteUnitResponse response, byte[] resultBytes)
    {
        // The target is upgraded in place with a unit built from the reply before the seed is
        // removed; the whole reply is then kept on the roster as lastPromotionResponse.
        _domain.Roster.EvoUpgradeUnit(request.TargetId, UnitUtil.CreateUnitDO(response.Unit));
        _domain.Roster.DeleteUnitByUuid(request.SeedId);
        _domain.Roster.lastPromotionResponse = response;
    }

    ~PromoteUnitService() 
    {
        this.updateDomainHook = ((Protos.PromoteUnitRequest a, Protos.PromoteUnitResponse b, byte[] e) => {});
    }

    public void Call(ServiceActions serviceActions, Protos.PromoteUnitRequest request)
    {
        Start(serviceActions, request);
    }

    private void Start(ServiceActions serviceActions, Protos.PromoteUnitRequest request)
    {
        retryCount = 0;
        if (requestTask != null)
        {
            return;
        }

        actions = serviceActions;

        if (useServerHook()) {
            originalRequest = request;
            requestTask = UnitRpc.PromoteUnit(request, serviceActions);
            requestTask.Succeeded += Succeeded;
            requestTask.Failed += Failed;
            requestTask.Completed += Completed;
        } else {
            this.ImmediatelySucceeded();
        }
    }

    private void Succeeded(UnitRpc.PromoteUnitResponseTask response)
    {
        updateDomainHook(originalRequest, response.Result, response.ResultBytes);
        actions.Succeeded();
    }

    private void Failed(UnitRpc.PromoteUnitResponseTask response)
    {
        (this._serviceErrorHandler ?? Injector.Instance.Get<ServiceErrorHandler>()).HandleServiceError(ref retryCount, response, RetrySucceeded, RetryFailed);
    }

    private void RetrySucceeded()
    {
        retryCount = 0;
        // Resends the saved request to the same callbacks.
        Start(actions, originalRequest);
    }

    private void RetryFailed(String message)
    {
        actions.Failed(message);
    }

    private void Completed(UnitRpc.PromoteUnitResponseTask response)
    {
        // Taken before cleanup so a new Call from the handler is not dropped.
        var resultHandler = actions.Completed;

        requestTask.Succeeded -= Succeeded;
        requestTask.Failed -= Failed;
        requestTask.Completed -= Completed;
        // Clearing requestTask after unhooking lets Start accept the next promotion.
        requestTask = null;

        resultHandler();
    }

    private void ImmediatelySucceeded() {
        actions.Succeeded();
        ImmediatelyCompleted();
    }

    private void ImmediatelyCompleted() {
        var resultHandler = actions.Completed;

        // This path also clears actions, which Completed does not.
        requestTask = null;
        actions = null;

        resultHandler();
    }
}
