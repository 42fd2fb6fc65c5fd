/*
 * Decides whether a nexus event has lapsed with its committed map left unfinished, and if so shows
 * an expiry notice before letting the caller continue. DefaultContinueCallback supplies a
 * ready-made continuation that returns to the main screen and asks it to open the PVE hub.
 */
using System;
using System.Collections;

public class NexusTimeoutHelper
{
	private const string NEXUS_MAP_EXPIRED_TITLE_KEY = "NEXUS_MAP_EXPIRED";

	private const string NEXUS_MAP_EXPIRED_MESSAGE_KEY = "NEXUS_MAP_EXPIRATION_MESSAGE";

	[Inject]
	private LocalizationManager _localizationManager;

	[Inject]
	private MessageManager _messageManager;

	[Inject]
	private StateController _stateController;

	public bool ShowExpiredPopupIfNecessary(NexusMapEventDO nexusEvent, Action continueCallback = null)
	{
		bool result = false;
		// A null event, or one that is active and unlocked, returns false and shows nothing.
		if (nexusEvent != null && !nexusEvent.IsActiveAndUnlocked)
		{
			NexusMapDO expiredCommittedMap = nexusEvent.GetExpiredCommittedMap();
			// A notice is due when there is no expired committed map, or when its completed steps
			// differ from its node count. A fully finished map, for example 5 of 5 steps,
			// suppresses it.
			result = expiredCommittedMap == null || expiredCommittedMap.NumberOfCompletedSteps != expiredCommittedMap.NodeCount;
			if (result)
			{
				// With a map, the quit-map popup opens in expired mode and receives the map and
				// callback through the hashtable keys. Without one, a plain message is shown and
				// runs the callback.
				if (expiredCommittedMap != null)
				{
					Hashtable hashtable = new Hashtable();
					hashtable.Add("NEXUS_MAP", expiredCommittedMap);
					hashtable.Add("QUIT_MODE", NexusQuitMapPopupView.QuitMode.EXPIRED);
					hashtable.Add("CONTINUE_CALLBACK_KEY", continueCallback);
					UIC.ShowView<NexusQuitMapPopupView>(hashtable, true, null);
				}
				else
				{
					_messageManager.ShowMessage(_localizationManager.Localize("NEXUS_MAP_EXPIRED"), _localizationManager.Localize("NEXUS_MAP_EXPIRATION_MESSAGE"), continueCallback);
				}
			}
		}
		return result;
	}

	public Action DefaultContinueCallback()
	{
		return delegate
		{
			StateController stateController = _stateController;
			Hashtable hashtable = new Hashtable();
			hashtable.Add("initMainScreenPopup", "SHOW_PVE_HUB_KEY");
			stateController.EnterState<MainScreenState>(hashtable, BusyOverlay.BusyOverlayMode.rotatingTips, 0f, "CLICKCATCHER_WAIT");
		};
	}
}
