/*
 * Runs the login popup. On fade-in it either retries a remembered Facebook login or picks among
 * showing the EULA, web-player login, relogin, switching to the game-service account, logout,
 * auto-authentication and the login buttons. Authentication goes through the game-service plugin
 * and then a Services.AuthenticateUser call. After that the flow passes through bind or
 * switch-account prompts, a two-account conflict picker and an optional Facebook connect prompt.
 * GetPlayerCombined then loads the player, and its success starts the global UI and leads to name
 * entry, EULA acceptance or LeaveLogin. State shared across launches is kept in LocalPrefs keys:
 * the previous auth type, the guest name, the EULA flag and the name flag. SetUIMode shows one
 * container at a time and unblocks input.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Text;
using Hashtable = System.Collections.Hashtable;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
using Action = System.Action;
using Action_String = System.Action<string>;
using Protos;

/// <summary>
/// Elements casts _elements to LoginScreenElements, and every container, label and button this view
/// touches is reached through that cast.
/// </summary>
public class LoginPopupView : PopupView {
	#region Constants
	public LoginPopupView() : base() {
    }
    /// <summary>
    /// Sizes the layouts array and the panel loop in PopulateConflictResolutionWindow. Index 0
    /// fills the left panel and index 1 fills the right panel.
    /// </summary>
    static readonly int MAX_CONFLICTING_ACCOUNTS_ON_AUTH = 2;

    /// <summary>
    /// Shared pref holding an AuthType as an int. PreviousAuthType reads it and falls back to NONE
    /// when it is absent. SwitchToAuthenticatedUser also writes it directly.
    /// </summary>
    public const string PREVIOUS_AUTH_TYPE_KEY = "PLAYER_PREVIOUSLY_AUTHENTICATED_PREF";

	/// <summary>
	/// Each character must be a word character, a hyphen or a space, and the negative lookahead
	/// rejects underscore even though \w includes it. One or more characters are required, so "Ser
	/// Bob-2" matches while "Bob_2" and an empty string do not.
	/// </summary>
	private const string ALLOWED_NAME_REGEX = "^(?:(?![_])[\\w- ])+$";

	/// <summary>
	/// Unlike the other keys, this one is written and read with the non-shared SetBool and GetBool.
	/// </summary>
	private const string HAS_SELECTED_NAME_KEY = "HAS_SELECTED_NAME_KEY";
	/// <summary>
	/// When present as a transition item, LeaveLogin adds RESTORE_FTUE_STATE with BattleMapGS to
	/// the parameters for MainInitState.
	/// </summary>
	public const string FTUE_COMPLETE_KEY = "FTUE_COMPLETE";
	/// <summary>
	/// Used as a transition item key and also as a shared pref bool. The pref defaults to true, so
	/// the EULA screen is due until OnEulaAccept clears it.
	/// </summary>
	public const string SHOW_EULA_INFO_KEY = "SHOW_EULA";
	public const string SELECT_PLAYER_NAME_INFO_KEY = "SELECT_PLAYER_NAME";
	/// <summary>
	/// OnFadeInComplete tests SHOW_EULA, DO_RELOGIN, DO_GAME_SERVICE_LOGIN and DO_LOGOUT in that
	/// order, and the first one present decides the flow. GameServicesAuthRpcSucceeded also reads
	/// this key's string to decide whether to offer the account switch.
	/// </summary>
	public const string DO_GAME_SERVICE_LOGIN_INFO_KEY = "DO_GAME_SERVICE_LOGIN";
	public const string DO_GUEST_LOGIN_INFO_KEY = "DO_GUEST_LOGIN";
	public const string DO_LOGOUT_INFO_KEY = "DO_LOGOUT";
	public const string DO_RELOGIN_INFO_KEY = "DO_RELOGIN";
	/// <summary>
	/// LeaveLogin forwards this key as a true parameter to MainInitState when the transition
	/// carries it.
	/// </summary>
	public const string ENTER_INTO_THE_SETTINGS_IF_GPGS_LOGIN_IS_FAILED_KEY = "ENTER_INTO_THE_SETTINGS_IF_GPGS_LOGIN_IS_FAILED";

	/// <summary>
	/// Shared pref for the guest display name. UIC_LoadState loads it, and it is rewritten whenever
	/// a random name is picked or a name is confirmed.
	/// </summary>
	private const string GUEST_USER_NAME_KEY = "GuestUserName";

	/// <summary>
	/// GuestAuthFailed increments the counter and retries while it stays below this value. With 3,
	/// the first attempt and two retries run, and the third failure shows the error message.
	/// </summary>
	private const int MAX_GUEST_AUTH_RETRIES = 3;
    /// <summary>
    /// Caps LinkAccount attempts in LinkFailed in the same way: three failures in a row reset the
    /// counter and show the link-failed message.
    /// </summary>
    private const int MAX_FACEBOOK_AUTH_RETRIES = 3;

	private const string ERROR_INVALID_CHARACTER_IN_NAME_MESSAGE = "ERROR_INVALID_CHARACTER_IN_NAME_MESSAGE";
	private const string ERROR_INVALID_NAME_TITLE = "ERROR_INVALID_NAME_TITLE";
	private const string ERROR_INVALID_NAME_MESSAGE = "ERROR_INVALID_NAME_MESSAGE";

	private const string ENTER_NAME_PROMPT = "ENTER_NAME_PROMPT";
	private const string ENTER_NAME_OK_BUTTON = "ENTER_NAME_OK_BUTTON";

	private const string LOGIN_CONFIRM_BIND_TITLE_STRING = "LOGIN_CONFIRM_BIND_TITLE";
	private const string LOGIN_CONFIRM_BIND_BODY_STRING = "LOGIN_CONFIRM_BIND_BODY";
	private const string LOGIN_CONFIRM_BIND_CONFIRM_BUTTON_STRING = "LOGIN_CONFIRM_BIND_CONFIRM_BUTTON";
	private const string LOGIN_CONFIRM_BIND_CANCEL_BUTTON_STRING = "LOGIN_CONFIRM_BIND_CANCEL_BUTTON";

	private const string LOGIN_START_NEW_GAME_CONFIRM = "LOGIN_START_NEW_GAME_CONFIRM_BUTTON";
	private const string LOGIN_START_NEW_GAME_CANCEL = "LOGIN_START_NEW_GAME_CANCEL_BUTTON";

	private const string LOGIN_CONFIRM_SWITCH_TITLE_STRING = "LOGIN_CONFIRM_SWITCH_TITLE";
	private const string LOGIN_CONFIRM_SWITCH_BODY_STRING = "LOGIN_CONFIRM_SWITCH_BODY";

	private const string LOGIN_CONFIRM_LINK_FACEBOOK_TITLE_STRING = "LOGIN_CONFIRM_LINK_FACEBOOK_TITLE_STRING";
	private const string LOGIN_CONFIRM_LINK_FACEBOOK_BODY_STRING = "LOGIN_CONFIRM_LINK_FACEBOOK_BODY_STRING";
	private const string ACCOUNT_INFO_BUTTON_STRING = "ACCOUNT_INFO_BUTTON_STRING";

	private const string LOGIN_CONFIRM_SWITCH_CONFIRM_BUTTON_STRING = "LOGIN_CONFIRM_SWITCH_CONFIRM_BUTTON";
	private const string LOGIN_CONFIRM_SWITCH_CANCEL_BUTTON_STRING = "LOGIN_CONFIRM_SWITCH_CANCEL_BUTTON";

	private const string GUEST_AUTH_FAILED_TITLE_LOC_STRING = "LOGIN_GUEST_AUTH_FAILED_TITLE";
	private const string GUEST_AUTH_FAILED_MESSAGE_LOC_STRING = "LOGIN_GUEST_AUTH_FAILED_MESSAGE";

	private const string LOGIN_CONNECT_TO_FB_TITLE_LOC_STRING = "LOGIN_CONNECT_TO_FB_TITLE";
	private const string LOGIN_CONNECT_TO_FB_MESSAGE_LOC_STRING = "LOGIN_CONNECT_TO_FB_MESSAGE";
	
	private const string EULA_URL_IOS_LOC_STRING = "EULA_URL";
	private const string EULA_URL_ANDROID_LOC_STRING = "EULA_URL_ANDROID";
			
	private const string CONNECT_LOC_STRING = "CONNECT_1";
	private const string LOGIN_LOC_STRING = "LOGIN";
	private const string CONFLICT_RESOLVE_TITLE_LOC_STRING = "CONFLICT_RESOLVE_TITLE";
		
	public const string LOGIN_CONNECT_DETECTED_CONFLICT_TITLE_LOC_STRING = "LOGIN_CONNECT_DETECTED_CONFLICT_TITLE";
	public const string LOGIN_CONNECT_DETECTED_CONFLICT_MESSAGE_LOC_STRING = "LOGIN_CONNECT_DETECTED_CONFLICT";
		
	private const string WEBPLAYER_LOGIN_TITLE_STRING = "FB_WELCOME_1";
	private const string WEBPLAYER_LOGIN_LABEL_STRING = "FB_IMPORT_MOBILE_1";
	private const string WEBPLAYER_LOGIN_CONFIRM_BUTTON_STRING = "LOGIN_CONFIRM_BIND_CONFIRM_BUTTON_STRING";
	private const string WEBPLAYER_LOGIN_CANCEL_BUTTON_STRING = "LOGIN_CONFIRM_BIND_CANCEL_BUTTON_STRING";

	private const string WEBPLAYER_SYNC_TITLE_STRING = "WEBPLAYER_SYNC_TITLE_STRING";
	private const string WEBPLAYER_SYNC_LABEL_STRING = "WEBPLAYER_SYNC_LABEL_STRING";
	private const string WEBPLAYER_SYNC_CONFIRM_BUTTON_STRING = "ERROR_AUTH_FAILED_RELOAD";

	private const string FB_LINK_ACCOUNT_FAILED_TITLE_LOC_STRING = "FB_LINK_ACCOUNT_FAILED_TITLE_LOC_STRING";
	private const string FB_LINK_ACCOUNT_FAILED_MESSAGE_LOC_STRING = "FB_LINK_ACCOUNT_FAILED_MESSAGE_LOC_STRING";

	public const string FACEBOOK_AUTH_FAILED_TITLE_LOC_STRING = "FACEBOOK_AUTH_FAILED_TITLE";
	public const string FACEBOOK_AUTH_FAILED_MESSAGE_LOC_STRING = "FACEBOOK_AUTH_FAILED_MESSAGE";
	public const string GAME_LOGINS = "GAME_LOGINS";
	#endregion

	#region Private Fields
	/// <summary>
	/// These three URLs are filled in PostConstruct from localized, unescaped strings and opened by
	/// the legal buttons on the EULA screen.
	/// </summary>
	private string PP_URL;
	private string TOS_URL;
	private string EULA_URL;

	private int _asyncTaskCounter = 0;

	/// <summary>
	/// Built once per view from ALLOWED_NAME_REGEX and used only by IsValidNameEntered.
	/// </summary>
	private readonly Regex _nameEntryRegex = new Regex(ALLOWED_NAME_REGEX);
	/// <summary>
	/// Opened when the name field gains focus and cleared by CloseKeyboard. UIC_Update polls it
	/// only on an Android device.
	/// </summary>
	private TouchScreenKeyboard _nameEntryKeyboard = null;
	/// <summary>
	/// Last text read from the open keyboard. After the keyboard goes inactive, UIC_Update keeps
	/// copying it into the text field.
	/// </summary>
	private string _nameEntryStoredText = null;
	/// <summary>
	/// Name sent with guest authentication and prefilled into name entry. Authentication paths fill
	/// it with a random list entry when it is empty.
	/// </summary>
	private string _guestUserName = string.Empty;
	/// <summary>
	/// Captured in UIC_LoadState. The parameterless Reauthenticate uses it to choose guest
	/// authentication over game-service authentication.
	/// </summary>
	private bool _wasGuestOnEnter = true;
	/// <summary>
	/// Counts consecutive guest auth failures against MAX_GUEST_AUTH_RETRIES.
	/// </summary>
	private int _guestAuthRetryCount = 0;
	/// <summary>
	/// Counts LinkAccount failures against MAX_FACEBOOK_AUTH_RETRIES and is reset to 0 when the
	/// limit is reached.
	/// </summary>
	private int _facebookAuthRetryCount = 0;
	private GameObject _accountDetailsPrefab = null;
	/// <summary>
	/// Set when GetOrCreateSmartObjectPool calls back in LoadConflictResolutionScreen. UIC_Destroy
	/// returns the generated elements to it and then nulls it.
	/// </summary>
	private SmartObjectPool _accountDetailsSmartObjectPool = null;
	/// <summary>
	/// Icon handles loaded for the conflict picker. UIC_Destroy calls Clean on each one and then
	/// empties the list.
	/// </summary>
	private List<ResourceHandle> _conflictResolutionResources = new List<ResourceHandle>();
	/// <summary>
	/// One entry per conflict panel. Icons that finish loading after the panels exist are pushed
	/// into every entry.
	/// </summary>
	private List<ConflictSmartElements> _accountConflictResolutionGeneratedSmartElements = new List<ConflictSmartElements>();
	/// <summary>
	/// True when the left account was picked. The accept button stays passive until
	/// SelectAccountForResolve runs, so the default value is not acted on from the UI.
	/// </summary>
	private bool _resolveAccountConflictWithLeftAccount = false;

	/// <summary>
	/// Set together by LinkAcctLHS or LinkAcctRHS and passed to the plugin's LinkAccount, which is
	/// retried with the same IDs on failure.
	/// </summary>
	private string _linkedPlayerID = null;
	private string _orphanedPlayerID = null;
	/// <summary>
	/// Kept until GetPlayerCombined finishes. On success it fills an empty player name and is
	/// marked as the selected name; on failure it is just cleared.
	/// </summary>
	private string _linkedPlayerName = null;

	private const string ACCOUNT_DETAILS_SMART = "ConflictContainerSmart";
	private const string UNIT_ROSTER_SMART = "UnitSmart";
    
	/// <summary>
	/// Pool of fixed display names for guests. GetRandomDACharName picks one uniformly.
	/// </summary>
	private readonly string[] _daCharacters = new string[]{
		"Grey Warden", "Mabari War Hound",
		"Alistair", "Morrigan", "Leliana", "Sten", "Wynne", "Oghren", "Zevran", "Shale", "Duncan", "Cailan Theirin", "Flemeth", "Queen Anora Theirin", "Zathrian", "Bhelen Aeducan", "Lord Pyral Harrowmont", "Arl Eamon",
		"Riordan", "Loghain Mac Tir", "Arl Howe", "Urthemiel", "The Warden Commander", "Mhairi", "Nathaniel Howe", "Sigrun", "Velanna", "Justice", "The Architect", "The Mother",
		"Hawke", "Varric Tethras", "Bethany Hawke", "Carver Hawke", "Aveline Vallen", "Isabela", "Merrill", "Anders", "Fenris", "Sebastian Vael", "Tallis", "Knight-Commander Meredith",
		"First Enchanter Orsino", "The Arishok"
	};

    
	[Inject]
	private LocalPrefs _localPrefs;

	[Inject]
	private UpdatePlayerService _updatePlayerService;

	[Inject]
	private MissionsHelper _missionsHelper;

	[Inject]
	private IGameServicePlugin _gameServicePlugin;

	[Inject]
	private IPlatformSupportPlugin _platformSupportPlugin;

	[Inject]
	private PrototypeSynergyService _synergyProxy;

	[Inject]
	private GlobalUi _globalUi;

	[Inject]
	private Analytics _analytics;
		
	[Inject]
	private FinalizeFacebookAlliancesService _finalizeFacebookAlliancesService;

	/// <summary>
	/// Built by LoadConflictResolutionScreen and read per panel by
	/// PopulateConflictResolutionWindow.
	/// </summary>
	private LoginPopupView.ConflictResolutionSquadLayouts _conflictResolutionSquadLayouts;

	/// <summary>
	/// Set true when fade-in starts the remembered Facebook login. If that login fails,
	/// OnFadeInComplete sees the flag and skips the auto-authentication branch instead of trying
	/// again.
	/// </summary>
	private bool _attemptedAutoAuthAlready = false;
	#endregion
	#region Constant Values
	/// <summary>
	/// Display data for one squad slot in the conflict picker: the thumbnail name, the level, the
	/// progress toward the next level, and whether any fortify slot is filled.
	/// </summary>
	public class ConflictResolutionSquadSlotData
	{
		public string icon;
		public int level;
		public float currentLevelProgress;
		public bool fortified;
		public ConflictResolutionSquadSlotData(UnitDefinitionDO unitDef, Protos.Unit rosterUnit)
		{
			this.icon = unitDef.ThumbImage;
			this.level = rosterUnit.Level;
			// At max level the bar is shown full, and no XP is looked up for a level past the
			// table.
			if (this.level == unitDef.MaxLevel)
			{
				currentLevelProgress = 1.0f;
			}
			else
			{
				int currLevelXp = unitDef.LevelTable.GetXpForLevel(this.level);
				int nextLevelXp = unitDef.LevelTable.GetXpForLevel(this.level + 1);
				// Progress is the XP earned past the current level divided by the XP span of that
				// level, using float casts to avoid integer division. For example, with 100 XP at
				// level 3, 250 XP at level 4 and a unit holding 175 XP, the result is 75/150 =
				// 0.5.
				this.currentLevelProgress = (float)(rosterUnit.Xp - currLevelXp) / (float)(nextLevelXp - currLevelXp);
			}

			this.fortified = false;
			// The unit counts as fortified as soon as one fortify slot has a non-empty unit
			// definition ID; the loop stops at that first hit.
			foreach(Protos.FortifySlot fortifyUnit in rosterUnit.FortifySlot)
			{
				if (!string.IsNullOrEmpty(fortifyUnit.UnitDefId))
				{
					this.fortified = true;
					break;
				}
			}
		}
	}

	/// <summary>
	/// Per-account summary for one conflict panel. It has five squad slots, indexed by
	/// SquadSlots.LeaderSlot for the leader and by X + Y*2 for grid cells.
	/// </summary>
	public class ConflictResolutionSquadLayout
	{
		public string playerName = string.Empty;
		public int playerLevel;
		public int CoinsValue;
		public int GemsValue;

		public ConflictResolutionSquadSlotData[] squadUnitData = new ConflictResolutionSquadSlotData[5];
	}

	/// <summary>
	/// The constructor fills both entries, so player[0] and player[1] are never null when the
	/// loader writes into them.
	/// </summary>
	public class ConflictResolutionSquadLayouts
	{
		public ConflictResolutionSquadLayout[] player = new ConflictResolutionSquadLayout[MAX_CONFLICTING_ACCOUNTS_ON_AUTH];

		public ConflictResolutionSquadLayouts()
		{
			for (int i = 0; i < MAX_CONFLICTING_ACCOUNTS_ON_AUTH; ++i)
			{
				this.player[i] = new ConflictResolutionSquadLayout();
			}
		}
	}

	#endregion
	#region Enums
	/// <summary>
	/// Screens this view can show. SetUIMode handles AccountConflictResolution before its switch,
	/// and Login and FBLogin are separate containers.
	/// </summary>
	private enum UIMode
	{
		Login,
		FBLogin,
		EulaAcceptance,
		PlayerNameInput,
		AccountConflictResolution,
		WebPlayerLogin,
		WebPlayerSync
	}

	public enum AuthType 
	{
		/// <summary>
		/// First time login on device, never login as guest nor game center or google play.
		/// </summary>
		NONE = 0,
		/// <summary>
		/// Previously logged in as Guest.
		/// </summary>
		GUEST = 1,
		/// <summary>
		/// Previously authenticated using game service (was non-guest).
		/// </summary>
		GAME_SERVICES = 2,
	}
	#endregion

	#region Properties
	/// <summary>
	/// Reads and writes go straight to shared prefs on each access, so the value persists across
	/// launches without a cached copy.
	/// </summary>
	private AuthType PreviousAuthType { 
		get { return (AuthType)_localPrefs.GetSharedInt(PREVIOUS_AUTH_TYPE_KEY, (int)AuthType.NONE); }
		set	{ _localPrefs.SetSharedInt(PREVIOUS_AUTH_TYPE_KEY, (int)value); }
	}
	#endregion

	#region UIController Methods
	[PostConstruct]
	private void PostConstruct()
	{
		// The localized values are URL-escaped strings. The Android platform uses the Android EULA
		// key, and every other platform uses the iOS key.
		PP_URL = WWW.UnEscapeURL(_localizationManager.Localize("PP_URL"));
		TOS_URL = WWW.UnEscapeURL(_localizationManager.Localize("TOS_URL"));
		string eulaURLKey = (Platform.Android.Equals(_client.GetPlatform()))?EULA_URL_ANDROID_LOC_STRING:EULA_URL_IOS_LOC_STRING;				
		EULA_URL = WWW.UnEscapeURL(_localizationManager.Localize(eulaURLKey));		
	}
	
	/// <summary>
	/// Mirrors passive mode onto every interactive element. The set-name button stays passive
	/// whenever the entered name fails the regex, even when passive is false.
	/// </summary>
	public override void SetPassiveInputMode(bool passive)
	{
		Elements.EULAButton.passive = passive;
		Elements.NameEntryTextField.passive = passive;
		Elements.EulaAcceptButton.passive = passive;
		Elements.EulaDeclineButton.passive = passive;
		Elements.PrivacyPolicyButton.passive = passive;
		Elements.TermsOfServiceButton.passive = passive;
		Elements.SetNameButton.passive = passive || !IsValidNameEntered();
		Elements.GuestButton.passive = passive;
		Elements.LoginGPGSButton.passive = passive;
		Elements.GameServicesButton.passive = passive;
		Elements.LoginWithFacebookButton.passive = passive;
	}
	#endregion
		
	public override bool GU_TopUIVisible()
	{
		return false;
	}
	
	LoginScreenElements Elements
	{
		get
		{
			return (LoginScreenElements)_elements;
		}
	}

	public override bool Modal
	{
		get { return true; }
	}

	public override bool UseScrim
	{
		get
		{
			return false;
		}
	}

	#region UIController Methods
	public override bool UIC_Initialize(UIC_Callback callback)
	{
		// The prefab name is set before the base initialization runs.
		SetPrefab("LoginScreenV");
		return base.UIC_Initialize(callback);
	}
	
	public override bool UIC_Destroy(UIC_Callback callback)
	{
		//Clean up all smartobjects by return resources to the smartObjectPoll and clear resource list
		if(_conflictResolutionResources != null)
		{
			foreach(ResourceHandle resource in _conflictResolutionResources)
			{
				resource.Clean();
			}
			_conflictResolutionResources.Clear();
		}

		if (_accountDetailsSmartObjectPool != null && _accountConflictResolutionGeneratedSmartElements != null)
		{
			foreach (ConflictSmartElements element in _accountConflictResolutionGeneratedSmartElements)
			{
				_accountDetailsSmartObjectPool.CleanElement(element.gameObject);
			}
			_accountDetailsSmartObjectPool = null;
			_accountConflictResolutionGeneratedSmartElements.Clear();
		}

		return base.UIC_Destroy(callback);
	}

	public override bool UIC_LoadState(UIC_Callback callback)
	{
		// Falls back to an empty string so that later authentication picks a random name.
		_guestUserName = _localPrefs.HasSharedKey(GUEST_USER_NAME_KEY) ? _localPrefs.GetSharedString(GUEST_USER_NAME_KEY) : string.Empty;
		// With a plugin, the player counts as a guest when the plugin has not authenticated.
		// Without one, the domain's IsGuest flag is used.
		_wasGuestOnEnter = (_gameServicePlugin != null) ? !_gameServicePlugin.HasBeenAuthenticated : _domain.Authentication.IsGuest;
		return base.UIC_LoadState(callback);
	}

	public override void UIC_OnReadyToShow()
	{
		base.UIC_OnReadyToShow();

		// The game-services and legal buttons use BlockInput, while the guest, Facebook,
		// conflict-accept and set-name handlers start server calls and use AsyncBlockInput. The
		// flows those calls start end in SetUIMode, CloseKeyboard or other paths that call
		// UnblockInput.
		Elements.LoginGPGSButton.clickUpCallback = BlockInput(OnGameServicesLoginClick, BusyOverlay.BusyOverlayMode.disabled);
		Elements.GuestButton.clickUpCallback = AsyncBlockInput(OnGuestClick, BusyOverlay.BusyOverlayMode.disabled);
		Elements.LinkFacebookAccountButton.clickUpCallback =  AsyncBlockInput(OnLoginWithFacebookClick, BusyOverlay.BusyOverlayMode.disabled);
		Elements.LoginWithFacebookButton.clickUpCallback = AsyncBlockInput(OnLoginWithFacebookClick, BusyOverlay.BusyOverlayMode.disabled);
		Elements.FBConnect_NotNowButton.clickUpCallback = AsyncBlockInput(OnDeclineFBClick, BusyOverlay.BusyOverlayMode.disabled);

		// Both the select buttons and the empty check images choose a side. These are not
		// input-blocking wrappers, so selection applies at once.
		Elements.ConflictResolve_LHSSquadSelectButton.clickUpCallback = SelectLeftAccountForResolve;
		Elements.ConflictResolve_RHSSquadSelectButton.clickUpCallback = SelectRightAccountForResolve;
		Elements.ConflictResolve_LHSCheckImageEmpty.clickCallback = SelectLeftAccountForResolve;
		Elements.ConflictResolve_RHSCheckImageEmpty.clickCallback = SelectRightAccountForResolve;
		Elements.ConflictResolve_AcceptButton.clickUpCallback = AsyncBlockInput(ConfirmAccountResolve, BusyOverlay.BusyOverlayMode.disabled);

		Elements.EulaAcceptButton.clickUpCallback = BlockInput(OnEulaAccept, BusyOverlay.BusyOverlayMode.disabled);
		Elements.EulaDeclineButton.clickUpCallback = BlockInput(OnEulaDecline, BusyOverlay.BusyOverlayMode.disabled);
		Elements.EULAButton.clickUpCallback = BlockInput(OnEULAButtonClick, BusyOverlay.BusyOverlayMode.disabled);
		Elements.PrivacyPolicyButton.clickUpCallback = BlockInput(OnPrivacyPolicyButtonClick, BusyOverlay.BusyOverlayMode.disabled);
		Elements.TermsOfServiceButton.clickUpCallback = BlockInput(OnTermsOfServiceButtonClick, BusyOverlay.BusyOverlayMode.disabled);

		Elements.SetNameButton.clickUpCallback = AsyncBlockInput(OnNameButtonClick, BusyOverlay.BusyOverlayMode.disabled);

		Elements.NameEntryPromptLabel.label.text = _localizationManager.Localize(ENTER_NAME_PROMPT);
		Elements.SetNameButton.label.text =_localizationManager.Localize(ENTER_NAME_OK_BUTTON);
		// Each text change re-runs the regex to set the button's passive state. Focus opens the
		// touch keyboard, and blur sanitizes the text.
		Elements.NameEntryTextField.valueChangeCallback = HandleNameValueChanged;
		Elements.NameEntryTextField.focusCallback = HandleNameEntryTextFieldFocus;
		Elements.NameEntryTextField.blurCallback = HandleNameEntryTextFieldBlurred;

		// The title and message keys come from the plugin, so this screen's text depends on which
		// game-service plugin is injected.
		Elements.ButtonSelectContainerTitleLabel.label.text = _localizationManager.Localize(_gameServicePlugin.LoginPromptTitleLocString);
		Elements.ButtonSelectContainerMessageLabel.label.text = _localizationManager.Localize(_gameServicePlugin.LoginPromptMessageLocString);
		Elements.LoginGPGSButton.label.text = _localizationManager.Localize("LOGIN_GAME_SERVICES");
		Elements.GuestButton.label.text = _localizationManager.Localize("LOGIN_PLAY_AS_GUEST");

		Elements.LoginWithFacebookButton.label.text = _localizationManager.Localize(LOGIN_LOC_STRING);
		Elements.LinkFacebookAccountButton.label.text = _localizationManager.Localize(CONNECT_LOC_STRING);	
		Elements.FBConnect_NotNowButton.label.text = _localizationManager.Localize("RATE_REMINDER_LATER_BTN_LABEL");
		Elements.FBConnect_MessageLabel.label.text = _localizationManager.Localize("FB_INVITE_FRIENDS_1");

		Elements.EulaTitleLabel.label.text = _localizationManager.Localize("EULA_TITLE");
		// EU and Germany share the EU text. The accept label has three regional variants, while
		// the decline label is the same in every region.
		if (_localizationManager.LegalRegion == LegalRegion.EU || _localizationManager.LegalRegion == LegalRegion.GERMANY)
			Elements.EulaTextLabel.label.text = _localizationManager.Localize("EULA_TEXT_EU");
		else
			Elements.EulaTextLabel.label.text = _localizationManager.Localize("EULA_TEXT");				
				
		if (_localizationManager.LegalRegion == LegalRegion.EU || _localizationManager.LegalRegion == LegalRegion.GERMANY)
		{
			Elements.EulaAcceptButton.label.text = _localizationManager.Localize("EULA_ACCEPT_BUTTON_EU");
			Elements.EulaDeclineButton.label.text = _localizationManager.Localize("EULA_DECLINE_BUTTON");
		}
		else if (_localizationManager.LegalRegion == LegalRegion.ROW)
		{
			Elements.EulaAcceptButton.label.text = _localizationManager.Localize("EULA_ACCEPT_BUTTON_ROW");
			Elements.EulaDeclineButton.label.text = _localizationManager.Localize("EULA_DECLINE_BUTTON");
		}
		else
		{
			Elements.EulaAcceptButton.label.text = _localizationManager.Localize("EULA_ACCEPT_BUTTON");
			Elements.EulaDeclineButton.label.text = _localizationManager.Localize("EULA_DECLINE_BUTTON");
		}

		Elements.EULAButton.label.text = _localizationManager.Localize("EULA_EULA_BUTTON");
		Elements.PrivacyPolicyButton.label.text = _localizationManager.Localize("EULA_PP_BUTTON");
		Elements.TermsOfServiceButton.label.text = _localizationManager.Localize("EULA_TOS_BUTTON");

		Elements.ConflictResolve_TitleLabel.label.text = _localizationManager.Localize(CONFLICT_RESOLVE_TITLE_LOC_STRING);
		Elements.ConflictResolve_MessageLabel.label.text = _localizationManager.Localize("CONFLICT_RESOLVE_MESSAGE");

		Elements.ConflictResolve_AcceptButton.label.text = _localizationManager.Localize("MAIN_MESSAGE_DIALOG_CONFIRM");

		// Every screen starts hidden, and OnFadeInComplete or an authentication callback later
		// picks the one to show.
		Elements.ConflictResolve_Container.enabled = false;
		Elements.ButtonSelectContainer.enabled = false;
		Elements.NameEntryContainer.enabled = false;
		Elements.EulaContainer.enabled = false;
		Elements.NameEntryContainer.enabled = false;
		
		Elements.LoginWithFacebookButton.enabled = true;
		Elements.LoginGPGSButton.enabled = true;
		Elements.GameServicesButton.enabled = false;

		Elements.WebPlayerLoginContainer.enabled = false;
		Elements.WebPlayerSyncContainer.enabled = false;

		Elements.WebPlayerLoginContainerTitleLabel.label.text = _localizationManager.Localize(WEBPLAYER_LOGIN_TITLE_STRING);
		Elements.WebPlayerLoginContainerMessageLabel.label.text = _localizationManager.Localize(WEBPLAYER_LOGIN_LABEL_STRING);
		Elements.WebPlayerLoginConfirmButton.label.text = _localizationManager.Localize(WEBPLAYER_LOGIN_CONFIRM_BUTTON_STRING);
		Elements.WebPlayerLoginCancelButton.label.text = _localizationManager.Localize(WEBPLAYER_LOGIN_CANCEL_BUTTON_STRING);

		Elements.WebPlayerSyncContainerTitleLabel.label.text = _localizationManager.Localize(WEBPLAYER_SYNC_TITLE_STRING);
		Elements.WebPlayerSyncContainerMessageLabel.label.text = _localizationManager.Localize(WEBPLAYER_SYNC_LABEL_STRING);
		Elements.WebPlayerSyncCloseButton.label.text = _localizationManager.Localize(WEBPLAYER_SYNC_CONFIRM_BUTTON_STRING);


		Elements.WebPlayerLoginConfirmButton.clickUpCallback = BlockInput(OnWebPlayerLoginConfirmButtonClick, BusyOverlay.BusyOverlayMode.disabled);
		Elements.WebPlayerLoginCancelButton.clickUpCallback = BlockInput(OnWebPlayerLoginCancelButtonClick, BusyOverlay.BusyOverlayMode.disabled);
		Elements.WebPlayerSyncCloseButton.clickUpCallback = BlockInput(OnWebPlayerLoginSyncRestartAppButtonClick, BusyOverlay.BusyOverlayMode.disabled);
		
		// Web player mode hides the EULA link button.
		if (WebPlayerSettings.IsWebPlayerMode)
		{
			Elements.EULAButton.enabled = false;
		}

	}
	#endregion

	#region Update Methods
	/// <summary>
	/// Outside web player mode, when the plugin has no Facebook session but the platform reports a
	/// Facebook login last run, this starts game-service authentication with Facebook enabled and
	/// returns. Success and failure then resume through the two callbacks below; otherwise the
	/// fallback flow runs now.
	/// </summary>
	public override void UIC_OnFadeInComplete()
	{
		LogExtensions.Log(this, "UIC_OnFadeInComplete:\n\t !WebPlayerSettings.IsWebPlayerMode = " + !WebPlayerSettings.IsWebPlayerMode
			 + "\n\t !_gameServicePlugin.HasFacebookBeenAuthenticated = " + !_gameServicePlugin.HasFacebookBeenAuthenticated
			 + "\n\t _platformSupportPlugin.WasFacebookLoggedIn() = " + _platformSupportPlugin.WasFacebookLoggedIn());

		if (!WebPlayerSettings.IsWebPlayerMode && !_gameServicePlugin.HasFacebookBeenAuthenticated && _platformSupportPlugin.WasFacebookLoggedIn())
		{
			LogExtensions.Log(this, "Facebook was logged in last time. Need to reauthenticate.", null);
			_attemptedAutoAuthAlready = true;
			_gameServicePlugin.DoGameServicesAuthentication(FacebookFirstLoginSucceeded, FacebookFirstLoginFailed, true);
			return;
		}
		else
		{
			LogExtensions.Log(this, "No Auto Auth detected, using fallback login flow.", null);
			_attemptedAutoAuthAlready = false;
			OnFadeInComplete();
		}
	}	

	/// <summary>
	/// Records the Facebook flag and continues as a normal game-service success with loginChanged
	/// false, so no reauthentication reset happens.
	/// </summary>
	private void FacebookFirstLoginSucceeded(bool loginChanged)
	{
		if (!string.IsNullOrEmpty(_gameServicePlugin.UserID))
		{
			LogExtensions.Log(this, "Facebook first login: Logged into game service as " + (string.IsNullOrEmpty(_gameServicePlugin.UserID) ? "NULL_USERID" : _gameServicePlugin.UserID));
		}
		if (!string.IsNullOrEmpty(FB.UserId))
		{
			LogExtensions.Log(this, "Facebook first login: Logged into Facebook as " + (string.IsNullOrEmpty(FB.UserId) ? "NULL_USERID" : FB.UserId));
		}

		_localPrefs.SetSharedBool("PlayerPrefsFlag_FacebookIsLoggedIn", true);

		GameServiceLoginSucceeded(false);
	}

	/// <summary>
	/// Clears the flag and falls back to OnFadeInComplete. Because _attemptedAutoAuthAlready is
	/// true, the auto-authentication branch there is skipped.
	/// </summary>
	private void FacebookFirstLoginFailed()
	{
		LogExtensions.Log(this, "Facebook first login failed");
		_localPrefs.SetSharedBool("PlayerPrefsFlag_FacebookIsLoggedIn", false);

		OnFadeInComplete();
	}

	/// <summary>
	/// Chooses the starting flow. It refreshes the profile banner, walks the transition items in
	/// priority order, then auto-authentication, then Android guest handling, then the login
	/// buttons. It finally counts the launch.
	/// </summary>
	private void OnFadeInComplete()
	{
		Log.Debug("LoginPopupView::OnFadeInComplete() called");
		ShowFBUserProfileBanner();

		// On Android a missing key is treated as a previous game-service login, so the first
		// launch can reach auto-authentication below.
		if (Application.platform == RuntimePlatform.Android && !_localPrefs.HasSharedKey(PREVIOUS_AUTH_TYPE_KEY))
		{
			PreviousAuthType = AuthType.GAME_SERVICES;
		}
			
		if (HasTransitionInfoItem(SHOW_EULA_INFO_KEY))
		{					
			SwitchToEulaOrPlayerNameOrContinueUIMode();
		}
		else if (WebPlayerSettings.IsWebPlayerMode)
		{	
			Log.Debug("LoginPopupView: Web Player Login Flow detected");
			FacebookWebplayerFlow();
		}
		else if (HasTransitionInfoItem(DO_RELOGIN_INFO_KEY))
		{
			Reauthenticate();
		}
		else if (HasTransitionInfoItem(DO_GAME_SERVICE_LOGIN_INFO_KEY))
		{
			SwitchToAuthenticatedUser();
		}
		else if (HasTransitionInfoItem(DO_LOGOUT_INFO_KEY))
		{
			LogoutUser();
		}
		else if ((Application.platform != RuntimePlatform.Android || PreviousAuthType == AuthType.GAME_SERVICES) && !_attemptedAutoAuthAlready && (_gameServicePlugin.ShouldAutoAuthenticate || _gameServicePlugin.HasBeenAuthenticated))
		{
			GameServicesAuthenticate();
		}
		else if (!Application.isEditor && Application.platform == RuntimePlatform.Android)
		{
			if (PreviousAuthType == AuthType.GUEST)
			{
				GameServiceLoginFailed();
			}
			else
			{
				this.SetUIMode(UIMode.Login);
			}
		}
		else
		{
			this.SetUIMode(UIMode.Login);
		}

		// GAME_LOGINS is a per-user pref count that is not incremented while an FTUE script is in
		// play.
		if(!_ftueManager.IsFtueScriptInPlay())
		{
			_localPrefs.SetInt(GAME_LOGINS, (_localPrefs.GetInt(GAME_LOGINS) + 1));
		}
	}

	private void FacebookWebplayerFlow()
	{
		GameServicesAuthenticate();
	}

	private void PromptConnectFacebook()
	{
		SetUIMode(UIMode.FBLogin);
	}

	/// <summary>
	/// Logs out even when offline, busy or available. On completion it resets the saved auth type
	/// to NONE, tears down the UI and domain, and shows the buttons. Failure only logs a warning.
	/// </summary>
	private void LogoutUser()
	{
		var args = new ServiceActions(forceEvenIfOffline: true, forceEvenIfAvailable: true, forceEvenIfBusy: true)
		{
			Failed = (a) =>
			{
				this.LogWarning("Log out seems to have failed.");
			},

			Completed = () =>
			{
				PreviousAuthType = AuthType.NONE;

				// Restart all UI and cancel all services.
				_globalUi.Shutdown();
				_domain.ResetForReauth();

				SetUIMode(UIMode.Login);

				return;
			}
		};
		Services.LogOutUser(args);
	}

	/// <summary>
	/// Logs out, then records GAME_SERVICES and reauthenticates with asGuest false, which leads to
	/// GameServicesAuthenticate.
	/// </summary>
	private void SwitchToAuthenticatedUser()
	{
		var args = new ServiceActions(forceEvenIfOffline: true, forceEvenIfAvailable: true, forceEvenIfBusy: true)
		{
			Failed = (a) =>
			{
				this.LogWarning("Log out seems to have failed.");
			},

			Completed = () =>
			{
				_localPrefs.SetSharedInt(PREVIOUS_AUTH_TYPE_KEY, (int)AuthType.GAME_SERVICES);

				Reauthenticate(false);
			}
		};
		Services.LogOutUser(args);
	}

	/// <summary>
	/// Works around the Android text field by reading the native keyboard each frame while it is
	/// active and writing the stored text back once it closes. The editor and other platforms are
	/// skipped.
	/// </summary>
	public override void UIC_Update() 
	{
		if(!Application.isEditor && Application.platform == RuntimePlatform.Android && _nameEntryKeyboard != null) {
			if(_nameEntryKeyboard.active) {
				_nameEntryStoredText = _nameEntryKeyboard.text;
			} else if(_nameEntryStoredText != null) {
				Elements.NameEntryTextField.value = _nameEntryStoredText;
			}
		}
	}
	#endregion
	
	#region Input Handlers
	/// <summary>
	/// The EULA screen runs the decline handler through the same BlockInput wrapper its button
	/// uses, invoked at once with a null element. The sync screen restarts, the conflict and button
	/// screens call Exit, and anything else calls Quit. Every branch returns true.
	/// </summary>
	public override bool OnBackPressed()
	{
		if (Elements != null && 
		    Elements.EulaContainer != null &&
		    Elements.EulaContainer.enabled)
		{
			BlockInput(OnEulaDecline, BusyOverlay.BusyOverlayMode.disabled)(null);
		}
		else if (Elements != null && 
		         Elements.WebPlayerSyncContainer != null &&
		         Elements.WebPlayerSyncContainer.enabled)
		{
			OnWebPlayerLoginSyncRestartAppButtonClick(null);
		}
        else if (Elements != null &&
                 (Elements.ConflictResolve_Container.enabled ||
                  Elements.ButtonSelectContainer.enabled))
        {
            _lifecycleController.Exit();
        }
        else
        {
			_lifecycleController.Quit();
		}

        return true;
	}

	private void HandleNameEntryTextFieldFocus(iGUI.iGUIElement caller) {
		// Opens an ASCII-capable keyboard prefilled with the field's value, with autocorrection on
		// and multiline, secure and alert off.
		_nameEntryKeyboard = TouchScreenKeyboard.Open(((iGUI.iGUITextfield)caller).value, TouchScreenKeyboardType.ASCIICapable, true, false, false, false);
	}

	/// <summary>
	/// Closes the keyboard, then strips disallowed characters and shows the invalid-character
	/// message only if something was removed.
	/// </summary>
	private void HandleNameEntryTextFieldBlurred(iGUI.iGUIElement caller) {
		CloseKeyboard();

		if(SanitizeNameEntry()) {
			_messageManager.ShowMessage(_localizationManager.Localize(ERROR_INVALID_NAME_TITLE),
				_localizationManager.Localize(ERROR_INVALID_CHARACTER_IN_NAME_MESSAGE), null, string.Empty);
		}
	}

	/// <summary>
	/// Also unblocks input, which ends the blocked state started by the AsyncBlockInput-wrapped
	/// set-name button.
	/// </summary>
	private void CloseKeyboard() {
		if(_nameEntryKeyboard != null) {
			_nameEntryKeyboard.active = false;
			_nameEntryKeyboard = null;
		}
		
		UnblockInput();
	}
	#endregion
	
	#region UI Mode Controllers
	/// <summary>
	/// Hides the loading message only for the conflict picker, disables every container, and then
	/// enables the one for the requested mode. Name entry is prefilled with the current guest name,
	/// and input is always unblocked at the end.
	/// </summary>
	private void SetUIMode(UIMode mode) 
	{
		LoadingScreenView loadingScreen = UIC.GetView<LoadingScreenView>();
		loadingScreen.ToggleLoadingMessage(mode != UIMode.AccountConflictResolution);

		Elements.ButtonSelectContainer.enabled = false;
		Elements.NameEntryContainer.enabled = false;
		Elements.EulaContainer.enabled = false;
		// Set directly from the mode, which is why the switch below has no
		// AccountConflictResolution case.
		Elements.ConflictResolve_Container.setEnabled (mode == UIMode.AccountConflictResolution);
		Elements.FBConnectContainer.enabled = false;
		Elements.WebPlayerLoginContainer.enabled = false;
		Elements.WebPlayerSyncContainer.enabled = false;

		switch(mode) 
		{
		case UIMode.Login:
			Elements.ButtonSelectContainer.enabled = true;
			Elements.NameEntryContainer.enabled = false;
			Elements.EulaContainer.enabled = false;
			break;
		case UIMode.EulaAcceptance:
			Elements.ButtonSelectContainer.enabled = false;
			Elements.NameEntryContainer.enabled = false;
			Elements.EulaContainer.enabled = true;
			break;
		case UIMode.PlayerNameInput:
			Elements.ButtonSelectContainer.enabled = false;
			Elements.NameEntryContainer.enabled = true;
			Elements.EulaContainer.enabled = false;
			Elements.NameEntryTextField.value = _guestUserName;
			break;
			
		case UIMode.FBLogin:
			Elements.FBConnectContainer.enabled = true;
			break;
			
		case UIMode.WebPlayerLogin:
			Elements.WebPlayerLoginContainer.enabled = true;
			break;
			
		case UIMode.WebPlayerSync:
			Elements.WebPlayerSyncContainer.enabled = true;
			break;
		}
		
		UnblockInput();
	}
	
	/// <summary>
	/// Name entry comes first. Next comes the EULA, while the shared flag is still true (its
	/// default) or the server reports it unaccepted. Only then does the login end.
	/// </summary>
	private void SwitchToEulaOrPlayerNameOrContinueUIMode()
	{
		if (!HasSelectedName()) {
			SetUIMode(UIMode.PlayerNameInput);
		} else if (_localPrefs.GetSharedBool(SHOW_EULA_INFO_KEY, true) || !_domain.Player.EulaAccepted) {
			SetUIMode(UIMode.EulaAcceptance);
		} else {
			LeaveLogin();
		}
	}
	#endregion

	#region Button Event Handlers
	/// <summary>
	/// The server update is sent first, with LeaveLogin as its success action. The domain and pref
	/// flags are set immediately without waiting for it, and no failure handler is given, so a
	/// failed update leaves this screen showing.
	/// </summary>
	public void OnEulaAccept(iGUI.iGUIElement element)
	{
        AudioPoolSystem.Instance.PlayUIButtonClick();

		// send this to the server
		Services.UpdatePlayer(
			new ServiceActions(forceEvenIfOffline: true, forceEvenIfAvailable: true, forceEvenIfBusy: true)
			{
				Succeeded = LeaveLogin,
			},
			new PlayerUpdateRequest
			{
				EulaAccepted = true,
			}
		);

		_domain.Player.EulaAccepted = true;
		_localPrefs.SetSharedBool(SHOW_EULA_INFO_KEY, false);
				
		_analytics.Send (AnalyticsEventCategory.FTUE,
			 			AnalyticsEventAction.FTUE_EULA_PROGRESS, null,
			 			"Accept");
		
		_synergyProxy.SendGameTelemetryEvent((int)SynergyEventId.GAME_EULA_FIRSTVIEW,
		                                     SynergyTrackingEventKey.SYNERGY_KEY_DETAIL_01, "Accept",
		                                     SynergyTrackingEventKey.SYNERGY_KEY_NONE, string.Empty,
		                                     SynergyTrackingEventKey.SYNERGY_KEY_NONE, string.Empty);
	}

	/// <summary>
	/// Each legal link follows the same pattern: play the click, send the FTUE analytics and
	/// telemetry event labelled with the link, then open the URL resolved in PostConstruct.
	/// </summary>
	private void OnEULAButtonClick(iGUI.iGUIElement element = null)
	{
        AudioPoolSystem.Instance.PlayUIButtonClick();

		_analytics.Send (AnalyticsEventCategory.FTUE,
						AnalyticsEventAction.FTUE_EULA_PROGRESS, null,
						"End User License Agreement");
		
		_synergyProxy.SendGameTelemetryEvent((int)SynergyEventId.GAME_EULA_FIRSTVIEW,
		                                     SynergyTrackingEventKey.SYNERGY_KEY_DETAIL_01, "End User License Agreement",
		                                     SynergyTrackingEventKey.SYNERGY_KEY_NONE, string.Empty,
		                                     SynergyTrackingEventKey.SYNERGY_KEY_NONE, string.Empty);
		
		_platformSupportPlugin.OpenURL(EULA_URL);
	}

	private void OnPrivacyPolicyButtonClick(iGUI.iGUIElement element = null)
	{
        AudioPoolSystem.Instance.PlayUIButtonClick();

		_analytics.Send (AnalyticsEventCategory.FTUE,
				 			AnalyticsEventAction.FTUE_EULA_PROGRESS, null,
				 			"Privacy & Cookie Policy");
		
		_synergyProxy.SendGameTelemetryEvent((int)SynergyEventId.GAME_EULA_FIRSTVIEW,
		                                     SynergyTrackingEventKey.SYNERGY_KEY_DETAIL_01, "Privacy & Cookie Policy",
		                                     SynergyTrackingEventKey.SYNERGY_KEY_NONE, string.Empty,
		                                     SynergyTrackingEventKey.SYNERGY_KEY_NONE, string.Empty);
		
		_platformSupportPlugin.OpenURL(PP_URL);
	}

	private void OnTermsOfServiceButtonClick(iGUI.iGUIElement element = null)
	{
        AudioPoolSystem.Instance.PlayUIButtonClick();

		_analytics.Send (AnalyticsEventCategory.FTUE,
		        			AnalyticsEventAction.FTUE_EULA_PROGRESS, null,
		        			"Terms of Service");
		
		_synergyProxy.SendGameTelemetryEvent((int)SynergyEventId.GAME_EULA_FIRSTVIEW,
		                                     SynergyTrackingEventKey.SYNERGY_KEY_DETAIL_01, "Terms of Service",
		                                     SynergyTrackingEventKey.SYNERGY_KEY_NONE, string.Empty,
		                                     SynergyTrackingEventKey.SYNERGY_KEY_NONE, string.Empty);
		
		_platformSupportPlugin.OpenURL(TOS_URL);
	}

	private void HandleCancelPressed() 
	{
        AudioPoolSystem.Instance.PlayUIButtonClick();
	}

	/// <summary>
	/// Sends the decline analytics and shows a region-specific message. Nothing else changes, so
	/// the EULA screen stays up.
	/// </summary>
	public void OnEulaDecline(iGUI.iGUIElement element)
	{
        AudioPoolSystem.Instance.PlayUIButtonClick();

		_analytics.Send (AnalyticsEventCategory.FTUE,
		                AnalyticsEventAction.FTUE_EULA_PROGRESS, null,
		                "Decline");
		
		_synergyProxy.SendGameTelemetryEvent((int)SynergyEventId.GAME_EULA_FIRSTVIEW,
		                                     SynergyTrackingEventKey.SYNERGY_KEY_DETAIL_01, "Decline",
		                                     SynergyTrackingEventKey.SYNERGY_KEY_NONE, string.Empty,
		                                     SynergyTrackingEventKey.SYNERGY_KEY_NONE, string.Empty);

		string declineMessage;
		if (_localizationManager.LegalRegion == LegalRegion.EU || _localizationManager.LegalRegion == LegalRegion.GERMANY)
			declineMessage  = _localizationManager.Localize("EULA_ERROR_MESSAGE_EU");
		else if (_localizationManager.LegalRegion == LegalRegion.ROW)
			declineMessage  = _localizationManager.Localize("EULA_ERROR_MESSAGE_ROW");
		else
			declineMessage  = _localizationManager.Localize("EULA_ERROR_MESSAGE_NA");

		_messageManager.ShowMessage(null, declineMessage, HandleCancelPressed, string.Empty);
	}
	
	/// <summary>
	/// Hides the buttons before authenticating so the user cannot click again mid-flow.
	/// </summary>
	private void OnGameServicesLoginClick(iGUI.iGUIElement element)
	{
        AudioPoolSystem.Instance.PlayUIButtonClick();

		Elements.ButtonSelectContainer.enabled = false;
		GameServicesAuthenticate();
	}
	
	private void OnGuestClick(iGUI.iGUIElement element)
	{
        AudioPoolSystem.Instance.PlayUIButtonClick();

		GuestAuthenticate();
	}
	
	private void OnLoginWithFacebookClick(iGUI.iGUIElement element)
	{
        AudioPoolSystem.Instance.PlayUIButtonClick();

		FacebookAuthenticate();
	}

	/// <summary>
	/// Declining the Facebook prompt skips linking and goes straight to loading the player.
	/// </summary>
	private void OnDeclineFBClick(iGUI.iGUIElement caller)
	{
        AudioPoolSystem.Instance.PlayUIButtonClick();

		GetPlayerCombined();
	}
	
	/// <summary>
	/// Closes the keyboard and sends the trimmed name to the server. The analytics and telemetry
	/// events fire right away, before the server answers.
	/// </summary>
	private void OnNameButtonClick(iGUI.iGUIElement element)
	{
		CloseKeyboard();
	
		_guestUserName = Elements.NameEntryTextField.value.Trim();
		
		Services.UpdatePlayer(
			new ServiceActions(forceEvenIfOffline: true, forceEvenIfAvailable: true, forceEvenIfBusy: true)
			{
				Succeeded = OnUpdateNameSucceeded,
				Failed = OnUpdateNameFailed
			},
			new PlayerUpdateRequest
			{
				Name = _guestUserName,
			}
		);

		_analytics.Send (AnalyticsEventCategory.FTUE,
						AnalyticsEventAction.FTUE_ENTER_NAME, -1, null,
						AnalyticsEventType.EVENT);
		
		_synergyProxy.SendGameTelemetryEvent((int)SynergyEventId.GAME_NAMECHANGE,
		                                     SynergyTrackingEventKey.SYNERGY_KEY_NONE, string.Empty,
		                                     SynergyTrackingEventKey.SYNERGY_KEY_NONE, string.Empty,
		                                     SynergyTrackingEventKey.SYNERGY_KEY_NONE, string.Empty);
	}
	#endregion
	
	#region Player Identities Management
	private string GetRandomDACharName()
	{
		// Random.Range with int arguments excludes the upper bound, so the index runs from 0 to
		// Length-1.
		int rand = Random.Range(0, _daCharacters.Length);
		return _daCharacters[rand];
	}
	
	private bool IsValidNameEntered() 
	{
		// Validates the trimmed text, so leading or trailing spaces alone never make a name
		// invalid.
		return _nameEntryRegex.IsMatch(Elements.NameEntryTextField.value.Trim());
	}
	
	/// <summary>
	/// Rebuilds the trimmed text from letters, digits and spaces that are not surrogate halves,
	/// writes it back, and returns true if any character was dropped. For example, "Bob_!" becomes
	/// "Bob" and returns true, and "Al-Ray" becomes "AlRay".
	/// </summary>
	private bool SanitizeNameEntry() 
	{
		bool result = false;
		
		StringBuilder sb = new StringBuilder();
		char c;
		string textFieldValue = Elements.NameEntryTextField.value.Trim();
		for(int i = 0; i < textFieldValue.Length; i++) 
		{
			c = textFieldValue[i];
			if((char.IsLetterOrDigit(c) || c == ' ') && !char.IsSurrogate(c)) 
			{
				sb.Append(c);
			} 
			else 
			{
				if(!result) 
				{
					result = true;
				}
			}
		}

		Elements.NameEntryTextField.value = sb.ToString();
		return result;
	}
	
	private void HandleNameValueChanged(iGUI.iGUIElement element) 
	{
		Elements.SetNameButton.passive = !IsValidNameEntered();
	}
	
	/// <summary>
	/// The next screen is chosen first: LeaveLogin if the EULA was already accepted, otherwise the
	/// EULA. The name is then saved to the domain and shared prefs, and the per-user selected flag
	/// is set.
	/// </summary>
	private void OnUpdateNameSucceeded()
	{
		if (!_localPrefs.GetSharedBool(SHOW_EULA_INFO_KEY, true) && _domain.Player.EulaAccepted) {
			LeaveLogin();
		} else {
			SetUIMode(UIMode.EulaAcceptance);
		}
		
		_domain.Player.Name = _guestUserName;
		_localPrefs.SetSharedString(GUEST_USER_NAME_KEY, _guestUserName);
		
		_localPrefs.SetBool(HAS_SELECTED_NAME_KEY, true);
	}
	
	/// <summary>
	/// Any server rejection shows the generic invalid-name message and leaves name entry open for
	/// another try.
	/// </summary>
	private void OnUpdateNameFailed(string error)
	{
		_messageManager.ShowMessage(_localizationManager.Localize(ERROR_INVALID_NAME_TITLE), 
			_localizationManager.Localize(ERROR_INVALID_NAME_MESSAGE), null, string.Empty);	
	}	
	
	/// <summary>
	/// True when the per-user flag is set and the player has a non-empty name, or in web player
	/// mode when the server says the name was set.
	/// </summary>
	private bool HasSelectedName()
	{
	 	return (_localPrefs.GetBool(HAS_SELECTED_NAME_KEY, false) && !string.IsNullOrEmpty(_domain.Player.Name)) ||
			(WebPlayerSettings.IsWebPlayerMode && _domain.Player.HasSetName);
	}
	
	/// <summary>
	/// Starts the global UI and continues inside its completion callback. There it aborts the FTUE
	/// when the client config disables it, adopts the linked account's name, and then decides
	/// between the EULA or name screens and LeaveLogin.
	/// </summary>
	private void GetPlayerCombinedSucceeded()
	{
		LogExtensions.Log(this, "GetPlayerCombined() -- success:\n\t Facebook=" + _domain.Player.ConnectedPlatforms.Facebook
			+ "\n\t Google=" + _domain.Player.ConnectedPlatforms.GooglePlay
			+ "\n\t Apple=" + _domain.Player.ConnectedPlatforms.GameCenter
			+ "\n\t Guest=" + _domain.Player.ConnectedPlatforms.Guest
			);

		_globalUi.Startup (() => 
		{
			if(!_config.GetClientFtueEnabled())
			{
				_ftueManager.AbortFtue(false, FtueFunnelEnd.None);
			}
			
			// After an account link, an empty server-side name is replaced by the linked account's
			// name. The current name is stored as the selected name so name entry is not shown
			// again.
			if (!string.IsNullOrEmpty(_linkedPlayerName))
			{
				if (string.IsNullOrEmpty(_domain.Player.Name))
				{
					_domain.Player.Name = _linkedPlayerName;
				}
				_localPrefs.SetSharedString(GUEST_USER_NAME_KEY, _domain.Player.Name);
				_localPrefs.SetBool(HAS_SELECTED_NAME_KEY, true);
				_linkedPlayerName = null;
			}
			
			// Example: with the EULA flag false, the FTUE complete and no selected name, the name
			// screen opens. With the FTUE incomplete and the EULA flag false, the login ends even
			// without a chosen name.
			if (_localPrefs.GetSharedBool(SHOW_EULA_INFO_KEY, true) || (_domain.Player.FTUEComplete && !HasSelectedName())) {
				this.Log("Player needs either to see EULA or to select name.");
				SwitchToEulaOrPlayerNameOrContinueUIMode();
			} else {
				LeaveLogin();
			}
		});
	}

	private void GetPlayerCombined()
	{
		// Asks for the combined player with the client's store platform. Failure logs, shows a
		// general error whose action reboots, and drops any pending linked name.
		Services.GetPlayer(
			new ServiceActions(forceEvenIfOffline: true, forceEvenIfAvailable: true, forceEvenIfBusy: true)
			{
				Failed = (error) =>
				{
					this.LogError("GetPlayer failed with error message: " + error);
					OnGetPlayerError();
                    _linkedPlayerName = null;
				},
				Succeeded = GetPlayerCombinedSucceeded
			},
			new PlayerRequest
			{ 
				Combined = true,
				StorePlatform = _client.GetStorePlatform(),
			}
		);

		// Refreshes the banner right after sending the request, without waiting for its result.
		ShowFBUserProfileBanner();
	}

	private void OnGetPlayerError()
    {
		_messageManager.ShowGeneralErrorMessage(_lifecycleController.Reboot);
	}

	#endregion
	
	#region Login Management	
	public void FacebookAuthenticate()
	{
		// With no plugin this returns without unblocking the input that the AsyncBlockInput
		// wrapper blocked.
		if(_gameServicePlugin == null) {
			return;
		}
		
		((IFacebookGameService)_gameServicePlugin).DoFacebookAuthentication(FacebookLoginSucceeded, FacebookLoginFailed, true);
	}

	/// <summary>
	/// Records that Facebook is logged in, refreshes the banner, and loads the player directly
	/// without another server auth call.
	/// </summary>
	private void FacebookLoginSucceeded(bool loginChanged)
	{
		this.Log ("Logged into game service as " + _gameServicePlugin.UserID);
		_localPrefs.SetSharedBool("PlayerPrefsFlag_FacebookIsLoggedIn", true);
		ShowFBUserProfileBanner();
		GetPlayerCombined();
	}
	
	/// <summary>
	/// Clears the Facebook flag and shows an error whose OK action only returns to the login
	/// buttons.
	/// </summary>
	private void FacebookLoginFailed()
	{
		this.Log("Facebook login failed");
		_localPrefs.SetSharedBool("PlayerPrefsFlag_FacebookIsLoggedIn", false);
		
		_messageManager.ShowMessage(_localizationManager.Localize(FACEBOOK_AUTH_FAILED_TITLE_LOC_STRING), 
		                            _localizationManager.Localize(FACEBOOK_AUTH_FAILED_MESSAGE_LOC_STRING), 
			RetryFacebookAuthentication, string.Empty);
	}

	private void RetryFacebookAuthentication()
	{
		SetUIMode(UIMode.Login);
	}
	
	/// <summary>
	/// Makes sure a guest name exists for later use. It then runs plugin authentication, passing
	/// whether Facebook was logged in last time, or, if already authenticated, goes straight to the
	/// success path.
	/// </summary>
	private void GameServicesAuthenticate()
	{
		if(_gameServicePlugin == null) {
			return;
		}
		
		if (string.IsNullOrEmpty (_guestUserName))
		{
			_guestUserName = GetRandomDACharName();
			_localPrefs.SetSharedString(GUEST_USER_NAME_KEY, _guestUserName);
			this.Log("_guestUserName was empty: Setting _guestUserName to " + _guestUserName);
		}
		
		if(!_gameServicePlugin.HasBeenAuthenticated)
		{
			_gameServicePlugin.DoGameServicesAuthentication(GameServiceLoginSucceeded, GameServiceLoginFailed, _platformSupportPlugin.WasFacebookLoggedIn()); //Last chance to sign in to Facebook before calling GetPlayerCombined
		}
		else
		{
			GameServiceLoginSucceeded(false);
			if (_gameServicePlugin.HasFacebookBeenAuthenticated)
			{
				ShowFBUserProfileBanner();
			}
		}
	}

	/// <summary>
	/// Records GAME_SERVICES as the previous auth type. A changed login triggers a full
	/// reauthentication. Otherwise the server auth call runs only when no auth token is held, or is
	/// skipped straight to the next step.
	/// </summary>
	private void GameServiceLoginSucceeded(bool loginChanged)
	{
		PreviousAuthType = AuthType.GAME_SERVICES;
			

		this.Log ("Logged into game service as " + _gameServicePlugin.UserID);
		if(loginChanged) 
		{
			// they've logged in as a different account. need to reset state and reauth.
			Reauthenticate(!_gameServicePlugin.HasBeenAuthenticated);
		}
		else
		{
			if (string.IsNullOrEmpty(_domain.Authentication.AuthToken))
			{
				if (WebPlayerSettings.IsWebPlayerMode)
				{
					Services.AuthenticateUser
					(
					new ServiceActions(forceEvenIfOffline: true, forceEvenIfAvailable: true, forceEvenIfBusy: true)
						{
						Succeeded = WebPlayerGameServicesAuthRpcSucceeded,
						Failed = WebPlayerGameServicesAuthRpcFailed
						},
					_gameServicePlugin.ServiceAuthType, ""
					);
				}
				else
				{
					// Server authentication uses the plugin's auth type and an empty name.
					Services.AuthenticateUser(
						new ServiceActions(forceEvenIfOffline: true, forceEvenIfAvailable: true, forceEvenIfBusy: true)
						{
							Succeeded = GameServicesAuthRpcSucceeded,
							Failed = GameServicesAuthRpcFailed
						},
						_gameServicePlugin.ServiceAuthType, ""
					);
				}
			}
			else if (WebPlayerSettings.IsWebPlayerMode)
			{
				WebPlayerGameServicesAuthRpcSucceeded();
			}
			else
			{
				GetPlayerCombined();
			}
		}
	}

	/// <summary>
	/// Web player mode shows the login buttons in the editor and the auth-failed message elsewhere.
	/// Otherwise it falls back to guest authentication when auto-authentication is on, unless this
	/// is an Android device with no previous login, as after LogoutUser; that case shows the
	/// buttons.
	/// </summary>
	private void GameServiceLoginFailed()
	{
		if (WebPlayerSettings.IsWebPlayerMode)
		{
			if (Application.isEditor)
			{
				SetUIMode(UIMode.Login);
			}
			else
			{
				MessageManager.Instance.ShowAuthFailedMessage();
			}
		}
		else if ((Application.isEditor || Application.platform != RuntimePlatform.Android || PreviousAuthType != AuthType.NONE) && _gameServicePlugin.ShouldAutoAuthenticate)
		{
			// Clears domain state before the guest attempt so that the failed game-service session
			// is not reused.
			_domain.ResetForReauth();
			GuestAuthenticate();
		}
		else 
		{
			SetUIMode(UIMode.Login);
		}
	}

	/// <summary>
	/// After server authentication there are three cases: a bind challenge is prompted; an explicit
	/// game-service login that did not choose this account is offered an account switch; otherwise
	/// conflicts are checked.
	/// </summary>
	private void GameServicesAuthRpcSucceeded()
	{
		this.Log("GameServicesAuthRpcSucceeded AuthSucceeded");
		PrintServerAuthenticationResponce();

		// need to show progress dialog for authing with server
		if (_domain.Authentication.BindChallenge)
		{
			this.Log ("Needs to see bind challenge");
			_messageManager.ShowConfirmMessage(_localizationManager.Localize(_gameServicePlugin.BindPromptTitleLocString), 
                              			_localizationManager.Localize(_gameServicePlugin.BindPromptMessageLocString), 
				BindYes, BindNo, _gameServicePlugin.BindConfirmLocString, _gameServicePlugin.BindCancelLocString);
		}
		else if (!string.IsNullOrEmpty (GetTransitionInfoItemString (DO_GAME_SERVICE_LOGIN_INFO_KEY)) && 
		         _domain.Authentication.UserBindOption != BindOption.BIND_OPTION_USE_THIS_ACCOUNT)
		{
			this.Log ("Needs to see switch accounts challenge");
						
			// Fetches the player first so that the switch prompt can show the current level in its
			// message.
			Services.GetPlayer(
				new ServiceActions(forceEvenIfOffline: true, forceEvenIfAvailable: true, forceEvenIfBusy: true)
				{
					Succeeded = () =>
					{
						_messageManager.ShowConfirmMessage(_localizationManager.Localize(LOGIN_CONFIRM_SWITCH_TITLE_STRING), 
						        string.Format(_localizationManager.Localize(LOGIN_CONFIRM_SWITCH_BODY_STRING), _domain.Player.Level), 
						        SwitchAcctYes, SwitchAcctNo, LOGIN_CONFIRM_SWITCH_CONFIRM_BUTTON_STRING, LOGIN_CONFIRM_SWITCH_CANCEL_BUTTON_STRING);
					}
				},
				new PlayerRequest { }
			);
			
		}
		else 
		{
			CheckConflictingPlayers();
		}

		if (_gameServicePlugin.HasFacebookBeenAuthenticated)
		{
			ShowFBUserProfileBanner();
		}
	}
	
	private void GameServicesAuthRpcFailed(string failure) 
	{
		this.LogError("GameServicesAuthRpcFailed() Auth failure: " + failure);
		SetUIMode(UIMode.Login);
	}

	/// <summary>
	/// Answers the challenge with use-this-account. Success re-enters GameServicesAuthRpcSucceeded,
	/// which re-checks BindChallenge from the updated authentication state.
	/// </summary>
	private void BindYes() 
	{
		Services.RespondToBindChallenge(
			new ServiceActions(forceEvenIfOffline: true, forceEvenIfAvailable: true, forceEvenIfBusy: true)
			{
				Succeeded = BindChallengeResponseSucceeded,
				Failed = GameServicesAuthRpcFailed
			},
			BindOption.BIND_OPTION_USE_THIS_ACCOUNT
		);
			
	}

	/// <summary>
	/// Asks again before starting a new game. Confirming creates a new account; cancelling calls
	/// GameServicesAuthRpcSucceeded, which shows the bind prompt again while BindChallenge remains
	/// set.
	/// </summary>
	private void BindNo() {
		_messageManager.ShowConfirmMessage(
			_localizationManager.Localize(_gameServicePlugin.StartNewGameTitleLocString), 
			_localizationManager.Localize(_gameServicePlugin.StartNewGameMessageLocString),
			() => {
				Services.RespondToBindChallenge(
                    new ServiceActions(forceEvenIfOffline: true, forceEvenIfAvailable: true, forceEvenIfBusy: true)
					{
						Succeeded = BindChallengeResponseSucceeded,
						Failed = BindChallengeResponseFailed
					}, 
					BindOption.BIND_OPTION_CREATE_NEW_ACCOUNT
				);
			}, 
			GameServicesAuthRpcSucceeded,
			LOGIN_START_NEW_GAME_CONFIRM,
			LOGIN_START_NEW_GAME_CANCEL);
	}
	
	private void BindChallengeResponseSucceeded()
	{
		GameServicesAuthRpcSucceeded();
	}
	
	private void BindChallengeResponseFailed(string failure) 
	{
		this.LogError("BindChallengeResponseFailed() Auth failure: " + failure);
	}
	
	/// <summary>
	/// The authentication object is captured before ResetForReauth and set back afterwards, so the
	/// new login's conflict list survives the reset.
	/// </summary>
	private void SwitchAcctYes() 
	{
		this.Log("Switch confirmed");
		AuthenticationDO authDo = _domain.Authentication;
		
		_domain.ResetForReauth();
		_globalUi.Shutdown();
		
		_domain.SetAuthenticationDO(authDo);
			
		CheckConflictingPlayers();
	}
	/// <summary>
	/// Declining the switch logs out, tears everything down and continues as a guest, whether or
	/// not the logout succeeded, since Completed is used.
	/// </summary>
	private void SwitchAcctNo()
	{
		this.Log ("Switch CANCELLED");
		Services.LogOutUser(
			new ServiceActions(forceEvenIfOffline: true, forceEvenIfAvailable: true, forceEvenIfBusy: true)
			{
				Completed = () => 
				{
					_globalUi.Shutdown();
					_domain.ResetForReauth();

					GuestAuthenticate();
				}
			}
		);
	}
	
	private void CheckConflictingPlayers()
	{
		this.Log("CheckConflictingPlayers count=" + _domain.Authentication.ConflictingPlayers.Count);
		// Two or more accounts open the picker. Zero or one continues to the Facebook check.
		if(_domain.Authentication.ConflictingPlayers.Count > 1)
		{
			LoadConflictResolutionScreen();
		}
		else
		{
			CheckFacebookConnection();
		} 
	}

	/// <summary>
	/// The Facebook connect prompt appears only outside an FTUE script, when Facebook is not
	/// authenticated and the plugin asks for it. Otherwise the player loads directly.
	/// </summary>
	private void CheckFacebookConnection()
	{
		if (!_ftueManager.IsFtueScriptInPlay() &&
            !_gameServicePlugin.HasFacebookBeenAuthenticated &&
            _gameServicePlugin.ShouldPromptFacebookLogin)
		{
			PromptConnectFacebook();
		}
		else
		{
			GetPlayerCombined();
		}
	}

	/// <summary>
	/// Returns the first squad that has a giant unit or any occupied cell, or null when every squad
	/// is empty.
	/// </summary>
	Protos.Squad GetFirstSquadWithUnitsInAccount(Protos.PlayerResponse conflictingAccount)
	{
		foreach (Protos.Squad squad in conflictingAccount.Squad)
		{
			if (!string.IsNullOrEmpty(squad.GiantUnitId))
			{
				return squad;	
			}

			foreach (Protos.SquadCell cell in squad.Cell)
			{
				if (!string.IsNullOrEmpty(cell.UnitId))
				{
					return squad;	
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Finds the roster unit by ID; the loop does not stop, so the last match wins. It then looks
	/// up the definition, builds the slot data, and adds the thumbnail name to the load list once.
	/// Any miss returns null and leaves the slot empty.
	/// </summary>
	private LoginPopupView.ConflictResolutionSquadSlotData AddUnitResourceWithIdToList(List<string> unitIconNames, Protos.PlayerResponse player, string unitID)
	{
		if (string.IsNullOrEmpty(unitID))
		{
			return null;
		}

		Protos.Unit rosterUnit = null;
		foreach (Protos.Unit unit in player.Unit)
		{
			if (unit.Id.Equals(unitID)) { rosterUnit = unit; }
		}

		if (rosterUnit == null)
		{
			this.LogError("While creating account conflict resolution screen, we could not find a unit definition for unit ID " + unitID + " for player " + player.Name + " (player ID is " + player.Id + ")");
			return null;
		}

		UnitDefinitionDO unitDef = _domain.UnitDefinitions.FindUnitDefinition(rosterUnit.DefinitionId);
		if (unitDef == null)
		{
			this.LogError("While creating account conflict resolution screen, we could not find a unit definition ID " + rosterUnit.DefinitionId + " for player " + player.Name + " (player ID is " + player.Id + ")");
			return null;
		}

		ConflictResolutionSquadSlotData result = new ConflictResolutionSquadSlotData(unitDef, rosterUnit);

		if (unitIconNames.Contains(unitDef.ThumbImage))
		{
			// unit icon already in list of icons to load
			return result;
		}
		else
		{
			unitIconNames.Add(unitDef.ThumbImage);
		}

		return result;
	}

	/// <summary>
	/// Darkens and blocks the screen, fills the layouts from the conflicting players, queues icon
	/// loads, and populates the panels once the smart-object pool is ready.
	/// </summary>
	private void LoadConflictResolutionScreen()
	{
		BlockInput(null, BusyOverlay.BusyOverlayMode.darkenedScreen, 0f, null);

		_conflictResolutionSquadLayouts = new ConflictResolutionSquadLayouts();

		List<string> uniqueIconsList = new List<string>();
		int i = 0;
		foreach (Protos.PlayerResponse conflictingPlayer in _domain.Authentication.ConflictingPlayers)
		{
			_conflictResolutionSquadLayouts.player[i].playerLevel = conflictingPlayer.Level;
			_conflictResolutionSquadLayouts.player[i].playerName = conflictingPlayer.Name;
			// FirstOrDefault gives 0 when the inventory has no item of that currency.
			_conflictResolutionSquadLayouts.player[i].CoinsValue = conflictingPlayer.Inventory.Item.Where((item) => {return item.Id == DataEnums.CURRENCY_TYPE_COINS;}).Select((item) => item.Quantity).FirstOrDefault();
			_conflictResolutionSquadLayouts.player[i].GemsValue = conflictingPlayer.Inventory.Item.Where((item) => {return item.Id == DataEnums.CURRENCY_TYPE_GEMS;}).Select((item) => item.Quantity).FirstOrDefault();

			Protos.Squad squadWithUnits = GetFirstSquadWithUnitsInAccount(conflictingPlayer);

			if (squadWithUnits != null)
			{
				_conflictResolutionSquadLayouts.player[i].squadUnitData[(int)SquadSlots.LeaderSlot] = AddUnitResourceWithIdToList(uniqueIconsList, conflictingPlayer, squadWithUnits.GiantUnitId);

				foreach (Protos.SquadCell cell in squadWithUnits.Cell)
				{
					// Cells map row-major into a two-wide grid. For example, (0,0) goes to 0,
					// (1,0) to 1 and (1,1) to 3.
					_conflictResolutionSquadLayouts.player[i].squadUnitData[cell.X + cell.Y * 2] = AddUnitResourceWithIdToList(uniqueIconsList, conflictingPlayer, cell.UnitId);
				}
			}

			++i;
		}

		// Icon loads are asynchronous. Icons that finish before the panels exist reach them
		// through the resource list passed to Configure, and later ones through the loaded
		// callback.
		foreach (string icon in uniqueIconsList)
		{
			ResourceCache.Instance.GetResource(icon, OnConflictResolutionUnitIconLoaded, null, null);
		}

		SmartObjectPool.GetOrCreateSmartObjectPool(ACCOUNT_DETAILS_SMART, (SmartObjectPool pool) =>
		{
			_accountDetailsSmartObjectPool = pool;
			PopulateConflictResolutionWindow();
		});
	}

	/// <summary>
	/// Keeps the handle for cleanup and pushes the texture to every existing panel, which picks the
	/// slots that use it.
	/// </summary>
	private void OnConflictResolutionUnitIconLoaded(ResourceHandle resource, List<object> payload)
	{
		_conflictResolutionResources.Add(resource);

		foreach (ConflictSmartElements element in _accountConflictResolutionGeneratedSmartElements)
		{
			element.SetIconForSquadSlots(resource.Get() as Texture2D);
		}
	}

	/// <summary>
	/// Unblocks the darkened screen and creates one pooled panel per account. The accept button
	/// stays passive until a side is picked, and then the picker is shown.
	/// </summary>
	private void PopulateConflictResolutionWindow()
	{
		UnblockInput();

		for (int i = 0; i < MAX_CONFLICTING_ACCOUNTS_ON_AUTH; ++i)
		{
			iGUI.iGUIContainer container = (i == 0) ? Elements.ConflictResolve_LHSContainer : Elements.ConflictResolve_RHSContainer;
			GameObject accountDetailsSmartGO = _accountDetailsSmartObjectPool.GetElement();
			ConflictSmartElements accountDetailsSmart = SmartObjectUtil.PushListItemWithAllocatedElement<ConflictSmartElements>(container, accountDetailsSmartGO);

			accountDetailsSmart.Configure(_conflictResolutionResources, _conflictResolutionSquadLayouts.player[i]);

			_accountConflictResolutionGeneratedSmartElements.Add(accountDetailsSmart);

			container.refreshRect();
		}

		Elements.ConflictResolve_AcceptButton.passive = true;

		SetUIMode(UIMode.AccountConflictResolution);
	}

	private void SelectLeftAccountForResolve(iGUI.iGUIElement caller = null)
	{
		SelectAccountForResolve(true);
	}

	private void SelectRightAccountForResolve(iGUI.iGUIElement caller = null)
	{
		SelectAccountForResolve(false);
	}

	/// <summary>
	/// Only the picked side gets its outline and filled check. The accept button becomes active
	/// after the first pick.
	/// </summary>
	private void SelectAccountForResolve(bool isLeft)
	{
		_resolveAccountConflictWithLeftAccount = isLeft;

		Elements.ConflictResolve_LHSSelectionOutlineImage.setOpacity(isLeft ? 1.0f : 0.0f);
		Elements.ConflictResolve_RHSSelectionOutlineImage.setOpacity(isLeft ? 0.0f : 1.0f);
		Elements.ConflictResolve_LHSCheckImageEmpty.setEnabled(!isLeft);
		Elements.ConflictResolve_LHSCheckImageFilled.setEnabled(isLeft);
		Elements.ConflictResolve_RHSCheckImageEmpty.setEnabled(isLeft);
		Elements.ConflictResolve_RHSCheckImageFilled.setEnabled(!isLeft);

		Elements.ConflictResolve_AcceptButton.passive = false;
	}

	private void ConfirmAccountResolve(iGUI.iGUIElement caller = null)
	{
		// Made passive at once so a second press cannot start another link.
		Elements.ConflictResolve_AcceptButton.passive = true;

		if (_resolveAccountConflictWithLeftAccount)
		{
			LinkAcctLHS();
		}
		else
		{
			LinkAcctRHS();
		}
	}

	/// <summary>
	/// Keeps account 0 and orphans account 1, sending the linked and orphaned telemetry before the
	/// link call. LinkAcctRHS mirrors this with the indexes swapped.
	/// </summary>
	private void LinkAcctLHS()
	{
		_orphanedPlayerID = _domain.Authentication.ConflictingPlayers[1].Id;
		_linkedPlayerID = _domain.Authentication.ConflictingPlayers[0].Id;
		_linkedPlayerName = _domain.Authentication.ConflictingPlayers[0].Name;
		SendAccountLinkedTelemetry(_domain.Authentication.ConflictingPlayers[1].SynergyId, _domain.Authentication.ConflictingPlayers[0].SynergyId, _linkedPlayerID);
		SendObveRixAccountOrphanedTelemetry(_orphanedPlayerID, _linkedPlayerID);
		LinkAccount();
	}

	private void LinkAcctRHS()
	{
		_orphanedPlayerID = _domain.Authentication.ConflictingPlayers[0].Id;
		_linkedPlayerID = _domain.Authentication.ConflictingPlayers[1].Id;
		_linkedPlayerName = _domain.Authentication.ConflictingPlayers[1].Name;
		SendAccountLinkedTelemetry(_domain.Authentication.ConflictingPlayers[0].SynergyId, _domain.Authentication.ConflictingPlayers[1].SynergyId, _linkedPlayerID);
		SendObveRixAccountOrphanedTelemetry(_orphanedPlayerID, _linkedPlayerID);
		LinkAccount();
	}
	
	/// <summary>
	/// Links the chosen account through the plugin. Retries from LinkFailed reuse the same stored
	/// IDs.
	/// </summary>
	private void LinkAccount()
	{	
		_gameServicePlugin.LinkAccount(LinkSuccess, LinkFailed, _linkedPlayerID, _orphanedPlayerID);
	}
	
	private void SendAccountLinkedTelemetry(string orphanedSynergyID, string linkedSynergyID, string obverixAccountId)
	{
		_synergyProxy.SendRequiredTelemetryEvent((int)SynergyEventId.GAME_ACCOUNT_LINKED,
		                                     SynergyTrackingEventKey.SYNERGY_KEY_DETAIL_01, orphanedSynergyID,
		                                     SynergyTrackingEventKey.SYNERGY_KEY_DETAIL_01, linkedSynergyID,
		                                     SynergyTrackingEventKey.SYNERGY_KEY_DETAIL_01, obverixAccountId);
	}
	
	private void SendObveRixAccountOrphanedTelemetry(string oldObverixID, string newObverixId)
	{
		_synergyProxy.SendRequiredTelemetryEvent((int)SynergyEventId.GAME_ACCOUNT_ORPHANED,
		                                     SynergyTrackingEventKey.SYNERGY_KEY_DETAIL_01, oldObverixID,
		                                     SynergyTrackingEventKey.SYNERGY_KEY_DETAIL_01, newObverixId,
		                                     SynergyTrackingEventKey.SYNERGY_KEY_NONE, string.Empty);
	}
	
	/// <summary>
	/// A successful link goes straight to loading the combined player, which also applies the
	/// linked name.
	/// </summary>
	private void LinkSuccess() 
	{
		this.Log ("LinkFacebook() -- success ");

		GetPlayerCombined();
	}
	
	/// <summary>
	/// Each failure increments the counter. With a limit of 3, the first two failures retry at
	/// once, and the third resets the counter, unblocks input and shows the message, whose OK
	/// returns to the login buttons.
	/// </summary>
	private void LinkFailed(string message)
	{
		this.LogError("LinkFacebook() Auth failure: " + message);

        _facebookAuthRetryCount += 1;

        if (_facebookAuthRetryCount < MAX_FACEBOOK_AUTH_RETRIES)
        {
            LinkAccount();
        }
        else
        {
            _facebookAuthRetryCount = 0;
            UnblockInput();

		_messageManager.ShowMessage( _localizationManager.Localize(FB_LINK_ACCOUNT_FAILED_TITLE_LOC_STRING), 
            _localizationManager.Localize(FB_LINK_ACCOUNT_FAILED_MESSAGE_LOC_STRING),
            	() => 
		    	{
					AudioPoolSystem.Instance.PlayUIButtonClick();
					SetUIMode(UIMode.Login);
            	}, string.Empty);
        }
	}
	#endregion

	#region Guest Management
	/// <summary>
	/// Ends the blocked input left by the AsyncBlockInput-wrapped guest button once retries are
	/// exhausted.
	/// </summary>
	private void OnGuestAuthError()
	{
		UnblockInput();
	}
	
	/// <summary>
	/// An existing guest session skips straight to loading the player. Otherwise it ensures a name,
	/// then authenticates with the Facebook type when the plugin holds a Facebook session outside
	/// web player mode, or as a guest with the stored name.
	/// </summary>
	public void GuestAuthenticate()
	{
		// If already authenticated as guest, then skip auth step
		if (_domain.Authentication.AuthId != null && _domain.Authentication.IsGuest)
		{
            this.Log("Already authenticated as guest...");
			GetPlayerCombined();
		}
		else
		{
			if (string.IsNullOrEmpty (_guestUserName))
			{
				_guestUserName = GetRandomDACharName();
				_localPrefs.SetSharedString(GUEST_USER_NAME_KEY, _guestUserName);
			}
            if (!WebPlayerSettings.IsWebPlayerMode &&
                _gameServicePlugin.HasFacebookBeenAuthenticated)
            {
                this.Log("Doing facebook auth call...");
                Services.AuthenticateUser(
                    new ServiceActions(forceEvenIfOffline: true, forceEvenIfAvailable: true, forceEvenIfBusy: true)
                    {
                        Succeeded = FacebookAuthSucceeded,
                        Failed = GuestAuthFailed
                    },
                    AuthenticationService.AuthType.Facebook, ""
                );
			}
			else
			{
				
                this.Log("Doing guest auth call...");
				Services.AuthenticateUser(
					new ServiceActions(forceEvenIfOffline: true, forceEvenIfAvailable: true, forceEvenIfBusy: true)
					{
						Succeeded = GuestAuthSucceeded,
						Failed = GuestAuthFailed
					},
					AuthenticationService.AuthType.Guest, _guestUserName
				);
			}
		}
	}

	/// <summary>
	/// Each failure picks a new random name and tries again until the retry limit is hit. After
	/// that, the message's OK only plays the click sound.
	/// </summary>
	private void GuestAuthFailed(string message) 
	{
		this.LogError("GuestAuthFailed() Auth failure: " + message);
		
		_guestAuthRetryCount += 1;
		
		if(_guestAuthRetryCount < MAX_GUEST_AUTH_RETRIES) {
			_guestUserName = GetRandomDACharName();
			_localPrefs.SetSharedString(GUEST_USER_NAME_KEY, _guestUserName);
			
			GuestAuthenticate();
		} else {
			OnGuestAuthError();
			_messageManager.ShowMessage( _localizationManager.Localize(GUEST_AUTH_FAILED_TITLE_LOC_STRING), 
				_localizationManager.Localize(GUEST_AUTH_FAILED_MESSAGE_LOC_STRING), HandleCancelPressed , string.Empty);
		}
	}

	/// <summary>
	/// Guest success records GUEST and goes to the Facebook prompt check, bypassing the conflict
	/// check.
	/// </summary>
	private void GuestAuthSucceeded() 
	{
		PreviousAuthType = AuthType.GUEST;

		CheckFacebookConnection();
	}

	/// <summary>
	/// Facebook-type success also records GUEST but goes through the conflict check first, which
	/// then leads to the Facebook check.
	/// </summary>
	private void FacebookAuthSucceeded()
	{
		PreviousAuthType = AuthType.GUEST;

		CheckConflictingPlayers();
	}
		
	#endregion

	#region Misc
	/// <summary>
	/// With the FTUE incomplete, builds outside production or with skipping allowed ask whether to
	/// start or continue it; otherwise it continues directly. With the FTUE complete, achievements
	/// are synced and MainInitState is entered with the transition-driven parameters.
	/// </summary>
	private void LeaveLogin()
	{
		if (!_domain.Player.FTUEComplete)
		{
			//start the FTUE
			_ftueManager.Suspended = false;
			if(_client.GetEnvironment() != GameEnvironment.PROD || _domain.Settings.AllowSkipFtue)
			{
				string confirmNewAccountText = "";
				// FTUEStep 0 means the tutorial has not started, so the question asks to start
				// rather than continue.
				if(_domain.Player.FTUEStep == 0)
				{
					confirmNewAccountText = "Do you wish to start the tutorial?";
				}
				else
				{
					confirmNewAccountText = "Do you wish to continue the tutorial?";
				}
				_messageManager.ShowConfirmMessage(string.Empty, 
					confirmNewAccountText, ContinueFtue, AbortFtue,
				"CONFIRM_DIALOG_YES", "CONFIRM_DIALOG_NO");
				UnblockInput();
			}
			else
			{
				ContinueFtue();
			}
		}
		else
		{	
			_missionsHelper.SyncNativeAchievements();

			Hashtable param = new Hashtable();
			if (HasTransitionInfoItem(FTUE_COMPLETE_KEY))
			{
				FtueRequiredGameStates restorFtueState = FtueRequiredGameStates.BattleMapGS;
				param.Add("RESTORE_FTUE_STATE", restorFtueState);
			}
			if (HasTransitionInfoItem(ENTER_INTO_THE_SETTINGS_IF_GPGS_LOGIN_IS_FAILED_KEY))
			{
				param.Add(ENTER_INTO_THE_SETTINGS_IF_GPGS_LOGIN_IS_FAILED_KEY, true);
			}

			_stateController.EnterState<MainInitState>(param, BusyOverlay.BusyOverlayMode.rotatingTips);
			_ftueManager.Suspended = false;
		}
	}

	/// <summary>
	/// Fires the alliance finalize call with no callbacks, then aborts the FTUE and resumes the
	/// manager.
	/// </summary>
	public void AbortFtue()
	{
		_finalizeFacebookAlliancesService.Call(new ServiceActions(forceEvenIfOffline: true, forceEvenIfAvailable: true, forceEvenIfBusy: true), new Protos.FinalizeFacebookAlliancesRequest());
		_ftueManager.AbortFtue(true, FtueFunnelEnd.Regular);
		_ftueManager.Suspended = false;
	}
	
	public void Reauthenticate()
	{
		Reauthenticate(_wasGuestOnEnter);
	}

	/// <summary>
	/// Resets domain state and tears down the global UI before authenticating, so the next login
	/// starts with nothing loaded.
	/// </summary>
	public void Reauthenticate(bool asGuest)
	{
		// If switch is confirmed then shutdown everything. cancel current service calls, set back to the NONE state (nothing loaded)
		_domain.ResetForReauth();
		_globalUi.Shutdown();
		
		// if this player was guest and is switching to guest OR was NOT guest but is switching from really was guest to game services account
		if (asGuest)
		{
			GuestAuthenticate();
		}
		else
		{
			GameServicesAuthenticate();
		}
	}
	
	/// <summary>
	/// SetCurrentStep returns the game state the saved step requires. That state is passed as
	/// RESTORE_FTUE_STATE so MainInitState can resume there.
	/// </summary>
	public void ContinueFtue()
	{
		_ftueManager.Suspended = false;
		FtueRequiredGameStates restorFtueState = FtueRequiredGameStates.None;
		_ftueManager.EnableFtueFunnel = true;
		restorFtueState = _ftueManager.SetCurrentStep(_domain.Player.FTUEStep);
		
		Hashtable param = new Hashtable();
		param.Add("RESTORE_FTUE_STATE", restorFtueState);
		_stateController.EnterState<MainInitState>(param, BusyOverlay.BusyOverlayMode.disabled);
	}

	/// <summary>
	/// Outside web player mode this loads profile data into the loading screen, if that view can be
	/// obtained.
	/// </summary>
	private void ShowFBUserProfileBanner()
	{
		if ( !WebPlayerSettings.IsWebPlayerMode )
		{
			LoadingScreenView loadingScreenView = UIC.GetView<LoadingScreenView>(true);
			if (loadingScreenView != null)
			{
				loadingScreenView.LoadFBUserProfileData();
			}
		}
	}

	/// <summary>
	/// True when the player and its connected platforms exist and any of Game Center, Google Play
	/// or Guest is set. Otherwise the web player offers to import the mobile account.
	/// </summary>
	private bool IsWebPlayerLinkedWithMobileUserID()
	{
		bool result = true;

		//if user is not connected to either Game Center, Google Play or guest, is because the account has never been linked, and it needs to
		//open the popup dialog
		//"Import Account from Mobile Game" and "Game Settings will now carry over to Your Mobile Game!"
		return _domain.Player != null && _domain.Player.ConnectedPlatforms != null &&
				(_domain.Player.ConnectedPlatforms.GameCenter || _domain.Player.ConnectedPlatforms.GooglePlay || _domain.Player.ConnectedPlatforms.Guest == result);
	}

	/// <summary>
	/// Hides both web-player dialogs. Success reuses GetPlayerCombinedSucceeded, since the combined
	/// player was already fetched; failure fetches it again.
	/// </summary>
	private void WebPlayerFinalizeLoginFlow(bool success = true)
	{
		LogExtensions.Log(this, "WebPlayerFinalizeLoginFlow");

		//hide popups
		Elements.WebPlayerLoginContainer.enabled = false;
		Elements.WebPlayerSyncContainer.enabled = false;

		if (success)
		{
			GetPlayerCombinedSucceeded();
		}
		else
		{
			GetPlayerCombined();
		}
	}

	/// <summary>
	/// After web-player authentication, loads the combined player so that its connected platforms
	/// can be inspected.
	/// </summary>
	private void WebPlayerGameServicesAuthRpcSucceeded()
	{
		PrintServerAuthenticationResponce();

		Services.GetPlayer(
			new ServiceActions(forceEvenIfOffline: true, forceEvenIfAvailable: true, forceEvenIfBusy: true)
			{
				Failed = WebPlayerConnectedPlatformsResponseFailed,
				Succeeded = WebPlayerConnectedPlatformsResponseSucceeded
			},
			new PlayerRequest
			{ 
				Combined = true,
				StorePlatform = _client.GetStorePlatform(),
			}
		);
	}
	
	private void WebPlayerGameServicesAuthRpcFailed(string failure) 
	{
		LogExtensions.LogError(this, "WebPlayerGameServicesAuthRpcFailed failure: " + failure);
		MessageManager.Instance.ShowAuthFailedMessage();
	}

	private void WebPlayerConnectedPlatformsResponseSucceeded()
	{
		LogExtensions.Log(this, "WebPlayerConnectedPlatformsResponseSucceeded():\n\t Facebook=" + _domain.Player.ConnectedPlatforms.Facebook
			+ "\n\t Google=" + _domain.Player.ConnectedPlatforms.GooglePlay
			+ "\n\t Apple=" + _domain.Player.ConnectedPlatforms.GameCenter
			+ "\n\t Guest=" + _domain.Player.ConnectedPlatforms.Guest);

		// An unlinked account waits for the background localization download before showing the
		// import dialog. A linked one finishes after one frame, giving its images time to load.
		if (!IsWebPlayerLinkedWithMobileUserID())
		{	
			_platformSupportPlugin.WaitBackgroundLocalizationDownloadFinished(WebPlayerShowLoginDialog);
		}
		else
		{
			//original flow when state = login is OnFadeInComplete()
			//there is an additional wait from when this request succeeds and it gets to OnFadeInComplete() that makes the ccb images got loaded
			//we use this delay and waits for ccb images to be loaded on webplayer
			Injector.Instance.Get<CoroutineCreator>().DelayActionOneFrame(() => {WebPlayerFinalizeLoginFlow();});
		}		
	}

	private void WebPlayerShowLoginDialog()
	{
		Elements.WebPlayerLoginContainer.enabled = true;
		Elements.WebPlayerSyncCloseButton.enabled = true;
	}

	/// <summary>
	/// Confirming swaps to the sync dialog, whose close button reboots the app.
	/// </summary>
	private void OnWebPlayerLoginConfirmButtonClick(iGUI.iGUIElement caller)
	{
		Elements.WebPlayerLoginContainer.enabled = false;
		Elements.WebPlayerSyncContainer.enabled = true;		
	}
	
	private void OnWebPlayerLoginCancelButtonClick(iGUI.iGUIElement caller)
	{
		Elements.WebPlayerLoginContainer.enabled = false;		
		WebPlayerFinalizeLoginFlow();
	}

	/// <summary>
	/// Hides both dialogs and reboots one frame later through the coroutine helper.
	/// </summary>
	private void OnWebPlayerLoginSyncRestartAppButtonClick(iGUI.iGUIElement caller)
	{
		Elements.WebPlayerLoginContainer.enabled = false;		
		Elements.WebPlayerSyncContainer.enabled = false;		
	
		//need to reboot and come to login state
		Injector.Instance.Get<CoroutineCreator>().DelayActionOneFrame(() => {WebPlayerReboot();});
	}
	
	private void WebPlayerReboot()
	{
		LogExtensions.Log(this, "WebPlayerReboot()...");
		_lifecycleController.Reboot();	
	}

	/// <summary>
	/// If the platform lookup fails, the player is fetched again through the regular combined
	/// request.
	/// </summary>
	private void WebPlayerConnectedPlatformsResponseFailed(string failure)
	{
		WebPlayerFinalizeLoginFlow(false);
	}

	/// <summary>
	/// Logs the server authentication state, printing only whether each token is empty and never
	/// its value.
	/// </summary>
	private void PrintServerAuthenticationResponce()
	{
		LogExtensions.Log(this, "PrintServerAuthenticationResponce:" + "\n\t _domain.Authentication.AuthId = " + _domain.Authentication.AuthId + "\n\t _domain.Authentication.AuthToken\t = " + (string.IsNullOrEmpty(_domain.Authentication.AuthToken) ? "<empty>" : "<hidden>")
				+ "\n\t _domain.Authentication.BindChallenge = " + _domain.Authentication.BindChallenge + "\n\t _domain.Authentication.FbAuthToken = " + (string.IsNullOrEmpty(_domain.Authentication.FbAuthToken) ? "<empty>" : "<hidden>")
				+ "\n\t _domain.Authentication.IsGuest = " + _domain.Authentication.IsGuest + "\n\t _domain.Authentication.UserBindOption = " + _domain.Authentication.UserBindOption
				+ "\n\t _domain.Authentication.ConflictingPlayers.Count = " + _domain.Authentication.ConflictingPlayers.Count);					
	}

	#endregion
}
