/*
 * Call starts a BattleRpc.PayToContinue task and listens to its Succeeded, Failed and Completed
 * events. On success UpdateDomain copies the returned inventory into the wallet before the
 * caller's Succeeded runs. On failure the error handler either resends the same request or reports
 * a message. Completed unhooks the task and clears it, which lets the next Call start, since Start
 * ignores calls while a task is in flight.
 */
using System;

/// <summary>
/// Wraps the pay-to-continue RPC: a potion revives the squad on the current map.
/// </summary>
public class PayToContinueService : Service
{
    public delegate Boolean ReturnsBoolDelegate ();

    private ServiceActions actions;
    /// <summary>
    /// Kept so a retry resends the same request and the domain hook can read it.
    /// </summary>
    private Protos.PayToContinueRequest originalRequest;
    private BattleRpc.PayToContinueResponseTask requestTask;
    /// <summary>
    /// The error handler counts attempts in this by ref; Start sets it back to zero.
    /// </summary>
    private int retryCount;

    private System.Action<Protos.PayToContinueRequest,Protos.PayToContinueResponse,byte[]> updateDomainHook = new System.Action<Protos.PayToContinueRequest,Protos.PayToContinueResponse,byte[]>((Protos.PayToContinueRequest a, Protos.PayToContinueResponse b, byte[] e) => {});
    /// <summary>
    /// As initialised this returns true, so Start sends the RPC; false would finish the call at
    /// once without a request.
    /// </summary>
    private ReturnsBoolDelegate useServerHook = new ReturnsBoolDelegate(() => { return true;});

    public PayToContinueService() {
        this.updateDomainHook = UpdateDomain;
    }

    private void UpdateDomain(Protos.PayToContinueRequest request, Protos.PayToContinueResponse response, byte[] resultBytes)
    {
        // The reply carries the wallet after the potions were spent; the caller marks the map as continued.
        if (response.Inventory != null)
        {
            // The wallet is only touched when the reply carries an inventory.
            PlayerDO.UpdateWalletFromInventory(_domain.Player.Wallet, response.Inventory);
            _domain.Player.WalletChanged();
        }
    }

    ~PayToContinueService() 
    {
        this.updateDomainHook = ((Protos.PayToContinueRequest a, Protos.PayToContinueResponse b, byte[] e) => {});
    }

    public void Call(ServiceActions serviceActions, Protos.PayToContinueRequest request)
    {
        Start(serviceActions, request);
    }

    private void Start(ServiceActions serviceActions, Protos.PayToContinueRequest request)
    {
        retryCount = 0;
        if (requestTask != null)
        {
            return;
        }

        actions = serviceActions;

        if (useServerHook()) {
            originalRequest = request;
            requestTask = BattleRpc.PayToContinue(request, serviceActions);
            requestTask.Succeeded += Succeeded;
            requestTask.Failed += Failed;
            requestTask.Completed += Completed;
        } else {
            this.ImmediatelySucceeded();
        }
    }

    private void Succeeded(BattleRpc.PayToContinueResponseTask response)
    {
        updateDomainHook(originalRequest, response.Result, response.ResultBytes);
        actions.Succeeded();
    }

    private void Failed(BattleRpc.PayToContinueResponseTask response)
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

    private void Completed(BattleRpc.PayToContinueResponseTask response)
    {
        // Taken before cleanup so a new Call from the handler is not dropped.
        var resultHandler = actions.Completed;

        // All three handlers come off the task before it is dropped, and the cleared field lets
        // Start accept a new request.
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

        // Unlike Completed, this path clears actions too.
        requestTask = null;
        actions = null;

        resultHandler();
    }
}
