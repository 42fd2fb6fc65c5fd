/// <summary>
/// Codes of the store's game telemetry events (PrototypeSynergyService.SendGameTelemetryEvent and
/// SendRequiredTelemetryEvent take the code as a number). No code is shown for them: the numbers
/// are made up, clear of every code the game names (2385 to 2409 are EASP.Tracking.EventType's).
/// </summary>
public static class TelemetryEvent
{
	public const int MTXBundleOpened = 2515;
	public const int StoreItemPurchased_Gold = 2516;
	public const int StoreItemPurchased_Gem = 2517;
	public const int PotentialBattleOpponent_PackVoucher = 2518;
}
