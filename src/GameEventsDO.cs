using System.Collections.Generic;

/// <summary>
/// The game events the server sent (GetGameEventHelper), personal PvP events and guild events
/// alike. Which one is current, expired or coming is worked out from the server-adjusted clock on
/// each read.
/// </summary>
public class GameEventsDO : DomainObject
{
    List<GameEventDO> _allGameEvents = new List<GameEventDO>();
    Dictionary<GameEventDO, GameEventDO.EventStatus> _statusWhenSet = new Dictionary<GameEventDO, GameEventDO.EventStatus>();

    public List<GameEventDO> AllGameEvents
    {
        get { return _allGameEvents; }
    }

    /// <summary>
    /// Replaces every event, and remembers each event's status for IsCacheStale.
    /// </summary>
    public void SetEvents(List<GameEventDO> gameEvents)
    {
        _allGameEvents = gameEvents;
        _statusWhenSet.Clear();
        foreach (GameEventDO gameEvent in _allGameEvents)
        {
            _statusWhenSet[gameEvent] = gameEvent.Status;
        }
        Change();
    }

    /// <summary>
    /// Stale once an event has started or ended since the events were set, so they are fetched
    /// again.
    /// </summary>
    public bool IsCacheStale()
    {
        foreach (KeyValuePair<GameEventDO, GameEventDO.EventStatus> entry in _statusWhenSet)
        {
            if (entry.Key.Status != entry.Value)
            {
                return true;
            }
        }
        return false;
    }

    public GameEventDO GetGameEventUsingId(string id)
    {
        return _allGameEvents.Find(gameEvent => gameEvent.Id == id);
    }

    /// <summary>
    /// The running personal (not guild) event, or null.
    /// </summary>
    public GameEventDO CurrentActiveEvent
    {
        get { return _allGameEvents.Find(gameEvent => !gameEvent.GuildEvent && gameEvent.Status == GameEventDO.EventStatus.ACTIVE); }
    }

    public bool HasCurrentActiveEvent
    {
        get { return CurrentActiveEvent != null; }
    }

    public int CurrentEventBanners
    {
        get { return CurrentActiveEvent != null ? CurrentActiveEvent.Banners : 0; }
    }

    public int CurrentEventBannersDelta
    {
        get { return CurrentActiveEvent != null ? CurrentActiveEvent.BannerDelta : 0; }
    }

    /// <summary>
    /// The player's 0-based rank in the current event; -1 when unranked or with no current event.
    /// </summary>
    public int CurrentEventPlayerRank
    {
        get { return CurrentActiveEvent != null ? CurrentActiveEvent.PlayerRank : -1; }
    }

    /// <summary>
    /// The events that have ended, guild events too (the event history gives a guild event's
    /// guild award a row of its own).
    /// </summary>
    public List<GameEventDO> ExpiredEvents
    {
        get { return _allGameEvents.FindAll(gameEvent => gameEvent.Status == GameEventDO.EventStatus.EXPIRED); }
    }

    /// <summary>
    /// The personal events whose rank award waits to be claimed, and with includeGuildEvents the
    /// guild events whose guild award does.
    /// </summary>
    public List<GameEventDO> GetUnclaimedEvents(bool includeGuildEvents = false)
    {
        return _allGameEvents.FindAll(gameEvent => gameEvent.GuildEvent
            ? includeGuildEvents && gameEvent.IsGuildRankAwardAvailable
            : gameEvent.IsRankAwardAvailable);
    }

    /// <summary>
    /// The guild event that ended last, the running one and the one that starts next; each may be
    /// null.
    /// </summary>
    public void GetGuildEvents(out GameEventDO previousEvent, out GameEventDO currentEvent, out GameEventDO nextEvent)
    {
        previousEvent = null;
        currentEvent = null;
        nextEvent = null;
        foreach (GameEventDO gameEvent in _allGameEvents)
        {
            if (!gameEvent.GuildEvent)
            {
                continue;
            }
            switch (gameEvent.Status)
            {
                case GameEventDO.EventStatus.EXPIRED:
                    if (previousEvent == null || gameEvent.EndTime > previousEvent.EndTime)
                    {
                        previousEvent = gameEvent;
                    }
                    break;
                case GameEventDO.EventStatus.ACTIVE:
                    currentEvent = gameEvent;
                    break;
                case GameEventDO.EventStatus.NOT_STARTED:
                    if (nextEvent == null || gameEvent.StartTime < nextEvent.StartTime)
                    {
                        nextEvent = gameEvent;
                    }
                    break;
            }
        }
    }
}
