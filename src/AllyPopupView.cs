/*
 * Drives the ally popup, which has three tabs: current allies, pending and received ally requests,
 * and ways to add allies by a typed ally code, a Facebook invite, email or SMS. Loading runs in
 * stages: UIC_LoadState fetches the ally list from Services, and UIC_LoadUIResources builds two
 * AllyListController instances and fetches the incentive icon. A Waiter fires the load callback
 * once both controllers and the incentive step have reported in. UIC_OnReadyToShow subscribes to
 * mission and email/SMS plugin events and wires the buttons, and UIC_Show picks the tab and fills
 * the labels; UIC_Hide and UIC_Destroy undo those subscriptions. Most server Succeeded handlers
 * end in UpdateUI, which repopulates both lists, refreshes the counts and may switch tab.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public class AllyPopupView : PopupView
{
    /// <summary>
    /// Resource keys for the list row prefabs. Both list controllers load ALLY_LIST_SMART in
    /// UIC_LoadUIResources, and LoadPrefabs requests both keys as one collection.
    /// </summary>
    public static readonly string ALLY_REQUEST_LIST_SMART = "ui.AllyRequestListSmart";
    public static readonly string ALLY_LIST_SMART = "AllyListSmart";
    private const int ALLYLIST_MAX_LINE_ITEMS = 400;
    /// <summary>
    /// TransitionInfo key read in UIC_Show. Its value must be one of the three tab keys below; any
    /// other value is logged, and UpdateUI then picks the tab itself.
    /// </summary>
    public const string OPEN_TAB_KEY = "AllyPopupView.OpenTabWhenViewOpens";
    public const string ALLY_LIST_TAB_KEY = "AllyPopupView.AllyListTab";
    public const string ADD_ALLY_TAB_KEY = "AllyPopupView.AddAllyTab";
    public const string ALLY_REQUESTS_TAB_KEY = "AllyPopupView.AllyRequestsTab";
    /// <summary>
    /// Localization keys passed to _localizationManager.Localize. The string values are lookup
    /// keys, not display text.
    /// </summary>
    private const string ALLY_BUTTON_LOC_STRING = "ALLY_BUTTON";
    private const string ALLY_ADD_FROM_CODE_BUTTON_LOC_STRING = "ALLY_ADD_FROM_CODE_BUTTON";
    private const string ALLY_ADD_BUTTON_LOC_STRING = "ALLY_ADD_BUTTON";
    private const string ALLY_ADD_SCREEN_INSTRUCTIONS_LOC_STRING = "ALLY_ADD_SCREEN_INSTRUCTIONS";
    private const string ALLY_ADD_TEXT_BOX_INSTRUCTIONS_LOC_STRING = "ALLY_ADD_TEXT_BOX_INSTRUCTIONS";
    private const string ALLY_CODE_MY_ALLY_CODE_LOC_STRING = "ALLY_CODE_MY_ALLY_CODE";
    private const string ALLY_COULD_NOT_GENERATE_YOUR_CODE_LOC_STRING = "ALLY_COULD_NOT_GENERATE_YOUR_CODE";
    private const string ALLY_REQUEST_BUTTON_LOC_STRING = "ALLY_REQUEST_BUTTON";
    private const string SOCIAL_HUB_TITLE_LOC_STRING = "SOCIAL_HUB_TITLE";
    private const string ALLY_NAME_LOC_STRING = "LEADERBOARD_NAME";
    private const string ALLY_RANK_LOC_STRING = "LEADERBOARD_RANK";
    private const string ALLY_TROPHIES_LOC_STRING = "LEADERBOARD_TROPHIES";
    private const string ALLY_INVITE_CTA_WITH_INCENTIVES_LOC_STRING = "ALLY_INVITE_CTA_WITH_INCENTIVES";
    private const string ALLY_CODE_INVITE_CTA_WITHOUT_INCENTIVES_LOC_STRING = "ALLY_CODE_INVITE_CTA_WITHOUT_INCENTIVES";
    private const string ALLY_INVITE_FACEBOOK_BUTTON_LOC_STRING = "ALLY_INVITE_FACEBOOK_BUTTON";
    private const string ALLY_INVITE_SMS_BUTTON_LOC_STRING = "ALLY_INVITE_SMS_BUTTON";
    private const string ALLY_INVITE_EMAIL_BUTTON_LOC_STRING = "ALLY_INVITE_EMAIL_BUTTON";
    private const string ALLY_INVITE_FACEBOOK_TITLE_TEXT_LOC_STRING = "ALLY_INVITE_FACEBOOK_TITLE_TEXT";
    private const string ALLY_INVITE_FACEBOOK_MESSAGE_TEXT_LOC_STRING = "ALLY_INVITE_FACEBOOK_MESSAGE_TEXT";
    private const string ALLY_INVITE_EMAIL_TITLE_TEXT_LOC_STRING = "ALLY_INVITE_EMAIL_TITLE_TEXT";
    private const string ALLY_INVITE_EMAIL_MESSAGE_TEXT_LOC_STRING = "ALLY_INVITE_EMAIL_MESSAGE_TEXT";
    private const string ALLY_INVITE_SMS_MESSAGE_TEXT_LOC_STRING = "ALLY_INVITE_SMS_MESSAGE_TEXT";
    private const string ALLY_CODE_INVITE_SMS_MESSAGE_TEXT = "ALLY_CODE_INVITE_SMS_MESSAGE_TEXT";
    private const string ALLY_CODE_INVITE_EMAIL_MESSAGE_TEXT = "ALLY_CODE_INVITE_EMAIL_MESSAGE_TEXT";
    private const string ALLY_INVITE_CONFIRM_TITLE_TEXT_LOC_STRING = "ALLY_INVITE_CONFIRM_TITLE_TEXT";
    private const string ALLY_INVITE_CONFIRM_MESSAGE_TEXT_LOC_STRING = "ALLY_INVITE_CONFIRM_MESSAGE_TEXT";
    private const string PRIVACY_POLICY_URL_LOC_STRING = "PP_URL";

    /// <summary>
    /// Title and message key pairs, one pair per AllyCodeRedemptionStatus, chosen in
    /// ShowAllyCodeRedemptionStatusMessage. The generic error reuses the connection error strings,
    /// and ListFullWarning also shows the full-list pair.
    /// </summary>
    private const string ALLY_CODE_REDEEM_STATUS_SUCCESS_TITLE_LOC_STRING = "ALLY_REQUEST_SENT_TITLE_TEXT";
    private const string ALLY_CODE_REDEEM_STATUS_SUCCESS_MESSAGE_LOC_STRING = "ALLY_CODE_REQUEST_SENT_MESSAGE_TEXT";

    private const string ALLY_CODE_REDEEM_STATUS_GENERIC_ERROR_TITLE_LOC_STRING = "CONNECTION_ERROR_TITLE";
    private const string ALLY_CODE_REDEEM_STATUS_GENERIC_ERROR_MESSAGE_LOC_STRING = "CONNECTION_ERROR_MESSAGE";

    private const string ALLY_CODE_REDEEM_STATUS_YOURLISTFULL_TITLE_LOC_STRING = "ALLY_LIST_FULL_WARNING_TITLE";
    private const string ALLY_CODE_REDEEM_STATUS_YOURLISTFULL_MESSAGE_LOC_STRING = "ALLY_LIST_FULL_WARNING_MESSAGE";

    private const string ALLY_CODE_REDEEM_STATUS_ALLYNOTFOUND_TITLE_LOC_STRING = "ALLY_CODE_REDEEM_STATUS_ALLYNOTFOUND_TITLE";
    private const string ALLY_CODE_REDEEM_STATUS_ALLYNOTFOUND_MESSAGE_LOC_STRING = "ALLY_CODE_REDEEM_STATUS_ALLYNOTFOUND_MESSAGE";

    private const string ALLY_CODE_REDEEM_STATUS_ALREADYANALLY_TITLE_LOC_STRING = "ALLY_CODE_REDEEM_STATUS_ALREADYANALLY_TITLE";
    private const string ALLY_CODE_REDEEM_STATUS_ALREADYANALLY_MESSAGE_LOC_STRING = "ALLY_CODE_REDEEM_STATUS_ALREADYANALLY_MESSAGE";

    private const string ALLY_CODE_REDEEM_STATUS_YOUSENTREQUEST_TITLE_LOC_STRING = "ALLY_CODE_REDEEM_STATUS_YOUSENTREQUEST_TITLE";
    private const string ALLY_CODE_REDEEM_STATUS_YOUSENTREQUEST_MESSAGE_LOC_STRING = "ALLY_CODE_REDEEM_STATUS_YOUSENTREQUEST_MESSAGE";

    private const string ALLY_CODE_REDEEM_STATUS_THEYSENTREQUEST_TITLE_LOC_STRING = "ALLY_CODE_REDEEM_STATUS_THEYSENTREQUEST_TITLE";
    private const string ALLY_CODE_REDEEM_STATUS_THEYSENTREQUEST_MESSAGE_LOC_STRING = "ALLY_CODE_REDEEM_STATUS_THEYSENTREQUEST_MESSAGE";

    private const string FACEBOOK_INVITE_SUCCESS_MESSAGE_LOC_STRING = "FACEBOOK_INVITE_SUCCESS_MESSAGE";

    /// <summary>
    /// Label keys for the Facebook and ally code subpages that SetAddAlliesPage switches between.
    /// </summary>
    private const string INVITE = "INVITE_1";
    private const string CONNECT = "CONNECT_1";
    private const string MORE = "MORE_1";
    private const string BACK = "BACK_1";
    private const string INVITE_A_FACEBOOK_FRIEND = "INVITE_A_FACEBOOK_FRIEND";
    private const string CONNECT_TO_FACEBOOK_TO_INVITE = "CONNECT_TO_FACEBOOK_TO_INVITE";
    private const string LEARN_MORE_WAYS_TO_INVITE = "LEARN_MORE_WAYS_TO_INVITE";
    private const string CONNECT_AND_BATTLE_WITH_FACEBOOK_FRIENDS = "CONNECT_AND_BATTLE_WITH_FACEBOOK_FRIENDS";
    private const string FB_INVITE_FRIENDS_EXPLINATION = "FB_INVITE_FRIENDS_EXPLINATION";
    /// <summary>
    /// Query parameter prefix that HandleFacebookInvitationCompleted looks for to treat a dialog
    /// result as a success.
    /// </summary>
    private const string ALLY_INVITE_FACEBOOK_REQUEST_PARAM = "request";

    //Dialogs
    private const string FB_INVITE_FRIENDS_DIALOG_MESSAGE = "FB_INVITE_FRIENDS_DIALOG_MESSAGE";
    /// <summary>
    /// Splitting a URI query on both characters also separates the leading '?'. For example,
    /// ?request=1&amp;to=2 yields an empty string, request=1 and to=2.
    /// </summary>
    private static readonly char[] FACEBOOK_DIALOG_RESULT_URI_SPLIT_CHARS = new char[] { '?', '&' };

    //market incentive message
    private const string INCENTIVE_REWARD_FORMAT = "+{0:N0}";

    /// <summary>
    /// Shortest code ValidateAllyCode accepts once dashes and spaces are stripped. The upper bound
    /// is read from config at validation time.
    /// </summary>
    private const int minAllyCodeLength = 9;

    /// <summary>
    /// Orders requests for SortAllyRequestsByType: received requests go first and expired requests
    /// go last. Every other pair compares as equal, so the stable OrderBy keeps those pairs in
    /// their input order.
    /// </summary>
    protected class AllyRequestComparer : IComparer<AllyDO>
    {
        public int Compare(AllyDO x, AllyDO y)
        {
            if (x.AllyStatus == y.AllyStatus)
            {
                return 0;
            }

            // If x is RECEIVED and y is SENT, the result is -1, so x comes first. If x is SENT and
            // y is EXPIRED, the result is also -1, so the expired one sinks.
            if (x.AllyStatus == AllyStatus.REQUEST_RECEIVED || y.AllyStatus == AllyStatus.REQUEST_EXPIRED)
            {
                return -1;
            }
            else if (x.AllyStatus == AllyStatus.REQUEST_EXPIRED || y.AllyStatus == AllyStatus.REQUEST_RECEIVED)
            {
                // This mirrors the branch above: if x is SENT and y is RECEIVED, the result is 1,
                // which moves the received request ahead.
                return 1;
            }
            else
            {
                // Reached only when neither side is RECEIVED or EXPIRED, for example ALLIED
                // against SENT.
                return 0;
            }
        }
    }

    /// <summary>
    /// Add Allies subpage last shown (0 for Facebook, 1 for ally code). SetAddAlliesPage records
    /// it, and UIC_Show restores it for this same instance.
    /// </summary>
    private int lastAllyPageViewed = 0;
    /// <summary>
    /// Result of ValidateAllyCode. Only Ok makes the redeem button active.
    /// </summary>
    protected enum AllyCodeEntryErrorCode
    {
        Ok,
        TooLong,
        TooShort,
        NotAllNumbers,
        ThisIsYourCode
    };
    /// <summary>
    /// Outcomes of an add-ally attempt. Each maps to a title and message pair in
    /// ShowAllyCodeRedemptionStatusMessage.
    /// </summary>
    protected enum AllyCodeRedemptionStatus
    {
        Success,
        GenericError,
        YourListIsFull,
        AllyNotFound,
        AlreadyAnAlly,
        YouAlreadySentRequest,
        TheyHaveSentRequest
    }

    /// <summary>
    /// Injected dependencies. UIC_Destroy sets _emailAndSmsPlugin to null after removing its
    /// listeners.
    /// </summary>
    [Inject]
    private AudioPoolSystem _audioPoolSystem;

    [Inject]
    private MissionsHelper _missionsHelper;

    [Inject]
    private IEmailAndSmsPlugin _emailAndSmsPlugin;

    [Inject]
    private PrototypeSynergyService _synergyProxy;

    [Inject]
    private IGameServicePlugin _gameServicePlugin;

    [Inject]
    private IPlatformSupportPlugin _platformSupportPlugin;

    /// <summary>
    /// Opponent id saved by OnBattleButtonClicked and read by EnemyPlayerCallback, because the
    /// service success delegate takes no arguments.
    /// </summary>
    private string _selectedPlayerId = string.Empty;
    /// <summary>
    /// Kept so that UIC_Destroy can release it. Only LoadPrefabs' success path fills it.
    /// </summary>
    private ResourceCollection _resources;

    /// <summary>
    /// Handle for the incentive icon. UIC_Destroy releases it.
    /// </summary>
    private ResourceHandle _inviteIncentive;

    /// <summary>
    /// Holds back the UIC_LoadUIResources callback until both list controllers and the incentive
    /// step have reported in.
    /// </summary>
    private Waiter _loadUIResourcesWaiter;

    /// <summary>
    /// Ally chosen for removal. It is kept here between OnRemoveAllyRequest and
    /// OnRemoveAllyConfirm, because the confirm dialog's callback takes no arguments.
    /// </summary>
    private AllyDO _allyAwaitingConfirm = null;
    /// <summary>
    /// Zero-based position of the player in the ally ranking. FillPlayerLeaderboardFields shows it
    /// plus one.
    /// </summary>
    private int _playerLeaderboardPosition = 0;

    /// <summary>
    /// Share channel of the invite in progress. HandleInvitationSuccess reads it for telemetry, and
    /// the cancel/fail path resets it to NONE.
    /// </summary>
    private Protos.ShareType _clickedIncentiveShareType = Protos.ShareType.NONE;

    /// <summary>
    /// Two controllers over the same row prefab. They differ only in their target list box and in
    /// the statuses they show.
    /// </summary>
    private AllyListController _allyListController;
    private AllyListController _allyRequestListController;

    /// <summary>
    /// Busy overlay shown while an email or SMS compose dialog is open. The plugin's success,
    /// cancel and fail listeners hide it.
    /// </summary>
    private BusyOverlay _inviteCC = new BusyOverlay();

    /// <summary>
    /// Mission ids from the latest MissionStatusUpdatedEvent. UnlockAchievements consumes them in
    /// UIC_Hide.
    /// </summary>
    private List<string> _updatedMissionIds = null;

    public AllyPopupView ()
    {
    }

    /// <summary>
    /// Casts the base element holder to this popup's element set; all UI access in this class goes
    /// through it.
    /// </summary>
    private AllyPopupElements Elements
    {
        get { return (AllyPopupElements) _elements; }
    }

    public override bool UIC_Initialize(UIC_Callback callback)
    {
        // The prefab name is set first so that it is in place when the base initializer runs.
        SetPrefab("AllyPopupV");
        return base.UIC_Initialize(callback);
    }

    /// <summary>
    /// Tears down what loading and showing set up. It releases the resource collection and the
    /// incentive icon, resets both controllers and empties both list boxes. It then removes the
    /// same seven plugin listeners that UIC_OnReadyToShow added. Each step has its own null check,
    /// so teardown still runs if loading stopped partway.
    /// </summary>
    public override bool UIC_Destroy(UIC_Callback callback)
    {
        if (_resources != null)
        {
            _resources.ReleaseAll();
            _resources = null;
        }

        if (_inviteIncentive != null)
        {
            _inviteIncentive.Release();
            _inviteIncentive = null;
        }

        if (_allyListController != null)
        {
            _allyListController.Reset();
        }

        if (_allyRequestListController != null)
        {
            _allyRequestListController.Reset();
        }

        if (this.Elements.AllyPopup_MainListBox != null) { this.Elements.AllyPopup_MainListBox.removeAll(); }
        if (this.Elements.AllyPopup_AllyRequestList != null) { this.Elements.AllyPopup_AllyRequestList.removeAll(); }

        if (_emailAndSmsPlugin != null)
        {
            _emailAndSmsPlugin.DeregisterEmailSentEventListener(HandleInvitationSuccessNoResult);
            _emailAndSmsPlugin.DeregisterEmailFailedEventListener(HandleInvitationCancelledOrFailedNoResult);
            _emailAndSmsPlugin.DeregisterEmailCancelledEventListener(HandleInvitationCancelledOrFailedNoResult);
            _emailAndSmsPlugin.DeregisterEmailSavedEventListener(HandleInvitationCancelledOrFailedNoResult);

            _emailAndSmsPlugin.DeregisterTextMessageSentEventListener(HandleInvitationSuccessNoResult);
            _emailAndSmsPlugin.DeregisterTextMessageCancelledEventListener(HandleInvitationCancelledOrFailedNoResult);
            _emailAndSmsPlugin.DeregisterTextMessageFailedEventListener(HandleInvitationCancelledOrFailedNoResult);

            // Cleared after deregistering, so the null check above skips this block on any later
            // call.
            _emailAndSmsPlugin = null;
        }

        return base.UIC_Destroy(callback);
    }

    /// <summary>
    /// Fetches the ally list and reports success or failure through the caller's callback. Timeouts
    /// are retried and errors are shown to the user. The base call gets null, so from here the
    /// callback is only invoked by the service result.
    /// </summary>
    public override bool UIC_LoadState(UIC_Callback callback)
    {
        Services.GetAllyList(new ServiceActions()
        {
            Succeeded = () =>
            {
                callback(this, true);
            },
            Failed = (string msg) =>
            {
                callback(this, false);
            },
            ShowMessageToUserOnError = true,
            RetryOperationOnTimeout = true
        }
        );
        return base.UIC_LoadState(null);
    }

    public override bool UIC_LoadUIResources(UIC_Callback callback = null)
    {
        // The base is also given null; if it fails, none of the loading below starts.
        if (!base.UIC_LoadUIResources (null))
        {
            return false;
        }

        // The Waiter expects OnListControllerReady twice, once per list controller, and
        // PopulateIncentives once. OnFinished then reports success to the caller, so this method
        // itself returns true before loading is done.
        _loadUIResourcesWaiter = new Waiter ();
        _loadUIResourcesWaiter.Wait (OnListControllerReady, 2)
                              .Wait (PopulateIncentives)
                              .OnFinished (delegate {
            if (callback != null)
            {
                callback(this, true);
            }
        });

        // When incentives exist, the icon is fetched and PopulateIncentives runs from its load
        // callback. Otherwise the incentive step is marked done at once so that the Waiter is not
        // held up.
        if (_domain.Player.ViralIncentives != null && _domain.Player.ViralIncentives.Count > 0)
        {
            if (_domain.Player.ViralIncentives.Count > 1)
            {
                this.LogWarning("There are " + _domain.Player.ViralIncentives.Count + "incentives available but we can only show 1 here.");
            }

            // Only the first entry of the incentives dictionary is used; its key is an inventory
            // id that maps to an icon name. Dictionary enumeration order is not defined, so when
            // there are several entries, which one is chosen is not fixed.
            Dictionary<int, int>.Enumerator IncentivesEnumerator = _domain.Player.ViralIncentives.GetEnumerator();
            IncentivesEnumerator.MoveNext();
            int inventoryId = IncentivesEnumerator.Current.Key;
            string iconName = CurrencyEnumHelper.GetIconFromInventoryId(inventoryId, true);

            _resourceCache.GetResource (iconName,
                delegate(ResourceHandle handle, List<object> extraPayload)
                {
                    _inviteIncentive = handle;
                    PopulateIncentives();
                },
                null,
                delegate(ResourceError error, List<object> extraPayload)
                {
                    // A failed icon load logs the error and leaves for the main screen.
                    this.LogError("Couldn't get incentive reward texture " + error);
                    _stateController.EnterState<MainScreenState> (null, BusyOverlay.BusyOverlayMode.darkenedScreen, 0.0f, "CLICKCATCHER_WAIT");
                }
            );
        }
        else
        {
            _loadUIResourcesWaiter.Called(PopulateIncentives);
        }

        // The main list shows only ALLIED entries. Both controllers share the same row callbacks.
        _allyListController = new AllyListController();
        _allyListController.LoadResource(ALLY_LIST_SMART, delegate {
            _allyListController.Initialize(_domain
                                            ,_localizationManager
                                            ,Elements.AllyPopup_MainListBox
                                            ,OnRemoveAllyRequest
                                            ,OnBattleButtonClicked
                                            ,ListFullWarning
                                            ,OnAcceptAllyRequest
                                            ,OnResendAllyRequest
                                            ,new AllyStatus[]{AllyStatus.ALLIED});

            // This is one of the two OnListControllerReady calls the Waiter expects.
            this.OnListControllerReady();
        });

        // The request list shows sent, received and expired requests.
        _allyRequestListController = new AllyListController();
        _allyRequestListController.LoadResource(ALLY_LIST_SMART, delegate {
            _allyRequestListController.Initialize(_domain
                                                    ,_localizationManager
                                                    ,Elements.AllyPopup_AllyRequestList
                                                    ,OnRemoveAllyRequest
                                                    ,OnBattleButtonClicked
                                                    ,ListFullWarning
                                                    ,OnAcceptAllyRequest
                                                    ,OnResendAllyRequest
                                                    ,new AllyStatus[]{AllyStatus.REQUEST_SENT, AllyStatus.REQUEST_RECEIVED, AllyStatus.REQUEST_EXPIRED});

            // This is the second expected OnListControllerReady call.
            this.OnListControllerReady();
        });

        return true;
    }

    private void LoadPrefabs()
    {
         // Loads both row prefabs as one collection. On success, the collection is stored and
         // PrefabsLoaded signals the Waiter; on failure, the error is logged and the screen
         // returns to the main screen.
         List<string> uiToLoad = new List<string> () {ALLY_REQUEST_LIST_SMART, ALLY_LIST_SMART};

         _resourceCache.GetResources (uiToLoad,
             delegate(ResourceCollection resCollection, List<object> payload)
             {
                 this.GetPrefabsSuccess(resCollection, payload);
             },
             null,
             delegate(ResourceError resError, List<object> payload)
             {
                 this.LogError("Could not load ally screen assets for pve map! Quit!");
                 _stateController.EnterState<MainScreenState>(null, BusyOverlay.BusyOverlayMode.darkenedScreen, 0.0f, "CLICKCATCHER_WAIT");
             },
             null,
             false,
             true
             );
    }

    private void GetPrefabsSuccess(ResourceCollection resCollection, List<object> payload)
    {
        _resources = resCollection;
        this.PrefabsLoaded();
    }

    private void PrefabsLoaded()
    {
        _loadUIResourcesWaiter.Called(PrefabsLoaded);
    }

    /// <summary>
    /// Each of these three methods passes itself as the step key to the Waiter, matching the method
    /// groups used as keys in UIC_LoadUIResources.
    /// </summary>
    private void PopulateIncentives()
    {
        _loadUIResourcesWaiter.Called(PopulateIncentives);
    }

    private void OnListControllerReady()
    {
        _loadUIResourcesWaiter.Called(OnListControllerReady);
    }

    public override void UIC_OnReadyToShow ()
    {
        base.UIC_OnReadyToShow();
        // Subscribed here and unsubscribed in UIC_Hide, so achievements are only collected while
        // the popup is shown.
        _domain.MissionStatus.MissionStatusUpdatedEvent += HandleMissionsUpdated;

        // The plugin listeners are removed in UIC_Destroy, not in UIC_Hide. A saved email is
        // handled the same way as a cancelled or failed one.
        _emailAndSmsPlugin.RegisterEmailSentEventListener(HandleInvitationSuccessNoResult);
        _emailAndSmsPlugin.RegisterEmailFailedEventListener(HandleInvitationCancelledOrFailedNoResult);
        _emailAndSmsPlugin.RegisterEmailCancelledEventListener(HandleInvitationCancelledOrFailedNoResult);
        _emailAndSmsPlugin.RegisterEmailSavedEventListener(HandleInvitationCancelledOrFailedNoResult);

        _emailAndSmsPlugin.RegisterTextMessageSentEventListener(HandleInvitationSuccessNoResult);
        _emailAndSmsPlugin.RegisterTextMessageCancelledEventListener(HandleInvitationCancelledOrFailedNoResult);
        _emailAndSmsPlugin.RegisterTextMessageFailedEventListener(HandleInvitationCancelledOrFailedNoResult);


        Elements.AllyPopup_CloseButton.clickUpCallback = Back;

        Elements.AllyPopup_InviteEmailButton.clickUpCallback = OnInviteButtonClicked;
        Elements.AllyPopup_InviteSMSButton.clickUpCallback = OnInviteButtonClicked;

        Elements.AllyPopup_AllyListButton.clickUpCallback = OnAllyListTabHit;
        Elements.AllyPopup_AddAlliesButton.clickUpCallback = OnAddAllyTabHit;
        Elements.AllyPopup_AllyRequestButton.clickUpCallback = OnAllyRequestTabHit;

        // The redeem handler is wrapped so that input stays blocked while it runs. Every path
        // through OnRedeemAllyCode must reach UnblockInput, either through the service's Completed
        // handler or through ShowAllyCodeRedemptionStatusMessage.
        Elements.AllyPopup_RedeemAllyCodeButton.clickUpCallback = AsyncBlockInput(OnRedeemAllyCode, BusyOverlay.BusyOverlayMode.darkenedScreen, 0.0f, "CLICKCATCHER_WAIT");
        Elements.AllyPopup_EnterAllyCodeBox.keyboardType = TouchScreenKeyboardType.NumberPad;
        // Every edit to the field is filtered, regrouped and revalidated by
        // OnCharacterTypedIntoAllyCodeField.
        Elements.AllyPopup_EnterAllyCodeBox.valueChangeCallback = OnCharacterTypedIntoAllyCodeField;
    }

    public override bool UIC_Show(UIC_Callback callback)
    {
        // When a supported tab was requested, UpdateUI later runs with tab switching off so that
        // its own tab choice does not override the request.
        bool needTabChangeUpdate = false;
        if (this.TransitionInfo != null && this.TransitionInfo.ContainsKey(OPEN_TAB_KEY))
        {
            needTabChangeUpdate = true;
            String tabToShow = (string) this.TransitionInfo[OPEN_TAB_KEY];
            switch (tabToShow)
            {
                case ALLY_LIST_TAB_KEY:
                    OnAllyListTabHit();
                    break;
                case ADD_ALLY_TAB_KEY:
                    OnAddAllyTabHit();
                    // Returning to the Add Allies tab with Facebook already authenticated reopens
                    // the invite dialog straight away.
                    if(_gameServicePlugin.HasFacebookBeenAuthenticated)
                    {
                        OnFBInviteButtonClicked();
                    }
                    break;
                case ALLY_REQUESTS_TAB_KEY:
                    OnAllyRequestTabHit();
                    break;
                default:
                    this.LogError("While transitioning to AllyPopupView, we found an unsupported transition tab: " + tabToShow);
                    needTabChangeUpdate = false;
                    break;
            }
        }

        // These counts come from the list boxes' current item counts. UpdateUI below rewrites both
        // labels using the domain's counts.
        Elements.AllyPopup_AllyListButton.label.text = _localizationManager.Localize(ALLY_BUTTON_LOC_STRING) + " (" + Elements.AllyPopup_MainListBox.itemCount + ")";
        Elements.AllyPopup_AddAlliesButton.label.text = _localizationManager.Localize(ALLY_ADD_FROM_CODE_BUTTON_LOC_STRING);

        Elements.AllyPopup_NoAllyCodeMessageLabel.label.text = _localizationManager.Localize(ALLY_COULD_NOT_GENERATE_YOUR_CODE_LOC_STRING);
        Elements.AllyPopup_CodeEntryBoxExplanation.label.text = _localizationManager.Localize(ALLY_ADD_TEXT_BOX_INSTRUCTIONS_LOC_STRING);

        this.Log(Elements.AllyPopup_AllyRequestButton + " " + Elements.AllyPopup_AllyRequestList);
        Elements.AllyPopup_AllyRequestButton.label.text = _localizationManager.Localize(ALLY_REQUEST_BUTTON_LOC_STRING) + " (" + Elements.AllyPopup_AllyRequestList.itemCount + ")";

        Elements.AllyPopup_TitleLabel.label.text = _localizationManager.Localize(SOCIAL_HUB_TITLE_LOC_STRING);
        Elements.AllyPopup_TitleNameLabel.label.text = _localizationManager.Localize(ALLY_NAME_LOC_STRING);
        Elements.AllyPopup_TitleRankLabel.label.text = _localizationManager.Localize(ALLY_RANK_LOC_STRING);
        Elements.AllyPopup_TitleTrophiesLabel.label.text = _localizationManager.Localize(ALLY_TROPHIES_LOC_STRING);

        Elements.AllyPopup_InviteEmailButton.label.text = _localizationManager.Localize(ALLY_INVITE_EMAIL_BUTTON_LOC_STRING);
        Elements.AllyPopup_InviteSMSButton.label.text = _localizationManager.Localize(ALLY_INVITE_SMS_BUTTON_LOC_STRING);

        // A negative stored code is shown as 0 (see GetAllyCodeAsString). For example, 123456789
        // is displayed as 123-456-789.
        long allyCode = _domain.Player.AllyCode;
        string allyCodeString = GetAllyCodeAsString(allyCode);

        Elements.AllyPopup_RedeemAllyCodeButton.label.text = _localizationManager.Localize(ALLY_ADD_BUTTON_LOC_STRING);
        Elements.AllyPopup_AllyCodeInformationLabel.label.text = _localizationManager.Localize(ALLY_ADD_SCREEN_INSTRUCTIONS_LOC_STRING);
        Elements.AllyPopup_MyAllyCodeLabel.label.text = string.Format(_localizationManager.Localize(ALLY_CODE_MY_ALLY_CODE_LOC_STRING), PrettifyAllyCode(allyCodeString));
        // Restores whichever Add Allies subpage this instance showed last.
        SetAddAlliesPage(lastAllyPageViewed);

        Elements.AllyPopup_InviteSMSContainer.enabled = _emailAndSmsPlugin.CanSendTextMessages();
        Elements.AllyPopup_InviteEmailContainer.enabled = _emailAndSmsPlugin.CanSendEmail();

        // In web player mode, both invite channels are hidden whatever the plugin reports.
        if (WebPlayerSettings.IsWebPlayerMode == true)
        {
            Elements.AllyPopup_InviteSMSContainer.enabled = false;
            Elements.AllyPopup_InviteEmailContainer.enabled = false;
        }

        // The box starts empty, so the redeem button stays passive until a valid code is typed.
        Elements.AllyPopup_EnterAllyCodeBox.value = string.Empty;
        Elements.AllyPopup_RedeemAllyCodeButton.passive = true;

        UpdateUI(!needTabChangeUpdate);

        Profile.EndProfile (GetType().Name);
        return base.UIC_Show(callback);
    }

    /// <summary>
    /// Page 1 shows ally code entry, with a Back button that leads to page 0. Any other value shows
    /// the Facebook page, with a More button that leads to page 1. On the Facebook page, the main
    /// button invites when Facebook is authenticated and connects otherwise.
    /// </summary>
    private void SetAddAlliesPage(int page = 0)
    {
        lastAllyPageViewed = page;
        if (page == 1)
        {
            Elements.AllyPopup_AddAllyViaFBTabContents.enabled = false;
            Elements.AllyPopup_AddAllyViaCodeTabContents.enabled = true;
            Elements.AllyPopup_AddAllyHelpButton.clickUpCallback = OnAddAllyHelpClicked;
            Elements.AllyPopup_RedeemAllyCodeContainer.enabled = true;
            Elements.AllyPopup_AllyCodeInformationContainer.enabled = false;
            Elements.AllyPopup_AddAlliesMoreInviteOptionsButton.label.text = _localizationManager.Localize(BACK);
            Elements.AllyPopup_AddAlliesMoreInviteOptionsButton.clickUpCallback = ShowFBInvitePage;
            Elements.AllyPopup_AddAlliesMoreInviteOptionsExplinationLabel.label.text = _localizationManager.Localize(CONNECT_AND_BATTLE_WITH_FACEBOOK_FRIENDS);
        }
        else
        {
            Elements.AllyPopup_AddAllyViaFBTabContents.enabled = true;
            Elements.AllyPopup_AddAllyViaCodeTabContents.enabled = false;
            if (_gameServicePlugin.HasFacebookBeenAuthenticated)
            {
                Elements.AllyPopup_FBFreeHeroImage.enabled = true;
                Elements.AllyPopup_InviteFBFriendsButton.label.text = _localizationManager.Localize(INVITE);
                Elements.AllyPopup_AddAllyViaFBExplanationLabel.label.text = _localizationManager.Localize(INVITE_A_FACEBOOK_FRIEND);
                Elements.AllyPopup_InviteFBFriendsButton.clickUpCallback = OnFBInviteButtonClicked;
            }
            else
            {
                Elements.AllyPopup_FBFreeHeroImage.enabled = false;
                Elements.AllyPopup_InviteFBFriendsButton.label.text = _localizationManager.Localize(CONNECT);
                Elements.AllyPopup_AddAllyViaFBExplanationLabel.label.text = _localizationManager.Localize(CONNECT_TO_FACEBOOK_TO_INVITE);
                Elements.AllyPopup_InviteFBFriendsButton.clickUpCallback = OnFBConnectButtonClicked;
            }

            Elements.AllyPopup_AddAllyViaFBHelpButton.clickUpCallback = OnFBInviteHelpClicked;
            // Each visit hides the Facebook help text again and shows the controls.
            Elements.AllyPopup_AddAllyViaFBControlsContainer.enabled = true;
            Elements.AllyPopup_InviteAllyViaFBInformationContainer.enabled = false;
            Elements.AllyPopup_InviteAllyViaFBInformationLabel.label.text = _localizationManager.Localize(FB_INVITE_FRIENDS_EXPLINATION);
            Elements.AllyPopup_AddAlliesMoreInviteOptionsButton.label.text = _localizationManager.Localize(MORE);
            Elements.AllyPopup_AddAlliesMoreInviteOptionsButton.clickUpCallback = ShowAllyCodesPage;
            Elements.AllyPopup_AddAlliesMoreInviteOptionsExplinationLabel.label.text = _localizationManager.Localize(LEARN_MORE_WAYS_TO_INVITE);
        }

    }

    private void ShowFBInvitePage(iGUI.iGUIElement caller)
    {
        SetAddAlliesPage(0);
    }

    private void ShowAllyCodesPage(iGUI.iGUIElement caller)
    {
        SetAddAlliesPage(1);
    }

    /// <summary>
    /// Awards achievements for missions updated while the popup was open, then stops listening and
    /// drops the list.
    /// </summary>
    public override bool UIC_Hide(UIC_Callback callback)
    {
        UnlockAchievements();
        _domain.MissionStatus.MissionStatusUpdatedEvent -= HandleMissionsUpdated;
        _updatedMissionIds = null;
        return base.UIC_Hide(callback);
    }

    private void OnAllyListTabHit(iGUI.iGUIElement caller = null)
    {
        // A null caller means a switch made from code, which stays silent. A click plays the tab
        // sound only when this tab was not already open.
        if (caller != null && !Elements.AllyPopup_AllyTabContents.enabled)
        {
            AudioPoolSystem.Instance.PlayUITabSound();
        }

        Elements.AllyPopup_AllyTabContents.enabled = true;
        Elements.AllyPopup_AddAllyTabContents.enabled = false;
        Elements.AllyPopup_NoAllyCodeMessageContainer.enabled = false;
        Elements.AllyPopup_AllyRequestTabContents.enabled = false;

        // Update tab buttons
        Elements.AllyPopup_AllyListButton.setColor(Color.white);
        Elements.AllyPopup_AddAlliesButton.setColor(Color.gray);
        Elements.AllyPopup_AllyRequestButton.setColor(Color.gray);

        // Update tab background
        Elements.AllyPopup_AllyTabBackground.enabled = true;
        Elements.AllyPopup_AddAlliesTabBackground.enabled = false;
        Elements.AllyPopup_AllyRequestsTabBackground.enabled = false;
    }

    private void OnAddAllyTabHit(iGUI.iGUIElement caller = null)
    {
        if (caller != null && !Elements.AllyPopup_AddAllyTabContents.enabled)
        {
            AudioPoolSystem.Instance.PlayUITabSound();
        }

        // A code of zero or less means the player has no code, so a message replaces the tab
        // contents.
        bool playerHasAllyCode = _domain.Player.AllyCode > 0L;
        Elements.AllyPopup_AllyTabContents.enabled = false;

        if (playerHasAllyCode)
        {
            Elements.AllyPopup_AddAllyTabContents.enabled = true;
            Elements.AllyPopup_NoAllyCodeMessageContainer.enabled = false;
        }
        else
        {
            Elements.AllyPopup_AddAllyTabContents.enabled = false;
            Elements.AllyPopup_NoAllyCodeMessageContainer.enabled = true;
        }

        Elements.AllyPopup_AllyRequestTabContents.enabled = false;

        // Update tab buttons
        Elements.AllyPopup_AllyListButton.setColor(Color.gray);
        Elements.AllyPopup_AddAlliesButton.setColor(Color.white);
        Elements.AllyPopup_AllyRequestButton.setColor(Color.gray);

        // Update tab background
        Elements.AllyPopup_AllyTabBackground.enabled = false;
        Elements.AllyPopup_AddAlliesTabBackground.enabled = true;
        Elements.AllyPopup_AllyRequestsTabBackground.enabled = false;

        // Also resets the ally code help toggle, leaving the entry controls visible.
        ShowFreeRareHeroIcon();
        Elements.AllyPopup_AllyCodeInformationContainer.enabled = false;
        Elements.AllyPopup_RedeemAllyCodeContainer.enabled = true;
    }


    private void OnAllyRequestTabHit(iGUI.iGUIElement caller = null)
    {
        // Same sound rule as the other tabs: only a real click that changes the tab plays it.
        if (caller != null && !Elements.AllyPopup_AllyRequestTabContents.enabled)
        {
            AudioPoolSystem.Instance.PlayUITabSound();
        }

        Elements.AllyPopup_AllyTabContents.enabled = false;
        Elements.AllyPopup_AddAllyTabContents.enabled = false;
        Elements.AllyPopup_NoAllyCodeMessageContainer.enabled = false;
        Elements.AllyPopup_AllyRequestTabContents.enabled = true;

        // Update tab buttons
        Elements.AllyPopup_AllyRequestButton.setColor(Color.white);
        Elements.AllyPopup_AddAlliesButton.setColor(Color.gray);
        Elements.AllyPopup_AllyListButton.setColor(Color.gray);

        // Update tab background
        Elements.AllyPopup_AllyTabBackground.enabled = false;
        Elements.AllyPopup_AddAlliesTabBackground.enabled = false;
        Elements.AllyPopup_AllyRequestsTabBackground.enabled = true;
    }

    private void ShowFreeRareHeroIcon()
    {
        // Links the free rare hero image to the domain flag for the ally code entry incentive.
        Elements.AllyPopup_FreeRareHeroImage.enabled = _domain.Player.IsIncentiveForAllyCodeEntryAvailable;
    }


    private void OnFBInviteHelpClicked(iGUI.iGUIElement caller = null)
    {
        if (caller != null)
        {
            AudioPoolSystem.Instance.PlayUIButtonClick();
        }

        this.Log("OnFBInviteHelpClicked!");
        // Swaps the help text and the controls. Starting from the state SetAddAlliesPage sets up,
        // only one of the two is shown at a time.
        bool toggleView = Elements.AllyPopup_InviteAllyViaFBInformationContainer.enabled;
        Elements.AllyPopup_InviteAllyViaFBInformationContainer.enabled = !toggleView;
        Elements.AllyPopup_AddAllyViaFBControlsContainer.enabled = toggleView;
    }

    private void OnAddAllyHelpClicked(iGUI.iGUIElement caller = null)
    {
        if (caller != null)
        {
            AudioPoolSystem.Instance.PlayUIButtonClick();
        }

        this.Log("OnAddAllyHelpClicked!");
        // Same swap for the ally code page: help text and code entry take turns.
        bool toggleView = Elements.AllyPopup_AllyCodeInformationContainer.enabled;
        Elements.AllyPopup_AllyCodeInformationContainer.enabled = !toggleView;
        Elements.AllyPopup_RedeemAllyCodeContainer.enabled = toggleView;
    }



    /// <summary>
    /// Parses the typed code and checks the local ally list before calling the server. Allied, sent
    /// and received statuses end with a message and no server call. An expired request falls
    /// through and is sent again.
    /// </summary>
    private void OnRedeemAllyCode(iGUI.iGUIElement caller = null)
    {
        if (caller != null)
        {
            AudioPoolSystem.Instance.PlayUIButtonClick();
        }

        long allyCode = GetAllyCodeFromString(GetAllyCode());
        // Unparsable input comes back as -1 and is reported as ally not found.
        if (allyCode < 0)
        {
            ShowAllyCodeRedemptionStatusMessage(AllyCodeRedemptionStatus.AllyNotFound);
            return;
        }
        this.Log("Attempting to redeem ally code " + allyCode);
        AllyDO existingAlly = _domain.AllyList.GetAllyDOInListWithAllyCode(allyCode);
        if(existingAlly != null)
        {
            switch(existingAlly.AllyStatus)
            {
                case AllyStatus.ALLIED:
                    ShowAllyCodeRedemptionStatusMessage(AllyCodeRedemptionStatus.AlreadyAnAlly);
                    return;
                case AllyStatus.REQUEST_SENT:
                    ShowAllyCodeRedemptionStatusMessage(AllyCodeRedemptionStatus.YouAlreadySentRequest);
                    return;
                case AllyStatus.REQUEST_RECEIVED:
                    ShowAllyCodeRedemptionStatusMessage(AllyCodeRedemptionStatus.TheyHaveSentRequest);
                    return;
                case AllyStatus.REQUEST_EXPIRED:
                    this.Log("Resending expired ally request for ally code " + allyCode);
                    break;

            }
        }
        // Completed unblocks the input that AsyncBlockInput blocked. Success passes the code on
        // for telemetry, and failure maps the error text to a status.
        Services.RequestAllyByAllyCode(new ServiceActions(){
                Completed    = UnblockInput,
                Succeeded    = delegate() { this.AllyRequestSuccess(allyCode.ToString());},
                Failed       = this.AllyRequestFailed,  // supplying the method without args lets it infer the right delegate
                RetryOperationOnTimeout = true,
                ShowMessageToUserOnError = true},
            new Protos.AllyChangeRequest(){AllyId = allyCode.ToString()});
    }

    /// <summary>
    /// Success handler for a typed code: it sends telemetry, refreshes the lists, then shows either
    /// the reward popup or the success message.
    /// </summary>
    public void AllyRequestSuccess(string newAllyAllyCode)
    {
        this.Log("Ally Request Successfully Completed!");
        AllyUtil.TriggerRequestAllianceTelemetry("enterAllyCode", newAllyAllyCode);
        UpdateUI();
        ShowPostInvitePopup();
    }

    /// <summary>
    /// Overload used by the Facebook invite. The recipient ids are not read, and the follow-up
    /// message uses the Facebook wording.
    /// </summary>
    public void AllyRequestSuccess(string[] alliesList)
    {
        this.Log("Ally Request Successfully Completed!");
        UpdateUI();
        ShowPostInvitePopup(true);
    }

    private void ShowPostInvitePopup(bool isFacebookInvite = false)
    {
        // Any inbox message present after the request is treated as a reward to claim.
        if(_domain.InboxMessages.InboxMessages.Count > 0)
        {
            this.Log("Redeeming an ally code yielded us a reward!  Prompting the player to claim it.");
            ShowWaitingIncentiveRewardPopup(isFacebookInvite);
        }
        else
        {
            this.Log("Redeeming the ally code was successful and generated no reward.  Showing congratulations popup.");
            ShowAllyCodeRedemptionStatusMessage(AllyCodeRedemptionStatus.Success, isFacebookInvite);
        }
    }

    private void ShowWaitingIncentiveRewardPopup(bool isFacebookInvite)
    {
        var rewardPopup = UIC.ShowView<AddAllyIncentivePopupView>(null, true, null);
        if(rewardPopup != null)
        {
            rewardPopup.SetPopupMessage(isFacebookInvite);
            // Once the popup is up, the free hero image is turned off together with its domain
            // flag.
            rewardPopup.SetDismissCallback(ClaimWaitingIncentiveReward);
            SetFreeHeroIncentiveImage(false);
        }
        else
        {
            this.LogError("Could not summon view " + typeof(AddAllyIncentivePopupView) + " while claiming incentive reward.");
        }
    }

    private void SetFreeHeroIncentiveImage(bool enable)
    {
        // Writes only when the state changes, which keeps the image and the domain flag in step.
        if(Elements.AllyPopup_FreeRareHeroImage.enabled != enable)
        {
            Elements.AllyPopup_FreeRareHeroImage.enabled = enable;
            _domain.Player.IsIncentiveForAllyCodeEntryAvailable = enable;
        }
    }

    private void ClaimWaitingIncentiveReward()
    {
        // Units are gathered before the inbox is cleared; after clearing there would be nothing
        // left to gather.
        var queuedUnits = _domain.InboxMessages.AggregateClaimableUnitsInInbox();
        _domain.InboxMessages.ClearInboxMessages();

        // This transition info brings the player back to the Add Allies tab after the pack opening
        // screen.
        var transitionInfo = new Hashtable();
        transitionInfo.Add("PackOpeningScreenView.ReturnToAddAllyScreen", true);
        transitionInfo.Add(OPEN_TAB_KEY, ADD_ALLY_TAB_KEY);

        PackOpeningScreenState.TransitionToWithUnits(queuedUnits, transitionInfo);
    }

    public void AllyRequestFailed(string msg)
    {
        this.LogWarning("Ally Request through ally code failed with message \"" + msg + "\"");

        AllyCodeRedemptionStatus allyCodeRedemptionStatus = AllyCodeRedemptionStatus.GenericError;
        // The split treats the space and the dash as separate delimiter characters, so
        // RECORDNOTFOUND - detail yields RECORDNOTFOUND as its first token. Any other first token,
        // including an empty one, leaves GenericError.
        string[] msgOptions = msg.Split(" - ".ToCharArray());
        if(msgOptions.Length > 0)
        {
            switch(msgOptions[0])
            {
                case "RECORDNOTFOUND":
                    allyCodeRedemptionStatus = AllyCodeRedemptionStatus.AllyNotFound;
                    break;
                case "INVALIDDATA":
                    allyCodeRedemptionStatus = AllyCodeRedemptionStatus.YourListIsFull;
                    break;
                default:
                    break;
            }
        }

        ShowAllyCodeRedemptionStatusMessage(allyCodeRedemptionStatus);
    }

    private string GetAllyCodeAsString(long code)
    {
        // Negative codes are logged and replaced with 0 before being turned into text.
        if (code < 0)
        {
            this.LogError("Invalid Ally code : " + code);
            code = 0;
        }
        return code.ToString();
    }

    private long GetAllyCodeFromString(string code)
    {
        // Strips dashes and parses the rest. Any failure, such as empty or non-numeric text or a
        // value too large for a long, is logged and returns -1.
        try 
        {
            code = code.Replace("-", string.Empty);
            return Convert.ToInt64(code);
        }
        catch(Exception ex)
        {
            this.LogError(ex.Message + " : " + ex.StackTrace);
            return -1L;
        }
    }

    private string GetAllyCode()
    {
        return Elements.AllyPopup_EnterAllyCodeBox.value;
    }

    private bool TypedAllyCodeIsValid()
    {
        return ValidateAllyCode(GetAllyCode()).Equals(AllyCodeEntryErrorCode.Ok);
    }

    /// <summary>
    /// Checks run in order: characters, minimum length, maximum length from config, then a match
    /// with the player's own code. Digit 0 is rejected like a letter, so 102-345-678 gives
    /// NotAllNumbers. For example, 123-456-789 becomes 123456789, nine characters, and passes the
    /// minimum.
    /// </summary>
    private AllyCodeEntryErrorCode ValidateAllyCode(string allyCode)
    {
        int maxNumLettersInAllyCode = _config.GetMaxNumDigitsInAllyCode();

        // Remove all dashes and spaces.
        allyCode = allyCode.Replace(" ", string.Empty).Replace("-", string.Empty);

        // Verify all entries are digits other than 0
        for(int i = 0; i < allyCode.Length; i++)
        {
            // char.IsDigit also accepts non-ASCII decimal digits, and those pass this check.
            if(char.IsDigit(allyCode[i]) && !(allyCode[i].Equals('0')))
            {
                continue;
            }
            return AllyCodeEntryErrorCode.NotAllNumbers;
        }

        // An empty string passes the loop untouched and is caught here as TooShort.
        if(allyCode.Length < minAllyCodeLength)
        {
            return AllyCodeEntryErrorCode.TooShort;
        }

        if(allyCode.Length > maxNumLettersInAllyCode)
        {
            return AllyCodeEntryErrorCode.TooLong;
        }

        // Compares the stripped entry against the plain number text of the player's code, so
        // dashes typed by the user do not hide a match.
        if(allyCode.Equals(_domain.Player.AllyCode.ToString()))
        {
            return AllyCodeEntryErrorCode.ThisIsYourCode;
        }

        return AllyCodeEntryErrorCode.Ok;
    }

    /// <summary>
    /// Rebuilds the field from its digits 1 to 9 only, dropping dashes, zeros and any other
    /// characters, and stops once the config maximum is reached. For example, with a maximum of 12,
    /// 12-30a45 becomes 12345.
    /// </summary>
    private void RemoveInvalidCharactersFromAllyCodeField()
    {
        int maxNumLetters = _config.GetMaxNumDigitsInAllyCode();
        var filteredAllyCodeEntryString = new StringBuilder();
        string text = Elements.AllyPopup_EnterAllyCodeBox.value;

        int remainingDigits = maxNumLetters;
        foreach(char c in text)
        {
            if(char.IsDigit(c) && !c.Equals('0'))
            {
                filteredAllyCodeEntryString.Append(c);
                remainingDigits--;
                if(remainingDigits == 0)
                {
                    break;
                }
            }
        }

        Elements.AllyPopup_EnterAllyCodeBox.value = filteredAllyCodeEntryString.ToString();
    }

    /// <summary>
    /// Inserts a dash before every third character counted from the start. For example, 123456789
    /// becomes 123-456-789 and 1234 becomes 123-4.
    /// </summary>
    private string PrettifyAllyCode(string allyCode)
    {
        var prettyAllyCode = new StringBuilder();

        for(int i = 0; i < allyCode.Length; i++)
        {
            if(i > 0 && i % 3 == 0)
            {
                prettyAllyCode.Append("-");
            }

            prettyAllyCode.Append(allyCode[i]);
        }

        return prettyAllyCode.ToString();
    }

    private void MoveCursorToTheEndOfAllyCodeEntryBox()
    {
        Elements.AllyPopup_EnterAllyCodeBox.focus();
    }

    /// <summary>
    /// Runs on every edit. Dashes added on the previous pass are stripped along with other
    /// non-digits, the digits are regrouped, and the redeem button becomes active only for a code
    /// that validates.
    /// </summary>
    private void OnCharacterTypedIntoAllyCodeField(iGUI.iGUIElement caller = null)
    {
        RemoveInvalidCharactersFromAllyCodeField();
        Elements.AllyPopup_EnterAllyCodeBox.value = PrettifyAllyCode(Elements.AllyPopup_EnterAllyCodeBox.value);
        Elements.AllyPopup_RedeemAllyCodeButton.passive = !TypedAllyCodeIsValid();
        MoveCursorToTheEndOfAllyCodeEntryBox();
    }


    /// <summary>
    /// Maps a status to its localized title and message, then unblocks input, shows the message and
    /// clears the entry box. The default branch returns before unblocking.
    /// </summary>
    private void ShowAllyCodeRedemptionStatusMessage(AllyCodeRedemptionStatus status, bool isFacebookInvite = false)
    {
        string titleStr = string.Empty;
        string messageStr = string.Empty;

        switch(status)
        {
            case AllyCodeRedemptionStatus.Success:
                titleStr = ALLY_CODE_REDEEM_STATUS_SUCCESS_TITLE_LOC_STRING;
                if(isFacebookInvite)
                {
                    messageStr = FACEBOOK_INVITE_SUCCESS_MESSAGE_LOC_STRING;
                }
                else
                {
                    messageStr = ALLY_CODE_REDEEM_STATUS_SUCCESS_MESSAGE_LOC_STRING;
                }
                break;
            case AllyCodeRedemptionStatus.GenericError:
                titleStr = ALLY_CODE_REDEEM_STATUS_GENERIC_ERROR_TITLE_LOC_STRING;
                messageStr = ALLY_CODE_REDEEM_STATUS_GENERIC_ERROR_MESSAGE_LOC_STRING;
                break;
            case AllyCodeRedemptionStatus.YourListIsFull:
                titleStr = ALLY_CODE_REDEEM_STATUS_YOURLISTFULL_TITLE_LOC_STRING;
                messageStr = ALLY_CODE_REDEEM_STATUS_YOURLISTFULL_MESSAGE_LOC_STRING;
                break;
            case AllyCodeRedemptionStatus.AllyNotFound:
                titleStr = ALLY_CODE_REDEEM_STATUS_ALLYNOTFOUND_TITLE_LOC_STRING;
                messageStr = ALLY_CODE_REDEEM_STATUS_ALLYNOTFOUND_MESSAGE_LOC_STRING;
                break;
            case AllyCodeRedemptionStatus.AlreadyAnAlly:
                titleStr = ALLY_CODE_REDEEM_STATUS_ALREADYANALLY_TITLE_LOC_STRING;
                messageStr = ALLY_CODE_REDEEM_STATUS_ALREADYANALLY_MESSAGE_LOC_STRING;
                break;
            case AllyCodeRedemptionStatus.YouAlreadySentRequest:
                titleStr = ALLY_CODE_REDEEM_STATUS_YOUSENTREQUEST_TITLE_LOC_STRING;
                messageStr = ALLY_CODE_REDEEM_STATUS_YOUSENTREQUEST_MESSAGE_LOC_STRING;
                break;
            case AllyCodeRedemptionStatus.TheyHaveSentRequest:
                titleStr = ALLY_CODE_REDEEM_STATUS_THEYSENTREQUEST_TITLE_LOC_STRING;
                messageStr = ALLY_CODE_REDEEM_STATUS_THEYSENTREQUEST_MESSAGE_LOC_STRING;
                break;
            default:
                this.LogError("Unhandled ally code redemption type " + status);
                return;
        }

        // The early returns in OnRedeemAllyCode all pass through here, so this is where their
        // blocked input is released.
        UnblockInput();
        _messageManager.ShowMessage(_localizationManager.Localize(titleStr), _localizationManager.Localize(messageStr), null, string.Empty, showOkButton: false);
        Elements.AllyPopup_EnterAllyCodeBox.setValue (string.Empty);
    }

    public override void UIC_OnScrimClicked()
    {
        this.Back();
    }

    private void Back(iGUI.iGUIElement caller = null)
    {
        // Back does nothing while the on-screen keyboard is up.
        if (UnityEngine.TouchScreenKeyboard.visible)
            return;
        AudioPoolSystem.Instance.PlayPopupCloseSound();
        var mainScreen = UIC.GetView<MainScreenView>(false, false);
        if (mainScreen != null)
        {
            // Updates the main screen's ally badge before this view is destroyed, so it reflects
            // changes made here.
            mainScreen.UpdateAllyBadge();
        }
        Destroy();
    }


    /// <summary>
    /// Refreshes both lists from the domain and sets the tab buttons' counts and passive states.
    /// With tab switching allowed, the requests tab comes first, the ally list second, and Add
    /// Allies is the fallback.
    /// </summary>
    private void UpdateUI(bool allowTabChange = true)
    {
        // Reflow the lists as they may be collapsible and now visible
        SmartObjectUtil.RefreshRectAfterOneFrame (Elements.AllyPopup_MainListBox);
        SmartObjectUtil.RefreshRectAfterOneFrame (Elements.AllyPopup_AllyRequestList);

        // Then populate them
        _allyListController.Populate();
        _allyRequestListController.Populate();
        // The displayed rank comes from the list controller's player index, which is zero-based.
        _playerLeaderboardPosition = _allyListController.GetPlayerIndex();

        FillPlayerLeaderboardFields();

        // The request count adds the pending and received counts. A total of zero makes the
        // requests button passive and labels it (0).
        int activeAllyRequests = _domain.AllyList.NumberOfPendingAllies + _domain.AllyList.NumberOfRequestsReceived;
        Elements.AllyPopup_AllyListButton.passive = _domain.AllyList.NumberOfAllies == 0;
        Elements.AllyPopup_AllyRequestButton.passive = activeAllyRequests == 0;

        Elements.AllyPopup_AllyListButton.label.text = string.Format("{0} ({1})", _localizationManager.Localize(ALLY_BUTTON_LOC_STRING), _domain.AllyList.NumberOfAllies);
        Elements.AllyPopup_AllyRequestButton.label.text = string.Format("{0} ({1})", _localizationManager.Localize(ALLY_REQUEST_BUTTON_LOC_STRING), activeAllyRequests);

        if (allowTabChange)
        {
            if (activeAllyRequests > 0)
            {
                OnAllyRequestTabHit();
            }
            else if (_domain.AllyList.NumberOfAllies > 0)
            {
                OnAllyListTabHit();
            }
            else //They dont have ally requests, they dont have allies, show the add ally page and populate any social invites.
            {
                OnAddAllyTabHit();
            }
        }
    }

    private void FillPlayerLeaderboardFields()
    {
        Elements.AllyPopup_PlayerNameLabel.label.text = _domain.Player.Name;
        Elements.AllyPopup_PlayerTrophyCountLabel.label.text = _domain.Player.Trophies.ToString();
        // The stored index is zero-based, so it is shown plus one.
        Elements.AllyPopup_PlayerRankLabel.label.text = (_playerLeaderboardPosition+1).ToString();
    }

    private void HidePlayerLeaderboardFields()
    {
        Elements.AllyPopup_AllyTabContents.enabled = false;
    }

    /// <summary>
    /// Keeps only allied entries and orders them by trophies from high to low. It replaces the
    /// caller's list through ref and returns the player's zero-based rank in it.
    /// </summary>
    private int SortAllyByTrophyCount(ref List<AllyDO> sortedAllyInfo)
    {
        var descendingSortedAllies = sortedAllyInfo.Where(ally => ally.AllyStatus == AllyStatus.ALLIED)
            .OrderByDescending(ally => ally.TrophyCount);
        sortedAllyInfo = descendingSortedAllies.ToList();
        return FindPlayersRank(sortedAllyInfo);
    }
    private void SortAllyRequestsByType(ref List<AllyDO> sortedAllyRequests)
    {
        // OrderBy is a stable sort, so requests that AllyRequestComparer rates equal keep their
        // original order.
        var requestSortedAllies = sortedAllyRequests.OrderBy(a => a, new AllyRequestComparer());
        sortedAllyRequests = requestSortedAllies.ToList();
    }

    /// <summary>
    /// Returns the index of the first ally with no more trophies than the player, so a tie places
    /// the player above that ally. For example, allies with 500, 300 and 100 trophies and a player
    /// with 300 give 1. A player below every ally gets the list's length.
    /// </summary>
    private int FindPlayersRank(List<AllyDO> sortedAllyInfo)
    {
        int playerCurrentTrophies	= _domain.Player.Trophies;
        int rank = 0;
        foreach(AllyDO ally in sortedAllyInfo)
        {
            if(playerCurrentTrophies >= ally.TrophyCount)
            {
                return rank;
            }
            rank++;
        }

        //Last in List;
        return rank;
    }

    /// <summary>
    /// Row callback for a full list. It reuses the full-list redemption strings.
    /// </summary>
    private void ListFullWarning(iGUI.iGUIElement element)
    {
        _messageManager.ShowMessage(_localizationManager.Localize(ALLY_CODE_REDEEM_STATUS_YOURLISTFULL_TITLE_LOC_STRING),
                                    _localizationManager.Localize(ALLY_CODE_REDEEM_STATUS_YOURLISTFULL_MESSAGE_LOC_STRING),
                                    null,
                                    string.Empty,
                                    showOkButton: false);
    }

    private void OnAcceptAllyRequest(iGUI.iGUIElement element)
    {
        AudioPoolSystem.Instance.PlayUIButtonClick();

        // For these rows the userData is the AllyDO. On success, telemetry is sent and the lists
        // refresh; a failure is only logged, and ShowMessageToUserOnError handles messaging the
        // user.
        AllyDO ally = element.userData as AllyDO;

        Services.ApproveAlly(new ServiceActions()
        {
            Completed = UnblockInput,
            Succeeded = delegate() { OnAllyRequestWasAccepted(ally);},
            Failed = delegate(string error) { this.Log("AllyApproveFailed " + error); },
            RetryOperationOnTimeout = true,
            ShowMessageToUserOnError = true
        }, new Protos.AllyChangeRequest() {AllyId = ally.AllyId});
    }

    private void OnAllyRequestWasAccepted(AllyDO newAlly)
    {
        AllyUtil.TriggerAllyAcceptOrRejectRequestTelemetry(true, newAlly);
        UpdateUI ();
    }

    private void OnRemoveAllyRequest(iGUI.iGUIElement element)
    {
        // The row's ally is kept in a field for the confirm callback. Sent requests get cancel
        // wording; every other status gets remove wording.
        _allyAwaitingConfirm = element.userData as AllyDO;

        string confirmHeader = _localizationManager.Localize("ALLY_REMOVE_TITLE");
        string confirmMessage = _localizationManager.Localize("ALLY_REMOVE_BODY");
        if(_allyAwaitingConfirm.AllyStatus == AllyStatus.REQUEST_SENT)
        {
            confirmHeader = _localizationManager.Localize("ALLY_PEDING_CANCEL_TITLE");
            confirmMessage = _localizationManager.Localize("ALLY_PEDING_CANCEL_BODY");
        }

        AudioPoolSystem.Instance.PlayUIErrorSound();
        _messageManager.ShowConfirmMessage (confirmHeader,
            confirmMessage,
            OnRemoveAllyConfirm,
            null,
            "CONFIRM_DIALOG_YES",
            "CONFIRM_DIALOG_NO");
	}

    private void OnResendAllyRequest(iGUI.iGUIElement element)
    {
        AudioPoolSystem.Instance.PlayUIButtonClick();

        // Asks for confirmation before resending. The row's AllyDO is read when the user confirms,
        // not when the row is clicked.
        _messageManager.ShowConfirmMessage (_localizationManager.Localize("ALLY_SEND_REQUEST_HEADER"),
            _localizationManager.Localize("ALLY_SEND_REQUEST_MESSAGE"), () =>
                     {
                        AllyDO ally = element.userData as AllyDO;

                        this.LogWarning("Resending ally request to " + ally.AllyId);

                        Services.RequestAlly(new ServiceActions()
                        {
                            Completed = UnblockInput,
                            Succeeded = delegate() { UpdateUI();},
                            Failed = delegate(string error) { this.Log("RequestAlly failed"); }
                        }, new Protos.AllyChangeRequest() {AllyId = ally.AllyId});

                    },
            null,
            "CONFIRM_DIALOG_YES",
            "CONFIRM_DIALOG_NO");
    }

    private void OnRemoveAllyConfirm()
    {
        // _allyAwaitingConfirm is read both for the request and again when the success callback
        // runs.
        Services.RemoveAlly(new ServiceActions()
        {
            Completed = UnblockInput,
            Succeeded = delegate() { OnAllyRequestWasRejected(_allyAwaitingConfirm);},
            Failed = delegate(string error) { this.Log("AllyRemoveFailed " + error); },
            RetryOperationOnTimeout = true,
            ShowMessageToUserOnError = true
        }, new Protos.AllyChangeRequest() {AllyId = _allyAwaitingConfirm.AllyId});
    }

    private void OnAllyRequestWasRejected(AllyDO rejectedAlly)
    {
        AllyUtil.TriggerAllyAcceptOrRejectRequestTelemetry(false, rejectedAlly);
        UpdateUI ();
    }

    private void OnBattleButtonClicked(iGUI.iGUIElement element)
    {
        AudioPoolSystem.Instance.PlayPopupCloseSound();
        var transitionInfo = new Hashtable();
        transitionInfo.Add("battleMode", BattleMode.PVP);

        // For this row callback, the userData is the opponent's player id as a string, not an
        // AllyDO. Only a success handler is set, and the matchmaking transition happens in
        // EnemyPlayerCallback.
        _selectedPlayerId = element.userData as string;
        Services.GetEnemyPlayer(new ServiceActions()
        {
            Succeeded = EnemyPlayerCallback
        }, new Protos.MatchMakingRequest() { EnemyPlayerId = _selectedPlayerId});
    }
    private void EnemyPlayerCallback()
    {
        var transitionInfo = new Hashtable();
        transitionInfo.Add("battleMode", BattleMode.PVP);
        transitionInfo.Add("opponentId", _selectedPlayerId);

        // Enters matchmaking in PVP mode against the stored player id, with a rotating-tips
        // overlay.
        _stateController.EnterState<BattleMatchmakingScreenState>(transitionInfo, BusyOverlay.BusyOverlayMode.rotatingTips, 0.0f, "CLICKCATCHER_WAIT");
    }

    private void OnFBConnectButtonClicked(iGUI.iGUIElement caller)
    {
        AudioPoolSystem.Instance.PlayUIButtonClick();
       // After login the popup is rebuilt, so the Facebook page reflects the new authentication
       // state.
       _platformSupportPlugin.DoFacebookLogin(true, ReopenAllyPopupView);
    }

    private void ReopenAllyPopupView()
    {
        // This instance is destroyed before a fresh one is shown. The busy overlay covers the gap
        // and is hidden once the new view reports back.
        Destroy();
        ShowAsyncBlockInputBO( BusyOverlay.BusyOverlayMode.darkenedScreen, 0.0f, "CLICKCATCHER_WAIT", null );
        UIC.ShowView<AllyPopupView>(null, true, (IView view, bool result) =>
        {
            HideAsyncBlockInputBO();
        });
    }

    private void OnFBInviteButtonClicked(iGUI.iGUIElement caller = null)
    {
        // Starts the Facebook invite. The recipient ids go to the string[] overload of
        // AllyRequestSuccess, and failures share the ally code error mapping.
        _gameServicePlugin.DoFacebookInvite(LocalizationManager.Instance.Localize(FB_INVITE_FRIENDS_DIALOG_MESSAGE), UnblockInput,
            delegate (string[] outgoingFBIDStrings)
            {
                AllyRequestSuccess(outgoingFBIDStrings);
            }, AllyRequestFailed);
    }

    private void OnInviteBannerClicked(iGUI.iGUIElement caller)
    {
        if(caller != null)
        {
            _audioPoolSystem.PlayUIButtonClick();
        }
        // Opens the social incentive popup, hands it this view, and then sends a UI telemetry
        // event for the banner.
        var promotionalIncentiveRewards = UIC.ShowView<SocialIncentivePopupView>(null, true, null);
        if(promotionalIncentiveRewards != null)
        {
            promotionalIncentiveRewards.InitPopup(this);
        }

        _synergyProxy.SendGameTelemetryEvent(
            (int) Protos.TelemetryEventType.EVENT_TYPE_UI,
            SynergyTrackingEventKey.SCREEN_NAME,
            "Ally Invite Banner",
            SynergyTrackingEventKey.SCREEN_NAME,
            "Yes",
            SynergyTrackingEventKey.SCREEN_NAME,
            _domain.Player.Level.ToString());
    }

    private void OnInviteButtonClicked(iGUI.iGUIElement caller)
    {
        // The overlay shown here is hidden by the plugin's sent, cancelled, failed or saved
        // listeners.
        _inviteCC.Show(BusyOverlay.BusyOverlayMode.darkenedScreen, 0.0f, "CLICKCATCHER_WAIT", null);
        AudioPoolSystem.Instance.PlayUIButtonClick();
        if(caller == Elements.AllyPopup_InviteEmailButton)
        {
            CallInvitationPlugin(Protos.ShareType.E_MAIL);
        }
        else if(caller == Elements.AllyPopup_InviteSMSButton)
        {
            CallInvitationPlugin(Protos.ShareType.TEXT);
        }
        else
        {
            //unhandled share type
        }
    }

    public void CallInvitationPlugin(Protos.ShareType shareType)
    {
        // Records the channel for the success handler's telemetry, then opens the matching compose
        // dialog with the dashed code.
        _clickedIncentiveShareType = shareType;
        string allyCode = PrettifyAllyCode(_domain.Player.AllyCode.ToString());
        if(_clickedIncentiveShareType == Protos.ShareType.E_MAIL)
        {
            SendEmailInvite(allyCode);
        }
        else if(_clickedIncentiveShareType == Protos.ShareType.TEXT)
        {
            SendSMSInvite(allyCode);
        }
    }

    private void SendSMSInvite(string allyCode)
    {
        // With a code, the template receives the code and then the URL. With code 0, a template
        // without the code receives only the URL, and a warning is logged.
        if(_domain.Player.AllyCode != 0)
        {
            _emailAndSmsPlugin.PresentTextMessageDialog(string.Format(_localizationManager.Localize(ALLY_CODE_INVITE_SMS_MESSAGE_TEXT)
                , allyCode, _config.GetViralUrlAllySmsInvite()));
        }
        else
        {
            _emailAndSmsPlugin.PresentTextMessageDialog(string.Format(_localizationManager.Localize(ALLY_INVITE_SMS_MESSAGE_TEXT_LOC_STRING), _config.GetViralUrlAllySmsInvite()));
            this.LogWarning("Ally code returned with 0 in CallInvitationPlugin()");
        }
    }

    private void SendEmailInvite(string allyCode)
    {
        // Same split as for SMS; the email templates also take the privacy policy URL as their
        // last argument.
        if(_domain.Player.AllyCode != 0)
        {
            _emailAndSmsPlugin.PresentEmailMessageDialog(_localizationManager.Localize(ALLY_INVITE_EMAIL_TITLE_TEXT_LOC_STRING),
                string.Format(_localizationManager.Localize(ALLY_CODE_INVITE_EMAIL_MESSAGE_TEXT), allyCode, _config.GetViralUrlAllyEmailInvite(),
                    _localizationManager.Localize(PRIVACY_POLICY_URL_LOC_STRING)));
        }
        else
        {
            _emailAndSmsPlugin.PresentEmailMessageDialog(_localizationManager.Localize(ALLY_INVITE_EMAIL_TITLE_TEXT_LOC_STRING),
                string.Format(_localizationManager.Localize(ALLY_INVITE_EMAIL_MESSAGE_TEXT_LOC_STRING), _config.GetViralUrlAllyEmailInvite(),
                    _localizationManager.Localize(PRIVACY_POLICY_URL_LOC_STRING)) );
            this.LogWarning("Ally code returned with 0 in CallInvitationPlugin()");
        }
    }

    /// <summary>
    /// Treats the dialog as successful only if some query parameter starts with request. Null or
    /// empty input, a URI that fails to parse (the exception is caught), or no such parameter all
    /// go to the cancel/fail handler. For example, a query of ?request=1&amp;to=2 succeeds on its
    /// second piece.
    /// </summary>
    private void HandleFacebookInvitationCompleted(string resultURLString)
    {
        this.Log("HandleFacebookInvitationCompleted " + resultURLString);

        if (string.IsNullOrEmpty(resultURLString))
        {
            HandleInvitationCancelledOrFailed(resultURLString);
            return;
        }

        try
        {
            Uri parsedResultURL = new Uri(resultURLString);
            string[] dialogQueryParams = parsedResultURL.Query.Split (FACEBOOK_DIALOG_RESULT_URI_SPLIT_CHARS);
            foreach (string tuple in dialogQueryParams)
            {
                this.Log("Processing pair: "+ tuple);
                if (tuple.StartsWith(ALLY_INVITE_FACEBOOK_REQUEST_PARAM))
                {
                    this.Log("FB result completed successfully " + tuple);
                    HandleInvitationSuccess(resultURLString);
                    return;
                }
            }
        }
        catch
        {
            this.LogWarning ("URL passed back from facebook is invalid " + resultURLString);
        }

        HandleInvitationCancelledOrFailed(resultURLString);
    }

    /// <summary>
    /// Adapters for plugin events, which pass no result.
    /// </summary>
    private void HandleInvitationSuccessNoResult()
    {
        HandleInvitationSuccess("no result");
    }
    private void HandleInvitationSuccess(string result)
    {
        // Sends invitation telemetry with the channel name lowercased, so E_MAIL becomes e_mail.
        // The confirmation message appears only if the plugin now reports that channel
        // unavailable; the overlay is hidden either way.
        AllyUtil.TriggerAllyViralInvitationTelemetry(_clickedIncentiveShareType.ToString().ToLower());
        if(_clickedIncentiveShareType == Protos.ShareType.E_MAIL && !_emailAndSmsPlugin.CanSendEmail()
                || _clickedIncentiveShareType == Protos.ShareType.TEXT && !_emailAndSmsPlugin.CanSendTextMessages())
        {
            _messageManager.ShowMessage(_localizationManager.Localize(ALLY_INVITE_CONFIRM_TITLE_TEXT_LOC_STRING),
                _localizationManager.Localize(ALLY_INVITE_CONFIRM_MESSAGE_TEXT_LOC_STRING), null, string.Empty, showOkButton: false);
        }
        _inviteCC.Hide();
    }

    private void HandleMissionsUpdated(List<string> updatedMissionIds)
    {
        // Keeps only the latest list; each update replaces the one before it.
        _updatedMissionIds = updatedMissionIds;
    }

    private void HandleInvitationCancelledOrFailedNoResult()
    {
        HandleInvitationCancelledOrFailed("no result");
    }
    private void HandleInvitationCancelledOrFailed(string error)
    {
        // Resets the channel to NONE and hides the overlay; the error text is not read.
        _clickedIncentiveShareType = Protos.ShareType.NONE;
        _inviteCC.Hide();
    }

    private void UnlockAchievements()
    {
        // Runs only for a non-empty list and clears it afterwards, so the same ids are not
        // unlocked again on a later hide.
        if (_updatedMissionIds != null && _updatedMissionIds.Count > 0)
        {
            _missionsHelper.UnlockAchievementsForMissionIds(_updatedMissionIds);
            _updatedMissionIds = null;
        }
    }

    public override bool OnBackPressed()
    {
        // Closes the popup and returns true to report the back press as handled.
        Back();
        return true;
    }
}
