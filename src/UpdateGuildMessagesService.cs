using Protos;

/// <summary>
/// Polls guild chat, appends new chat and event messages, and keeps timestamps and unread counts
/// current.
/// </summary>
public class UpdateGuildMessagesService : Service
{
	public delegate bool ReturnsBoolDelegate();

	[Inject]
	private GuildHelper _guildHelper;

	private ServiceActions actions;

	private GuildMessagesRequest originalRequest;

	private GuildRpc.GuildMessagesResponseTask requestTask;

	private int retryCount;

	private System.Action<GuildMessagesRequest, GuildMessagesResponse, byte[]> updateDomainHook = delegate
	{
	};

	private ReturnsBoolDelegate useServerHook = () => true;

	public UpdateGuildMessagesService()
	{
		updateDomainHook = UpdateDomain;
	}

	~UpdateGuildMessagesService()
	{
		updateDomainHook = delegate
		{
		};
	}

	private void UpdateDomain(GuildMessagesRequest request, GuildMessagesResponse response, byte[] resultBytes)
	{
		// The response code is stored even on failure; the domain is changed further only on
		// Success.
		_domain.LastGuildResponseCode = GuildHelper.GuildResponseProtoToEnum(response.ResponseCode);
		int unreadCount = 0;
		if (response.ResponseCode == Protos.GuildResponseCode.SUCCESS)
		{
			long latestTimestamp = 0L;
			foreach (GuildPlayerChat chatMessage in response.ChatMessages)
			{
				_domain.GuildChatDO.PlayerMessages.Add(_guildHelper.GuildPlayerChatToDO(chatMessage));
				// Chat and event messages share one latest timestamp so the newest of either kind
				// wins.
				if (chatMessage.Time > latestTimestamp)
				{
					latestTimestamp = chatMessage.Time;
				}
				// Unread means newer than the last read timestamp; with messages at 100, 200, 300
				// and last read 150, two are counted.
				if (chatMessage.Time > _domain.GuildChatDO.LastReadMessageTimestamp)
				{
					unreadCount++;
				}
			}
			foreach (GuildEventMessage eventMessage in response.EventMessages)
			{
				_domain.GuildChatDO.GuildEvents.Add(_guildHelper.GuildEventMessageToDO(eventMessage));
				if (eventMessage.Time > latestTimestamp)
				{
					latestTimestamp = eventMessage.Time;
				}
				if (eventMessage.Time > _domain.GuildChatDO.LastReadMessageTimestamp)
				{
					unreadCount++;
				}
			}
			// The last message timestamp only moves forward, so an empty or older poll leaves it
			// unchanged.
			if (latestTimestamp > _domain.GuildChatDO.LastMessageTimestamp)
			{
				_domain.GuildChatDO.LastMessageTimestamp = latestTimestamp;
			}
			// Unread messages accumulate across polls, while MessagesReceivedLastPoll holds only
			// this poll's count.
			_domain.GuildChatDO.UnreadMessages += unreadCount;
			_domain.GuildChatDO.MessagesReceivedLastPoll = unreadCount;
			// Listeners are notified only when this poll brought unread messages.
			if (unreadCount > 0)
			{
				_domain.GuildChatDO.NewMessages();
			}
		}
	}

	public void Call(ServiceActions serviceActions, GuildMessagesRequest request)
	{
		Start(serviceActions, request);
	}

	private void Start(ServiceActions serviceActions, GuildMessagesRequest request)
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
			requestTask = GuildRpc.UpdateGuildMessages(request, serviceActions);
			requestTask.Succeeded += Succeeded;
			requestTask.Failed += Failed;
			requestTask.Completed += Completed;
		}
		else
		{
			ImmediatelySucceeded();
		}
	}

	private void Succeeded(GuildRpc.GuildMessagesResponseTask response)
	{
		updateDomainHook(originalRequest, response.Result, response.ResultBytes);
		actions.Succeeded();
	}

	private void Failed(GuildRpc.GuildMessagesResponseTask response)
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

	private void Completed(GuildRpc.GuildMessagesResponseTask response)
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
