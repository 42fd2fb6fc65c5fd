/// <summary>
/// How much Domain.Reset rebuilds: everything, or only the player-bound objects.
/// </summary>
public enum ResetLevel
{
    FULL,
    RESTART_GAME
}
