using UnityEngine;
using UnityEngine.Profiling;

public class LowMemorySimulator : MonoBehaviour, IInitializable, ILifecycleAware, ILoggable
{
    private const int ONE_MB = 1048576;
    /// <summary>
    /// The threshold is 216 MB, which is 226492416 bytes.
    /// </summary>
    private const int MEMORY_WARNING_THRESHOLD = ONE_MB * 216;
    private const float UPDATE_INFO_INTERVAL_SECS = 5f;

    private static LowMemorySimulator _instance;
    private long _memUsage;

    public static LowMemorySimulator Instance
    {
        get { return _instance ?? (_instance = Injector.Instance.Get<LowMemorySimulator>()); }
    }

    /// <summary>
    /// Memory polling runs only inside the editor. The callback is still invoked on every platform,
    /// so initialization always completes.
    /// </summary>
    // IInitializable's form of Initialize, for whoever starts this system through that interface.
    void IInitializable.Initialize(System.Action initializedCallback) { Initialize(delegate { if (initializedCallback != null) initializedCallback(); }); }

    public void Initialize(InstanceInitializedCallback initializedCallback)
    {
        if (Application.isEditor)
            SetupRepeater();

        if (initializedCallback != null)
            initializedCallback(this);
    }

    public void Reset()
    {
        // Stops the repeating poll before the instance is destroyed, so UpdateInfo is not invoked
        // on a destroyed object.
        CancelInvoke();

        _instance = null;

        this.DestroyAll();
    }

    private void SetupRepeater()
    {
        CancelInvoke();

        // Invoked by method name, so renaming UpdateInfo silently stops the polling.
        InvokeRepeating("UpdateInfo", UPDATE_INFO_INTERVAL_SECS, UPDATE_INFO_INTERVAL_SECS);
    }

    private void UpdateInfo()
    {
        // usedHeapSize is only meaningful while the profiler is enabled.
        if (!Profiler.enabled)
            return;

        // Show memory usage when it changes by a megabyte or more
        var memInfo = Profiler.usedHeapSize;
        var memUsageDelta = Mathf.Abs(memInfo - _memUsage);
        if (memUsageDelta >= ONE_MB)
        {
            _memUsage = memInfo;
            this.Log("mem: " + (memInfo / ONE_MB) + " MB");
        }

        // Above the threshold, the warning is raised on every poll, once every 5 seconds, for as
        // long as usage stays high.
        if (memInfo < MEMORY_WARNING_THRESHOLD)
            return;
        
        this.LogWarning("Low memory: " + memInfo + " bytes used");

        MemoryManager.Instance.DidReceiveMemoryWarning(string.Format("Editor memory usage: {0:N0} bytes", memInfo));
    }
}
