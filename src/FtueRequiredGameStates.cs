/*
 * Enumerates the game states, with None as zero.
 */
using UnityEngine;

public enum FtueRequiredGameStates
{
    /// <summary>
    /// Later members take consecutive implicit values, so removing or reordering any one, even the
    /// deprecated entry, renumbers every member after it.
    /// </summary>
    None = 0,
    MainScreenGS,
    BattleMapGS,
    BattleMatchmakingScreenGS,
    PVENodeCompletionScreenGS,
    BattleResultsPopupGS,
    StoreTabsScreenGS,
    PackOpeningScreenGS,
    EditFormationScreenGS,
    RunesScreenGS,
    UnitDetailsPopupGS,
    RuneDetailsPopupGS_DEPRECATED,
    TrainingScreenGS,
    PromoteScreenGS,
    PVEBattleScreenGS,
    LoginGS,
    BattleScreenGS,
    MainInitGS,
	EncyclopediaPopupGS,
	LeaderboardScreenGS
    
    
}
