/*
 * Sends a matchmaking request through MatchMakingRpc.getPlayer and, on success, fills the domain's
 * opponent entry with FindPlayerService's PopulateOpponent, so both services build opponents the
 * same way. Start sends the request and subscribes to the task, Succeeded runs the domain hook and
 * then the caller's success action, and Failed hands the retry count to the error handler.
 * Completed unsubscribes and clears the in-flight task before running the caller's completion
 * callback.
 */
using System;
using Protos;
using UnityEngine;

public class GetEnemyPlayerService : Service
{
	public delegate bool ReturnsBoolDelegate();

	static System.Action<Protos.MatchMakingRequest, Protos.MatchMakingResponse, byte[]> testUpdateDomainHook;

	static GetEnemyPlayerService.ReturnsBoolDelegate testUseServerHook;

	static System.Action<Protos.MatchMakingRequest, Protos.MatchMakingResponse, byte[]> previousUpdateDomainHook;

	/// <summary>
	/// Used only for PopulateOpponent; when this field is null the injector supplies an instance at
	/// update time.
	/// </summary>
	[Inject]
	private FindPlayerService _findPlayerService;
	
	private System.Action<Protos.MatchMakingRequest, Protos.MatchMakingResponse, byte[]> updateDomainHook;

	private ReturnsBoolDelegate useServerHook = () => {return true;};
	
	private ServiceActions actions;
	
	private Protos.MatchMakingRequest originalRequest;

	private MatchMakingRpc.MatchMakingResponseTask requestTask;
	
	private int retryCount;

	public GetEnemyPlayerService()
	{
		this.updateDomainHook = this.UpdateDomain;
	}
	
	private void UpdateDomain(Protos.MatchMakingRequest request, Protos.MatchMakingResponse response, byte[] resultBytes)
	{
		(this._findPlayerService ?? Injector.Instance.Get<FindPlayerService>(null, null)).PopulateOpponent(request, response);
	}

	~GetEnemyPlayerService()
	{
		this.updateDomainHook = delegate(Protos.MatchMakingRequest request, Protos.MatchMakingResponse response, byte[] resultBytes)
		{
		};
	}
	
	public void Call(ServiceActions serviceActions, Protos.MatchMakingRequest request)
	{
		this.Start(serviceActions, request);
	}
	
	private void Start(ServiceActions serviceActions, Protos.MatchMakingRequest request)
	{
		// Reset even when the call is dropped because a request is still pending.
		this.retryCount = 0;
		if (this.requestTask != null)
		{
			return;
		}
		this.actions = serviceActions;
		if (this.useServerHook())
		{
			this.originalRequest = request;
			this.requestTask = MatchMakingRpc.getPlayer(request, serviceActions);
			this.requestTask.Succeeded += new Action<MatchMakingRpc.MatchMakingResponseTask>(this.Succeeded);
			this.requestTask.Failed += new Action<MatchMakingRpc.MatchMakingResponseTask>(this.Failed);
			this.requestTask.Completed += new Action<MatchMakingRpc.MatchMakingResponseTask>(this.Completed);
		}
		else
		{
			// The domain is left unchanged on this path; only the caller's Succeeded and Completed
			// actions run.
			ImmediatelySucceeded();
		}
	}
	
	private void Succeeded(MatchMakingRpc.MatchMakingResponseTask response)
	{
		this.updateDomainHook(this.originalRequest, response.Result, response.ResultBytes);
		this.actions.Succeeded();
	}

	private void Failed(MatchMakingRpc.MatchMakingResponseTask response)
	{
		(this._serviceErrorHandler ?? Injector.Instance.Get<ServiceErrorHandler>(null, null)).HandleServiceError(ref this.retryCount, response, new Action(this.RetrySucceeded), new Action<string>(this.RetryFailed));
	}

	private void RetrySucceeded()
	{
		this.retryCount = 0;
		// Resends the request stored by Start with the same actions; Start sends only if no task
		// is pending.
		this.Start(this.actions, this.originalRequest);
	}

	private void RetryFailed(string message)
	{
		this.actions.Failed(message);
	}
	
	private void Completed(MatchMakingRpc.MatchMakingResponseTask response)
	{
		Action completed = this.actions.Completed;
		this.requestTask.Succeeded -= new Action<MatchMakingRpc.MatchMakingResponseTask>(this.Succeeded);
		this.requestTask.Failed -= new Action<MatchMakingRpc.MatchMakingResponseTask>(this.Failed);
		this.requestTask.Completed -= new Action<MatchMakingRpc.MatchMakingResponseTask>(this.Completed);
		this.requestTask = null;
		completed();
	}
	
	private void ImmediatelySucceeded()
	{
		this.actions.Succeeded();
		this.ImmediatelyCompleted();
	}
	
	private void ImmediatelyCompleted()
	{
		// Read before actions is cleared, so the callback still runs after this instance drops its
		// reference.
		Action completed = this.actions.Completed;
		this.requestTask = null;
		this.actions = null;
		completed();
	}
}
