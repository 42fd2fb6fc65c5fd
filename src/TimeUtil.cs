using System;

/// <summary>
/// Time helpers. Times are Unix times and spans in seconds, as the server and DeviceInfo keep them.
/// </summary>
public static class TimeUtil
{
    private static readonly DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    public static void InitializeRandomSeed()
    {
        UnityEngine.Random.InitState((int)(DateTime.UtcNow.Ticks & 0x7FFFFFFF));
    }

    /// <summary>
    /// The device's current Unix time in seconds.
    /// </summary>
    public static long CurrentTimestamp()
    {
        return (long)(DateTime.UtcNow - UNIX_EPOCH).TotalSeconds;
    }

    public static DateTime UnixToDateTime(long unixSeconds)
    {
        return UNIX_EPOCH.AddSeconds(unixSeconds);
    }

    /// <summary>
    /// A span in its largest whole unit, from the text "TIME_DAYS", "TIME_HOURS", "TIME_MINUTES"
    /// or "TIME_SECONDS" with the suffix appended to the key (for example "_AGO"); with
    /// twoTerms the next smaller unit follows, the suffix on it alone ("2d 3h ago").
    /// </summary>
    public static string RelativeTimeString(long seconds, string suffix = "", bool twoTerms = false)
    {
        if (seconds < 0)
        {
            seconds = 0;
        }
        long[] sizes = { 86400, 3600, 60, 1 };
        string[] keys = { "TIME_DAYS", "TIME_HOURS", "TIME_MINUTES", "TIME_SECONDS" };
        int unit = 0;
        while (unit < sizes.Length - 1 && seconds < sizes[unit])
        {
            unit++;
        }
        LocalizationManager localizationManager = LocalizationManager.Instance;
        long rest = twoTerms && unit < sizes.Length - 1 ? (seconds % sizes[unit]) / sizes[unit + 1] : 0;
        if (rest == 0)
        {
            return localizationManager.LocalizeAndFormat(keys[unit] + suffix, seconds / sizes[unit]);
        }
        // the suffix ("ago") goes on the last term only: "2d 3h ago"
        return localizationManager.LocalizeAndFormat(keys[unit], seconds / sizes[unit]) + " " + localizationManager.LocalizeAndFormat(keys[unit + 1] + suffix, rest);
    }

    public static string RelativeTimeStringPastTenseMediumFormat(long seconds)
    {
        return RelativeTimeString(seconds, "_AGO", true);
    }

    public static string ShortTimeStringPastTenseOneTerm(long seconds)
    {
        return RelativeTimeString(seconds, "_AGO");
    }

    /// <summary>
    /// "H:MM:SS", or "D:HH:MM:SS" from a day up.
    /// </summary>
    public static string ShortTimeString(long seconds)
    {
        if (seconds < 0)
        {
            seconds = 0;
        }
        TimeSpan span = TimeSpan.FromSeconds(seconds);
        return span.Days > 0
            ? string.Format("{0}:{1:00}:{2:00}:{3:00}", span.Days, span.Hours, span.Minutes, span.Seconds)
            : string.Format("{0}:{1:00}:{2:00}", span.Hours, span.Minutes, span.Seconds);
    }

    /// <summary>
    /// The King of the Hill countdown: "KOTH_TIMER" with the short time.
    /// </summary>
    public static string SetupKingOfTheHillTimerString(long seconds)
    {
        return LocalizationManager.Instance.LocalizeAndFormat("KOTH_TIMER", ShortTimeString(seconds));
    }
}
