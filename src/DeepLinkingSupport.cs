/*
 * Connects the game to the web page hosting it. OnCommand matches command strings with case
 * ignored and toggles sound or music, opens the Facebook invite dialog, asks to enter fullscreen
 * or shows a popup-blocker message. Mute states go back to the page through
 * Application.ExternalCall. Init creates the named GameObject that holds the component; Start then
 * publishes the instance, fills any dependency left empty by injection, syncs the page buttons and
 * checks for a "test" file beside the page. Setting AllowEnteringInviteMode to true fetches the
 * Facebook deep link; its request_ids value is looked up through the Graph API and, if that yields
 * an ally code, becomes an ally request before the request is deleted.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook;
using Facebook.MiniJSON;
using System.Linq;

public class DeepLinkingSupport : MonoBehaviour
{
    // Constants
    private const string DEVICE_COUNTRY = "DeviceCountry";
    /// <summary>
    /// Name given to the GameObject that Init creates; anything addressing the component by object
    /// name must use this exact string.
    /// </summary>
    private const string GAME_OBJECT_NAME = "_DeepLinkingSupport";
    /// <summary>
    /// Localization key, not the text itself; OnInviteScreen passes it through
    /// LocalizationManager.Localize.
    /// </summary>
    private const string FB_INVITE_FRIENDS_DIALOG_MESSAGE = "FB_INVITE_FRIENDS_DIALOG_MESSAGE";

    /// <summary>
    /// These names are compared with OnCommand input with case ignored, so "inversesound" also
    /// matches.
    /// </summary>
    private string COMMAND_INVERSE_SOUND = "InverseSound";
    private string COMMAND_INVERSE_MUSIC = "InverseMusic";
    private string COMMAND_GO_INVITE_SCREEN = "GoInviteScreen";
    private string COMMAND_ENTER_FULLSCREEN = "EnterFullscreen";
    private string COMMAND_SHOW_UNBLOCKPOPUPS = "ShowUnblockBrowserPopupsMessage";

    /// <summary>
    /// Stays true until Update first sees AudioPoolSystem.HasInstance; after that the one-time
    /// setup in Update is skipped.
    /// </summary>
    private bool _beforeAudioPoolLoaded = true;
    private bool _allowEnteringInviteMode;
    /// <summary>
    /// Prevents stacked fullscreen confirmation dialogs; it is set when one is shown and cleared by
    /// either dialog callback.
    /// </summary>
    private bool _fSConfirmationShown;

    const int MAXIMUM_FB_REQUEST_FRIENDS = 50;

    [Inject]
    private LocalPrefs _localPrefs;

    [Inject]
    private Domain _domain;

    [Inject]
    private MessageManager _messageManager;

    [Inject]
    private IGameServicePlugin _gameServicePlugin;

    [Inject]
    private LocalizationManager _localizationManager;

    /// <summary>
    /// Graph API request id from the deep link, kept between DeepLinkGot and RequestInfoCallback so
    /// the latter can delete it; reset to empty afterwards.
    /// </summary>
    string _requestId = string.Empty;
    /// <summary>
    /// True only while OnCommand itself toggles the audio pool, so AudioPoolSettingsChanged does
    /// not echo that change; OnCommand refreshes the page buttons itself afterwards.
    /// </summary>
    private bool _jSBrowserCall;
    // Instance referece.
    static private DeepLinkingSupport _instance = null;

    // The Singleton GameObject on which we place this component.
    static private GameObject _gameObject = null;

    /// <summary>
    /// Null until the component's Start has run, not merely after Init.
    /// </summary>
    public static DeepLinkingSupport Instance
    {
        get { return _instance; }
    }

    public bool AllowEnteringInviteMode
    {
        get { return _allowEnteringInviteMode; }
        // Only assigning true calls FB.GetDeepLink, and it does so on every such assignment;
        // assigning false just stores the flag, which also gates OnInviteScreen.
        set 
        {
            _allowEnteringInviteMode = value;
            if (value)
            {
                FB.GetDeepLink(DeepLinkGot);
            }
        }
    }

    /// <summary>
    /// Each call creates a new object; _instance is set by that component's Start, not here.
    /// </summary>
    static public void Init()
    {
        Log.Info("DeepLinking Init called");
        // Create the singleton object and attach this script.
        var go = new GameObject(GAME_OBJECT_NAME);
        go.AddComponent<DeepLinkingSupport>();
        _gameObject = go;
        Log.Info("DeepLinkingSupport: Created obj: " + _gameObject.name);
    }

    void SetJSButtonStates(bool affectAudio = false)
    {
        // Passes the mute states as the strings "true" or "false" to the page functions
        // setMusicButton and setSoundButton.
        Application.ExternalCall("setMusicButton", IsMusicMuted() ? "true" : "false");
        Application.ExternalCall("setSoundButton", IsSFXMuted() ? "true" : "false");
        // Only Start passes true, so the listener volume is matched to the saved music mute once
        // at startup.
        if (affectAudio)
        {
            RefreshAudioListenerState();
        }
    }

    bool IsMusicMuted()
    {
        int mute = 0;
        // A missing key counts as unmuted, and only a stored value of exactly 1 means muted.
        if (Injector.Instance.Get<LocalPrefs>().HasSharedKey(AudioPoolSystem.MUSIC_MUTE_KEY))
        {
            mute = Injector.Instance.Get<LocalPrefs>().GetSharedInt(AudioPoolSystem.MUSIC_MUTE_KEY, 0);
        }
        return (mute == 1);
    }

    bool IsSFXMuted()
    {
        int mute = 0;
        if (Injector.Instance.Get<LocalPrefs>().HasSharedKey(AudioPoolSystem.SFX_MUTE_KEY))
        {
            mute = Injector.Instance.Get<LocalPrefs>().GetSharedInt(AudioPoolSystem.SFX_MUTE_KEY, 0);
        }
        return (mute == 1);
    }

        /// <summary>
        /// Writes 1 for muted and 0 for unmuted into the same shared keys that IsMusicMuted and
        /// IsSFXMuted read.
        /// </summary>
        void SaveAudioSetting(bool isMusic, bool mute)
    {
        if (isMusic)
        {
            Injector.Instance.Get<LocalPrefs>().SetSharedInt(AudioPoolSystem.MUSIC_MUTE_KEY, (mute) ? 1 : 0);
        }
        else
        {
            Injector.Instance.Get<LocalPrefs>().SetSharedInt(AudioPoolSystem.SFX_MUTE_KEY, (mute) ? 1 : 0);
        }
    }

    // Use this for initialization
    private void Start()
    {
        Log.Info("DeepLinkingSupport: Started.");
        _instance = this;
        // Injected fields may still be empty if injection did not reach this component; each empty
        // one is fetched from Injector.Instance.
        if (_localPrefs == null)
        {
            _localPrefs = Injector.Instance.Get<LocalPrefs>();
        }

        if (_domain == null)
        {
            _domain = Injector.Instance.Get<Domain>();
        }

        if (_messageManager == null)
        {
            _messageManager = Injector.Instance.Get<MessageManager>();
        }

        if (_gameServicePlugin == null)
        {
            _gameServicePlugin = Injector.Instance.Get<IGameServicePlugin>();
        }

        if (_localizationManager == null)
        {
            _localizationManager = Injector.Instance.Get<LocalizationManager>();
        }

        // Runs after the dependencies are filled, since the button and listener states read
        // LocalPrefs through the injector.
        SetJSButtonStates(true);

        CheckAndSetTestBuildFlagToJS();
    }

    WWW _wwwTestBuildRequestForJSSide;
    void CheckAndSetTestBuildFlagToJS()
    {
        // Drops everything after the last slash and appends "test"; a page URL ending in
        // /game/index.html becomes one ending in /game/test.
        string url = Application.absoluteURL;
        int lastIndex = url.LastIndexOf("/");
        url = url.Remove(lastIndex + 1);
        url += "test";

        _wwwTestBuildRequestForJSSide = new WWW(url);

        // The coroutine runs on the injected CoroutineCreator, and polls the request stored in the
        // field above.
        Injector.Instance.Get<CoroutineCreator>().StartCoroutine(CheckAndSetTestBuildFlagToJSCourutine());
    }

    IEnumerator CheckAndSetTestBuildFlagToJSCourutine()
    {
        // Polls once per frame until the download finishes, whether it succeeded or not.
        while (!_wwwTestBuildRequestForJSSide.isDone)
        {
            yield return null;
        }

        Log.Info("Test Build JS file loading finished");
        // Only a successful response whose text begins with "1" marks a test build; an error or
        // any other content leaves the page untouched.
        if (string.IsNullOrEmpty(_wwwTestBuildRequestForJSSide.error) && _wwwTestBuildRequestForJSSide.text.StartsWith("1"))
        {
            Log.Info("Test Build JS file: setTestBuild called");
            Application.ExternalCall("setTestBuild", string.Empty);
        }
    }

    void DeepLinkGot(FBResult res)
    {
        Log.Info("DeepLinkGot: " + res.Text);

        Uri deepLinkUri;
        // A result that is not an absolute URI, such as empty text, ends here without any request.
        if (!Uri.TryCreate(res.Text, UriKind.Absolute, out deepLinkUri))
        {
            return;
        }
        string queryString = deepLinkUri.Query;
        // Example: query "?a=1&request_ids=123" splits into "", "a=1" and "request_ids=123"; the
        // empty first entry never matches, and the loop stops at the first request_ids entry,
        // giving "123".
        string[] stringParams = queryString.Split(new char[] { '&', '?' });
        string finalResult = string.Empty;

        foreach (string stringParam in stringParams)
        {
            Log.Info("STRING PARAMS = " + stringParam);
            string[] keyvalue = stringParam.Split(new char[] { '=' });
            if (keyvalue[0].StartsWith("request_ids"))
            {
                finalResult = keyvalue[1];
                break;
            }
        }

        // Without a request id nothing is fetched, and _requestId keeps its previous value.
        if (!String.IsNullOrEmpty(finalResult))
        {
            _requestId = finalResult;
            FB.API(_requestId, HttpMethod.GET, RequestInfoCallback);
        }
    }

    void RequestInfoCallback(FBResult result)
    {
        Log.Info("Request got: " + result.Text);
        // Expects a JSON object whose "data" entry is a string ally code; without "data" the
        // method returns before the delete below, so _requestId stays set.
        var dict = Json.Deserialize(result.Text) as Dictionary<string, object>;
        object data;
        if (dict.TryGetValue("data", out data) == false)
        {
            return;
        }

        string allyCode = (string)data;
        Log.Info("Ally Code Received: " + allyCode);
        if (!String.IsNullOrEmpty(allyCode))
        {
            // The callbacks only log; the outcome changes nothing in this component.
            Services.RequestAllyByAllyCode(new ServiceActions { Completed = () =>
                {
                        Log.Info("Ally Request from DeepLinking Completed");
                },
                Succeeded = () =>
                {
                        Log.Info("Ally Request from DeepLinking Succeeded");
                },
                Failed = (error) =>
                {
                        Log.Info("Ally Request from DeepLinking failed");
                }
            }, new Protos.AllyChangeRequest { AllyId = allyCode });
        }
        // Runs whenever "data" was present, even if the ally code was empty; the result of the
        // delete is not handled.
        FB.API(_requestId, HttpMethod.DELETE);
        _requestId = string.Empty;
    }

    bool IsAudioPoolLoaded()
    {
        return AudioPoolSystem.HasInstance;
    }

    void Update()
    {
        // Runs once, on the first frame in which the audio pool exists.
        if (_beforeAudioPoolLoaded && IsAudioPoolLoaded())
        {
            _beforeAudioPoolLoaded = false;
            // hack because AudioPoolSystem sets AudioListener.volume = 0 at first update
            bool setListenerVolumeTo1AfterAudioPoolInited = AudioListener.volume == 0f;
            if (setListenerVolumeTo1AfterAudioPoolInited)
            {
                AudioListener.volume = 1f;
            }
            // From here on, mute changes made inside the pool reach AudioPoolSettingsChanged.
            AudioPoolSystem.Instance.SetSfxMusicChangeHandler(AudioPoolSettingsChanged);
        }
    }

    void AudioPoolSettingsChanged(bool sfxMute, bool musicMute)
    {
        if (!_jSBrowserCall)
        {
            Log.Info("AudioPoolSettingsChanged called, sfxMute = " + sfxMute + ". musicMute = " + musicMute);
            SetJSButtonStates();
        }
    }

    /// <summary>
    /// Used before the audio pool exists and flips the saved flag directly; for example, music
    /// saved as 1 (muted) is stored as 0, and the listener volume goes to 1.
    /// </summary>
    void ToggleAudio(bool isMusic)
    {
        SaveAudioSetting(isMusic, (isMusic) ? !IsMusicMuted() : !IsSFXMuted());
        RefreshAudioListenerState();
    }

    /// <summary>
    /// Only the music flag drives the global listener volume; the SFX flag is not consulted here.
    /// </summary>
    void RefreshAudioListenerState()
    {
        if (IsMusicMuted())
        {
            AudioListener.volume = 0f;
        }
        else
        {
            AudioListener.volume = 1f;
        }
    }

    /// <summary>
    /// An unknown command is logged and otherwise ignored.
    /// </summary>
    public void OnCommand(string command)
    {
        Log.Info("DeepLinkingSupport: Command received: " + command);

		if (String.Compare(command, COMMAND_INVERSE_SOUND, true) == 0)
        {
            Log.Info("DeepLinkingSupport: Inverse Sound");
            // With the pool loaded the pool does the toggle; otherwise the saved flag is flipped
            // directly.
            if (IsAudioPoolLoaded())
            {
                _jSBrowserCall = true;
                AudioPoolSystem.Instance.ToggleSFXMute();
                _jSBrowserCall = false;
            }
            else
            {
                ToggleAudio(false);
            }
                
			// UIController is notified only when an instance exists.
			if (UIController.Instance != null)
            {
                UIController.Instance.OnToggleSFX();
            }

            // Pushes the new state to the page, since the pool handler was suppressed during the
            // toggle.
            SetJSButtonStates();
        }
		else if (String.Compare(command, COMMAND_INVERSE_MUSIC, true) == 0)
        {
            Log.Info("DeepLinkingSupport: Inverse Music");

            if (IsAudioPoolLoaded())
            {
                _jSBrowserCall = true;
                AudioPoolSystem.Instance.ToggleMusicMute();
                _jSBrowserCall = false;
            }
            else
            {
                ToggleAudio(true);
            }

			if (UIController.Instance != null)
            {
                UIController.Instance.OnToggleMusic();
            }

            SetJSButtonStates();
        }        
		else if (String.Compare(command, COMMAND_GO_INVITE_SCREEN, true) == 0)
        {
            Log.Info("DeepLinkingSupport: Invite Friend Screen");
            OnInviteScreen();
        }
		else if (String.Compare(command, COMMAND_ENTER_FULLSCREEN, true) == 0)
        {
            ConfirmationFullscreen();
        }
		else if (String.Compare(command, COMMAND_SHOW_UNBLOCKPOPUPS, true) == 0)
        {
            Log.Info("DeepLinkingSupport: Show unblock popups");
            OnShowUnblockPopupsMessage();
        }

    }

    void OnShowUnblockPopupsMessage()
    {
        var message = _localizationManager.Localize("ALLOW_POPUP_WINDOW");
        _messageManager.ShowMessage(null, message, null, string.Empty, false, false);
    }

    void OnInviteScreen()
    {
        // The invite dialog opens only after AllowEnteringInviteMode has been set to true.
        if (!AllowEnteringInviteMode) {
            return;
        }

        // Cast assumes the plugin implements IFacebookGameService; any other implementation throws
        // InvalidCastException.
        var facebookGameService = (IFacebookGameService)_gameServicePlugin;
        facebookGameService.DoFacebookInvite(_localizationManager.Localize(FB_INVITE_FRIENDS_DIALOG_MESSAGE), null, null, null);
    }

    void GoFullscreen()
    {

        var width = Screen.currentResolution.width;
        var height = Screen.currentResolution.height;
        Log.Info("Current Screen Resolution, WxH: " + width + "x" + height);
        // Uses the display's current resolution and switches only the fullscreen flag on.
        Screen.SetResolution(width, height, true);
    }

    void ConfirmationFullscreen()
    {
        Log.Info("DeepLinkingSupport: GoFullscreen called");
        var message = _localizationManager.Localize("ENTER_FULLSCREEN_CONFIRMATION_MESSAGE");

        // A second request while a dialog is open is ignored; both the accept and cancel callbacks
        // clear the flag.
        if (!_fSConfirmationShown)
        {
            _fSConfirmationShown = true;
            _messageManager.ShowFullscreenConfirmationDialog(message, 
                () => { GoFullscreen(); _fSConfirmationShown = false; }, 
                () => { _fSConfirmationShown = false; });
        }
    }
}
