/*
 * Asks the server to remove fortify children from a unit and, once it answers, applies the result
 * locally. Start sends the request through UnitRpc unless one is already running. On success
 * UpdateDomain records the unit id and, for each slot the reply lists, takes that slot's bonuses
 * off the unit. It also takes the gem cost out of the wallet and empties the slot. Failures go to
 * the error handler, which may restart the same request.
 */
using System;

/// <summary>
/// Wraps the remove-fortify RPC (one slot, or every slot with index -1) and keeps the unit it was for.
/// </summary>
public class RemoveFortifyService : Service
{
    public delegate Boolean ReturnsBoolDelegate ();

    /// <summary>
    /// Unit id of the last request whose reply was applied; null until one succeeds.
    /// </summary>
    private string m_lastUnitId;
    private ServiceActions actions;
    private Protos.RemoveFortifyRequest originalRequest;
    private UnitRpc.RemoveFortifyResponseTask requestTask;
    private int retryCount;

    private System.Action<Protos.RemoveFortifyRequest,Protos.RemoveFortifyResponse,byte[]> updateDomainHook = new System.Action<Protos.RemoveFortifyRequest,Protos.RemoveFortifyResponse,byte[]>((Protos.RemoveFortifyRequest a, Protos.RemoveFortifyResponse b, byte[] e) => {});
    private ReturnsBoolDelegate useServerHook = new ReturnsBoolDelegate(() => { return true;});

    public RemoveFortifyService() {
        this.updateDomainHook = UpdateDomain;
    }

    /// <summary>
    /// Exposes the unit id of the last reply that was applied.
    /// </summary>
    public string LastUnitId
    {
        get { return m_lastUnitId; }
    }

    private void UpdateDomain(Protos.RemoveFortifyRequest request, Protos.RemoveFortifyResponse response, byte[] resultBytes)
    {
        // Recorded before the unit lookup and slot loop.
        m_lastUnitId = request.UnitId;
        UnitDO unit = _domain.Roster.GetUnitByUuid(request.UnitId);
        // The reply lists the slots that were emptied; the bonus of each removed child leaves the unit.
        foreach (Protos.FortifySlot slot in response.FortifySlot)
        {
            FortifySlotDO slotDO = unit.FortifyTable.FindSlotAtIndex(slot.Index);
            // Health and power fall by the slot's current bonus, taken while the child is still in
            // the slot.
            unit.Health -= slotDO.CalculateCurrentBonusHealth();
            unit.Power -= slotDO.CalculateCurrentBonusPower();
            // The server took the gems of the child's rarity, as the unfortify message showed them.
            _domain.Player.Wallet[PlayerCurrency.GEMS] -= Config.Instance.GetRemoveFortifyGemCostByRarity()[slotDO.FindChildUnitDef().Rarity - 1];
            // Emptied only after the bonuses and gem cost above were read from the slot; the cost
            // table is indexed by rarity minus one, so a child of rarity 3 costs the table's third
            // entry.
            slotDO.ChildUnitDefId = null;
        }
        // Wallet listeners are told once after all slots, even when the reply lists none.
        _domain.Player.WalletChanged();
    }

    ~RemoveFortifyService() 
    {
        this.updateDomainHook = ((Protos.RemoveFortifyRequest a, Protos.RemoveFortifyResponse b, byte[] e) => {});
    }

    public void Call(ServiceActions serviceActions, Protos.RemoveFortifyRequest request)
    {
        Start(serviceActions, request);
    }

    private void Start(ServiceActions serviceActions, Protos.RemoveFortifyRequest request)
    {
        retryCount = 0;
        // A call made while a request is running returns here and its actions are not used.
        if (requestTask != null)
        {
            return;
        }

        actions = serviceActions;

        // Without the server, success is reported at once and no unit or wallet changes happen.
        if (useServerHook()) {
            originalRequest = request;
            requestTask = UnitRpc.RemoveFortify(request, serviceActions);
            requestTask.Succeeded += Succeeded;
            requestTask.Failed += Failed;
            requestTask.Completed += Completed;
        } else {
            this.ImmediatelySucceeded();
        }
    }

    private void Succeeded(UnitRpc.RemoveFortifyResponseTask response)
    {
        // The unit and wallet change before the caller's Succeeded handler runs, so that handler
        // can read LastUnitId.
        updateDomainHook(originalRequest, response.Result, response.ResultBytes);
        actions.Succeeded();
    }

    private void Failed(UnitRpc.RemoveFortifyResponseTask response)
    {
        (this._serviceErrorHandler ?? Injector.Instance.Get<ServiceErrorHandler>()).HandleServiceError(ref retryCount, response, RetrySucceeded, RetryFailed);
    }

    private void RetrySucceeded()
    {
        retryCount = 0;
        // Sends the stored request again with the same caller actions.
        Start(actions, originalRequest);
    }

    private void RetryFailed(String message)
    {
        actions.Failed(message);
    }

    private void Completed(UnitRpc.RemoveFortifyResponseTask response)
    {
        // Taken before cleanup so a new Call from the handler is not dropped.
        var resultHandler = actions.Completed;

        // Unhooks the finished task and clears requestTask so the next Start can send.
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

        // Cleared before the handler runs, so the handler can start another call.
        requestTask = null;
        actions = null;

        resultHandler();
    }
}
