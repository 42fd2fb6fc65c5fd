/*
 * Buys an energy refill on the server and copies the result into the local player data. Call hands
 * a request to Start, which sends it through StoreRpc unless a request is already running; the
 * task's Succeeded, Failed and Completed events then drive the rest. On success the returned
 * wallet and energy full time go into the domain before the caller hears of it. On failure the
 * error handler may restart the same request. The requestTask field is the only guard against
 * overlapping calls, and Completed clears it.
 */
using System;

/// <summary>
/// Wraps the refresh-energy purchase: gems refill the energy.
/// </summary>
public class RefreshEnergyService : Service
{
    /// <summary>
    /// Shape of useServerHook; the default hook returns true, so every call goes to the server.
    /// </summary>
    public delegate Boolean ReturnsBoolDelegate ();

    private ServiceActions actions;
    private Protos.RefreshTransactionRequest originalRequest;
    private StoreRpc.RefreshTransactionResponseTask requestTask;
    private int retryCount;

    private System.Action<Protos.RefreshTransactionRequest,Protos.RefreshTransactionResponse,byte[]> updateDomainHook = new System.Action<Protos.RefreshTransactionRequest,Protos.RefreshTransactionResponse,byte[]>((Protos.RefreshTransactionRequest a, Protos.RefreshTransactionResponse b, byte[] e) => {});
    private ReturnsBoolDelegate useServerHook = new ReturnsBoolDelegate(() => { return true;});

    public RefreshEnergyService() {
        // Replaces the empty hook from the field initializer, so a successful reply updates the
        // domain.
        this.updateDomainHook = UpdateDomain;
    }

    [Inject]
    private TimeInfo _timeInfo;

    [Inject]
    private EnergyUpdater _energyUpdater;

    private void UpdateDomain(Protos.RefreshTransactionRequest request, Protos.RefreshTransactionResponse response, byte[] resultBytes)
    {
        // The wallet after the gems were paid, and the energy full from now on.
        foreach (Protos.InventoryItem walletItem in response.Inventory.Item)
        {
            // Each listed currency is set to the quantity in the reply, not reduced by a price;
            // currencies the reply leaves out keep their old amount.
            this._domain.Player.Wallet[walletItem.Id] = walletItem.Quantity;
        }
        this._domain.Player.WalletChanged();
        // The energy updater turns the gap between these two server times into a local deadline;
        // for example 1000 and 1600 mean full in 600 seconds, and with a 300-second regen rate the
        // energy shows two below its maximum.
        this._energyUpdater.ServerUpdatedValue(response.CurrentServerTime, response.EnergyFullTime);
        this._timeInfo.UpdateServerTimestamp(response.CurrentServerTime);
    }

    ~RefreshEnergyService() 
    {
        this.updateDomainHook = ((Protos.RefreshTransactionRequest a, Protos.RefreshTransactionResponse b, byte[] e) => {});
    }

    public void Call(ServiceActions serviceActions)
    {
        // Sends an empty request; the overload below takes one the caller built.
        Start(serviceActions, new Protos.RefreshTransactionRequest());
    }

    public void Call(ServiceActions serviceActions, Protos.RefreshTransactionRequest request)
    {
        Start(serviceActions, request);
    }

    private void Start(ServiceActions serviceActions, Protos.RefreshTransactionRequest request)
    {
        retryCount = 0;
        // A call that arrives while a request is still running returns here and its actions are
        // not used.
        if (requestTask != null)
        {
            return;
        }

        actions = serviceActions;

        // Without the server, success and completion are reported at once and no domain update
        // runs.
        if (useServerHook()) {
            // Kept so the domain update and any retry use the request that was sent.
            originalRequest = request;
            requestTask = StoreRpc.RefreshEnergy(request, serviceActions);
            requestTask.Succeeded += Succeeded;
            requestTask.Failed += Failed;
            requestTask.Completed += Completed;
        } else {
            this.ImmediatelySucceeded();
        }
    }

    private void Succeeded(StoreRpc.RefreshTransactionResponseTask response)
    {
        // The domain is updated before the caller's Succeeded handler runs, so that handler
        // already sees the new wallet and energy.
        updateDomainHook(originalRequest, response.Result, response.ResultBytes);
        actions.Succeeded();
    }

    private void Failed(StoreRpc.RefreshTransactionResponseTask response)
    {
        (this._serviceErrorHandler ?? Injector.Instance.Get<ServiceErrorHandler>()).HandleServiceError(ref retryCount, response, RetrySucceeded, RetryFailed);
    }

    private void RetrySucceeded()
    {
        retryCount = 0;
        // Resends the stored request with the same caller actions.
        Start(actions, originalRequest);
    }

    private void RetryFailed(String message)
    {
        actions.Failed(message);
    }

    private void Completed(StoreRpc.RefreshTransactionResponseTask response)
    {
        // Taken before cleanup so a new Call from the handler is not dropped.
        var resultHandler = actions.Completed;

        // Unhooking stops the finished task from calling back in, and clearing requestTask lets
        // the next Start send again.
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

        // Both are cleared before the handler runs, so the handler can start a new call.
        requestTask = null;
        actions = null;

        resultHandler();
    }
}
