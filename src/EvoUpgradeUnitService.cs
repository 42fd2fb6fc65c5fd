/*
 * Sends an evolution upgrade for a roster unit through UnitRpc.EvoUpgradeUnit and applies the
 * server's answer locally. On success, the domain update refreshes gallery entries, updates
 * missions from the returned achievement data, replaces the unit in the roster and takes one
 * ascension item from the wallet. Start holds one task at a time and wires its success, failure
 * and completion events. The error handler may resend through Start. Completion detaches the
 * handlers and clears the task.
 */
using System;

public class EvoUpgradeUnitService : Service
{
    [Inject]
    private MissionsHelper m_missionsHelper;

    private ServiceActions actions;
    private Protos.EvoUpgradeUnitRequest originalRequest;
    private UnitRpc.EvoUpgradeUnitResponseTask requestTask;
    private int retryCount;

    public delegate bool ReturnsBoolDelegate();

    // By default we do not update the domain - but this allows tests to
    // modify our behavior as well as intercept the request or result.
    private System.Action<Protos.EvoUpgradeUnitRequest, Protos.EvoUpgradeUnitResponse, byte[]> updateDomainHook = (a, b, e) => 
				{
				};

    // By default we assume that we should issue a server request - but this allows
    // tests to change our behavior.
    private EvoUpgradeUnitService.ReturnsBoolDelegate useServerHook = () => 
				{
						return true;
				};

    public EvoUpgradeUnitService() : 
            base()
    {
        // Replaces the no-op default from the field initializer with the real domain update.
        this.updateDomainHook = new System.Action<Protos.EvoUpgradeUnitRequest, Protos.EvoUpgradeUnitResponse, byte[]>(this.UpdateDomain);
    }

    private void UpdateDomain(Protos.EvoUpgradeUnitRequest request, Protos.EvoUpgradeUnitResponse response, byte[] resultBytes)
    {
        foreach (Protos.GalleryEntry it in response.GalleryEntry)
        {
            // The entry Id is parsed with int.Parse, which throws for text that is not an integer;
            // the result is the key into the unit definitions.
            UnitDefinitionDO unitDefinitionDO = _domain.UnitDefinitions.UnitDefinitions[int.Parse(it.Id)];
            unitDefinitionDO.ProcessGalleryEntry(it, false);
        }

        // Mission progress is applied from the response's Achievement data.
        m_missionsHelper.UpdateMissionsFromProto(response.Achievement);
        // The roster entry for the request's UnitId is updated with a unit built from the server's
        // copy.
        _domain.Roster.EvoUpgradeUnit(request.UnitId, UnitUtil.CreateUnitDO(response.Unit));
        // Spends one ascension item locally; for example, a balance of 3 becomes 2.
        _domain.Player.Wallet[PlayerDO.ASCENSION_ITEM_CURRENCY_TYPE] = _domain.Player.Wallet[PlayerDO.ASCENSION_ITEM_CURRENCY_TYPE] - 1;
    }

    ~EvoUpgradeUnitService()
    {
        this.updateDomainHook = (a, b, e) => 
				{
				};
    }

    public void Call(ServiceActions serviceActions, Protos.EvoUpgradeUnitRequest request)
    {
        this.Start(serviceActions, request);
    }

    private void Start(ServiceActions serviceActions, Protos.EvoUpgradeUnitRequest request)
    {
        this.retryCount = 0;
        // A call made while an upgrade is pending is ignored, and its callbacks never fire.
        if (this.requestTask != null)
        {
            return;
        }
        this.actions = serviceActions;
        // When the hook returns false, nothing is sent and neither the roster nor the wallet
        // changes.
        if (this.useServerHook())
        {
            this.originalRequest = request;
            this.requestTask = UnitRpc.EvoUpgradeUnit(request, serviceActions);
            this.requestTask.Succeeded += new System.Action<UnitRpc.EvoUpgradeUnitResponseTask>(this.Succeeded);
            this.requestTask.Failed += new System.Action<UnitRpc.EvoUpgradeUnitResponseTask>(this.Failed);
            this.requestTask.Completed += new System.Action<UnitRpc.EvoUpgradeUnitResponseTask>(this.Completed);
        }
        else
        {
            this.ImmediatelySucceeded();
        }
    }

    private void Succeeded(UnitRpc.EvoUpgradeUnitResponseTask response)
    {
        // The roster, missions and wallet change before the caller's Succeeded runs.
        this.updateDomainHook(this.originalRequest, response.Result, response.ResultBytes);
        this.actions.Succeeded();
    }

    /// <summary>
    /// retryCount is passed by reference so the handler can track attempts across resends.
    /// </summary>
    private void Failed(UnitRpc.EvoUpgradeUnitResponseTask response)
    {
        (_serviceErrorHandler ?? Injector.Instance.Get<ServiceErrorHandler>()).HandleServiceError<UnitRpc.EvoUpgradeUnitResponseTask>(ref this.retryCount, response, new System.Action(this.RetrySucceeded), new System.Action<string>(this.RetryFailed));
    }

    private void RetrySucceeded()
    {
        this.retryCount = 0;
        // The same request is resent, but only once Completed has cleared requestTask.
        this.Start(this.actions, this.originalRequest);
    }

    private void RetryFailed(string message)
    {
        this.actions.Failed(message);
    }

    private void Completed(UnitRpc.EvoUpgradeUnitResponseTask response)
    {
        // The callback is read first and run last, after the busy flag is cleared.
        System.Action completeCallback = this.actions.Completed;
        this.requestTask.Succeeded -= new System.Action<UnitRpc.EvoUpgradeUnitResponseTask>(this.Succeeded);
        this.requestTask.Failed -= new System.Action<UnitRpc.EvoUpgradeUnitResponseTask>(this.Failed);
        this.requestTask.Completed -= new System.Action<UnitRpc.EvoUpgradeUnitResponseTask>(this.Completed);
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
        // Captured before actions is set to null just below.
        System.Action completeCallback = this.actions.Completed;
        this.requestTask = null;
        this.actions = null;
        completeCallback();
    }
}
