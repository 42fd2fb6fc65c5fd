/*
 * Static timing profiler keyed by string tags. StartProfile stamps a tag's start time, and
 * EndProfile adds the time elapsed since that stamp and counts one call. GetResults writes each
 * tag with at least one ended call as tag:seconds:calls;. It then adds FPS, the runtime since the
 * last Reset, and the highest managed-memory reading seen. Each EndProfile needs an earlier
 * StartProfile for the same tag.
 */
using System;
using System.Collections.Generic;
using System.Text;

public class Profile : ILoggable
{
    public struct ProfilePoint
    {
        public DateTime lastRecorded;
        public TimeSpan totalTime;
        public int totalCalls;
    }

    /// <summary>
    /// Exists only so the static methods have an ILoggable instance to log warnings through.
    /// </summary>
    static Profile _instance = new Profile();

    static Dictionary<string,ProfilePoint> profiles = new Dictionary<string, ProfilePoint>();

    // profile output of running time and maximum memory value seen
    static DateTime startTime = DateTime.UtcNow;
    static long maxMemory = 0;

    private Profile(){}

    public static void StartProfile(string tag)
    {
        ProfilePoint pp;
        // A new tag starts from a zeroed struct, while an existing tag keeps its totals and only
        // its start stamp moves. ProfilePoint is a struct, so the copy must be written back to the
        // dictionary.
        profiles. TryGetValue(tag, out pp);
        pp.lastRecorded = DateTime.UtcNow;
        profiles[tag] = pp;
    }

    public static void EndProfile(string tag)
    {
        if ( !profiles.ContainsKey(tag) )
        {
            _instance.LogWarning("Can only end profiling for a tag which has already been started (tag was " + tag + ")");
            return;
        }

        ProfilePoint pp = profiles[tag];
        pp.totalTime += (DateTime.UtcNow - pp.lastRecorded);
        pp.totalCalls++;
        profiles[tag] = pp;
    }

    public static void Reset()
    {
        profiles.Clear();
        startTime = DateTime.UtcNow;
    }

    public static StringBuilder GetResults()
    {
        TimeSpan totalRuntime = (DateTime.UtcNow - startTime);
        var sb = new StringBuilder();

        foreach (KeyValuePair<string, ProfilePoint> kvp in profiles)
        {
            var t = kvp.Value.totalTime.TotalSeconds;
            int ct = kvp.Value.totalCalls;

            if ( ct < 1 ) continue;

            sb.Append(kvp.Key);
            sb.Append(":");
            sb.Append(t.ToString("F5"));
            sb.Append(":");
            sb.Append(ct);
            sb.Append(";");
        }

        // also add perf and memory stats
        sb.Append("FPS:");
        sb.Append(FPS.Instance.CurrentFPS.ToString("F1"));
        sb.Append(";TotalRuntime:");
        sb.Append(totalRuntime.TotalSeconds.ToString("F3"));

        long tm = System.GC.GetTotalMemory(false);
        if (tm > maxMemory) maxMemory = tm;
        sb.Append(";MaxMemory:");
        sb.Append(maxMemory);

        return sb;
    }
}
