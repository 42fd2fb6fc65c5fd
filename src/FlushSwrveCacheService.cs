/*
 * Sends a cache-flush request through PlayerRpc and, on success, shows a message saying the cached
 * test variant data was wiped and the game must be restarted, passing the lifecycle controller's
 * Exit as the message's action. The flow matches the other services here: Start sends and
 * subscribes, Succeeded runs the domain hook and then the caller's success action, Failed hands
 * off to the error handler for retry or failure, and Completed unsubscribes and clears the
 * in-flight task before running the caller's completion callback.
 */
using System;
using Protos;
using UnityEngine;

public class FlushSwrveCacheService : Service
{
	public delegate bool ReturnsBoolDelegate();

	static System.Action<Protos.FlushSwrveCacheRequest, Protos.FlushSwrveCacheResponse, byte[]> testUpdateDomainHook;

	static FlushSwrveCacheService.ReturnsBoolDelegate testUseServerHook;

	static System.Action<Protos.FlushSwrveCacheRequest, Protos.FlushSwrveCacheResponse, byte[]> previousUpdateDomainHook;

	private System.Action<Protos.FlushSwrveCacheRequest, Protos.FlushSwrveCacheResponse, byte[]> updateDomainHook;

	private ReturnsBoolDelegate useServerHook = () => {return true;};
	
	private ServiceActions actions;
	
	private Protos.FlushSwrveCacheRequest originalRequest;

	private PlayerRpc.FlushSwrveCacheResponseTask requestTask;
	
	private int retryCount;

	public FlushSwrveCacheService()
	{
		this.updateDomainHook = this.UpdateDomain;
	}
	
	/// <summary>
	/// Uses nothing from the response; the injected message manager is used when set, and the
	/// injector is asked only when that field is null.
	/// </summary>
	private void UpdateDomain(Protos.FlushSwrveCacheRequest request, Protos.FlushSwrveCacheResponse response, byte[] resultBytes)
	{
		(this._messageManager ?? Injector.Instance.Get<MessageManager>(null, null)).ShowMessage("Bye Bye", "Your Swrve AB test variant cache has been wiped.\nPlease restart the game.", new Action(this._lifecycleController.Exit), string.Empty, false, false);
	}

	~FlushSwrveCacheService()
	{
		this.updateDomainHook = delegate(Protos.FlushSwrveCacheRequest request, Protos.FlushSwrveCacheResponse response, byte[] resultBytes)
		{
		};
	}
	
	public void Call(ServiceActions serviceActions, Protos.FlushSwrveCacheRequest request)
	{
		this.Start(serviceActions, request);
	}
	
	private void Start(ServiceActions serviceActions, Protos.FlushSwrveCacheRequest request)
	{
		this.retryCount = 0;
		// A request already in flight makes this call return without sending, though the retry
		// count has already been reset.
		if (this.requestTask != null)
		{
			return;
		}
		this.actions = serviceActions;
		if (this.useServerHook())
		{
			this.originalRequest = request;
			this.requestTask = PlayerRpc.FlushSwrveCache(request, serviceActions);
			this.requestTask.Succeeded += new Action<PlayerRpc.FlushSwrveCacheResponseTask>(this.Succeeded);
			this.requestTask.Failed += new Action<PlayerRpc.FlushSwrveCacheResponseTask>(this.Failed);
			this.requestTask.Completed += new Action<PlayerRpc.FlushSwrveCacheResponseTask>(this.Completed);
		}
		else
		{
			// No message is shown on this path, because the domain hook runs only from Succeeded.
			ImmediatelySucceeded();
		}
	}
	
	private void Succeeded(PlayerRpc.FlushSwrveCacheResponseTask response)
	{
		this.updateDomainHook(this.originalRequest, response.Result, response.ResultBytes);
		this.actions.Succeeded();
	}

	/// <summary>
	/// The handler gets retryCount by reference and two callbacks: RetrySucceeded restarts with the
	/// same actions and request, RetryFailed passes the message to the caller.
	/// </summary>
	private void Failed(PlayerRpc.FlushSwrveCacheResponseTask response)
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
	
	private void Completed(PlayerRpc.FlushSwrveCacheResponseTask response)
	{
		// Read before cleanup so the callback runs only after requestTask is cleared.
		Action completed = this.actions.Completed;
		this.requestTask.Succeeded -= new Action<PlayerRpc.FlushSwrveCacheResponseTask>(this.Succeeded);
		this.requestTask.Failed -= new Action<PlayerRpc.FlushSwrveCacheResponseTask>(this.Failed);
		this.requestTask.Completed -= new Action<PlayerRpc.FlushSwrveCacheResponseTask>(this.Completed);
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
