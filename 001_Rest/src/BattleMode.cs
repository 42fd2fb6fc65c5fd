/// <summary>
/// The kind of battle a battle screen runs; handed between states as transition info.
/// </summary>
public enum BattleMode
{
    NONE,
    PVE,
    PVE_EVENT,
    PVE_NEXUS,
    PVP,
    PVP_EVENT,
    REPLAY
}
