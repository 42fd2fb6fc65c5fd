/*
 * Sells one piece of gear through UnitRpc.SellGear and mirrors the sale in the domain's gear list.
 * A reply reaches UpdateDomain through the hook, which records its response code for
 * LastResponseCode and, only on RESPONSE_SUCCESS, removes one gear. actions.Succeeded then fires
 * whatever the code was. Failures go to the ServiceErrorHandler, and Completed detaches the task
 * handlers and clears requestTask so the instance can send again.
 */
using System;
using System.Linq;

/// <summary>
/// Wraps the sell-gear RPC and keeps the last gear response code for callers.
/// </summary>
public class SellGearService : Service
{
    public delegate Boolean ReturnsBoolDelegate ();

    /// <summary>
    /// Holds the code of the most recent reply that reached UpdateDomain; before any reply it is
    /// the enum's default value.
    /// </summary>
    private GearResponseCode m_lastResponseCode;
    private ServiceActions actions;
    private Protos.SellGearRequest originalRequest;
    private UnitRpc.SellGearResponseTask requestTask;
    private int retryCount;

    private System.Action<Protos.SellGearRequest,Protos.SellGearResponse,byte[]> updateDomainHook = new System.Action<Protos.SellGearRequest,Protos.SellGearResponse,byte[]>((Protos.SellGearRequest a, Protos.SellGearResponse b, byte[] e) => {});
    private ReturnsBoolDelegate useServerHook = new ReturnsBoolDelegate(() => { return true;});

    public SellGearService() {
        this.updateDomainHook = UpdateDomain;
    }

    public GearResponseCode LastResponseCode
    {
        get { return m_lastResponseCode; }
    }

    private void UpdateDomain(Protos.SellGearRequest request, Protos.SellGearResponse response, byte[] resultBytes)
    {
        // Stored before the success check, so a refused sale still leaves its code readable
        // through LastResponseCode.
        m_lastResponseCode = response.ResponseCode;
        // On any other code the gear list stays unchanged, though Succeeded still fires.
        if (m_lastResponseCode != GearResponseCode.RESPONSE_SUCCESS)
            return;

        // The squad screen names the gear by its definition's id: the first gear of it leaves the
        // list, as on the server.
        GearDO sold = _domain.GearList.GearList.FirstOrDefault(gear => gear.DefinitionId == request.GearId);
        // Example: with request.GearId 7 and gear {Id 12, DefinitionId 7} and {Id 15, DefinitionId
        // 7}, gear 12 is removed. If no gear has DefinitionId 7, RemoveGear gets 7 itself,
        // treating the request's value as a gear id.
        _domain.GearList.RemoveGear(sold == null ? request.GearId : sold.Id);
    }

    ~SellGearService() 
    {
        this.updateDomainHook = ((Protos.SellGearRequest a, Protos.SellGearResponse b, byte[] e) => {});
    }

    public void Call(ServiceActions serviceActions, Protos.SellGearRequest request)
    {
        Start(serviceActions, request);
    }

    private void Start(ServiceActions serviceActions, Protos.SellGearRequest request)
    {
        retryCount = 0;
        // Only one sale is in flight per instance; a second Call before Completed returns here,
        // and its actions are not stored or called by this class.
        if (requestTask != null)
        {
            return;
        }

        actions = serviceActions;

        if (useServerHook()) {
            originalRequest = request;
            requestTask = UnitRpc.SellGear(request, serviceActions);
            requestTask.Succeeded += Succeeded;
            requestTask.Failed += Failed;
            requestTask.Completed += Completed;
        } else {
            this.ImmediatelySucceeded();
        }
    }

    private void Succeeded(UnitRpc.SellGearResponseTask response)
    {
        updateDomainHook(originalRequest, response.Result, response.ResultBytes);
        actions.Succeeded();
    }

    private void Failed(UnitRpc.SellGearResponseTask response)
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

    private void Completed(UnitRpc.SellGearResponseTask response)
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
