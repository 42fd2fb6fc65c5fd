/*
 * Claims an ally code incentive through the ally list RPC. On success, it files the award as a new
 * inbox message, adds each awarded unit to the roster and processes any gallery entries against
 * their unit definitions. Unlike the sibling services, UpdateDomain reads the domain through a
 * fallback that asks Injector for a Domain when _domain is null. Call, Start and the task
 * callbacks follow the shared request lifecycle, including retries through the service error
 * handler. When useServerHook returns false, the caller gets success and completion immediately.
 */
using System;
using System.Security.Cryptography;
using Protos;

public class ClaimAllyCodeIncentiveService : Service
{
	public delegate bool ReturnsBoolDelegate();
	
	private Action<ClaimAllyCodeIncentiveRequest, ClaimAllyCodeIncentiveResponse, byte[]> updateDomainHook = (a, b, e) => {};
	private ReturnsBoolDelegate useServerHook = () => true;
	
	public ClaimAllyCodeIncentiveService()
	{
		updateDomainHook = UpdateDomain;
	}

	void UpdateDomain(ClaimAllyCodeIncentiveRequest request, ClaimAllyCodeIncentiveResponse response, byte[] resultBytes)
	{
		(_domain ?? Injector.Instance.Get<Domain>(null, null)).InboxMessages.InboxMessages.Add(new InboxMessageDO(response.Award));

		foreach (Unit unit in response.Award.Unit)
		{
            UnitDO unitDO = UnitUtil.CreateUnitDO(unit);
            (_domain ?? Injector.Instance.Get<Domain>(null, null)).Roster.AddUnit(unitDO, true);
		}
        
        // A null or empty gallery entry list skips the loop; each id that is present must parse as
        // an integer.
        if (response.GalleryEntry != null && response.GalleryEntry.Count > 0)
        {
            foreach (GalleryEntry ge in response.GalleryEntry)
            {
                UnitDefinitionDO unitdef = (_domain ?? Injector.Instance.Get<Domain>(null, null)).UnitDefinitions.UnitDefinitions[int.Parse(ge.Id)];
                unitdef.ProcessGalleryEntry(ge, false);
            }
        }
	}

	~ClaimAllyCodeIncentiveService()
	{
		updateDomainHook = (a, b, e) => {};
	}
	
	private ServiceActions actions;
	private ClaimAllyCodeIncentiveRequest originalRequest;
	private AllyListRpc.ClaimAllyCodeIncentiveResponseTask requestTask;
	private int retryCount;
	
	public void Call(ServiceActions serviceActions, ClaimAllyCodeIncentiveRequest request)
	{
		Start(serviceActions, request);
	}
	
	private void Start(ServiceActions serviceActions, ClaimAllyCodeIncentiveRequest request)
	{
		retryCount = 0;
		if (requestTask != null) {
			return;
		}
		actions = serviceActions;
		if (useServerHook()) {
			originalRequest = request;
			requestTask = AllyListRpc.ClaimAllyCodeIncentive(request, serviceActions);
			requestTask.Succeeded += Succeeded;
			requestTask.Failed += Failed;
			requestTask.Completed += Completed;
		}
		else {
			ImmediatelySucceeded();
		}
	}
	
	private void Succeeded(AllyListRpc.ClaimAllyCodeIncentiveResponseTask response)
	{
		// The domain is updated before the caller's Succeeded runs, so the caller already sees the
		// new roster and inbox state.
		updateDomainHook(originalRequest, response.Result, response.ResultBytes);
		actions.Succeeded();
	}
	
	private void Failed(AllyListRpc.ClaimAllyCodeIncentiveResponseTask response)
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
	
	private void Completed(AllyListRpc.ClaimAllyCodeIncentiveResponseTask response)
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
		// Unlike Completed, this path also nulls actions, so the callback is read into a local
		// first and can still be invoked afterwards.
		Action serviceActionsCompleted = actions.Completed;
		requestTask = null;
		actions = null;
		serviceActionsCompleted();
	}
}
