using System;

/// <summary>
/// Initializes a set of systems and reports when all are done. In order, each one starts when the
/// one before it has finished; otherwise all start at once. A system that throws while
/// initializing stops the set: the failure action runs (the others' completions are then ignored).
/// </summary>
public class Initializer : ILoggable
{
    private readonly IInitializable[] _systems;
    private readonly Action _onFinished;
    private readonly Action _onFailed;
    private int _remaining;
    private bool _failed;

    public Initializer(IInitializable[] systems, Action onFinished, Action onFailed, bool inOrder)
    {
        _systems = systems;
        _onFinished = onFinished;
        _onFailed = onFailed;
        _remaining = systems.Length;

        if (_remaining == 0)
        {
            Finish();
        }
        else if (inOrder)
        {
            Start(0, true);
        }
        else
        {
            for (int i = 0; i < systems.Length && !_failed; i++)
            {
                Start(i, false);
            }
        }
    }

    private void Start(int index, bool inOrder)
    {
        IInitializable system = _systems[index];
        bool done = false;
        try
        {
            system.Initialize(() =>
            {
                // Each system counts once, however often it calls back.
                if (done || _failed)
                {
                    return;
                }
                done = true;
                _remaining--;
                if (inOrder && index + 1 < _systems.Length)
                {
                    Start(index + 1, true);
                }
                else if (_remaining == 0)
                {
                    Finish();
                }
            });
        }
        catch (Exception e)
        {
            this.LogError("Initializing " + system.GetType().Name + " failed: " + e);
            _failed = true;
            if (_onFailed != null)
            {
                _onFailed();
            }
        }
    }

    private void Finish()
    {
        if (_onFinished != null)
        {
            _onFinished();
        }
    }
}
