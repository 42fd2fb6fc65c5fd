using UnityEngine;

/// <summary>
/// Lets the player report abuse, in one of two sections: an applicant's guild application (with
/// the applicant's name and text) or a guild. The player picks a reason and submits; the popup
/// hands the reason to the callback set with SetupCallbacks and closes.
/// </summary>
public class ReportAbusePopupView : PopupView
{
	private const string REPORT_ABUSE_POPUP = "ReportAbuseV";

	private const string REPORT_ABUSE_APPLICATION_MESSAGE_STRING = "REPORT_ABUSE_APPLICATION_MESSAGE";
	private const string REPORT_ABUSE_GUILD_TITLE_STRING = "REPORT_ABUSE_GUILD_TITLE";
	private const string REPORT_ABUSE_GUILD_MESSAGE_STRING = "REPORT_ABUSE_GUILD_MESSAGE";
	private const string REPORT_ABUSE_HARRASSMENT_STRING = "REPORT_ABUSE_HARRASSMENT";
	private const string REPORT_ABUSE_SEXUAL_STRING = "REPORT_ABUSE_SEXUAL";
	private const string REPORT_ABUSE_EXPLICIT_STRING = "REPORT_ABUSE_EXPLICIT";
	private const string REPORT_ABUSE_OTHER_STRING = "REPORT_ABUSE_OTHER";
	private const string REPORT_ABUSE_SUBMIT_BUTTON_STRING = "REPORT_ABUSE_SUBMIT_BUTTON";
	private const string REPORT_ABUSE_CANCEL_BUTTON_STRING = "REPORT_ABUSE_CANCEL_BUTTON";

	public enum DISPLAY_STATE
	{
		PLAYER_MAP_SEARCH,	// Reports a player's guild application (the guild home's applications)
		GUILD,				// Reports a guild
	}

	/// <summary>
	/// The reason reported; its name is sent as the help request's issue type.
	/// </summary>
	public enum AbuseType
	{
		HARRASSMENT,
		SEXUAL,
		EXPLICIT,
		OTHER,
	}

	public const string DISPLAY_STATE_KEY = "display-state";			// An int of DISPLAY_STATE
	public const string PLAYER_NAME_KEY = "player-name";				// The applicant reported (PLAYER_MAP_SEARCH)
	public const string APPLICATION_TEXT_KEY = "application-text";		// The application reported (PLAYER_MAP_SEARCH)
	public const string GUILD_NAME_KEY = "guild-name";					// The guild reported (GUILD)

	private AbuseType _selectedAbuseType = AbuseType.OTHER;
	private System.Action<AbuseType> _onSubmit;

	private ReportAbusePopupElements Elements { get { return (ReportAbusePopupElements)_elements; } }

	public override bool UIC_Initialize(UIC_Callback callback)
	{
		SetPrefab(REPORT_ABUSE_POPUP);
		return base.UIC_Initialize(callback);
	}

	public override void UIC_OnReadyToShow()
	{
		base.UIC_OnReadyToShow();

		Elements.CloseButton.clickUpCallback = OnClose;
		Elements.CancelButton.clickUpCallback = OnClose;
		Elements.SubmitButton.clickUpCallback = OnSubmit;

		Elements.ApplicationAbuseHarrassmentButton.clickUpCallback = OnReason;
		Elements.ApplicationAbuseSexualButton.clickUpCallback = OnReason;
		Elements.ApplicationAbuseExplicitButton.clickUpCallback = OnReason;
		Elements.ApplicationAbuseOtherButton.clickUpCallback = OnReason;
		Elements.GuildAbuseHarrassmentButton.clickUpCallback = OnReason;
		Elements.GuildAbuseSexualButton.clickUpCallback = OnReason;
		Elements.GuildAbuseExplicitButton.clickUpCallback = OnReason;
		Elements.GuildAbuseOtherButton.clickUpCallback = OnReason;
		Elements.ApplicationAbuseHarrassmentButton.userData = AbuseType.HARRASSMENT;
		Elements.ApplicationAbuseSexualButton.userData = AbuseType.SEXUAL;
		Elements.ApplicationAbuseExplicitButton.userData = AbuseType.EXPLICIT;
		Elements.ApplicationAbuseOtherButton.userData = AbuseType.OTHER;
		Elements.GuildAbuseHarrassmentButton.userData = AbuseType.HARRASSMENT;
		Elements.GuildAbuseSexualButton.userData = AbuseType.SEXUAL;
		Elements.GuildAbuseExplicitButton.userData = AbuseType.EXPLICIT;
		Elements.GuildAbuseOtherButton.userData = AbuseType.OTHER;

		Elements.ApplicationAbuseMessageLabel.label.text = _localizationManager.Localize(REPORT_ABUSE_APPLICATION_MESSAGE_STRING);
		Elements.GuildAbuseTitle.label.text = _localizationManager.Localize(REPORT_ABUSE_GUILD_TITLE_STRING);
		Elements.ApplicationAbuseHarrassmentLabel.label.text = Elements.GuildAbuseHarrassmentLabel.label.text = _localizationManager.Localize(REPORT_ABUSE_HARRASSMENT_STRING);
		Elements.ApplicationAbuseSexualLabel.label.text = Elements.GuildAbuseSexualLabel.label.text = _localizationManager.Localize(REPORT_ABUSE_SEXUAL_STRING);
		Elements.ApplicationAbuseExplicitLabel.label.text = Elements.GuildAbuseExplicitLabel.label.text = _localizationManager.Localize(REPORT_ABUSE_EXPLICIT_STRING);
		Elements.ApplicationAbuseOtherLabel.label.text = Elements.GuildAbuseOtherLabel.label.text = _localizationManager.Localize(REPORT_ABUSE_OTHER_STRING);
		Elements.SubmitButton.label.text = _localizationManager.Localize(REPORT_ABUSE_SUBMIT_BUTTON_STRING);
		Elements.CancelButton.label.text = _localizationManager.Localize(REPORT_ABUSE_CANCEL_BUTTON_STRING);

		DISPLAY_STATE displayState = HasTransitionInfoItem(DISPLAY_STATE_KEY) ? (DISPLAY_STATE)(int)GetTransitionInfoItem(DISPLAY_STATE_KEY) : DISPLAY_STATE.GUILD;
		Elements.ApplicationContainer.enabled = displayState == DISPLAY_STATE.PLAYER_MAP_SEARCH;
		Elements.GuildContainer.enabled = displayState == DISPLAY_STATE.GUILD;
		if (displayState == DISPLAY_STATE.PLAYER_MAP_SEARCH)
		{
			Elements.PlayerNameLabel.label.text = GetTransitionInfoItem(PLAYER_NAME_KEY) as string;
			Elements.GuildApplicationTextLabel.label.text = GetTransitionInfoItem(APPLICATION_TEXT_KEY) as string;
		}
		else
		{
			Elements.GuildAbuseMessageLabel.label.text = _localizationManager.LocalizeAndFormat(REPORT_ABUSE_GUILD_MESSAGE_STRING, GetTransitionInfoItem(GUILD_NAME_KEY) as string);
		}
	}

	/// <summary>
	/// The callback gets the chosen reason when the player submits.
	/// </summary>
	public void SetupCallbacks(System.Action<AbuseType> onSubmit)
	{
		_onSubmit = onSubmit;
	}

	public override void UIC_OnScrimClicked()
	{
		OnClose(null);
	}

	private void OnReason(iGUI.iGUIElement caller)
	{
		AudioPoolSystem.Instance.PlayUIButtonClick();
		_selectedAbuseType = (AbuseType)caller.userData;
	}

	private void OnSubmit(iGUI.iGUIElement caller)
	{
		if (_onSubmit != null)
		{
			_onSubmit(_selectedAbuseType);
		}
		OnClose(caller);
	}

	private void OnClose(iGUI.iGUIElement caller)
	{
		AudioPoolSystem.Instance.PlayPopupCloseSound();
		Destroy();
	}

	public override bool OnBackPressed()
	{
		OnClose(null);
		return true;
	}
}
