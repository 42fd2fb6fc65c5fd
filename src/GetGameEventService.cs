using System;
using UnityEngine;

/// <summary>
/// Fetches the live game events with an empty request and passes the response to the game event
/// helper.
/// </summary>
public class GetGameEventService : Service {
    public delegate bool ReturnsBoolDelegate();

    [Inject] private GetGameEventHelper _getGameEventHelper;

    private ServiceActions actions;
    private Protos.GameEventRequest originalRequest;
    private PlayerRpc.GameEventResponseTask requestTask;
    private int retryCount;
    private Action<Protos.GameEventRequest, Protos.GameEventResponse, byte[]> updateDomainHook = (a, b, e) => { };
    private ReturnsBoolDelegate useServerHook = () => true;

    public GetGameEventService() {
        // Bound in the constructor because an instance method cannot be used in a field
        // initializer.
        updateDomainHook = UpdateDomain;
    }

    private void UpdateDomain(Protos.GameEventRequest request, Protos.GameEventResponse response, byte[] resultBytes) {
        _getGameEventHelper.UpdateDomain(request, response);
    }

    ~GetGameEventService() {
        // Once the object is being finalized, a late response falls through to an empty hook.
        updateDomainHook = (a, b, e) => { };
    }

    public void Call(ServiceActions serviceActions) {
        Start(serviceActions, new Protos.GameEventRequest());
    }

    private void Start(ServiceActions serviceActions, Protos.GameEventRequest request) {
        retryCount = 0;
        // Only one request runs at a time. A second Call while one is pending is dropped without
        // any callback.
        if (requestTask != null) {
            return;
        }
        actions = serviceActions;
        if (useServerHook()) {
            originalRequest = request;
            requestTask = PlayerRpc.GetGameEvent(request, serviceActions);
            requestTask.Succeeded += Succeeded;
            requestTask.Failed += Failed;
            requestTask.Completed += Completed;
        }
        else {
            ImmediatelySucceeded();
        }
    }

    private void Succeeded(PlayerRpc.GameEventResponseTask response) {
        updateDomainHook(originalRequest, response.Result, response.ResultBytes);
        actions.Succeeded();
    }

    private void Failed(PlayerRpc.GameEventResponseTask response) {
        (_serviceErrorHandler ?? Injector.Instance.Get<ServiceErrorHandler>())
            .HandleServiceError(ref retryCount, response, RetrySucceeded, RetryFailed);
    }

    /// <summary>
    /// The handler calls this when it wants another try. Start is called again with the same
    /// request object and the stored actions.
    /// </summary>
    private void RetrySucceeded() {
        retryCount = 0;
        Start(actions, originalRequest);
    }

    private void RetryFailed(string message) {
        actions.Failed(message);
    }

    private void Completed(PlayerRpc.GameEventResponseTask response) {
        // The callback is read before the task is cleared, so a new Call made from inside it can
        // start a request.
        Action methodCompleted = actions.Completed;
        requestTask.Succeeded -= Succeeded;
        requestTask.Failed -= Failed;
        requestTask.Completed -= Completed;
        requestTask = null;
        methodCompleted();
    }

    private void ImmediatelySucceeded() {
        actions.Succeeded();
        ImmediatelyCompleted();
    }

    private void ImmediatelyCompleted() {
        Action methodCompleted = actions.Completed;
        requestTask = null;
        actions = null;
        methodCompleted();
    }
}
