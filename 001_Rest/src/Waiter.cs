using System;
using System.Collections.Generic;

/// <summary>
/// Waits for a set of calls: each action passed to Wait (neededCallbacks times) must report through Called,
/// and once all have, the OnFinished actions run (once).
/// </summary>
public class Waiter
{
    private readonly List<Action> _pending = new List<Action>();
    private Action _onFinished;
    private bool _finished;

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
        return _pending.Count > 0 && !_finished;
    }

    public void Called(Action call)
    {
        _pending.Remove(call);
        if (_pending.Count == 0 && !_finished)
        {
            _finished = true;
            if (_onFinished != null)
            {
                _onFinished();
            }
        }
    }
}
