using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the game's restarts and its exit. Reboot drops everything the session holds (the
/// OnReset subscribers, every registered ILifecycleAware object and the whole domain) and starts
/// again from BootupGS; SoftReboot keeps the downloaded definitions, drops the player's state and
/// signs in again from LoginGS. Exit tells its subscribers and quits the application.
/// </summary>
public class LifecycleController : ILoggable
{
    [Inject]
    private Domain _domain;

    private readonly List<ILifecycleAware> _registered = new List<ILifecycleAware>();
    private Action _onReset;
    private Action _onSoftReset;
    private Action _onExit;

    /// <summary>True while a reset runs, so screens that hide during it skip their own saving.</summary>
    public bool ResetInProgress { get; private set; }

    /// <summary>Server time (as sent by GetMetadata) when this client started.</summary>
    public long ClientStartupTimestamp { get; private set; }

    public void SetClientStartupTimestamp(long serverTimestamp)
    {
        ClientStartupTimestamp = serverTimestamp;
    }

    public void Register(ILifecycleAware lifecycleAware)
    {
        if (!_registered.Contains(lifecycleAware))
        {
            _registered.Add(lifecycleAware);
        }
    }

    public void SubscribeOnReset(Action handler) { _onReset += handler; }
    public void UnsubscribeOnReset(Action handler) { _onReset -= handler; }
    public void SubscribeOnSoftReset(Action handler) { _onSoftReset += handler; }
    public void UnsubscribeOnSoftReset(Action handler) { _onSoftReset -= handler; }
    public void SubscribeOnExit(Action handler) { _onExit += handler; }
    public void UnsubscribeOnExit(Action handler) { _onExit -= handler; }

    public void Reboot()
    {
        this.Log("Reboot()");
        ResetInProgress = true;
        try
        {
            if (_onReset != null)
            {
                _onReset();
            }
            foreach (ILifecycleAware lifecycleAware in _registered.ToArray())
            {
                lifecycleAware.Reset();
            }
            Domain().Reset();
        }
        finally
        {
            ResetInProgress = false;
        }
        Transition.ToState<BootupGS>();
    }

    public void SoftReboot()
    {
        this.Log("SoftReboot()");
        ResetInProgress = true;
        try
        {
            if (_onSoftReset != null)
            {
                _onSoftReset();
            }
            Domain().ResetForReauth();
        }
        finally
        {
            ResetInProgress = false;
        }
        Transition.ToState<LoginGS>();
    }

    public void Exit()
    {
        this.Log("Exit()");
        if (_onExit != null)
        {
            _onExit();
        }
        Application.Quit();
    }

    public void Quit()
    {
        Exit();
    }

    private Domain Domain()
    {
        return _domain ?? Injector.Instance.Get<Domain>();
    }
}
