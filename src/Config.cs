/*
 * Answers tuning questions with fixed values written into its getters, so each getter returns the
 * same answer whatever entries the server sent. Initialize only stores the entry list and the
 * debug flag. GetDebugModeEnabled and GetServerDebugOptionsEnabled both read that one flag, so
 * they always agree, and both stay false until Initialize runs. The getters need no call order
 * beyond that.
 */
using System.Collections.Generic;

/// <summary>
/// The game's tuning settings. The server sends its config entries with the metadata at start-up
/// (GetMetadataService); the entries of this protocol carry no fields the client reads, so each
/// setting keeps the value below, and only the debug-mode flag comes from the server (the server
/// debug options follow it).
/// </summary>
public class Config : ILoggable
{
    private bool _debugMode;
    /// <summary>
    /// Starts as an empty list, so the field is not null even before Initialize runs.
    /// </summary>
    private List<Protos.ConfigEntry> _entries = new List<Protos.ConfigEntry>();

    /// <summary>
    /// Resolves through the injector on each access; this class keeps no reference of its own.
    /// </summary>
    public static Config Instance
    {
        get { return Injector.Instance.Get<Config>(); }
    }

    /// <summary>
    /// A null list is replaced by an empty one, so the Count in the log line never meets null.
    /// Calling Initialize again replaces both the entries and the flag.
    /// </summary>
    public void Initialize(List<Protos.ConfigEntry> entries, bool debugMode)
    {
        _entries = entries ?? new List<Protos.ConfigEntry>();
        _debugMode = debugMode;
        this.Log("Initialized with " + _entries.Count + " entries, debug mode " + _debugMode);
    }

    public int GetAssetVersion() { return 0; }
    public int GetClientAssetBundleMaxParallelBackgroundRequests() { return 0; }
    public int GetClientAssetBundleMaxParallelRequests() { return 4; }
    public float GetClientAssetCacheGlobalEvictionDelay() { return 0f; }
    public bool GetClientAssetCacheVersionDeltaEvictionEnabled() { return false; }
    public bool GetClientAssetManifestCachingEnabled() { return false; }
    public int GetClientAssetProgressFrameInterval() { return 1; }
    public bool GetClientBurstlyEnabled() { return false; }
    public long GetClientCacheTimeStore() { return 300000L; }
    public float GetClientEaspUpdateInterval() { return 60f; }
    public bool GetClientEventRefreshEnabled() { return true; }
    public bool GetClientExceptionReportingEnabled() { return false; }
    public bool GetClientFiksuEnabled() { return false; }
    public string GetClientFtueBattleScene() { return "env.ftue_battle_pre"; }
    public bool GetClientFtueEnabled() { return true; }
    public string GetClientGcmSenderId() { return ""; }
    public bool GetClientLocalPushNotesEnabled() { return true; }
    public int GetClientLocalPushNotesEnqueueThresholdTime() { return 300; }
    /// <summary>
    /// The threshold comes back as text, so a caller that needs a number has to parse it; "7"
    /// parses to 7.
    /// </summary>
    public string GetClientLocalPushNotesLapsedPlayerThresholdDays() { return "7"; }
    public int GetClientLocalPushNotesRuneOffsetTime() { return 0; }
    public bool GetClientLocalPushNotesUnclaimedEventsAnyEnabled() { return false; }
    public bool GetClientLocalPushNotesUnclaimedEventsEndEnabled() { return false; }
    public long GetClientLocalPushNotesUnclaimedEventsTimeSecs() { return 86400L; }
    public long GetClientLocalPushNotesUnclaimedMissionsTimeSecs() { return 86400L; }
    public string GetClientMainScreenScene() { return "env.mainscreen_pre"; }
    public long GetClientMinimumRequiredAvailableStorageBytes() { return 0L; }
    public bool GetClientMtxEnabled() { return true; }
    public bool GetClientNanigansEnabled() { return false; }
    public long GetClientOnslaughtScreenShowNextEventTime() { return 86400000L; }
    public string GetClientPlaceholderMapNodePrefab() { return "prefab.placeholder_mapnode"; }
    public string GetClientPlaceholderUnitPrefab() { return "unit.placeholder_unit"; }
    public bool GetClientProfileReportingEnabled() { return false; }
    public int GetClientPvpHubShowNewPlayerLevel() { return 1; }
    public bool GetClientStoreCachingEnabled() { return true; }
    public long GetClientStoreReceiptRetryInterval() { return 60000L; }
    public string GetClientSynergyEnvironment() { return ""; }
    public int GetClientTargetFrameRate() { return 30; }
    public float GetClientUncompressedBundleSizeFactor() { return 2f; }
    public int GetConsumeFtueChildUnitId() { return 0; }
    public int GetConsumeFtueParentUnitId() { return 0; }
    public string GetConsumeFtueStorePackId() { return ""; }
    public bool GetConsumeXpMultiplierEnabled() { return false; }
    /// <summary>
    /// Returns false before Initialize, because the field starts at its default value.
    /// </summary>
    public bool GetDebugModeEnabled() { return _debugMode; }
    public bool GetFacebookLikePopupEnabled() { return false; }
    public int GetFacebookInviteYourFriendsInterstitialHoursBetweenPopups() { return 24; }
    public int GetFacebookInviteYourFriendsInterstitialMaxLifetimeNags() { return 0; }
    public bool FacebookInviteYourFriendsInterstitialEnabled() { return false; }
    public int GetFortifyFtueChildUnitId() { return 0; }
    public int GetFortifyFtueParentUnitId() { return 0; }
    public int GetFortifyFtueTargetSlotIndex() { return 0; }
    public bool GetGuildAllowDuels() { return false; }
    public int GetGuildCreationCost() { return 1000; }
    public long GetGuildInactivePlayerTimeSeconds() { return 604800L; }
    public int GetGuildLevelUnlock() { return 1; }
    public long GetGuildPlayerCacheTime() { return 300000L; }
    public bool GetGuildPlayerCachingEnabled() { return true; }
    public long GetGuildRecommendedListCacheTime() { return 300000L; }
    public bool GetGuildRecommendedListCachingEnabled() { return true; }
    public int GetInitiativeRollRangeFastHigh() { return 0; }
    public int GetInitiativeRollRangeMediumHigh() { return 0; }
    public int GetInitiativeRollRangeSlowHigh() { return 0; }
    public int GetInitiativeRollRangeUltraFastHigh() { return 0; }
    public int GetMaxNumDigitsInAllyCode() { return 12; }
    public int GetMaxNumberOfInterstitialsShown() { return 0; }
    public int GetNewsFeedClientRefreshIntervalSeconds() { return 300; }
    public int GetNewsFeedServerRefreshIntervalSeconds() { return 0; }
    public int GetNexusEventParticipationWarningCutoff() { return 0; }
    public int GetNexusEventWarningThreshold() { return 0; }
    public int GetNumberOfUnitsPerRosterPage() { return 12; }
    public int GetPlayerEnergyMax() { return 30; }
    public int GetPlayerEnergyRefreshCost() { return 10; }
    public int GetPlayerMaxRosterSize() { return 200; }
    public int GetPlayerMaxGearSize() { return 200; }
    public int GetPlayerStaminaMax() { return 10; }
    public int GetPlayerStaminaRefreshCost() { return 10; }
    public string GetRateThisAppGoogleNaUrl() { return ""; }
    public string GetRateThisAppGoogleRowUrl() { return ""; }
    public string GetRateThisAppIosNaUrl() { return ""; }
    public string GetRateThisAppIosRowUrl() { return ""; }
    /// <summary>
    /// A new array is built on each call, so a caller that changes it affects no other caller. The
    /// six costs double at each step, from 5 up to 160, and an index of 6 or more throws
    /// IndexOutOfRangeException.
    /// </summary>
    public int[] GetRemoveFortifyGemCostByRarity() { return new int[] { 5, 10, 20, 40, 80, 160 }; }
    /// <summary>
    /// Reads the same flag as GetDebugModeEnabled, so the two answers never differ.
    /// </summary>
    public bool GetServerDebugOptionsEnabled() { return _debugMode; }
    public bool GetSquadBasedRunesFeatureEnabled() { return false; }
    public int GetTipLoadingScreenWeight() { return 0; }
    /// <summary>
    /// Returns a new empty array rather than null, so callers can loop over it without a null
    /// check; the SMS list below works the same way.
    /// </summary>
    public string[] GetViralEmailBlacklistedCountries() { return new string[0]; }
    public bool GetViralEmailEnabled() { return true; }
    public string[] GetViralSmsBlacklistedCountries() { return new string[0]; }
    public bool GetViralSmsEnabled() { return true; }
    public string GetViralUrlAllyEmailInvite() { return ""; }
    public string GetViralUrlAllySmsInvite() { return ""; }
}
