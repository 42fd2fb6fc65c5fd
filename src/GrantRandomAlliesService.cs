/*
 * Fetches a server-chosen ally list and replaces the domain's ally list with it, reporting back
 * through the caller's ServiceActions. Call sends an empty request through Start, which subscribes
 * to the RPC task; Succeeded runs the domain hook and then signals success, Failed hands retry
 * decisions to the error handler, and Completed detaches the handlers and clears requestTask so a
 * later Call can proceed. When useServerHook returns false, no request is sent, and success and
 * completion fire at once without touching the domain.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class GrantRandomAlliesService
	: Service
{	
	//Service data
	private ServiceActions actions;
	private Protos.AllyListRequest originalRequest;
	private AllyListRpc.AllyListResponseTask requestTask;
	private int retryCount; //don't initialize, defaults to 0 anyways, otherwise its 0 both places - in constructor and in desclaration
	
	//Mock overrides
	private Action<Protos.AllyListRequest, Protos.AllyListResponse, byte[]> updateDomainHook
		= (a, b, e) => {return;};
	public delegate bool ReturnsBoolDelegate();
	private ReturnsBoolDelegate useServerHook = () => true;
	
	public GrantRandomAlliesService()
	{
		// The field starts as a no-op so the hook is never null; the constructor then points it at
		// the real update.
		updateDomainHook = UpdateDomain;
	}
	
	//Service update
	private void UpdateDomain (Protos.AllyListRequest request, Protos.AllyListResponse response, byte[] resultBytes)
	{
		// Clearing first makes the result a full replacement, so an empty response leaves no
		// allies.
		_domain.AllyList.Allies.Clear ();
		foreach (Protos.Ally allyProto in response.AllyList.Ally)
		{
			_domain.AllyList.addAlly(AllyUtil.CreateAllyDO(allyProto));
		}
	}
	
	~GrantRandomAlliesService()
	{
		updateDomainHook = (a, b, e) => {return;};
	}
	
	//Start
	public void Call (ServiceActions serviceActions)
	{
		
		Start (serviceActions, new Protos.AllyListRequest ());
	}
	
	private void Start(ServiceActions serviceActions, Protos.AllyListRequest request)
	{
		
		// The counter is reset even when the guard below returns, so a second Call during a live
		// request only zeroes it and is otherwise dropped, and its actions are never invoked.
		retryCount = 0;
		
		//If there is an ongoing service call wait for it to end before trying again
		if (requestTask != null)
			return;
		
		actions = serviceActions;
		
		if (useServerHook())
		{
			originalRequest = request;
			requestTask = AllyListRpc.GrantRandomAllies (request, serviceActions);
			requestTask.Succeeded += Succeeded;
			requestTask.Failed += Failed;
			requestTask.Completed += Completed;
		}
		else
		{
			ImmediatelySucceeded ();
		}
	}
	
	//Success and Failure
	private void Succeeded(AllyListRpc.AllyListResponseTask response)
	{
		//update domain transforms the Protobuffer into usable Domain equivalents
		updateDomainHook(originalRequest, response.Result, response.ResultBytes);
		actions.Succeeded();
	}
	
	private void Failed(AllyListRpc.AllyListResponseTask response)
	{
		ServiceErrorHandler serviceErrorHandler = _serviceErrorHandler ?? Injector.Instance.Get<ServiceErrorHandler>();
		serviceErrorHandler.HandleServiceError(ref retryCount, response, RetrySucceeded, RetryFailed);
	}
	
	private void RetrySucceeded()
	{
		retryCount = 0;
		Start (actions, originalRequest);
	}
	
	private void RetryFailed (string message)
	{
		actions.Failed (message);
	}
	
	private void Completed (AllyListRpc.AllyListResponseTask response)
	{
		var completed = actions.Completed;
		requestTask.Succeeded -= Succeeded;
		requestTask.Failed -= Failed;
		requestTask.Completed -= Completed;
		requestTask = null;
		completed ();
	}
	
	//Helper Methods
	
	private void ImmediatelySucceeded ()
	{
		actions.Succeeded ();
		ImmediatelyCompleted ();
	}
	
	private void ImmediatelyCompleted ()
	{
		var completed = actions.Completed;
		requestTask = null;
		actions = null;
		completed ();
	}
	
}
