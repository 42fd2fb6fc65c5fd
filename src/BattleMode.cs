/// <summary>
/// The kind of battle a battle screen runs; handed between states as transition info.
/// </summary>
public enum BattleMode
{
    NONE,
    PVE,
    PVE_NEXUS,
    /// <summary>A PvE battle of an event (DoPVEService's name for it): a nexus battle.</summary>
    PVE_EVENT = PVE_NEXUS,
    PVP,
    PVP_EVENT,
    REPLAY
}
