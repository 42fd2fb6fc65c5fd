/// <summary>
/// Telemetry codes of the player's actions that the nexus screens send: leaving a nexus map is the
/// game block's retreat event.
/// </summary>
public enum ServerActionType
{
    PVE_EXIT = (int)EASP.Tracking.EventType.EVT_UI_RETREAT
}
