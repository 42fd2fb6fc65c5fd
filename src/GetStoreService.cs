/*
 * Fetches the store catalogue through StoreRpc.GetStore and passes the reply to GetStoreHelper to
 * write into the domain. Either Call overload starts a request; the one without a request sends an
 * empty StoreRequest. The task's events come back to Succeeded, Failed and Completed. These update
 * the domain before the caller hears of success, pass failures to the ServiceErrorHandler with
 * retry and give-up callbacks, and unhook the task at the end. While a task is pending, a further
 * Call sends nothing.
 */
using System;

/// <summary>
/// Loads the store catalogue into the domain.
/// </summary>
public class GetStoreService : Service
{
    public delegate Boolean ReturnsBoolDelegate ();

    [Inject] GetStoreHelper _getStoreHelper;
    private ServiceActions actions;
    /// <summary>
    /// Kept so a retry resends the same request and UpdateDomain receives it alongside the reply.
    /// </summary>
    private Protos.StoreRequest originalRequest;
    private StoreRpc.StoreResponseTask requestTask;
    private int retryCount;

    private System.Action<Protos.StoreRequest,Protos.StoreResponse,byte[]> updateDomainHook = new System.Action<Protos.StoreRequest,Protos.StoreResponse,byte[]>((Protos.StoreRequest a, Protos.StoreResponse b, byte[] e) => {});
    private ReturnsBoolDelegate useServerHook = new ReturnsBoolDelegate(() => { return true;});

    public GetStoreService() {
        this.updateDomainHook = UpdateDomain;
    }

    /// <summary>
    /// Uses the injected helper, or gets one from the Injector when injection has not filled the
    /// field; resultBytes goes unused.
    /// </summary>
    private void UpdateDomain(Protos.StoreRequest request, Protos.StoreResponse response, byte[] resultBytes)
    {
        (_getStoreHelper ?? Injector.Instance.Get<GetStoreHelper>()).UpdateDomain(request, response);
    }

    ~GetStoreService() 
    {
        this.updateDomainHook = ((Protos.StoreRequest a, Protos.StoreResponse b, byte[] e) => {});
    }

    public void Call(ServiceActions serviceActions)
    {
        Start(serviceActions, new Protos.StoreRequest());
    }

    public void Call(ServiceActions serviceActions, Protos.StoreRequest request)
    {
        Start(serviceActions, request);
    }

    private void Start(ServiceActions serviceActions, Protos.StoreRequest request)
    {
        retryCount = 0;
        // Only one store request runs at a time; the callbacks of a dropped Call are never
        // invoked.
        if (requestTask != null)
        {
            return;
        }

        actions = serviceActions;

        if (useServerHook()) {
            originalRequest = request;
            requestTask = StoreRpc.GetStore(request, serviceActions);
            requestTask.Succeeded += Succeeded;
            requestTask.Failed += Failed;
            requestTask.Completed += Completed;
        } else {
            this.ImmediatelySucceeded();
        }
    }

    private void Succeeded(StoreRpc.StoreResponseTask response)
    {
        updateDomainHook(originalRequest, response.Result, response.ResultBytes);
        actions.Succeeded();
    }

    private void Failed(StoreRpc.StoreResponseTask response)
    {
        (this._serviceErrorHandler ?? Injector.Instance.Get<ServiceErrorHandler>()).HandleServiceError(ref retryCount, response, RetrySucceeded, RetryFailed);
    }

    private void RetrySucceeded()
    {
        retryCount = 0;
        // Starts again with the first attempt's callbacks and request.
        Start(actions, originalRequest);
    }

    private void RetryFailed(String message)
    {
        actions.Failed(message);
    }

    private void Completed(StoreRpc.StoreResponseTask response)
    {
        // Taken before cleanup so a new Call from the handler is not dropped.
        var resultHandler = actions.Completed;

        requestTask.Succeeded -= Succeeded;
        requestTask.Failed -= Failed;
        requestTask.Completed -= Completed;
        // Dropping the task after unhooking frees this service for the next Call before the
        // caller's handler runs.
        requestTask = null;

        resultHandler();
    }

    private void ImmediatelySucceeded() {
        actions.Succeeded();
        ImmediatelyCompleted();
    }

    private void ImmediatelyCompleted() {
        // Read before actions is cleared, because the handler runs only after the cleanup.
        var resultHandler = actions.Completed;

        requestTask = null;
        actions = null;

        resultHandler();
    }
}
