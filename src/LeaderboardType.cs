/// <summary>
/// The platform leaderboards the game posts to.
/// </summary>
public enum LeaderboardType
{
	Trophies
}
