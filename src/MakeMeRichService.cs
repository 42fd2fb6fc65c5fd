/*
 * Sends a store request through StoreRpc.MakeMeRich. On success it copies each inventory item in
 * the reply into the player's wallet and announces the wallet change before it tells the caller's
 * ServiceActions. Start ignores a call while requestTask is set, and Completed unhooks the task's
 * events and clears it before it runs the caller's completion handler. A failure goes to the
 * service's own error handler, or to the injected ServiceErrorHandler when none is set, together
 * with the retry counter. A retry runs Start again with the original request, and a final failure
 * passes the message to actions.Failed.
 */
using System;

/// <summary>
/// Debug cheat: the server fills the wallet; the reply's wallet is stored.
/// </summary>
public class MakeMeRichService : Service
{
    public delegate Boolean ReturnsBoolDelegate ();

    private ServiceActions actions;
    private Protos.StoreRequest originalRequest;
    private StoreRpc.StoreTransactionResponseTask requestTask;
    private int retryCount;

    /// <summary>
    /// The hook starts as a no-op and the constructor points it at UpdateDomain; the finalizer sets
    /// it back to a no-op.
    /// </summary>
    private System.Action<Protos.StoreRequest,Protos.StoreTransactionResponse,byte[]> updateDomainHook = new System.Action<Protos.StoreRequest,Protos.StoreTransactionResponse,byte[]>((Protos.StoreRequest a, Protos.StoreTransactionResponse b, byte[] e) => {});
    private ReturnsBoolDelegate useServerHook = new ReturnsBoolDelegate(() => { return true;});

    public MakeMeRichService() {
        this.updateDomainHook = UpdateDomain;
    }

    private void UpdateDomain(Protos.StoreRequest request, Protos.StoreTransactionResponse response, byte[] resultBytes)
    {
        foreach (Protos.InventoryItem item in response.Inventory.Item)
        {
            _domain.Player.Wallet[item.Id] = item.Quantity;
        }
        _domain.Player.WalletChanged();
    }

    ~MakeMeRichService() 
    {
        this.updateDomainHook = ((Protos.StoreRequest a, Protos.StoreTransactionResponse b, byte[] e) => {});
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
        if (requestTask != null)
        {
            return;
        }

        actions = serviceActions;

        // When useServerHook returns false, no request is sent: the caller gets Succeeded and then
        // Completed at once, and the wallet is left as it is.
        if (useServerHook()) {
            originalRequest = request;
            requestTask = StoreRpc.MakeMeRich(request, serviceActions);
            requestTask.Succeeded += Succeeded;
            requestTask.Failed += Failed;
            requestTask.Completed += Completed;
        } else {
            this.ImmediatelySucceeded();
        }
    }

    private void Succeeded(StoreRpc.StoreTransactionResponseTask response)
    {
        updateDomainHook(originalRequest, response.Result, response.ResultBytes);
        actions.Succeeded();
    }

    private void Failed(StoreRpc.StoreTransactionResponseTask response)
    {
        (this._serviceErrorHandler ?? Injector.Instance.Get<ServiceErrorHandler>()).HandleServiceError(ref retryCount, response, RetrySucceeded, RetryFailed);
    }

    private void RetrySucceeded()
    {
        retryCount = 0;
        // Start does nothing while requestTask is set, so a request is sent again only after
        // Completed has cleared it.
        Start(actions, originalRequest);
    }

    private void RetryFailed(String message)
    {
        actions.Failed(message);
    }

    private void Completed(StoreRpc.StoreTransactionResponseTask response)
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
