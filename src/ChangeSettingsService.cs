/*
 * Sends a guild settings change through the guild RPC and records the server's response code in
 * the domain. The player's guild data is replaced only when that code is SUCCESS. Start builds the
 * task and subscribes its events, and Succeeded runs UpdateDomain before notifying the caller.
 * Failed defers to the service error handler with retryCount, and Completed detaches the handlers
 * and clears the task.
 */
using System;
using System.Security.Cryptography;
using Protos;

public class ChangeSettingsService : Service
{
	public delegate bool ReturnsBoolDelegate();
	
	private Action<ChangeSettingsRequest, ChangeSettingsResponse, byte[]> updateDomainHook = (a, b, e) => {};
	private ReturnsBoolDelegate useServerHook = () => true;
	
	public ChangeSettingsService()
	{
		updateDomainHook = UpdateDomain;
	}

	void UpdateDomain(ChangeSettingsRequest request, ChangeSettingsResponse response, byte[] resultBytes)
	{
		// The code is stored after every successful RPC, so a refused change still leaves its code
		// in LastGuildResponseCode while Player.Guild keeps its earlier value.
		_domain.LastGuildResponseCode = GuildHelper.GuildResponseProtoToEnum(response.ResponseCode);
		if(response.ResponseCode == Protos.GuildResponseCode.SUCCESS)
		{
			_domain.Player.Guild = GuildHelper.GuildDataToGuildDO(response.GuildData);
		}
	}

	~ChangeSettingsService()
	{
		updateDomainHook = (a, b, e) => {};
	}
	
	private ServiceActions actions;
	private ChangeSettingsRequest originalRequest;
	private GuildRpc.ChangeSettingsResponseTask requestTask;
	private int retryCount;
	
	public void Call(ServiceActions serviceActions, ChangeSettingsRequest request)
	{
		Start(serviceActions, request);
	}
	
	private void Start(ServiceActions serviceActions, ChangeSettingsRequest request)
	{
		retryCount = 0;
		if (requestTask != null) {
			return;
		}
		actions = serviceActions;
		if (useServerHook()) {
			originalRequest = request;
			requestTask = GuildRpc.ChangeSettings(request, serviceActions);
			requestTask.Succeeded += Succeeded;
			requestTask.Failed += Failed;
			requestTask.Completed += Completed;
		}
		else {
			ImmediatelySucceeded();
		}
	}
	
	private void Succeeded(GuildRpc.ChangeSettingsResponseTask response)
	{
		updateDomainHook(originalRequest, response.Result, response.ResultBytes);
		actions.Succeeded();
	}
	
	/// <summary>
	/// The injected _serviceErrorHandler is used when set, otherwise one is fetched from Injector;
	/// retryCount is passed by reference so the handler can update it between attempts.
	/// </summary>
	private void Failed(GuildRpc.ChangeSettingsResponseTask response)
	{
		(_serviceErrorHandler ?? Injector.Instance.Get<ServiceErrorHandler>(null, null)).HandleServiceError(ref retryCount, response, RetrySucceeded, RetryFailed);
	}
	
	private void RetrySucceeded()
	{
		retryCount = 0;
		Start(actions, originalRequest);
	}
	
	private void RetryFailed(string message)
	{
		actions.Failed(message);
	}
	
	/// <summary>
	/// Handlers are removed before the task reference is dropped, so a later Start subscribes to a
	/// fresh task without this one still calling back.
	/// </summary>
	private void Completed(GuildRpc.ChangeSettingsResponseTask response)
	{
		Action serviceActionsCompleted = actions.Completed;
		requestTask.Succeeded -= Succeeded;
		requestTask.Failed -= Failed;
		requestTask.Completed -= Completed;
		requestTask = null;
		serviceActionsCompleted();
	}
	
	private void ImmediatelySucceeded()
	{
		actions.Succeeded();
		ImmediatelyCompleted();
	}
	
	private void ImmediatelyCompleted()
	{
		Action serviceActionsCompleted = actions.Completed;
		requestTask = null;
		actions = null;
		serviceActionsCompleted();
	}
}
