/// <summary>
/// Screen state that shows the matchmaking (pre-battle) screen.
/// </summary>
public class BattleMatchmakingScreenState : ScreenState<BattleMatchmakingScreenView>
{
}
