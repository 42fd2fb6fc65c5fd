/*
 * Sends the early-feature-access request through PlayerRpc. On success, it copies the requested
 * flag into the player's domain object before running the caller's Succeeded, and Completed runs
 * after either outcome. The state for one request lives in fields, so only one request can be out
 * at a time. Failures go to ServiceErrorHandler, which either resends later through RetrySucceeded
 * or passes the error to the caller's Failed.
 */
using System;

/// <summary>
/// Debug option: turns the player's early feature access on or off.
/// </summary>
public class SetEarlyFeatureAccessService : Service
{
    public delegate Boolean ReturnsBoolDelegate ();

    /// <summary>
    /// Per-request state, set in Start and read by the task callbacks; a non-null requestTask marks
    /// a request as out.
    /// </summary>
    private ServiceActions actions;
    private Protos.SetEarlyFeatureAccessRequest originalRequest;
    private PlayerRpc.SetEarlyFeatureAccessResponseTask requestTask;
    private int retryCount;

    private System.Action<Protos.SetEarlyFeatureAccessRequest,Protos.SetEarlyFeatureAccessResponse,byte[]> updateDomainHook = new System.Action<Protos.SetEarlyFeatureAccessRequest,Protos.SetEarlyFeatureAccessResponse,byte[]>((Protos.SetEarlyFeatureAccessRequest a, Protos.SetEarlyFeatureAccessResponse b, byte[] e) => {});
    /// <summary>
    /// Always true here, so Start always takes the server path.
    /// </summary>
    private ReturnsBoolDelegate useServerHook = new ReturnsBoolDelegate(() => { return true;});

    public SetEarlyFeatureAccessService() {
        this.updateDomainHook = UpdateDomain;
    }

    private void UpdateDomain(Protos.SetEarlyFeatureAccessRequest request, Protos.SetEarlyFeatureAccessResponse response, byte[] resultBytes)
    {
        _domain.Player.EarlyFeatureAccess = request.EarlyFeatureAccess;
    }

    ~SetEarlyFeatureAccessService() 
    {
        this.updateDomainHook = ((Protos.SetEarlyFeatureAccessRequest a, Protos.SetEarlyFeatureAccessResponse b, byte[] e) => {});
    }

    public void Call(ServiceActions serviceActions, Protos.SetEarlyFeatureAccessRequest request)
    {
        Start(serviceActions, request);
    }

    private void Start(ServiceActions serviceActions, Protos.SetEarlyFeatureAccessRequest request)
    {
        retryCount = 0;
        // A Call made while a request is out returns here without any callback to its caller.
        if (requestTask != null)
        {
            return;
        }

        actions = serviceActions;

        if (useServerHook()) {
            originalRequest = request;
            requestTask = PlayerRpc.SetEarlyFeatureAccess(request, serviceActions);
            requestTask.Succeeded += Succeeded;
            requestTask.Failed += Failed;
            requestTask.Completed += Completed;
        } else {
            this.ImmediatelySucceeded();
        }
    }

    private void Succeeded(PlayerRpc.SetEarlyFeatureAccessResponseTask response)
    {
        // The domain takes its value from the request that was sent, not from the response.
        updateDomainHook(originalRequest, response.Result, response.ResultBytes);
        actions.Succeeded();
    }

    private void Failed(PlayerRpc.SetEarlyFeatureAccessResponseTask response)
    {
        (this._serviceErrorHandler ?? Injector.Instance.Get<ServiceErrorHandler>()).HandleServiceError(ref retryCount, response, RetrySucceeded, RetryFailed);
    }

    /// <summary>
    /// Run by the error handler after a delay. Start can go ahead because Completed has already
    /// cleared requestTask by then.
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

    private void Completed(PlayerRpc.SetEarlyFeatureAccessResponseTask response)
    {
        // Taken before cleanup so a new Call from the handler is not dropped.
        var resultHandler = actions.Completed;

        // Unsubscribing and clearing requestTask lets the next Call start a new request.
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
