/// <summary>
/// The screen a level-up tutorial message sends the player to.
/// </summary>
public enum LevelUpTransitionScreen
{
    LUTS_Store,
    LUTS_Missions,
    LUTS_PVE_LastCompletedNode,
    LUTS_PVE_LastUnlockedChallengeNode,
    LUTS_Consume,
    LUTS_PvP,
    LUTS_Squad,
    LUTS_Runes,
    LUTS_AllyScreen,
    LUTS_FortifyScreen
}
