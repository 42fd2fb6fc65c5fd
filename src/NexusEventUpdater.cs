using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Watches the nexus events once a second and tells its listeners when one starts, ends, or locks
/// again (its time after an unlock ran out).
/// </summary>
public class NexusEventUpdater : MonoBehaviour
{
    private const float CHECK_INTERVAL = 1f;

    [Inject]
    private Domain _domain;

    public event Action<NexusMapEventDO> EventStarted;
    public event Action<NexusMapEventDO> EventEnded;
    public event Action<NexusMapEventDO> EventLocked;

    private Dictionary<string, NexusMapEventDO> _activeEvents = new Dictionary<string, NexusMapEventDO>();
    private readonly HashSet<string> _lockedEventIds = new HashSet<string>();
    private float _timeUntilCheck;

    void Update()
    {
        _timeUntilCheck -= Time.deltaTime;
        if (_timeUntilCheck > 0f)
        {
            return;
        }
        _timeUntilCheck = CHECK_INTERVAL;
        CheckEvents();
    }

    /// <summary>
    /// Compares the active events with the last check: new ones have started, missing ones have
    /// ended, and active ones that turned locked have locked.
    /// </summary>
    public void CheckEvents()
    {
        Domain domain = _domain ?? Injector.Instance.Get<Domain>();
        if (domain == null || domain.NexusMapEventCollection == null)
        {
            return;
        }
        Dictionary<string, NexusMapEventDO> active = new Dictionary<string, NexusMapEventDO>();
        foreach (NexusMapEventDO nexusEvent in domain.NexusMapEventCollection.FindActiveNexusMapEvents())
        {
            active[nexusEvent.Id] = nexusEvent;
        }

        foreach (KeyValuePair<string, NexusMapEventDO> previous in _activeEvents)
        {
            if (!active.ContainsKey(previous.Key) && EventEnded != null)
            {
                EventEnded(previous.Value);
            }
        }
        foreach (KeyValuePair<string, NexusMapEventDO> current in active)
        {
            bool isLocked = current.Value.IsLocked;
            if (!_activeEvents.ContainsKey(current.Key))
            {
                if (EventStarted != null)
                {
                    EventStarted(current.Value);
                }
            }
            else if (isLocked && !_lockedEventIds.Contains(current.Key) && EventLocked != null)
            {
                EventLocked(current.Value);
            }
            if (isLocked) _lockedEventIds.Add(current.Key); else _lockedEventIds.Remove(current.Key);
        }
        _activeEvents = active;
    }
}
