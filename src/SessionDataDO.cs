/// <summary>
/// What happened in this session only: whether the leaderboard and the battle history visits were
/// already reported to telemetry.
/// </summary>
public class SessionDataDO : DomainObject
{
    private bool _HasReportedLeaderboardVisit; public bool HasReportedLeaderboardVisit { get { return _HasReportedLeaderboardVisit; } set { _HasReportedLeaderboardVisit = value; Change(); } }
    private bool _HasReportedBattleHistoryVisit; public bool HasReportedBattleHistoryVisit { get { return _HasReportedBattleHistoryVisit; } set { _HasReportedBattleHistoryVisit = value; Change(); } }
}
