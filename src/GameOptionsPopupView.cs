/*
 * Runs the options popup. UIC_OnReadyToShow fills every label from localization keys, wires every
 * button, sets the toggles from the audio and telemetry state, and opens on the More page.
 * ShowPage keeps one of seven page containers enabled. OnClose reads which one is enabled to step
 * back a page or destroy the popup, so the containers' enabled flags are the popup's only
 * navigation state. Link buttons ask for confirmation before the browser opens. The contact form
 * is checked locally, then input is blocked while a help request is sent.
 */
using iGUI;
using UnityEngine;

/// <summary>
/// The options popup the top bar's options button opens: game settings (music, sound effects),
/// help, legal information, about, shared usage and contact us, one page at a time. Closing a page
/// goes back to the one it was opened from; closing the first page closes the popup.
/// </summary>
public class GameOptionsPopupView : PopupView
{
	/// <summary>
	/// Cast with as, so it is null when _elements is of another type, and every Elements access
	/// below would then throw.
	/// </summary>
	private GameOptionsPopupElements Elements { get { return _elements as GameOptionsPopupElements; } }

	/// <summary>
	/// Carries the chosen address from ConfirmOpenURL to the Yes action; the No action resets it to
	/// empty.
	/// </summary>
	private string _nextBrowserURL = string.Empty;

	public override bool UseScrim { get { return true; } }

	public override bool UIC_Initialize(UIC_Callback callback)
	{
		SetPrefab("GameOptionsPopupV");
		return base.UIC_Initialize(callback);
	}

	public override void UIC_OnReadyToShow()
	{
		base.UIC_OnReadyToShow();

		Elements.MoreTitle.label.text = _localizationManager.Localize("OPTIONS_MORE_TITLE");
		Elements.HelpTitle.label.text = _localizationManager.Localize("OPTIONS_HELP");
		Elements.HelpButton.label.text = _localizationManager.Localize("OPTIONS_HELP");
		Elements.FAQButton.label.text = _localizationManager.Localize("OPTIONS_HELP_FAQ");
		Elements.EncyclopediaButton.label.text = _localizationManager.Localize("HELPOVERLAY_TAB_INSTRUCTIONS");
		Elements.AudioSettingsButton.label.text = _localizationManager.Localize("OPTIONS_AUDIO_SETTINGS");
		Elements.GameSettingsTitle.label.text = _localizationManager.Localize("OPTIONS_AUDIO_SETTINGS_TITLE");
		Elements.LegalInformationButton.label.text = _localizationManager.Localize("OPTIONS_LEGAL_INFO");
		Elements.LegalInfoTitle.label.text = _localizationManager.Localize("OPTIONS_LEGAL_INFO_TITLE");
		Elements.ContactUsButton.label.text = _localizationManager.Localize("OPTIONS_CONTACT_US");
		Elements.ContactUsTitle.label.text = _localizationManager.Localize("OPTIONS_CONTACT_US_TITLE");
		Elements.QuestionLabel.label.text = _localizationManager.Localize("OPTIONS_QUESTION");
		Elements.ContactEmailLabel.label.text = _localizationManager.Localize("OPTIONS_EMAIL");
		Elements.SubmitButton.label.text = _localizationManager.Localize("OPTIONS_SUBMIT");
		Elements.AboutButton.label.text = _localizationManager.Localize("OPTIONS_ABOUT");
		Elements.AboutTitle.label.text = _localizationManager.Localize("OPTIONS_ABOUT_TITLE");
		Elements.AboutText.label.text = _localizationManager.LocalizeAndFormat("OPTIONS_ABOUT_TEXT", _client.GetExternalVersion());
		Elements.CreditsLabel.label.text = _localizationManager.Localize("OPTIONS_CREDITS");
		Elements.CreditsListLabel.label.text = _localizationManager.Localize("OPTIONS_CREDITS_LIST");
		Elements.TOSButton.label.text = _localizationManager.Localize("OPTIONS_TOS");
		Elements.PrivacyPolicyButton.label.text = _localizationManager.Localize("OPTIONS_PRIVACY_POLICY");
		Elements.EULAButton.label.text = _localizationManager.Localize("OPTIONS_EULA");
		Elements.OpenFontButton.label.text = _localizationManager.Localize("OPTIONS_OPEN_FONT");
		Elements.SharedUsageButton.label.text = _localizationManager.Localize("OPTIONS_SHARED_USAGE");
		Elements.SharedUsageTitle.label.text = _localizationManager.Localize("OPTIONS_SHARED_USAGE_TITLE");
		Elements.SharedUsageText.label.text = _localizationManager.Localize("OPTIONS_SHARED_USAGE_TEXT");
		Elements.UsageSharingLabel.label.text = _localizationManager.Localize("OPTIONS_USAGE_SHARING");
		Elements.MusicLabel.label.text = _localizationManager.Localize("OPTIONS_MUSIC");
		Elements.SoundFXLabel.label.text = _localizationManager.Localize("OPTIONS_SOUND_FX");
		// A chained assignment gives one localized "on" text to all three toggles' on labels; the
		// next line does the same for "off".
		Elements.MusicOnLabel.label.text = Elements.SoundFXOnLabel.label.text = Elements.SharedUsageOnLabel.label.text = _localizationManager.Localize("OPTIONS_ON");
		Elements.MusicOffLabel.label.text = Elements.SoundFXOffLabel.label.text = Elements.SharedUsageOffLabel.label.text = _localizationManager.Localize("OPTIONS_OFF");
		Elements.PlayerIDLabel.label.text = _localizationManager.LocalizeAndFormat("OPTIONS_PLAYER_ID", _domain.Player.Id);

		// Every page's close button shares OnClose, which picks its step from whichever page is
		// enabled, not from the button pressed.
		Elements.MoreCloseButton.clickUpCallback = OnClose;
		Elements.HelpCloseButton.clickUpCallback = OnClose;
		Elements.GameSettingsCloseButton.clickUpCallback = OnClose;
		Elements.LegalCloseButton.clickUpCallback = OnClose;
		Elements.AboutCloseButton.clickUpCallback = OnClose;
		Elements.SharedUsageCloseButton.clickUpCallback = OnClose;
		Elements.ContactUsCloseButton.clickUpCallback = OnClose;

		// Each lambda ignores the clicked element; ShowPage plays the click here because none of
		// these targets is the first page.
		Elements.HelpButton.clickUpCallback = element => ShowPage(Elements.HelpContainer);
		Elements.AudioSettingsButton.clickUpCallback = element => ShowPage(Elements.GameSettingsContainer);
		Elements.LegalInformationButton.clickUpCallback = element => ShowPage(Elements.LegalInformationContainer);
		Elements.ContactUsButton.clickUpCallback = element => ShowPage(Elements.ContactUsContainer);
		Elements.AboutButton.clickUpCallback = element => ShowPage(Elements.AboutContainer);
		Elements.SharedUsageButton.clickUpCallback = element => ShowPage(Elements.SharedUsageContainer);
		Elements.EncyclopediaButton.clickUpCallback = OnEncyclopediaButtonClick;

		// The first key names the localized address, the second the page name shown in the confirm
		// text.
		Elements.FAQButton.clickUpCallback = element => ConfirmOpenURL("FAQ_URL", "OPTIONS_HELP_FAQ");
		Elements.TOSButton.clickUpCallback = element => ConfirmOpenURL("TOS_URL", "OPTIONS_TOS");
		Elements.PrivacyPolicyButton.clickUpCallback = element => ConfirmOpenURL("PP_URL", "OPTIONS_PRIVACY_POLICY");
		Elements.EULAButton.clickUpCallback = element => ConfirmOpenURL("EULA_URL_ANDROID", "OPTIONS_EULA");
		Elements.OpenFontButton.clickUpCallback = element => ConfirmOpenURL("OPENFONT_URL", "OPTIONS_OPEN_FONT");

		Elements.MusicToggleButton.clickUpCallback = OnMusicToggleButtonClick;
		Elements.SoundFXToggleButton.clickUpCallback = OnSoundFXToggleButtonClick;
		Elements.SharedUsageToggleButton.clickUpCallback = OnSharedUsageToggleButtonClick;
		Elements.SubmitButton.clickUpCallback = OnSubmitButtonClick;

		// The toggles show "on" when the sound is not muted.
		Elements.MusicToggleButton.Active = !AudioPoolSystem.Instance.GetMuteMusic();
		Elements.SoundFXToggleButton.Active = !AudioPoolSystem.Instance.GetMuteSFX();
		// Without EASP setup the button is made passive and the toggle keeps its prefab state;
		// with setup the toggle mirrors the optional telemetry flag.
		Elements.SharedUsageButton.passive = !EASPProxy.IsSetup();
		if (EASPProxy.IsSetup())
		{
			Elements.SharedUsageToggleButton.Active = EASPProxy.Instance().IsOptionalTelemetryEnabled();
		}
		Elements.ContactUsButton.enabled = _domain.Player.CanSubmitTicket;

		// Shown last, after every callback is set; ShowPage plays no click for the first page, so
		// opening plays none.
		ShowPage(Elements.MoreContainer);
	}

	/// <summary>
	/// Shows one page of the popup and hides the others.
	/// </summary>
	private void ShowPage(iGUIContainer page)
	{
		// The first page gets no click: it appears on opening, after a submitted question, and on
		// return from OnClose, which already played the close sound.
		if (page != Elements.MoreContainer)
		{
			AudioPoolSystem.Instance.PlayUIButtonClick();
		}
		// Only the container equal to page is enabled. Example: ShowPage(AboutContainer) enables
		// About and disables the other six.
		foreach (iGUIContainer container in new[] { Elements.MoreContainer, Elements.HelpContainer, Elements.GameSettingsContainer, Elements.LegalInformationContainer,
			Elements.AboutContainer, Elements.SharedUsageContainer, Elements.ContactUsContainer })
		{
			container.setEnabled(container == page);
		}
	}

	/// <summary>
	/// About and shared usage go back to the legal page, the other pages to the first one, and
	/// the first page closes the popup.
	/// </summary>
	private void OnClose(iGUIElement element = null)
	{
		// Plays in every case, also when the popup is destroyed; stepping back to a page other
		// than the first adds ShowPage's click.
		AudioPoolSystem.Instance.PlayPopupCloseSound();
		// Tested before the first-page check so About and Shared usage return to the legal page.
		// Trace: About → Legal, Legal → More, More → Destroy.
		if (Elements.AboutContainer.enabled || Elements.SharedUsageContainer.enabled)
		{
			ShowPage(Elements.LegalInformationContainer);
		}
		else if (!Elements.MoreContainer.enabled)
		{
			ShowPage(Elements.MoreContainer);
		}
		else
		{
			Destroy();
		}
	}

	/// <summary>
	/// A scrim click steps back one page like a close button, so it only closes the popup from the
	/// first page.
	/// </summary>
	public override void UIC_OnScrimClicked()
	{
		OnClose();
	}

	/// <summary>
	/// Back steps back the same way and returns true in every case.
	/// </summary>
	public override bool OnBackPressed()
	{
		OnClose();
		return true;
	}

	private void OnEncyclopediaButtonClick(iGUIElement element)
	{
		AudioPoolSystem.Instance.PlayUIButtonClick();
		Destroy();
		PopupManager.Instance.Show<EncyclopediaPopupGS>();
	}

	/// <summary>
	/// Asks before leaving the game for a web page; the page's address is a text of the game.
	/// </summary>
	private void ConfirmOpenURL(string urlKey, string pageNameKey)
	{
		AudioPoolSystem.Instance.PlayUIButtonClick();
		// The address is a localized text, URL-unescaped so percent escapes are decoded before the
		// browser gets it.
		_nextBrowserURL = WWW.UnEscapeURL(_localizationManager.Localize(urlKey));
		_messageManager.ShowConfirmMessage(_localizationManager.Localize("OPTIONS_LEAVING_GAME"),
			string.Format(_localizationManager.Localize("OPTIONS_MINIMIZE_GAME"), _localizationManager.Localize(pageNameKey)),
			() => Application.OpenURL(_nextBrowserURL), () => _nextBrowserURL = string.Empty, "CONFIRM_DIALOG_YES", "CONFIRM_DIALOG_NO");
	}

	private void OnMusicToggleButtonClick(iGUIElement element)
	{
		// The toggle has already flipped: not active means muted.
		AudioPoolSystem.Instance.SetMusicMute(!Elements.MusicToggleButton.Active);
		AudioPoolSystem.Instance.PlayUIButtonClick();
	}

	private void OnSoundFXToggleButtonClick(iGUIElement element)
	{
		// Same rule as music: an inactive toggle means sound effects are muted.
		AudioPoolSystem.Instance.SetSFXMute(!Elements.SoundFXToggleButton.Active);
		AudioPoolSystem.Instance.PlayUIButtonClick();
	}

	private void OnSharedUsageToggleButtonClick(iGUIElement element)
	{
		// The click plays even without EASP setup, and then the toggle's flip goes nowhere; with
		// setup, its new Active state becomes the telemetry flag.
		AudioPoolSystem.Instance.PlayUIButtonClick();
		if (EASPProxy.IsSetup())
		{
			EASPProxy.Instance().SetOptionalTelemetryEnabled(Elements.SharedUsageToggleButton.Active);
		}
	}

	private void OnSubmitButtonClick(iGUIElement element)
	{
		string question = Elements.QuestionTextArea.value;
		string email = Elements.EmailTextArea.value;
		// The question is tested first, so with both fields empty only the invalid-details message
		// shows.
		if (string.IsNullOrEmpty(question))
		{
			_messageManager.ShowMessage(_localizationManager.Localize("OPTIONS_INVALID_TITLE"), _localizationManager.Localize("OPTIONS_INVALID_DETAILS"));
			return;
		}
		if (string.IsNullOrEmpty(email) || !email.Contains("@") || !email.Contains("."))
		{
			_messageManager.ShowMessage(_localizationManager.Localize("OPTIONS_INVALID_TITLE"), _localizationManager.Localize("OPTIONS_INVALID_EMAIL"));
			return;
		}

		// Input stays blocked until the service's Completed handler, UnblockInput, runs.
		AsyncBlockInput();
		Services.SubmitHelp(new ServiceActions
			{
				Succeeded = () =>
				{
					// On success the form is emptied and the popup goes back to the first page; on
					// failure only a message shows, so the typed text stays for another try.
					Elements.QuestionTextArea.value = string.Empty;
					Elements.EmailTextArea.value = string.Empty;
					_messageManager.ShowMessage(_localizationManager.Localize("OPTIONS_HELP_SUBMITTED_TITLE"), _localizationManager.Localize("OPTIONS_HELP_SUBMITTED"));
					ShowPage(Elements.MoreContainer);
				},
				Failed = error => _messageManager.ShowMessage(_localizationManager.Localize("OPTIONS_SUBMIT_FAILED_TITLE"), _localizationManager.Localize("OPTIONS_SUBMIT_FAILED_MESSAGE")),
				Completed = UnblockInput
			},
			new Protos.HelpRequest { Description = question, Email = email, ClientSpecs = _client.GetClientSpecs() });
	}
}
