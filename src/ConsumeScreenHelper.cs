using System;

/// <summary>
/// What the screens that hand out units share about the consume screen: when the roster is full
/// they tell the player so and offer to go and consume units to make room.
/// </summary>
public class ConsumeScreenHelper
{
	private const string ROSTER_FULL_TITLE_KEY = "MESSAGE_TOO_MANY_HEADER";
	private const string ROSTER_FULL_MESSAGE_KEY = "MESSAGE_TOO_MANY_BODY";

	[Inject]
	private LocalizationManager _localizationManager;

	[Inject]
	private MessageManager _messageManager;

	[Inject]
	private StateController _stateController;

	/// <summary>
	/// Says the roster is full; confirming goes to the consume screen (or, below its unlock level,
	/// to the main screen), cancelling stays.
	/// </summary>
	public void RosterFullMessage()
	{
		_messageManager.ShowConfirmMessage(
			_localizationManager.Localize(ROSTER_FULL_TITLE_KEY),
			_localizationManager.Localize(ROSTER_FULL_MESSAGE_KEY),
			() => _stateController.EnterState<ConsumeSelectState>(null, BusyOverlay.BusyOverlayMode.rotatingTips));
	}
}
