/*
 * Fetches the player's ally list through AllyListRpc and replaces the domain's ally list with the
 * result. Call passes an empty request to Start, which sends it and subscribes Succeeded, Failed
 * and Completed to the task. On success UpdateDomain clears the current allies, adds one converted
 * entry per returned ally, copies the maximum size and calls Cache on the list. Failures go to the
 * shared error handler for retry or failure reporting, and Completed clears the in-flight task
 * before running the caller's completion callback, so that callback may start another fetch.
 */
using System;
using Protos;
using UnityEngine;

public class GetAllyListService : Service
{
	public delegate bool ReturnsBoolDelegate();

	static System.Action<Protos.AllyListRequest, Protos.AllyListResponse, byte[]> testUpdateDomainHook;

	static GetAllyListService.ReturnsBoolDelegate testUseServerHook;

	static System.Action<Protos.AllyListRequest, Protos.AllyListResponse, byte[]> previousUpdateDomainHook;

	private System.Action<Protos.AllyListRequest, Protos.AllyListResponse, byte[]> updateDomainHook;

	private ReturnsBoolDelegate useServerHook = () => {return true;};
	
	private ServiceActions actions;
	
	private Protos.AllyListRequest originalRequest;

	private AllyListRpc.AllyListResponseTask requestTask;
	
	private int retryCount;

	public GetAllyListService()
	{
		this.updateDomainHook = this.UpdateDomain;
	}
	
	private void UpdateDomain(Protos.AllyListRequest request, Protos.AllyListResponse response, byte[] resultBytes)
	{
		// Clearing first leaves the domain holding only the returned allies; an empty response
		// leaves the list empty.
		this._domain.AllyList.Allies.Clear();
		foreach (Ally current in response.AllyList.Ally)
		{
			this._domain.AllyList.addAlly(AllyUtil.CreateAllyDO(current));
		}
		this._domain.AllyList.MaxSize = response.AllyList.MaxSize;
		// Called only once the allies and MaxSize have both been updated.
		this._domain.AllyList.Cache();
	}

	~GetAllyListService()
	{
		this.updateDomainHook = delegate(Protos.AllyListRequest request, Protos.AllyListResponse response, byte[] resultBytes)
		{
		};
	}
	
	/// <summary>
	/// Takes no request; every fetch builds a new one with no fields set.
	/// </summary>
	public void Call(ServiceActions serviceActions)
	{
		this.Start(serviceActions, new Protos.AllyListRequest
		{

		});
	}
	
	private void Start(ServiceActions serviceActions, Protos.AllyListRequest request)
	{
		this.retryCount = 0;
		// A fetch already in flight makes this call return without sending, though the retry count
		// is still reset.
		if (this.requestTask != null)
		{
			return;
		}
		this.actions = serviceActions;
		if (this.useServerHook())
		{
			this.originalRequest = request;
			this.requestTask = AllyListRpc.GetAllyList(request, serviceActions);
			this.requestTask.Succeeded += new Action<AllyListRpc.AllyListResponseTask>(this.Succeeded);
			this.requestTask.Failed += new Action<AllyListRpc.AllyListResponseTask>(this.Failed);
			this.requestTask.Completed += new Action<AllyListRpc.AllyListResponseTask>(this.Completed);
		}
		else
		{
			// No ally data changes on this path; only the caller's Succeeded and Completed actions
			// run.
			ImmediatelySucceeded();
		}
	}
	
	private void Succeeded(AllyListRpc.AllyListResponseTask response)
	{
		this.updateDomainHook(this.originalRequest, response.Result, response.ResultBytes);
		this.actions.Succeeded();
	}

	private void Failed(AllyListRpc.AllyListResponseTask response)
	{
		(this._serviceErrorHandler ?? Injector.Instance.Get<ServiceErrorHandler>(null, null)).HandleServiceError(ref this.retryCount, response, new Action(this.RetrySucceeded), new Action<string>(this.RetryFailed));
	}

	private void RetrySucceeded()
	{
		this.retryCount = 0;
		this.Start(this.actions, this.originalRequest);
	}

	private void RetryFailed(string message)
	{
		this.actions.Failed(message);
	}
	
	private void Completed(AllyListRpc.AllyListResponseTask response)
	{
		Action completed = this.actions.Completed;
		this.requestTask.Succeeded -= new Action<AllyListRpc.AllyListResponseTask>(this.Succeeded);
		this.requestTask.Failed -= new Action<AllyListRpc.AllyListResponseTask>(this.Failed);
		this.requestTask.Completed -= new Action<AllyListRpc.AllyListResponseTask>(this.Completed);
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
		Action completed = this.actions.Completed;
		this.requestTask = null;
		this.actions = null;
		completed();
	}
}
