/*
 * Sends a squad-level increase request and rebuilds the roster and the squads from the full roster
 * the server returns. Start subscribes to the RPC task, Succeeded applies the response through
 * updateDomainHook before signalling success, Failed defers to ServiceErrorHandler, which may
 * re-run Start via RetrySucceeded, and Completed unhooks the task and clears it. The request
 * object is kept in originalRequest so that a retry resends it unchanged.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class IncreaseSquadLevelService
	: Service
{	
	//Service data
	private ServiceActions actions;
	private Protos.IncreaseSquadLevelRequest originalRequest;
	private UnitRpc.GetRosterResponseTask requestTask;
	private int retryCount; //don't initialize, defaults to 0 anyways, otherwise its 0 both places - in constructor and in desclaration
	
	//Mock overrides
	private Action<Protos.IncreaseSquadLevelRequest, Protos.GetRosterResponse, byte[]> updateDomainHook
		= (a, b, e) => {return;};
	public delegate bool ReturnsBoolDelegate();
	private ReturnsBoolDelegate useServerHook = () => true;
	
	public IncreaseSquadLevelService()
	{
		updateDomainHook = UpdateDomain;
	}
	
	//Service update
	private void UpdateDomain (Protos.IncreaseSquadLevelRequest request, Protos.GetRosterResponse response, byte[] resultBytes)
	{
		// Both the units and the squad cells are wiped before rebuilding, so any unit or squad
		// absent from the response is gone afterwards.
		_domain.Roster.ClearUnits ();
		_domain.Squads.ClearAllCellsInSquads();
		foreach (Protos.Unit unit in response.Unit)
		{
			var unitDO = UnitUtil.CreateUnitDO(unit);
			_domain.Roster.AddUnit (unitDO, true);
		}
		
		// Squads are built only after every unit has been added, so each SquadDO is constructed
		// against the fully repopulated roster.
		foreach (Protos.Squad squad in response.Squad)
		{
			SquadDO squadDO = 
				new SquadDO(squad, _domain.Roster, _domain.Runes);
			// Squads are placed by their own SquadIndex, not by their position in the response.
			_domain.Squads.SetSquadAtIndex(squad.SquadIndex, squadDO);
		}
		
	}
	
	~IncreaseSquadLevelService()
	{
		updateDomainHook = (a, b, e) => {return;};
	}
	
	//Start
	public void Call (ServiceActions serviceActions, Protos.IncreaseSquadLevelRequest request) //addtl
	{
		
		Start (serviceActions, request);
	}
	
	private void Start(ServiceActions serviceActions, Protos.IncreaseSquadLevelRequest request)
	{
		
		retryCount = 0;
		
		//If there is an ongoing service call wait for it to end before trying again
		if (requestTask != null)
			return;
		
		actions = serviceActions;
		
		if (useServerHook())
		{
			originalRequest = request;
			requestTask = UnitRpc.IncreaseSquadLevel(request, serviceActions);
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
	private void Succeeded(UnitRpc.GetRosterResponseTask response)
	{
		//update domain transforms the Protobuffer into usable Domain equivalents
		updateDomainHook(originalRequest, response.Result, response.ResultBytes);
		actions.Succeeded();
	}
	
	private void Failed(UnitRpc.GetRosterResponseTask response)
	{
		ServiceErrorHandler serviceErrorHandler = _serviceErrorHandler ?? Injector.Instance.Get<ServiceErrorHandler>();
		// retryCount is passed by ref so the handler's changes to it persist across repeated
		// failures of the same request.
		serviceErrorHandler.HandleServiceError(ref retryCount, response, RetrySucceeded, RetryFailed);
	}
	
	private void RetrySucceeded()
	{
		retryCount = 0;
		// Start returns early while requestTask is still set, so this resend only goes out once
		// Completed has cleared it.
		Start (actions, originalRequest);
	}
	
	private void RetryFailed (string message)
	{
		actions.Failed (message);
	}
	
	private void Completed (UnitRpc.GetRosterResponseTask response)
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
