using System;

/// <summary>
/// Keeps the difference between the server's clock and the device's. Every reply that carries the
/// server's current time (in seconds) hands it to UpdateServerTimestamp; until the first one the
/// device's own clock is used.
/// </summary>
public class TimeInfo
{
    long _serverOffsetSeconds;

    public void UpdateServerTimestamp(long serverTimestamp)
    {
        _serverOffsetSeconds = serverTimestamp - DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }

    /// <summary>
    /// The server's current time in seconds.
    /// </summary>
    public long ServerAdjustedCurrentTime
    {
        get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds() + _serverOffsetSeconds; }
    }

    /// <summary>
    /// The device's current time in milliseconds, for measuring how long something is shown.
    /// </summary>
    public long GetCurrentTimestampMS()
    {
        return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
    }
}
