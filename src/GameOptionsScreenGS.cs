/*
 * Runs the options popup. Once its view has loaded, it fills in localized labels and wires up the
 * buttons. It switches between a main "More" panel and its sub-panels (audio, legal, shared usage,
 * about, contact us) by enabling and disabling containers. It also handles external links, audio
 * and telemetry toggles, Facebook login or logout, and help-request submission. A Waiter calls
 * FadeIn only after both OnEnter and the view's ViewReady callback have reported in, in either
 * order. The link buttons write the URL to open into _nextBrowserURL, and the confirm dialog's
 * handlers read or clear it. _keyboard holds whichever on-screen keyboard a text area opened,
 * until blur, close or submit drops it.
 */
using UnityEngine;
using System.Collections;
using System;

public class GameOptionsScreenGS : GameState
{    
	// The game state code reads the domain as Domain.X; this is the injector's one.
	private static Domain Domain { get { return Injector.Instance.Get<Domain>(); } }
    /// <summary>
    /// Field initializers run when each instance is constructed, so these texts keep the language
    /// that was active at that moment.
    /// </summary>
    private string LEAVING_GAME_STRING = LocalizationManager.Instance.LocalizeString("OPTIONS_LEAVING_GAME");
    private string MINIMIZE_GAME_STRING = LocalizationManager.Instance.LocalizeString("OPTIONS_MINIMIZE_GAME");
    private string FAQ_STRING = LocalizationManager.Instance.LocalizeString("OPTIONS_HELP_FAQ");
    private string EULA_STRING = LocalizationManager.Instance.LocalizeString("OPTIONS_EULA");
    private string PP_STRING = LocalizationManager.Instance.LocalizeString("OPTIONS_PRIVACY_POLICY");
    private string TOS_STRING = LocalizationManager.Instance.LocalizeString("OPTIONS_TOS");
    private string OPENFONT_STRING = LocalizationManager.Instance.LocalizeString("OPTIONS_OPEN_FONT");

    private string FAQ_URL = WWW.UnEscapeURL(LocalizationManager.Instance.LocalizeString("FAQ_URL"));
    private string EULA_URL = WWW.UnEscapeURL(LocalizationManager.Instance.LocalizeString("EULA_URL_ANDROID"));
    private string PP_URL = WWW.UnEscapeURL(LocalizationManager.Instance.LocalizeString("PP_URL"));
    private string TOS_URL = WWW.UnEscapeURL(LocalizationManager.Instance.LocalizeString("TOS_URL"));
    private string OPENFONT_URL = WWW.UnEscapeURL(LocalizationManager.Instance.LocalizeString("OPENFONT_URL"));

    /// <summary>
    /// Titles and messages for the contact form: validation failures, request failure and
    /// successful submission.
    /// </summary>
    private string INVALID_TITLE = LocalizationManager.Instance.LocalizeString("OPTIONS_INVALID_TITLE");
    private string INVALID_DETAILS = LocalizationManager.Instance.LocalizeString("OPTIONS_INVALID_DETAILS");
    private string INVALID_EMAIL = LocalizationManager.Instance.LocalizeString("OPTIONS_INVALID_EMAIL");
    private string SUBMIT_FAILED_TITLE = LocalizationManager.Instance.LocalizeString("OPTIONS_SUBMIT_FAILED_TITLE");
    private string SUBMIT_FAILED_MESSAGE = LocalizationManager.Instance.LocalizeString("OPTIONS_SUBMIT_FAILED_MESSAGE");
    private string HELP_SUBMITTED_TITLE = LocalizationManager.Instance.LocalizeString("OPTIONS_HELP_SUBMITTED_TITLE");
    private string HELP_SUBMITTED = LocalizationManager.Instance.LocalizeString("OPTIONS_HELP_SUBMITTED");

    /// <summary>
    /// ViewReady shows the login text for guests and the logout text otherwise, matching what
    /// OnFacebookLoginButtonClick does for each case.
    /// </summary>
    private string FB_LOGIN_TEXT = LocalizationManager.Instance.LocalizeString("OPTIONS_FB_LOGIN_BUTTON_TEXT");
    private string FB_LOGOUT_TEXT = LocalizationManager.Instance.LocalizeString("OPTIONS_FB_LOGOUT_BUTTON_TEXT");

    /// <summary>
    /// The keyboard opened by the last focused text area, or null when none is open; CloseKeyboard
    /// relies on that null to do nothing.
    /// </summary>
    private TouchScreenKeyboard _keyboard;

    private readonly View<GameOptionsScreenElements> _view = new View<GameOptionsScreenElements>();
    /// <summary>
    /// Gathers the two events needed before the popup is shown (view loaded and state entered),
    /// whichever order they arrive in.
    /// </summary>
    private readonly Waiter _loadWaiter = new Waiter();

    private int _rpcCounter = 0;

    /// <summary>
    /// The link waiting for the user's answer in the confirm dialog; empty means there is nothing
    /// to open.
    /// </summary>
    private string _nextBrowserURL = string.Empty;

    /// <summary>
    /// Initialized stays false until FadeIn, which keeps OnHelpButtonClick inert while the view is
    /// still loading.
    /// </summary>
    public GameOptionsScreenGS()
    {
        Initialized = false;
        _loadWaiter.Wait(ViewReady)
                 .Wait(OnEnter)
                 .OnFinished(FadeIn);
    }

    /// <summary>
    /// Passed to _view.Startup as the load callback, so the elements exist here; it sets every
    /// label, binds handlers, copies the current audio and telemetry settings into the toggles, and
    /// reports to the waiter last.
    /// </summary>
    private void ViewReady()
    {
        _view.Elements.MoreTitle.label.text = LocalizationManager.Instance.LocalizeString("OPTIONS_MORE_TITLE");
        _view.Elements.HelpButton.label.text = LocalizationManager.Instance.LocalizeString("OPTIONS_HELP");
        _view.Elements.FAQButton.label.text = LocalizationManager.Instance.LocalizeString("OPTIONS_HELP_FAQ");
        _view.Elements.AudioSettingsButton.label.text = LocalizationManager.Instance.LocalizeString("OPTIONS_AUDIO_SETTINGS");
        _view.Elements.LegalInformationButton.label.text = LocalizationManager.Instance.LocalizeString("OPTIONS_LEGAL_INFO");
        _view.Elements.ContactUsButton.label.text = LocalizationManager.Instance.LocalizeString("OPTIONS_CONTACT_US");
        _view.Elements.LegalInfoTitle.label.text = LocalizationManager.Instance.LocalizeString("OPTIONS_LEGAL_INFO_TITLE");
        _view.Elements.AboutButton.label.text = LocalizationManager.Instance.LocalizeString("OPTIONS_ABOUT");
        _view.Elements.TOSButton.label.text = LocalizationManager.Instance.LocalizeString("OPTIONS_TOS");
        _view.Elements.PrivacyPolicyButton.label.text = LocalizationManager.Instance.LocalizeString("EULA_PP_BUTTON");
        _view.Elements.EULAButton.label.text = LocalizationManager.Instance.LocalizeString("EULA_EULA_BUTTON");
        _view.Elements.OpenFontButton.label.text = LocalizationManager.Instance.LocalizeString("OPTIONS_OPEN_FONT");
        _view.Elements.SharedUsageButton.label.text = LocalizationManager.Instance.LocalizeString("OPTIONS_SHARED_USAGE");
        _view.Elements.AudioSettingsTitle.label.text = LocalizationManager.Instance.LocalizeString("OPTIONS_AUDIO_SETTINGS_TITLE");
        _view.Elements.MusicLabel.label.text = LocalizationManager.Instance.LocalizeString("OPTIONS_MUSIC");
        _view.Elements.MusicOnLabel.label.text = LocalizationManager.Instance.LocalizeString("OPTIONS_ON");
        _view.Elements.MusicOffLabel.label.text = LocalizationManager.Instance.LocalizeString("OPTIONS_OFF");
        _view.Elements.SoundFXLabel.label.text = LocalizationManager.Instance.LocalizeString("OPTIONS_SOUND_FX");
        _view.Elements.SoundFXOnLabel.label.text = LocalizationManager.Instance.LocalizeString("OPTIONS_ON");
        _view.Elements.SoundFXOffLabel.label.text = LocalizationManager.Instance.LocalizeString("OPTIONS_OFF");
        _view.Elements.SharedUsageTitle.label.text = LocalizationManager.Instance.LocalizeString("OPTIONS_SHARED_USAGE_TITLE");
        _view.Elements.SharedUsageText.label.text = LocalizationManager.Instance.LocalizeString("OPTIONS_SHARED_USAGE_TEXT");
        _view.Elements.UsageSharingLabel.label.text = LocalizationManager.Instance.LocalizeString("OPTIONS_USAGE_SHARING");              
        _view.Elements.SharedUsageOnLabel.label.text = LocalizationManager.Instance.LocalizeString("OPTIONS_ON");
        _view.Elements.SharedUsageOffLabel.label.text = LocalizationManager.Instance.LocalizeString("OPTIONS_OFF");
        _view.Elements.AboutTitle.label.text = LocalizationManager.Instance.LocalizeString("OPTIONS_ABOUT_TITLE");
        // The localized about text is a format string whose placeholder receives the client's
        // external version.
        _view.Elements.AboutText.label.text = string.Format(LocalizationManager.Instance.LocalizeString("OPTIONS_ABOUT_TEXT"), Client.Instance.GetExternalVersion());
        _view.Elements.CreditsLabel.label.text = LocalizationManager.Instance.LocalizeString("OPTIONS_CREDITS");
        _view.Elements.CreditsListLabel.label.text = LocalizationManager.Instance.LocalizeString("OPTIONS_CREDITS_LIST");        
        _view.Elements.ContactUsTitle.label.text = LocalizationManager.Instance.LocalizeString("OPTIONS_CONTACT_US_TITLE");
        _view.Elements.QuestionLabel.label.text = LocalizationManager.Instance.LocalizeString("OPTIONS_QUESTION");
        _view.Elements.ContactEmailLabel.label.text = LocalizationManager.Instance.LocalizeString("OPTIONS_EMAIL");
        _view.Elements.SubmitButton.label.text = LocalizationManager.Instance.LocalizeString("OPTIONS_SUBMIT");
        
        // Clicking the background catcher behaves like every close button, so it steps back one
        // panel or hides the popup.
        _view.Elements.ClickCatcherImage.clickCallback = OnClose;
        _view.Elements.MoreCloseButton.clickUpCallback = OnClose;
        _view.Elements.HelpButton.clickUpCallback = OnHelpButtonClick;
        _view.Elements.FAQButton.clickUpCallback = OnFAQButtonClick;
        _view.Elements.AudioSettingsButton.clickUpCallback = OnAudioSettingsButtonClick;
        _view.Elements.FacebookLoginButton.clickUpCallback = OnFacebookLoginButtonClick;
        _view.Elements.LegalInformationButton.clickUpCallback = OnLegalInformationButtonClick;
        _view.Elements.ContactUsButton.clickUpCallback = OnContactUsButtonClick;
        
        // The contact form is reachable only for players who are allowed to submit a ticket;
        // otherwise its button is disabled.
        if (Domain.Player.CanSubmitTicket)
        {
            _view.Elements.ContactUsButton.enabled = true;
        }
        else
        {
            _view.Elements.ContactUsButton.enabled = false;
        }

        _view.Elements.LegalCloseButton.clickUpCallback = OnClose;
        _view.Elements.AboutButton.clickUpCallback = OnAboutButtonClick;
        _view.Elements.TOSButton.clickUpCallback = OnTOSButtonClick; 
        _view.Elements.PrivacyPolicyButton.clickUpCallback = OnPrivacyPolicyButtonClick;
        _view.Elements.EULAButton.clickUpCallback = OnEULAButtonClick;
        _view.Elements.OpenFontButton.clickUpCallback = OnOpenFontButtonClick;
        _view.Elements.SharedUsageButton.clickUpCallback = OnSharedUsageButtonClick;
        
        // These three handlers are added with += and Unload removes them with -=; the other
        // bindings here replace whatever callback the element already had.
        _view.Elements.AudioCloseButton.clickUpCallback += OnClose;
        _view.Elements.MusicToggleButton.clickUpCallback += OnMusicToggleButtonClick;
        _view.Elements.SoundFXToggleButton.clickUpCallback += OnSoundFXToggleButtonClick;
        
        _view.Elements.SharedUsageCloseButton.clickUpCallback = OnClose;
        _view.Elements.SharedUsageToggleButton.clickUpCallback += OnSharedUsageFXToggleButtonClick;
        
        _view.Elements.AboutCloseButton.clickUpCallback = OnClose;
        _view.Elements.ContactUsCloseButton.clickUpCallback = OnClose;
        _view.Elements.SubmitButton.clickUpCallback = OnSubmitButtonClick;

        // Active means "sound on", so it is the inverse of the mute flags; the toggle handlers
        // invert Active back when writing the mute setting.
        _view.Elements.MusicToggleButton.Active = !AudioPoolSystem.Instance.GetMuteMusic();
        _view.Elements.SoundFXToggleButton.Active = !AudioPoolSystem.Instance.GetMuteSFX();

        // When the telemetry proxy is not set up, the shared-usage button is made passive and its
        // toggle is left at its default.
        _view.Elements.SharedUsageButton.passive = !EASPProxy.IsSetup();
        
        if (EASPProxy.IsSetup())
        {
            _view.Elements.SharedUsageToggleButton.Active = EASPProxy.Instance().IsOptionalTelemetryEnabled();
        }
        
        if (Domain.Authentication.IsGuest)
        { 
            _view.Elements.FacebookLoginButton.label.text = FB_LOGIN_TEXT;
        }
        else
        {
            _view.Elements.FacebookLoginButton.label.text = FB_LOGOUT_TEXT;
        }

        // Both text areas share these handlers; OnTextAreaFocused tells them apart by comparing
        // the caller with EmailTextArea.
        _view.Elements.QuestionTextArea.focusCallback = OnTextAreaFocused;
        _view.Elements.EmailTextArea.focusCallback = OnTextAreaFocused;
        _view.Elements.QuestionTextArea.blurCallback = OnTextAreaBlurred;
        _view.Elements.EmailTextArea.blurCallback = OnTextAreaBlurred;
        
        GlobalUi.Instance.Top.HomeButtonActive = true;
        
        // Reported only after all wiring is done, so FadeIn never sees a half-configured view.
        _loadWaiter.Called(ViewReady);
    }

    /// <summary>
    /// Starts loading the view, with ViewReady as its completion callback, and raises an invisible
    /// click catcher to block input until FadeIn clears it.
    /// </summary>
    public override void OnEnter()
    {
        _view.Startup("GameOptionsScreenV", ViewReady, false);
        ClickCatcher.Instance.ShowWaitMessage(ClickCatcher.ClickCatcherState.enabledInvisible);
        _loadWaiter.Called(OnEnter);
    }
    
    /// <summary>
    /// Re-arms the waiter so a later OnEnter/ViewReady pair triggers FadeIn again, then always
    /// opens on the More panel with every sub-panel hidden.
    /// </summary>
    public void FadeIn()
    {
        _loadWaiter.Wait(ViewReady)
                 .Wait(OnEnter)
                 .OnFinished(FadeIn);

        _view.Elements.MoreContainer.setEnabled(true);
        _view.Elements.AudioSettingsContainer.setEnabled(false);
        _view.Elements.LegalInformationContainer.setEnabled(false);
        _view.Elements.SharedUsageContainer.setEnabled(false);
        _view.Elements.AboutContainer.setEnabled(false); 
        _view.Elements.ContactUsContainer.setEnabled(false);

        // Set before the view is enabled and the click catcher is cleared, so the first click the
        // user can make is already accepted by OnHelpButtonClick.
        Initialized = true;
        _view.Enabled = true;
        ClickCatcher.Instance.ClearWaitMessage();
    }

    public override void OnExit()
    {
        Unload();
    }

    /// <summary>
    /// Detaches the += handlers, marks the state uninitialized, and disables and shuts down the
    /// view.
    /// </summary>
    private void Unload()
    {
        _view.Elements.AudioCloseButton.clickUpCallback -= OnClose;
        _view.Elements.MusicToggleButton.clickUpCallback -= OnMusicToggleButtonClick;
        _view.Elements.SoundFXToggleButton.clickUpCallback -= OnSoundFXToggleButtonClick;
        Initialized = false;
        _view.Enabled = false;
        _view.Shutdown();
    }

    /// <summary>
    /// Steps back one level. About and Shared Usage return to Legal, and any other sub-panel
    /// returns to More; when More itself is showing, the popup is hidden. Example: More to Legal to
    /// About, then close, shows Legal; close again shows More; close again hides the popup.
    /// </summary>
    private void OnClose(iGUI.iGUIElement element = null)
    {
        AudioPoolSystem.Instance.PlayPopupCloseSound();
        // Closing any panel also dismisses an open keyboard, for example when leaving the contact
        // form while typing.
        CloseKeyboard();

        if (_view.Elements.MoreContainer.enabled == false)
        {
            // This check must come before the sub-panels are disabled below, or it would always
            // see them off and return to More.
            if (_view.Elements.AboutContainer.enabled == true || _view.Elements.SharedUsageContainer.enabled == true)
            {
                _view.Elements.MoreContainer.setEnabled(false);
                _view.Elements.LegalInformationContainer.setEnabled(true);
            }
            else
            {
                _view.Elements.MoreContainer.setEnabled(true);
                _view.Elements.LegalInformationContainer.setEnabled(false);
            }

            _view.Elements.AudioSettingsContainer.setEnabled(false);
            _view.Elements.SharedUsageContainer.setEnabled(false);
            _view.Elements.AboutContainer.setEnabled(false);
            _view.Elements.ContactUsContainer.setEnabled(false);

            _view.Enabled = true;
            ClickCatcher.Instance.ClearWaitMessage();
        }
        else
        {
            PopupManager.Instance.Hide();
        }
    }

    /// <summary>
    /// Works only after FadeIn. It swaps this popup for the encyclopedia under a darkened screen
    /// with the home button off, and registers a close handler that brings the options popup back.
    /// </summary>
    private void OnHelpButtonClick(iGUI.iGUIElement element = null)
    {
        if (Initialized)
        {
            AudioPoolSystem.Instance.PlayUIButtonClick();
            PopupManager.Instance.Hide();
            ClickCatcher.Instance.ShowWaitMessage(ClickCatcher.ClickCatcherState.darkenedScreen);
            GlobalUi.Instance.Top.HomeButtonActive = false;
            EncyclopediaPopupGS x = PopupManager.Instance.Show<EncyclopediaPopupGS>() as EncyclopediaPopupGS;
            x.SetOnCloseHandler(ReopenGameOptionScreen);
        }
    }

    /// <summary>
    /// Used as the encyclopedia's close handler; asks PopupManager to show the options popup again.
    /// </summary>
    private static void ReopenGameOptionScreen()
    {
        PopupManager.Instance.Show<GameOptionsScreenGS>();
    }

    /// <summary>
    /// Every link button follows this pattern: store the URL, then show a yes/no confirmation whose
    /// message is MINIMIZE_GAME_STRING with the link's name inserted. Only HandleConfirmPressed
    /// actually opens the stored URL.
    /// </summary>
    private void OnFAQButtonClick(iGUI.iGUIElement element = null)
    {
        AudioPoolSystem.Instance.PlayUIButtonClick();
        _nextBrowserURL = FAQ_URL;
        MessageManager.Instance.ShowConfirmMessage(LEAVING_GAME_STRING, string.Format(MINIMIZE_GAME_STRING, FAQ_STRING), HandleConfirmPressed, HandleCancelPressed, "CONFIRM_DIALOG_YES", "CONFIRM_DIALOG_NO");
    }

    /// <summary>
    /// Replaces the More panel with the audio panel; OnClose brings More back.
    /// </summary>
    private void OnAudioSettingsButtonClick(iGUI.iGUIElement element = null)
    {
        AudioPoolSystem.Instance.PlayUIButtonClick();
        _view.Elements.MoreContainer.setEnabled(false);
        _view.Elements.AudioSettingsContainer.setEnabled(true);
    }

    /// <summary>
    /// Always requests a logout from LoginGS. A guest additionally requests a Facebook login, so a
    /// guest gets both flags and a signed-in player gets only DO_LOGOUT. The popup is hidden before
    /// the state transition.
    /// </summary>
    private void OnFacebookLoginButtonClick(iGUI.iGUIElement element = null)
    {
        AudioPoolSystem.Instance.PlayUIButtonClick();   
        Hashtable parameters = new Hashtable();
        parameters.Add("DO_LOGOUT", true);

        if (Domain.Authentication.IsGuest)
        {
            parameters.Add("DO_FACEBOOK_LOGIN", true);
        }

        PopupManager.Instance.Hide();
        Transition.ToState<LoginGS>(parameters);
    }

    /// <summary>
    /// Legal is a second-level menu; its About and Shared Usage children return here when closed.
    /// </summary>
    private void OnLegalInformationButtonClick(iGUI.iGUIElement element = null)
    {
        AudioPoolSystem.Instance.PlayUIButtonClick();
        _view.Elements.MoreContainer.setEnabled(false);
        _view.Elements.LegalInformationContainer.setEnabled(true);
    }
    
    /// <summary>
    /// Only reachable when ViewReady left the button enabled, which requires
    /// Player.CanSubmitTicket.
    /// </summary>
    private void OnContactUsButtonClick(iGUI.iGUIElement element = null)
    {
        AudioPoolSystem.Instance.PlayUIButtonClick();
        _view.Elements.MoreContainer.setEnabled(false);
        _view.Elements.ContactUsContainer.setEnabled(true);
    }
    
    /// <summary>
    /// Hides Legal while About is shown; OnClose checks AboutContainer to return to Legal rather
    /// than More.
    /// </summary>
    private void OnAboutButtonClick(iGUI.iGUIElement element = null)
    {
        AudioPoolSystem.Instance.PlayUIButtonClick();
        _view.Elements.LegalInformationContainer.setEnabled(false);
        _view.Elements.AboutContainer.setEnabled(true);
    }
    
    private void OnTOSButtonClick(iGUI.iGUIElement element = null)
    {
        AudioPoolSystem.Instance.PlayUIButtonClick();
        _nextBrowserURL = TOS_URL;
        MessageManager.Instance.ShowConfirmMessage(LEAVING_GAME_STRING, string.Format(MINIMIZE_GAME_STRING, TOS_STRING), HandleConfirmPressed, HandleCancelPressed, "CONFIRM_DIALOG_YES", "CONFIRM_DIALOG_NO");
    }

    private void OnPrivacyPolicyButtonClick(iGUI.iGUIElement element = null)
    {
        AudioPoolSystem.Instance.PlayUIButtonClick();
        _nextBrowserURL = PP_URL;
        MessageManager.Instance.ShowConfirmMessage(LEAVING_GAME_STRING, string.Format(MINIMIZE_GAME_STRING, PP_STRING), HandleConfirmPressed, HandleCancelPressed, "CONFIRM_DIALOG_YES", "CONFIRM_DIALOG_NO");
    }

    private void OnEULAButtonClick(iGUI.iGUIElement element = null)
    {
        AudioPoolSystem.Instance.PlayUIButtonClick();
        _nextBrowserURL = EULA_URL;
        MessageManager.Instance.ShowConfirmMessage(LEAVING_GAME_STRING, string.Format(MINIMIZE_GAME_STRING, EULA_STRING), HandleConfirmPressed, HandleCancelPressed, "CONFIRM_DIALOG_YES", "CONFIRM_DIALOG_NO");
    }
    
    private void OnOpenFontButtonClick(iGUI.iGUIElement element = null)
    {
        AudioPoolSystem.Instance.PlayUIButtonClick();
        _nextBrowserURL = OPENFONT_URL;
        MessageManager.Instance.ShowConfirmMessage(LEAVING_GAME_STRING, string.Format(MINIMIZE_GAME_STRING, OPENFONT_STRING), HandleConfirmPressed, HandleCancelPressed, "CONFIRM_DIALOG_YES", "CONFIRM_DIALOG_NO");
    }

    /// <summary>
    /// Like About, this panel replaces Legal, and OnClose returns to Legal from it.
    /// </summary>
    private void OnSharedUsageButtonClick(iGUI.iGUIElement element = null)
    {
		     AudioPoolSystem.Instance.PlayUIButtonClick();
		     _view.Elements.LegalInformationContainer.setEnabled(false);
             _view.Elements.SharedUsageContainer.setEnabled(true);
	}

    /// <summary>
    /// The mute flag is written as the inverse of the toggle's Active state, the same mapping
    /// ViewReady uses when it reads the setting.
    /// </summary>
    private void OnMusicToggleButtonClick(iGUI.iGUIElement element = null)
    {
        AudioPoolSystem.Instance.SetMusicMute(!_view.Elements.MusicToggleButton.Active);
        AudioPoolSystem.Instance.PlayUIButtonClick();
    }

    private void OnSoundFXToggleButtonClick(iGUI.iGUIElement element = null)
    {
        AudioPoolSystem.Instance.SetSFXMute(!_view.Elements.SoundFXToggleButton.Active);
        AudioPoolSystem.Instance.PlayUIButtonClick();
    }

	/// <summary>
	/// Unlike the audio toggles, Active maps directly to "telemetry enabled"; nothing is written
	/// when the proxy is not set up.
	/// </summary>
	private void OnSharedUsageFXToggleButtonClick(iGUI.iGUIElement element = null)
	{
		AudioPoolSystem.Instance.PlayUIButtonClick();
        if (EASPProxy.IsSetup())
        {
            EASPProxy.Instance().SetOptionalTelemetryEnabled(_view.Elements.SharedUsageToggleButton.Active);
        }
	}

    /// <summary>
    /// Opens the platform keyboard, seeded with the text area's current value. The email field gets
    /// the email layout and the question field gets an ASCII layout; autocorrection is on, and
    /// multiline, secure and alert are off.
    /// </summary>
    private void OnTextAreaFocused(iGUI.iGUIElement caller)
    {
        Debug.Log(caller.name + " Focused");
        
        TouchScreenKeyboardType type;
        if (caller == _view.Elements.EmailTextArea)
        {
            type = TouchScreenKeyboardType.EmailAddress;
        }
        else
        {
            type = TouchScreenKeyboardType.ASCIICapable;
        }
        
        // The cast holds because this handler is registered only on the two text areas in
        // ViewReady.
        _keyboard = TouchScreenKeyboard.Open(((iGUI.iGUITextarea)caller).value, type, true, false, false, false);
    }
    private void OnTextAreaBlurred(iGUI.iGUIElement caller)
    {
        CloseKeyboard();
    }
    
    /// <summary>
    /// Safe to call repeatedly: after the first call _keyboard is null and later calls return at
    /// once. Setting active to false hides the keyboard before the reference is dropped.
    /// </summary>
    private void CloseKeyboard()
    {
        if (_keyboard == null)
        {    
            return;
        }
        
        _keyboard.active = false;
        _keyboard = null;
    }

    /// <summary>
    /// Validates the question before the email, so when both are invalid only the question message
    /// appears. Once both pass, input is blocked with an invisible click catcher that either result
    /// callback clears.
    /// </summary>
    private void OnSubmitButtonClick(iGUI.iGUIElement element = null)
    {
        CloseKeyboard();
        
        if (!ValidateHelpText())
        {
            MessageManager.Instance.ShowMessage(INVALID_TITLE, INVALID_DETAILS);
            return;
        }
        
        if (!ValidateHelpEmail())
        {
            MessageManager.Instance.ShowMessage(INVALID_TITLE, INVALID_EMAIL);
            return;
        }


        ClickCatcher.Instance.ShowWaitMessage(ClickCatcher.ClickCatcherState.enabledInvisible);
        Services.SubmitHelp(
            new ServiceActions
                {
                    Succeeded = SubmitHelpSucceded,
                    Failed = SubmitHelpFailed
                },
                new Protos.HelpRequest
                {
                    Description = _view.Elements.QuestionTextArea.value,
                    Email = _view.Elements.EmailTextArea.value
                });
    }

    /// <summary>
    /// Only empty or null text fails; a question made only of spaces passes.
    /// </summary>
    private bool ValidateHelpText()
    {
        if (string.IsNullOrEmpty(_view.Elements.QuestionTextArea.value))
        {
            return false;
        }
        
        return true;
    }

    private bool ValidateHelpEmail()
    {
        string emailString = _view.Elements.EmailTextArea.value;
        if (string.IsNullOrEmpty(emailString))
        {
            return false;
        }

        if (!emailString.Contains("@"))
        {
            return false;
        }
        
        if (!emailString.Contains("."))
        {
            return false;
        }
        
        return true;
    }

    /// <summary>
    /// Clears both fields so a later visit starts with an empty form, then hides the popup before
    /// showing the confirmation message.
    /// </summary>
    private void SubmitHelpSucceded()
    {
        _view.Elements.QuestionTextArea.value = string.Empty;
        _view.Elements.EmailTextArea.value = string.Empty;
                
        PopupManager.Instance.Hide();
        ClickCatcher.Instance.ClearWaitMessage();
        MessageManager.Instance.ShowMessage(HELP_SUBMITTED_TITLE, HELP_SUBMITTED);
    }
    
    /// <summary>
    /// Leaves the form filled and the popup open so the user can retry; the error text is not shown
    /// to the user.
    /// </summary>
    private void SubmitHelpFailed (string error)
    {
        MessageManager.Instance.ShowMessage(SUBMIT_FAILED_TITLE, SUBMIT_FAILED_MESSAGE);
        ClickCatcher.Instance.ClearWaitMessage();
    }

    /// <summary>
    /// Guarded so a dialog answered after a cancel, which emptied the URL, opens nothing.
    /// </summary>
    private void HandleConfirmPressed()
    {
        if (_nextBrowserURL != string.Empty)
        {
            Application.OpenURL(_nextBrowserURL);
        }
    }

    /// <summary>
    /// Forgets the pending link so a later confirmation cannot open it.
    /// </summary>
    private void HandleCancelPressed()
    {
        _nextBrowserURL = string.Empty;
    }

    /// <summary>
    /// The device back button acts exactly like a close button, and the method reports true to its
    /// caller.
    /// </summary>
    public override bool OnBackPressed()
    {
        OnClose();
        return true;
    }
}
