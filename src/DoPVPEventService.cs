/*
 * Sends a PVP event battle through BattleRpc.DoPVPEvent and applies its result to the domain. On
 * success, UpdateDomain records the battle as PVP_EVENT, sends several telemetry events about the
 * outcome, game changers and rewards, and stores the player's rank in the matching game event.
 * Start allows one task at a time and subscribes the success, failure and completion handlers.
 * Failures route through the shared error handler, which can resend via Start. Completed
 * unsubscribes and clears the task.
 */
using System;
using System.Linq;

public class DoPVPEventService : Service
{
	[Inject]
	private DoBattleHelper _doBattleHelper;

    private ServiceActions actions;
    private Protos.BattleRequest originalRequest;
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
    private DoPVPEventService.ReturnsBoolDelegate useServerHook = () => 
				{
						return true;
				};

    public DoPVPEventService() : 
            base()
    {
        // The field's no-op default is set first by its initializer and then replaced here.
        this.updateDomainHook = new System.Action<Protos.BattleRequest, Protos.BattleResponse, byte[]>(this.UpdateDomain);
    }

    private void UpdateDomain(Protos.BattleRequest request, Protos.BattleResponse response, byte[] resultBytes)
    {
		_doBattleHelper.UpdateDomain(request, response, BattleMode.PVP_EVENT);

        // The telemetry below runs only when the helper produced a battle result.
        if (_domain.BattleResult != null)
            LogPVPEventTelemetry(_domain.BattleResult);

        // The event is looked up by the request's EventId, and its rank fields are copied from
        // response.Result.PlayerRank: Place becomes PlayerRank and Size becomes TotalPlayers.
        _domain.GameEvents.GetGameEventUsingId(request.EventId).PlayerRank = response.Result.PlayerRank.Place;
        _domain.GameEvents.GetGameEventUsingId(request.EventId).TotalPlayers = response.Result.PlayerRank.Size;
    }

	private void LogPVPEventTelemetry(BattleResultDO battleResult)
	{
		// 1 for Win_LEFT and 0 for every other outcome; this same value leads the first two
		// events.
		int battleOutcome = (battleResult.Result == Protos.Outcome.Win_LEFT) ? 1 : 0;
        // The event id sent here and below comes from CurrentActiveEvent, not from the request.
        _synergyProxy.SendGameTelemetryEvent(SynergyTrackingEvent.PVP_EVENT_BATTLE_COMPLETED, SynergyTrackingEventKey.PARAMETER_0, battleOutcome.ToString(), SynergyTrackingEventKey.PARAMETER_1, _domain.GameEvents.CurrentActiveEvent.Id, SynergyTrackingEventKey.PARAMETER_2, _domain.Player.Level.ToString());
        int gameChangerCount = 0;
        // Counts players across all effects. For example, two effects with 2 and 1 player ids send
        // "3".
        foreach (BattleResultGameChangerDO op in battleResult.GameChangerEffects)
            gameChangerCount += op.PlayerIds.Count;
        _synergyProxy.SendGameTelemetryEvent(SynergyTrackingEvent.PVP_EVENT_BATTLE_COMPLETED_GAMECHANGER_QTY, SynergyTrackingEventKey.PARAMETER_0, battleOutcome.ToString(), SynergyTrackingEventKey.PARAMETER_1, _domain.GameEvents.CurrentActiveEvent.Id, SynergyTrackingEventKey.PARAMETER_2, gameChangerCount.ToString());
        // Each award in each group sends its own REWARDS_EARNED event. For example, a group with
        // one unit and two currency rewards sends three events.
        foreach (GameEventAwardDO groupEventAwards in battleResult.EventBannerAchievementAwards)
        {
            for (int index = 0; index < groupEventAwards.UnitAwards.Count; ++index)
                _synergyProxy.SendGameTelemetryEvent(SynergyTrackingEvent.PVP_EVENT_BATTLE_COMPLETED_REWARDS_EARNED, SynergyTrackingEventKey.PARAMETER_0, string.Concat("Unit: ", groupEventAwards.UnitAwards[index].UnitDefinitionId.ToString()), SynergyTrackingEventKey.PARAMETER_1, _domain.GameEvents.CurrentActiveEvent.Id, SynergyTrackingEventKey.PARAMETER_2, _domain.Player.Level.ToString());
            for (int index = 0; index < groupEventAwards.RuneAwards.Count; ++index)
                _synergyProxy.SendGameTelemetryEvent(SynergyTrackingEvent.PVP_EVENT_BATTLE_COMPLETED_REWARDS_EARNED, SynergyTrackingEventKey.PARAMETER_0, string.Concat("Rune: ", groupEventAwards.RuneAwards[index].DefinitionId.ToString()), SynergyTrackingEventKey.PARAMETER_1, _domain.GameEvents.CurrentActiveEvent.Id, SynergyTrackingEventKey.PARAMETER_2, _domain.Player.Level.ToString());
            // The label is the CurrencyEnum name of the currency type followed by ": " and the
            // quantity.
            foreach (CurrencyRewardDO reward in groupEventAwards.Awards)
                _synergyProxy.SendGameTelemetryEvent(SynergyTrackingEvent.PVP_EVENT_BATTLE_COMPLETED_REWARDS_EARNED, SynergyTrackingEventKey.PARAMETER_0, string.Concat(((CurrencyEnum)(reward.CurrencyType)).ToString(), ": ", reward.Quantity.ToString()), SynergyTrackingEventKey.PARAMETER_1, _domain.GameEvents.CurrentActiveEvent.Id, SynergyTrackingEventKey.PARAMETER_2, _domain.Player.Level.ToString());
        }
        // An XP event is sent only for a positive bonus.
        if (battleResult.XpBannerAwardBonus > 0)
            _synergyProxy.SendGameTelemetryEvent(SynergyTrackingEvent.PVP_EVENT_BATTLE_COMPLETED_REWARDS_EARNED, SynergyTrackingEventKey.PARAMETER_0, string.Concat("XP: ", battleResult.XpBannerAwardBonus.ToString()), SynergyTrackingEventKey.PARAMETER_1, _domain.GameEvents.CurrentActiveEvent.Id, SynergyTrackingEventKey.PARAMETER_2, _domain.Player.Level.ToString());
	}

    ~DoPVPEventService()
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
        // Calls made while a task is pending return here, and their callbacks never fire.
        if (this.requestTask != null)
        {
            return;
        }
        this.actions = serviceActions;
        // When the hook returns false, no request is sent, UpdateDomain and the rank update are
        // skipped, and the caller is told of success and completion at once.
        if (this.useServerHook())
        {
            this.originalRequest = request;
            this.requestTask = BattleRpc.DoPVPEvent(request, serviceActions);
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
        // The domain and event rank are updated before the caller's Succeeded callback runs.
        this.updateDomainHook(this.originalRequest, response.Result, response.ResultBytes);
        this.actions.Succeeded();
    }

    /// <summary>
    /// The error handler advances retryCount through the reference and then calls RetrySucceeded or
    /// RetryFailed.
    /// </summary>
    private void Failed(BattleRpc.BattleResponseTask response)
    {
        (_serviceErrorHandler ?? Injector.Instance.Get<ServiceErrorHandler>()).HandleServiceError<BattleRpc.BattleResponseTask>(ref this.retryCount, response, new System.Action(this.RetrySucceeded), new System.Action<string>(this.RetryFailed));
    }

    private void RetrySucceeded()
    {
        this.retryCount = 0;
        // Start ignores this resend while requestTask is still set.
        this.Start(this.actions, this.originalRequest);
    }

    private void RetryFailed(string message)
    {
        this.actions.Failed(message);
    }

    private void Completed(BattleRpc.BattleResponseTask response)
    {
        // The callback is invoked after requestTask is null, so a new call made from it is
        // accepted.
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
        // actions is nulled before invocation, so the callback is taken beforehand.
        System.Action completeCallback = this.actions.Completed;
        this.requestTask = null;
        this.actions = null;
        completeCallback();
    }
}
