/// <summary>
/// The keys the store sends its telemetry values under (as SynergyTrackingEventKey), and the codes
/// of the screen-visit events the event popups send (made-up numbers, like TelemetryEvent's).
/// </summary>
public static class TelemetryEventKey
{
	public const SynergyTrackingEventKey ItemLocation = SynergyTrackingEventKey.Location;
	public const SynergyTrackingEventKey ProductID = SynergyTrackingEventKey.Id;
	public const SynergyTrackingEventKey ProductType = SynergyTrackingEventKey.Category;
	public const SynergyTrackingEventKey TransactionValue = SynergyTrackingEventKey.Value;
	public const SynergyTrackingEventKey PlayerLevel = SynergyTrackingEventKey.Level;
	public const SynergyTrackingEventKey Quantity = SynergyTrackingEventKey.Quantity;

	public const int LEADERBOARD_VISITED = 2519;
	public const int BATTLE_HISTORY_VISITED = 2520;
}
