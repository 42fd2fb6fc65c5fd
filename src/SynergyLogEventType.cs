/// <summary>
/// Event types of the game's own log events, sent as their number. They sit in a block of their
/// own above the SDK's SynergyTrackingEventType codes.
/// </summary>
public enum SynergyLogEventType
{
	START_SESSION = 100000,
	PLAY_SCENE,
	NUMBER_OF_LOGGED_EVENTS_IS_RESTRICTED,
	FRONTEND_STORE_PURCHASE_FINISH,
	GSF_PREMIUM_PURCHASE_SUCCESS,
	CORE_SELECT_NO_TELEMETRY_NAMED,
}
