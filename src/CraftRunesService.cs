/*
 * Sends a craft-runes request through UnitRpc and records the result in the rune domain. The
 * response code and crafted count are stored on every successful reply. The rune inventory is
 * updated through GetRunesHelper only when that code is SUCCESS. The task lifecycle matches the
 * other services: Start subscribes, Succeeded updates the domain and then notifies, Failed hands
 * off to the ServiceErrorHandler, and Completed detaches the handlers.
 */
using System;
using UnityEngine;

public class CraftRunesService : Service
{
    [Inject]
    private GetRunesHelper _getRunesHelper;
    // state vars
    private ServiceActions actions = null;
    private Protos.CraftRunesRequest originalRequest;
    UnitRpc.CraftRunesResponseTask requestTask;
    int retryCount;
    public delegate bool ReturnsBoolDelegate();
    private System.Action<Protos.CraftRunesRequest, Protos.CraftRunesResponse, byte[]>
        updateDomainHook = delegate (Protos.CraftRunesRequest request, Protos.CraftRunesResponse response, byte[] resultBytes)
        {
        };

    private ReturnsBoolDelegate useServerHook = delegate ()
    {
        return true;
    };

    public CraftRunesService() : base()
    {
        updateDomainHook = UpdateDomain;
    }

    private void UpdateDomain(Protos.CraftRunesRequest request, Protos.CraftRunesResponse response, byte[] resultBytes)
    {
        // Stored even for non-success codes, so the outcome can be read from the domain after any
        // reply.
        _domain.Runes.RuneCraftingResponseCode = response.ResponseCode;
        _domain.Runes.CraftedCount = response.CraftedRuneCount;

        if (response.ResponseCode == Protos.RuneCraftingResponseCode.SUCCESS)
        {
            // Rune change events are suspended while GetRunesHelper applies the new inventory,
            // then turned back on.
            _domain.Runes.SuspendChangeEvents = true;
            _getRunesHelper.UpdateDomain(response.RuneInventory);
            _domain.Runes.SuspendChangeEvents = false;
        }
    }

    ~CraftRunesService()
    {
        updateDomainHook = delegate (Protos.CraftRunesRequest request, Protos.CraftRunesResponse response, byte[] resultBytes)
	    {
	    };
    }

    public void Call(ServiceActions serviceActions, Protos.CraftRunesRequest request)
    {
        Start(serviceActions, request);
    }

    void Start(ServiceActions serviceActions, Protos.CraftRunesRequest request)
    {
        // The counter restarts at zero on every Start, including the one made from RetrySucceeded.
        retryCount = 0;
        if (requestTask != null)
        {
            return;
        }

        actions = serviceActions;
        if (useServerHook())
        {
            originalRequest = request;
            requestTask = UnitRpc.CraftRunes(request, serviceActions);
            requestTask.Succeeded += Succeeded;
            requestTask.Failed += Failed;
            requestTask.Completed += Completed;
        }
        else
        {
            ImmediatelySucceeded();
        }
    }

    void Succeeded(UnitRpc.CraftRunesResponseTask response)
    {
        // The hook receives originalRequest, which is the request kept by the last Start that
        // actually sent.
        updateDomainHook(originalRequest, response.Result, response.ResultBytes);
        actions.Succeeded();
    }

    void Failed(UnitRpc.CraftRunesResponseTask response)
    {
       (_serviceErrorHandler ?? Injector.Instance.Get<ServiceErrorHandler>()).HandleServiceError(ref retryCount,
                                                 response, RetrySucceeded,
                                                 RetryFailed);
    }

    void RetrySucceeded()
    {
        retryCount = 0;
        Start(actions, originalRequest);
    }

    void RetryFailed(string message)
    {
        actions.Failed(message);
    }

    void Completed(UnitRpc.CraftRunesResponseTask response)
    {
        System.Action action = actions.Completed;

        requestTask.Succeeded -= Succeeded;
        requestTask.Failed -= Failed;
        requestTask.Completed -= Completed;
        requestTask = null;
        action();
    }

    void ImmediatelySucceeded()
    {
        actions.Succeeded();
        ImmediatelyCompleted();
    }

    void ImmediatelyCompleted()
    {
        // Captured before actions is set to null, after which there would be nothing left to call.
        System.Action action = actions.Completed;
        requestTask = null;
        actions = null;
        action();
    }
}
