/*
 * Adds up elapsed time per string key over repeated start and stop pairs and reports it in
 * seconds. Timers live in a list searched linearly by key, each holding a running total of
 * Stopwatch ticks. Initialize only logs and calls back, and Reset does nothing, so timers last
 * until ClearTimers.
 */
using System.Collections.Generic;
using System.Diagnostics;

public class TimeTracker : IInitializable, ILifecycleAware, ILoggable
{
    private static TimeTracker _instance;
    public static TimeTracker Instance
    {
        get
        {
            return _instance ?? (_instance = Injector.Instance.Get<TimeTracker>());
        }
    }

    public void Initialize(InstanceInitializedCallback initializedCallback = null)
    {
		this.Log("Initialize()");

        if (initializedCallback != null)
            initializedCallback(this);
    }
	// IInitializable's form of Initialize, for whoever starts this system through that interface.
	void IInitializable.Initialize(System.Action initializedCallback) { Initialize(delegate { if (initializedCallback != null) initializedCallback(); }); }
    private class CumulativeTimer
    {
        public string Key;
        public Stopwatch Watch;
        public long Ticks;
        public bool Active;
    }
    /// <summary>
    /// Looked up linearly by key through TryGetTimer.
    /// </summary>
    private readonly List<CumulativeTimer> timers = new List<CumulativeTimer>(20);
    public void Reset()
    {
    }
    public void ClearTimers()
    {
        timers.Clear();
    }
    public void StartCumulativeTime(string key)
    {
        CumulativeTimer timer;
        // A first start adds a timer; a start on a running timer is ignored, so nested starts do
        // not restart it.
        if (!TryGetTimer(key, out timer))
        {
            timer = new CumulativeTimer();
            timers.Add(timer);
        }
        else if (timer.Active)
        {
            return;
        }
        timer.Key = key;
        timer.Active = true;
        // Each run gets a new Stopwatch, and the earlier runs are kept in Ticks.
        timer.Watch = new Stopwatch();
        timer.Watch.Start();
    }

    public void StopCumulativeTime(string key)
    {
        CumulativeTimer timer;
        // A stop for an unknown or stopped key is ignored.
        if (!TryGetTimer(key, out timer) || !timer.Active)
        {
            return;
        }
        timer.Watch.Stop();
        timer.Active = false;
        timer.Ticks += timer.Watch.ElapsedTicks;
    }

    public string Report(string[] keys = null)
    {
        string ret = string.Empty;
        if (keys == null)
        {
            foreach (var timer in timers)
            {
                // Ticks are Stopwatch ticks, so dividing by Frequency gives seconds: 25,000,000
                // ticks at a Frequency of 10,000,000 gives "key: 2.5". A run still going is not
                // counted until stopped.
                ret += timer.Key + ": " + ((float)timer.Ticks / (float)Stopwatch.Frequency) + "\n";
            }
        }
        else
        {
            foreach (var key in keys)
            {
                CumulativeTimer timer;
                // Keys with no timer are left out of the report.
                if (TryGetTimer(key, out timer))
                {
                    ret += key + ": " + ((float)timer.Ticks/(float)Stopwatch.Frequency) + "\n";
                }
            }
        }
        return ret;
    }

    private bool TryGetTimer(string key, out CumulativeTimer timer)
    {
        foreach (var t in timers)
        {
            if (key == t.Key)
            {
                timer = t;
                return true;
            }
        }
        timer = null;
        return false;
    }
}
