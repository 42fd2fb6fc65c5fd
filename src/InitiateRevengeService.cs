/*
 * Starts a revenge match-making request and, on success, hands the original request and the
 * response to FindPlayerService to fill in the opponent. Start issues the call and subscribes to
 * the task, Succeeded updates the domain and then reports success, Failed routes to
 * ServiceErrorHandler for a retry or a failure, and Completed detaches the handlers and resets
 * requestTask.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class InitiateRevengeService
	: Service
{	
	//Service data
	private ServiceActions actions;
	private Protos.MatchMakingRequest originalRequest;
	
	private MatchMakingRpc.MatchMakingResponseTask requestTask;
	private int retryCount; //don't initialize, defaults to 0 anyways, otherwise its 0 both places - in constructor and in desclaration
	//Injections
	[Inject]
	private FindPlayerService _findPlayerService;
	
	//Mock overrides
	private Action<Protos.MatchMakingRequest,Protos.MatchMakingResponse,byte[]> updateDomainHook = (a, b, e) => {return;};
	public delegate bool ReturnsBoolDelegate();
	private ReturnsBoolDelegate useServerHook = () => true;
	
	public InitiateRevengeService()
	{
		updateDomainHook = UpdateDomain;
	}
	
	//Service update
	private void UpdateDomain (Protos.MatchMakingRequest request, Protos.MatchMakingResponse response, byte[] resultBytes)
	{
		// The injected field is used when it is set; otherwise the service is resolved from the
		// global Injector at update time.
		FindPlayerService findPlayerService = 
			_findPlayerService ?? Injector.Instance.Get<FindPlayerService>();

		// The original request, not only the response, is forwarded to the opponent-population
		// step.
		findPlayerService.PopulateOpponent (request, response);
	}
	
	~InitiateRevengeService()
	{
		updateDomainHook = (a, b, e) => {return;};
	}
	
	//Start
	public void Call (ServiceActions serviceActions, Protos.MatchMakingRequest request) //addtl
	{
		
		Start (serviceActions, request);
	}
	
	private void Start(ServiceActions serviceActions, Protos.MatchMakingRequest request)
	{
		
		retryCount = 0;
		
		//If there is an ongoing service call wait for it to end before trying again
		if (requestTask != null)
			return;
		
		actions = serviceActions;
		
		if (useServerHook())
		{
			originalRequest = request;
			requestTask = MatchMakingRpc.initiateRevenge (request, serviceActions);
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
	private void Succeeded(MatchMakingRpc.MatchMakingResponseTask response)
	{
		//update domain transforms the Protobuffer into usable Domain equivalents
		updateDomainHook(originalRequest, response.Result, response.ResultBytes);
		actions.Succeeded();
	}
	
	private void Failed(MatchMakingRpc.MatchMakingResponseTask response)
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
	
	private void Completed (MatchMakingRpc.MatchMakingResponseTask response)
	{
		// The Completed callback is read before cleanup, and requestTask is cleared before that
		// callback runs, so a Call made from inside the callback is not rejected by the in-flight
		// guard.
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
		// actions is nulled before the callback runs, so the delegate has to be captured first or
		// the call would dereference null.
		var completed = actions.Completed;
		requestTask = null;
		actions = null;
		completed ();
	}
	
}
