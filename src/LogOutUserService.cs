/*
 * Sends a logout request through AuthRpc and reports the outcome to the caller's ServiceActions,
 * clearing the domain's auth id and token when it succeeds. Only one request runs at a time:
 * requestTask marks one as in flight and Completed clears it. A failure goes to
 * ServiceErrorHandler, which either restarts the same request through RetrySucceeded or passes a
 * message to actions.Failed.
 */
using System;

/// <summary>
/// Ends the server session; the stored credentials are dropped so the next start signs in again.
/// </summary>
public class LogOutUserService : Service
{
    public delegate Boolean ReturnsBoolDelegate ();

    private ServiceActions actions;
    private Protos.AuthLogoutRequest originalRequest;
    private AuthRpc.AuthLogoutResponseTask requestTask;
    private int retryCount;

    private System.Action<Protos.AuthLogoutRequest,Protos.AuthLogoutResponse,byte[]> updateDomainHook = new System.Action<Protos.AuthLogoutRequest,Protos.AuthLogoutResponse,byte[]>((Protos.AuthLogoutRequest a, Protos.AuthLogoutResponse b, byte[] e) => {});
    /// <summary>
    /// When this returns false, Start skips the server and reports success and completion at once.
    /// </summary>
    private ReturnsBoolDelegate useServerHook = new ReturnsBoolDelegate(() => { return true;});

    public LogOutUserService() {
        this.updateDomainHook = UpdateDomain;
    }

    private void UpdateDomain(Protos.AuthLogoutRequest request, Protos.AuthLogoutResponse response, byte[] resultBytes)
    {
        _domain.Authentication.AuthId = null;
        _domain.Authentication.AuthToken = null;
    }

    ~LogOutUserService() 
    {
        this.updateDomainHook = ((Protos.AuthLogoutRequest a, Protos.AuthLogoutResponse b, byte[] e) => {});
    }

    public void Call(ServiceActions serviceActions)
    {
        Start(serviceActions, new Protos.AuthLogoutRequest());
    }

    public void Call(ServiceActions serviceActions, Protos.AuthLogoutRequest request)
    {
        Start(serviceActions, request);
    }

    private void Start(ServiceActions serviceActions, Protos.AuthLogoutRequest request)
    {
        retryCount = 0;
        // A call made while a request is in flight returns here, and its serviceActions are never
        // called.
        if (requestTask != null)
        {
            return;
        }

        actions = serviceActions;

        if (useServerHook()) {
            originalRequest = request;
            requestTask = AuthRpc.DoLogout(request, serviceActions);
            requestTask.Succeeded += Succeeded;
            requestTask.Failed += Failed;
            requestTask.Completed += Completed;
        } else {
            this.ImmediatelySucceeded();
        }
    }

    private void Succeeded(AuthRpc.AuthLogoutResponseTask response)
    {
        // The domain update runs before actions.Succeeded, so the success handler already sees the
        // auth id and token cleared.
        updateDomainHook(originalRequest, response.Result, response.ResultBytes);
        actions.Succeeded();
    }

    /// <summary>
    /// retryCount is passed by reference so the error handler can count attempts across restarts;
    /// RetrySucceeded sets it back to zero.
    /// </summary>
    private void Failed(AuthRpc.AuthLogoutResponseTask response)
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

    private void Completed(AuthRpc.AuthLogoutResponseTask response)
    {
        // Taken before cleanup so a new Call from the handler is not dropped.
        var resultHandler = actions.Completed;

        requestTask.Succeeded -= Succeeded;
        requestTask.Failed -= Failed;
        requestTask.Completed -= Completed;
        // Clearing requestTask is what lets Start accept the next call.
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
        // Unlike Completed, this path also drops actions; the handler was read out first, so it
        // still runs.
        actions = null;

        resultHandler();
    }
}
