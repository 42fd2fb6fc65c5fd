/// <summary>
/// Codes of game telemetry events the services send (PrototypeSynergyService takes the code as a
/// number), joined to the game block of EASP.Tracking.EventType: a rune activation is
/// EVT_RUNE_USED (2387) and the onboarding completion, sent on the first Facebook login, is
/// EVT_FIRST_FB_SIGNON (2404).
/// </summary>
public static class SynergyTrackingEventId
{
	public const int RUNE_ACTIVATE = (int)EASP.Tracking.EventType.EVT_RUNE_USED;
	public const int ONBOARDING_DATA_GATHERING_SETUP_CONFIRM_DATA_GATHERING_COMPLETION = (int)EASP.Tracking.EventType.EVT_FIRST_FB_SIGNON;
}
