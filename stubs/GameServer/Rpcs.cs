// Stand-in for the game server: every RPC method the game calls, with its request and reply
// types, and what each one does to the player's state. A method without its own handler answers
// an empty reply of its type (its sub-messages present and empty).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Protos;

namespace GameServer
{
    public sealed partial class Rpcs
    {
        private sealed class Method
        {
            public Type Request;
            public Type Reply;
            public Func<object, object> Handler;
        }

        private readonly Dictionary<string, Method> _methods = new Dictionary<string, Method>();
        private readonly GameSerializer _serializer = new GameSerializer();

        public State State { get; private set; }

        public Rpcs(State state)
        {
            State = state;
            Table();
            Handlers();
        }

        public IEnumerable<string> MethodNames { get { return _methods.Keys; } }

        public byte[] Call(string service, string method, byte[] body)
        {
            Method m;
            if (!_methods.TryGetValue(service + "/" + method, out m))
            {
                throw new RpcException(404, "INVALID_DATA no method " + service + "." + method);
            }
            object request = _serializer.Deserialize(new MemoryStream(body), null, m.Request);
            object reply = m.Handler != null ? m.Handler(request) : Empty(m.Reply);
            var output = new MemoryStream();
            _serializer.Serialize(output, reply);
            return output.ToArray();
        }

        private void M<TRequest, TReply>(string service, string method) where TReply : new()
        {
            _methods[service + "/" + method] = new Method { Request = typeof(TRequest), Reply = typeof(TReply) };
        }

        /// <summary>Gives the method (already in the table) its handler.</summary>
        private void On<TRequest, TReply>(string service, string method, Func<TRequest, TReply> handler)
        {
            Method m = _methods[service + "/" + method];
            if (m.Request != typeof(TRequest) || m.Reply != typeof(TReply))
            {
                throw new InvalidOperationException(service + "." + method + ": wrong types");
            }
            m.Handler = request => handler((TRequest)request);
        }

        /// <summary>A new reply whose message-typed properties hold empty messages, so a reader finds no null.</summary>
        public static object Empty(Type type)
        {
            object message = Activator.CreateInstance(type);
            foreach (PropertyInfo p in type.GetProperties())
            {
                if (p.CanWrite && p.GetIndexParameters().Length == 0 && p.PropertyType.IsClass && p.PropertyType.Namespace == "Protos"
                    && p.PropertyType.GetConstructor(Type.EmptyTypes) != null && p.GetValue(message) == null)
                {
                    p.SetValue(message, Activator.CreateInstance(p.PropertyType));
                }
            }
            return message;
        }

        public static T Empty<T>()
        {
            return (T)Empty(typeof(T));
        }

        private void Table()
        {
            M<AllyListRequest, AllyListResponse>("AllyListRpc", "GetAllyList");
            M<AllyListRequest, AllyListResponse>("AllyListRpc", "GrantRandomAllies");
            M<AllyChangeRequest, AllyChangeResponse>("AllyListRpc", "ApproveAlly");
            M<AllyChangeRequest, AllyChangeResponse>("AllyListRpc", "RequestAlly");
            M<AllyChangeRequest, AllyChangeResponse>("AllyListRpc", "RequestAllyByAllyCode");
            M<AllyChangeRequest, AllyChangeResponse>("AllyListRpc", "RemoveAlly");
            M<ClaimAllyCodeIncentiveRequest, ClaimAllyCodeIncentiveResponse>("AllyListRpc", "ClaimAllyCodeIncentive");
            M<FinalizeFacebookAlliancesRequest, FinalizeFacebookAlliancesResponse>("AllyListRpc", "FinalizeFacebookAlliances");
            M<ShareIncentiveRequest, ShareIncentiveResponse>("AllyListRpc", "DoShareIncentive");
            M<AuthGoogleRequest, AuthGoogleResponse>("AuthRpc", "DoAuthGoogle");
            M<AuthGameCenterRequest, AuthGameCenterResponse>("AuthRpc", "DoAuthGameCenter");
            M<AuthFacebookRequest, AuthFacebookResponse>("AuthRpc", "DoAuthFacebook");
            M<AuthGuestRequest, AuthGuestResponse>("AuthRpc", "DoAuthGuest");
            M<AuthLogoutRequest, AuthLogoutResponse>("AuthRpc", "DoLogout");
            M<LinkFacebookRequest, LinkFacebookResponse>("AuthRpc", "LinkFacebook");
            M<ClaimFacebookLinkIncentiveRequest, ClaimFacebookLinkIncentiveResponse>("AuthRpc", "ClaimFacebookLinkIncentive");
            M<PVESquadRequest, PVESquadResponse>("BattleRpc", "GetSquadForNode");
            M<PVEStatusRequest, PVEStatusResponse>("BattleRpc", "GetPVEStatus");
            M<BattleRequest, BattleResponse>("BattleRpc", "DoPVE");
            M<BattleRequest, BattleResponse>("BattleRpc", "DoBattle");
            M<BattleHistoryRequest, BattleHistoryResponse>("BattleRpc", "GetHistory");
            M<BattleReplayRequest, BattleReplayResponse>("BattleRpc", "GetReplay");
            M<BattleRequest, BattleResponse>("BattleRpc", "DoPVPEvent");
            M<ResetMapProgressRequest, ResetMapProgressResponse>("BattleRpc", "ResetMapProgress");
            M<PayToContinueRequest, PayToContinueResponse>("BattleRpc", "PayToContinue");
            M<BurstlyRequest, BurstlyResponse>("BurstlyRpc", "TrackBurstlyEvent");
            M<MetadataRequest, MetadataResponse>("ContentRpc", "GetMetadata");
            M<GameDataRequest, GameDataResponse>("GameRpc", "GetGameData");
            M<LocalizationBundleRequest, LocalizationBundleResponse>("GameRpc", "GetLocalizationBundle");
            M<ClientLogRequest, ClientLogResponse>("GameRpc", "LogClientMessage");
            M<CreateGuildRequest, CreateGuildResponse>("GuildRpc", "CreateGuild");
            M<GuildInfoRequest, GuildInfoResponse>("GuildRpc", "GetGuildInfo");
            M<ChangeSettingsRequest, ChangeSettingsResponse>("GuildRpc", "ChangeSettings");
            M<GuildMessagesRequest, GuildMessagesResponse>("GuildRpc", "UpdateGuildMessages");
            M<GetGuildByNameRequest, GetGuildSearchResponse>("GuildRpc", "GetGuildByName");
            M<GetRecommendedGuildsRequest, GetGuildSearchResponse>("GuildRpc", "GetRecommendedGuilds");
            M<JoinGuildRequest, JoinGuildResponse>("GuildRpc", "JoinGuild");
            M<AcceptJoinRequest, AcceptJoinResponse>("GuildRpc", "AcceptJoin");
            M<RemovePlayerRequest, RemovePlayerResponse>("GuildRpc", "RemovePlayer");
            M<LeaveGuildRequest, LeaveGuildResponse>("GuildRpc", "LeaveGuild");
            M<RankChangeRequest, RankChangeResponse>("GuildRpc", "RankChange");
            M<LeaderboardRequest, LeaderboardResponse>("LeaderboardRpc", "getLeaderboard");
            M<LeaderboardRequest, LeaderboardResponse>("LeaderboardRpc", "getGuildLeaderboard");
            M<MatchMakingRequest, MatchMakingResponse>("MatchMakingRpc", "checkBattleStats");
            M<MatchMakingRequest, MatchMakingResponse>("MatchMakingRpc", "findPlayer");
            M<MatchMakingRequest, MatchMakingResponse>("MatchMakingRpc", "getPlayer");
            M<MatchMakingRequest, MatchMakingResponse>("MatchMakingRpc", "initiateRevenge");
            M<HelpRequest, HelpResponse>("PlayerRpc", "SubmitHelpRequest");
            M<PlayerRequest, PlayerResponse>("PlayerRpc", "GetPlayer");
            M<GameEventRequest, GameEventResponse>("PlayerRpc", "GetGameEvent");
            M<ClaimGameEventRewardRequest, ClaimGameEventRewardResponse>("PlayerRpc", "ClaimGameEventReward");
            M<ClaimGuildEventRewardRequest, ClaimGuildEventRewardResponse>("PlayerRpc", "ClaimGuildEventReward");
            M<ClaimProvingGroundsRewardRequest, ClaimProvingGroundsRewardResponse>("PlayerRpc", "ClaimProvingGroundsReward");
            M<PlayerRequest, PlayerResponse>("PlayerRpc", "Reset");
            M<UpdateFtueStateRequest, UpdateFtueStateResponse>("PlayerRpc", "UpdateFtueState");
            M<PlayerUpdateRequest, PlayerUpdateResponse>("PlayerRpc", "UpdatePlayer");
            M<ClaimAchievementRequest, AchievementResponse>("PlayerRpc", "ClaimAchievement");
            M<SetEarlyFeatureAccessRequest, SetEarlyFeatureAccessResponse>("PlayerRpc", "SetEarlyFeatureAccess");
            M<SetAllowPushNotificationsRequest, SetAllowPushNotificationsResponse>("PlayerRpc", "SetAllowPushNotifications");
            M<ResetPurchaseCounterRequest, ResetPurchaseCounterResponse>("PlayerRpc", "ResetPurchaseCounter");
            M<FlushSwrveCacheRequest, FlushSwrveCacheResponse>("PlayerRpc", "FlushSwrveCache");
            M<UnlockFullCodexRequest, UnlockFullCodexResponse>("PlayerRpc", "UnlockFullCodex");
            M<PingRequest, PingResponse>("PlayerRpc", "Ping");
            M<InterstitialMessageRequest, InterstitialMessageResponse>("PlayerRpc", "InterstitialMessage");
            M<PlayerLevelUpRequest, PlayerLevelUpResponse>("PlayerRpc", "PlayerLevelUp");
            M<ClaimRequest, ClaimResponse>("PlayerRpc", "Claim");
            M<UnlockNexusEventRequest, UnlockNexusEventResponse>("PlayerRpc", "UnlockNexusEvent");
            M<GetKeysCheatRequest, GetKeysCheatResponse>("PlayerRpc", "GetKeysCheat");
            M<GetVouchersCheatRequest, GetVouchersCheatResponse>("PlayerRpc", "GetVouchersCheat");
            M<StoreRequest, StoreResponse>("StoreRpc", "GetStore");
            M<StoreTransactionRequest, StoreTransactionResponse>("StoreRpc", "BuyItem");
            M<RefreshTransactionRequest, RefreshTransactionResponse>("StoreRpc", "RefreshStamina");
            M<RefreshTransactionRequest, RefreshTransactionResponse>("StoreRpc", "RefreshEnergy");
            M<BuySquadSlotRequest, BuySquadSlotResponse>("StoreRpc", "BuySquadSlot");
            M<StoreRequest, StoreTransactionResponse>("StoreRpc", "MakeMeRich");
            M<ClaimDelayedPurchaseRequest, ClaimDelayedPurchaseResponse>("StoreRpc", "ClaimDelayedPurchase");
            M<BuyPrestigeSlotRequest, BuyPrestigeSlotResponse>("StoreRpc", "BuyPrestigeSlot");
            M<BuySquadPrestigeRuneRequest, BuySquadPrestigeRuneResponse>("StoreRpc", "BuySquadPrestigeRune");
            M<ApplyRunesRequest, ApplyRunesResponse>("UnitRpc", "ApplyRunes");
            M<AssignGearRequest, AssignGearResponse>("UnitRpc", "AssignGear");
            M<SellGearRequest, SellGearResponse>("UnitRpc", "SellGear");
            M<ConsumeUnitsRequest, ConsumeUnitsResponse>("UnitRpc", "ConsumeUnits");
            M<CraftRunesRequest, CraftRunesResponse>("UnitRpc", "CraftRunes");
            M<EvoUpgradeUnitRequest, EvoUpgradeUnitResponse>("UnitRpc", "EvoUpgradeUnit");
            M<FortifyUnitRequest, FortifyUnitResponse>("UnitRpc", "Fortify");
            M<RemoveFortifyRequest, RemoveFortifyResponse>("UnitRpc", "RemoveFortify");
            M<TrainUnitRequest, TrainUnitResponse>("UnitRpc", "TrainUnit");
            M<PromoteUnitRequest, PromoteUnitResponse>("UnitRpc", "PromoteUnit");
            M<UpdateSquadRequest, UpdateSquadResponse>("UnitRpc", "UpdateSquad");
            M<IncreaseSquadLevelRequest, GetRosterResponse>("UnitRpc", "IncreaseSquadLevel");
            M<GetRosterRequest, GetRosterResponse>("UnitRpc", "GetRoster");
            M<GetRosterRequest, GetRosterResponse>("UnitRpc", "GrantAllUnits");
            M<GetRunesRequest, GetRunesResponse>("UnitRpc", "GetRunes");
            M<GetRunesRequest, GetRunesResponse>("UnitRpc", "GrantAllRunes");
        }
    }
}
