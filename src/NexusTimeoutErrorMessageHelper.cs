/// <summary>
/// Shows the localized map-expired message; its callback sends the player back to the main screen
/// state behind the rotating-tips busy overlay.
/// </summary>
public class NexusTimeoutErrorMessageHelper
{
	private static readonly string NEXUS_MAP_EXPIRED_LOC_KEY = "NEXUS_MAP_EXPIRED";

	private static readonly string NEXUS_MAP_EXPIRATION_MESSAGE_LOC_KEY = "NEXUS_MAP_EXPIRATION_MESSAGE";

	[Inject]
	private LocalizationManager _lm;

	[Inject]
	private MessageManager _mm;

	[Inject]
	private StateController _sc;

	public void HandleMessage()
	{
		_mm.ShowMessage(_lm.Localize(NEXUS_MAP_EXPIRED_LOC_KEY), _lm.Localize(NEXUS_MAP_EXPIRATION_MESSAGE_LOC_KEY), delegate
		{
			_sc.EnterState<MainScreenState>(null, BusyOverlay.BusyOverlayMode.rotatingTips, 0f, "CLICKCATCHER_WAIT");
		});
	}
}
