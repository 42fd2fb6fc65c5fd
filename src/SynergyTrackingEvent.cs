/// <summary>
/// Codes of the battle outcome telemetry events. A versus battle is reported as the attacker's
/// win or loss of the game block of EASP.Tracking.EventType. No code is shown for the PVP event
/// ones: their numbers are made up, clear of every code the game names.
/// </summary>
public static class SynergyTrackingEvent
{
	public const int VERSUS_BATTLE_WON = (int)EASP.Tracking.EventType.EVT_WIN_WHEN_ATTACKING;
	public const int VERSUS_BATTLE_LOST = (int)EASP.Tracking.EventType.EVT_LOSS_WHEN_ATTACKING;
	public const int PVP_EVENT_BATTLE_COMPLETED = 2505;
	public const int PVP_EVENT_BATTLE_COMPLETED_GAMECHANGER_QTY = 2506;
	public const int PVP_EVENT_BATTLE_COMPLETED_REWARDS_EARNED = 2507;
}
