/*
 * Claims achievements through the player RPC and applies the result. For each returned achievement
 * that matches a known mission, it grants the mission rewards and adds any awarded units to the
 * roster. It sends telemetry for completed missions, then copies the server's completion flag and
 * progress onto the mission. Gallery entries in the response are then processed against their unit
 * definitions, and the wallet is flagged as changed. The request lifecycle, with retries through
 * the service error handler and an offline path when useServerHook returns false, matches the
 * other services.
 */
using System;
using System.Security.Cryptography;
using Protos;

public class ClaimAchievementService : Service
{
	public delegate bool ReturnsBoolDelegate();
	
	private Action<ClaimAchievementRequest, AchievementResponse, byte[]> updateDomainHook = (a, b, e) => {};
	private ReturnsBoolDelegate useServerHook = () => true;

	[Inject]
	MissionsHelper _missionsHelper;
	
	public ClaimAchievementService()
	{
		updateDomainHook = UpdateDomain;
	}

	void UpdateDomain(ClaimAchievementRequest request, AchievementResponse response, byte[] resultBytes)
	{
		foreach (Achievement achieve in response.Achievement) {
			var mission = _domain.MissionStatus.GetMissionByID(achieve.Id);
			// Achievements with no matching mission in MissionStatus are skipped entirely,
			// including their awarded units and telemetry.
			if (mission != null) {
				_missionsHelper.AddRewardsToDomainForCompletedMission(mission, false);
				if(achieve.Award != null && achieve.Award.Unit != null) {
					foreach (Unit unit in achieve.Award.Unit)
					{
						_domain.Roster.AddUnit(UnitUtil.CreateUnitDO(unit),true);
					}
				}

				// Only the first currency reward is reported; a mission rewarding gold 500 then
				// gems 10 reports "Gold" and 500, and one with no currency rewards reports "None"
				// and 0.
				var enumerator = mission.GetCurrencyRewardsEnumerator();
				string currencyString;
				int currencyQuantity;
				if (enumerator.MoveNext()) {
					currencyString = enumerator.Current.Key.ToString();
					currencyQuantity = enumerator.Current.Value;
				} else {
					currencyString = "None";
					currencyQuantity = 0;
				}

				//When the player claims rewards for a mission, let the telemetry proxy know so it can send an event to Synergy.
				if (mission.Completed) {
					_synergyProxy.SendGameTelemetryEvent(
						(int)SynergyTrackingEventType.T2492_AchievementClaimed,
						SynergyTrackingEventKey.EventParam1,
						mission.Id,
						SynergyTrackingEventKey.EventParam3,
						currencyString,
						SynergyTrackingEventKey.EventParam4,
						currencyQuantity.ToString()
					);

					//When the player gets gold or gems from a Mission, also send a 
					//required event for that currency.
					SynergyTrackingEventType telemetryEvent = SynergyTrackingEventType.T_undefined;

					// Matching compares enum name strings, so any other currency leaves the event
					// T_undefined and no required event is sent.
					if (currencyString == CurrencyEnum.Gold.ToString()) {
						telemetryEvent = SynergyTrackingEventType.T40011_GoldEarnedMissions;
					}
					else if (currencyString == CurrencyEnum.Gems.ToString()) {
						telemetryEvent = SynergyTrackingEventType.T40012_GemsEarnedMissions;
					}

					if (telemetryEvent != SynergyTrackingEventType.T_undefined) {
						_synergyProxy.SendRequiredTelemetryEvent(
							(int)telemetryEvent,
							SynergyTrackingEventKey.ValueType,
							currencyQuantity.ToString(),
							SynergyTrackingEventKey.Result,
							"Achievement",
							SynergyTrackingEventKey.Location,
							mission.Id
						);
					}
				}

				// Server values overwrite the local mission only after rewards and telemetry have
				// used the earlier state.
				mission.Completed = achieve.Achieved;
				mission.ProgressQuantity = achieve.Progress;

			}
		}

		foreach (GalleryEntry ge in response.GalleryEntry) {
			// Gallery ids arrive as strings and must parse as integers; int.Parse throws
			// otherwise.
			UnitDefinitionDO unitdef = _domain.UnitDefinitions.UnitDefinitions[int.Parse(ge.Id)];
            unitdef.ProcessGalleryEntry(ge, false);
		}

		// Called once after both loops rather than once per mission.
		_domain.Player.WalletChanged();
	}

	~ClaimAchievementService()
	{
		updateDomainHook = (a, b, e) => {};
	}
	
	private ServiceActions actions;
	private ClaimAchievementRequest originalRequest;
	private PlayerRpc.AchievementResponseTask requestTask;
	private int retryCount;
	
	public void Call(ServiceActions serviceActions, ClaimAchievementRequest request)
	{
		Start(serviceActions, request);
	}
	
	private void Start(ServiceActions serviceActions, ClaimAchievementRequest request)
	{
		retryCount = 0;
		if (requestTask != null) {
			return;
		}
		actions = serviceActions;
		if (useServerHook()) {
			originalRequest = request;
			requestTask = PlayerRpc.ClaimAchievement(request, serviceActions);
			requestTask.Succeeded += Succeeded;
			requestTask.Failed += Failed;
			requestTask.Completed += Completed;
		}
		else {
			ImmediatelySucceeded();
		}
	}
	
	private void Succeeded(PlayerRpc.AchievementResponseTask response)
	{
		updateDomainHook(originalRequest, response.Result, response.ResultBytes);
		actions.Succeeded();
	}
	
	private void Failed(PlayerRpc.AchievementResponseTask response)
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
	
	private void Completed(PlayerRpc.AchievementResponseTask response)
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
