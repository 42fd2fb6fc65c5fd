using System;
using UnityEngine;

/// <summary>
/// Fetches PvE progress and leaves all domain updates to the injected helper.
/// </summary>
public class GetPVEStatusService : Service
{
    public delegate bool ReturnsBoolDelegate();

    private Action<Protos.PVEStatusRequest, Protos.PVEStatusResponse, byte[]> updateDomainHook = (a, b, c) => { };

    /// <summary>
    /// Injected, and it must be present before a reply arrives because UpdateDomain calls it
    /// unconditionally.
    /// </summary>
    [Inject]
    private GetPVEStatusHelper _getPVEStatusHelper;

    public GetPVEStatusService()
    {
        updateDomainHook = UpdateDomain;
    }

    /// <summary>
    /// This method takes the response received from the server and uses it to update the domain.
    /// </summary>
    /// <param name="request">
    /// A <see cref="Protos.PVEStatusRequest"/>
    /// </param>
    /// <param name="response">
    /// A <see cref="Protos.PVEStatusResponse"/>
    /// </param>
    private void UpdateDomain(Protos.PVEStatusRequest request, Protos.PVEStatusResponse response, byte[] resultBytes)
    {
        _getPVEStatusHelper.UpdateDomain(request, response);
    }

    ~GetPVEStatusService()
    {
        // Replaced with a no-op so a late reply does nothing during finalization.
        updateDomainHook = (a, b, c) => { };
    }


    #region Boilerplate
    /// <summary>
    /// Backing field for whether the original request should be send to the server
    /// or simply ignored.
    /// </summary>
    private ReturnsBoolDelegate useServerHook = () => true;

    /// <summary>
    /// Allows the caller to supply the actions they wish to be performed upon
    /// completion.
    /// </summary>
    /// <param name="serviceActions">
    /// A strongly-typed object that contains the actions to be performed
    /// upon completion of the service.
    /// </param>
    public void Call(ServiceActions serviceActions, Protos.PVEStatusRequest request)
    {
        Start(serviceActions, request);
    }

    /// <summary>
    /// Associates a protocol request, the action associated with its issuance,
    /// and the actions to be performed upon the resultant's receipt.
    /// </summary>
    private void Start(ServiceActions serviceActions, Protos.PVEStatusRequest request)
    {
        _retryCount = 0;
        // While a request is pending, a new Call is ignored and its actions are never invoked.
        if (_requestTask != null)
        {
            return;
        }

        _actions = serviceActions;

        if (useServerHook())
        {
            _originalRequest = request;
            _requestTask = BattleRpc.GetPVEStatus(request, serviceActions);
            _requestTask.Succeeded += Succeeded;
            _requestTask.Failed += Failed;
            _requestTask.Completed += Completed;
        }
        else
        {
            ImmediatelySucceeded();
        }
    }

    /// <summary>
    /// Execute our delegate then call our callback.
    /// </summary>
    private void Succeeded(BattleRpc.PVEStatusResponseTask response)
    {
        // The domain is updated first, so the caller's success action sees the new PvE state.
        updateDomainHook(_originalRequest, response.Result, response.ResultBytes);
        _actions.Succeeded();
    }

    /// <summary>
    /// Invokes our delegate for desired behavior if there is an error.
    /// Invokes our failure callback.
    /// </summary>
    private void Failed(BattleRpc.PVEStatusResponseTask response)
    {
        (_serviceErrorHandler ?? Injector.Instance.Get<ServiceErrorHandler>()).HandleServiceError(
            ref _retryCount, response,
            RetrySucceeded,
            RetryFailed);
    }

    private void RetrySucceeded()
    {
        // After a retry is approved, the counter starts again at zero and the original request is
        // sent once more through Start.
        _retryCount = 0;
        Start(_actions, _originalRequest);
    }

    private void RetryFailed(string message)
    {
        _actions.Failed(message);
    }

    /// <summary>
    /// Clear our mess up, and call our callback.
    /// </summary>
    private void Completed(BattleRpc.PVEStatusResponseTask response)
    {
        // The callback is read before the task is cleared, so a re-entrant Call from it can start
        // a new request.
        var callback = _actions.Completed;

        _requestTask.Succeeded -= Succeeded;
        _requestTask.Failed -= Failed;

        _requestTask.Completed -= Completed;

        _requestTask = null;

        callback();
    }

    private void ImmediatelySucceeded()
    {
        _actions.Succeeded();
        ImmediatelyCompleted();
    }

    private void ImmediatelyCompleted()
    {
        var callback = _actions.Completed;

        _requestTask = null;
        _actions = null;
        
        callback();
    }

    /// <summary>
    /// The class containing what to do on completion.
    /// </summary>
    private ServiceActions _actions;

    /// <summary>
    /// The original request that generated this call
    /// </summary>
    private Protos.PVEStatusRequest _originalRequest;

    /// <summary>
    /// The service request that stores our issued Protocol.
    /// </summary>
    private BattleRpc.PVEStatusResponseTask _requestTask;

    private int _retryCount;
    #endregion

} //end class GetPVEStatusService
