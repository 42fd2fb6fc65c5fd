using System;

/// <summary>
/// The statistics on the player's stat card. A zero value is one the server did not send, and the
/// card leaves its line empty. JoinDate is a server time in milliseconds.
/// </summary>
public class PlayerStatsDO : DomainObject
{
    public int AscendancyRank { get; set; }
    public int BestTrophyCount { get; set; }
    public int CurrentPvPStreak { get; set; }
    public int PvPWins { get; set; }
    public int PvPLosses { get; set; }
    public int PvPEventWins { get; set; }
    public int PvPEventLosses { get; set; }
    public int BestBannerCount { get; set; }
    public long JoinDate { get; set; }

    public bool HasAscendancyRank { get { return AscendancyRank > 0; } }
    public bool HasBestTrophyCount { get { return BestTrophyCount > 0; } }
    public bool HasCurrentPvPStreak { get { return CurrentPvPStreak > 0; } }
    public bool HasPvPWins { get { return PvPWins > 0; } }
    public bool HasPvPLosses { get { return PvPLosses > 0; } }
    public bool HasPvPEventWins { get { return PvPEventWins > 0; } }
    public bool HasPvPEventLosses { get { return PvPEventLosses > 0; } }
    public bool HasBestBannerCount { get { return BestBannerCount > 0; } }
    public bool HasJoinDate { get { return JoinDate > 0; } }

    public string JoinDateString
    {
        get { return DateTimeOffset.FromUnixTimeMilliseconds(JoinDate).UtcDateTime.ToShortDateString(); }
    }
}
