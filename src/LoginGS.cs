/*
 * Runs the login screen: it loads the view, fades it in, and then signs in as a guest, signs in
 * through Facebook, or signs in again, depending on the transition info it was entered with. Each
 * sign-in path ends in DoPlayerRPCs, which starts four loads and counts them down in
 * AsyncTaskSucceeded. When the count reaches zero, the player is sent to name entry and the EULA,
 * or on to MainInitGS. Flags that must outlive a session (EULA accepted, Facebook used, guest
 * name, name chosen, game launched) are kept in LocalPrefs shared keys. OnEnter reads them back
 * into fields. Service calls report back through ServiceActions callbacks, and the click catcher
 * blocks input while a call is in flight.
 */
using System.Collections;
using System.Text.RegularExpressions;
using iGUI;
using UnityEngine;

/// <summary>
/// Authenticates with the Game Server.
/// </summary>
public class LoginGS : GameState 
{
    // The game state code reads the domain as Domain.X; this is the injector's one.
    private static Domain Domain { get { return Injector.Instance.Get<Domain>(); } }

    /// <summary>
    /// A name must start with a letter or digit, and later characters may also be spaces. For
    /// example, "Bob 2" matches, while " Bob" and the empty string do not, because the first group
    /// needs exactly one character.
    /// </summary>
    private const string ALLOWED_NAME_REGEX = @"^([a-z|A-Z|0-9])([a-z|A-Z| |0-9]*)$";
    /// <summary>
    /// Prefs flag stored as a bool. It is set once a name update succeeds, and
    /// SwitchToEulaOrPlayerNameState uses it to decide whether name entry is still needed.
    /// </summary>
    private const string HAS_SELECTED_NAME_KEY = "HAS_SELECTED_NAME_KEY";

    /// <summary>
    /// The following keys come in two kinds. FTUE_COMPLETE, SHOW_EULA, DO_FACEBOOK_LOGIN and
    /// DO_RELOGIN are looked up in TransitionInfo. The two Has... keys are LocalPrefs entries
    /// stored as the int 1.
    /// </summary>
    public const string FTUE_COMPLETE_KEY = "FTUE_COMPLETE";
    public const string SHOW_EULA_INFO_KEY = "SHOW_EULA";
    public const string DO_FACEBOOK_LOGIN_INFO_KEY = "DO_FACEBOOK_LOGIN";
    public const string DO_GUEST_LOGIN_INFO_KEY = "DO_GUEST_LOGIN";
    public const string DO_LOGOUT_INFO_KEY = "DO_LOGOUT";
    public const string DO_RELOGIN_INFO_KEY = "DO_RELOGIN";
    public const string HAS_LOGGED_IN_VIA_FACEBOOK_KEY = "HasLoggedInViaFacebook";
    public const string HAS_ACCEPTED_EULA_KEY = "HasAcceptedEULA";

    /// <summary>
    /// Prefs key for the guest display name. It is written whenever a random name is picked or a
    /// name update succeeds.
    /// </summary>
    private const string GUEST_USER_NAME_KEY = "GuestUserName";
    /// <summary>
    /// Only the presence of this prefs key is tested. GuestAuthSucceeded sets it and ResetPlayer
    /// deletes it.
    /// </summary>
    private const string HAS_LAUNCHED_GAME_KEY = "HasLaunchedGame";
    /// <summary>
    /// Guest sign-in failures allowed before the error message is shown instead of another attempt
    /// with a new random name.
    /// </summary>
    private const int MAX_GUEST_AUTH_RETRIES = 3;

    // Loc strings
    private const string ERROR_INVALID_NAME_TITLE = "ERROR_INVALID_NAME_TITLE";
    private const string ERROR_INVALID_NAME_MESSAGE = "ERROR_INVALID_NAME_MESSAGE";
    private const string ENTER_NAME_PROMPT = "ENTER_NAME_PROMPT";
    private const string ENTER_NAME_OK_BUTTON = "ENTER_NAME_OK_BUTTON";

    private const string LOGIN_CONFIRM_BIND_TITLE_STRING = "LOGIN_CONFIRM_BIND_TITLE";
    private const string LOGIN_CONFIRM_BIND_BODY_STRING = "LOGIN_CONFIRM_BIND_BODY";
    private const string LOGIN_CONFIRM_BIND_CONFIRM_BUTTON_STRING = "LOGIN_CONFIRM_BIND_CONFIRM_BUTTON";
    private const string LOGIN_CONFIRM_BIND_CANCEL_BUTTON_STRING = "LOGIN_CONFIRM_BIND_CANCEL_BUTTON";

    private const string LOGIN_CONFIRM_SWITCH_TITLE_STRING = "LOGIN_CONFIRM_SWITCH_TITLE";
    private const string LOGIN_CONFIRM_SWITCH_BODY_STRING = "LOGIN_CONFIRM_SWITCH_BODY";
    private const string LOGIN_CONFIRM_SWITCH_CONFIRM_BUTTON_STRING = "LOGIN_CONFIRM_SWITCH_CONFIRM_BUTTON";
    private const string LOGIN_CONFIRM_SWITCH_CANCEL_BUTTON_STRING = "LOGIN_CONFIRM_SWITCH_CANCEL_BUTTON";

    private const string GUEST_AUTH_FAILED_TITLE_LOC_STRING = "LOGIN_GUEST_AUTH_FAILED_TITLE";
    private const string GUEST_AUTH_FAILED_MESSAGE_LOC_STRING = "LOGIN_GUEST_AUTH_FAILED_MESSAGE";

    private const string LOGIN_CONNECT_TO_FB_TITLE_LOC_STRING = "LOGIN_CONNECT_TO_FB_TITLE";
    private const string LOGIN_CONNECT_TO_FB_MESSAGE_LOC_STRING = "LOGIN_CONNECT_TO_FB_MESSAGE";

    /// <summary>
    /// Wraps the LoginScreenV layout. Its Elements exist only after ViewReady has run, so every
    /// handler that touches them depends on the view having loaded.
    /// </summary>
    private readonly View<LoginScreenElements> _view = new View<LoginScreenElements>();

    /// <summary>
    /// Localized once, when the instance is constructed. MINIMIZE_GAME_STRING is used as a format
    /// string, with the document's name passed as its argument.
    /// </summary>
    private string LEAVING_GAME_STRING = LocalizationManager.Instance.LocalizeString("OPTIONS_LEAVING_GAME");
    private string MINIMIZE_GAME_STRING = LocalizationManager.Instance.LocalizeString("OPTIONS_MINIMIZE_GAME");
    private string EULA_STRING = LocalizationManager.Instance.LocalizeString("OPTIONS_EULA");
    private string PP_STRING = LocalizationManager.Instance.LocalizeString("OPTIONS_PRIVACY_POLICY");
    private string TOS_STRING = LocalizationManager.Instance.LocalizeString("OPTIONS_TOS");
    private string EULA_URL = WWW.UnEscapeURL(LocalizationManager.Instance.LocalizeString("EULA_URL_ANDROID"));
    private string PP_URL = WWW.UnEscapeURL(LocalizationManager.Instance.LocalizeString("PP_URL"));
    private string TOS_URL = WWW.UnEscapeURL(LocalizationManager.Instance.LocalizeString("TOS_URL"));

    /// <summary>
    /// Loaded from prefs in OnEnter. It is replaced by a random entry from _daCharacters when empty
    /// or after a failed guest sign-in, and by the trimmed text field value when the player submits
    /// a name.
    /// </summary>
    private string _guestUserName = string.Empty;
    /// <summary>
    /// Link chosen by the last EULA, privacy policy or terms button. It is cleared on cancel, and
    /// HandleConfirmPressed opens nothing while it is empty.
    /// </summary>
    private string _nextBrowserURL = string.Empty;

    private Regex _nameEntryRegex = new Regex(ALLOWED_NAME_REGEX);

    /// <summary>
    /// Number of startup loads still pending. DoPlayerRPCs sets it and AsyncTaskSucceeded counts it
    /// down.
    /// </summary>
    private int _asyncTaskCounter;
    private bool _hasAcceptedEula = false;
    private bool _hasPreviouslyLoggedInViaFacebook = false;
    /// <summary>
    /// Gate that runs FadeIn once ViewReady has been reported to it through Called.
    /// </summary>
    private readonly Waiter _loadWaiter = new Waiter();
    /// <summary>
    /// Non-null only while the name field has focus. OnUpdate polls it, and CloseKeyboard
    /// deactivates it and drops it.
    /// </summary>
    private TouchScreenKeyboard _nameEntryKeyboard;
    /// <summary>
    /// Last name text seen while the keyboard was active. OnUpdate writes it back if the keyboard
    /// turns inactive without being closed.
    /// </summary>
    private string _nameEntryStoredText;
    private bool _needsToSeeGuestUpgradeChallenge = false;
    /// <summary>
    /// Counts guest sign-in failures for the lifetime of this instance.
    /// </summary>
    private int _guestAuthRetryCount = 0;

    /// <summary>
    /// Pool of fixed display names that GetRandomDACharName draws from for guests without a name.
    /// </summary>
    private readonly string[] _daCharacters = new[] 
    {
        "Grey Warden", "Mabari War Hound", "Alistair", "Morrigan", "Leliana", "Sten", "Wynne", "Oghren", "Zevran",
        "Shale", "Duncan", "Cailan Theirin", "Flemeth", "Queen Anora Theirin", "Zathrian", "Bhelen Aeducan",
        "Lord Pyral Harrowmont", "Arl Eamon", "Riordan", "Loghain Mac Tir", "Arl Howe", "Urthemiel",
        "The Warden Commander", "Mhairi", "Nathaniel Howe", "Sigrun", "Velanna", "Justice", "The Architect",
        "The Mother", "Hawke", "Varric Thethras", "Bethany Hawke", "Carver Hawke", "Aveline Vallen", "Isabela",
        "Merrill", "Anders", "Fenris", "Sebastian Vael", "Tallis", "Knight-Commander Meredith", "First Enchanter Orsino",
        "The Arishok"
    };

    /// <summary>
    /// Starts uninitialized and arms the load waiter, so the view reporting ViewReady triggers
    /// FadeIn.
    /// </summary>
    public LoginGS()
    {
        Initialized = false;

        _loadWaiter
            .Wait(ViewReady)
            .OnFinished(FadeIn);
    }

    /// <summary>
    /// The home action stays unavailable while this state is active.
    /// </summary>
    public override bool CanGoHomeNow { get { return false; } }

    public override void OnEnter()
    {
        // Starting the view is asynchronous: ViewReady is passed as the completion callback, and
        // the login flow only continues from there.
        _view.Startup("LoginScreenV", ViewReady, false);
        if (LocalPrefs.Instance.HasSharedKey(HAS_LOGGED_IN_VIA_FACEBOOK_KEY))
        {
            // Only a stored value of exactly 1 counts as a previous Facebook login; any other int,
            // or a missing key, gives false.
            _hasPreviouslyLoggedInViaFacebook = (LocalPrefs.Instance.GetSharedInt(HAS_LOGGED_IN_VIA_FACEBOOK_KEY, 0) == 1) ? true : false;
        }
        else
        {
            _hasPreviouslyLoggedInViaFacebook = false;
        }

        if (LocalPrefs.Instance.HasSharedKey(HAS_ACCEPTED_EULA_KEY))
        {
            _hasAcceptedEula = (LocalPrefs.Instance.GetSharedInt(HAS_ACCEPTED_EULA_KEY, 0) == 1) ? true : false;
        }
        else
        {
            _hasAcceptedEula = false;
        }

        if (LocalPrefs.Instance.HasSharedKey(GUEST_USER_NAME_KEY))
        {
            _guestUserName = LocalPrefs.Instance.GetSharedString(GUEST_USER_NAME_KEY, string.Empty);
        }
        else
        {
            _guestUserName = string.Empty;
        }

        // True whenever the launched-game key exists, whatever its value.
        _needsToSeeGuestUpgradeChallenge = LocalPrefs.Instance.HasSharedKey(HAS_LAUNCHED_GAME_KEY);
    }

    /// <summary>
    /// Called when the login view is loaded, so we can set up all the GUI elements.
    /// </summary>
    private void ViewReady()
    {
        // Starts fully transparent so the fade-in can bring it up. Reporting to the waiter next is
        // what schedules FadeIn.
        _view.Root.opacity = 0f;
        _view.Enabled = true;
        _loadWaiter.Called(ViewReady);

        // Wires every button and text field callback. It must happen here rather than in OnEnter,
        // because Elements are only available once the view has loaded.
        _view.Elements.FacebookButton.clickUpCallback = OnFacebookClick;
        _view.Elements.EulaAcceptButton.clickUpCallback = OnEulaAccept;
        _view.Elements.EulaDeclineButton.clickUpCallback = OnEulaDecline;
        _view.Elements.EULAButton.clickUpCallback = OnEULAButtonClick;
        _view.Elements.PrivacyPolicyButton.clickUpCallback = OnPrivacyPolicyButtonClick;
        _view.Elements.TermsOfServiceButton.clickUpCallback = OnTermsOfServiceButtonClick;
        _view.Elements.SetNameButton.clickUpCallback = OnNameButtonClick;

        _view.Elements.NameEntryPromptLabel.label.text = LocalizationManager.Instance.LocalizeString(ENTER_NAME_PROMPT);
        _view.Elements.SetNameButton.label.text = LocalizationManager.Instance.LocalizeString(ENTER_NAME_OK_BUTTON);
        _view.Elements.NameEntryTextField.valueChangeCallback = HandleNameValueChanged;
        _view.Elements.NameEntryTextField.focusCallback = HandleNameEntryTextFieldFocus;
        _view.Elements.NameEntryTextField.blurCallback = HandleNameEntryTextFieldBlurred;

        _view.Elements.ButtonSelectContainerTitleLabel.label.text = LocalizationManager.Instance.LocalizeString(LOGIN_CONNECT_TO_FB_TITLE_LOC_STRING);
        _view.Elements.ButtonSelectContainerMessageLabel.label.text = LocalizationManager.Instance.LocalizeString(LOGIN_CONNECT_TO_FB_MESSAGE_LOC_STRING);

        _view.Elements.FacebookButton.label.text = LocalizationManager.Instance.LocalizeString("LOGIN_FACEBOOK");
        _view.Elements.GuestButton.label.text = LocalizationManager.Instance.LocalizeString("LOGIN_PLAY_AS_GUEST");
        _view.Elements.EulaTitleLabel.label.text = LocalizationManager.Instance.LocalizeString("EULA_TITLE");
        _view.Elements.EulaTextLabel.label.text = LocalizationManager.Instance.LocalizeString("EULA_TEXT");
        _view.Elements.EulaAcceptButton.label.text = LocalizationManager.Instance.LocalizeString("EULA_ACCEPT_BUTTON");
        _view.Elements.EulaDeclineButton.label.text = LocalizationManager.Instance.LocalizeString("EULA_DECLINE_BUTTON");
        _view.Elements.EULAButton.label.text = LocalizationManager.Instance.LocalizeString("EULA_EULA_BUTTON");
        _view.Elements.PrivacyPolicyButton.label.text = LocalizationManager.Instance.LocalizeString("EULA_PP_BUTTON");
        _view.Elements.TermsOfServiceButton.label.text = LocalizationManager.Instance.LocalizeString("EULA_TOS_BUTTON");

        // All three panels start hidden; FadeInFinished or a later sign-in result decides which
        // one to show.
        _view.Elements.ButtonSelectContainer.enabled = false;
        _view.Elements.NameEntryContainer.enabled = false;
        _view.Elements.EulaContainer.enabled = false;
        _view.Elements.NameEntryContainer.enabled = false;

        _view.Elements.GuestButton.clickUpCallback = OnGuestClick;
    }

    private void HandleNameEntryTextFieldFocus(iGUIElement caller)
    {
        // Opens the on-screen keyboard prefilled with the field's current text, using the
        // ASCII-capable layout, autocorrection on and single-line input.
        _nameEntryKeyboard = TouchScreenKeyboard.Open(((iGUITextfield)caller).value, TouchScreenKeyboardType.ASCIICapable, true, false, false, false);
    }

    /// <summary>
    /// Callback for when the name editable input area loses focus
    /// </summary>
    /// <param name="caller"></param>
    private void HandleNameEntryTextFieldBlurred(iGUIElement caller)
    {
        CloseKeyboard();
    }

    private void CloseKeyboard()
    {
        // Guarded so that blurring the field or pressing the name button with no keyboard open
        // does nothing.
        if (_nameEntryKeyboard != null)
        {
            _nameEntryKeyboard.active = false;
            _nameEntryKeyboard = null;
        }
    }

    /// <summary>
    /// If the nameEntryKeyboard is not null and active, this check keep the name entry text up to date 
    /// with any changes from the keyboard.
    /// On Android, if the orientation changes, the TouchScreenKeyboard object's active property can incorrectly become false.  
    /// This re-sets the name entry text back to the last known value in that scenario.
    /// </summary>
    public override void OnUpdate()
    {
        // Nothing happens unless a keyboard is open. Once CloseKeyboard nulls it, the stored text
        // is no longer written back.
        if (_nameEntryKeyboard != null)
        {
            if (_nameEntryKeyboard.active)
            {
                // Caches the text on every frame the keyboard is active, so that a restore uses
                // the most recent value.
                _nameEntryStoredText = _view.Elements.NameEntryTextField.value;
            }
            else if (_nameEntryStoredText != null)
            {
                _view.Elements.NameEntryTextField.value = _nameEntryStoredText;
            }
        }
    }

    public void SwitchToEulaState()
    {
        // A player who has already accepted skips the panel and goes straight to LeaveLogin.
        if (_hasAcceptedEula)
        {
            Debug.Log("Done with EULA");
            LeaveLogin();
        }
        else
        {
            _view.Elements.ButtonSelectContainer.enabled = false;
            _view.Elements.NameEntryContainer.enabled = false;
            _view.Elements.EulaContainer.enabled = true;
        }
    }

    private void SwitchToEulaOrPlayerNameState()
    {
        // Returns false when the key has never been set, so a new install goes to name entry
        // first.
        bool hasSelecteName = LocalPrefs.Instance.GetSharedBool(HAS_SELECTED_NAME_KEY, false);

        if (!hasSelecteName)
        {
            SwitchToPlayerSelectNameState();
        }
        else
        {
            SwitchToEulaState();
        }
    }

    private void SwitchToPlayerSelectNameState()
    {
        _view.Elements.ButtonSelectContainer.enabled = false;
        _view.Elements.NameEntryContainer.enabled = true;
        _view.Elements.EulaContainer.enabled = false;
        // Prefills the field with the current guest name, which may be the randomly assigned one.
        _view.Elements.NameEntryTextField.value = _guestUserName;
    }

    /// <summary>
    /// Hides Facebook log errors until OnExit turns them back on. It shows the login buttons but
    /// hides them again for returning Facebook users before starting authentication.
    /// </summary>
    public void SwitchToFacebookLoginState()
    {
        _needsToSeeGuestUpgradeChallenge = false;
        MessageManager.Instance.HideLogErrorsForFacebook = true;

        SwitchToLoginScreenState();

        if (_hasPreviouslyLoggedInViaFacebook)
        {
            _view.Elements.ButtonSelectContainer.enabled = false;
        }

        FacebookAuthenticate();
    }

    public void SwitchToNameEntryState()
    {
        _view.Elements.ButtonSelectContainer.enabled = false;
        _view.Elements.NameEntryContainer.enabled = true;
        _view.Elements.EulaContainer.enabled = false;
    }

    /// <summary>
    /// Shows only the sign-in buttons panel. AuthFailed returns here so the player can choose
    /// again.
    /// </summary>
    public void SwitchToLoginScreenState()
    {
        _view.Elements.ButtonSelectContainer.enabled = true;
        _view.Elements.NameEntryContainer.enabled = false;
        _view.Elements.EulaContainer.enabled = false;
    }
    
    public void OnAgeFail()
    {
        ResetPlayer();
    }

    public void ResetPlayer()
    {
        // Clears both local flags and saves before asking the server to reset the player. The next
        // OnEnter then sees a first launch without a Facebook history.
        LocalPrefs.Instance.DeleteSharedKey(HAS_LAUNCHED_GAME_KEY, saveToDisk: true);
		LocalPrefs.Instance.DeleteSharedKey(HAS_LOGGED_IN_VIA_FACEBOOK_KEY, saveToDisk: true);
		LocalPrefs.Instance.Save();

        // A failed reset is only logged, and the prefs stay deleted.
        Services.ResetPlayer.Invoke(new ServiceActions() { Failed = a => Debug.LogError("Failed to reset player") });
    }

    public void OnEulaAccept(iGUIElement element)
    {
        AudioPoolSystem.Instance.PlayUIButtonClick();

        // Persisted and saved before leaving, so the EULA panel is not shown again on later
        // launches.
        LocalPrefs.Instance.SetSharedInt(HAS_ACCEPTED_EULA_KEY, 1, true);
        LocalPrefs.Instance.Save();
        LeaveLogin();
    }

    private void OnEULAButtonClick(iGUIElement element = null)
    {
        AudioPoolSystem.Instance.PlayUIButtonClick();

        // The URL must be set before the dialog opens, because the confirm handler reads this
        // field.
        _nextBrowserURL = EULA_URL;

        MessageManager.Instance.ShowConfirmMessage(
            LEAVING_GAME_STRING,
            string.Format(MINIMIZE_GAME_STRING, EULA_STRING),
            HandleConfirmPressed,
            HandleCancelPressed,
            "CONFIRM_DIALOG_YES",
            "CONFIRM_DIALOG_NO");
    }

    private void OnPrivacyPolicyButtonClick(iGUIElement element = null)
    {
        AudioPoolSystem.Instance.PlayUIButtonClick();

        _nextBrowserURL = PP_URL;

        MessageManager.Instance.ShowConfirmMessage(
            LEAVING_GAME_STRING,
            string.Format(MINIMIZE_GAME_STRING, PP_STRING),
            HandleConfirmPressed,
            HandleCancelPressed,
            "CONFIRM_DIALOG_YES",
            "CONFIRM_DIALOG_NO");
    }

    private void OnTermsOfServiceButtonClick(iGUIElement element = null)
    {
        AudioPoolSystem.Instance.PlayUIButtonClick();

        _nextBrowserURL = TOS_URL;

        MessageManager.Instance.ShowConfirmMessage(
            LEAVING_GAME_STRING,
            string.Format(MINIMIZE_GAME_STRING, TOS_STRING),
            HandleConfirmPressed,
            HandleCancelPressed,
            "CONFIRM_DIALOG_YES",
            "CONFIRM_DIALOG_NO");
    }

    private void HandleConfirmPressed()
    {
        AudioPoolSystem.Instance.PlayUIButtonClick();
        // Does nothing after a cancel or a dismissed message has cleared the URL.
        if (_nextBrowserURL != string.Empty)
        {
            Application.OpenURL(_nextBrowserURL);
        }
    }

    private void HandleCancelPressed()
    {
        AudioPoolSystem.Instance.PlayUIButtonClick();
        // Also serves as the dismiss callback for the EULA-decline and guest-failure messages, so
        // those clear any pending link as well.
        _nextBrowserURL = string.Empty;
    }

    public void OnEulaDecline(iGUIElement element)
    {
        AudioPoolSystem.Instance.PlayUIButtonClick();

        // Declining only shows a message; the EULA panel stays up, so the player must accept to
        // continue.
        MessageManager.Instance.ShowMessage(
            LocalizationManager.Instance.LocalizeString("EULA_ERROR_TITLE"),
            LocalizationManager.Instance.LocalizeString("EULA_ERROR_MESSAGE"),
            HandleCancelPressed);
    }

    public void OnFacebookClick(iGUIElement element)
    {
        AudioPoolSystem.Instance.PlayUIButtonClick();

        Debug.Log("Click: Facebook login...");

        _needsToSeeGuestUpgradeChallenge = false;

        AudioPoolSystem.Instance.PlayUIButtonClick();
        // Hides the sign-in choices while the Facebook call runs. AuthFailed shows them again.
        _view.Elements.ButtonSelectContainer.enabled = false;
        FacebookAuthenticate();
    }

    /// <summary>
    /// Calls the Auth service passing in facebook as the auth type, triggering the facebook login dialogue
    /// Will start the wait message
    /// Will call FacebookAuthSucceeded upon success, AuthFailed is failure
    /// _userBindOption defaults to 2, "PROMPT", which may or may not be the setting the player has selected based on their settings.
    /// </summary>
    private void FacebookAuthenticate()
    {
        // Blocks input invisibly for the duration of the call. The Completed callback clears it.
        ClickCatcher.Instance.ShowWaitMessage(ClickCatcher.ClickCatcherState.enabledInvisible);

        // Set before the call so the server can answer with a bind challenge, which
        // FacebookAuthSucceeded then puts to the player.
        Domain.Authentication.UserBindOption = Protos.BindOption.BIND_PROMPT;
        Services.AuthenticateUser.Invoke(new ServiceActions
        {
            Completed = ClickCatcher.Instance.ClearWaitMessage,
            Succeeded = FacebookAuthSucceeded,
            Failed = AuthFailed
        }, AuthenticationService.AuthType.Facebook, string.Empty);
    }

    public void OnGuestClick(iGUIElement element)
    {
        AudioPoolSystem.Instance.PlayUIButtonClick();
        Debug.Log("Click: Guest login...");

        _needsToSeeGuestUpgradeChallenge = false;
        AudioPoolSystem.Instance.PlayUIButtonClick();
        // Hides the sign-in choices before guest authentication starts.
        _view.Elements.ButtonSelectContainer.enabled = false;
        GuestAuthenticate();
    }

    public string GetRandomDACharName()
    {
        // UnityEngine.Random.Range with int arguments excludes its upper bound, so the index runs
        // from 0 to Length - 1 and always lands inside the array.
        int randomCharacterIndex = Random.Range(0, _daCharacters.Length);
        return _daCharacters[randomCharacterIndex];
    }

    private void OnNameButtonClick(iGUIElement element)
    {
        CloseKeyboard();

        // The trimmed text is what gets sent and stored. "Bob  " passes the regex check and is
        // submitted as "Bob".
        _guestUserName = _view.Elements.NameEntryTextField.value.Trim();

        // Unlike the sign-in calls, this darkens the screen while the update is pending.
        ClickCatcher.Instance.ShowWaitMessage(ClickCatcher.ClickCatcherState.darkenedScreen);
        Services.UpdatePlayer.Invoke(new ServiceActions
        {
            Completed = ClickCatcher.Instance.ClearWaitMessage,
            Succeeded = OnUpdateNameSucceeded,
            Failed = OnUpdateNameFailed
        }, new Protos.PlayerUpdateRequest { Name = _guestUserName });
    }

    /// <summary>
    /// Callback for when the name entry input area value changes
    /// </summary>
    /// <param name="element"></param>
    private void HandleNameValueChanged(iGUIElement element)
    {
        // Re-checked on every edit. The OK button stays passive while the untrimmed text does not
        // match the regex, which includes while the field is empty.
        _view.Elements.SetNameButton.passive = !_nameEntryRegex.IsMatch(_view.Elements.NameEntryTextField.value);
    }

    private void OnUpdateNameSucceeded()
    {
        // The EULA step starts before Domain.Player.Name and the prefs are updated. If the EULA
        // was already accepted, this call goes straight to LeaveLogin.
        SwitchToEulaState();

        Domain.Player.Name = _guestUserName;

        // Marks name selection as done so SwitchToEulaOrPlayerNameState skips it from now on. Both
        // values are saved to disk.
        LocalPrefs.Instance.SetSharedBool(HAS_SELECTED_NAME_KEY, true, true);
        LocalPrefs.Instance.SetSharedString(GUEST_USER_NAME_KEY, _guestUserName, true);
        LocalPrefs.Instance.Save();
    }

    private void OnUpdateNameFailed(string error)
    {
        // Any server rejection shows the same invalid-name message, and the player stays on the
        // name panel to try again.
        MessageManager.Instance.ShowMessage(
            LocalizationManager.Instance.LocalizeString(ERROR_INVALID_NAME_TITLE),
            LocalizationManager.Instance.LocalizeString(ERROR_INVALID_NAME_MESSAGE),
            null);
    }

    public void GuestAuthenticate()
    {
        // An existing guest session skips the auth call; the player's data is loaded directly.
        if (Domain.Authentication.AuthId != null && Domain.Authentication.IsGuest)
        {
            Debug.Log("Already authenticated as guest...");
            DoPlayerRPCs();
        }
        else
        {
            // A missing or empty name is replaced with a random one and persisted before the call,
            // so later launches reuse it.
            if (string.IsNullOrEmpty(_guestUserName))
            {
                _guestUserName = GetRandomDACharName();
                LocalPrefs.Instance.SetSharedString(GUEST_USER_NAME_KEY, _guestUserName, true);
            }

            Debug.Log("Doing guest auth call...");

            ClickCatcher.Instance.ShowWaitMessage(ClickCatcher.ClickCatcherState.enabledInvisible);

            // The guest name is sent with the request; failures go through GuestAuthFailed and its
            // retry rule.
            Services.AuthenticateUser.Invoke(new ServiceActions
            {
                Completed = ClickCatcher.Instance.ClearWaitMessage,
                Succeeded = GuestAuthSucceeded,
                Failed = GuestAuthFailed
            }, AuthenticationService.AuthType.Guest, _guestUserName);
        }
    }

    private void GlobalUiLoaded()
    {
        // Hides the global top UI immediately (zero duration) and then counts this load as one of
        // the four DoPlayerRPCs waits on.
        GlobalUi.Instance.Top.FadeOut(null, 0.0f);
        AsyncTaskSucceeded("GlobalUiLoaded");
    }

    /// <summary>
    /// Called once the view is ready.
    /// 
    /// At this point we begin fading in. Once the fade-in is complete
    /// the login process is started.
    /// </summary>
    private void FadeIn()
    {
        // Re-arms the waiter, so the next ViewReady, for example after the view is started again
        // on a later OnEnter, leads to another fade-in.
        _loadWaiter
            .Wait(ViewReady)
            .OnFinished(FadeIn);

        Initialized = true;
        LoadingScreenController.Instance.Active = false;

        // FadeInFinished runs only after the view fade completes, so the login flow never starts
        // on a screen that is still invisible.
        Transition.FadeIn<LoginGS>(this, _view.FadeIn, FadeInFinished, Fade.Screen);
    }

    private void FadeInFinished()
    {
        ClickCatcher.Instance.ClearWaitMessage();

        // SHOW_EULA is checked first, so it wins if both keys are present. Without either key,
        // guest sign-in is the default.
        if (TransitionInfo != null && TransitionInfo.ContainsKey(SHOW_EULA_INFO_KEY))
        {
            SwitchToEulaOrPlayerNameState();
        }
        else if (TransitionInfo != null && TransitionInfo.ContainsKey(DO_RELOGIN_INFO_KEY))
        {
            Reauthenticate();
        }
        else
        {
            GuestAuthenticate();
        }
    }

    public override void OnExit()
    {
        // Undoes the flag set in SwitchToFacebookLoginState.
        MessageManager.Instance.HideLogErrorsForFacebook = false;

        // Unload runs only when the fade-out ends, so the view stays alive until then.
        Transition.FadeOut<LoginGS>(this, _view.FadeOut, Unload, Fade.All);
    }

    private void Unload()
    {
        Initialized = false;

        // Tear down the GUI
        _view.Enabled = false;
        _view.Shutdown();
    }

    public override void OnShutdown() { }

    private void AuthFailed(string message)
    {
        Debug.LogError("LoginGS::AuthFailed() Auth failure!: " + message);
        SwitchToLoginScreenState();
    }

    private void GuestAuthFailed(string message)
    {
        Debug.LogError("LoginGS::GuestAuthFailed() Auth failure!: " + message);
        // With a limit of 3, the first and second failures retry with a new random name. The third
        // failure shows the error message instead.
        _guestAuthRetryCount++;
        if (_guestAuthRetryCount < MAX_GUEST_AUTH_RETRIES)
        {
            _guestUserName = GetRandomDACharName();
            LocalPrefs.Instance.SetSharedString(GUEST_USER_NAME_KEY, _guestUserName, true);
            GuestAuthenticate();
        }
        else
        {
            MessageManager.Instance.ShowMessage(
                LocalizationManager.Instance.LocalizeString(GUEST_AUTH_FAILED_TITLE_LOC_STRING),
                LocalizationManager.Instance.LocalizeString(GUEST_AUTH_FAILED_MESSAGE_LOC_STRING),
                HandleCancelPressed);
        }


    }


    private void GuestAuthSucceeded()
    {
        Debug.Log("First launch, proceeding to game as guest...");
        // Recording the launch here is what OnEnter later reads into
        // _needsToSeeGuestUpgradeChallenge.
        LocalPrefs.Instance.SetSharedInt(HAS_LAUNCHED_GAME_KEY, 1, true);
        LocalPrefs.Instance.Save();
        DoPlayerRPCs();
    }

    private void FacebookAuthSucceeded()
    {
        ClickCatcher.Instance.ClearWaitMessage();

        // Three outcomes follow. A bind challenge asks the player whether to bind. A Facebook
        // login requested through transition info, where the bind option is not ACCEPT, asks
        // whether to switch accounts. Anything else loads the player directly.
        if (Domain.Authentication.BindChallenge)
        {
            LocalPrefs.Instance.SetSharedInt(HAS_LOGGED_IN_VIA_FACEBOOK_KEY, 1, true);

            MessageManager.Instance.ShowConfirmMessage(
                LocalizationManager.Instance.LocalizeString(LOGIN_CONFIRM_BIND_TITLE_STRING),
                LocalizationManager.Instance.LocalizeString(LOGIN_CONFIRM_BIND_BODY_STRING),
                BindYes,
                BindNo,
                LOGIN_CONFIRM_BIND_CONFIRM_BUTTON_STRING,
                LOGIN_CONFIRM_BIND_CANCEL_BUTTON_STRING);
            // Sent while the bind prompt is open. Its result only feeds telemetry, so the prompt
            // does not wait for it.
            FacebookPluginFactory.GetPlugin().GraphRequest("me", FacebookMeHandler);
        }
        else if (!string.IsNullOrEmpty(GetTransitionInfo(DO_FACEBOOK_LOGIN_INFO_KEY)) && Domain.Authentication.UserBindOption != Protos.BindOption.BIND_ACCEPT)
        {
            // Loads the player first so the switch prompt can show the player's level, which is
            // formatted into the body string.
            Services.GetPlayer.Invoke(new ServiceActions 
            { 
                Succeeded = () => 
                {
                    ClickCatcher.Instance.ClearWaitMessage();
                    MessageManager.Instance.ShowConfirmMessage(
                        LocalizationManager.Instance.LocalizeString(LOGIN_CONFIRM_SWITCH_TITLE_STRING),
                        string.Format(LocalizationManager.Instance.LocalizeString(LOGIN_CONFIRM_SWITCH_BODY_STRING), Domain.Player.Level),
                        SwitchYes,
                        SwitchNo,
                        LOGIN_CONFIRM_SWITCH_CONFIRM_BUTTON_STRING,
                        LOGIN_CONFIRM_SWITCH_CANCEL_BUTTON_STRING);
                }
            });
        }
        else
        {
            LocalPrefs.Instance.SetSharedInt(HAS_LOGGED_IN_VIA_FACEBOOK_KEY, 1, true);
            DoPlayerRPCs();
        }
    }

    private void FacebookMeHandler(string error, object result)
    {
        // Sends the event only when the result is a Hashtable with an "id" entry. The id is
        // MD5-hashed before sending, and the error argument is ignored.
        if (result != null)
        {
            Hashtable fbResultHash = result as Hashtable;
            if (fbResultHash != null && fbResultHash.Contains("id"))
            {
                EASPProxy.SendGameTelemetryEvent(EASP.Tracking.EventType.EVT_FIRST_FB_SIGNON,
                                                    EASP.Tracking.EventKeyType.EVT_KEYTYPE_ENUMERATION,
                                                    HashUtil.GetMd5Sum(fbResultHash["id"].ToString()),
                                                    EASP.Tracking.EventKeyType.EVT_KEYTYPE_NONE,
                                                    string.Empty,
                                                    EASP.Tracking.EventKeyType.EVT_KEYTYPE_NONE,
                                                    string.Empty);
            }
        }
    }

    /// <summary>
    /// Both bind answers go back through FacebookAuthSucceeded on success, so the branch there is
    /// chosen again from the server's updated answer.
    /// </summary>
    private void BindYes()
    {
        ClickCatcher.Instance.ShowWaitMessage(ClickCatcher.ClickCatcherState.enabledInvisible);
        Services.RespondToBindChallenge.Invoke(new ServiceActions
        {
            Completed = ClickCatcher.Instance.ClearWaitMessage,
            Succeeded = FacebookAuthSucceeded,
            Failed = AuthFailed
        }, Protos.BindOption.BIND_ACCEPT);
    }

    private void BindNo()
    {
        ClickCatcher.Instance.ShowWaitMessage(ClickCatcher.ClickCatcherState.enabledInvisible);
        Services.RespondToBindChallenge.Invoke(new ServiceActions
        {
            Completed = ClickCatcher.Instance.ClearWaitMessage,
            Succeeded = FacebookAuthSucceeded,
            Failed = AuthFailed
        }, Protos.BindOption.BIND_DENY);
    }

    private void SwitchYes()
    {
        Debug.Log("Switch confirmed");
        LocalPrefs.Instance.SetSharedInt(HAS_LOGGED_IN_VIA_FACEBOOK_KEY, 1, true);
        // The current authentication is held across Domain.Reset and then put back. This way the
        // player data loaded next belongs to this login while everything else is cleared.
        AuthenticationDO authToKeep = Domain.Authentication;
        Domain.Reset();
        GlobalUi.Instance.Shutdown();
        Domain.SetAuthenticationDO(authToKeep);
        DoPlayerRPCs();
    }

    private void SwitchNo()
    {
        Debug.Log("Switch CANCELLED");
        // Whether or not the logout succeeds, the Completed callback shuts down the global UI and
        // falls back to guest sign-in.
        Services.LogOutUser.Invoke(new ServiceActions
        {
            Completed = () =>
            {
                GlobalUi.Instance.Shutdown();
                GuestAuthenticate();
            }
        });
    }

    private void DoPlayerRPCs()
    {
        ClickCatcher.Instance.ShowWaitMessage(ClickCatcher.ClickCatcherState.enabledInvisible);

        // Set before any load starts, because a callback that finishes early would otherwise count
        // down from a stale value. The four loads are GlobalUi startup, GetPlayer, GetRoster and
        // GetRunes.
        _asyncTaskCounter = 4;
        GlobalUi.Instance.Startup(GlobalUiLoaded);
        Services.GetPlayer.Invoke(new ServiceActions
        {
            Succeeded = () => {
                AsyncTaskSucceeded("GetPlayer");
                // Runs after the success has been counted, so if this was the last load, the flow
                // after login has already started.
                UpdatePlayerService.UpdateSynergyInfoOnGameServerIfNeeded();
            }
        }, new Protos.PlayerRequest { Combined = true });
        Services.GetRoster.Invoke(new ServiceActions { Succeeded = () => AsyncTaskSucceeded("GetRoster") });
        Services.GetRunes.Invoke(new ServiceActions { Succeeded = () => AsyncTaskSucceeded("GetRunes") });
    }

    private void AsyncTaskSucceeded(string taskName = "unset")
    {
        // Counting down from 4: the first three successes return early with 3, 2 and 1 remaining.
        // The fourth reaches 0 and continues.
        _asyncTaskCounter--;

        Debug.Log("AsyncTaskSucceeded: task= " + taskName + "; " + _asyncTaskCounter + "remaining");

        if (_asyncTaskCounter > 0)
            return;

        Debug.Log("Continuing");
        ClickCatcher.Instance.ClearWaitMessage();

        // If client side ftue has been disabled via config then force ftue state to 'complete'.
        if (!Config.Instance.GetClientFtueEnabled())
        {
            // Marks the tutorial as finished when client tutorials are turned off in config.
            FTUEManager.getInstance().AbortFtue(false);
        }

        // Only a player who has finished the tutorial but not accepted the EULA goes through name
        // entry and the EULA here. A player still in the tutorial goes straight to LeaveLogin.
        if (Domain.Player.FTUEComplete && !_hasAcceptedEula)
        {
            Debug.Log("Player needs to see EULA");
            SwitchToEulaOrPlayerNameState();
        }
        else
        {
            LeaveLogin();
        }
    }

    private void LeaveLogin()
    {
        // An unfinished tutorial takes priority over the other exits. Release builds resume it
        // without asking.
        if (Domain.Player.FTUEComplete == false)
        {
            // only do FTUE confirmation in debug bulids
            if (Debug.isDebugBuild)
            {
                string message = "Do you wish to start the tutorial?";

                // A step of 0 means the tutorial has not started, so the prompt offers to start it
                // rather than continue.
                if (Domain.Player.FTUEStep != 0)
                {
                    message = "Do you wish to continue the tutorial?";
                }

                MessageManager.Instance.ShowConfirmMessage(
                    string.Empty,
                    message,
                    CheckForFtueReset,
                    AbortFtue,
                    "CONFIRM_DIALOG_YES",
                    "CONFIRM_DIALOG_NO");
            }
            else
            {
                CheckForFtueReset();
            }
        }
        else if (TransitionInfo != null && TransitionInfo.ContainsKey(FTUE_COMPLETE_KEY))
        {
            // Returning with the tutorial-complete flag sends MainInitGS a restore target of
            // BattleMapGS.
            Hashtable transitionInfo = new Hashtable();
            FtueRequiredGameStates restoreState = FtueRequiredGameStates.BattleMapGS;
            transitionInfo.Add("RESTORE_FTUE_STATE", restoreState);

            StateController.Instance.Go<MainInitGS>(transitionInfo);
        }
        else
        {
            LoadingScreenController.Instance.Active = true;
            StateController.Instance.Go<MainInitGS>(null);
        }
    }

    /// <summary>
    /// Used as the "No" answer to the debug tutorial prompt. It ends the tutorial and continues
    /// with name entry or the EULA.
    /// </summary>
    public void AbortFtue()
    {
        FTUEManager.getInstance().AbortFtue(false);
        SwitchToEulaOrPlayerNameState();
    }

    public void Reauthenticate()
    {
        // Tears down the global UI and clears domain data before signing in as a guest again.
        // GuestAuthenticate then finds no existing guest session and calls the service.
        GlobalUi.Instance.Shutdown();

        Domain.Reset();
        GuestAuthenticate();
    }

    public void CheckForFtueReset()
    {
        FtueRequiredGameStates restoreState = FtueRequiredGameStates.None;

        // Step 0 leaves the target as None, which becomes MainInitGS below. A non-zero step asks
        // FTUEManager which state that step must resume in.
        if (Domain.Player.FTUEStep != 0)
        {
            restoreState = FTUEManager.getInstance().SetCurrentStep(Domain.Player.FTUEStep);
        }

        LoadingScreenController.Instance.Active = true;

        if (restoreState == FtueRequiredGameStates.None)
        {
            restoreState = FtueRequiredGameStates.MainInitGS;
        }

        Debug.Log("Attempting to return to FTUE Step " + Domain.Player.FTUEStep + " " + restoreState );
        Hashtable transitionInfo = new Hashtable();
        transitionInfo.Add("RESTORE_FTUE_STATE", restoreState);

        // The restore target always reaches MainInitGS through the RESTORE_FTUE_STATE entry.
        StateController.Instance.Go<MainInitGS>(transitionInfo);
    }
}
