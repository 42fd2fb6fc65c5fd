/*
 * Runs one GetRoster request at a time. Call goes to Start, which sends the request and hooks the
 * task's Succeeded, Failed and Completed events. On success GetRosterHelper writes the reply into
 * the domain before the caller's Succeeded runs. On failure the error handler decides; its retry
 * restarts with the kept request. Completed unhooks and clears the task so a new call can start.
 */
using System;

/// <summary>
/// Loads the player's units, squads and gallery into the domain.
/// </summary>
public class GetRosterService : Service
{
    public delegate Boolean ReturnsBoolDelegate ();

    [Inject] GetRosterHelper _getRosterHelper;
    private ServiceActions actions;
    /// <summary>
    /// Kept for the domain update and for a retry, which resends this same request.
    /// </summary>
    private Protos.GetRosterRequest originalRequest;
    private UnitRpc.GetRosterResponseTask requestTask;
    /// <summary>
    /// Passed by reference to the error handler, which may change it; Start and a retry reset it to
    /// zero.
    /// </summary>
    private int retryCount;

    private System.Action<Protos.GetRosterRequest,Protos.GetRosterResponse,byte[]> updateDomainHook = new System.Action<Protos.GetRosterRequest,Protos.GetRosterResponse,byte[]>((Protos.GetRosterRequest a, Protos.GetRosterResponse b, byte[] e) => {});
    /// <summary>
    /// True unless replaced; when false, Start skips the server and the domain update and runs the
    /// caller's Succeeded and Completed at once.
    /// </summary>
    private ReturnsBoolDelegate useServerHook = new ReturnsBoolDelegate(() => { return true;});

    public GetRosterService() {
        this.updateDomainHook = UpdateDomain;
    }

    private void UpdateDomain(Protos.GetRosterRequest request, Protos.GetRosterResponse response, byte[] resultBytes)
    {
        (_getRosterHelper ?? Injector.Instance.Get<GetRosterHelper>()).UpdateDomain(request, response);
    }

    ~GetRosterService() 
    {
        this.updateDomainHook = ((Protos.GetRosterRequest a, Protos.GetRosterResponse b, byte[] e) => {});
    }

    public void Call(ServiceActions serviceActions)
    {
        Start(serviceActions, new Protos.GetRosterRequest());
    }

    public void Call(ServiceActions serviceActions, Protos.GetRosterRequest request)
    {
        Start(serviceActions, request);
    }

    private void Start(ServiceActions serviceActions, Protos.GetRosterRequest request)
    {
        retryCount = 0;
        // A call made while a request is in flight returns here, and its actions are never
        // invoked.
        if (requestTask != null)
        {
            return;
        }

        actions = serviceActions;

        if (useServerHook()) {
            originalRequest = request;
            requestTask = UnitRpc.GetRoster(request, serviceActions);
            requestTask.Succeeded += Succeeded;
            requestTask.Failed += Failed;
            requestTask.Completed += Completed;
        } else {
            this.ImmediatelySucceeded();
        }
    }

    private void Succeeded(UnitRpc.GetRosterResponseTask response)
    {
        // The domain is updated before the caller's Succeeded, so that handler already sees the
        // new roster.
        updateDomainHook(originalRequest, response.Result, response.ResultBytes);
        actions.Succeeded();
    }

    private void Failed(UnitRpc.GetRosterResponseTask response)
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

    private void Completed(UnitRpc.GetRosterResponseTask response)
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
