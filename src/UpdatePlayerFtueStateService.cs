/*
 * Reports a change in first-time-user-experience state to the server and merges the server's reply
 * into local state. The reply can update missions and unlock their achievements, add reward units
 * and runes, and process unit gallery entries. The completed-flow flags are taken from the request
 * itself. The request lifecycle is the same as in the other services: one pending task at a time,
 * domain update before the caller's success callback, and retries through the shared error
 * handler.
 */
using System.Collections.Generic;
using Protos;

public class UpdatePlayerFtueStateService : Service
{
	public delegate bool ReturnsBoolDelegate();

	[Inject]
	private MissionsHelper _missionsHelper;

	private ServiceActions actions;

	private UpdateFtueStateRequest originalRequest;

	private PlayerRpc.UpdateFtueStateResponseTask requestTask;

	private int retryCount;

	private System.Action<UpdateFtueStateRequest, UpdateFtueStateResponse, byte[]> updateDomainHook = delegate
	{
	};

	private ReturnsBoolDelegate useServerHook = () => true;

	public UpdatePlayerFtueStateService()
	{
		updateDomainHook = UpdateDomain;
	}

	~UpdatePlayerFtueStateService()
	{
		updateDomainHook = delegate
		{
		};
	}

	private void UpdateDomain(UpdateFtueStateRequest request, UpdateFtueStateResponse response, byte[] resultBytes)
	{
		// Achievement ids are gathered only when UpdateMissionsFromProto returns true. Then every
		// achievement in the response is passed on, not only the changed ones.
		if (_missionsHelper.UpdateMissionsFromProto(response.Achievement))
		{
			List<string> missionIds = new List<string>();
			foreach (Achievement achievement in response.Achievement)
			{
				missionIds.Add(achievement.Id);
			}
			_missionsHelper.UnlockAchievementsForMissionIds(missionIds);
		}
		// The reward block is optional in the response. Without it, no units or runes are added.
		if (response.FtueCompleteReward != null)
		{
			foreach (Unit unit in response.FtueCompleteReward.Unit)
			{
				// Each unit is converted to a domain object and added to the roster with the flag
				// set to true.
				_domain.Roster.AddUnit(UnitUtil.CreateUnitDO(unit), true);
			}
			foreach (Rune rune in response.FtueCompleteReward.Rune)
			{
				_domain.Runes.AddRune(RuneUtil.CreateRuneDO(rune));
			}
		}
		foreach (GalleryEntry galleryEntry in response.GalleryEntry)
		{
			// Gallery ids arrive as strings and are parsed to int keys. A non-numeric id makes
			// int.Parse throw, which skips the remaining entries and the flag updates below.
			UnitDefinitionDO unitDefinitionDO = _domain.UnitDefinitions.UnitDefinitions[int.Parse(galleryEntry.Id)];
			unitDefinitionDO.ProcessGalleryEntry(galleryEntry, false);
		}
		// These flags are read from the request, not the response, and are only ever set to true.
		// A request with both false leaves the player's flags unchanged.
		if (request.FtueCompleteFortify)
		{
			_domain.Player.FtueCompleteFortify = true;
		}
		if (request.FtueCompleteConsume)
		{
			_domain.Player.FtueCompleteConsume = true;
		}
	}

	public void Call(ServiceActions serviceActions, UpdateFtueStateRequest request)
	{
		Start(serviceActions, request);
	}

	private void Start(ServiceActions serviceActions, UpdateFtueStateRequest request)
	{
		retryCount = 0;
		if (requestTask != null)
		{
			return;
		}
		actions = serviceActions;
		if (useServerHook())
		{
			originalRequest = request;
			requestTask = PlayerRpc.UpdateFtueState(request, serviceActions);
			requestTask.Succeeded += Succeeded;
			requestTask.Failed += Failed;
			requestTask.Completed += Completed;
		}
		else
		{
			ImmediatelySucceeded();
		}
	}

	private void Succeeded(PlayerRpc.UpdateFtueStateResponseTask response)
	{
		updateDomainHook(originalRequest, response.Result, response.ResultBytes);
		actions.Succeeded();
	}

	private void Failed(PlayerRpc.UpdateFtueStateResponseTask response)
	{
		(_serviceErrorHandler ?? Injector.Instance.Get<ServiceErrorHandler>()).HandleServiceError(ref retryCount, response, RetrySucceeded, RetryFailed);
	}

	/// <summary>
	/// The stored actions and request are replayed with a fresh retry count.
	/// </summary>
	private void RetrySucceeded()
	{
		retryCount = 0;
		Start(actions, originalRequest);
	}

	private void RetryFailed(string message)
	{
		actions.Failed(message);
	}

	private void Completed(PlayerRpc.UpdateFtueStateResponseTask response)
	{
		System.Action completed = actions.Completed;
		requestTask.Succeeded -= Succeeded;
		requestTask.Failed -= Failed;
		requestTask.Completed -= Completed;
		requestTask = null;
		completed();
	}

	private void ImmediatelySucceeded()
	{
		actions.Succeeded();
		ImmediatelyCompleted();
	}

	private void ImmediatelyCompleted()
	{
		System.Action completed = actions.Completed;
		requestTask = null;
		actions = null;
		completed();
	}
}
