/*
 * Sends a PVE battle request through BattleRpc.DoPVE and applies the result to the domain. The
 * result is recorded as an ordinary PVE battle or an event battle, depending on the request. Start
 * keeps a single task in flight and wires its success, failure and completion events to the
 * handlers below. The error handler may loop back into Start through RetrySucceeded. Completion
 * detaches the handlers and clears the task so the service can be called again.
 */
using System;

public class DoPVEService : Service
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
    private DoPVEService.ReturnsBoolDelegate useServerHook = () => 
				{
						return true;
				};

    public DoPVEService() : 
            base()
    {
        // Replaces the no-op default, which was set by the field initializer before this body ran.
        this.updateDomainHook = new System.Action<Protos.BattleRequest, Protos.BattleResponse, byte[]>(this.UpdateDomain);
    }

    private void UpdateDomain(Protos.BattleRequest request, Protos.BattleResponse response, byte[] resultBytes)
    {
        // A request with EventId null or "" is recorded as PVE. Any other value, for example "e1",
        // is recorded as PVE_EVENT.
        BattleMode battleMode = string.IsNullOrEmpty(request.EventId) ? BattleMode.PVE : BattleMode.PVE_EVENT;
		_doBattleHelper.UpdateDomain(request, response, battleMode);
    }

    ~DoPVEService()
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
        // While a task is pending, further calls are ignored without notifying their callbacks.
        if (this.requestTask != null)
        {
            return;
        }
        this.actions = serviceActions;
        // When the hook returns false, nothing is sent and UpdateDomain is skipped; Succeeded and
        // Completed fire immediately.
        if (this.useServerHook())
        {
            this.originalRequest = request;
            this.requestTask = BattleRpc.DoPVE(request, serviceActions);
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
        // The domain is updated before the caller's Succeeded runs.
        this.updateDomainHook(this.originalRequest, response.Result, response.ResultBytes);
        this.actions.Succeeded();
    }

    /// <summary>
    /// The error handler updates retryCount through the reference and picks RetrySucceeded or
    /// RetryFailed.
    /// </summary>
    private void Failed(BattleRpc.BattleResponseTask response)
    {
        (_serviceErrorHandler ?? Injector.Instance.Get<ServiceErrorHandler>()).HandleServiceError<BattleRpc.BattleResponseTask>(ref this.retryCount, response, new System.Action(this.RetrySucceeded), new System.Action<string>(this.RetryFailed));
    }

    private void RetrySucceeded()
    {
        this.retryCount = 0;
        // This resend is accepted only once requestTask has been cleared by Completed.
        this.Start(this.actions, this.originalRequest);
    }

    private void RetryFailed(string message)
    {
        this.actions.Failed(message);
    }

    private void Completed(BattleRpc.BattleResponseTask response)
    {
        // The callback is read before the task is cleared and invoked afterwards, so it can start
        // a new call.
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
        // actions is set to null here, so the callback must be captured first.
        System.Action completeCallback = this.actions.Completed;
        this.requestTask = null;
        this.actions = null;
        completeCallback();
    }
}
