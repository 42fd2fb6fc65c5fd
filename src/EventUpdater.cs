/*
 * Finds the earliest future start or end time among the game events, measured on the
 * server-adjusted clock, and schedules one delayed call for that moment. When the call fires, the
 * events are fetched again, and a successful fetch schedules the next wait.
 */
using System;
using UnityEngine;

/// <summary>
/// Keeps the game events current: waits until the next event starts or ends, then fetches the
/// events again, which queues the one after.
/// </summary>
public class EventUpdater : ILoggable
{
    [Inject]
    private Domain _domain;

    /// <summary>
    /// The pending delayed call. It is stopped before a new one is queued, so repeated calls never
    /// leave two waits running.
    /// </summary>
    private Coroutine _queued;

    public void QueueNextEventForExpiry()
    {
        CoroutineCreator coroutines = CoroutineCreator.Instance;
        if (_queued != null)
        {
            coroutines.StopCoroutine(_queued);
            _queued = null;
        }

        long now = _domain.DeviceInfo.ServerAdjustedCurrentTime;
        long next = long.MaxValue;
        foreach (GameEventDO gameEvent in _domain.GameEvents.AllGameEvents)
        {
            if (gameEvent.StartTime > now)
            {
                next = Math.Min(next, gameEvent.StartTime);
            }
            if (gameEvent.EndTime > now)
            {
                next = Math.Min(next, gameEvent.EndTime);
            }
        }
        // No event starts or ends after now, so nothing is queued, and the chain stops until
        // something calls this again.
        if (next == long.MaxValue)
        {
            return;
        }
        // For example, with now at 1000 and one event running from 1500 to 3000, next is 1500 and
        // the delay is 500 in the clock's units.
        _queued = coroutines.DelayAction(OnNextEventTime, next - now);
    }

    private void OnNextEventTime()
    {
        // The delayed call has already run, so it is cleared and is not stopped later.
        _queued = null;
        this.Log("A game event started or ended; fetching the events again");
        Services.GetGameEvent(new ServiceActions { Succeeded = QueueNextEventForExpiry });
    }
}
