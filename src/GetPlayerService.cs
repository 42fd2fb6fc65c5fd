/*
 * Fetches the player record from the server and copies the response into the shared domain model,
 * local preferences and several helpers and updaters. Call goes to Start, which ignores calls
 * while a request task is pending, stores the caller's actions and request, and subscribes
 * Succeeded, Failed and Completed to the RPC task. Succeeded passes the saved request and the
 * result through updateDomainHook, which the constructor points at UpdateDomain, and then notifies
 * the caller. Failed hands the retry count to the service error handler, which either restarts
 * through RetrySucceeded or reports through RetryFailed. Completed unsubscribes and clears the
 * task so the next Call can send again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GetPlayerService : Service, ILoggable
{
    #region Members

    /// <summary>
    /// Injected dependencies; none is assigned in this class and UpdateDomain dereferences them
    /// without null checks, so they have to be filled before a response arrives.
    /// </summary>
    [Inject] TimeInfo                   _timeInfo;
    [Inject] LocalPrefs                 _localPrefs;
    [Inject] UpdatePlayerService        _updatePlayerService;
    [Inject] InterstitialMessageService _interstitialMessageService;

    [Inject] GetAchievementsHelper      _getAchievementsHelper;
    [Inject] GetGameEventHelper         _getGameEventHelper;
    [Inject] GetPVEStatusHelper         _getPVEStatusHelper;
    [Inject] GetRosterHelper            _getRosterHelper;
    [Inject] GetStoreHelper             _getStoreHelper;
    [Inject] GetRunesHelper             _getRunesHelper;
    [Inject] GetNexusMapHelper          _nexusMapHelper;
    [Inject] StaminaUpdater             _staminaUpdater;
    [Inject] EnergyUpdater              _energyUpdater;
    [Inject] EventUpdater               _eventUpdater;
    [Inject] GeolocationHelper          _geolocationHelper;
    [Inject] IEmailAndSmsPlugin         _emailSmsPlugin;
    [Inject] IPlatformSupportPlugin     _platformSupportPlugin;

    /// <summary>
    /// State of the single request in flight: actions holds the caller's callbacks, originalRequest
    /// is kept for the hook and for resending on retry, requestTask is non-null exactly while a
    /// request is pending, and retryCount is passed by reference to the error handler.
    /// </summary>
    ServiceActions              actions = null;
    Protos.PlayerRequest        originalRequest = null;
    PlayerRpc.PlayerResponseTask requestTask = null;
    int                         retryCount = 0;

    #endregion

    #region Hookable Methods

    /// <summary>
    /// Starts as a no-op; the constructor replaces it with UpdateDomain and the finalizer resets it
    /// to the no-op.
    /// </summary>
    Action<Protos.PlayerRequest, Protos.PlayerResponse, byte[]> updateDomainHook = (a, b, e) => {return;};
    /// <summary>
    /// Copies one player response into _domain.Player and other domain objects; several steps
    /// depend on earlier ones, so the order below matters.
    /// </summary>
    void UpdateDomain(Protos.PlayerRequest request, Protos.PlayerResponse response, byte[] resultBytes)
    {
        PlayerDO player = _domain.Player;

        // Cache timestamps are configured before any guild data is cached further down, so the
        // later Cache() call uses the current config values.
        player.GuildCacheTimestamp.Setup(_config.GetGuildPlayerCachingEnabled(), _config.GetGuildPlayerCacheTime());
        _domain.GuildListDO.CacheTimestamp.Setup(_config.GetGuildRecommendedListCachingEnabled(), _config.GetGuildRecommendedListCacheTime());

        player.Name = response.Name;
        player.Id = response.Id;

        // NOTE - this device-based Synergy ID is strictly used in ObveRix for Orphaned account/telemetry reasons 
        // It should not be considered the source of truth for Synergy login outside of HoD.
        string lastLoggedInSynergyId = AttemptToDetermineLastLoggedInSynergyId();

        // Stores the server's player id locally as soon as it is known.
        _localPrefs.SetPlayerId( player.Id );  

        // The email/SMS plugin is configured with the country code from the geolocation helper on
        // every player fetch.
        string countryCode = _geolocationHelper.GetCountryCode();
        _emailSmsPlugin.Configure(countryCode);

        // Telemetry event to detect a situation when a user switches accounts on a device, or uses the same account on a different device, causing the last-logged-in Synergy ID to change
        if(!string.IsNullOrEmpty(lastLoggedInSynergyId) && lastLoggedInSynergyId != response.SynergyId) 
        {           
            // Example: stored ID "A", response ID "B" sends the event with "A" and the player id;
            // an empty stored ID or an unchanged one sends nothing.
            SendAccountOrphanedTelemetry(lastLoggedInSynergyId, player.Id);
        }

        player.SynergyId = response.SynergyId;

        // Logs in with the ID just taken from the response.
        NimbleBridge_SynergyIdManager.GetComponent().Login(player.SynergyId, "ObveRix");

        // Overwrites both stored IDs with the new one; this has to stay after the lookup above,
        // otherwise the comparison would always see the new ID and the orphan event would never be
        // sent.
        _localPrefs.SetString(_platformSupportPlugin.SynergyIdLocalPrefsKey, player.SynergyId, true); 
        SaveLastLoggedInSynergyIdForDevice(player.SynergyId);

        this.LogOutput("*** Player Id: " + player.Id + ", Name: " + player.Name);

        player.Level =          response.Level;
        player.Xp =             response.Xp;
        player.LevelMaxXp =     response.NextLevelXp;
        player.LevelMinXp =     response.CurrentLevelXp;
        player.Trophies =       response.Trophies;
        player.FTUEState =      response.FtueState;
        player.FTUEComplete =   response.FtueComplete;
        player.FTUEStep =       response.FtueStep;
        player.AmountSpent =    response.AmountSpent;
        player.NameChangeCount = response.NameChangeCount;
        player.EulaAccepted =   response.EulaAccepted;

        // Each comma list becomes an int array, e.g. "100,250,500" gives [100, 250, 500]; an empty
        // string or a non-numeric piece makes Convert.ToInt32 throw FormatException and stops the
        // rest of UpdateDomain.
        player.SquadSlotCosts =     Array.ConvertAll(response.SquadSlotsCosts.Split(','), Convert.ToInt32);
        player.SquadSlotLevels =    Array.ConvertAll(response.SquadSlotsLevels.Split(','), Convert.ToInt32);

        // Important: must tell domain object this number before we call UpdateDomain,
        // and not change the number later
        _domain.Squads.SetNumberOfSquadSlots(player.GetNumberOfSquadSlots());
        // A count other than 8 only logs an error; processing continues and the squads have
        // already been given that count.
        if (player.GetNumberOfSquadSlots() != 8)
        {
            this.LogError("ObveRix now requires exactly 8 squad slots to be specified");
        }
        // Clear then AddRange replaces the contents while keeping the same list instances, so
        // repeated fetches don't append duplicates.
        player.ConsumeXpBaseWorthStandard.Clear();
        player.ConsumeXpBaseWorthStandard.AddRange(Array.ConvertAll(response.ConsumeXpBaseWorthsStandard.Split(','), Convert.ToInt32));
        
        player.ConsumeXpBaseWorthGiant.Clear();
        player.ConsumeXpBaseWorthGiant.AddRange(Array.ConvertAll(response.ConsumeXpBaseWorthsGiant.Split(','), Convert.ToInt32));
        
        player.ConsumeLevelXpBonusWorthStandard.Clear();
        player.ConsumeLevelXpBonusWorthStandard.AddRange(Array.ConvertAll(response.ConsumeLevelXpBonusWorthsStandard.Split(','), Convert.ToInt32));
        
        player.ConsumeLevelXpBonusWorthGiant.Clear();
        player.ConsumeLevelXpBonusWorthGiant.AddRange(Array.ConvertAll(response.ConsumeLevelXpBonusWorthsGiant.Split(','), Convert.ToInt32));
        
        player.ConsumeSamePromoteGroupBonusCoefficient = response.ConsumeSamePromoteGroupBonusCoefficient;
        player.ConsumeSameFactionBonusCoefficient = response.ConsumeSameFactionBonusCoefficient;
        player.ConsumeSamePromoteLevelBonusCoefficient = response.ConsumeSamePromoteLevelBonusCoefficient;

        player.ConnectedPlatforms = response.ConnectedPlatforms;

        player.FortifyFeatureUnlockLevel               = response.FortifyFeatureUnlockLevel;
        player.ConsumeFeatureUnlockLevel               = response.ConsumeFeatureUnlockLevel;
        player.FtueCompleteFortify                     = response.FtueCompleteFortify;
        player.FtueCompleteConsume                     = response.FtueCompleteConsume;

        // -1 is the default that means no value was stored; event 2477 is sent only when both
        // energy and stamina were stored earlier.
        int cachedEnergy = _localPrefs.GetInt("LastStoredEnergyValuePref", -1);
        int cachedStamina = _localPrefs.GetInt("LastStoredStaminaValuePref", -1);

        if((cachedEnergy != -1) && (cachedStamina != -1))
        {
            _synergyProxy.SendGameTelemetryEvent(2477, SynergyTrackingEventKey.STRING, cachedEnergy.ToString(), SynergyTrackingEventKey.STRING, cachedStamina.ToString(), SynergyTrackingEventKey.NONE, string.Empty);
        }

        player.StaminaRegenRate = response.StaminaRegenRate;
        player.EnergyRegenRate = response.EnergyRegenRate;
        player.StaminaRefreshCost = response.StaminaRefreshCost;
        player.EnergyRefreshCost = response.EnergyRefreshCost;
        player.StaminaMax = response.StaminaMax;
        player.EnergyMax = response.EnergyMax;

        // The updaters receive the server's current time with each full time; the shared server
        // timestamp is updated right after.
        _staminaUpdater.ServerUpdatedValue(response.CurrentServerTime, response.StaminaFullTime);
        _energyUpdater.ServerUpdatedValue(response.CurrentServerTime, response.EnergyFullTime);
        _timeInfo.UpdateServerTimestamp(response.CurrentServerTime);

        player.CanSubmitTicket = response.CanSubmitTicket;
        _domain.PVEStatus.LastCompletedStep = response.PlayerPvemapsCompleted;
        player.EarlyFeatureAccess = response.EarlyFeatureAccess;
        player.AllyCode = response.AllyCode;
        player.IsIncentiveForAllyCodeEntryAvailable = response.IsIncentiveForAllyCodeEntryAvailable;
        player.NumberOfAllyIncentiveAwardsAvailable = response.NumberOfAllyIncentiveAwardsAvailable;

        // A new dictionary each call; Add throws ArgumentException if the share incentive lists
        // the same item id twice.
        player.ViralIncentives = new Dictionary<int, int>();

        if (response.ShareIncentive != null)
        {
            foreach (Protos.InventoryItem item in response.ShareIncentive.Item)
            {
                player.ViralIncentives.Add(item.Id, item.Quantity);
            }
        }

        int previousAcquisition = 0;
        int currentAcquisition = 0;
        // The wallet is not cleared first, so ids absent from this response keep their earlier
        // values; entries are overwritten by id. Ids 4 and 1 are also captured for the event
        // below, staying 0 if absent, and a repeated id keeps its last quantity.
        foreach (Protos.InventoryItem item in response.Inventory.Item)
        {
            player.Wallet[item.Id] = item.Quantity;
            if(item.Id == 4)
            {
                previousAcquisition = item.Quantity;
            }
            if (item.Id == 1)
            {
                currentAcquisition = item.Quantity;
            }
        }

        _synergyProxy.SendGameTelemetryEvent(40022, SynergyTrackingEventKey.INTEGER, currentAcquisition.ToString(), SynergyTrackingEventKey.INTEGER, previousAcquisition.ToString(), SynergyTrackingEventKey.NONE, string.Empty);

        // Raised once, after every wallet entry has been written.
        player.WalletChanged();

        // Purchase counts are overwritten by id in the same way as the wallet, without clearing
        // first.
        foreach (Protos.PurchasedItem item in response.Inventory.Purchased)
        {
            player.Purchases[item.Id] = item.Quantity;
            Log.Info("GetPlayerService: Id = " + item.Id + ". Count = " + item.Quantity);
        }

        player.VIPBronzeDaysToClaim = response.Inventory.VipBronzeDaysToClaim;
        player.VIPBronzeEndTime = response.Inventory.VipBronzeEnd;
        player.VIPSilverDaysToClaim = response.Inventory.VipSilverDaysToClaim;
        player.VIPSilverEndTime = response.Inventory.VipSilverEnd;
        player.VIPGoldDaysToClaim = response.Inventory.VipGoldDaysToClaim;
        player.VIPGoldEndTime = response.Inventory.VipGoldEnd;

        // Appending "|" ensures Split returns at least two parts, so testData[1] always exists:
        // "test|B" gives ["test", "B", ""], while "test" gives ["test", ""] and sends an empty
        // second field. The level sent was set from the response above.
        foreach (string abTest in response.SwrveAbVariants)
        {
            string[] testData = (abTest + "|").Split('|');
            _synergyProxy.SendGameTelemetryEvent(2588, SynergyTrackingEventKey.STRING, testData[0], SynergyTrackingEventKey.STRING, testData[1], SynergyTrackingEventKey.STRING, _domain.Player.Level.ToString());
        }

        _synergyProxy.SendGameTelemetryEvent(2405, SynergyTrackingEventKey.STRING, response.LeaderboardRank.ToString(), SynergyTrackingEventKey.STRING, response.Trophies.ToString(), SynergyTrackingEventKey.STRING, response.AmountSpent.ToString());

        player.AllowPushNotifications = response.AllowPushNotifications;

        // Event, rune, gear, roster, PVE, achievement and store data are only refreshed for
        // combined requests; otherwise those domain parts keep their previous contents.
        if (request.Combined)
        {
            _getGameEventHelper.UpdateDomain(response.PvpEvent);
		    _getGameEventHelper.UpdateDomainWithProvingGroundsEvents(response.ProvingGroundsWeek);
            // Queued after the PVP and proving grounds events are written, so the expiry uses the
            // new event data.
            _eventUpdater.QueueNextEventForExpiry();
            _nexusMapHelper.UpdateDomain(response.NexusMapEvent);
            _getRunesHelper.UpdateDomain(response.Rune);

            // The gear list is cleared and rebuilt from the response, unlike the wallet.
            _domain.GearList.Clear();
            foreach (Protos.Gear proto in response.Gear)
            {
                _domain.GearList.AddGear(GearUtil.CreateGearDO(proto));
            }

            _getRosterHelper.UpdateDomain(response.Unit, response.Squad, response.Gallery, response.SquadSlotsAvailable);
            _getPVEStatusHelper.UpdateDomain(response.PveStatus.MapStatus, response.PveStatus.CurrentMapStep);
            _getAchievementsHelper.UpdateDomain(response.Achievement);
            _getStoreHelper.UpdateDomain(response.Store.StoreItem, response.Store.StoreVersion);
        }

        _interstitialMessageService.UpdateDomain(response.InterstitialMessages);

        player.ShowPendingPaymentIcon = response.ShowPendingPaymentIcon;
        this.LogInfo("ShowPendingPaymentIcon = " + player.ShowPendingPaymentIcon);

        _domain.NexusMapEventCollection.PotionMaxCap = response.PotionMax;
        player.AgeGateShown = response.AgeGateShown;
        player.AgeGatePassed = response.AgeGatePassed;
        player.AgeGateDay = response.AgeGateDay;
        player.AgeGateMonth = response.AgeGateMonth;
        player.AgeGateYear = response.AgeGateYear;

        player.GuildFeatureUnlockLevel = response.GuildFeatureUnlockLevel;
        // The guild is replaced and its cache stamped only when guild data is present; without it
        // player.Guild keeps its previous value.
        if (response.GuildData != null)
        {
            player.Guild = GuildHelper.GuildDataToGuildDO(response.GuildData);
            player.GuildCacheTimestamp.Cache();
            if (Debug.isDebugBuild)
            {
                this.Log("Player's Guild: " + player.Guild.ToString());
            }
        }

        // Player stats are likewise replaced only when present in the response.
        if (response.PlayerStats != null)
        {
            player.PlayerStats = new PlayerStatsDO
            {
                AscendancyRank = response.PlayerStats.AscendancyRank,
                BestTrophyCount = response.PlayerStats.BestTrophyCount,
                CurrentPvPStreak = response.PlayerStats.CurrentPvpStreak,
                PvPWins = response.PlayerStats.PvpWins,
                PvPLosses = response.PlayerStats.PvpLosses,
                PvPEventWins = response.PlayerStats.PvpEventWins,
                PvPEventLosses = response.PlayerStats.PvpEventLosses,
                BestBannerCount = response.PlayerStats.BestBannerCount,
                JoinDate = response.PlayerStats.JoinDate
            };
        }

        //This is just a safekeeping to reduce chances of a device not showing the badge
        // Scenarios in which badges don't show up are because this method gets called after the main screen has loaded.
        MainScreenView mainView = UIC.GetView<MainScreenView>(true,false);
        // The view may not exist yet, in which case badges are left to whatever updates them
        // later.
        if (mainView != null)
        {
            mainView.UpdateBadges();
        }

        // Cache stuff for the Loading Screen
        _localPrefs.SetSharedString("LoadingScreen_PlayerId",  player.Id, true);
        // Stored in shared prefs so the loading screen can read the id and ally code before the
        // player is fetched.
        _localPrefs.SetSharedLong("LoadingScreen_AllyCode",    player.AllyCode, true);
	}

    /// <summary>
    /// Sends required event 3015 with the previous stored ID and the current player id.
    /// </summary>
    private void SendAccountOrphanedTelemetry(string synergyId, string ObverixId)
    {
        _synergyProxy.SendRequiredTelemetryEvent(3015,
                                                    SynergyTrackingEventKey.STRING, synergyId,
                                                    SynergyTrackingEventKey.STRING, ObverixId,
                                                    SynergyTrackingEventKey.NONE, string.Empty);
    }

    /// <summary>
    /// Checks the key supplied by the platform support plugin first and falls back to the shared
    /// key LAST_LOGGED_IN_SYNERGY_ID_LOCAL_PREFS_KEY; returns an empty string when neither holds a
    /// value, which UpdateDomain treats as nothing to compare.
    /// </summary>
    private string AttemptToDetermineLastLoggedInSynergyId()
    {
        string deviceBasedLastLoggedInSynergyId = _localPrefs.GetString(_platformSupportPlugin.SynergyIdLocalPrefsKey, string.Empty);
        
        if(string.IsNullOrEmpty(deviceBasedLastLoggedInSynergyId))
        {
            string playerBasedPreviousSynergyId = _localPrefs.GetSharedString(LAST_LOGGED_IN_SYNERGY_ID_LOCAL_PREFS_KEY, string.Empty);
            
            if(string.IsNullOrEmpty((playerBasedPreviousSynergyId)))
            {
                this.Log("We were unable to retrieve a player-based last-logged-in Synergy ID or a device-based ID.  It is likely this is a first-time player.");
            }
            else
            {
                this.LogWarning("We were able to retrieve a device-based last-logged-in Synergy ID.  It is likely that the game is starting up from the device launcher. ID = " + playerBasedPreviousSynergyId + ".  Be warned that if we see telemetry event CEVT_ACCOUNT_ORPHANED (3015) on this startup that it is possible it will mark the wrong Synergy ID as orphaned if this is a multi-user device or a multi-user PC with the Facebook app on it.");
            }
                       
            return playerBasedPreviousSynergyId;
        }

        this.Log("We were able to retrieve a player-based last-logged-in Synergy ID.  It is likely that we have just soft-rebooted the game.  ID = " + deviceBasedLastLoggedInSynergyId);

        return deviceBasedLastLoggedInSynergyId;
    }

    /// <summary>
    /// Writes the shared key that AttemptToDetermineLastLoggedInSynergyId reads as its fallback.
    /// </summary>
    private void SaveLastLoggedInSynergyIdForDevice(string id)
    {
        this.Log("Saving device-based last-logged-in Synergy ID: " + id);
        _localPrefs.SetSharedString(LAST_LOGGED_IN_SYNERGY_ID_LOCAL_PREFS_KEY, id, true);
    }

    #endregion

    #region Hook Management

    /// <summary>
    /// Puts the hook back to the no-op, dropping its reference to UpdateDomain.
    /// </summary>
    ~GetPlayerService()
    {
        updateDomainHook = (a, b, e) => {return;};
    }

    #endregion
    #region Call

    public delegate bool ReturnsBoolDelegate();
    const String defaultFeaturedHeaderKey = "FEATURED_INTERSTITIAL_HEADER";
    const String defaultSingleDealKey = "";
    const String defaultBulkDealKey = "FEATURED_INTERSTITIAL_BEST_DEAL";

    /// <summary>
    /// Shared prefs key written by SaveLastLoggedInSynergyIdForDevice and read as the fallback in
    /// AttemptToDetermineLastLoggedInSynergyId.
    /// </summary>
    const string LAST_LOGGED_IN_SYNERGY_ID_LOCAL_PREFS_KEY = "DeviceLastLoggedInSynergyID";

    /// <summary>
    /// As initialised it returns true, so Start takes the server path; the ImmediatelySucceeded
    /// branch runs only if this field holds a delegate returning false.
    /// </summary>
    ReturnsBoolDelegate useServerHook = () => {return true;};

	public GetPlayerService()
	{
        // Binds the hook, so responses reach UpdateDomain.
        updateDomainHook = this.UpdateDomain;
	}

    public void Call(ServiceActions serviceActions, Protos.PlayerRequest request)
    {
        Start(serviceActions, request);
    }

    #endregion
    #region Service

    /// <summary>
    /// retryCount is reset before the pending check, so a Call made while a request is in flight
    /// zeroes the count and then returns without using the new actions or request.
    /// </summary>
    void Start(ServiceActions serviceActions, Protos.PlayerRequest request)
    {  
        retryCount = 0;
        if (requestTask != null)
        {
            return;
        }

        actions = serviceActions;

        if (useServerHook())
        {
            originalRequest = request;
            // Handlers are attached to the task returned by the RPC; Completed later removes the
            // same three.
            requestTask = PlayerRpc.GetPlayer(request, serviceActions);
            requestTask.Succeeded += Succeeded;
            requestTask.Failed += Failed;
            requestTask.Completed += Completed;
        }
        else
        {
            ImmediatelySucceeded();
        }
    }

    /// <summary>
    /// The domain is updated before the caller's Succeeded runs, so callers see the new data.
    /// </summary>
    void Succeeded(PlayerRpc.PlayerResponseTask response)
    {
        updateDomainHook(originalRequest, response.Result, response.ResultBytes);

        actions.Succeeded();
    }

    /// <summary>
    /// Uses the injected handler, or looks one up from the injector when it is null; retryCount
    /// goes by reference so the handler can update it across attempts.
    /// </summary>
    void Failed(PlayerRpc.PlayerResponseTask response)
    {
        var errorHandler = _serviceErrorHandler ?? Injector.Instance.Get<ServiceErrorHandler>();
        
        errorHandler.HandleServiceError(ref retryCount, response, RetrySucceeded, RetryFailed);
    }

    /// <summary>
    /// Resends with the saved actions and request; Start only sends again if Completed has already
    /// cleared requestTask, otherwise it returns early.
    /// </summary>
    void RetrySucceeded()
    {
        retryCount = 0;

        Start(actions, originalRequest);
    }

    void RetryFailed(string message)
    {
        actions.Failed(message);
    }

    /// <summary>
    /// actions.Completed is captured and the task is cleared first, so the caller's callback runs
    /// when a new Call can already start; actions itself is left set here.
    /// </summary>
    void Completed(PlayerRpc.PlayerResponseTask response)
    {
        Action updateUi = actions.Completed;

        requestTask.Succeeded -= Succeeded;
        requestTask.Failed -= Failed;
        requestTask.Completed -= Completed;
        requestTask = null;

        updateUi();
    }

    /// <summary>
    /// No request is made and the domain hook is not called; the caller just gets Succeeded
    /// followed by Completed.
    /// </summary>
    void ImmediatelySucceeded()
    {
        actions.Succeeded();

        ImmediatelyCompleted();
    }

    void ImmediatelyCompleted()
    {
        // Completed is taken before actions is cleared, since the callback is run afterwards.
        Action updateUi = actions.Completed;

        requestTask = null;
        actions = null;

        updateUi();
    }

    #endregion
}
