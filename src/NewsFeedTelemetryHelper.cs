
/// <summary>
/// Sends newsfeed, newsfeed claim, key claim, voucher redeem and newsfeed summon telemetry through
/// the synergy service, each as a feature id followed by key and value pairs. The item-tapped event
/// carries the player level and a first-tap flag kept in the game context: while the flag is unset
/// the event sends "1", and the call then sets the flag so later taps send "0". Closing the feed is
/// reported as an item tap with the id "X", so it also reads and sets that flag.
/// </summary>
public class NewsFeedTelemetryHelper
{
	#region vars
	[Inject] private Domain _domain;
	[Inject] private IGameContext _gameContext;
	[Inject] private PrototypeSynergyService _synergyProxy;
	private const string NEWS_FEED_CLOSED = "X";
	#endregion


	#region public methods
	public void SendNewsFeedItemTappedTelemetry(string itemId)
	{
		_synergyProxy.SendGameTelemetryEvent((int)GameTelemetrics.Feature.NEWSFEED, SynergyTrackingEventKey.ClickType, itemId, SynergyTrackingEventKey.ExtraInfo,
												 _domain.Player.Level.ToString(), SynergyTrackingEventKey.Misc,
												 !_gameContext.GetHasSentNewsfeedItemTappedTelemetry() ? "1" : "0"); // Was this the first (1) or subsequent (0) interaction with the newsfeed this application session?
		// Set only after sending, so the value sent above reflects the state from before this
		// call.
		_gameContext.SetHasSentNewsfeedItemTappedTelemetry(true);
	}

    public void SendNewsFeedClaimItemTappedTelemetry(string claimType, string param, string quantity)
    {
        _synergyProxy.SendGameTelemetryEvent((int)GameTelemetrics.Feature.NEWSFEED_CLAIM, SynergyTrackingEventKey.ClickType, claimType, SynergyTrackingEventKey.ExtraInfo,
                                                 param, SynergyTrackingEventKey.Misc,
                                                 quantity);
    }

    public void SendKeyClaimItemTappedTelemetry(string claimType, string param, string quantity)
    {
        _synergyProxy.SendGameTelemetryEvent((int)GameTelemetrics.Feature.KEY_CLAIM, SynergyTrackingEventKey.ExtraInfo, claimType, SynergyTrackingEventKey.ExtraInfo,
                                                 param, SynergyTrackingEventKey.Misc,
                                                 quantity);
    }

    public void SendVoucherClaimItemTappedTelemetry(string claimType, string param, string quantity)
    {
        _synergyProxy.SendGameTelemetryEvent((int)GameTelemetrics.Feature.VOUCHER_REDEEM, SynergyTrackingEventKey.ExtraInfo, claimType, SynergyTrackingEventKey.ExtraInfo,
                                                 param, SynergyTrackingEventKey.Misc,
                                                 quantity);
    }

	public void SendNewsFeedClosedTelemetry()
	{
		SendNewsFeedItemTappedTelemetry(NEWS_FEED_CLOSED);
	}

	public void SendNewsFeedSummonedTelemetryEvent()
	{
		// Sends the player level and the player id, each under a Misc key, plus an empty value
		// under Unknown.
		_synergyProxy.SendGameTelemetryEvent((int)GameTelemetrics.Feature.NEWSFEED_SUMMONED, SynergyTrackingEventKey.Misc, _domain.Player.Level.ToString(), SynergyTrackingEventKey.Misc, _domain.Player.Id,
												SynergyTrackingEventKey.Unknown, string.Empty);
	}
	#endregion
}
