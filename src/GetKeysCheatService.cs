using UnityEngine;

/// <summary>
/// Wraps the key-granting testing request; one request is in flight at a time, and replies write
/// the key count straight into the player's wallet.
/// </summary>
public class GetKeysCheatService : Service
{
    public delegate bool ReturnsBoolDelegate();

    private System.Action<Protos.GetKeysCheatRequest, Protos.GetKeysCheatResponse, byte[]> updateDomainHook = (a, b, c) => { };

    public GetKeysCheatService()
    {
        updateDomainHook = UpdateDomain;
    }

    /// <summary>
    /// This method takes the response received from the server and uses it to update the domain.
    /// </summary>
    /// <param name="request">
    /// A <see cref="Protos.GetKeysCheatRequest"/>
    /// </param>
    /// <param name="response">
    /// A <see cref="Protos.GetKeysCheatResponse"/>
    /// </param>
    private void UpdateDomain(Protos.GetKeysCheatRequest request, Protos.GetKeysCheatResponse response, byte[] resultBytes)
    {
        // Overwrites the wallet entry for this key id with the server's count rather than adding
        // to it, so a repeated reply leaves the same total.
        _domain.Player.Wallet[response.KeyId] = response.NumKeys; //NOLINT
    }

    ~GetKeysCheatService()
    {
        // Swaps in a no-op so a reply arriving during finalization does not touch the domain.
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
    public void Call(ServiceActions serviceActions, Protos.GetKeysCheatRequest request)
    {
        Start(serviceActions, request);
    }

    /// <summary>
    /// Associates a protocol request, the action associated with its issuance,
    /// and the actions to be performed upon the resultant's receipt.
    /// </summary>
    private void Start(ServiceActions serviceActions, Protos.GetKeysCheatRequest request)
    {
        // The retry counter is reset even when the call below is dropped because a request is
        // already pending.
        _retryCount = 0;
        // While a request is pending, a second Call is ignored entirely: its actions are never
        // stored and none of its callbacks fire.
        if (_requestTask != null)
        {
            return;
        }

        _actions = serviceActions;

        if (useServerHook())
        {
            _originalRequest = request;
            // The request is kept so a retry can resend exactly the same message.
            _requestTask = PlayerRpc.GetKeysCheat(request, serviceActions);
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
    private void Succeeded(PlayerRpc.GetKeysCheatResponseTask response)
    {
        updateDomainHook(_originalRequest, response.Result, response.ResultBytes);
        _actions.Succeeded();
    }

    /// <summary>
    /// Invokes our delegate for desired behavior if there is an error.
    /// Invokes our failure callback.
    /// </summary>
    private void Failed(PlayerRpc.GetKeysCheatResponseTask response)
    {
        (_serviceErrorHandler ?? Injector.Instance.Get<ServiceErrorHandler>()).HandleServiceError(
            ref _retryCount, response,
            RetrySucceeded,
            RetryFailed);
    }

    private void RetrySucceeded()
    {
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
    private void Completed(PlayerRpc.GetKeysCheatResponseTask response)
    {
        // The callback is read before the task is released, so a Completed handler that calls Call
        // again finds no pending task and can start a new request.
        var callback = _actions.Completed;

        _requestTask.Succeeded -= Succeeded;
        _requestTask.Failed -= Failed;

        _requestTask.Completed -= Completed;

        _requestTask = null;

        // Runs last so that every handler detached above is off the finished task before caller
        // code runs.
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

        // Unlike the server path, this path also drops the stored actions, so nothing is left
        // holding them after a skipped request.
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
    private Protos.GetKeysCheatRequest _originalRequest;

    /// <summary>
    /// The service request that stores our issued Protocol.
    /// </summary>
    private PlayerRpc.GetKeysCheatResponseTask _requestTask;

    private int _retryCount;
    #endregion

} //end class GetKeysCheatService
