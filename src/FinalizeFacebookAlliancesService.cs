/*
 * Sends a finalize-alliances request through AllyListRpc.FinalizeFacebookAlliances and relays the
 * outcome to the caller. UpdateDomain is empty, so a success changes no local state and only
 * signals the caller. Start allows one task at a time and subscribes its success, failure and
 * completion handlers. Failures go to the shared error handler, which may resend through Start.
 * Completion unhooks the task and makes the service callable again.
 */
using System;

public class FinalizeFacebookAlliancesService : Service
{
    private ServiceActions actions;
    private Protos.FinalizeFacebookAlliancesRequest originalRequest;
    private AllyListRpc.FinalizeFacebookAlliancesResponseTask requestTask;
    private int retryCount;

    public delegate bool ReturnsBoolDelegate();

    // By default we do not update the domain - but this allows tests to
    // modify our behavior as well as intercept the request or result.
    private System.Action<Protos.FinalizeFacebookAlliancesRequest, Protos.FinalizeFacebookAlliancesResponse, byte[]> updateDomainHook = (a, b, e) => 
				{
				};

    // By default we assume that we should issue a server request - but this allows
    // tests to change our behavior.
    private FinalizeFacebookAlliancesService.ReturnsBoolDelegate useServerHook = () => 
				{
						return true;
				};

    public FinalizeFacebookAlliancesService() : 
            base()
    {
        // The initializer's no-op is replaced here by UpdateDomain, which is itself empty.
        this.updateDomainHook = new System.Action<Protos.FinalizeFacebookAlliancesRequest, Protos.FinalizeFacebookAlliancesResponse, byte[]>(this.UpdateDomain);
    }

    /// <summary>
    /// No response data is applied, so callers learn only that the request succeeded.
    /// </summary>
    private void UpdateDomain(Protos.FinalizeFacebookAlliancesRequest request, Protos.FinalizeFacebookAlliancesResponse response, byte[] resultBytes)
    {
    }

    ~FinalizeFacebookAlliancesService()
    {
        this.updateDomainHook = (a, b, e) => 
				{
				};
    }

    public void Call(ServiceActions serviceActions, Protos.FinalizeFacebookAlliancesRequest request)
    {
        this.Start(serviceActions, request);
    }

    private void Start(ServiceActions serviceActions, Protos.FinalizeFacebookAlliancesRequest request)
    {
        this.retryCount = 0;
        // Calls made while a request is pending are ignored, and their callbacks are not invoked.
        if (this.requestTask != null)
        {
            return;
        }
        this.actions = serviceActions;
        // When the hook returns false, no request is sent and the caller receives Succeeded and
        // Completed immediately.
        if (this.useServerHook())
        {
            this.originalRequest = request;
            this.requestTask = AllyListRpc.FinalizeFacebookAlliances(request, serviceActions);
            this.requestTask.Succeeded += new System.Action<AllyListRpc.FinalizeFacebookAlliancesResponseTask>(this.Succeeded);
            this.requestTask.Failed += new System.Action<AllyListRpc.FinalizeFacebookAlliancesResponseTask>(this.Failed);
            this.requestTask.Completed += new System.Action<AllyListRpc.FinalizeFacebookAlliancesResponseTask>(this.Completed);
        }
        else
        {
            this.ImmediatelySucceeded();
        }
    }

    private void Succeeded(AllyListRpc.FinalizeFacebookAlliancesResponseTask response)
    {
        // The hook runs before the caller's Succeeded. It does nothing by default, but tests can
        // replace it to inspect the request and response.
        this.updateDomainHook(this.originalRequest, response.Result, response.ResultBytes);
        this.actions.Succeeded();
    }

    /// <summary>
    /// The error handler adjusts retryCount through the reference and decides between
    /// RetrySucceeded and RetryFailed.
    /// </summary>
    private void Failed(AllyListRpc.FinalizeFacebookAlliancesResponseTask response)
    {
        (_serviceErrorHandler ?? Injector.Instance.Get<ServiceErrorHandler>()).HandleServiceError<AllyListRpc.FinalizeFacebookAlliancesResponseTask>(ref this.retryCount, response, new System.Action(this.RetrySucceeded), new System.Action<string>(this.RetryFailed));
    }

    private void RetrySucceeded()
    {
        this.retryCount = 0;
        // The resend is dropped by Start unless Completed has already cleared requestTask.
        this.Start(this.actions, this.originalRequest);
    }

    private void RetryFailed(string message)
    {
        this.actions.Failed(message);
    }

    private void Completed(AllyListRpc.FinalizeFacebookAlliancesResponseTask response)
    {
        // Invoking the callback after requestTask is cleared lets the caller issue a new request
        // from inside it.
        System.Action completeCallback = this.actions.Completed;
        this.requestTask.Succeeded -= new System.Action<AllyListRpc.FinalizeFacebookAlliancesResponseTask>(this.Succeeded);
        this.requestTask.Failed -= new System.Action<AllyListRpc.FinalizeFacebookAlliancesResponseTask>(this.Failed);
        this.requestTask.Completed -= new System.Action<AllyListRpc.FinalizeFacebookAlliancesResponseTask>(this.Completed);
        this.requestTask = null;
        completeCallback();
    }

    private void ImmediatelySucceeded()
    {
        this.actions.Succeeded();
        this.ImmediatelyCompleted();
    }

    private void ImmediatelyCompleted()
    {
        // The callback must be captured before actions is set to null.
        System.Action completeCallback = this.actions.Completed;
        this.requestTask = null;
        this.actions = null;
        completeCallback();
    }
}
