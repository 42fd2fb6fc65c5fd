using System;
using System.Collections.Generic;

/// <summary>
/// Waits for a set of calls: each action passed to Wait (neededCallbacks times) must report through
/// Called, and once all have, the OnFinished actions run once. The waiter is then empty and can be
/// armed again with Wait and OnFinished.
/// </summary>
public class Waiter
{
    private readonly List<Action> _pending = new List<Action>();
    private Action _onFinished;

    public Waiter Wait(Action call, int neededCallbacks = 1)
    {
        for (int i = 0; i < neededCallbacks; i++)
        {
            _pending.Add(call);
        }
        return this;
    }

    public Waiter OnFinished(Action onFinished)
    {
        _onFinished += onFinished;
        return this;
    }

    /// <summary>
    /// Whether calls are still awaited.
    /// </summary>
    public bool IsWaiting()
    {
        return _pending.Count > 0;
    }

    /// <summary>
    /// Reports one awaited call; a call not awaited is ignored. A call matches by its object and
    /// method name, so an override's report (Called(OnShow)) answers the wait on base.OnShow.
    /// </summary>
    public void Called(Action call)
    {
        int index = _pending.FindIndex(p => p.Target == call.Target && p.Method.Name == call.Method.Name);
        if (index < 0)
        {
            return;
        }
        _pending.RemoveAt(index);
        if (_pending.Count > 0)
        {
            return;
        }
        Action onFinished = _onFinished;
        _onFinished = null;
        if (onFinished != null)
        {
            onFinished();
        }
    }
}
