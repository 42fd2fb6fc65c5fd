/*
 * Asks the server through UnitRpc.GrantAllRunes and writes the GetRunesResponse it returns into
 * the domain with GetRunesHelper. Call sends either an empty GetRunesRequest or the given one.
 * Succeeded updates the domain and then tells the caller. Failed hands the error to the
 * ServiceErrorHandler, whose callbacks either retry or report failure. Completed unhooks the task
 * and calls the caller's Completed. Only one request runs at a time: a Call while a task is
 * pending is ignored.
 */
using System;

/// <summary>
/// Debug cheat: the server grants every rune and the rune list is reloaded from its reply.
/// </summary>
public class GrantAllRunesService : Service
{
    public delegate Boolean ReturnsBoolDelegate ();

    /// <summary>
    /// May be null if injection has not run; UpdateDomain then asks the Injector for the helper.
    /// </summary>
    [Inject] GetRunesHelper _getRunesHelper;
    private ServiceActions actions;
    private Protos.GetRunesRequest originalRequest;
    private UnitRpc.GetRunesResponseTask requestTask;
    private int retryCount;

    private System.Action<Protos.GetRunesRequest,Protos.GetRunesResponse,byte[]> updateDomainHook = new System.Action<Protos.GetRunesRequest,Protos.GetRunesResponse,byte[]>((Protos.GetRunesRequest a, Protos.GetRunesResponse b, byte[] e) => {});
    private ReturnsBoolDelegate useServerHook = new ReturnsBoolDelegate(() => { return true;});

    public GrantAllRunesService() {
        this.updateDomainHook = UpdateDomain;
    }

    private void UpdateDomain(Protos.GetRunesRequest request, Protos.GetRunesResponse response, byte[] resultBytes)
    {
        (_getRunesHelper ?? Injector.Instance.Get<GetRunesHelper>()).UpdateDomain(request, response);
    }

    ~GrantAllRunesService() 
    {
        this.updateDomainHook = ((Protos.GetRunesRequest a, Protos.GetRunesResponse b, byte[] e) => {});
    }

    public void Call(ServiceActions serviceActions)
    {
        Start(serviceActions, new Protos.GetRunesRequest());
    }

    public void Call(ServiceActions serviceActions, Protos.GetRunesRequest request)
    {
        Start(serviceActions, request);
    }

    private void Start(ServiceActions serviceActions, Protos.GetRunesRequest request)
    {
        // Zeroed before the pending check, so it is zero after every Call whether or not a request
        // starts.
        retryCount = 0;
        if (requestTask != null)
        {
            return;
        }

        actions = serviceActions;

        if (useServerHook()) {
            originalRequest = request;
            requestTask = UnitRpc.GrantAllRunes(request, serviceActions);
            requestTask.Succeeded += Succeeded;
            requestTask.Failed += Failed;
            requestTask.Completed += Completed;
        } else {
            this.ImmediatelySucceeded();
        }
    }

    private void Succeeded(UnitRpc.GetRunesResponseTask response)
    {
        updateDomainHook(originalRequest, response.Result, response.ResultBytes);
        // The caller hears of success only after the rune list has been rewritten from the reply.
        actions.Succeeded();
    }

    private void Failed(UnitRpc.GetRunesResponseTask response)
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

    private void Completed(UnitRpc.GetRunesResponseTask response)
    {
        // Taken before cleanup so a new Call from the handler is not dropped.
        var resultHandler = actions.Completed;

        // The finished task's handlers come off so it no longer calls into this service.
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
        // Unlike Completed, this path also forgets the caller's callbacks.
        actions = null;

        resultHandler();
    }
}
