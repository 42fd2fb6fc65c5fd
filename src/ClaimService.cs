/*
 * Sends a claim request through PlayerRpc and, on success, applies the returned inventory delta
 * and marks the matching interstitial message's claim item as claimed. The request lifecycle
 * follows the same pattern as the other services: Start subscribes to the RPC task, Succeeded runs
 * UpdateDomain before the caller's Succeeded, Failed defers to the ServiceErrorHandler, and
 * Completed detaches the handlers and clears the task.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ClaimService : Service
{
    [Inject]
    private TimeInfo _timeInfo;
    [Inject]
    private StaminaUpdater _staminaUpdater;
    [Inject]
    private EnergyUpdater _energyUpdater;

    // state vars
    private ServiceActions actions = null;
    private Protos.ClaimRequest originalRequest;
    PlayerRpc.ClaimResponseTask requestTask;
    int retryCount;
    public delegate bool ReturnsBoolDelegate();
    private System.Action<Protos.ClaimRequest, Protos.ClaimResponse, byte[]>
        updateDomainHook = delegate (Protos.ClaimRequest request, Protos.ClaimResponse response, byte[] resultBytes)
        {
        };

    private ReturnsBoolDelegate useServerHook = delegate ()
    {
        return true;
    };

    public ClaimService() : base()
    {
        updateDomainHook = UpdateDomain;
    }

    private void UpdateDomain(Protos.ClaimRequest request, Protos.ClaimResponse response, byte[] resultBytes)
    {
        // List.Find returns null when no item matches, so the server timestamps reach the stamina
        // and energy updaters and TimeInfo only when the delta contains an item with id 24, 14, 25
        // or 15.
        if(response.InventoryDelta.Item.Find(item => item.Id == 24 || item.Id == 14 || item.Id == 25 || item.Id == 15) != null)
        {
            _staminaUpdater.ServerUpdatedValue(response.CurrentServerTime, response.StaminaFullTime);
            _energyUpdater.ServerUpdatedValue(response.CurrentServerTime, response.EnergyFullTime);
            _timeInfo.UpdateServerTimestamp(response.CurrentServerTime);
        }

        // The single delta is wrapped in a one-element list because UpdateFromInventoryDelta takes
        // a list.
        _domain.Player.UpdateFromInventoryDelta(new List<Protos.InventoryDelta>{response.InventoryDelta});
        // Matches the message by the response's Id; when none matches, nothing is marked claimed.
        var interstitialMessageDO = _domain.InterstitialMessages.InterstitialMessages.FirstOrDefault(messageDO => messageDO.Id == response.Id);
        if (interstitialMessageDO != null) {
            interstitialMessageDO.ClaimItem.Claimed = true;
        }
    }

    ~ClaimService()
    {
        updateDomainHook = delegate (Protos.ClaimRequest request, Protos.ClaimResponse response, byte[] resultBytes)
        {
        };
    }

    public void Call(ServiceActions serviceActions, Protos.ClaimRequest request)
    {
        Start(serviceActions, request);
    }

    void Start(ServiceActions serviceActions, Protos.ClaimRequest request)
    {
        // Only one request runs at a time; a Call made while requestTask is set returns here.
        retryCount = 0;
        if (requestTask != null)
        {
            return;
        }

        actions = serviceActions;
        if (useServerHook())
        {
            originalRequest = request;
            requestTask = PlayerRpc.Claim(request, serviceActions);
            requestTask.Succeeded += Succeeded;
            requestTask.Failed += Failed;
            requestTask.Completed += Completed;
        }
        else
        {
            ImmediatelySucceeded();
        }
    }

    void Succeeded(PlayerRpc.ClaimResponseTask response)
    {
        updateDomainHook(originalRequest, response.Result, response.ResultBytes);
        actions.Succeeded();
    }

    void Failed(PlayerRpc.ClaimResponseTask response)
    {
       (_serviceErrorHandler ?? Injector.Instance.Get<ServiceErrorHandler>()).HandleServiceError(ref retryCount,
                                                 response, RetrySucceeded,
                                                 RetryFailed);
    }

    /// <summary>
    /// Resets the counter and sends originalRequest again with the same ServiceActions; Start still
    /// returns early if requestTask has not yet been cleared by Completed.
    /// </summary>
    void RetrySucceeded()
    {
        retryCount = 0;
        Start(actions, originalRequest);
    }

    void RetryFailed(string message)
    {
        actions.Failed(message);
    }

    void Completed(PlayerRpc.ClaimResponseTask response)
    {
        System.Action action = actions.Completed;

        requestTask.Succeeded -= Succeeded;
        requestTask.Failed -= Failed;
        requestTask.Completed -= Completed;
        // Clearing the task reopens Start for the next call.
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
        System.Action action = actions.Completed;
        requestTask = null;
        actions = null;
        action();
    }
}
