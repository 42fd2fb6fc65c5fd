/// <summary>
/// Screen state for LeaderboardKingOfTheHillScreenView, with no members of its own.
/// </summary>
public class LeaderboardKingOfTheHillScreenState : ScreenState<LeaderboardKingOfTheHillScreenView>
{
}
