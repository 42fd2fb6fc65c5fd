/*
 * Sends a PVP battle request through BattleRpc.DoBattle and applies the server's answer to the
 * client domain. Call hands off to Start, which allows one request in flight at a time, remembers
 * the request and the caller's callbacks, and subscribes to the task's success, failure and
 * completion events. On success the domain hook applies the result and logs win or loss telemetry
 * before the caller's Succeeded runs. Failures go to the shared error handler, which may restart
 * the same request. Completion unhooks the task and frees the service for the next call.
 */
using System;

/// <summary>
/// Handles calling DoBattleRpc and managing the service.
/// </summary>
public class DoBattleService : Service
{
	[Inject]
	private DoBattleHelper _doBattleHelper;

    private ServiceActions actions;
    private Protos.BattleRequest originalRequest;
    /// <summary>
    /// Non-null while a request is in flight; Start treats it as the busy flag and Completed clears
    /// it.
    /// </summary>
    private BattleRpc.BattleResponseTask requestTask;
    private int retryCount;

    public delegate bool ReturnsBoolDelegate();

    // By default we do not update the domain - but this allows tests to
    // modify our behavior as well as intercept the request or result.
    private System.Action<Protos.BattleRequest, Protos.BattleResponse, byte[]> updateDomainHook = (a, b, e) => 
				{
				};

    // By default we assume that we should issue a server request - but this allows
    // tests to change our behavior.
    private DoBattleService.ReturnsBoolDelegate useServerHook = () => 
				{
						return true;
				};

    public DoBattleService() : 
            base()
    {
        // Field initializers run before this body, so the no-op default is replaced here by the
        // real domain update.
        this.updateDomainHook = new System.Action<Protos.BattleRequest, Protos.BattleResponse, byte[]>(this.UpdateDomain);
    }

    private void UpdateDomain(Protos.BattleRequest request, Protos.BattleResponse response, byte[] resultBytes)
    {
		_doBattleHelper.UpdateDomain(request, response, BattleMode.PVP);

        // Telemetry is sent only when the helper has left a battle result in the domain.
        if (_domain.BattleResult != null)
            LogBattleTelemetry(_domain.BattleResult);
    }
	
	private void LogBattleTelemetry(BattleResultDO battleResult) {
		// Both flags are sent as "1" or "0". For example, a 10 percent faction bonus, two runes
		// and a trophy delta of -15 on a loss send VERSUS_BATTLE_LOST with "1", "1" and "-15".
		int factionBonusApplied = UnitFactionUtil.GetGroupFaction().factionBonusPercent > 0 ? 1 : 0;
		int gameChangerUsed = battleResult.Runes.Count > 0 ? 1 : 0;
		int trophyDelta = battleResult.TrophyDelta;
		// Any outcome other than Win_LEFT is reported as a loss.
		if(battleResult.Result == Protos.Outcome.Win_LEFT) {
			_synergyProxy.SendGameTelemetryEvent(SynergyTrackingEvent.VERSUS_BATTLE_WON, SynergyTrackingEventKey.PARAMETER_0, factionBonusApplied.ToString(), SynergyTrackingEventKey.PARAMETER_1, gameChangerUsed.ToString(), SynergyTrackingEventKey.PARAMETER_2, trophyDelta.ToString());
		} else {
			_synergyProxy.SendGameTelemetryEvent(SynergyTrackingEvent.VERSUS_BATTLE_LOST, SynergyTrackingEventKey.PARAMETER_0, factionBonusApplied.ToString(), SynergyTrackingEventKey.PARAMETER_1, gameChangerUsed.ToString(), SynergyTrackingEventKey.PARAMETER_2, trophyDelta.ToString());
		}
	}

    ~DoBattleService()
    {
        this.updateDomainHook = (a, b, e) => 
				{
				};
    }

    public void Call(ServiceActions serviceActions, Protos.BattleRequest request)
    {
        this.Start(serviceActions, request);
    }

    private void Start(ServiceActions serviceActions, Protos.BattleRequest request)
    {
        this.retryCount = 0;
        // A second call while a task is in flight is dropped, and its callbacks are never invoked.
        if (this.requestTask != null)
        {
            return;
        }
        this.actions = serviceActions;
        // When the hook returns false, no request is sent and no domain update runs; the caller is
        // told of success and completion at once.
        if (this.useServerHook())
        {
            this.originalRequest = request;
            this.requestTask = BattleRpc.DoBattle(request, serviceActions);
            this.requestTask.Succeeded += new System.Action<BattleRpc.BattleResponseTask>(this.Succeeded);
            this.requestTask.Failed += new System.Action<BattleRpc.BattleResponseTask>(this.Failed);
            this.requestTask.Completed += new System.Action<BattleRpc.BattleResponseTask>(this.Completed);
        }
        else
        {
            this.ImmediatelySucceeded();
        }
    }

    private void Succeeded(BattleRpc.BattleResponseTask response)
    {
        this.updateDomainHook(this.originalRequest, response.Result, response.ResultBytes);
        this.actions.Succeeded();
    }

    /// <summary>
    /// retryCount is passed by reference so the handler can count attempts. The handler then calls
    /// RetrySucceeded to resend or RetryFailed to give up with a message.
    /// </summary>
    private void Failed(BattleRpc.BattleResponseTask response)
    {
        (_serviceErrorHandler ?? Injector.Instance.Get<ServiceErrorHandler>()).HandleServiceError<BattleRpc.BattleResponseTask>(ref this.retryCount, response, new System.Action(this.RetrySucceeded), new System.Action<string>(this.RetryFailed));
    }

    private void RetrySucceeded()
    {
        this.retryCount = 0;
        // Start returns early while requestTask is set, so the resend goes out only after
        // Completed has cleared it.
        this.Start(this.actions, this.originalRequest);
    }

    private void RetryFailed(string message)
    {
        this.actions.Failed(message);
    }

    private void Completed(BattleRpc.BattleResponseTask response)
    {
        // The callback runs last, after requestTask is null, so a caller that starts another
        // battle from it passes the busy check.
        System.Action completeCallback = this.actions.Completed;
        this.requestTask.Succeeded -= new System.Action<BattleRpc.BattleResponseTask>(this.Succeeded);
        this.requestTask.Failed -= new System.Action<BattleRpc.BattleResponseTask>(this.Failed);
        this.requestTask.Completed -= new System.Action<BattleRpc.BattleResponseTask>(this.Completed);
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
        System.Action completeCallback = this.actions.Completed;
        this.requestTask = null;
        this.actions = null;
        completeCallback();
    }
}
