using Protos;

/// <summary>
/// Sends player updates; the reply does not change the local domain.
/// </summary>
public class UpdatePlayerService : Service, ILoggable
{
	public delegate bool ReturnsBoolDelegate();

	/// <summary>
	/// The injector's instance, through which the static helper below reads the domain and the
	/// platform SDK and logs.
	/// </summary>
	private static UpdatePlayerService _instance { get { return Injector.Instance.Get<UpdatePlayerService>(); } }

	private ServiceActions actions;

	private PlayerUpdateRequest originalRequest;

	private PlayerRpc.PlayerUpdateResponseTask requestTask;

	private int retryCount;

	private System.Action<PlayerUpdateRequest, PlayerUpdateResponse, byte[]> updateDomainHook = delegate
	{
	};

	private ReturnsBoolDelegate useServerHook = () => true;

	public UpdatePlayerService()
	{
		updateDomainHook = UpdateDomain;
	}

	~UpdatePlayerService()
	{
		updateDomainHook = delegate
		{
		};
	}

	private void UpdateDomain(PlayerUpdateRequest request, PlayerUpdateResponse response, byte[] resultBytes)
	{
	}

	/// <summary>
	/// Sends the sell id to the game server when a player exists, both ids are available, and the
	/// stored synergy id differs from the current one.
	/// </summary>
	public static void UpdateSynergyInfoOnGameServerIfNeeded()
	{
		// Nothing is sent before a player with an id has loaded.
		if (_instance._domain.Player == null || string.IsNullOrEmpty(_instance._domain.Player.Id))
		{
			_instance.Log("UpdateSynergyInfoOnGameServerIfNeeded: No user at the moment");
			return;
		}
		string synergyID = _instance._synergyProxy.GetSynergyID();
		string sellID = _instance._synergyProxy.GetSellID();
		if (string.IsNullOrEmpty(synergyID) || string.IsNullOrEmpty(sellID))
		{
			_instance.Log("UpdateSynergyInfoOnGameServerIfNeeded: No Synergy UID yet");
		}
		else
		{
			// The check compares synergy ids, yet only the sell id is sent, so it repeats until
			// the player's stored synergy id matches.
			if (_instance._domain.Player.SynergyId == synergyID)
			{
				return;
			}
			// Outcome is only logged; callers are not told whether it worked.
			Services.UpdatePlayer(new ServiceActions(null, null, null, true, true, true)
			{
				Succeeded = () => _instance.Log("UpdateSynergyInfoOnGameServerIfNeeded: Synergy ID set on game server"),
				Failed = (string error) => _instance.Log("UpdateSynergyInfoOnGameServerIfNeeded: Error setting Synergy ID on game server. Error: " + error)
			}, new PlayerUpdateRequest
			{
				SynergySellId = sellID
			});
		}
	}

	public void Call(ServiceActions serviceActions, PlayerUpdateRequest request)
	{
		Start(serviceActions, request);
	}

	private void Start(ServiceActions serviceActions, PlayerUpdateRequest request)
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
			requestTask = PlayerRpc.UpdatePlayer(request, serviceActions);
			requestTask.Succeeded += Succeeded;
			requestTask.Failed += Failed;
			requestTask.Completed += Completed;
		}
		else
		{
			ImmediatelySucceeded();
		}
	}

	private void Succeeded(PlayerRpc.PlayerUpdateResponseTask response)
	{
		updateDomainHook(originalRequest, response.Result, response.ResultBytes);
		actions.Succeeded();
	}

	private void Failed(PlayerRpc.PlayerUpdateResponseTask response)
	{
		(_serviceErrorHandler ?? Injector.Instance.Get<ServiceErrorHandler>()).HandleServiceError(ref retryCount, response, RetrySucceeded, RetryFailed);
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

	private void Completed(PlayerRpc.PlayerUpdateResponseTask response)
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
