/*
 * Call sends one help request through PlayerRpc and hooks the task's Succeeded, Failed and
 * Completed events. On success, updateDomainHook runs (here it does nothing) and then
 * actions.Succeeded. A failure goes to the service error handler, which can lead to a resend of
 * the kept request through RetrySucceeded or to actions.Failed through RetryFailed. Completed
 * unhooks the task and calls actions.Completed. When useServerHook returns false, success and
 * completion are reported at once and nothing is sent.
 */
using System;

/// <summary>
/// Sends a help or abuse report to the server.
/// </summary>
public class SubmitHelpService : Service
{
    public delegate Boolean ReturnsBoolDelegate ();

    private ServiceActions actions;
    private Protos.HelpRequest originalRequest;
    private PlayerRpc.HelpResponseTask requestTask;
    private int retryCount;

    /// <summary>
    /// This starts as a no-op; the constructor points it at UpdateDomain.
    /// </summary>
    private System.Action<Protos.HelpRequest,Protos.HelpResponse,byte[]> updateDomainHook = new System.Action<Protos.HelpRequest,Protos.HelpResponse,byte[]>((Protos.HelpRequest a, Protos.HelpResponse b, byte[] e) => {});
    private ReturnsBoolDelegate useServerHook = new ReturnsBoolDelegate(() => { return true;});

    public SubmitHelpService() {
        this.updateDomainHook = UpdateDomain;
    }

    private void UpdateDomain(Protos.HelpRequest request, Protos.HelpResponse response, byte[] resultBytes)
    {
        // Nothing to keep.
    }

    ~SubmitHelpService() 
    {
        this.updateDomainHook = ((Protos.HelpRequest a, Protos.HelpResponse b, byte[] e) => {});
    }

    public void Call(ServiceActions serviceActions, Protos.HelpRequest request)
    {
        Start(serviceActions, request);
    }

    private void Start(ServiceActions serviceActions, Protos.HelpRequest request)
    {
        retryCount = 0;
        // While a request is outstanding, a further Call returns here without sending or reporting
        // anything.
        if (requestTask != null)
        {
            return;
        }

        actions = serviceActions;

        if (useServerHook()) {
            originalRequest = request;
            requestTask = PlayerRpc.SubmitHelpRequest(request, serviceActions);
            requestTask.Succeeded += Succeeded;
            requestTask.Failed += Failed;
            requestTask.Completed += Completed;
        } else {
            this.ImmediatelySucceeded();
        }
    }

    private void Succeeded(PlayerRpc.HelpResponseTask response)
    {
        updateDomainHook(originalRequest, response.Result, response.ResultBytes);
        actions.Succeeded();
    }

    /// <summary>
    /// retryCount is passed by reference, so any count the handler keeps is stored in this service.
    /// </summary>
    private void Failed(PlayerRpc.HelpResponseTask response)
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

    private void Completed(PlayerRpc.HelpResponseTask response)
    {
        // Taken before cleanup so a new Call from the handler is not dropped.
        var resultHandler = actions.Completed;

        // Unhooking and then clearing requestTask is what lets a later Start send a new request.
        requestTask.Succeeded -= Succeeded;
        requestTask.Failed -= Failed;
        requestTask.Completed -= Completed;
        requestTask = null;

        resultHandler();
    }

    /// <summary>
    /// This is the path taken when useServerHook returns false: success and completion are reported
    /// with no request sent, and updateDomainHook does not run.
    /// </summary>
    private void ImmediatelySucceeded() {
        actions.Succeeded();
        ImmediatelyCompleted();
    }

    private void ImmediatelyCompleted() {
        var resultHandler = actions.Completed;

        // Unlike Completed, this also clears actions.
        requestTask = null;
        actions = null;

        resultHandler();
    }
}
