/*
 * Each entry is a static delegate field that, when invoked, looks up its service through Get and
 * forwards the ServiceActions and request to that service's Call, or to RespondToBindChallenge.
 * Most entries that take a request are ServiceCall<TRequest>, whose request defaults to null.
 * Their lambdas replace a null request with a new empty request of the entry's type before the
 * service sees it. Entries without a request forward only the actions. Because the lookup happens
 * inside each lambda, nothing is resolved until an entry is invoked.
 */
using System;
using Protos;

/// <summary>
/// Static entry points for the server calls that callers make without holding the service:
/// Services.GetPlayer(actions, request) (or .Invoke) runs the call on the injector's instance of
/// the service. A request left out is sent empty. The entries that callers keep as an
/// Action&lt;ServiceActions, TRequest&gt; are of that type.
/// </summary>
public static class Services
{
    /// <summary>
    /// Signature of the entries whose service takes no request; the ServiceActions carry the
    /// callbacks and options.
    /// </summary>
    public delegate void ServiceCall(ServiceActions serviceActions);
    /// <summary>
    /// The optional null request lets callers write Services.GetPlayer(actions). The class
    /// constraint is what allows null as the default and the ?? fallback in each lambda.
    /// </summary>
    public delegate void ServiceCall<TRequest>(ServiceActions serviceActions, TRequest request = null) where TRequest : class;

    private static T Get<T>()
    {
        // This runs on every invocation, so an entry works only once the injector can supply the
        // service. It reaches whatever instance the injector returns at that moment.
        return Injector.Instance.Get<T>();
    }

    // Sign-in
    public static Action<ServiceActions, AuthenticationService.AuthType, string> AuthenticateUser = (a, type, name) => Get<AuthenticationService>().Call(a, type, name);
    /// <summary>
    /// Declared as a plain Action, so the bind option must always be passed. It goes to
    /// RespondToBindChallenge rather than Call, on the same AuthenticationService type that
    /// AuthenticateUser resolves.
    /// </summary>
    public static Action<ServiceActions, BindOption> RespondToBindChallenge = (a, option) => Get<AuthenticationService>().RespondToBindChallenge(a, option);
    public static ServiceCall LogOutUser = a => Get<LogOutUserService>().Call(a);
    /// <summary>
    /// Defaults to an empty ClaimFacebookLinkIncentiveRequest, sent to its own service rather than
    /// to AuthenticationService.
    /// </summary>
    public static ServiceCall<ClaimFacebookLinkIncentiveRequest> ClaimFacebookLinkIncentive = (a, r) => Get<ClaimFacebookLinkIncentiveService>().Call(a, r ?? new ClaimFacebookLinkIncentiveRequest());

    // Player
    public static ServiceCall<PlayerRequest> GetPlayer = (a, r) => Get<GetPlayerService>().Call(a, r ?? new PlayerRequest());
    /// <summary>
    /// ResetPlayer shares PlayerRequest with GetPlayer; an omitted request sends an empty
    /// PlayerRequest to ResetPlayerService.
    /// </summary>
    public static ServiceCall<PlayerRequest> ResetPlayer = (a, r) => Get<ResetPlayerService>().Call(a, r ?? new PlayerRequest());
    public static ServiceCall<PlayerUpdateRequest> UpdatePlayer = (a, r) => Get<UpdatePlayerService>().Call(a, r ?? new PlayerUpdateRequest());
    public static ServiceCall<SetEarlyFeatureAccessRequest> SetEarlyFeatureAccess = (a, r) => Get<SetEarlyFeatureAccessService>().Call(a, r ?? new SetEarlyFeatureAccessRequest());
    public static ServiceCall<HelpRequest> SubmitHelp = (a, r) => Get<SubmitHelpService>().Call(a, r ?? new HelpRequest());
    public static ServiceCall<InterstitialMessageRequest> InterstitialMessage = (a, r) => Get<InterstitialMessageService>().Call(a, r ?? new InterstitialMessageRequest());
    public static ServiceCall GetGameEvent = a => Get<GetGameEventService>().Call(a);
    public static ServiceCall<ClaimGameEventRewardRequest> ClaimGameEventReward = (a, r) => Get<ClaimGameEventRewardService>().Call(a, r ?? new ClaimGameEventRewardRequest());
    /// <summary>
    /// As an Action rather than a ServiceCall, this entry has no optional request. It passes the
    /// request it is given to the service unchanged, without the empty-request fallback.
    /// </summary>
    public static Action<ServiceActions, ClaimAchievementRequest> ClaimAchievement = (a, r) => Get<ClaimAchievementService>().Call(a, r);

    // Units, squads, runes
    public static ServiceCall GetRoster = a => Get<GetRosterService>().Call(a);
    /// <summary>
    /// GrantAllUnits is sent a GetRosterRequest, while GetRoster itself takes no request.
    /// </summary>
    public static ServiceCall<GetRosterRequest> GrantAllUnits = (a, r) => Get<GrantAllUnitsService>().Call(a, r ?? new GetRosterRequest());
    public static ServiceCall GetRunes = a => Get<GetRunesService>().Call(a);
    public static ServiceCall GrantAllRunes = a => Get<GrantAllRunesService>().Call(a);
    public static ServiceCall<ApplyRunesRequest> ApplyRunes = (a, r) => Get<ApplyRunesService>().Call(a, r ?? new ApplyRunesRequest());
    public static ServiceCall<UpdateSquadRequest> UpdateSquad = (a, r) => Get<UpdateSquadService>().Call(a, r ?? new UpdateSquadRequest());
    public static ServiceCall<IncreaseSquadLevelRequest> IncreaseSquadLevel = (a, r) => Get<IncreaseSquadLevelService>().Call(a, r ?? new IncreaseSquadLevelRequest());
    public static ServiceCall<ConsumeUnitsRequest> ConsumeUnits = (a, r) => Get<ConsumeUnitsService>().Call(a, r ?? new ConsumeUnitsRequest());
    public static ServiceCall<TrainUnitRequest> TrainUnit = (a, r) => Get<TrainUnitService>().Call(a, r ?? new TrainUnitRequest());
    public static ServiceCall<PromoteUnitRequest> PromoteUnit = (a, r) => Get<PromoteUnitService>().Call(a, r ?? new PromoteUnitRequest());

    // Battles
    public static ServiceCall<PVEStatusRequest> GetPVEStatus = (a, r) => Get<GetPVEStatusService>().Call(a, r ?? new PVEStatusRequest());
    public static ServiceCall<PVESquadRequest> GetSquadForNode = (a, r) => Get<GetSquadForNodeService>().Call(a, r ?? new PVESquadRequest());
    /// <summary>
    /// DoPVE and DoBattle both take a BattleRequest but go to different services.
    /// </summary>
    public static ServiceCall<BattleRequest> DoPVE = (a, r) => Get<DoPVEService>().Call(a, r ?? new BattleRequest());
    public static ServiceCall<BattleRequest> DoBattle = (a, r) => Get<DoBattleService>().Call(a, r ?? new BattleRequest());
    public static ServiceCall<BattleHistoryRequest> GetHistory = (a, r) => Get<GetHistoryService>().Call(a, r ?? new BattleHistoryRequest());
    public static ServiceCall<MatchMakingRequest> FindPlayer = (a, r) => Get<FindPlayerService>().Call(a, r ?? new MatchMakingRequest());
    /// <summary>
    /// Like ClaimAchievement, this entry forwards its request as given. FindPlayer and
    /// InitiateRevenge around it default to an empty MatchMakingRequest.
    /// </summary>
    public static Action<ServiceActions, MatchMakingRequest> GetEnemyPlayer = (a, r) => Get<GetEnemyPlayerService>().Call(a, r);
    public static ServiceCall<MatchMakingRequest> InitiateRevenge = (a, r) => Get<InitiateRevengeService>().Call(a, r ?? new MatchMakingRequest());
    public static ServiceCall<LeaderboardRequest> GetLeaderboard = (a, r) => Get<GetLeaderboardService>().Call(a, r ?? new LeaderboardRequest());

    // Store
    public static ServiceCall<StoreRequest> GetStore = (a, r) => Get<GetStoreService>().Call(a, r ?? new StoreRequest());
    public static ServiceCall<StoreTransactionRequest> BuyItem = (a, r) => Get<BuyItemService>().Call(a, r ?? new StoreTransactionRequest());
    public static ServiceCall<BuySquadSlotRequest> BuySquadSlot = (a, r) => Get<BuySquadSlotService>().Call(a, r ?? new BuySquadSlotRequest());
    public static ServiceCall<ClaimDelayedPurchaseRequest> ClaimDelayedPurchase = (a, r) => Get<ClaimDelayedPurchaseService>().Call(a, r ?? new ClaimDelayedPurchaseRequest());
    /// <summary>
    /// These three entries carry only the ServiceActions.
    /// </summary>
    public static ServiceCall RefreshEnergy = a => Get<RefreshEnergyService>().Call(a);
    public static ServiceCall RefreshStamina = a => Get<RefreshStaminaService>().Call(a);
    public static ServiceCall MakeMeRich = a => Get<MakeMeRichService>().Call(a);

    // Allies
    public static ServiceCall GetAllyList = a => Get<GetAllyListService>().Call(a);
    /// <summary>
    /// The four ally-change entries share AllyChangeRequest; which change happens depends only on
    /// the service each one resolves.
    /// </summary>
    public static ServiceCall<AllyChangeRequest> RequestAlly = (a, r) => Get<RequestAllyService>().Call(a, r ?? new AllyChangeRequest());
    public static ServiceCall<AllyChangeRequest> RequestAllyByAllyCode = (a, r) => Get<RequestAllyByAllyCodeService>().Call(a, r ?? new AllyChangeRequest());
    public static ServiceCall<AllyChangeRequest> ApproveAlly = (a, r) => Get<ApproveAllyService>().Call(a, r ?? new AllyChangeRequest());
    public static ServiceCall<AllyChangeRequest> RemoveAlly = (a, r) => Get<RemoveAllyService>().Call(a, r ?? new AllyChangeRequest());
    public static ServiceCall<ClaimAllyCodeIncentiveRequest> ClaimAllyCodeIncentive = (a, r) => Get<ClaimAllyCodeIncentiveService>().Call(a, r ?? new ClaimAllyCodeIncentiveRequest());
    public static ServiceCall<ShareIncentiveRequest> DoShareIncentive = (a, r) => Get<DoShareIncentiveService>().Call(a, r ?? new ShareIncentiveRequest());
}
