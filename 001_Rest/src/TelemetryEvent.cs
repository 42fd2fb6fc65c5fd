/// <summary>
/// Codes of the store's game telemetry events (PrototypeSynergyService.SendGameTelemetryEvent and
/// SendRequiredTelemetryEvent take the code as a number), in the block of the other game event
/// codes (eSynergyTrackingEvents).
/// </summary>
public static class TelemetryEvent
{
	public const int MTXBundleOpened = 2391;
	public const int StoreItemPurchased_Gold = 2392;
	public const int StoreItemPurchased_Gem = 2393;
	public const int PotentialBattleOpponent_PackVoucher = 2394;
}
