/*
 * Wraps a native plug-in for a Unity game. Tracking, MTX and PushNotifications each hold an IntPtr
 * to a native object, which is created in their constructor and released by a Destroy that their
 * finalizer also calls, and they forward calls through thin static entry points. Client, a
 * MonoBehaviour, initializes the native side in Init, creates the handler proxy that Tracking and
 * later PushNotifications are built from, and pumps native work every frame in Update. Events
 * reach the static DispatchSPEvent, which hands them as an EventID and RequestID to the
 * overridable HandleSPEvent of the most recently constructed, still-alive Client. Request-style
 * calls return the native int wrapped in RequestID, and times cross the boundary as whole seconds
 * of DateTime ticks.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;

public class EASP {
  //-------------------------------------------------
  // Utility functions and classes

  public class RequestID
  {
    /// <summary>
    /// Only the int conversion sets this field, so a RequestID created with new() holds 0.
    /// </summary>
    private int _value;

    public override int GetHashCode()
    {
      // Hashes the wrapped int, so values that are equal under Equals also hash equally and can
      // serve as dictionary keys.
      return _value.GetHashCode();
    }
  
    public override bool Equals(object obj)
    {
      bool result = false;
  
      // Any argument that is not a RequestID, null included, leaves result false.
      if (obj is RequestID)
      {
        RequestID that = (RequestID)obj;
        result = (_value == that._value);
      }
  
      return result;
    }

    public static implicit operator int(RequestID id)
    {
      return id._value;
    }

    public static implicit operator RequestID(int v)
    {
      // Each conversion builds a new object, so two RequestIDs from the same int are different
      // references; compare them with == or Equals, not ReferenceEquals.
      return new RequestID() { _value = v };
    }

    public static bool operator ==(RequestID lhs, RequestID rhs)
    {
      // Compares the wrapped ints rather than references. For example, (RequestID)5 ==
      // (RequestID)5 is true even though the conversions produced two objects.
      return lhs._value == rhs._value;
    }

    public static bool operator !=(RequestID lhs, RequestID rhs)
    {
      return lhs._value != rhs._value;
    }
  }

  /// <summary>
  /// Every member after None = 0 takes the next int in declaration order, and DispatchSPEvent casts
  /// raw ints from the native side straight to this type. Inserting, removing or reordering a
  /// member therefore shifts the value of every member after it.
  /// </summary>
  public enum EventID
  {
    None,
    PostEventsDone,
    PostEventsError,
    RegisterTokenBegin,
    RegisterTokenDone,
    RegisterTokenError,
    RevokeTokenDone,
    RevokeTokenError,
    SendCustomPushNotificationDone,
    SendCustomPushNotificationError,

    /// <summary>
    /// The blank lines group members but don't restart numbering. StoreAvailabilityCheckDone
    /// follows SendCustomPushNotificationError, which is 9, so its value is 10.
    /// </summary>
    StoreAvailabilityCheckDone,
    StoreAvailabilityCheckError,
    GetAvailableItemsBegin,
    GetAvailableItemsDone,
    GetAvailableItemsError,
    GetPurchasedItemsDone,
    GetPurchasedItemsError,
    DownloadItemDone,
    DownloadItemError,
    DownloadDescPackDone,
    DownloadDescPackError,
    UnlockItem,
    PurchaseItemBegin,
    PurchaseItemDone,
    PurchaseItemError,
    RestoreItemsDone,
    RestoreItemsError,

    GetBannerDone,
    GetBannerError,
    GetBannersDone,
    GetBannersError,
    GetTickerDone,
    GetTickerError,
    GetMessageDone,
    GetMessageError,
    GetCategoriesDone,
    GetCategoriesError,
    GetStoreBadgesCountDone,
    GetStoreBadgesCountError,

    CleanUpError,
    UnknownError,

    GetEAMobileIdDone,
    GetEAMobileIdError,
    GetAnonEAMobileIdDone,
    GetAnonEAMobileIdError,

    DownloadAssetDone,
    DownloadAssetError,

    DidInstallAppDone,
    DidInstallAppError,

    ServerUnavailable,

    HandleInGameURL,
    HandleWebURL,
    IsFacebookEnabledDone,
    IsFacebookEnabledError,
    GetAppSellIdDone,
    GetAppSellIdError,
    SendPushNotificationDone,
    SendPushNotificationError,
    CustomMayhemRequestDone,
    CustomMayhemRequestError,

    GetMayhemIdsDone,
    GetMayhemIdsError,
    AnonymousLoginDone,
    AnonymousLoginError,
    LogoutDone,
    LogoutError,
    RenewMayhemTokenDone,
    RenewMayhemTokenError,
    GetLatestEAMobileIdDone,
    GetLatestEAMobileIdError,

    OriginBridgeInitializeDone,
    OriginBridgeInitializeError,
    OriginBridgeUIModeChanged,
    OriginBridgeLoginStateChanged,
    OriginBridgeFriendListChanged,
    IAMWillAppear,
    IAMWillDisappear,

    GetSynergyIdsDone,
    GetSynergyIdsError,

    AuthenticateMayhemDone,
    AuthenticateMayhemError,

    /// <summary>
    /// ForwardSPEvent reacts to this member by creating the PushNotifications object before it
    /// passes the event on to HandleSPEvent.
    /// </summary>
    ServersURLsReceived,
    ServersURLsReceivedError,

    AppVersionOK,
    AppVersionAppUpdateRecommended,
    AppVersionAppUpdateRequired,

    GetFBLikeStateDone,
    GetFBLikeStateError,
    MoreGamesExit,
    ShowMoreGamesDone,
    MoreGamesError,

    GeneralError,

    FBLoginDone,
    FBLoginError,
    GetFacebookFriendsDone,
    GetFacebookFriendsError,
    GetAchievementsDone,
    GetAchievementsError,
    AwardAchievementsDone,
    AwardAchievementsError,
    PostChallengeDone,
    PostChallengeError,
    UpdateChallengeDone,
    UpdateChallengeError,
    GetChallengesDone,
    GetChallengesError,
    SendChallengeDone,
    SendChallengeError,
    GetWorldLeaderboardDone,
    GetWorldLeaderboardError,
    GetFriendsLeaderboardDone,
    GetFriendsLeaderboardError,
    PostScoreDone,
    PostScoreError,
    PublishFeedDone,
    PublishFeedError,
    PublishFeedCancelled,
    AskPermissionDone,
    AskPermissionError,
    GetUserFeedsDone,
    GetUserFeedsError,
    GetUserFeedsNoUpdate,
    ClearUserFeedsDone,
    ClearUserFeedsError,
    PostStoryDone,
    PostStoryError,

    ConnectToStoreDone,
    ConnectToStoreError,
    StoreExit,

    OriginError,
    IsEmailRegisteredDone,
    IsEmailRegisteredError,
    AuthenticateOriginUserError,
    AuthenticateOriginUserDone,
    GetRegisteredUsersByEmailError,
    GetRegisteredUsersByEmailDone,
    SuggestUsernameError,
    SuggestUsernameDone,
    IsUsernameAvailableDone,
    IsUsernameAvailableError,
    GetAvailableUsernameDone,
    GetAvailableUsernameError,
    GetUserInfoError,
    GetUserInfoDone,
    SearchUserDone,
    SearchUserError,
    ChangeUsernameError,
    ChangeUsernameDone,
    ChangePasswordError,
    ChangePasswordDone,
    GetDocumentError,
    GetDocumentDone,
    GetFriendListError,
    GetFriendListDone,
    InviteFriendDone,
    InviteFriendError,
    AcceptInviteDone,
    AcceptInviteError,
    DeclineInviteDone,
    DeclineInviteError,
    GetReceivedInvitesDone,
    GetReceivedInvitesError,
    GetSentInvitesDone,
    GetSentInvitesError,
    DeleteFriendDone,
    DeleteFriendError,
    GetTotalFriendsCountDone,
    GetTotalFriendsCountError,
    BlockUserDone,
    BlockUserError,
    UnblockUserDone,
    UnblockUserError,
    GetBlockedUserIdsDone,
    GetBlockedUserIdsError,
    GetRegisteredUsersByFacebookIdDone,
    GetRegisteredUsersByFacebookIdError,
    GetDiscoverableByFacebookStatusDone,
    GetDiscoverableByFacebookStatusError,
    ChangeDiscoverableByFacebookStatusDone,
    ChangeDiscoverableByFacebookStatusError,
    GetDefaultAvatarGalleryDone,
    GetDefaultAvatarGalleryError,
    GetFrontEndGalleriesDone,
    GetFrontEndGalleriesError,
    GetAvatarsByGalleryIdDone,
    GetAvatarsByGalleryIdError,
    GetEmailOptInStatusDone,
    GetEmailOptInStatusError,
    ChangeDiscoverableByEmailDone,
    ChangeDiscoverableByEmailError,
    ChangeEmailVisibilityDone,
    ChangeEmailVisibilityError,
    SearchUsersByEmailDone,
    SearchUsersByEmailError,
    GetGoogleContactsDone,
    GetGoogleContactsError,
    GetRegistrationMessagesDone,
    GetRegistrationMessagesError,
    GetOptionalRegistrationFieldsDone,
    GetOptionalRegistrationFieldsError,
    GetLogoMessagesDone,
    GetLogoMessagesError,
    GetAvatarsByUserIdsDone,
    GetAvatarsByUserIdsError,
    SetUserAvatarDone,
    SetUserAvatarError,
    IsAppUserDone,
    IsAppUserError,
    ReportUserDone,
    ReportUserError,
    GetUserProfileDone,
    GetUserProfileError,
    GetFriendsScoresDone,
    ChangeUserProfileDone,
    ChangeUserProfileError,
    GetGamesOwnedDone,
    GetGamesOwnedError,
    GetGameInfoDone,
    GetGameInfoError,
    SetOwnedGameDone,
    SetOwnedGameError,
    OriginServerError,
    RegisterOriginUserError,
    RegisterOriginUserDone,
    ForgotPasswordError,
    ForgotPasswordDone,
    GetUserOptinStatusError,
    GetUserOptinStatusDone,
    ChangeUserOptinStatusError,
    ChangeUserOptinStatusDone,
    CheckProfileVisibilityDone,
    CheckProfileVisibilityError,
    GetProfilePrivacyDone,
    GetProfilePrivacyError,
    SetProfilePrivacyDone,
    SetProfilePrivacyError,

    AutoLoginStarted,
    AutoLoginDone,
    AutoLoginDoneIdentityChanged,
    AutoLoginError,
    AutoLoginCanceled,
    RenewAuthTokenDone,
    RenewAuthTokenError,
    GetEncryptedTokenDone,
    GetEncryptedTokenError,
    ChallengeInitiated,
    ChallengeInitiatedError,
    ChallengeAccepted,
    ChallengeAcceptedError,

    OriginUIWillAppear,
    OriginUIWillNotAppear,
    OriginUIWillDisappear,
    OriginUIExit,
    OriginUIError,
    OriginGameAboutLinkPressed,

    RegistrationComplete,
    UserLoggedIn,
    UserLoggedOut,

    OriginMessageWillAppear,
    OriginMessageWillNotAppear,
    OriginMessageWillDisappear,

    FriendAddSent,
    FriendAddAccepted,

    GetSwitchesBasedOnSellIdDone,
    GetSwitchesBasedOnSellIdError,
    GetEADeviceIDDone,
    GetEADeviceIDError,
    ValidateEADeviceIDDone,
    ValidateEADeviceIDError,
    GetAuthTokenDone,
    GetAuthTokenError,

    GetFriendInfoDone,
    GetFriendInfoError,
    GetFriendListPrivateDone,
    GetFriendListPrivateError,
    GetFriendInfoPrivateDone,
    GetFriendInfoPrivateError,
    MapFacebookUserDone,
    MapFacebookUserError,

    GetFriendIdListPrivateError,
    GetFriendIdListPrivateDone,
    GetFriendsScoresError,

    MayhemGetUserIndirectDone,
    MayhemGetUserIndirectError,
    MayhemPostUserDone,
    MayhemPostUserError,
    MayhemGetTokenDone,
    MayhemGetTokenError,
    AuthenticateEncryptedTokenDone,
    AuthenticateEncryptedTokenError,
    GetIPLocationDone,
    GetIPLocationError,

    GetPostStoryPrivacySettingsDone,
    GetPostStoryPrivacySettingsError,
    ChangePostStoryPrivacySettingsDone,
    ChangePostStoryPrivacySettingsError,

    AuthenticateNucleusOnlyUserDone,
    AuthenticateNucleusOnlyUserError,
    LoginCancelled,

    FBLogoutDone,
    FBLogoutError,

    GetMessageTemplateDone,
    GetMessageTemplateError,

    GoogleLoginDone,
    GoogleLoginError,

    GoogleUsersDone,
    GoogleUsersError,

    DeleteStoryDone,
    DeleteStoryError
  }

  /// <summary>
  /// Treats seconds as whole seconds counted from DateTime.MinValue, at 10,000,000 ticks of 100 ns
  /// per second. This is the inverse of the conversion LogEAServer applies to its timestamp.
  /// </summary>
  public static System.DateTime GetDateTime(long seconds)
  {
    // For example, 86400 seconds becomes 864,000,000,000 ticks, one day after DateTime.MinValue. A
    // negative value, or a product above DateTime.MaxValue.Ticks, makes the DateTime constructor
    // throw ArgumentOutOfRangeException.
    return new System.DateTime(seconds * 10000000);
  }

  /// <summary>
  /// Copies count native 32-bit ints from source and wraps each one as a CategoryID. A count of 0
  /// gives an empty array, and a negative count makes the array allocation throw.
  /// </summary>
  public static MTX.CategoryID[] GetCategoryIDArray(IntPtr source, int count)
  {
    int[] values = new int[count];
    // With a zero pointer nothing is copied, so the result still has count entries, each wrapping
    // 0.
    if (source != IntPtr.Zero) {
      System.Runtime.InteropServices.Marshal.Copy(source, values, 0, count);
    }
    MTX.CategoryID[] ids = new MTX.CategoryID[count];
    // Each assignment goes through CategoryID's implicit int conversion, which creates a separate
    // wrapper object per element.
    for (int i = 0; i < count; i++) {
      ids[i] = values[i];
    }
    return ids;
  }

  /// <summary>
  /// Returns a managed copy of bytes bytes from source. A zero pointer gives a zero-filled array of
  /// that length instead of a failed copy.
  /// </summary>
  public static byte[] GetByteArray(IntPtr source, int bytes)
  {
    byte[] data = new byte[bytes];
    // Marshal.Copy reads exactly bytes bytes, so the caller has to pass a length that the native
    // buffer actually holds.
    if (source != IntPtr.Zero) {
      System.Runtime.InteropServices.Marshal.Copy(source, data, 0, bytes);
    }
    return data;
  }

  //-------------------------------------------------
  // Style used to return enumerations over SWIG:
  // Wrapped enumeration types
  // for codes the game has no need to parse in Unity C#
  public class Tracking {
#region SWIG wrapped enums
    /// <summary>
    /// LogEAServer casts these members to int, so the explicit values matter.
    /// EVT_KEYTYPE_EVENT_COUNT is 5, then values 6 and 9 are skipped.
    /// </summary>
    public enum EventKeyType {
      EVT_KEYTYPE_NONE,
      EVT_KEYTYPE_GAME_SELLID,
      EVT_KEYTYPE_MTX_SELLID,
      EVT_KEYTYPE_MTX_CATEGORY,
      EVT_KEYTYPE_SCREEN_NAME,
      EVT_KEYTYPE_EVENT_COUNT,
      /// <summary>
      /// With this reset, DURATION is 7 and FREQUENCY 8. FEATURED is then set to 10, and
      /// DMG_SECTION continues at 11.
      /// </summary>
      EVT_KEYTYPE_DURATION = 7,
      EVT_KEYTYPE_FREQUENCY,
      EVT_KEYTYPE_FEATURED = 10,
      EVT_KEYTYPE_DMG_SECTION,
      EVT_KEYTYPE_GAME_PRODUCTID,
      EVT_KEYTYPE_DMG_CATEGORY,
      EVT_KEYTYPE_SCORE,
      EVT_KEYTYPE_ENUMERATION,
      EVT_KEYTYPE_TICKERID,
      EVT_KEYTYPE_BANNERID,
      EVT_KEYTYPE_MESSAGEID,
      EVT_KEYTYPE_BANNER_POSITION,
      EVT_KEYTYPE_LANGUAGE,
      EVT_KEYTYPE_USER_LEVEL_DATA,
      EVT_KEYTYPE_FIELD_ID,
      EVT_KEYTYPE_LOGO_MESSAGE_ID,
      EVT_KEYTYPE_FIELD_TYPE,
      EVT_KEYTYPE_FACEBOOK_ID,
      EVT_KEYTYPE_LAST_EVENT
    };

    /// <summary>
    /// Explicit values start ranges of 10000, 20000 and so on, and each member without a value
    /// takes the previous value plus one. For example, EVT_APPSTART_FROMPUSH is 10001 and
    /// EVT_APP_SESSION_TIME is 10005.
    /// </summary>
    public enum EventType {
      EVT_APPSTART_NORMALLY = 10000,
      EVT_APPSTART_FROMPUSH,
      EVT_APPSTART_AFTERINSTALL,
      EVT_APPSTART_AFTERUPGRADE,
      EVT_APP_SESSION_START,
      EVT_APP_SESSION_TIME,
      EVT_APPSTART_FROM_URL = 10009,
      EVT_APP_ENTER_FOREGROUND_FROM_URL,
      EVT_APPEND_NORMALLY = 20000,
      EVT_APPEND_ABNORMALLY,
      EVT_APP_INTERRUPTED,
      EVT_APP_SESSION_END,
      EVT_APP_ENTER_FOREGROUND_FROM_EBISU,
      EVT_APP_SESSION_START_EMBED,
      EVT_EMBED_OTD_UPGRADE,
      EVT_OPT_FULL_PURCHASE = 30000,
      EVT_MOREGAMES_ENTER,
      EVT_MOREGAMES_CLICKTHROUGH,
      EVT_MOREGAMES_GAMESELECT = 30004,
      EVT_MOREGAMES_CATEGORYSELECT,
      EVT_MOREGAMES_OVERLAY_APPEARS,
      EVT_MOREGAMES_OVERLAY_BUYCLICK,
      EVT_ENTER_FULL_GAME_OVERVIEW_SCREEN,
      EVT_LITE_ED_GAME_DEMO_START,
      EVT_LITE_ED_GAME_DEMO_END,
      EVT_MAINMENU_BANNER_CLICK,
      EVT_MAINMENU_TICKER_CLICK,
      EVT_INSTORE_BANNER_CLICK,
      EVT_INSTORE_TICKER_CLICK,
      EVT_FEATURED_BANNER_CLICK,
      EVT_MOREGAMES_CLICKTHROUGH_FEATURED = 30017,
      EVT_MOREGAMES_CLICKTHROUGH_SIDEBANNER,
      EVT_IPAD_UPSELL_MESSAGE_DISPLAYED,
      EVT_IPAD_UPSELL_MESSAGE_NOTHANKS_CLICKED,
      EVT_IPAD_UPSELL_MESSAGE_OK_CLICKED,
      EVT_IPAD_UPSELL_MESSAGE_LATER_CLICKED,
      EVT_UPSELL_VIDEO_CLICKED,
      EVT_USER_TRACKING_OPTOUT,
      EVT_GAMEPLAY_PROGRESSION_SPGAME_START,
      EVT_GAMEPLAY_PROGRESSION_SPGAME_RESTART,
      EVT_GAMEPLAY_PROGRESSION_SPGAME_SAVE,
      EVT_GAMEPLAY_PROGRESSION_SPGAME_CONTINUE,
      EVT_GAMEPLAY_PROGRESSION_SPGAME_QUIT,
      EVT_GAMEPLAY_PROGRESSION_SPGAME_COMPLETE,
      EVT_GAMEPLAY_PROGRESSION_SPGAME_TIME_SPENT,
      EVT_GAMEPLAY_PROGRESSION_SPGAME_SCORE,
      EVT_GAMEPLAY_PROGRESSION_TUTORIAL_SKIP,
      EVT_GAMEPLAY_PROGRESSION_TUTORIAL_COMPLETE,
      EVT_GAMEPLAY_PROGRESSION_CUTSCENE_SKIP,
      EVT_GAMEPLAY_PROGRESSION_CONTROLSCHEME_USED,
      EVT_GAMEPLAY_PROGRESSION_CHARACTER,
      EVT_GAMEPLAY_PROGRESSION_MPGAME_START,
      EVT_GAMEPLAY_PROGRESSION_MPGAME_QUIT,
      EVT_GAMEPLAY_PROGRESSION_MPGAME_DISCONNECT,
      EVT_GAMEPLAY_PROGRESSION_MPGAME_COMPLETE,
      EVT_GAMEPLAY_PROGRESSION_MPGAME_TIME_SPENT,
      EVT_MULTITASKING_USER_APP_MINIMIZED,
      EVT_MULTITASKING_USER_APP_RESUMED,
      EVT_MULTITASKING_USER_START_TUTORIAL,
      EVT_MTXVIEW_ENTER = 40000,
      EVT_MTXVIEW_GAMECATEGORY,
      EVT_MTXVIEW_ITEMSELECT,
      EVT_MTXVIEW_ITEMPURCHASE,
      EVT_MTXVIEW_ENTER_FROMCTX,
      EVT_MTXVIEW_FREEITEM_DOWNLOADED,
      EVT_MTXVIEW_ITEM_PURCHASED,
      EVT_IAC_MTX_ITEM_USED,
      EVT_MTXVIEW_ITEM_PURCHASED_REFERRERDATA,
      EVT_MTXVIEW_ITEMPURCHASE_SLOTDATA,
      EVT_MTXVIEW_ITEDISPLAYED,
      EVT_IGE_FREE_CREDITS_EARNED,
      EVT_IGE_PAID_CREDITS_EARNED,
      EVT_IGE_GIFT_RECEIVED,
      EVT_IGE_GIFT_SENT,
      EVT_IGE_FREE_CREDITS_ITEMS_CLICK,
      EVT_IGE_PAID_CREDITS_ITEMS_CLICK,
      EVT_IGE_STORE_VISIT,
      EVT_IGE_PAID_CREDITS_PURCHASE_REVENUE,
      EVT_IGE_PAID_CREDITS_PURCHASE_LEVEL,
      EVT_IGE_FREE_CREDITS_PURCHASE_REVENUE,
      EVT_IGE_FREE_CREDITS_PURCHASE_LEVEL,
      EVT_IGE_GAME_START_CASH_DETAIL,
      EVT_OFFERWALL_ITEM_REDEEMED_STORE_EAL,
      EVT_OFFERWALL_ITEM_REDEEMED_USER_LEVEL_EAL,
      EVT_OFFERWALL_ITEM_CLICK_EAL,
      EVT_OFFERWALL_STORE_VISIT_EAL,
      EVT_INGAME_AD_CLICK,
      EVT_INGAME_LEVEL_FREE_CREDITS_COUNT,
      EVT_INGAME_LEVEL_PAID_CREDITS_COUNT,
      EVT_USER_LEVEL_MTX_ITEM_PURCHASED,
      EVT_IGE_GAME_START_FREE_CREDIT,
      EVT_IGE_GAME_START_PAID_CREDIT,
      EVT_INGAME_EMAIL_OPEN = 50001,
      EVT_INGAME_EMAIL_SEND,
      EVT_INGAME_EMAIL_RECEIEVE,
      EVT_MEDIAPICKER_OPEN,
      EVT_ACCESS_BT_MENU,
      EVT_BEGIN_BT_SESSION,
      EVT_COMPLETE_BT_SESSION,
      EVT_ACCESS_WIFI_MENU,
      EVT_BEGIN_WIFI_SESSION,
      EVT_COMPLETE_WIFI_SESSION,
      EVT_USR_ISSUE_PUSH_NOTIFICATION_CHALLENGE,
      EVT_LANGUAGE_SELECTED,
      EVT_MENU_PROGRESSION_MAINMENU_SELECTED,
      EVT_MENU_PROGRESSION_MAINMENU_SUBMENU_SELECTED,
      EVT_MENU_PROGRESSION_GAMEMENU_SELECTED,
      EVT_MENU_PROGRESSION_GAMEMENU_SUBMENU_SELECTED,
      EVT_DEVICE_ORIENTATION_CHANGED,
      EVT_ERROR_BLUETOOTH_WIFI_BOTH_ACTIVE,
      EVT_ACCESS_INGAME_SCREEN = 60001,
      EVT_LEAVE_INGAME_SCREEN,
      EVT_USER_GAMEPLAY_FUNNEL_EAL,
      EVT_USER_TUTORIAL_FUNNEL_EAL,
      EVT_USER_TRANSACTION_FUNNEL,
      EVT_USER_MESSAGING_FUNNEL,
      EVT_USER_SIGNUP_FUNNEL,
      EVT_EVENTS_PURGED = 70000,
      EVT_GP_LEVEL_PROMOTION_DAYS_TOTAL_EAL = 70005,
      EVT_GP_LEVEL_PROMOTION_GAMEPLAY_TIME_TOTAL_EAL,
      EVT_GP_ACHIEVEMENTS_CHECKPOINTS_EAL,
      EVT_GP_XPGAIN_EVENT_EAL,
      EVT_GP_EVENT_USER_EAL,
      EVT_GP_APP_START_USER_LEVEL_EAL,
      EVT_USER_RESOURCE_LEVEL,
      EVT_RESOURCE_1_MAX,
      EVT_RESOURCE_1_DEPLETED,
      EVT_RESOURCE_2_MAX,
      EVT_RESOURCE_2_DEPLETED,
      EVT_EBISU_EMAIL_PROMPT = 80032,
      EVT_EBISU_PROMPT_INPUT,
      EVT_EBISU_REGISTRATION_FUNNEL,
      EVT_EBISU_OPTIONAL_REGISTRATION_FIELDS,
      EVT_EBISU_REGISTRATION_ERROR,
      EVT_EBISU_SIGNIN_FUNNEL,
      EVT_EBISU_SIGNIN_ERROR,
      EVT_EBISU_USER_SIGNIN,
      EVT_EBISU_USER_FRIENDS_COUNT,
      EVT_EBISU_ENTER_EBISUUI,
      EVT_EBISU_FRIENDS_VISIT,
      EVT_EBISU_FRIEND_SEARCH,
      EVT_EBISU_FRIEND_INVITE_SENT,
      EVT_EBISU_FRIEND_INVITE_ACCPTED,
      EVT_EBISU_NEWSFEED_VISIT,
      EVT_EBISU_NEWSFEED_TILE_BUTTON_CLICK,
      EVT_EBISU_NEWSFEED_BANNER_CLICK,
      EVT_EBISU_NEWSFEED_UPDATES,
      EVT_EBISU_PROFILE_VISIT,
      EVT_EBISU_LOGO_YES_CLICK,
      EVT_EBISU_LOGO_NO_CLICK,
      EVT_EBISU_RECOVER_PASSWORD_FUNNEL,
      EVT_EBISU_USER_SIGNOUT,
      EVT_EBISU_LOAD_FAIL,
      EVT_EBISU_FRIEND_PROFILE_BANNER_CLICK,
      EVT_EBISU_FRIEND_PROFILE_GAME_ICON_CLICK,
      EVT_EBISU_FRIEND_INVITE_REJECTED,
      EVT_EBISU_PROFILE_BANNER_CLICK,
      EVT_EBISU_PROFILE_GAME_ICON_CLICK,
      EVT_GAME_ERROR_CONNECTIVITY = 90000,
      /// <summary>
      /// Numbering jumps back down here, so values stop rising in declaration order: EVT_ITEM_GAIN
      /// is 2386 and EVT_VIDEO_OFFER_WALL_CLICK 2409. ASSET_FIRST_LOAD is 2424 and
      /// EVT_TYPE_UNITY_ERROR 2432.
      /// </summary>
      EVT_USER_ID_ASSOCIATION = 2385,
      EVT_ITEM_GAIN,
      EVT_RUNE_USED,
      EVT_UNIT_COUNT_COMMON,
      EVT_UNIT_COUNT_RARE,
      EVT_LOSS_WHEN_DEFENDING,
      EVT_WIN_WHEN_DEFENDING,
      EVT_LOSS_WHEN_ATTACKING,
      EVT_WIN_WHEN_ATTACKING,
      EVT_FLEE_WHEN_ATTACKING,
      EVT_HERO_CONSUMED,
      EVT_HERO_PROMOTE,
      EVT_HERO_XP,
      EVT_HERO_LVL_UP,
      EVT_HERO_TRAIN,
      EVT_HERO_USED,
      EVT_ACCEPT_PUSH_NOTE,
      EVT_NODE_ATTEMPTED,
      EVT_NODE_MASTERED,
      EVT_FIRST_FB_SIGNON,
      EVT_LEADER_BOARD_RANK,
      EVT_UI_RETREAT,
      EVT_UI_NEXT,
      EVT_UI_HELP,
      EVT_VIDEO_OFFER_WALL_CLICK,
      ASSET_FIRST_LOAD = 2424,
      ASSET_DELIVERY_COMPLETE,
      EVT_MTX_PURCHASE = 2431,
      EVT_TYPE_UNITY_ERROR
    };

#endregion

#region Unwrapped enums
    private const uint kAUTO_CALCULATE = 0xFFFFFFFF;
#endregion
#region SPI_Containers
#endregion
    /// <summary>
    /// Native tracking handle, IntPtr.Zero once Destroy has run. Only the LogEAServer overloads
    /// test it; the other methods pass it on as stored.
    /// </summary>
    private IntPtr _tracking;

    // The native plug-in's entry points are answered by its stand-in EASPUnityPlugin (stubs/Plugins/EASP).
    private static IntPtr EASPTrackingCreate(IntPtr handler) { return EASPUnityPlugin.EASPTrackingCreate(handler); }
    private static void EASPTrackingDestroy(IntPtr p) { EASPUnityPlugin.EASPTrackingDestroy(p); }
    private static bool EASPTrackingLogEAServer2(IntPtr p, int eventType, int eventKeyType01, [MarshalAs (UnmanagedType.LPStr)] string eventValue01, int eventKeyType02, [MarshalAs (UnmanagedType.LPStr)] string eventValue02, long timestamp) { return EASPUnityPlugin.EASPTrackingLogEAServer2(p, eventType, eventKeyType01, eventValue01, eventKeyType02, eventValue02, timestamp); }
    private static bool EASPTrackingLogEAServer3(IntPtr p, int eventType, int eventKeyType01, [MarshalAs (UnmanagedType.LPStr)] string eventValue01, int eventKeyType02, [MarshalAs (UnmanagedType.LPStr)] string eventValue02, int eventKeyType03, [MarshalAs (UnmanagedType.LPStr)] string eventValue03, long timestamp) { return EASPUnityPlugin.EASPTrackingLogEAServer3(p, eventType, eventKeyType01, eventValue01, eventKeyType02, eventValue02, eventKeyType03, eventValue03, timestamp); }
    private static void EASPSetLoggingConfig(IntPtr p, uint postPeriodSeconds, uint memoryCacheSize) { EASPUnityPlugin.EASPSetLoggingConfig(p, postPeriodSeconds, memoryCacheSize); }
    private static void EASPSetLoggingDisable(IntPtr p, bool disable) { EASPUnityPlugin.EASPSetLoggingDisable(p, disable); }
    private static bool EASPIsLoggingDisabled(IntPtr p) { return EASPUnityPlugin.EASPIsLoggingDisabled(p); }
    private static void EASPForcePostEvents(IntPtr p, uint count) { EASPUnityPlugin.EASPForcePostEvents(p, count); }
    private static int EASPDidInstallApp(IntPtr p, int sellID) { return EASPUnityPlugin.EASPDidInstallApp(p, sellID); }
    private static void EASPSetChannelID(IntPtr p, int channelID) { EASPUnityPlugin.EASPSetChannelID(p, channelID); }
    private static void EASPTrackingSetLanguageCode(IntPtr p, [MarshalAs (UnmanagedType.LPStr)] string langCode) { EASPUnityPlugin.EASPTrackingSetLanguageCode(p, langCode); }
    private static void EASPSetUserLevel(IntPtr p, int userLevel) { EASPUnityPlugin.EASPSetUserLevel(p, userLevel); }
    

    /// <summary>
    /// Each Tracking owns one native tracking object made from the given handler. Client.Init
    /// builds it right after it creates its handler proxy.
    /// </summary>
    public Tracking(IntPtr handler) {
      _tracking = EASPTrackingCreate(handler);
    }

    /// <summary>
    /// Runs on the finalizer thread at a time the garbage collector picks. Through Destroy, it
    /// releases the native object if the owner never called Destroy.
    /// </summary>
    ~Tracking () {
      Destroy ();
    }

    // No wrapped/objects/arrays

    public void Destroy () {
      // Zeroing the handle makes a second Destroy, for example the finalizer's call after an
      // explicit one, a no-op instead of a second native release.
      if (_tracking != IntPtr.Zero) {
        EASPTrackingDestroy (_tracking);
        _tracking = IntPtr.Zero;
      }
    }

    /// <summary>
    /// Two-key overload: it sends the event type, two key/value pairs and a timestamp, each enum
    /// passed as its int value. It returns the native result, or false when there is no native
    /// object.
    /// </summary>
    public bool LogEAServer(EventType eventType, EventKeyType eventKeyType01, string eventValue01, EventKeyType eventKeyType02, string eventValue02, DateTime timestamp) {
      // After Destroy, or if the native create returned zero, the call only logs an error and
      // reports failure.
      if (_tracking == IntPtr.Zero) {
        UnityEngine.Debug.LogError("EASP.Tracking.LogEAServer() call without a native binding.");
        return false;
      }
      // DateTime.Ticks ignores Kind and counts 100 ns steps, so dividing by 10,000,000 yields
      // whole seconds and drops the fraction. For example, 15,000,000 ticks becomes 1, and
      // GetDateTime(1) gives back only 10,000,000 ticks.
      return EASPTrackingLogEAServer2(_tracking, (int)eventType, (int)eventKeyType01, eventValue01, (int)eventKeyType02, eventValue02, (timestamp.Ticks / 10000000) );
    }

    public bool LogEAServer(EventType eventType, EventKeyType eventKeyType01, string eventValue01, EventKeyType eventKeyType02, string eventValue02) {
      // With no timestamp given, the current UTC time is used.
      return LogEAServer(eventType, eventKeyType01, eventValue01, eventKeyType02, eventValue02, System.DateTime.UtcNow);
    }

    /// <summary>
    /// Same as the two-key overload, with a third key/value pair passed to the three-key native
    /// entry point.
    /// </summary>
    public bool LogEAServer(EventType eventType, EventKeyType eventKeyType01, string eventValue01, EventKeyType eventKeyType02, string eventValue02, EventKeyType eventKeyType03, string eventValue03, DateTime timestamp) {
      if (_tracking == IntPtr.Zero) {
        UnityEngine.Debug.LogError("EASP.Tracking.LogEAServer() call without a native binding.");
        return false;
      }
      // Uses the same whole-second conversion as the two-key overload.
      return EASPTrackingLogEAServer3(_tracking, (int)eventType, (int)eventKeyType01, eventValue01, (int)eventKeyType02, eventValue02, (int)eventKeyType03, eventValue03, (timestamp.Ticks / 10000000) );
    }

    public bool LogEAServer(EventType eventType, EventKeyType eventKeyType01, string eventValue01, EventKeyType eventKeyType02, string eventValue02, EventKeyType eventKeyType03, string eventValue03) {
      return LogEAServer(eventType, eventKeyType01, eventValue01, eventKeyType02, eventValue02, eventKeyType03, eventValue03, System.DateTime.UtcNow);
    }

    /// <summary>
    /// Both values are forwarded unchanged; no range check happens on the managed side.
    /// </summary>
    public void SetLoggingConfig(uint postPeriodSeconds, uint memoryCacheSize)
    {
      EASPSetLoggingConfig(_tracking, postPeriodSeconds, memoryCacheSize);
    }

    public void SetLoggingDisable(bool disable)
    {
      EASPSetLoggingDisable(_tracking, disable);
    }

    public bool IsLoggingDisabled()
    {
      return EASPIsLoggingDisabled(_tracking);
    }

    /// <summary>
    /// The default is the largest uint value, the same bits as kAUTO_CALCULATE. It is passed
    /// through as is.
    /// </summary>
    public void ForcePostEvents(uint count = 0xFFFFFFFF)
    {
      EASPForcePostEvents(_tracking, count);
    }

    /// <summary>
    /// The native int result becomes a RequestID through the implicit conversion.
    /// </summary>
    public RequestID DidInstallApp(int sellID)
    {
      return (RequestID)EASPDidInstallApp(_tracking, sellID);
    }

    public void SetChannelID(int channelID)
    {
      EASPSetChannelID(_tracking, channelID);
    }

    public void SetLanguageCode(string langCode)
    {
      EASPTrackingSetLanguageCode (_tracking, langCode);
    }

    public void SetUserLevel(int userLevel)
    {
      EASPSetUserLevel(_tracking, userLevel);
    }

  }

  /// <summary>
  /// Plain holder with a numeric code and a text description; nothing in the code shown here fills
  /// it.
  /// </summary>
  public class ErrorData {
    public int Code { get; set; }
    public string Description { get; set; }
  }

  /// <summary>
  /// Plain value box; the implicit conversion lets it be used directly where an int is expected.
  /// </summary>
  public class IntegerData {
    public int Value { get; set; }
    
    public static implicit operator int(IntegerData o) {
      return o.Value;
    }
  }

  public class BoolData {
    public bool Value { get; set; }

    /// <summary>
    /// Unwraps the box so a BoolData reads as a plain bool.
    /// </summary>
    public static implicit operator bool(BoolData o) {
      return o.Value;
    }
  }

  public class MTX
  {
#region SWIG wrapped enums
    /// <summary>
    /// Positional values 0 to 3 cross the native boundary as ints. GetStoreType casts whatever int
    /// comes back, so a value outside 0 to 3 yields an unnamed StoreType instead of an error.
    /// </summary>
    public enum StoreType
    {
      STORE_UNKNOWN,
      STORE_ANDROID,
      STORE_AMAZON,
      STORE_VERIZON
    };
#endregion

#region SWIG wrapped values
    /// <summary>
    /// Int wrapper in the same style as RequestID, but without Equals, == or GetHashCode overrides.
    /// Two instances holding the same value therefore compare by reference, and values are compared
    /// after converting to int.
    /// </summary>
    public class CategoryID
    {
      private int _value;

      public static implicit operator int(CategoryID id)
      {
        return id._value;
      }

      public static implicit operator CategoryID(int v)
      {
        return new CategoryID() { _value = v };
      }
    }

#endregion

#region SWIG wrapped classes
    public class Category
    {
      public int Id { get; set; }
      public string Title { get; set; }
      public byte[] SelImgData { get; set; }
      public byte[] RegImgData { get; set; }
    };

    public class ItemContent
    {
      public int SellID { get; set; }
      public byte[] Content { get; set; }
      public string FileURL { get; set; }
    };

    public class ItemInfo
    {
      public int SellID { get; set; }
      public bool IsGranted { get; set; }
      public string[] TransactionData { get; set; }
    };

    public class Product
    {
      public string Title { get; set; }
      public string Desc { get; set; }
      public string Version { get; set; }
      public string ProdIdentifier { get; set; }
      //-------------------------------------------------
      // Arrays of MTX_CATEGORY_ID as int[] were
      // too much work to use over SWIG
      // Instead the implementation is similar to
      // how SWIG wraps enums with defined values.
      public CategoryID[] CategoryIDs { get; set; }
      public string LocalCurrency { get; set; }
      public string CurrencySymbol { get; set; }
      public int SellId { get; set; }
      public int PackSize { get; set; }
      public double ItemPrice { get; set; }
      public DateTime ReleaseDate { get; set; }
      public byte[] BinPack { get; set; }
      public bool IsFree { get; set; }
      public bool IsGranted { get; set; }
      public bool IsDownloadable { get; set; }
      public bool IsConsumable { get; set; }
    };

#endregion

#region SPI_Containers
#endregion

    /// <summary>
    /// Native store handle; it is IntPtr.Zero after Destroy, and every method below passes it as
    /// stored.
    /// </summary>
    IntPtr _mtx;

    // The store SDK's native entry points are answered by its stand-in EASPMTXPlugin (stubs/Plugins/EASPMTX).
    private static IntPtr EASPMTXCreate(IntPtr handler) { return EASPMTXPlugin.EASPMTXCreate(handler); }
    private static void EASPMTXDestroy(IntPtr p) { EASPMTXPlugin.EASPMTXDestroy(p); }
    private static void EASPMTXSetLanguageCode(IntPtr mtx, string langcode) { EASPMTXPlugin.EASPMTXSetLanguageCode(mtx, langcode); }
    private static int EASPMTXIsStoreAvailable(IntPtr mtx) { return EASPMTXPlugin.EASPMTXIsStoreAvailable(mtx); }
    private static int EASPMTXDownloadItem(IntPtr mtx, int itemSellId) { return EASPMTXPlugin.EASPMTXDownloadItem(mtx, itemSellId); }
    private static int EASPMTXUnlockFreeItem(IntPtr mtx, int itemSellId) { return EASPMTXPlugin.EASPMTXUnlockFreeItem(mtx, itemSellId); }
    private static uint EASPMTXGetPercentDownloaded(IntPtr mtx, int itemSellId) { return EASPMTXPlugin.EASPMTXGetPercentDownloaded(mtx, itemSellId); }
    private static int EASPMTXGetAllItems(IntPtr mtx, bool loadDescPacks) { return EASPMTXPlugin.EASPMTXGetAllItems(mtx, loadDescPacks); }
    private static int EASPMTXGetItemsByCategoryID(IntPtr mtx, int categoryID, bool loadDescPacks) { return EASPMTXPlugin.EASPMTXGetItemsByCategoryID(mtx, categoryID, loadDescPacks); }
    private static int EASPMTXGetSearchedItems(IntPtr mtx, string searchString, bool loadDescPacks) { return EASPMTXPlugin.EASPMTXGetSearchedItems(mtx, searchString, loadDescPacks); }
    private static int EASPMTXGetMyPurchasedItems(IntPtr mtx, bool loadDescPacks) { return EASPMTXPlugin.EASPMTXGetMyPurchasedItems(mtx, loadDescPacks); }
    private static int EAPSMTXGetNewItems(IntPtr mtx, bool loadDescPacks) { return EASPMTXPlugin.EAPSMTXGetNewItems(mtx, loadDescPacks); }
    private static int EASPMTXGetCategories(IntPtr mtx) { return EASPMTXPlugin.EASPMTXGetCategories(mtx); }
    private static int EASPMTXGetStoreBadgesCount(IntPtr mtx) { return EASPMTXPlugin.EASPMTXGetStoreBadgesCount(mtx); }
    private static bool EASPMTXIsItemAllowed(IntPtr mtx, int itemSellId) { return EASPMTXPlugin.EASPMTXIsItemAllowed(mtx, itemSellId); }
    private static int EASPMTXPurchaseItem(IntPtr mtx, int itemSellId) { return EASPMTXPlugin.EASPMTXPurchaseItem(mtx, itemSellId); }
    private static int EASPMTXRestoreItems(IntPtr mtx) { return EASPMTXPlugin.EASPMTXRestoreItems(mtx); }
    private static void EASPMTXNotifyAboutInstallationOfConsumableItem(IntPtr mtx, int itemSellId, uint count) { EASPMTXPlugin.EASPMTXNotifyAboutInstallationOfConsumableItem(mtx, itemSellId, count); }
    private static void EASPMTXInterruptCurrentPurchaseProcess(IntPtr mtx) { EASPMTXPlugin.EASPMTXInterruptCurrentPurchaseProcess(mtx); }
    private static uint EASPMTXGetUnspentConsumableItemCount(IntPtr mtx, int itemSellId) { return EASPMTXPlugin.EASPMTXGetUnspentConsumableItemCount(mtx, itemSellId); }
    private static void EASPMTXClearAllData(IntPtr mtx) { EASPMTXPlugin.EASPMTXClearAllData(mtx); }
    private static int EASPMTXDownloadPackFromURL(IntPtr mtx, string fileURL) { return EASPMTXPlugin.EASPMTXDownloadPackFromURL(mtx, fileURL); }
    private static void EASPMTXSetStoreType(IntPtr mtx, int storeType) { EASPMTXPlugin.EASPMTXSetStoreType(mtx, storeType); }
    private static int EASPMTXGetStoreType(IntPtr mtx) { return EASPMTXPlugin.EASPMTXGetStoreType(mtx); }
    private static IntPtr EASPMTXGetPurchaseReceipt() { return EASPMTXPlugin.EASPMTXGetPurchaseReceipt(); }
    

    /// <summary>
    /// Creates the native store object from the given handler, and the instance owns it until
    /// Destroy.
    /// </summary>
    public MTX(IntPtr handler)
    {
      _mtx = EASPMTXCreate(handler);
    }

    /// <summary>
    /// Finalizer backstop for a missing explicit Destroy; it runs on the garbage collector's
    /// thread.
    /// </summary>
    ~MTX() {
      Destroy();
    }

    /// <summary>
    /// Zeroing the handle makes repeated calls, including the finalizer's, skip the native release.
    /// </summary>
    public void Destroy() {
      if (_mtx != IntPtr.Zero) {
        EASPMTXDestroy(_mtx);
        _mtx = IntPtr.Zero;
      }
    }

    //-------------------------------------------------
    // End of generated code

    public void SetLanguageCode(string langCode)
    {
      EASPMTXSetLanguageCode(_mtx, langCode);
    }

    /// <summary>
    /// Returns the native int as a RequestID, the same type that Client.HandleSPEvent receives.
    /// </summary>
    public RequestID IsStoreAvailable()
    {
      return (RequestID)EASPMTXIsStoreAvailable(_mtx);
    }

    public RequestID DownloadItem(int itemSellId)
    {
      return (RequestID)EASPMTXDownloadItem(_mtx, itemSellId);
    }

    /// <summary>
    /// The native call returns an int, but this wrapper discards it and returns nothing.
    /// </summary>
    public void UnlockFreeItem(int itemSellId)
    {
      EASPMTXUnlockFreeItem(_mtx, itemSellId);
    }

    /// <summary>
    /// Unlike the request-style methods, this returns the native uint directly, without a
    /// RequestID.
    /// </summary>
    public uint GetPercentDownloaded(int itemSellId)
    {
      return EASPMTXGetPercentDownloaded(_mtx, itemSellId);
    }

    /// <summary>
    /// loadDescPacks defaults to true here and in the other item queries, so callers have to pass
    /// false explicitly to skip the packs.
    /// </summary>
    public RequestID GetAllItems(bool loadDescPacks = true)
    {
      return (RequestID)EASPMTXGetAllItems(_mtx, loadDescPacks);
    }

    public RequestID GetItemsByCategoryID(int categoryID, bool loadDescPacks = true)
    {
      return (RequestID)EASPMTXGetItemsByCategoryID(_mtx, categoryID, loadDescPacks);
    }

    public RequestID GetSearchedItems(string searchString, bool loadDescPacks = true)
    {
      return (RequestID)EASPMTXGetSearchedItems(_mtx, searchString, loadDescPacks);
    }

    public RequestID GetMyPurchasedItems(bool loadDescPacks = true)
    {
      return (RequestID)EASPMTXGetMyPurchasedItems(_mtx, loadDescPacks);
    }

    /// <summary>
    /// Routed through the entry point named EAPSMTXGetNewItems, not through an EASPMTX-prefixed
    /// one.
    /// </summary>
    public RequestID GetNewItems(bool loadDescPacks = true)
    {
      return (RequestID)EAPSMTXGetNewItems(_mtx, loadDescPacks);
    }

    public RequestID GetCategories()
    {
      return (RequestID)EASPMTXGetCategories(_mtx);
    }

    public RequestID GetStoreBadgesCount()
    {
      return (RequestID)EASPMTXGetStoreBadgesCount(_mtx);
    }

    public bool IsItemAllowed(int itemSellId)
    {
      return EASPMTXIsItemAllowed(_mtx, itemSellId);
    }

    public RequestID PurchaseItem(int itemSellId)
    {
      return (RequestID)EASPMTXPurchaseItem(_mtx, itemSellId);
    }

    public RequestID RestoreItems()
    {
      return (RequestID)EASPMTXRestoreItems(_mtx);
    }

    /// <summary>
    /// count defaults to 1 and is forwarded unchecked; 0 is passed through like any other value.
    /// </summary>
    public void NotifyAboutInstallationOfConsumableItem(int itemSellId, uint count = 1)
    {
      EASPMTXNotifyAboutInstallationOfConsumableItem(_mtx, itemSellId, count);
    }

    public void InterruptCurrentPurchaseProcess()
    {
      EASPMTXInterruptCurrentPurchaseProcess(_mtx);
    }

    public uint GetUnspentConsumableItemCount(int itemSellId)
    {
      return EASPMTXGetUnspentConsumableItemCount(_mtx, itemSellId);
    }

    public void ClearAllData()
    {
      EASPMTXClearAllData(_mtx);
    }

    /// <summary>
    /// Returns the raw native int instead of wrapping it in RequestID like the other request calls.
    /// </summary>
    public int DownloadPackFromURL(string fileURL)
    {
      return EASPMTXDownloadPackFromURL(_mtx, fileURL);
    }

    public void SetStoreType(StoreType storeType)
    {
      EASPMTXSetStoreType(_mtx, (int)storeType);
    }

    public StoreType GetStoreType()
    {
      return (StoreType)EASPMTXGetStoreType(_mtx);
    }

    /// <summary>
    /// PtrToStringAnsi copies the native null-terminated ANSI text into a new managed string and
    /// returns null for a zero pointer. The native buffer is not freed here.
    /// </summary>
    public string GetPurchaseReceipt()
    {
      return System.Runtime.InteropServices.Marshal.PtrToStringAnsi(EASPMTXGetPurchaseReceipt());
    }

  }

  /// <summary>
  /// Unlike the other wrappers, this class imports its entry points straight from the
  /// EASPUnityPlugin native library through DllImport.
  /// </summary>
  public class PushNotifications {
    private IntPtr _proxy;

    /// <summary>
    /// Only the create and destroy imports take a handle. The launch-notification, update and
    /// language-code imports take none, so they never receive _proxy.
    /// </summary>
    [DllImport("EASPUnityPlugin", EntryPoint="EASPPushNotificationCreate")]
    private static extern IntPtr EASPPushNotificationCreate(IntPtr handler, string id);
    [DllImport("EASPUnityPlugin", EntryPoint="EASPPushNotificationDestroy")]
    private static extern void EASPPushNotificationDestroy(IntPtr p);
    [DllImport("EASPUnityPlugin", EntryPoint="EASPPushNotificationGetLaunchNotification")]
    private static extern IntPtr EASPPushNotificationGetLaunchNotification();
    [DllImport("EASPUnityPlugin", EntryPoint="EASPPushNotificationGetLaunchNotificationBadgeCount")]
    private static extern int EASPPushNotificationGetLaunchNotificationBadgeCount();
    [DllImport("EASPUnityPlugin", EntryPoint="EASPPushNotificationUpdate")]
    private static extern IntPtr EASPPushNotificationUpdate();
    [DllImport("EASPUnityPlugin", EntryPoint="EASPPushNotificationSetLanguageCode")]
    private static extern void EASPPushNotificationSetLanguageCode([MarshalAs (UnmanagedType.LPStr)] string langCode);

    /// <summary>
    /// Client creates this object only when the ServersURLsReceived event arrives, and passes its
    /// handler and gcmSenderId.
    /// </summary>
    public PushNotifications(IntPtr handler, string id)
    {
      _proxy = EASPPushNotificationCreate(handler, id);
    }
    
    ~PushNotifications()
    {
      Destroy();
    }

    /// <summary>
    /// A zero native pointer becomes null here, so null means no launch notification text was
    /// returned.
    /// </summary>
    public string GetLaunchNotification()
    {
      return System.Runtime.InteropServices.Marshal.PtrToStringAnsi(EASPPushNotificationGetLaunchNotification());
    }

    /// <summary>
    /// Returns the native int as is, with no handle involved.
    /// </summary>
    public int GetLaunchNotificationBadgeCount()
    {
      return EASPPushNotificationGetLaunchNotificationBadgeCount();
    }
    
    /// <summary>
    /// Returns null once the native side hands back a zero pointer. Client.Update relies on that
    /// null to end its per-frame drain loop.
    /// </summary>
    public string Update()
    {
      return System.Runtime.InteropServices.Marshal.PtrToStringAnsi(EASPPushNotificationUpdate());
    }

    public void Destroy()
    {
      // Zeroing after release keeps the finalizer's later call from destroying the native object
      // twice.
      if (_proxy != IntPtr.Zero)
      {
        EASPPushNotificationDestroy(_proxy);
        _proxy = IntPtr.Zero;
      }
    }

    /// <summary>
    /// The language code is forwarded without _proxy, so the call does not depend on this
    /// instance's native object.
    /// </summary>
    public void SetLanguageCode(string langCode)
    {
      EASPPushNotificationSetLanguageCode(langCode);
    }
  }

  /// <summary>
  /// Has only static members and no handle of its own; handlers are supplied by the caller on each
  /// request.
  /// </summary>
  public class ServiceRepository {
    
#region SWIG wrapped enums
#endregion

#region SWIG wrapped values
  // The native plug-in's entry points are answered by its stand-in EASPUnityPlugin (stubs/Plugins/EASP).
  private static int EASPServiceRepositoryGetEAMobileUId(IntPtr handler) { return EASPUnityPlugin.EASPServiceRepositoryGetEAMobileUId(handler); }
  /// <summary>
  /// The native int result of the set call is returned here but dropped by SetEAMobileUId.
  /// </summary>
  private static int EASPServiceRepositorySetEAMobileUId(int eaMobileUId) { return EASPUnityPlugin.EASPServiceRepositorySetEAMobileUId(eaMobileUId); }
  private static int EASPServiceRepositoryGetAnonEAMobileUId(bool updatePriority, IntPtr handlerProxy) { return EASPUnityPlugin.EASPServiceRepositoryGetAnonEAMobileUId(updatePriority, handlerProxy); }
  private static int EASPServiceRepositoryGetAppSellID(IntPtr handler) { return EASPUnityPlugin.EASPServiceRepositoryGetAppSellID(handler); }
  private static void EASPServiceRepositoryOnLifeCycleFocusLost() { EASPUnityPlugin.EASPServiceRepositoryOnLifeCycleFocusLost(); }
  private static void EASPServiceRepositoryOnLifeCyclePause() { EASPUnityPlugin.EASPServiceRepositoryOnLifeCyclePause(); }
  private static void EASPServiceRepositoryOnLifeCycleResume() { EASPUnityPlugin.EASPServiceRepositoryOnLifeCycleResume(); }
  private static void EASPServiceRepositoryOnLifeCycleFocusGained() { EASPUnityPlugin.EASPServiceRepositoryOnLifeCycleFocusGained(); }

  /// <summary>
  /// Wraps the native int in a RequestID.
  /// </summary>
  public static RequestID GetEAMobileUId(IntPtr handler)
  {
    return (RequestID)EASPServiceRepositoryGetEAMobileUId(handler);
  }

  public static void SetEAMobileUId(int eaMobileUId)
  {
    EASPServiceRepositorySetEAMobileUId (eaMobileUId);
  }

  /// <summary>
  /// updatePriority and the handler are forwarded in the native parameter order, with the flag
  /// first.
  /// </summary>
  public static RequestID GetAnonEAMobileUId(bool updatePriority, IntPtr handler)
  {
    return (RequestID)EASPServiceRepositoryGetAnonEAMobileUId(updatePriority, handler);
  }

  /// <summary>
  /// Same pattern: native int in, RequestID out through the implicit conversion.
  /// </summary>
  public static RequestID GetAppSellID(IntPtr handler)
  {
    return (RequestID)EASPServiceRepositoryGetAppSellID(handler);
  }

  /// <summary>
  /// The four life-cycle methods take no arguments and forward straight to the plug-in.
  /// </summary>
  public static void OnLifeCycleFocusLost()
  {
    EASPServiceRepositoryOnLifeCycleFocusLost();
  }

  public static void OnLifeCyclePause()
  {
    EASPServiceRepositoryOnLifeCyclePause();
  }

  public static void OnLifeCycleResume()
  {
    EASPServiceRepositoryOnLifeCycleResume();
  }

  public static void OnLifeCycleFocusGained()
  {
    EASPServiceRepositoryOnLifeCycleFocusGained();
  }
#endregion
  }

  /// <summary>
  /// Drives the plug-in from a Unity component. Init must run before Update, because the handler it
  /// creates is used on every frame and when push is built. The only link back from native events
  /// is the static instance.
  /// </summary>
  public class Client : MonoBehaviour
  {
    // The native plug-in's entry points are answered by its stand-in EASPUnityPlugin (stubs/Plugins/EASP).
    private static IntPtr EASPHandlerProxyCreate() { return EASPUnityPlugin.EASPHandlerProxyCreate(); }
    private static void EASPInit(string appId, string appVersion, string appEnvironment, string dataPath, bool inEditor) { EASPUnityPlugin.EASPInit(appId, appVersion, appEnvironment, dataPath, inEditor); }
    private static void EASPHandlerProxyDestroy(IntPtr handler) { EASPUnityPlugin.EASPHandlerProxyDestroy(handler); }
    private static void EASPShutdown() { EASPUnityPlugin.EASPShutdown(); }
    private static void EASPHandlerUpdate(IntPtr handler) { EASPUnityPlugin.EASPHandlerUpdate(handler); }
    private static void EASPUpdate() { EASPUnityPlugin.EASPUpdate(); }
    private static IntPtr EASPGetOSLanguageCode() { return EASPUnityPlugin.EASPGetOSLanguageCode(); }
    private static IntPtr EASPGetOSCountryCode() { return EASPUnityPlugin.EASPGetOSCountryCode(); }
    private static IntPtr EASPGetEADeviceID() { return EASPUnityPlugin.EASPGetEADeviceID(); }

    /// <summary>
    /// Each construction replaces instance, so the most recently created Client receives the events
    /// dispatched through DispatchSPEvent.
    /// </summary>
    protected Client() {
      instance = this;
    }

    /// <summary>
    /// Single target for DispatchSPEvent; it is cleared only by the finalizer of the Client it
    /// refers to.
    /// </summary>
    private static Client instance { get; set; }

    /// <summary>
    /// Native handler proxy created in Init; Tracking and PushNotifications are built from it, and
    /// OnDestroy releases it last.
    /// </summary>
    protected IntPtr handler { get; set; }
    /// <summary>
    /// Created in Init and released first in OnDestroy.
    /// </summary>
    protected Tracking tracking { get; set; }
    protected PushNotifications push { get; set; }
    /// <summary>
    /// Stored by Init so that ForwardSPEvent can pass it to PushNotifications later, when
    /// ServersURLsReceived arrives.
    /// </summary>
    protected string gcmSenderId { get; set; }

    ~Client () {
      // A finalizer runs only after the object is unreachable, and instance itself keeps a
      // reference to it. The reset is therefore limited to the case where instance still refers
      // to this Client, so a newer Client stays the target.
      if (object.ReferenceEquals(instance, this)) {
        instance = null;
      }
    }

    /// <summary>
    /// The steps run in a fixed order. Native init comes first, then the handler proxy, then
    /// Tracking, which needs that handler. push is not created here.
    /// </summary>
    public void Init(string appId, string appVersion, string appEnvironment, string gcmSenderId) {
      Boolean inEditor = false;
      this.gcmSenderId = gcmSenderId;

      // We have to do this, because RuntimePlatform.WindowsEditor is not available if it's a mobile build.
      switch (Application.platform) {
      // Only these two editor platforms set inEditor to true; every other platform, including all
      // players, leaves it false.
      case RuntimePlatform.OSXEditor:
      case RuntimePlatform.WindowsEditor:
        inEditor = true;
        break;
      default:
        break;
      }

      // The project root from FileUtil goes to the native init as its dataPath argument.
      EASPInit(appId, appVersion, appEnvironment, FileUtil.GetProjectRoot(), inEditor);
      // The proxy is created after EASPInit, and the same handle is reused for Tracking now and
      // for PushNotifications later.
      handler = EASPHandlerProxyCreate();
      tracking = new Tracking(handler);
    }

    /// <summary>
    /// Releases resources in reverse order of creation. Tracking and push were both built from
    /// handler, so they are destroyed before the handler proxy, and the native shutdown runs last.
    /// </summary>
    virtual public void OnDestroy() {
      //Forwards 'OnDestroy'
      if (tracking != null) {
        tracking.Destroy();
        tracking = null;
      }
      if (push != null) {
        push.Destroy();
        push = null;
      }
      // The handle is zeroed after the release so that the stored value no longer refers to the
      // destroyed proxy.
      EASPHandlerProxyDestroy(handler);
      handler = IntPtr.Zero;
      EASPShutdown();
    }

    /// <summary>
    /// Each frame, the handler proxy and then the global native state are pumped before pending
    /// push notifications are read.
    /// </summary>
    virtual public void Update() {
      //Forwards 'Update':
      EASPHandlerUpdate(handler);
      EASPUpdate();
      // push stays null until ServersURLsReceived arrives and after OnDestroy, so notifications
      // are read only between those points.
      if (push != null) {
        string notification = null;
        // Drains every queued notification in the same frame. The loop ends when
        // PushNotifications.Update returns null, and HandlePushNotification runs once per string.
        while ((notification = push.Update()) != null) {
          HandlePushNotification(notification);
        }
      }
    }

    /// <summary>
    /// Copies the native ANSI string, so null comes back when the plug-in returns a zero pointer.
    /// The country-code and device-ID getters below follow the same pattern.
    /// </summary>
    public string GetOSLanguageCode()
    {
      return System.Runtime.InteropServices.Marshal.PtrToStringAnsi(EASPGetOSLanguageCode());
    }

    public string GetOSCountryCode()
    {
      return System.Runtime.InteropServices.Marshal.PtrToStringAnsi(EASPGetOSCountryCode());
    }

    public string GetEADeviceID()
    {
      return System.Runtime.InteropServices.Marshal.PtrToStringAnsi(EASPGetEADeviceID());
    }

    // Forward EASP events
    public static bool DispatchSPEvent(int eventID, int requestID, object eventData) {
      bool forwarded = false;
      // UnityEngine.Object's bool conversion is false both for null and for a destroyed component.
      // Without a live Client the event is dropped and false is returned.
      if (instance) {
        // The raw int is cast to EventID without a range check, and requestID becomes a RequestID
        // through the implicit conversion.
        forwarded = instance.ForwardSPEvent((EventID)eventID, requestID, eventData);
      }
      return forwarded;
    }

    /// <summary>
    /// Handles the events the base class needs for itself, then always passes the event to
    /// HandleSPEvent and returns that result.
    /// </summary>
    private bool ForwardSPEvent(EventID eventID, RequestID requestID, object eventData) {

      // ServersURLsReceived is the only event with built-in handling; all other IDs go straight to
      // HandleSPEvent.
      switch(eventID) {
      case EventID.ServersURLsReceived:
        // Uses the handler and gcmSenderId from Init. If this event arrives again, push is
        // replaced, and the earlier object is released only by its finalizer.
        push = new PushNotifications(handler, gcmSenderId);
        break;
      }

      // Even after its built-in handling, the event reaches the subclass, and the subclass's
      // answer becomes DispatchSPEvent's return value.
      return HandleSPEvent(eventID, requestID, eventData);
    }
    
    /// <summary>
    /// The default reports every event as not handled; subclasses override this to consume events
    /// and return true.
    /// </summary>
    virtual public bool HandleSPEvent(EventID eventID, RequestID requestID, object eventData) {
      return false;
    }

    /// <summary>
    /// The default ignores the text. Update calls this once per notification drained from
    /// PushNotifications.
    /// </summary>
    virtual public void HandlePushNotification(string notification) {
    }
  }
}
