/// <summary>
/// Codes of the screen-visit events the leaderboard popup sends; the same visits the event popups
/// send as TelemetryEventKey.LEADERBOARD_VISITED and BATTLE_HISTORY_VISITED.
/// </summary>
public enum SynergyGameTelemetryType
{
	LeaderboardVisit = TelemetryEventKey.LEADERBOARD_VISITED,
	BattleHistoryVisit = TelemetryEventKey.BATTLE_HISTORY_VISITED,
}
