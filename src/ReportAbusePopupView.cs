/*
 * Shows the report-abuse popup in one of two layouts and passes the chosen reason to whoever
 * opened it. UIC_Initialize picks the prefab and SetupCallbacks stores the submit callback.
 * UIC_OnReadyToShow fills the texts and wires both layouts' reason buttons to the same Select
 * calls, then starts with no reason chosen. Submit acts only once Select has stored a reason: it
 * closes the popup and then calls back. Cancel, close, scrim and back only close it.
 */
using System;
using iGUI;

/// <summary>
/// Lets the player report a guild application (or a guild) for abuse: the player picks a reason
/// and submits it; the opener sends the report through its submit callback.
/// </summary>
public class ReportAbusePopupView : PopupView
{
	/// <summary>
	/// Read from the display-state transition item: PLAYER_MAP_SEARCH or no item shows the
	/// application layout, and GUILD_SEARCH shows the guild layout.
	/// </summary>
	public enum DISPLAY_STATE
	{
		PLAYER_MAP_SEARCH,
		GUILD_SEARCH
	}

	public enum AbuseType
	{
		HARASSMENT,
		SEXUAL,
		EXPLICIT,
		OTHER
	}

	private ReportAbusePopupElements Elements { get { return _elements as ReportAbusePopupElements; } }

	/// <summary>
	/// Set through SetupCallbacks; if it stays null, submitting only closes the popup.
	/// </summary>
	private Action<AbuseType> _submitCallback;
	/// <summary>
	/// Null while no reason is chosen; Select sets it and the submit button's passive state
	/// together.
	/// </summary>
	private AbuseType? _selectedAbuseType;

	public override bool UseScrim { get { return true; } }

	public override bool GU_TopUIVisible() { return false; }

	public override bool UIC_Initialize(UIC_Callback callback)
	{
		// The prefab name is set before base initialization runs.
		SetPrefab("ReportAbusePopupV");
		return base.UIC_Initialize(callback);
	}

	public void SetupCallbacks(Action<AbuseType> submitCallback)
	{
		_submitCallback = submitCallback;
	}

	public override void UIC_OnReadyToShow()
	{
		base.UIC_OnReadyToShow();

		// For example, GUILD_SEARCH in the transition info turns this false, enabling only the
		// guild container.
		bool application = !HasTransitionInfoItem("display-state") || (int)GetTransitionInfoItem("display-state") == (int)DISPLAY_STATE.PLAYER_MAP_SEARCH;
		Elements.ApplicationContainer.setEnabled(application);
		Elements.GuildContainer.setEnabled(!application);

		// A missing name or text shows as an empty label rather than null.
		Elements.PlayerNameLabel.label.text = GetTransitionInfoItemString("player-name") ?? string.Empty;
		Elements.GuildApplicationTextLabel.label.text = GetTransitionInfoItemString("application-text") ?? string.Empty;
		Elements.ApplicationAbuseMessageLabel.label.text = _localizationManager.Localize("REPORT_ABUSE_APPLICATION_MESSAGE");
		Elements.GuildAbuseTitle.label.text = _localizationManager.Localize("REPORT_ABUSE_GUILD_TITLE");
		Elements.GuildAbuseMessageLabel.label.text = _localizationManager.Localize("REPORT_ABUSE_GUILD_MESSAGE");
		// Each reason exists in both layouts; both labels get the same text and both buttons the
		// same callback below.
		Elements.ApplicationAbuseHarrassmentLabel.label.text = Elements.GuildAbuseHarrassmentLabel.label.text = _localizationManager.Localize("REPORT_ABUSE_HARASSMENT");
		Elements.ApplicationAbuseSexualLabel.label.text = Elements.GuildAbuseSexualLabel.label.text = _localizationManager.Localize("REPORT_ABUSE_SEXUAL");
		Elements.ApplicationAbuseExplicitLabel.label.text = Elements.GuildAbuseExplicitLabel.label.text = _localizationManager.Localize("REPORT_ABUSE_EXPLICIT");
		Elements.ApplicationAbuseOtherLabel.label.text = Elements.GuildAbuseOtherLabel.label.text = _localizationManager.Localize("REPORT_ABUSE_OTHER");
		Elements.SubmitButton.label.text = _localizationManager.Localize("OPTIONS_SUBMIT");
		Elements.CancelButton.label.text = _localizationManager.Localize("CHALLENGEPOPUP_CLOSE_BUTTON");

		Elements.ApplicationAbuseHarrassmentButton.clickUpCallback = Elements.GuildAbuseHarrassmentButton.clickUpCallback = element => Select(AbuseType.HARASSMENT);
		Elements.ApplicationAbuseSexualButton.clickUpCallback = Elements.GuildAbuseSexualButton.clickUpCallback = element => Select(AbuseType.SEXUAL);
		Elements.ApplicationAbuseExplicitButton.clickUpCallback = Elements.GuildAbuseExplicitButton.clickUpCallback = element => Select(AbuseType.EXPLICIT);
		Elements.ApplicationAbuseOtherButton.clickUpCallback = Elements.GuildAbuseOtherButton.clickUpCallback = element => Select(AbuseType.OTHER);
		Elements.SubmitButton.clickUpCallback = OnSubmit;
		Elements.CancelButton.clickUpCallback = OnClose;
		Elements.CloseButton.clickUpCallback = OnClose;

		// Clears any earlier choice, so submit starts passive every time the popup is shown.
		Select(null);
	}

	private void Select(AbuseType? abuseType)
	{
		_selectedAbuseType = abuseType;
		Elements.SubmitButton.passive = abuseType == null;
	}

	private void OnSubmit(iGUIElement element)
	{
		// With no reason chosen, the click neither sends nor closes.
		if (_selectedAbuseType == null)
		{
			return;
		}
		AudioPoolSystem.Instance.PlayUIButtonClick();
		// The popup is destroyed before the callback runs, so the opener acts on the reason after
		// the popup has closed.
		Destroy();
		if (_submitCallback != null)
		{
			_submitCallback(_selectedAbuseType.Value);
		}
	}

	private void OnClose(iGUIElement element)
	{
		AudioPoolSystem.Instance.PlayPopupCloseSound();
		Destroy();
	}

	public override void UIC_OnScrimClicked()
	{
		// A scrim click behaves like the close button.
		OnClose(null);
	}

	public override bool OnBackPressed()
	{
		// Back closes the popup the same way and returns true.
		OnClose(null);
		return true;
	}
}
