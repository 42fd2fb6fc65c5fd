using System;
using System.Collections.Generic;
using ProtoBuf;

/// <summary>
/// The other half of GameSerializer: the key of each type (the order of GameSerializer.cs, then the
/// types added after it from 281 on), and the Write/Read pair of every Protos type. Each Read
/// merges into the object it is given, or makes a new one when given null. Fields a type does not
/// map are kept in its extension store and written back out after the known ones.
/// </summary>
public sealed partial class GameSerializer {

    /// <summary>
    /// The key of a Protos type: its place in Keys below, or -1 for a type this model does not know.
    /// </summary>
    protected override int GetKeyImpl(Type key) {
        int index;
        return Keys.TryGetValue(key, out index) ? index : -1;
    }

    /// <summary>
    /// Keys 0 to 280 in the order of the switch in GameSerializer.cs; the types added later follow
    /// from 281 on, in name order.
    /// </summary>
    static readonly Dictionary<Type, int> Keys = MakeKeys(new Type[] {
        typeof(Protos.AcceptEncoding),
        typeof(Protos.AcceptJoinRequest),
        typeof(Protos.AcceptJoinResponse),
        typeof(Protos.Achievement),
        typeof(Protos.AchievementEvent),
        typeof(Protos.AchievementResponse),
        typeof(Protos.Ally),
        typeof(Protos.AllyChangeRequest),
        typeof(Protos.AllyChangeResponse),
        typeof(Protos.AllyList),
        typeof(Protos.AllyListRequest),
        typeof(Protos.AllyListResponse),
        typeof(Protos.AllyStatus),
        typeof(Protos.ApplyRunesRequest),
        typeof(Protos.ApplyRunesResponse),
        typeof(Protos.ArchetypeDef),
        typeof(Protos.ArchetypeSlot),
        typeof(Protos.AttackRange),
        typeof(Protos.AuthFacebookRequest),
        typeof(Protos.AuthFacebookResponse),
        typeof(Protos.AuthGameCenterRequest),
        typeof(Protos.AuthGameCenterResponse),
        typeof(Protos.AuthGoogleRequest),
        typeof(Protos.AuthGoogleResponse),
        typeof(Protos.AuthGuestRequest),
        typeof(Protos.AuthGuestResponse),
        typeof(Protos.AuthLogoutRequest),
        typeof(Protos.AuthLogoutResponse),
        typeof(Protos.BattleAction),
        typeof(Protos.BattleEnvironment),
        typeof(Protos.BattleHistoryRequest),
        typeof(Protos.BattleHistoryResponse),
        typeof(Protos.BattleRecord),
        typeof(Protos.BattleReplay),
        typeof(Protos.BattleReplayRequest),
        typeof(Protos.BattleReplayResponse),
        typeof(Protos.BattleRequest),
        typeof(Protos.BattleResponse),
        typeof(Protos.BattleResult),
        typeof(Protos.BattleTip),
        typeof(Protos.BattleTipLink),
        typeof(Protos.BindOption),
        typeof(Protos.BulletPoint),
        typeof(Protos.BuySquadSlotRequest),
        typeof(Protos.BuySquadSlotResponse),
        typeof(Protos.ChangeSettingsRequest),
        typeof(Protos.ChangeSettingsResponse),
        typeof(Protos.Claim),
        typeof(Protos.ClaimAchievementRequest),
        typeof(Protos.ClaimAllyCodeIncentiveRequest),
        typeof(Protos.ClaimAllyCodeIncentiveResponse),
        typeof(Protos.ClaimAllyGiftRequest),
        typeof(Protos.ClaimAllyGiftResponse),
        typeof(Protos.ClaimDelayedPurchaseRequest),
        typeof(Protos.ClaimDelayedPurchaseResponse),
        typeof(Protos.ClaimFacebookLinkIncentiveRequest),
        typeof(Protos.ClaimFacebookLinkIncentiveResponse),
        typeof(Protos.ClaimGameEventRewardRequest),
        typeof(Protos.ClaimGameEventRewardResponse),
        typeof(Protos.ClaimGuildEventRewardRequest),
        typeof(Protos.ClaimGuildEventRewardResponse),
        typeof(Protos.ClaimProvingGroundsRewardRequest),
        typeof(Protos.ClaimProvingGroundsRewardResponse),
        typeof(Protos.ClaimRequest),
        typeof(Protos.ClaimResponse),
        typeof(Protos.ClientLog),
        typeof(Protos.ClientLogRequest),
        typeof(Protos.ClientLogResponse),
        typeof(Protos.ClientSpecs),
        typeof(Protos.ConfigEntry),
        typeof(Protos.ConnectedPlatforms),
        typeof(Protos.ConsumeProgressionLevel),
        typeof(Protos.ConsumeProgressionTable),
        typeof(Protos.ConsumeProgressionUnlocks),
        typeof(Protos.ConsumeUnitsRequest),
        typeof(Protos.ConsumeUnitsResponse),
        typeof(Protos.ContentEncoding),
        typeof(Protos.CraftRunesRequest),
        typeof(Protos.CraftRunesResponse),
        typeof(Protos.CreateGuildRequest),
        typeof(Protos.CreateGuildResponse),
        typeof(Protos.Difficulty),
        typeof(Protos.DynamicMessage),
        typeof(Protos.EnrollRequest),
        typeof(Protos.EnrollResponse),
        typeof(Protos.EventPlayer),
        typeof(Protos.FacebookAllyRequest),
        typeof(Protos.FacebookAllyResponse),
        typeof(Protos.FailedStoreTransactionEvent),
        typeof(Protos.Filter),
        typeof(Protos.FinalizeFacebookAlliancesRequest),
        typeof(Protos.FinalizeFacebookAlliancesResponse),
        typeof(Protos.FlushSwrveCacheRequest),
        typeof(Protos.FlushSwrveCacheResponse),
        typeof(Protos.FortifyData),
        typeof(Protos.FortifyDataRarity),
        typeof(Protos.FortifySlot),
        typeof(Protos.FortifySlotInput),
        typeof(Protos.FortifyUnitRequest),
        typeof(Protos.FortifyUnitResponse),
        typeof(Protos.Gallery),
        typeof(Protos.GalleryEntry),
        typeof(Protos.GameChanger),
        typeof(Protos.GameChangerEffect),
        typeof(Protos.GameDataRequest),
        typeof(Protos.GameDataResponse),
        typeof(Protos.GameEventRequest),
        typeof(Protos.GameEventResponse),
        typeof(Protos.GetGuildByNameRequest),
        typeof(Protos.GetGuildSearchResponse),
        typeof(Protos.GetKeysCheatRequest),
        typeof(Protos.GetKeysCheatResponse),
        typeof(Protos.GetRecommendedGuildsRequest),
        typeof(Protos.GetRosterRequest),
        typeof(Protos.GetRosterResponse),
        typeof(Protos.GetRunesRequest),
        typeof(Protos.GetRunesResponse),
        typeof(Protos.GetVouchersCheatRequest),
        typeof(Protos.GetVouchersCheatResponse),
        typeof(Protos.Gift),
        typeof(Protos.GuaranteeMessage),
        typeof(Protos.GuildData),
        typeof(Protos.GuildEventMessage),
        typeof(Protos.GuildEventMessageParam),
        typeof(Protos.GuildIcon),
        typeof(Protos.GuildInfoRequest),
        typeof(Protos.GuildInfoResponse),
        typeof(Protos.GuildMember),
        typeof(Protos.GuildMessagesRequest),
        typeof(Protos.GuildMessagesResponse),
        typeof(Protos.GuildPendingJoinRequest),
        typeof(Protos.GuildPlayerChat),
        typeof(Protos.GuildRank),
        typeof(Protos.GuildResponseCode),
        typeof(Protos.GuildStatus),
        typeof(Protos.HelpRequest),
        typeof(Protos.HelpResponse),
        typeof(Protos.HighlightColor),
        typeof(Protos.IncreaseSquadLevelRequest),
        typeof(Protos.Initiative),
        typeof(Protos.InterstitialAnnouncementContent),
        typeof(Protos.InterstitialLinkTyped),
        typeof(Protos.InterstitialMessage),
        typeof(Protos.InterstitialMessageRequest),
        typeof(Protos.InterstitialMessageResponse),
        typeof(Protos.InterstitialParam),
        typeof(Protos.InterstitialParamKeyTyped),
        typeof(Protos.Inventory),
        typeof(Protos.InventoryDelta),
        typeof(Protos.InventoryItem),
        typeof(Protos.JoinGuildRequest),
        typeof(Protos.JoinGuildResponse),
        typeof(Protos.Key),
        typeof(Protos.Leaderboard),
        typeof(Protos.LeaderboardPlayer),
        typeof(Protos.LeaderboardRequest),
        typeof(Protos.LeaderboardResponse),
        typeof(Protos.LeaveGuildRequest),
        typeof(Protos.LeaveGuildResponse),
        typeof(Protos.LinkFacebookRequest),
        typeof(Protos.LinkFacebookResponse),
        typeof(Protos.LoadingScreen),
        typeof(Protos.LocalizationBundleRequest),
        typeof(Protos.LocalizationBundleResponse),
        typeof(Protos.LossOffer),
        typeof(Protos.MapStatus),
        typeof(Protos.MatchedPlayer),
        typeof(Protos.MatchMakingRequest),
        typeof(Protos.MatchMakingResponse),
        typeof(Protos.MetadataRequest),
        typeof(Protos.MetadataResponse),
        typeof(Protos.NexusMapEvent),
        typeof(Protos.NexusMapStatus),
        typeof(Protos.NexusNodeStatus),
        typeof(Protos.Node),
        typeof(Protos.NodePosition),
        typeof(Protos.ObservedGuildInfo),
        typeof(Protos.Offer),
        typeof(Protos.Outcome),
        typeof(Protos.OutcomeReason),
        typeof(Protos.PayToContinueRequest),
        typeof(Protos.PayToContinueResponse),
        typeof(Protos.PingRequest),
        typeof(Protos.PingResponse),
        typeof(Protos.PlayerAttackedEvent),
        typeof(Protos.PlayerBuyInEvent),
        typeof(Protos.PlayerConsumedUnitsEvent),
        typeof(Protos.PlayerCurrencyGivenEvent),
        typeof(Protos.PlayerDetailChangedEvent),
        typeof(Protos.PlayerFortifiedUnitEvent),
        typeof(Protos.PlayerGameEvent),
        typeof(Protos.PlayerLevelUpRequest),
        typeof(Protos.PlayerLevelUpResponse),
        typeof(Protos.PlayerPurchaseEvent),
        typeof(Protos.PlayerRequest),
        typeof(Protos.PlayerResponse),
        typeof(Protos.PlayerRewardedEvent),
        typeof(Protos.PlayerSessionEndEvent),
        typeof(Protos.PlayerSessionStartEvent),
        typeof(Protos.PlayerUpdateRequest),
        typeof(Protos.PlayerUpdateResponse),
        typeof(Protos.PlaynomicsRewardRequest),
        typeof(Protos.PlaynomicsRewardResponse),
        typeof(Protos.ProvingGroundsEvent),
        typeof(Protos.PurchasedItem),
        typeof(Protos.PurchaseEvent),
        typeof(Protos.PurgeRosterRequest),
        typeof(Protos.PurgeRosterResponse),
        typeof(Protos.PVEAward),
        typeof(Protos.PveMap),
        typeof(Protos.PVESquadRequest),
        typeof(Protos.PVESquadResponse),
        typeof(Protos.PVEStatus),
        typeof(Protos.PVEStatusRequest),
        typeof(Protos.PVEStatusResponse),
        typeof(Protos.PVPEvent),
        typeof(Protos.PVPEventAward),
        typeof(Protos.Rank),
        typeof(Protos.RankChangeRequest),
        typeof(Protos.RankChangeResponse),
        typeof(Protos.RawAssetManifest),
        typeof(Protos.RawAssetManifestRecord),
        typeof(Protos.RefreshTransactionRequest),
        typeof(Protos.RefreshTransactionResponse),
        typeof(Protos.RemovePlayerRequest),
        typeof(Protos.RemovePlayerResponse),
        typeof(Protos.RequestEnvelope),
        typeof(Protos.ResetMapProgressRequest),
        typeof(Protos.ResetMapProgressResponse),
        typeof(Protos.ResetPurchaseCounterRequest),
        typeof(Protos.ResetPurchaseCounterResponse),
        typeof(Protos.ResponseCode),
        typeof(Protos.ResponseEnvelope),
        typeof(Protos.RewardedItem),
        typeof(Protos.RewardReason),
        typeof(Protos.RewardTransactionEvent),
        typeof(Protos.Rune),
        typeof(Protos.RuneCraftingMode),
        typeof(Protos.RuneCraftingResponseCode),
        typeof(Protos.RuneDef),
        typeof(Protos.SendAllyGiftRequest),
        typeof(Protos.SendAllyGiftResponse),
        typeof(Protos.SetAllowPushNotificationsRequest),
        typeof(Protos.SetAllowPushNotificationsResponse),
        typeof(Protos.SetEarlyFeatureAccessRequest),
        typeof(Protos.SetEarlyFeatureAccessResponse),
        typeof(Protos.ShareIncentiveRequest),
        typeof(Protos.ShareIncentiveResponse),
        typeof(Protos.ShareType),
        typeof(Protos.ShowroomItem),
        typeof(Protos.Squad),
        typeof(Protos.SquadCell),
        typeof(Protos.SquadMaxLevelUpRequest),
        typeof(Protos.SquadMaxLevelUpResponse),
        typeof(Protos.StatusAilments),
        typeof(Protos.Store),
        typeof(Protos.StoreItem),
        typeof(Protos.StorePlatform),
        typeof(Protos.StoreReceipt),
        typeof(Protos.StoreReceiptQueue),
        typeof(Protos.StoreRequest),
        typeof(Protos.StoreResponse),
        typeof(Protos.StoreTransactionRequest),
        typeof(Protos.StoreTransactionResponse),
        typeof(Protos.Target),
        typeof(Protos.TutorialMessage),
        typeof(Protos.Unit),
        typeof(Protos.UnitBattleData),
        typeof(Protos.UnitDef),
        typeof(Protos.UnitEquippedRune),
        typeof(Protos.UnlockFullCodexRequest),
        typeof(Protos.UnlockFullCodexResponse),
        typeof(Protos.UnlockNexusEventRequest),
        typeof(Protos.UnlockNexusEventResponse),
        typeof(Protos.UpdateFtueStateRequest),
        typeof(Protos.UpdateFtueStateResponse),
        typeof(Protos.UpdateSquadRequest),
        typeof(Protos.UpdateSquadResponse),
        typeof(Protos.Voucher),
        typeof(Protos.XpTable),
        typeof(Protos.XpTableRow),
        typeof(Protos.AchievementRequest),
        typeof(Protos.AssignGearRequest),
        typeof(Protos.AssignGearResponse),
        typeof(Protos.BurstlyRequest),
        typeof(Protos.BurstlyResponse),
        typeof(Protos.BuyPrestigeSlotRequest),
        typeof(Protos.BuyPrestigeSlotResponse),
        typeof(Protos.BuySquadPrestigeRuneRequest),
        typeof(Protos.BuySquadPrestigeRuneResponse),
        typeof(Protos.DisplayItemType),
        typeof(Protos.EventType),
        typeof(Protos.EvoUpgradeUnitRequest),
        typeof(Protos.EvoUpgradeUnitResponse),
        typeof(Protos.GameEvent),
        typeof(Protos.GameEventAward),
        typeof(Protos.GameEventType),
        typeof(Protos.Gear),
        typeof(global::GearResponseCode),
        typeof(Protos.InterstitialLink),
        typeof(Protos.InterstitialMessageEntry),
        typeof(Protos.PackCounter),
        typeof(Protos.PlayerPromotedUnitEvent),
        typeof(Protos.PlayerStats),
        typeof(Protos.PlayerTrainedUnitEvent),
        typeof(Protos.PrestigeSlotCode),
        typeof(Protos.PromoteUnitRequest),
        typeof(Protos.PromoteUnitResponse),
        typeof(Protos.Rarity),
        typeof(Protos.RemoveFortifyRequest),
        typeof(Protos.RemoveFortifyResponse),
        typeof(Protos.SellGearRequest),
        typeof(Protos.SellGearResponse),
        typeof(Protos.TelemetryBatch),
        typeof(Protos.TelemetryEvent),
        typeof(Protos.TelemetryEventType),
        typeof(Protos.TrainUnitRequest),
        typeof(Protos.TrainUnitResponse),
        typeof(Protos.ViewRequirement),
    });

    /// <summary>
    /// Reads one object of the type that key names. value is the object to merge into, or null for a
    /// new one; the object read is returned.
    /// </summary>
    protected override object Deserialize(int key, object value, ProtoReader source) {
        switch(key) {
            case 0: return Read(value == null ? default(Protos.AcceptEncoding) : (Protos.AcceptEncoding)value, source);
            case 1: return Read((Protos.AcceptJoinRequest)value, source);
            case 2: return Read((Protos.AcceptJoinResponse)value, source);
            case 3: return Read((Protos.Achievement)value, source);
            case 4: return Read((Protos.AchievementEvent)value, source);
            case 5: return Read((Protos.AchievementResponse)value, source);
            case 6: return Read((Protos.Ally)value, source);
            case 7: return Read((Protos.AllyChangeRequest)value, source);
            case 8: return Read((Protos.AllyChangeResponse)value, source);
            case 9: return Read((Protos.AllyList)value, source);
            case 10: return Read((Protos.AllyListRequest)value, source);
            case 11: return Read((Protos.AllyListResponse)value, source);
            case 12: return Read(value == null ? default(Protos.AllyStatus) : (Protos.AllyStatus)value, source);
            case 13: return Read((Protos.ApplyRunesRequest)value, source);
            case 14: return Read((Protos.ApplyRunesResponse)value, source);
            case 15: return Read((Protos.ArchetypeDef)value, source);
            case 16: return Read((Protos.ArchetypeSlot)value, source);
            case 17: return Read((Protos.AttackRange)value, source);
            case 18: return Read((Protos.AuthFacebookRequest)value, source);
            case 19: return Read((Protos.AuthFacebookResponse)value, source);
            case 20: return Read((Protos.AuthGameCenterRequest)value, source);
            case 21: return Read((Protos.AuthGameCenterResponse)value, source);
            case 22: return Read((Protos.AuthGoogleRequest)value, source);
            case 23: return Read((Protos.AuthGoogleResponse)value, source);
            case 24: return Read((Protos.AuthGuestRequest)value, source);
            case 25: return Read((Protos.AuthGuestResponse)value, source);
            case 26: return Read((Protos.AuthLogoutRequest)value, source);
            case 27: return Read((Protos.AuthLogoutResponse)value, source);
            case 28: return Read((Protos.BattleAction)value, source);
            case 29: return Read((Protos.BattleEnvironment)value, source);
            case 30: return Read((Protos.BattleHistoryRequest)value, source);
            case 31: return Read((Protos.BattleHistoryResponse)value, source);
            case 32: return Read((Protos.BattleRecord)value, source);
            case 33: return Read((Protos.BattleReplay)value, source);
            case 34: return Read((Protos.BattleReplayRequest)value, source);
            case 35: return Read((Protos.BattleReplayResponse)value, source);
            case 36: return Read((Protos.BattleRequest)value, source);
            case 37: return Read((Protos.BattleResponse)value, source);
            case 38: return Read((Protos.BattleResult)value, source);
            case 39: return Read((Protos.BattleTip)value, source);
            case 40: return Read((Protos.BattleTipLink)value, source);
            case 41: return Read(value == null ? default(Protos.BindOption) : (Protos.BindOption)value, source);
            case 42: return Read((Protos.BulletPoint)value, source);
            case 43: return Read((Protos.BuySquadSlotRequest)value, source);
            case 44: return Read((Protos.BuySquadSlotResponse)value, source);
            case 45: return Read((Protos.ChangeSettingsRequest)value, source);
            case 46: return Read((Protos.ChangeSettingsResponse)value, source);
            case 47: return Read((Protos.Claim)value, source);
            case 48: return Read((Protos.ClaimAchievementRequest)value, source);
            case 49: return Read((Protos.ClaimAllyCodeIncentiveRequest)value, source);
            case 50: return Read((Protos.ClaimAllyCodeIncentiveResponse)value, source);
            case 51: return Read((Protos.ClaimAllyGiftRequest)value, source);
            case 52: return Read((Protos.ClaimAllyGiftResponse)value, source);
            case 53: return Read((Protos.ClaimDelayedPurchaseRequest)value, source);
            case 54: return Read((Protos.ClaimDelayedPurchaseResponse)value, source);
            case 55: return Read((Protos.ClaimFacebookLinkIncentiveRequest)value, source);
            case 56: return Read((Protos.ClaimFacebookLinkIncentiveResponse)value, source);
            case 57: return Read((Protos.ClaimGameEventRewardRequest)value, source);
            case 58: return Read((Protos.ClaimGameEventRewardResponse)value, source);
            case 59: return Read((Protos.ClaimGuildEventRewardRequest)value, source);
            case 60: return Read((Protos.ClaimGuildEventRewardResponse)value, source);
            case 61: return Read((Protos.ClaimProvingGroundsRewardRequest)value, source);
            case 62: return Read((Protos.ClaimProvingGroundsRewardResponse)value, source);
            case 63: return Read((Protos.ClaimRequest)value, source);
            case 64: return Read((Protos.ClaimResponse)value, source);
            case 65: return Read((Protos.ClientLog)value, source);
            case 66: return Read((Protos.ClientLogRequest)value, source);
            case 67: return Read((Protos.ClientLogResponse)value, source);
            case 68: return Read((Protos.ClientSpecs)value, source);
            case 69: return Read((Protos.ConfigEntry)value, source);
            case 70: return Read((Protos.ConnectedPlatforms)value, source);
            case 71: return Read((Protos.ConsumeProgressionLevel)value, source);
            case 72: return Read((Protos.ConsumeProgressionTable)value, source);
            case 73: return Read((Protos.ConsumeProgressionUnlocks)value, source);
            case 74: return Read((Protos.ConsumeUnitsRequest)value, source);
            case 75: return Read((Protos.ConsumeUnitsResponse)value, source);
            case 76: return Read(value == null ? default(Protos.ContentEncoding) : (Protos.ContentEncoding)value, source);
            case 77: return Read((Protos.CraftRunesRequest)value, source);
            case 78: return Read((Protos.CraftRunesResponse)value, source);
            case 79: return Read((Protos.CreateGuildRequest)value, source);
            case 80: return Read((Protos.CreateGuildResponse)value, source);
            case 81: return Read(value == null ? default(Protos.Difficulty) : (Protos.Difficulty)value, source);
            case 82: return Read((Protos.DynamicMessage)value, source);
            case 83: return Read((Protos.EnrollRequest)value, source);
            case 84: return Read((Protos.EnrollResponse)value, source);
            case 85: return Read((Protos.EventPlayer)value, source);
            case 86: return Read((Protos.FacebookAllyRequest)value, source);
            case 87: return Read((Protos.FacebookAllyResponse)value, source);
            case 88: return Read((Protos.FailedStoreTransactionEvent)value, source);
            case 89: return Read((Protos.Filter)value, source);
            case 90: return Read((Protos.FinalizeFacebookAlliancesRequest)value, source);
            case 91: return Read((Protos.FinalizeFacebookAlliancesResponse)value, source);
            case 92: return Read((Protos.FlushSwrveCacheRequest)value, source);
            case 93: return Read((Protos.FlushSwrveCacheResponse)value, source);
            case 94: return Read((Protos.FortifyData)value, source);
            case 95: return Read((Protos.FortifyDataRarity)value, source);
            case 96: return Read((Protos.FortifySlot)value, source);
            case 97: return Read((Protos.FortifySlotInput)value, source);
            case 98: return Read((Protos.FortifyUnitRequest)value, source);
            case 99: return Read((Protos.FortifyUnitResponse)value, source);
            case 100: return Read((Protos.Gallery)value, source);
            case 101: return Read((Protos.GalleryEntry)value, source);
            case 102: return Read((Protos.GameChanger)value, source);
            case 103: return Read((Protos.GameChangerEffect)value, source);
            case 104: return Read((Protos.GameDataRequest)value, source);
            case 105: return Read((Protos.GameDataResponse)value, source);
            case 106: return Read((Protos.GameEventRequest)value, source);
            case 107: return Read((Protos.GameEventResponse)value, source);
            case 108: return Read((Protos.GetGuildByNameRequest)value, source);
            case 109: return Read((Protos.GetGuildSearchResponse)value, source);
            case 110: return Read((Protos.GetKeysCheatRequest)value, source);
            case 111: return Read((Protos.GetKeysCheatResponse)value, source);
            case 112: return Read((Protos.GetRecommendedGuildsRequest)value, source);
            case 113: return Read((Protos.GetRosterRequest)value, source);
            case 114: return Read((Protos.GetRosterResponse)value, source);
            case 115: return Read((Protos.GetRunesRequest)value, source);
            case 116: return Read((Protos.GetRunesResponse)value, source);
            case 117: return Read((Protos.GetVouchersCheatRequest)value, source);
            case 118: return Read((Protos.GetVouchersCheatResponse)value, source);
            case 119: return Read((Protos.Gift)value, source);
            case 120: return Read((Protos.GuaranteeMessage)value, source);
            case 121: return Read((Protos.GuildData)value, source);
            case 122: return Read((Protos.GuildEventMessage)value, source);
            case 123: return Read((Protos.GuildEventMessageParam)value, source);
            case 124: return Read((Protos.GuildIcon)value, source);
            case 125: return Read((Protos.GuildInfoRequest)value, source);
            case 126: return Read((Protos.GuildInfoResponse)value, source);
            case 127: return Read((Protos.GuildMember)value, source);
            case 128: return Read((Protos.GuildMessagesRequest)value, source);
            case 129: return Read((Protos.GuildMessagesResponse)value, source);
            case 130: return Read((Protos.GuildPendingJoinRequest)value, source);
            case 131: return Read((Protos.GuildPlayerChat)value, source);
            case 132: return Read(value == null ? default(Protos.GuildRank) : (Protos.GuildRank)value, source);
            case 133: return Read(value == null ? default(Protos.GuildResponseCode) : (Protos.GuildResponseCode)value, source);
            case 134: return Read(value == null ? default(Protos.GuildStatus) : (Protos.GuildStatus)value, source);
            case 135: return Read((Protos.HelpRequest)value, source);
            case 136: return Read((Protos.HelpResponse)value, source);
            case 137: return Read((Protos.HighlightColor)value, source);
            case 138: return Read((Protos.IncreaseSquadLevelRequest)value, source);
            case 139: return Read(value == null ? default(Protos.Initiative) : (Protos.Initiative)value, source);
            case 140: return Read((Protos.InterstitialAnnouncementContent)value, source);
            case 141: return Read((Protos.InterstitialLinkTyped)value, source);
            case 142: return Read((Protos.InterstitialMessage)value, source);
            case 143: return Read((Protos.InterstitialMessageRequest)value, source);
            case 144: return Read((Protos.InterstitialMessageResponse)value, source);
            case 145: return Read((Protos.InterstitialParam)value, source);
            case 146: return Read((Protos.InterstitialParamKeyTyped)value, source);
            case 147: return Read((Protos.Inventory)value, source);
            case 148: return Read((Protos.InventoryDelta)value, source);
            case 149: return Read((Protos.InventoryItem)value, source);
            case 150: return Read((Protos.JoinGuildRequest)value, source);
            case 151: return Read((Protos.JoinGuildResponse)value, source);
            case 152: return Read((Protos.Key)value, source);
            case 153: return Read((Protos.Leaderboard)value, source);
            case 154: return Read((Protos.LeaderboardPlayer)value, source);
            case 155: return Read((Protos.LeaderboardRequest)value, source);
            case 156: return Read((Protos.LeaderboardResponse)value, source);
            case 157: return Read((Protos.LeaveGuildRequest)value, source);
            case 158: return Read((Protos.LeaveGuildResponse)value, source);
            case 159: return Read((Protos.LinkFacebookRequest)value, source);
            case 160: return Read((Protos.LinkFacebookResponse)value, source);
            case 161: return Read((Protos.LoadingScreen)value, source);
            case 162: return Read((Protos.LocalizationBundleRequest)value, source);
            case 163: return Read((Protos.LocalizationBundleResponse)value, source);
            case 164: return Read((Protos.LossOffer)value, source);
            case 165: return Read((Protos.MapStatus)value, source);
            case 166: return Read((Protos.MatchedPlayer)value, source);
            case 167: return Read((Protos.MatchMakingRequest)value, source);
            case 168: return Read((Protos.MatchMakingResponse)value, source);
            case 169: return Read((Protos.MetadataRequest)value, source);
            case 170: return Read((Protos.MetadataResponse)value, source);
            case 171: return Read((Protos.NexusMapEvent)value, source);
            case 172: return Read((Protos.NexusMapStatus)value, source);
            case 173: return Read((Protos.NexusNodeStatus)value, source);
            case 174: return Read((Protos.Node)value, source);
            case 175: return Read((Protos.NodePosition)value, source);
            case 176: return Read((Protos.ObservedGuildInfo)value, source);
            case 177: return Read((Protos.Offer)value, source);
            case 178: return Read(value == null ? default(Protos.Outcome) : (Protos.Outcome)value, source);
            case 179: return Read(value == null ? default(Protos.OutcomeReason) : (Protos.OutcomeReason)value, source);
            case 180: return Read((Protos.PayToContinueRequest)value, source);
            case 181: return Read((Protos.PayToContinueResponse)value, source);
            case 182: return Read((Protos.PingRequest)value, source);
            case 183: return Read((Protos.PingResponse)value, source);
            case 184: return Read((Protos.PlayerAttackedEvent)value, source);
            case 185: return Read((Protos.PlayerBuyInEvent)value, source);
            case 186: return Read((Protos.PlayerConsumedUnitsEvent)value, source);
            case 187: return Read((Protos.PlayerCurrencyGivenEvent)value, source);
            case 188: return Read((Protos.PlayerDetailChangedEvent)value, source);
            case 189: return Read((Protos.PlayerFortifiedUnitEvent)value, source);
            case 190: return Read((Protos.PlayerGameEvent)value, source);
            case 191: return Read((Protos.PlayerLevelUpRequest)value, source);
            case 192: return Read((Protos.PlayerLevelUpResponse)value, source);
            case 193: return Read((Protos.PlayerPurchaseEvent)value, source);
            case 194: return Read((Protos.PlayerRequest)value, source);
            case 195: return Read((Protos.PlayerResponse)value, source);
            case 196: return Read((Protos.PlayerRewardedEvent)value, source);
            case 197: return Read((Protos.PlayerSessionEndEvent)value, source);
            case 198: return Read((Protos.PlayerSessionStartEvent)value, source);
            case 199: return Read((Protos.PlayerUpdateRequest)value, source);
            case 200: return Read((Protos.PlayerUpdateResponse)value, source);
            case 201: return Read((Protos.PlaynomicsRewardRequest)value, source);
            case 202: return Read((Protos.PlaynomicsRewardResponse)value, source);
            case 203: return Read((Protos.ProvingGroundsEvent)value, source);
            case 204: return Read((Protos.PurchasedItem)value, source);
            case 205: return Read((Protos.PurchaseEvent)value, source);
            case 206: return Read((Protos.PurgeRosterRequest)value, source);
            case 207: return Read((Protos.PurgeRosterResponse)value, source);
            case 208: return Read((Protos.PVEAward)value, source);
            case 209: return Read((Protos.PveMap)value, source);
            case 210: return Read((Protos.PVESquadRequest)value, source);
            case 211: return Read((Protos.PVESquadResponse)value, source);
            case 212: return Read((Protos.PVEStatus)value, source);
            case 213: return Read((Protos.PVEStatusRequest)value, source);
            case 214: return Read((Protos.PVEStatusResponse)value, source);
            case 215: return Read((Protos.PVPEvent)value, source);
            case 216: return Read((Protos.PVPEventAward)value, source);
            case 217: return Read((Protos.Rank)value, source);
            case 218: return Read((Protos.RankChangeRequest)value, source);
            case 219: return Read((Protos.RankChangeResponse)value, source);
            case 220: return Read((Protos.RawAssetManifest)value, source);
            case 221: return Read((Protos.RawAssetManifestRecord)value, source);
            case 222: return Read((Protos.RefreshTransactionRequest)value, source);
            case 223: return Read((Protos.RefreshTransactionResponse)value, source);
            case 224: return Read((Protos.RemovePlayerRequest)value, source);
            case 225: return Read((Protos.RemovePlayerResponse)value, source);
            case 226: return Read((Protos.RequestEnvelope)value, source);
            case 227: return Read((Protos.ResetMapProgressRequest)value, source);
            case 228: return Read((Protos.ResetMapProgressResponse)value, source);
            case 229: return Read((Protos.ResetPurchaseCounterRequest)value, source);
            case 230: return Read((Protos.ResetPurchaseCounterResponse)value, source);
            case 231: return Read(value == null ? default(Protos.ResponseCode) : (Protos.ResponseCode)value, source);
            case 232: return Read((Protos.ResponseEnvelope)value, source);
            case 233: return Read((Protos.RewardedItem)value, source);
            case 234: return Read(value == null ? default(Protos.RewardReason) : (Protos.RewardReason)value, source);
            case 235: return Read((Protos.RewardTransactionEvent)value, source);
            case 236: return Read((Protos.Rune)value, source);
            case 237: return Read(value == null ? default(Protos.RuneCraftingMode) : (Protos.RuneCraftingMode)value, source);
            case 238: return Read(value == null ? default(Protos.RuneCraftingResponseCode) : (Protos.RuneCraftingResponseCode)value, source);
            case 239: return Read((Protos.RuneDef)value, source);
            case 240: return Read((Protos.SendAllyGiftRequest)value, source);
            case 241: return Read((Protos.SendAllyGiftResponse)value, source);
            case 242: return Read((Protos.SetAllowPushNotificationsRequest)value, source);
            case 243: return Read((Protos.SetAllowPushNotificationsResponse)value, source);
            case 244: return Read((Protos.SetEarlyFeatureAccessRequest)value, source);
            case 245: return Read((Protos.SetEarlyFeatureAccessResponse)value, source);
            case 246: return Read((Protos.ShareIncentiveRequest)value, source);
            case 247: return Read((Protos.ShareIncentiveResponse)value, source);
            case 248: return Read(value == null ? default(Protos.ShareType) : (Protos.ShareType)value, source);
            case 249: return Read((Protos.ShowroomItem)value, source);
            case 250: return Read((Protos.Squad)value, source);
            case 251: return Read((Protos.SquadCell)value, source);
            case 252: return Read((Protos.SquadMaxLevelUpRequest)value, source);
            case 253: return Read((Protos.SquadMaxLevelUpResponse)value, source);
            case 254: return Read(value == null ? default(Protos.StatusAilments) : (Protos.StatusAilments)value, source);
            case 255: return Read((Protos.Store)value, source);
            case 256: return Read((Protos.StoreItem)value, source);
            case 257: return Read(value == null ? default(Protos.StorePlatform) : (Protos.StorePlatform)value, source);
            case 258: return Read((Protos.StoreReceipt)value, source);
            case 259: return Read((Protos.StoreReceiptQueue)value, source);
            case 260: return Read((Protos.StoreRequest)value, source);
            case 261: return Read((Protos.StoreResponse)value, source);
            case 262: return Read((Protos.StoreTransactionRequest)value, source);
            case 263: return Read((Protos.StoreTransactionResponse)value, source);
            case 264: return Read((Protos.Target)value, source);
            case 265: return Read((Protos.TutorialMessage)value, source);
            case 266: return Read((Protos.Unit)value, source);
            case 267: return Read((Protos.UnitBattleData)value, source);
            case 268: return Read((Protos.UnitDef)value, source);
            case 269: return Read((Protos.UnitEquippedRune)value, source);
            case 270: return Read((Protos.UnlockFullCodexRequest)value, source);
            case 271: return Read((Protos.UnlockFullCodexResponse)value, source);
            case 272: return Read((Protos.UnlockNexusEventRequest)value, source);
            case 273: return Read((Protos.UnlockNexusEventResponse)value, source);
            case 274: return Read((Protos.UpdateFtueStateRequest)value, source);
            case 275: return Read((Protos.UpdateFtueStateResponse)value, source);
            case 276: return Read((Protos.UpdateSquadRequest)value, source);
            case 277: return Read((Protos.UpdateSquadResponse)value, source);
            case 278: return Read((Protos.Voucher)value, source);
            case 279: return Read((Protos.XpTable)value, source);
            case 280: return Read((Protos.XpTableRow)value, source);
            case 281: return Read((Protos.AchievementRequest)value, source);
            case 282: return Read((Protos.AssignGearRequest)value, source);
            case 283: return Read((Protos.AssignGearResponse)value, source);
            case 284: return Read((Protos.BurstlyRequest)value, source);
            case 285: return Read((Protos.BurstlyResponse)value, source);
            case 286: return Read((Protos.BuyPrestigeSlotRequest)value, source);
            case 287: return Read((Protos.BuyPrestigeSlotResponse)value, source);
            case 288: return Read((Protos.BuySquadPrestigeRuneRequest)value, source);
            case 289: return Read((Protos.BuySquadPrestigeRuneResponse)value, source);
            case 290: return Read(value == null ? default(Protos.DisplayItemType) : (Protos.DisplayItemType)value, source);
            case 291: return Read(value == null ? default(Protos.EventType) : (Protos.EventType)value, source);
            case 292: return Read((Protos.EvoUpgradeUnitRequest)value, source);
            case 293: return Read((Protos.EvoUpgradeUnitResponse)value, source);
            case 294: return Read((Protos.GameEvent)value, source);
            case 295: return Read((Protos.GameEventAward)value, source);
            case 296: return Read(value == null ? default(Protos.GameEventType) : (Protos.GameEventType)value, source);
            case 297: return Read((Protos.Gear)value, source);
            case 298: return Read(value == null ? default(global::GearResponseCode) : (global::GearResponseCode)value, source);
            case 299: return Read(value == null ? default(Protos.InterstitialLink) : (Protos.InterstitialLink)value, source);
            case 300: return Read((Protos.InterstitialMessageEntry)value, source);
            case 301: return Read((Protos.PackCounter)value, source);
            case 302: return Read((Protos.PlayerPromotedUnitEvent)value, source);
            case 303: return Read((Protos.PlayerStats)value, source);
            case 304: return Read((Protos.PlayerTrainedUnitEvent)value, source);
            case 305: return Read(value == null ? default(Protos.PrestigeSlotCode) : (Protos.PrestigeSlotCode)value, source);
            case 306: return Read((Protos.PromoteUnitRequest)value, source);
            case 307: return Read((Protos.PromoteUnitResponse)value, source);
            case 308: return Read(value == null ? default(Protos.Rarity) : (Protos.Rarity)value, source);
            case 309: return Read((Protos.RemoveFortifyRequest)value, source);
            case 310: return Read((Protos.RemoveFortifyResponse)value, source);
            case 311: return Read((Protos.SellGearRequest)value, source);
            case 312: return Read((Protos.SellGearResponse)value, source);
            case 313: return Read((Protos.TelemetryBatch)value, source);
            case 314: return Read((Protos.TelemetryEvent)value, source);
            case 315: return Read(value == null ? default(Protos.TelemetryEventType) : (Protos.TelemetryEventType)value, source);
            case 316: return Read((Protos.TrainUnitRequest)value, source);
            case 317: return Read((Protos.TrainUnitResponse)value, source);
            case 318: return Read((Protos.ViewRequirement)value, source);
        }
        return null;
    }

    /// <summary>
    /// Writes a type added after the keys 0 to 280 were laid down (keys from 281 on).
    /// </summary>
    void SerializeAdded(int key, object value, ProtoWriter writer) {
        switch(key) {
            case 281: Write((Protos.AchievementRequest)value, writer); break;
            case 282: Write((Protos.AssignGearRequest)value, writer); break;
            case 283: Write((Protos.AssignGearResponse)value, writer); break;
            case 284: Write((Protos.BurstlyRequest)value, writer); break;
            case 285: Write((Protos.BurstlyResponse)value, writer); break;
            case 286: Write((Protos.BuyPrestigeSlotRequest)value, writer); break;
            case 287: Write((Protos.BuyPrestigeSlotResponse)value, writer); break;
            case 288: Write((Protos.BuySquadPrestigeRuneRequest)value, writer); break;
            case 289: Write((Protos.BuySquadPrestigeRuneResponse)value, writer); break;
            case 290: Write((Protos.DisplayItemType)value, writer); break;
            case 291: Write((Protos.EventType)value, writer); break;
            case 292: Write((Protos.EvoUpgradeUnitRequest)value, writer); break;
            case 293: Write((Protos.EvoUpgradeUnitResponse)value, writer); break;
            case 294: Write((Protos.GameEvent)value, writer); break;
            case 295: Write((Protos.GameEventAward)value, writer); break;
            case 296: Write((Protos.GameEventType)value, writer); break;
            case 297: Write((Protos.Gear)value, writer); break;
            case 298: Write((global::GearResponseCode)value, writer); break;
            case 299: Write((Protos.InterstitialLink)value, writer); break;
            case 300: Write((Protos.InterstitialMessageEntry)value, writer); break;
            case 301: Write((Protos.PackCounter)value, writer); break;
            case 302: Write((Protos.PlayerPromotedUnitEvent)value, writer); break;
            case 303: Write((Protos.PlayerStats)value, writer); break;
            case 304: Write((Protos.PlayerTrainedUnitEvent)value, writer); break;
            case 305: Write((Protos.PrestigeSlotCode)value, writer); break;
            case 306: Write((Protos.PromoteUnitRequest)value, writer); break;
            case 307: Write((Protos.PromoteUnitResponse)value, writer); break;
            case 308: Write((Protos.Rarity)value, writer); break;
            case 309: Write((Protos.RemoveFortifyRequest)value, writer); break;
            case 310: Write((Protos.RemoveFortifyResponse)value, writer); break;
            case 311: Write((Protos.SellGearRequest)value, writer); break;
            case 312: Write((Protos.SellGearResponse)value, writer); break;
            case 313: Write((Protos.TelemetryBatch)value, writer); break;
            case 314: Write((Protos.TelemetryEvent)value, writer); break;
            case 315: Write((Protos.TelemetryEventType)value, writer); break;
            case 316: Write((Protos.TrainUnitRequest)value, writer); break;
            case 317: Write((Protos.TrainUnitResponse)value, writer); break;
            case 318: Write((Protos.ViewRequirement)value, writer); break;
        }
    }

    static void Write(Protos.AcceptEncoding value, ProtoWriter writer) {
        WriteEnum(1, value, writer);
    }

    static Protos.AcceptEncoding Read(Protos.AcceptEncoding value, ProtoReader reader) {
        return ReadEnum<Protos.AcceptEncoding>(reader);
    }

    static void Write(Protos.AcceptJoinRequest obj, ProtoWriter writer) {
        if(obj.PlayerId != null && obj.PlayerId != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.PlayerId, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.AcceptJoinRequest Read(Protos.AcceptJoinRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.AcceptJoinRequest();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.PlayerId = reader.ReadString(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.AcceptJoinResponse obj, ProtoWriter writer) {
        if(obj.ResponseCode != Protos.GuildResponseCode.SUCCESS) { WriteEnum(1, obj.ResponseCode, writer); }
        if(obj.GuildData != null) { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.GuildData, writer); Write(obj.GuildData, writer); ProtoWriter.EndSubItem(token, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.AcceptJoinResponse Read(Protos.AcceptJoinResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.AcceptJoinResponse();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.ResponseCode = ReadEnum<Protos.GuildResponseCode>(reader); break;
                case 2: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.GuildData = Read(obj.GuildData, reader); ProtoReader.EndSubItem(token, reader); } break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.Achievement obj, ProtoWriter writer) {
        if(obj.Id != null && obj.Id != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.Id, writer); }
        if(obj.Award != null) { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.Award, writer); Write(obj.Award, writer); ProtoWriter.EndSubItem(token, writer); }
        if(obj.Achieved != false) { ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer); ProtoWriter.WriteBoolean(obj.Achieved, writer); }
        if(obj.Progress != 0L) { ProtoWriter.WriteFieldHeader(4, WireType.Variant, writer); ProtoWriter.WriteInt64(obj.Progress, writer); }
        if(obj.ProgressDelta != 0L) { ProtoWriter.WriteFieldHeader(5, WireType.Variant, writer); ProtoWriter.WriteInt64(obj.ProgressDelta, writer); }
        if(obj.CompletionQuantity != 0L) { ProtoWriter.WriteFieldHeader(6, WireType.Variant, writer); ProtoWriter.WriteInt64(obj.CompletionQuantity, writer); }
        if(obj.MissionOrder != 0) { ProtoWriter.WriteFieldHeader(7, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.MissionOrder, writer); }
        if(obj.Order != 0) { ProtoWriter.WriteFieldHeader(8, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.Order, writer); }
        if(obj.Claimed != false) { ProtoWriter.WriteFieldHeader(9, WireType.Variant, writer); ProtoWriter.WriteBoolean(obj.Claimed, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.Achievement Read(Protos.Achievement obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.Achievement();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.Id = reader.ReadString(); break;
                case 2: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Award = Read(obj.Award, reader); ProtoReader.EndSubItem(token, reader); } break;
                case 3: obj.Achieved = reader.ReadBoolean(); break;
                case 4: obj.Progress = reader.ReadInt64(); break;
                case 5: obj.ProgressDelta = reader.ReadInt64(); break;
                case 6: obj.CompletionQuantity = reader.ReadInt64(); break;
                case 7: obj.MissionOrder = reader.ReadInt32(); break;
                case 8: obj.Order = reader.ReadInt32(); break;
                case 9: obj.Claimed = reader.ReadBoolean(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.AchievementEvent obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.AchievementEvent Read(Protos.AchievementEvent obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.AchievementEvent();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.AchievementResponse obj, ProtoWriter writer) {
        foreach(Protos.Achievement item in obj.Achievement) { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        foreach(Protos.GalleryEntry item in obj.GalleryEntry) { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.AchievementResponse Read(Protos.AchievementResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.AchievementResponse();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Achievement.Add(Read((Protos.Achievement)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 2: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.GalleryEntry.Add(Read((Protos.GalleryEntry)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.Ally obj, ProtoWriter writer) {
        if(obj.AllyId != null && obj.AllyId != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.AllyId, writer); }
        if(obj.AllyName != null && obj.AllyName != "") { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); ProtoWriter.WriteString(obj.AllyName, writer); }
        if(obj.AllyStatus != Protos.AllyStatus.ALLIED) { WriteEnum(3, obj.AllyStatus, writer); }
        if(obj.TrophyCount != 0) { ProtoWriter.WriteFieldHeader(4, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.TrophyCount, writer); }
        if(obj.AllyCode != 0L) { ProtoWriter.WriteFieldHeader(5, WireType.Variant, writer); ProtoWriter.WriteInt64(obj.AllyCode, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.Ally Read(Protos.Ally obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.Ally();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.AllyId = reader.ReadString(); break;
                case 2: obj.AllyName = reader.ReadString(); break;
                case 3: obj.AllyStatus = ReadEnum<Protos.AllyStatus>(reader); break;
                case 4: obj.TrophyCount = reader.ReadInt32(); break;
                case 5: obj.AllyCode = reader.ReadInt64(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.AllyChangeRequest obj, ProtoWriter writer) {
        if(obj.AllyId != null && obj.AllyId != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.AllyId, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.AllyChangeRequest Read(Protos.AllyChangeRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.AllyChangeRequest();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.AllyId = reader.ReadString(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.AllyChangeResponse obj, ProtoWriter writer) {
        if(obj.Ally != null) { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.Ally, writer); Write(obj.Ally, writer); ProtoWriter.EndSubItem(token, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.AllyChangeResponse Read(Protos.AllyChangeResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.AllyChangeResponse();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Ally = Read(obj.Ally, reader); ProtoReader.EndSubItem(token, reader); } break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.AllyList obj, ProtoWriter writer) {
        foreach(Protos.Ally item in obj.Ally) { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        if(obj.MaxSize != 0) { ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.MaxSize, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.AllyList Read(Protos.AllyList obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.AllyList();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Ally.Add(Read((Protos.Ally)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 2: obj.MaxSize = reader.ReadInt32(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.AllyListRequest obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.AllyListRequest Read(Protos.AllyListRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.AllyListRequest();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.AllyListResponse obj, ProtoWriter writer) {
        if(obj.AllyList != null) { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.AllyList, writer); Write(obj.AllyList, writer); ProtoWriter.EndSubItem(token, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.AllyListResponse Read(Protos.AllyListResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.AllyListResponse();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.AllyList = Read(obj.AllyList, reader); ProtoReader.EndSubItem(token, reader); } break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.AllyStatus value, ProtoWriter writer) {
        WriteEnum(1, value, writer);
    }

    static Protos.AllyStatus Read(Protos.AllyStatus value, ProtoReader reader) {
        return ReadEnum<Protos.AllyStatus>(reader);
    }

    static void Write(Protos.ApplyRunesRequest obj, ProtoWriter writer) {
        foreach(Protos.Rune item in obj.Rune) { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        if(obj.SquadIndex != 0) { ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.SquadIndex, writer); }
        foreach(Protos.Rune item in obj.RuneToDelete) { ProtoWriter.WriteFieldHeader(3, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.ApplyRunesRequest Read(Protos.ApplyRunesRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.ApplyRunesRequest();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Rune.Add(Read((Protos.Rune)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 2: obj.SquadIndex = reader.ReadInt32(); break;
                case 3: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.RuneToDelete.Add(Read((Protos.Rune)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.ApplyRunesResponse obj, ProtoWriter writer) {
        foreach(Protos.Rune item in obj.Rune) { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        foreach(Protos.Achievement item in obj.Achievement) { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.ApplyRunesResponse Read(Protos.ApplyRunesResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.ApplyRunesResponse();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Rune.Add(Read((Protos.Rune)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 2: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Achievement.Add(Read((Protos.Achievement)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.ArchetypeDef obj, ProtoWriter writer) {
        if(obj.Id != null && obj.Id != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.Id, writer); }
        foreach(Protos.ArchetypeSlot item in obj.Slot) { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.ArchetypeDef Read(Protos.ArchetypeDef obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.ArchetypeDef();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.Id = reader.ReadString(); break;
                case 2: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Slot.Add(Read((Protos.ArchetypeSlot)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.ArchetypeSlot obj, ProtoWriter writer) {
        if(obj.TargetAttribute != 0) { ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.TargetAttribute, writer); }
        if(obj.Value != 0F) { ProtoWriter.WriteFieldHeader(2, WireType.Fixed32, writer); ProtoWriter.WriteSingle(obj.Value, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.ArchetypeSlot Read(Protos.ArchetypeSlot obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.ArchetypeSlot();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.TargetAttribute = reader.ReadInt32(); break;
                case 2: obj.Value = reader.ReadSingle(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.AttackRange obj, ProtoWriter writer) {
        if(obj.StartInclusive != 0) { ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.StartInclusive, writer); }
        if(obj.EndInclusive != 0) { ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.EndInclusive, writer); }
        if(obj.AbsoluteRange != 0) { ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.AbsoluteRange, writer); }
        if(obj.RelativeRange != 0) { ProtoWriter.WriteFieldHeader(4, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.RelativeRange, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.AttackRange Read(Protos.AttackRange obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.AttackRange();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.StartInclusive = reader.ReadInt32(); break;
                case 2: obj.EndInclusive = reader.ReadInt32(); break;
                case 3: obj.AbsoluteRange = reader.ReadInt32(); break;
                case 4: obj.RelativeRange = reader.ReadInt32(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.AuthFacebookRequest obj, ProtoWriter writer) {
        if(obj.BindOption != Protos.BindOption.BIND_ACCEPT) { WriteEnum(1, obj.BindOption, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.AuthFacebookRequest Read(Protos.AuthFacebookRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.AuthFacebookRequest();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.BindOption = ReadEnum<Protos.BindOption>(reader); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.AuthFacebookResponse obj, ProtoWriter writer) {
        if(obj.AuthId != null && obj.AuthId != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.AuthId, writer); }
        if(obj.AuthToken != null && obj.AuthToken != "") { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); ProtoWriter.WriteString(obj.AuthToken, writer); }
        if(obj.BindChallenge != false) { ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer); ProtoWriter.WriteBoolean(obj.BindChallenge, writer); }
        foreach(Protos.PlayerResponse item in obj.ConflictingPlayer) { ProtoWriter.WriteFieldHeader(4, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        if(obj.IsFirstFacebookLogin != false) { ProtoWriter.WriteFieldHeader(5, WireType.Variant, writer); ProtoWriter.WriteBoolean(obj.IsFirstFacebookLogin, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.AuthFacebookResponse Read(Protos.AuthFacebookResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.AuthFacebookResponse();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.AuthId = reader.ReadString(); break;
                case 2: obj.AuthToken = reader.ReadString(); break;
                case 3: obj.BindChallenge = reader.ReadBoolean(); break;
                case 4: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.ConflictingPlayer.Add(Read((Protos.PlayerResponse)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 5: obj.IsFirstFacebookLogin = reader.ReadBoolean(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.AuthGameCenterRequest obj, ProtoWriter writer) {
        if(obj.BindOption != Protos.BindOption.BIND_ACCEPT) { WriteEnum(1, obj.BindOption, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.AuthGameCenterRequest Read(Protos.AuthGameCenterRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.AuthGameCenterRequest();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.BindOption = ReadEnum<Protos.BindOption>(reader); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.AuthGameCenterResponse obj, ProtoWriter writer) {
        if(obj.AuthId != null && obj.AuthId != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.AuthId, writer); }
        if(obj.BindChallenge != false) { ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer); ProtoWriter.WriteBoolean(obj.BindChallenge, writer); }
        foreach(Protos.PlayerResponse item in obj.ConflictingPlayer) { ProtoWriter.WriteFieldHeader(3, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        if(obj.AuthToken != null && obj.AuthToken != "") { ProtoWriter.WriteFieldHeader(4, WireType.String, writer); ProtoWriter.WriteString(obj.AuthToken, writer); }
        if(obj.IsFirstFacebookLogin != false) { ProtoWriter.WriteFieldHeader(5, WireType.Variant, writer); ProtoWriter.WriteBoolean(obj.IsFirstFacebookLogin, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.AuthGameCenterResponse Read(Protos.AuthGameCenterResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.AuthGameCenterResponse();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.AuthId = reader.ReadString(); break;
                case 2: obj.BindChallenge = reader.ReadBoolean(); break;
                case 3: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.ConflictingPlayer.Add(Read((Protos.PlayerResponse)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 4: obj.AuthToken = reader.ReadString(); break;
                case 5: obj.IsFirstFacebookLogin = reader.ReadBoolean(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.AuthGoogleRequest obj, ProtoWriter writer) {
        if(obj.BindOption != Protos.BindOption.BIND_ACCEPT) { WriteEnum(1, obj.BindOption, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.AuthGoogleRequest Read(Protos.AuthGoogleRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.AuthGoogleRequest();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.BindOption = ReadEnum<Protos.BindOption>(reader); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.AuthGoogleResponse obj, ProtoWriter writer) {
        if(obj.AuthId != null && obj.AuthId != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.AuthId, writer); }
        if(obj.AuthToken != null && obj.AuthToken != "") { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); ProtoWriter.WriteString(obj.AuthToken, writer); }
        if(obj.BindChallenge != false) { ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer); ProtoWriter.WriteBoolean(obj.BindChallenge, writer); }
        foreach(Protos.PlayerResponse item in obj.ConflictingPlayer) { ProtoWriter.WriteFieldHeader(4, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        if(obj.IsFirstFacebookLogin != false) { ProtoWriter.WriteFieldHeader(5, WireType.Variant, writer); ProtoWriter.WriteBoolean(obj.IsFirstFacebookLogin, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.AuthGoogleResponse Read(Protos.AuthGoogleResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.AuthGoogleResponse();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.AuthId = reader.ReadString(); break;
                case 2: obj.AuthToken = reader.ReadString(); break;
                case 3: obj.BindChallenge = reader.ReadBoolean(); break;
                case 4: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.ConflictingPlayer.Add(Read((Protos.PlayerResponse)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 5: obj.IsFirstFacebookLogin = reader.ReadBoolean(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.AuthGuestRequest obj, ProtoWriter writer) {
        if(obj.Name != null && obj.Name != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.Name, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.AuthGuestRequest Read(Protos.AuthGuestRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.AuthGuestRequest();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.Name = reader.ReadString(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.AuthGuestResponse obj, ProtoWriter writer) {
        if(obj.AuthId != null && obj.AuthId != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.AuthId, writer); }
        if(obj.AuthToken != null && obj.AuthToken != "") { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); ProtoWriter.WriteString(obj.AuthToken, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.AuthGuestResponse Read(Protos.AuthGuestResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.AuthGuestResponse();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.AuthId = reader.ReadString(); break;
                case 2: obj.AuthToken = reader.ReadString(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.AuthLogoutRequest obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.AuthLogoutRequest Read(Protos.AuthLogoutRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.AuthLogoutRequest();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.AuthLogoutResponse obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.AuthLogoutResponse Read(Protos.AuthLogoutResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.AuthLogoutResponse();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.BattleAction obj, ProtoWriter writer) {
        if(obj.ActionId != null && obj.ActionId != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.ActionId, writer); }
        if(obj.AbilityId != null && obj.AbilityId != "") { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); ProtoWriter.WriteString(obj.AbilityId, writer); }
        if(obj.UnitId != null && obj.UnitId != "") { ProtoWriter.WriteFieldHeader(3, WireType.String, writer); ProtoWriter.WriteString(obj.UnitId, writer); }
        if(obj.Crit != false) { ProtoWriter.WriteFieldHeader(4, WireType.Variant, writer); ProtoWriter.WriteBoolean(obj.Crit, writer); }
        if(obj.ReplayAttack != false) { ProtoWriter.WriteFieldHeader(5, WireType.Variant, writer); ProtoWriter.WriteBoolean(obj.ReplayAttack, writer); }
        foreach(Protos.Target item in obj.Target) { ProtoWriter.WriteFieldHeader(6, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        foreach(Protos.StatusAilments item in obj.Ailment) WriteEnum(7, item, writer);
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.BattleAction Read(Protos.BattleAction obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.BattleAction();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.ActionId = reader.ReadString(); break;
                case 2: obj.AbilityId = reader.ReadString(); break;
                case 3: obj.UnitId = reader.ReadString(); break;
                case 4: obj.Crit = reader.ReadBoolean(); break;
                case 5: obj.ReplayAttack = reader.ReadBoolean(); break;
                case 6: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Target.Add(Read((Protos.Target)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 7: ReadRepeated(obj.Ailment, WireType.Variant, r => ReadEnum<Protos.StatusAilments>(r), reader); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.BattleEnvironment obj, ProtoWriter writer) {
        if(obj.Name != null && obj.Name != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.Name, writer); }
        if(obj.Weight != 0) { ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.Weight, writer); }
        if(obj.MinPveStep != 0) { ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.MinPveStep, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.BattleEnvironment Read(Protos.BattleEnvironment obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.BattleEnvironment();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.Name = reader.ReadString(); break;
                case 2: obj.Weight = reader.ReadInt32(); break;
                case 3: obj.MinPveStep = reader.ReadInt32(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.BattleHistoryRequest obj, ProtoWriter writer) {
        if(obj.EventId != null && obj.EventId != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.EventId, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.BattleHistoryRequest Read(Protos.BattleHistoryRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.BattleHistoryRequest();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.EventId = reader.ReadString(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.BattleHistoryResponse obj, ProtoWriter writer) {
        foreach(Protos.BattleRecord item in obj.Battle) { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.BattleHistoryResponse Read(Protos.BattleHistoryResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.BattleHistoryResponse();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Battle.Add(Read((Protos.BattleRecord)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.BattleRecord obj, ProtoWriter writer) {
        if(obj.Id != null && obj.Id != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.Id, writer); }
        if(obj.TargetPlayerAvatarRef != null && obj.TargetPlayerAvatarRef != "") { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); ProtoWriter.WriteString(obj.TargetPlayerAvatarRef, writer); }
        if(obj.TargetPlayerId != null && obj.TargetPlayerId != "") { ProtoWriter.WriteFieldHeader(3, WireType.String, writer); ProtoWriter.WriteString(obj.TargetPlayerId, writer); }
        if(obj.TargetPlayerFullName != null && obj.TargetPlayerFullName != "") { ProtoWriter.WriteFieldHeader(4, WireType.String, writer); ProtoWriter.WriteString(obj.TargetPlayerFullName, writer); }
        if(obj.Initiated != false) { ProtoWriter.WriteFieldHeader(5, WireType.Variant, writer); ProtoWriter.WriteBoolean(obj.Initiated, writer); }
        if(obj.Outcome != Protos.Outcome.WIN) { WriteEnum(6, obj.Outcome, writer); }
        if(obj.TotalXp != 0) { ProtoWriter.WriteFieldHeader(7, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.TotalXp, writer); }
        if(obj.UnixTime != 0L) { ProtoWriter.WriteFieldHeader(8, WireType.Variant, writer); ProtoWriter.WriteInt64(obj.UnixTime, writer); }
        if(obj.ReplayAvailable != false) { ProtoWriter.WriteFieldHeader(9, WireType.Variant, writer); ProtoWriter.WriteBoolean(obj.ReplayAvailable, writer); }
        if(obj.TimeTillNextRevenge != 0L) { ProtoWriter.WriteFieldHeader(10, WireType.Variant, writer); ProtoWriter.WriteInt64(obj.TimeTillNextRevenge, writer); }
        if(obj.TargetGuildInfo != null) { ProtoWriter.WriteFieldHeader(11, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.TargetGuildInfo, writer); Write(obj.TargetGuildInfo, writer); ProtoWriter.EndSubItem(token, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.BattleRecord Read(Protos.BattleRecord obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.BattleRecord();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.Id = reader.ReadString(); break;
                case 2: obj.TargetPlayerAvatarRef = reader.ReadString(); break;
                case 3: obj.TargetPlayerId = reader.ReadString(); break;
                case 4: obj.TargetPlayerFullName = reader.ReadString(); break;
                case 5: obj.Initiated = reader.ReadBoolean(); break;
                case 6: obj.Outcome = ReadEnum<Protos.Outcome>(reader); break;
                case 7: obj.TotalXp = reader.ReadInt32(); break;
                case 8: obj.UnixTime = reader.ReadInt64(); break;
                case 9: obj.ReplayAvailable = reader.ReadBoolean(); break;
                case 10: obj.TimeTillNextRevenge = reader.ReadInt64(); break;
                case 11: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.TargetGuildInfo = Read(obj.TargetGuildInfo, reader); ProtoReader.EndSubItem(token, reader); } break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.BattleReplay obj, ProtoWriter writer) {
        foreach(Protos.BattleAction item in obj.Action) { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        if(obj.Outcome != Protos.Outcome.WIN) { WriteEnum(2, obj.Outcome, writer); }
        if(obj.OutcomeReason != Protos.OutcomeReason.NONE) { WriteEnum(3, obj.OutcomeReason, writer); }
        if(obj.AllySquad != null) { ProtoWriter.WriteFieldHeader(4, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.AllySquad, writer); Write(obj.AllySquad, writer); ProtoWriter.EndSubItem(token, writer); }
        foreach(Protos.Unit item in obj.AllyUnit) { ProtoWriter.WriteFieldHeader(5, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        if(obj.EnemySquad != null) { ProtoWriter.WriteFieldHeader(6, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.EnemySquad, writer); Write(obj.EnemySquad, writer); ProtoWriter.EndSubItem(token, writer); }
        foreach(Protos.Unit item in obj.EnemyUnit) { ProtoWriter.WriteFieldHeader(7, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        foreach(Protos.Rune item in obj.Rune) { ProtoWriter.WriteFieldHeader(8, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        foreach(Protos.Rune item in obj.EnemyRune) { ProtoWriter.WriteFieldHeader(9, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        foreach(Protos.UnitBattleData item in obj.UnitBattleData) { ProtoWriter.WriteFieldHeader(10, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.BattleReplay Read(Protos.BattleReplay obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.BattleReplay();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Action.Add(Read((Protos.BattleAction)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 2: obj.Outcome = ReadEnum<Protos.Outcome>(reader); break;
                case 3: obj.OutcomeReason = ReadEnum<Protos.OutcomeReason>(reader); break;
                case 4: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.AllySquad = Read(obj.AllySquad, reader); ProtoReader.EndSubItem(token, reader); } break;
                case 5: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.AllyUnit.Add(Read((Protos.Unit)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 6: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.EnemySquad = Read(obj.EnemySquad, reader); ProtoReader.EndSubItem(token, reader); } break;
                case 7: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.EnemyUnit.Add(Read((Protos.Unit)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 8: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Rune.Add(Read((Protos.Rune)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 9: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.EnemyRune.Add(Read((Protos.Rune)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 10: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.UnitBattleData.Add(Read((Protos.UnitBattleData)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.BattleReplayRequest obj, ProtoWriter writer) {
        if(obj.BattleId != null && obj.BattleId != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.BattleId, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.BattleReplayRequest Read(Protos.BattleReplayRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.BattleReplayRequest();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.BattleId = reader.ReadString(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.BattleReplayResponse obj, ProtoWriter writer) {
        if(obj.BattleReplay != null) { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.BattleReplay, writer); Write(obj.BattleReplay, writer); ProtoWriter.EndSubItem(token, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.BattleReplayResponse Read(Protos.BattleReplayResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.BattleReplayResponse();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.BattleReplay = Read(obj.BattleReplay, reader); ProtoReader.EndSubItem(token, reader); } break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.BattleRequest obj, ProtoWriter writer) {
        if(obj.TargetId != null && obj.TargetId != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.TargetId, writer); }
        if(obj.PveNodeStep != 0) { ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.PveNodeStep, writer); }
        if(obj.SquadIndex != 0) { ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.SquadIndex, writer); }
        if(obj.EventId != null && obj.EventId != "") { ProtoWriter.WriteFieldHeader(4, WireType.String, writer); ProtoWriter.WriteString(obj.EventId, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.BattleRequest Read(Protos.BattleRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.BattleRequest();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.TargetId = reader.ReadString(); break;
                case 2: obj.PveNodeStep = reader.ReadInt32(); break;
                case 3: obj.SquadIndex = reader.ReadInt32(); break;
                case 4: obj.EventId = reader.ReadString(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.BattleResponse obj, ProtoWriter writer) {
        if(obj.Result != null) { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.Result, writer); Write(obj.Result, writer); ProtoWriter.EndSubItem(token, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.BattleResponse Read(Protos.BattleResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.BattleResponse();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Result = Read(obj.Result, reader); ProtoReader.EndSubItem(token, reader); } break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.BattleResult obj, ProtoWriter writer) {
        foreach(Protos.BattleAction item in obj.Action) { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        if(obj.Id != null && obj.Id != "") { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); ProtoWriter.WriteString(obj.Id, writer); }
        if(obj.Outcome != Protos.Outcome.WIN) { WriteEnum(3, obj.Outcome, writer); }
        if(obj.OutcomeReason != Protos.OutcomeReason.NONE) { WriteEnum(4, obj.OutcomeReason, writer); }
        if(obj.EnemySquad != null) { ProtoWriter.WriteFieldHeader(5, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.EnemySquad, writer); Write(obj.EnemySquad, writer); ProtoWriter.EndSubItem(token, writer); }
        foreach(Protos.Unit item in obj.EnemyUnit) { ProtoWriter.WriteFieldHeader(6, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        if(obj.RateThisApp != false) { ProtoWriter.WriteFieldHeader(7, WireType.Variant, writer); ProtoWriter.WriteBoolean(obj.RateThisApp, writer); }
        if(obj.CanRequestAlly != false) { ProtoWriter.WriteFieldHeader(8, WireType.Variant, writer); ProtoWriter.WriteBoolean(obj.CanRequestAlly, writer); }
        if(obj.XpRuneBonus != 0) { ProtoWriter.WriteFieldHeader(9, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.XpRuneBonus, writer); }
        if(obj.XpBannerAwardBonus != 0) { ProtoWriter.WriteFieldHeader(10, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.XpBannerAwardBonus, writer); }
        if(obj.TrophyBannerAwardBonus != 0) { ProtoWriter.WriteFieldHeader(11, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.TrophyBannerAwardBonus, writer); }
        foreach(Protos.Rune item in obj.Rune) { ProtoWriter.WriteFieldHeader(12, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        foreach(Protos.Rune item in obj.EnemyRune) { ProtoWriter.WriteFieldHeader(13, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        foreach(Protos.UnitEquippedRune item in obj.UnitEquippedRune) { ProtoWriter.WriteFieldHeader(14, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        foreach(Protos.UnitEquippedRune item in obj.EnemyUnitEquippedRune) { ProtoWriter.WriteFieldHeader(15, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        if(obj.LossOffer != null) { ProtoWriter.WriteFieldHeader(16, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.LossOffer, writer); Write(obj.LossOffer, writer); ProtoWriter.EndSubItem(token, writer); }
        if(obj.PlayerLevel != 0) { ProtoWriter.WriteFieldHeader(17, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.PlayerLevel, writer); }
        if(obj.PlayerXp != 0) { ProtoWriter.WriteFieldHeader(18, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.PlayerXp, writer); }
        if(obj.PlayerCurrentLevelXp != 0) { ProtoWriter.WriteFieldHeader(19, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.PlayerCurrentLevelXp, writer); }
        if(obj.PlayerNextLevelXp != 0) { ProtoWriter.WriteFieldHeader(20, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.PlayerNextLevelXp, writer); }
        if(obj.PlayerTrophies != 0) { ProtoWriter.WriteFieldHeader(21, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.PlayerTrophies, writer); }
        if(obj.TrophiesDelta != 0) { ProtoWriter.WriteFieldHeader(22, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.TrophiesDelta, writer); }
        if(obj.PlayerMaxBanners != 0) { ProtoWriter.WriteFieldHeader(23, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.PlayerMaxBanners, writer); }
        foreach(Protos.InventoryDelta item in obj.BattleAward) { ProtoWriter.WriteFieldHeader(24, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        if(obj.AwardDelayedLoot != false) { ProtoWriter.WriteFieldHeader(25, WireType.Variant, writer); ProtoWriter.WriteBoolean(obj.AwardDelayedLoot, writer); }
        if(obj.PlayerInventory != null) { ProtoWriter.WriteFieldHeader(26, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.PlayerInventory, writer); Write(obj.PlayerInventory, writer); ProtoWriter.EndSubItem(token, writer); }
        foreach(Protos.Achievement item in obj.Achievement) { ProtoWriter.WriteFieldHeader(27, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        foreach(Protos.Unit item in obj.Unit) { ProtoWriter.WriteFieldHeader(28, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        if(obj.ReplayTrophiesGain != 0) { ProtoWriter.WriteFieldHeader(29, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.ReplayTrophiesGain, writer); }
        if(obj.ReplayTrophiesLoss != 0) { ProtoWriter.WriteFieldHeader(30, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.ReplayTrophiesLoss, writer); }
        if(obj.ReplayAward != null) { ProtoWriter.WriteFieldHeader(31, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.ReplayAward, writer); Write(obj.ReplayAward, writer); ProtoWriter.EndSubItem(token, writer); }
        foreach(Protos.UnitBattleData item in obj.UnitBattleData) { ProtoWriter.WriteFieldHeader(32, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        foreach(Protos.BattleTip item in obj.BattleTip) { ProtoWriter.WriteFieldHeader(33, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        foreach(Protos.GameChangerEffect item in obj.GameChangerEffect) { ProtoWriter.WriteFieldHeader(34, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        foreach(Protos.GalleryEntry item in obj.GalleryEntry) { ProtoWriter.WriteFieldHeader(35, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        if(obj.CurrentServerTime != 0L) { ProtoWriter.WriteFieldHeader(36, WireType.Variant, writer); ProtoWriter.WriteInt64(obj.CurrentServerTime, writer); }
        if(obj.StaminaFullTime != 0L) { ProtoWriter.WriteFieldHeader(37, WireType.Variant, writer); ProtoWriter.WriteInt64(obj.StaminaFullTime, writer); }
        if(obj.EnergyFullTime != 0L) { ProtoWriter.WriteFieldHeader(38, WireType.Variant, writer); ProtoWriter.WriteInt64(obj.EnergyFullTime, writer); }
        if(obj.PlayerRank != null) { ProtoWriter.WriteFieldHeader(39, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.PlayerRank, writer); Write(obj.PlayerRank, writer); ProtoWriter.EndSubItem(token, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.BattleResult Read(Protos.BattleResult obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.BattleResult();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Action.Add(Read((Protos.BattleAction)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 2: obj.Id = reader.ReadString(); break;
                case 3: obj.Outcome = ReadEnum<Protos.Outcome>(reader); break;
                case 4: obj.OutcomeReason = ReadEnum<Protos.OutcomeReason>(reader); break;
                case 5: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.EnemySquad = Read(obj.EnemySquad, reader); ProtoReader.EndSubItem(token, reader); } break;
                case 6: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.EnemyUnit.Add(Read((Protos.Unit)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 7: obj.RateThisApp = reader.ReadBoolean(); break;
                case 8: obj.CanRequestAlly = reader.ReadBoolean(); break;
                case 9: obj.XpRuneBonus = reader.ReadInt32(); break;
                case 10: obj.XpBannerAwardBonus = reader.ReadInt32(); break;
                case 11: obj.TrophyBannerAwardBonus = reader.ReadInt32(); break;
                case 12: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Rune.Add(Read((Protos.Rune)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 13: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.EnemyRune.Add(Read((Protos.Rune)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 14: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.UnitEquippedRune.Add(Read((Protos.UnitEquippedRune)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 15: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.EnemyUnitEquippedRune.Add(Read((Protos.UnitEquippedRune)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 16: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.LossOffer = Read(obj.LossOffer, reader); ProtoReader.EndSubItem(token, reader); } break;
                case 17: obj.PlayerLevel = reader.ReadInt32(); break;
                case 18: obj.PlayerXp = reader.ReadInt32(); break;
                case 19: obj.PlayerCurrentLevelXp = reader.ReadInt32(); break;
                case 20: obj.PlayerNextLevelXp = reader.ReadInt32(); break;
                case 21: obj.PlayerTrophies = reader.ReadInt32(); break;
                case 22: obj.TrophiesDelta = reader.ReadInt32(); break;
                case 23: obj.PlayerMaxBanners = reader.ReadInt32(); break;
                case 24: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.BattleAward.Add(Read((Protos.InventoryDelta)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 25: obj.AwardDelayedLoot = reader.ReadBoolean(); break;
                case 26: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.PlayerInventory = Read(obj.PlayerInventory, reader); ProtoReader.EndSubItem(token, reader); } break;
                case 27: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Achievement.Add(Read((Protos.Achievement)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 28: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Unit.Add(Read((Protos.Unit)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 29: obj.ReplayTrophiesGain = reader.ReadInt32(); break;
                case 30: obj.ReplayTrophiesLoss = reader.ReadInt32(); break;
                case 31: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.ReplayAward = Read(obj.ReplayAward, reader); ProtoReader.EndSubItem(token, reader); } break;
                case 32: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.UnitBattleData.Add(Read((Protos.UnitBattleData)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 33: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.BattleTip.Add(Read((Protos.BattleTip)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 34: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.GameChangerEffect.Add(Read((Protos.GameChangerEffect)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 35: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.GalleryEntry.Add(Read((Protos.GalleryEntry)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 36: obj.CurrentServerTime = reader.ReadInt64(); break;
                case 37: obj.StaminaFullTime = reader.ReadInt64(); break;
                case 38: obj.EnergyFullTime = reader.ReadInt64(); break;
                case 39: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.PlayerRank = Read(obj.PlayerRank, reader); ProtoReader.EndSubItem(token, reader); } break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.BattleTip obj, ProtoWriter writer) {
        if(obj.Key != null && obj.Key != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.Key, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.BattleTip Read(Protos.BattleTip obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.BattleTip();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.Key = reader.ReadString(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.BattleTipLink obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.BattleTipLink Read(Protos.BattleTipLink obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.BattleTipLink();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.BindOption value, ProtoWriter writer) {
        WriteEnum(1, value, writer);
    }

    static Protos.BindOption Read(Protos.BindOption value, ProtoReader reader) {
        return ReadEnum<Protos.BindOption>(reader);
    }

    static void Write(Protos.BulletPoint obj, ProtoWriter writer) {
        if(obj.IconKey != null && obj.IconKey != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.IconKey, writer); }
        if(obj.TextKey != null && obj.TextKey != "") { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); ProtoWriter.WriteString(obj.TextKey, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.BulletPoint Read(Protos.BulletPoint obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.BulletPoint();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.IconKey = reader.ReadString(); break;
                case 2: obj.TextKey = reader.ReadString(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.BuySquadSlotRequest obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.BuySquadSlotRequest Read(Protos.BuySquadSlotRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.BuySquadSlotRequest();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.BuySquadSlotResponse obj, ProtoWriter writer) {
        if(obj.Inventory != null) { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.Inventory, writer); Write(obj.Inventory, writer); ProtoWriter.EndSubItem(token, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.BuySquadSlotResponse Read(Protos.BuySquadSlotResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.BuySquadSlotResponse();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Inventory = Read(obj.Inventory, reader); ProtoReader.EndSubItem(token, reader); } break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.ChangeSettingsRequest obj, ProtoWriter writer) {
        if(obj.Description != null && obj.Description != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.Description, writer); }
        if(obj.Icon != 0) { ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.Icon, writer); }
        if(obj.Language != null && obj.Language != "") { ProtoWriter.WriteFieldHeader(3, WireType.String, writer); ProtoWriter.WriteString(obj.Language, writer); }
        if(obj.MessageOfTheDay != null && obj.MessageOfTheDay != "") { ProtoWriter.WriteFieldHeader(4, WireType.String, writer); ProtoWriter.WriteString(obj.MessageOfTheDay, writer); }
        if(obj.RequiredLevel != 0) { ProtoWriter.WriteFieldHeader(5, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.RequiredLevel, writer); }
        if(obj.Status != Protos.GuildStatus.GS_OPEN) { WriteEnum(6, obj.Status, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.ChangeSettingsRequest Read(Protos.ChangeSettingsRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.ChangeSettingsRequest();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.Description = reader.ReadString(); break;
                case 2: obj.Icon = reader.ReadInt32(); break;
                case 3: obj.Language = reader.ReadString(); break;
                case 4: obj.MessageOfTheDay = reader.ReadString(); break;
                case 5: obj.RequiredLevel = reader.ReadInt32(); break;
                case 6: obj.Status = ReadEnum<Protos.GuildStatus>(reader); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.ChangeSettingsResponse obj, ProtoWriter writer) {
        if(obj.ResponseCode != Protos.GuildResponseCode.SUCCESS) { WriteEnum(1, obj.ResponseCode, writer); }
        if(obj.GuildData != null) { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.GuildData, writer); Write(obj.GuildData, writer); ProtoWriter.EndSubItem(token, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.ChangeSettingsResponse Read(Protos.ChangeSettingsResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.ChangeSettingsResponse();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.ResponseCode = ReadEnum<Protos.GuildResponseCode>(reader); break;
                case 2: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.GuildData = Read(obj.GuildData, reader); ProtoReader.EndSubItem(token, reader); } break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.Claim obj, ProtoWriter writer) {
        if(obj.Quantity != 0) { ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.Quantity, writer); }
        if(obj.Claimed != false) { ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer); ProtoWriter.WriteBoolean(obj.Claimed, writer); }
        if(obj.Param != null && obj.Param != "") { ProtoWriter.WriteFieldHeader(3, WireType.String, writer); ProtoWriter.WriteString(obj.Param, writer); }
        if(obj.Type != 0) { ProtoWriter.WriteFieldHeader(4, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.Type, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.Claim Read(Protos.Claim obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.Claim();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.Quantity = reader.ReadInt32(); break;
                case 2: obj.Claimed = reader.ReadBoolean(); break;
                case 3: obj.Param = reader.ReadString(); break;
                case 4: obj.Type = reader.ReadInt32(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.ClaimAchievementRequest obj, ProtoWriter writer) {
        if(obj.AchievementId != null && obj.AchievementId != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.AchievementId, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.ClaimAchievementRequest Read(Protos.ClaimAchievementRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.ClaimAchievementRequest();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.AchievementId = reader.ReadString(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.ClaimAllyCodeIncentiveRequest obj, ProtoWriter writer) {
        if(obj.MessageId != null && obj.MessageId != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.MessageId, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.ClaimAllyCodeIncentiveRequest Read(Protos.ClaimAllyCodeIncentiveRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.ClaimAllyCodeIncentiveRequest();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.MessageId = reader.ReadString(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.ClaimAllyCodeIncentiveResponse obj, ProtoWriter writer) {
        if(obj.Award != null) { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.Award, writer); Write(obj.Award, writer); ProtoWriter.EndSubItem(token, writer); }
        foreach(Protos.GalleryEntry item in obj.GalleryEntry) { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.ClaimAllyCodeIncentiveResponse Read(Protos.ClaimAllyCodeIncentiveResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.ClaimAllyCodeIncentiveResponse();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Award = Read(obj.Award, reader); ProtoReader.EndSubItem(token, reader); } break;
                case 2: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.GalleryEntry.Add(Read((Protos.GalleryEntry)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.ClaimAllyGiftRequest obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.ClaimAllyGiftRequest Read(Protos.ClaimAllyGiftRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.ClaimAllyGiftRequest();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.ClaimAllyGiftResponse obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.ClaimAllyGiftResponse Read(Protos.ClaimAllyGiftResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.ClaimAllyGiftResponse();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.ClaimDelayedPurchaseRequest obj, ProtoWriter writer) {
        if(obj.MessageId != null && obj.MessageId != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.MessageId, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.ClaimDelayedPurchaseRequest Read(Protos.ClaimDelayedPurchaseRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.ClaimDelayedPurchaseRequest();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.MessageId = reader.ReadString(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.ClaimDelayedPurchaseResponse obj, ProtoWriter writer) {
        if(obj.PurchasedResult != null) { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.PurchasedResult, writer); Write(obj.PurchasedResult, writer); ProtoWriter.EndSubItem(token, writer); }
        foreach(Protos.GalleryEntry item in obj.GalleryEntry) { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        if(obj.Inventory != null) { ProtoWriter.WriteFieldHeader(3, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.Inventory, writer); Write(obj.Inventory, writer); ProtoWriter.EndSubItem(token, writer); }
        if(obj.Store != null) { ProtoWriter.WriteFieldHeader(4, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.Store, writer); Write(obj.Store, writer); ProtoWriter.EndSubItem(token, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.ClaimDelayedPurchaseResponse Read(Protos.ClaimDelayedPurchaseResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.ClaimDelayedPurchaseResponse();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.PurchasedResult = Read(obj.PurchasedResult, reader); ProtoReader.EndSubItem(token, reader); } break;
                case 2: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.GalleryEntry.Add(Read((Protos.GalleryEntry)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 3: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Inventory = Read(obj.Inventory, reader); ProtoReader.EndSubItem(token, reader); } break;
                case 4: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Store = Read(obj.Store, reader); ProtoReader.EndSubItem(token, reader); } break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.ClaimFacebookLinkIncentiveRequest obj, ProtoWriter writer) {
        if(obj.MessageId != null && obj.MessageId != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.MessageId, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.ClaimFacebookLinkIncentiveRequest Read(Protos.ClaimFacebookLinkIncentiveRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.ClaimFacebookLinkIncentiveRequest();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.MessageId = reader.ReadString(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.ClaimFacebookLinkIncentiveResponse obj, ProtoWriter writer) {
        if(obj.Award != null) { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.Award, writer); Write(obj.Award, writer); ProtoWriter.EndSubItem(token, writer); }
        foreach(Protos.GalleryEntry item in obj.GalleryEntry) { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.ClaimFacebookLinkIncentiveResponse Read(Protos.ClaimFacebookLinkIncentiveResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.ClaimFacebookLinkIncentiveResponse();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Award = Read(obj.Award, reader); ProtoReader.EndSubItem(token, reader); } break;
                case 2: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.GalleryEntry.Add(Read((Protos.GalleryEntry)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.ClaimGameEventRewardRequest obj, ProtoWriter writer) {
        if(obj.EventId != null && obj.EventId != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.EventId, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.ClaimGameEventRewardRequest Read(Protos.ClaimGameEventRewardRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.ClaimGameEventRewardRequest();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.EventId = reader.ReadString(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.ClaimGameEventRewardResponse obj, ProtoWriter writer) {
        foreach(Protos.Achievement item in obj.Achievement) { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        foreach(Protos.GalleryEntry item in obj.GalleryEntry) { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        foreach(Protos.InventoryDelta item in obj.Award) { ProtoWriter.WriteFieldHeader(3, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.ClaimGameEventRewardResponse Read(Protos.ClaimGameEventRewardResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.ClaimGameEventRewardResponse();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Achievement.Add(Read((Protos.Achievement)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 2: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.GalleryEntry.Add(Read((Protos.GalleryEntry)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 3: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Award.Add(Read((Protos.InventoryDelta)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.ClaimGuildEventRewardRequest obj, ProtoWriter writer) {
        if(obj.EventId != null && obj.EventId != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.EventId, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.ClaimGuildEventRewardRequest Read(Protos.ClaimGuildEventRewardRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.ClaimGuildEventRewardRequest();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.EventId = reader.ReadString(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.ClaimGuildEventRewardResponse obj, ProtoWriter writer) {
        foreach(Protos.Achievement item in obj.Achievement) { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        foreach(Protos.GalleryEntry item in obj.GalleryEntry) { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        foreach(Protos.InventoryDelta item in obj.Award) { ProtoWriter.WriteFieldHeader(3, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.ClaimGuildEventRewardResponse Read(Protos.ClaimGuildEventRewardResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.ClaimGuildEventRewardResponse();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Achievement.Add(Read((Protos.Achievement)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 2: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.GalleryEntry.Add(Read((Protos.GalleryEntry)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 3: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Award.Add(Read((Protos.InventoryDelta)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.ClaimProvingGroundsRewardRequest obj, ProtoWriter writer) {
        if(obj.EventId != null && obj.EventId != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.EventId, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.ClaimProvingGroundsRewardRequest Read(Protos.ClaimProvingGroundsRewardRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.ClaimProvingGroundsRewardRequest();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.EventId = reader.ReadString(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.ClaimProvingGroundsRewardResponse obj, ProtoWriter writer) {
        foreach(Protos.Achievement item in obj.Achievement) { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        foreach(Protos.GalleryEntry item in obj.GalleryEntry) { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        foreach(Protos.InventoryDelta item in obj.Award) { ProtoWriter.WriteFieldHeader(3, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.ClaimProvingGroundsRewardResponse Read(Protos.ClaimProvingGroundsRewardResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.ClaimProvingGroundsRewardResponse();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Achievement.Add(Read((Protos.Achievement)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 2: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.GalleryEntry.Add(Read((Protos.GalleryEntry)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 3: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Award.Add(Read((Protos.InventoryDelta)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.ClaimRequest obj, ProtoWriter writer) {
        if(obj.Id != null && obj.Id != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.Id, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.ClaimRequest Read(Protos.ClaimRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.ClaimRequest();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.Id = reader.ReadString(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.ClaimResponse obj, ProtoWriter writer) {
        if(obj.InventoryDelta != null) { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.InventoryDelta, writer); Write(obj.InventoryDelta, writer); ProtoWriter.EndSubItem(token, writer); }
        if(obj.CurrentServerTime != 0L) { ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer); ProtoWriter.WriteInt64(obj.CurrentServerTime, writer); }
        if(obj.StaminaFullTime != 0L) { ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer); ProtoWriter.WriteInt64(obj.StaminaFullTime, writer); }
        if(obj.EnergyFullTime != 0L) { ProtoWriter.WriteFieldHeader(4, WireType.Variant, writer); ProtoWriter.WriteInt64(obj.EnergyFullTime, writer); }
        if(obj.Id != null && obj.Id != "") { ProtoWriter.WriteFieldHeader(5, WireType.String, writer); ProtoWriter.WriteString(obj.Id, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.ClaimResponse Read(Protos.ClaimResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.ClaimResponse();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.InventoryDelta = Read(obj.InventoryDelta, reader); ProtoReader.EndSubItem(token, reader); } break;
                case 2: obj.CurrentServerTime = reader.ReadInt64(); break;
                case 3: obj.StaminaFullTime = reader.ReadInt64(); break;
                case 4: obj.EnergyFullTime = reader.ReadInt64(); break;
                case 5: obj.Id = reader.ReadString(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.ClientLog obj, ProtoWriter writer) {
        if(obj.Level != null && obj.Level != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.Level, writer); }
        if(obj.Message != null && obj.Message != "") { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); ProtoWriter.WriteString(obj.Message, writer); }
        if(obj.StackTrace != null && obj.StackTrace != "") { ProtoWriter.WriteFieldHeader(3, WireType.String, writer); ProtoWriter.WriteString(obj.StackTrace, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.ClientLog Read(Protos.ClientLog obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.ClientLog();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.Level = reader.ReadString(); break;
                case 2: obj.Message = reader.ReadString(); break;
                case 3: obj.StackTrace = reader.ReadString(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.ClientLogRequest obj, ProtoWriter writer) {
        foreach(Protos.ClientLog item in obj.Log) { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.ClientLogRequest Read(Protos.ClientLogRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.ClientLogRequest();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Log.Add(Read((Protos.ClientLog)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.ClientLogResponse obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.ClientLogResponse Read(Protos.ClientLogResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.ClientLogResponse();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.ClientSpecs obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.ClientSpecs Read(Protos.ClientSpecs obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.ClientSpecs();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.ConfigEntry obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.ConfigEntry Read(Protos.ConfigEntry obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.ConfigEntry();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.ConnectedPlatforms obj, ProtoWriter writer) {
        if(obj.Facebook != false) { ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer); ProtoWriter.WriteBoolean(obj.Facebook, writer); }
        if(obj.GooglePlay != false) { ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer); ProtoWriter.WriteBoolean(obj.GooglePlay, writer); }
        if(obj.GameCenter != false) { ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer); ProtoWriter.WriteBoolean(obj.GameCenter, writer); }
        if(obj.Guest != false) { ProtoWriter.WriteFieldHeader(4, WireType.Variant, writer); ProtoWriter.WriteBoolean(obj.Guest, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.ConnectedPlatforms Read(Protos.ConnectedPlatforms obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.ConnectedPlatforms();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.Facebook = reader.ReadBoolean(); break;
                case 2: obj.GooglePlay = reader.ReadBoolean(); break;
                case 3: obj.GameCenter = reader.ReadBoolean(); break;
                case 4: obj.Guest = reader.ReadBoolean(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.ConsumeProgressionLevel obj, ProtoWriter writer) {
        if(obj.ConsumeLevel != 0) { ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.ConsumeLevel, writer); }
        if(obj.Unlocks != null) { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.Unlocks, writer); Write(obj.Unlocks, writer); ProtoWriter.EndSubItem(token, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.ConsumeProgressionLevel Read(Protos.ConsumeProgressionLevel obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.ConsumeProgressionLevel();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.ConsumeLevel = reader.ReadInt32(); break;
                case 2: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Unlocks = Read(obj.Unlocks, reader); ProtoReader.EndSubItem(token, reader); } break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.ConsumeProgressionTable obj, ProtoWriter writer) {
        foreach(Protos.ConsumeProgressionLevel item in obj.Level) { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.ConsumeProgressionTable Read(Protos.ConsumeProgressionTable obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.ConsumeProgressionTable();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Level.Add(Read((Protos.ConsumeProgressionLevel)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.ConsumeProgressionUnlocks obj, ProtoWriter writer) {
        if(obj.Crit != 0) { ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.Crit, writer); }
        if(obj.FortifySlot != 0) { ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.FortifySlot, writer); }
        if(obj.Promotion != 0) { ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.Promotion, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.ConsumeProgressionUnlocks Read(Protos.ConsumeProgressionUnlocks obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.ConsumeProgressionUnlocks();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.Crit = reader.ReadInt32(); break;
                case 2: obj.FortifySlot = reader.ReadInt32(); break;
                case 3: obj.Promotion = reader.ReadInt32(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.ConsumeUnitsRequest obj, ProtoWriter writer) {
        if(obj.TargetId != null && obj.TargetId != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.TargetId, writer); }
        foreach(string item in obj.SeedId) { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); ProtoWriter.WriteString(item, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.ConsumeUnitsRequest Read(Protos.ConsumeUnitsRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.ConsumeUnitsRequest();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.TargetId = reader.ReadString(); break;
                case 2: obj.SeedId.Add(reader.ReadString()); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.ConsumeUnitsResponse obj, ProtoWriter writer) {
        if(obj.Unit != null) { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.Unit, writer); Write(obj.Unit, writer); ProtoWriter.EndSubItem(token, writer); }
        foreach(Protos.Achievement item in obj.Achievement) { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        foreach(Protos.GalleryEntry item in obj.GalleryEntry) { ProtoWriter.WriteFieldHeader(3, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.ConsumeUnitsResponse Read(Protos.ConsumeUnitsResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.ConsumeUnitsResponse();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Unit = Read(obj.Unit, reader); ProtoReader.EndSubItem(token, reader); } break;
                case 2: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Achievement.Add(Read((Protos.Achievement)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 3: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.GalleryEntry.Add(Read((Protos.GalleryEntry)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.ContentEncoding value, ProtoWriter writer) {
        WriteEnum(1, value, writer);
    }

    static Protos.ContentEncoding Read(Protos.ContentEncoding value, ProtoReader reader) {
        return ReadEnum<Protos.ContentEncoding>(reader);
    }

    static void Write(Protos.CraftRunesRequest obj, ProtoWriter writer) {
        if(obj.CraftingMode != Protos.RuneCraftingMode.SINGLE) { WriteEnum(1, obj.CraftingMode, writer); }
        foreach(Protos.Rune item in obj.InputRunes) { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.CraftRunesRequest Read(Protos.CraftRunesRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.CraftRunesRequest();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.CraftingMode = ReadEnum<Protos.RuneCraftingMode>(reader); break;
                case 2: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.InputRunes.Add(Read((Protos.Rune)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.CraftRunesResponse obj, ProtoWriter writer) {
        if(obj.ResponseCode != Protos.RuneCraftingResponseCode.SUCCESS) { WriteEnum(1, obj.ResponseCode, writer); }
        if(obj.CraftedRuneCount != 0) { ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.CraftedRuneCount, writer); }
        foreach(Protos.Rune item in obj.RuneInventory) { ProtoWriter.WriteFieldHeader(3, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.CraftRunesResponse Read(Protos.CraftRunesResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.CraftRunesResponse();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.ResponseCode = ReadEnum<Protos.RuneCraftingResponseCode>(reader); break;
                case 2: obj.CraftedRuneCount = reader.ReadInt32(); break;
                case 3: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.RuneInventory.Add(Read((Protos.Rune)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.CreateGuildRequest obj, ProtoWriter writer) {
        if(obj.Description != null && obj.Description != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.Description, writer); }
        if(obj.Icon != 0) { ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.Icon, writer); }
        if(obj.Language != null && obj.Language != "") { ProtoWriter.WriteFieldHeader(3, WireType.String, writer); ProtoWriter.WriteString(obj.Language, writer); }
        if(obj.MessageOfTheDay != null && obj.MessageOfTheDay != "") { ProtoWriter.WriteFieldHeader(4, WireType.String, writer); ProtoWriter.WriteString(obj.MessageOfTheDay, writer); }
        if(obj.Name != null && obj.Name != "") { ProtoWriter.WriteFieldHeader(5, WireType.String, writer); ProtoWriter.WriteString(obj.Name, writer); }
        if(obj.RequiredLevel != 0) { ProtoWriter.WriteFieldHeader(6, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.RequiredLevel, writer); }
        if(obj.Status != Protos.GuildStatus.GS_OPEN) { WriteEnum(7, obj.Status, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.CreateGuildRequest Read(Protos.CreateGuildRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.CreateGuildRequest();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.Description = reader.ReadString(); break;
                case 2: obj.Icon = reader.ReadInt32(); break;
                case 3: obj.Language = reader.ReadString(); break;
                case 4: obj.MessageOfTheDay = reader.ReadString(); break;
                case 5: obj.Name = reader.ReadString(); break;
                case 6: obj.RequiredLevel = reader.ReadInt32(); break;
                case 7: obj.Status = ReadEnum<Protos.GuildStatus>(reader); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.CreateGuildResponse obj, ProtoWriter writer) {
        if(obj.ResponseCode != Protos.GuildResponseCode.SUCCESS) { WriteEnum(1, obj.ResponseCode, writer); }
        if(obj.GuildData != null) { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.GuildData, writer); Write(obj.GuildData, writer); ProtoWriter.EndSubItem(token, writer); }
        if(obj.PlayerRemainingGold != 0) { ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.PlayerRemainingGold, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.CreateGuildResponse Read(Protos.CreateGuildResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.CreateGuildResponse();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.ResponseCode = ReadEnum<Protos.GuildResponseCode>(reader); break;
                case 2: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.GuildData = Read(obj.GuildData, reader); ProtoReader.EndSubItem(token, reader); } break;
                case 3: obj.PlayerRemainingGold = reader.ReadInt32(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.Difficulty value, ProtoWriter writer) {
        WriteEnum(1, value, writer);
    }

    static Protos.Difficulty Read(Protos.Difficulty value, ProtoReader reader) {
        return ReadEnum<Protos.Difficulty>(reader);
    }

    static void Write(Protos.DynamicMessage obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.DynamicMessage Read(Protos.DynamicMessage obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.DynamicMessage();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.EnrollRequest obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.EnrollRequest Read(Protos.EnrollRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.EnrollRequest();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.EnrollResponse obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.EnrollResponse Read(Protos.EnrollResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.EnrollResponse();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.EventPlayer obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.EventPlayer Read(Protos.EventPlayer obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.EventPlayer();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.FacebookAllyRequest obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.FacebookAllyRequest Read(Protos.FacebookAllyRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.FacebookAllyRequest();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.FacebookAllyResponse obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.FacebookAllyResponse Read(Protos.FacebookAllyResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.FacebookAllyResponse();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.FailedStoreTransactionEvent obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.FailedStoreTransactionEvent Read(Protos.FailedStoreTransactionEvent obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.FailedStoreTransactionEvent();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.Filter obj, ProtoWriter writer) {
        if(obj.MinPlayerLevel != 0) { ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.MinPlayerLevel, writer); }
        if(obj.MaxPlayerLevel != 0) { ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.MaxPlayerLevel, writer); }
        if(obj.MinPlayerSpend != 0D) { ProtoWriter.WriteFieldHeader(3, WireType.Fixed64, writer); ProtoWriter.WriteDouble(obj.MinPlayerSpend, writer); }
        if(obj.MaxPlayerSpend != 0D) { ProtoWriter.WriteFieldHeader(4, WireType.Fixed64, writer); ProtoWriter.WriteDouble(obj.MaxPlayerSpend, writer); }
        if(obj.MinPveMapNodeUnlocked != 0) { ProtoWriter.WriteFieldHeader(5, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.MinPveMapNodeUnlocked, writer); }
        if(obj.MaxPveMapNodeUnlocked != 0) { ProtoWriter.WriteFieldHeader(6, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.MaxPveMapNodeUnlocked, writer); }
        if(obj.MaxPveMapUnlocked != null && obj.MaxPveMapUnlocked != "") { ProtoWriter.WriteFieldHeader(7, WireType.String, writer); ProtoWriter.WriteString(obj.MaxPveMapUnlocked, writer); }
        if(obj.MinPveMapUnlocked != null && obj.MinPveMapUnlocked != "") { ProtoWriter.WriteFieldHeader(8, WireType.String, writer); ProtoWriter.WriteString(obj.MinPveMapUnlocked, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.Filter Read(Protos.Filter obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.Filter();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.MinPlayerLevel = reader.ReadInt32(); break;
                case 2: obj.MaxPlayerLevel = reader.ReadInt32(); break;
                case 3: obj.MinPlayerSpend = reader.ReadDouble(); break;
                case 4: obj.MaxPlayerSpend = reader.ReadDouble(); break;
                case 5: obj.MinPveMapNodeUnlocked = reader.ReadInt32(); break;
                case 6: obj.MaxPveMapNodeUnlocked = reader.ReadInt32(); break;
                case 7: obj.MaxPveMapUnlocked = reader.ReadString(); break;
                case 8: obj.MinPveMapUnlocked = reader.ReadString(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.FinalizeFacebookAlliancesRequest obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.FinalizeFacebookAlliancesRequest Read(Protos.FinalizeFacebookAlliancesRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.FinalizeFacebookAlliancesRequest();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.FinalizeFacebookAlliancesResponse obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.FinalizeFacebookAlliancesResponse Read(Protos.FinalizeFacebookAlliancesResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.FinalizeFacebookAlliancesResponse();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.FlushSwrveCacheRequest obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.FlushSwrveCacheRequest Read(Protos.FlushSwrveCacheRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.FlushSwrveCacheRequest();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.FlushSwrveCacheResponse obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.FlushSwrveCacheResponse Read(Protos.FlushSwrveCacheResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.FlushSwrveCacheResponse();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.FortifyData obj, ProtoWriter writer) {
        if(obj.FactionBonus != 0F) { ProtoWriter.WriteFieldHeader(1, WireType.Fixed32, writer); ProtoWriter.WriteSingle(obj.FactionBonus, writer); }
        foreach(Protos.FortifyDataRarity item in obj.RarityLevelBonus) { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.FortifyData Read(Protos.FortifyData obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.FortifyData();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.FactionBonus = reader.ReadSingle(); break;
                case 2: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.RarityLevelBonus.Add(Read((Protos.FortifyDataRarity)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.FortifyDataRarity obj, ProtoWriter writer) {
        foreach(float item in obj.TierLevelBonus) { ProtoWriter.WriteFieldHeader(1, WireType.Fixed32, writer); ProtoWriter.WriteSingle(item, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.FortifyDataRarity Read(Protos.FortifyDataRarity obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.FortifyDataRarity();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: ReadRepeated(obj.TierLevelBonus, WireType.Fixed32, r => r.ReadSingle(), reader); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.FortifySlot obj, ProtoWriter writer) {
        if(obj.UnitDefId != null && obj.UnitDefId != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.UnitDefId, writer); }
        if(obj.Index != 0) { ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.Index, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.FortifySlot Read(Protos.FortifySlot obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.FortifySlot();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.UnitDefId = reader.ReadString(); break;
                case 2: obj.Index = reader.ReadInt32(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.FortifySlotInput obj, ProtoWriter writer) {
        if(obj.UnitId != null && obj.UnitId != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.UnitId, writer); }
        if(obj.Index != 0) { ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.Index, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.FortifySlotInput Read(Protos.FortifySlotInput obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.FortifySlotInput();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.UnitId = reader.ReadString(); break;
                case 2: obj.Index = reader.ReadInt32(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.FortifyUnitRequest obj, ProtoWriter writer) {
        if(obj.ParentUnitId != null && obj.ParentUnitId != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.ParentUnitId, writer); }
        foreach(Protos.FortifySlotInput item in obj.Slot) { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.FortifyUnitRequest Read(Protos.FortifyUnitRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.FortifyUnitRequest();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.ParentUnitId = reader.ReadString(); break;
                case 2: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Slot.Add(Read((Protos.FortifySlotInput)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.FortifyUnitResponse obj, ProtoWriter writer) {
        if(obj.ParentUnitId != null && obj.ParentUnitId != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.ParentUnitId, writer); }
        foreach(Protos.FortifySlot item in obj.FortifySlot) { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.FortifyUnitResponse Read(Protos.FortifyUnitResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.FortifyUnitResponse();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.ParentUnitId = reader.ReadString(); break;
                case 2: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.FortifySlot.Add(Read((Protos.FortifySlot)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.Gallery obj, ProtoWriter writer) {
        foreach(Protos.GalleryEntry item in obj.GalleryEntry) { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.Gallery Read(Protos.Gallery obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.Gallery();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.GalleryEntry.Add(Read((Protos.GalleryEntry)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.GalleryEntry obj, ProtoWriter writer) {
        if(obj.Id != null && obj.Id != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.Id, writer); }
        if(obj.Owned != false) { ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer); ProtoWriter.WriteBoolean(obj.Owned, writer); }
        if(obj.Fought != false) { ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer); ProtoWriter.WriteBoolean(obj.Fought, writer); }
        if(obj.Defeated != false) { ProtoWriter.WriteFieldHeader(4, WireType.Variant, writer); ProtoWriter.WriteBoolean(obj.Defeated, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.GalleryEntry Read(Protos.GalleryEntry obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.GalleryEntry();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.Id = reader.ReadString(); break;
                case 2: obj.Owned = reader.ReadBoolean(); break;
                case 3: obj.Fought = reader.ReadBoolean(); break;
                case 4: obj.Defeated = reader.ReadBoolean(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.GameChanger obj, ProtoWriter writer) {
        if(obj.Value != null && obj.Value != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.Value, writer); }
        if(obj.Type != 0) { ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.Type, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.GameChanger Read(Protos.GameChanger obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.GameChanger();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.Value = reader.ReadString(); break;
                case 2: obj.Type = reader.ReadInt32(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.GameChangerEffect obj, ProtoWriter writer) {
        if(obj.Type != null && obj.Type != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.Type, writer); }
        if(obj.EffectValue != 0) { ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.EffectValue, writer); }
        if(obj.EffectValueDescription != null && obj.EffectValueDescription != "") { ProtoWriter.WriteFieldHeader(3, WireType.String, writer); ProtoWriter.WriteString(obj.EffectValueDescription, writer); }
        foreach(string item in obj.PlayerItemTargetId) { ProtoWriter.WriteFieldHeader(4, WireType.String, writer); ProtoWriter.WriteString(item, writer); }
        foreach(string item in obj.EnemyItemTargetId) { ProtoWriter.WriteFieldHeader(5, WireType.String, writer); ProtoWriter.WriteString(item, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.GameChangerEffect Read(Protos.GameChangerEffect obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.GameChangerEffect();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.Type = reader.ReadString(); break;
                case 2: obj.EffectValue = reader.ReadInt32(); break;
                case 3: obj.EffectValueDescription = reader.ReadString(); break;
                case 4: obj.PlayerItemTargetId.Add(reader.ReadString()); break;
                case 5: obj.EnemyItemTargetId.Add(reader.ReadString()); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.GameDataRequest obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.GameDataRequest Read(Protos.GameDataRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.GameDataRequest();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.GameDataResponse obj, ProtoWriter writer) {
        foreach(Protos.UnitDef item in obj.Units) { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        foreach(Protos.RuneDef item in obj.Runes) { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        foreach(Protos.BattleEnvironment item in obj.BattleEnvironments) { ProtoWriter.WriteFieldHeader(3, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        foreach(Protos.InterstitialMessage item in obj.InterstitialMessages) { ProtoWriter.WriteFieldHeader(4, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        foreach(Protos.ArchetypeDef item in obj.Archetypes) { ProtoWriter.WriteFieldHeader(5, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        if(obj.FortifyData != null) { ProtoWriter.WriteFieldHeader(6, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.FortifyData, writer); Write(obj.FortifyData, writer); ProtoWriter.EndSubItem(token, writer); }
        foreach(int item in obj.ConsumeLevelXp) { ProtoWriter.WriteFieldHeader(7, WireType.Variant, writer); ProtoWriter.WriteInt32(item, writer); }
        foreach(Protos.GearDef item in obj.GearDefs) { ProtoWriter.WriteFieldHeader(8, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        foreach(int item in obj.GearRarityGold) { ProtoWriter.WriteFieldHeader(9, WireType.Variant, writer); ProtoWriter.WriteInt32(item, writer); }
        foreach(int item in obj.UnitLevelXp) { ProtoWriter.WriteFieldHeader(10, WireType.Variant, writer); ProtoWriter.WriteInt32(item, writer); }
        foreach(Protos.PveMap item in obj.NexusMaps) { ProtoWriter.WriteFieldHeader(11, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        foreach(int item in obj.PrestigeGearSlotGemCost) { ProtoWriter.WriteFieldHeader(12, WireType.Variant, writer); ProtoWriter.WriteInt32(item, writer); }
        if(obj.PrestigeRuneUnlockCost != 0) { ProtoWriter.WriteFieldHeader(13, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.PrestigeRuneUnlockCost, writer); }
        foreach(Protos.Voucher item in obj.Vouchers) { ProtoWriter.WriteFieldHeader(14, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        foreach(Protos.Key item in obj.Keys) { ProtoWriter.WriteFieldHeader(15, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        if(obj.ConsumeProgression != null) { ProtoWriter.WriteFieldHeader(16, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.ConsumeProgression, writer); Write(obj.ConsumeProgression, writer); ProtoWriter.EndSubItem(token, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.GameDataResponse Read(Protos.GameDataResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.GameDataResponse();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Units.Add(Read((Protos.UnitDef)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 2: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Runes.Add(Read((Protos.RuneDef)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 3: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.BattleEnvironments.Add(Read((Protos.BattleEnvironment)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 4: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.InterstitialMessages.Add(Read((Protos.InterstitialMessage)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 5: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Archetypes.Add(Read((Protos.ArchetypeDef)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 6: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.FortifyData = Read(obj.FortifyData, reader); ProtoReader.EndSubItem(token, reader); } break;
                case 7: ReadRepeated(obj.ConsumeLevelXp, WireType.Variant, r => r.ReadInt32(), reader); break;
                case 8: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.GearDefs.Add(Read((Protos.GearDef)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 9: ReadRepeated(obj.GearRarityGold, WireType.Variant, r => r.ReadInt32(), reader); break;
                case 10: ReadRepeated(obj.UnitLevelXp, WireType.Variant, r => r.ReadInt32(), reader); break;
                case 11: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.NexusMaps.Add(Read((Protos.PveMap)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 12: ReadRepeated(obj.PrestigeGearSlotGemCost, WireType.Variant, r => r.ReadInt32(), reader); break;
                case 13: obj.PrestigeRuneUnlockCost = reader.ReadInt32(); break;
                case 14: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Vouchers.Add(Read((Protos.Voucher)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 15: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Keys.Add(Read((Protos.Key)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 16: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.ConsumeProgression = Read(obj.ConsumeProgression, reader); ProtoReader.EndSubItem(token, reader); } break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.GameEventRequest obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.GameEventRequest Read(Protos.GameEventRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.GameEventRequest();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.GameEventResponse obj, ProtoWriter writer) {
        foreach(Protos.PVPEvent item in obj.PvpEvent) { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.GameEventResponse Read(Protos.GameEventResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.GameEventResponse();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.PvpEvent.Add(Read((Protos.PVPEvent)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.GetGuildByNameRequest obj, ProtoWriter writer) {
        if(obj.GuildName != null && obj.GuildName != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.GuildName, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.GetGuildByNameRequest Read(Protos.GetGuildByNameRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.GetGuildByNameRequest();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.GuildName = reader.ReadString(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.GetGuildSearchResponse obj, ProtoWriter writer) {
        if(obj.ResponseCode != Protos.GuildResponseCode.SUCCESS) { WriteEnum(1, obj.ResponseCode, writer); }
        foreach(Protos.GuildData item in obj.GuildData) { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.GetGuildSearchResponse Read(Protos.GetGuildSearchResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.GetGuildSearchResponse();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.ResponseCode = ReadEnum<Protos.GuildResponseCode>(reader); break;
                case 2: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.GuildData.Add(Read((Protos.GuildData)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.GetKeysCheatRequest obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.GetKeysCheatRequest Read(Protos.GetKeysCheatRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.GetKeysCheatRequest();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.GetKeysCheatResponse obj, ProtoWriter writer) {
        if(obj.KeyId != 0) { ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.KeyId, writer); }
        if(obj.NumKeys != 0) { ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.NumKeys, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.GetKeysCheatResponse Read(Protos.GetKeysCheatResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.GetKeysCheatResponse();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.KeyId = reader.ReadInt32(); break;
                case 2: obj.NumKeys = reader.ReadInt32(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.GetRecommendedGuildsRequest obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.GetRecommendedGuildsRequest Read(Protos.GetRecommendedGuildsRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.GetRecommendedGuildsRequest();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.GetRosterRequest obj, ProtoWriter writer) {
        if(obj.UnitDefList != null && obj.UnitDefList != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.UnitDefList, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.GetRosterRequest Read(Protos.GetRosterRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.GetRosterRequest();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.UnitDefList = reader.ReadString(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.GetRosterResponse obj, ProtoWriter writer) {
        foreach(Protos.Unit item in obj.Unit) { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        foreach(Protos.Squad item in obj.Squad) { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        if(obj.Gallery != null) { ProtoWriter.WriteFieldHeader(3, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.Gallery, writer); Write(obj.Gallery, writer); ProtoWriter.EndSubItem(token, writer); }
        if(obj.SquadSlotsAvailable != 0) { ProtoWriter.WriteFieldHeader(4, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.SquadSlotsAvailable, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.GetRosterResponse Read(Protos.GetRosterResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.GetRosterResponse();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Unit.Add(Read((Protos.Unit)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 2: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Squad.Add(Read((Protos.Squad)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 3: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Gallery = Read(obj.Gallery, reader); ProtoReader.EndSubItem(token, reader); } break;
                case 4: obj.SquadSlotsAvailable = reader.ReadInt32(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.GetRunesRequest obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.GetRunesRequest Read(Protos.GetRunesRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.GetRunesRequest();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.GetRunesResponse obj, ProtoWriter writer) {
        foreach(Protos.Rune item in obj.Rune) { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.GetRunesResponse Read(Protos.GetRunesResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.GetRunesResponse();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Rune.Add(Read((Protos.Rune)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.GetVouchersCheatRequest obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.GetVouchersCheatRequest Read(Protos.GetVouchersCheatRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.GetVouchersCheatRequest();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.GetVouchersCheatResponse obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.GetVouchersCheatResponse Read(Protos.GetVouchersCheatResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.GetVouchersCheatResponse();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.Gift obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.Gift Read(Protos.Gift obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.Gift();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.GuaranteeMessage obj, ProtoWriter writer) {
        if(obj.IconKey != null && obj.IconKey != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.IconKey, writer); }
        if(obj.IconDescriptionKey != null && obj.IconDescriptionKey != "") { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); ProtoWriter.WriteString(obj.IconDescriptionKey, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.GuaranteeMessage Read(Protos.GuaranteeMessage obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.GuaranteeMessage();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.IconKey = reader.ReadString(); break;
                case 2: obj.IconDescriptionKey = reader.ReadString(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.GuildData obj, ProtoWriter writer) {
        if(obj.Name != null && obj.Name != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.Name, writer); }
        if(obj.Description != null && obj.Description != "") { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); ProtoWriter.WriteString(obj.Description, writer); }
        if(obj.Icon != 0) { ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.Icon, writer); }
        if(obj.MessageOfTheDay != null && obj.MessageOfTheDay != "") { ProtoWriter.WriteFieldHeader(4, WireType.String, writer); ProtoWriter.WriteString(obj.MessageOfTheDay, writer); }
        if(obj.Status != Protos.GuildStatus.GS_OPEN) { WriteEnum(5, obj.Status, writer); }
        if(obj.CreationDate != 0L) { ProtoWriter.WriteFieldHeader(6, WireType.Variant, writer); ProtoWriter.WriteInt64(obj.CreationDate, writer); }
        if(obj.Id != null && obj.Id != "") { ProtoWriter.WriteFieldHeader(7, WireType.String, writer); ProtoWriter.WriteString(obj.Id, writer); }
        if(obj.Language != null && obj.Language != "") { ProtoWriter.WriteFieldHeader(8, WireType.String, writer); ProtoWriter.WriteString(obj.Language, writer); }
        if(obj.RequiredPlayerLevel != 0) { ProtoWriter.WriteFieldHeader(9, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.RequiredPlayerLevel, writer); }
        foreach(Protos.GuildMember item in obj.Members) { ProtoWriter.WriteFieldHeader(10, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        foreach(Protos.GuildPendingJoinRequest item in obj.PendingRequests) { ProtoWriter.WriteFieldHeader(11, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.GuildData Read(Protos.GuildData obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.GuildData();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.Name = reader.ReadString(); break;
                case 2: obj.Description = reader.ReadString(); break;
                case 3: obj.Icon = reader.ReadInt32(); break;
                case 4: obj.MessageOfTheDay = reader.ReadString(); break;
                case 5: obj.Status = ReadEnum<Protos.GuildStatus>(reader); break;
                case 6: obj.CreationDate = reader.ReadInt64(); break;
                case 7: obj.Id = reader.ReadString(); break;
                case 8: obj.Language = reader.ReadString(); break;
                case 9: obj.RequiredPlayerLevel = reader.ReadInt32(); break;
                case 10: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Members.Add(Read((Protos.GuildMember)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 11: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.PendingRequests.Add(Read((Protos.GuildPendingJoinRequest)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.GuildEventMessage obj, ProtoWriter writer) {
        if(obj.Title != null && obj.Title != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.Title, writer); }
        if(obj.Time != 0L) { ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer); ProtoWriter.WriteInt64(obj.Time, writer); }
        if(obj.Text != null && obj.Text != "") { ProtoWriter.WriteFieldHeader(3, WireType.String, writer); ProtoWriter.WriteString(obj.Text, writer); }
        foreach(Protos.GuildEventMessageParam item in obj.Params) { ProtoWriter.WriteFieldHeader(4, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.GuildEventMessage Read(Protos.GuildEventMessage obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.GuildEventMessage();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.Title = reader.ReadString(); break;
                case 2: obj.Time = reader.ReadInt64(); break;
                case 3: obj.Text = reader.ReadString(); break;
                case 4: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Params.Add(Read((Protos.GuildEventMessageParam)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.GuildEventMessageParam obj, ProtoWriter writer) {
        if(obj.LocKey != false) { ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer); ProtoWriter.WriteBoolean(obj.LocKey, writer); }
        if(obj.Text != null && obj.Text != "") { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); ProtoWriter.WriteString(obj.Text, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.GuildEventMessageParam Read(Protos.GuildEventMessageParam obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.GuildEventMessageParam();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.LocKey = reader.ReadBoolean(); break;
                case 2: obj.Text = reader.ReadString(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.GuildIcon obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.GuildIcon Read(Protos.GuildIcon obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.GuildIcon();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.GuildInfoRequest obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.GuildInfoRequest Read(Protos.GuildInfoRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.GuildInfoRequest();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.GuildInfoResponse obj, ProtoWriter writer) {
        if(obj.ResponseCode != Protos.GuildResponseCode.SUCCESS) { WriteEnum(1, obj.ResponseCode, writer); }
        if(obj.GuildData != null) { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.GuildData, writer); Write(obj.GuildData, writer); ProtoWriter.EndSubItem(token, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.GuildInfoResponse Read(Protos.GuildInfoResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.GuildInfoResponse();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.ResponseCode = ReadEnum<Protos.GuildResponseCode>(reader); break;
                case 2: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.GuildData = Read(obj.GuildData, reader); ProtoReader.EndSubItem(token, reader); } break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.GuildMember obj, ProtoWriter writer) {
        if(obj.Name != null && obj.Name != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.Name, writer); }
        if(obj.Id != null && obj.Id != "") { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); ProtoWriter.WriteString(obj.Id, writer); }
        if(obj.JoinDate != 0L) { ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer); ProtoWriter.WriteInt64(obj.JoinDate, writer); }
        if(obj.LastLoginDate != 0L) { ProtoWriter.WriteFieldHeader(4, WireType.Variant, writer); ProtoWriter.WriteInt64(obj.LastLoginDate, writer); }
        if(obj.PlayerLevel != 0) { ProtoWriter.WriteFieldHeader(5, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.PlayerLevel, writer); }
        if(obj.Rank != Protos.GuildRank.GR_MEMBER) { WriteEnum(6, obj.Rank, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.GuildMember Read(Protos.GuildMember obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.GuildMember();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.Name = reader.ReadString(); break;
                case 2: obj.Id = reader.ReadString(); break;
                case 3: obj.JoinDate = reader.ReadInt64(); break;
                case 4: obj.LastLoginDate = reader.ReadInt64(); break;
                case 5: obj.PlayerLevel = reader.ReadInt32(); break;
                case 6: obj.Rank = ReadEnum<Protos.GuildRank>(reader); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.GuildMessagesRequest obj, ProtoWriter writer) {
        if(obj.NewChatText != null && obj.NewChatText != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.NewChatText, writer); }
        if(obj.LastKnownMessageTime != 0L) { ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer); ProtoWriter.WriteInt64(obj.LastKnownMessageTime, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.GuildMessagesRequest Read(Protos.GuildMessagesRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.GuildMessagesRequest();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.NewChatText = reader.ReadString(); break;
                case 2: obj.LastKnownMessageTime = reader.ReadInt64(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.GuildMessagesResponse obj, ProtoWriter writer) {
        if(obj.ResponseCode != Protos.GuildResponseCode.SUCCESS) { WriteEnum(1, obj.ResponseCode, writer); }
        foreach(Protos.GuildPlayerChat item in obj.ChatMessages) { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        foreach(Protos.GuildEventMessage item in obj.EventMessages) { ProtoWriter.WriteFieldHeader(3, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.GuildMessagesResponse Read(Protos.GuildMessagesResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.GuildMessagesResponse();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.ResponseCode = ReadEnum<Protos.GuildResponseCode>(reader); break;
                case 2: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.ChatMessages.Add(Read((Protos.GuildPlayerChat)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 3: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.EventMessages.Add(Read((Protos.GuildEventMessage)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.GuildPendingJoinRequest obj, ProtoWriter writer) {
        if(obj.Name != null && obj.Name != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.Name, writer); }
        if(obj.Id != null && obj.Id != "") { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); ProtoWriter.WriteString(obj.Id, writer); }
        if(obj.PlayerLevel != 0) { ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.PlayerLevel, writer); }
        if(obj.RequestDate != 0L) { ProtoWriter.WriteFieldHeader(4, WireType.Variant, writer); ProtoWriter.WriteInt64(obj.RequestDate, writer); }
        if(obj.ApplicationText != null && obj.ApplicationText != "") { ProtoWriter.WriteFieldHeader(5, WireType.String, writer); ProtoWriter.WriteString(obj.ApplicationText, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.GuildPendingJoinRequest Read(Protos.GuildPendingJoinRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.GuildPendingJoinRequest();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.Name = reader.ReadString(); break;
                case 2: obj.Id = reader.ReadString(); break;
                case 3: obj.PlayerLevel = reader.ReadInt32(); break;
                case 4: obj.RequestDate = reader.ReadInt64(); break;
                case 5: obj.ApplicationText = reader.ReadString(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.GuildPlayerChat obj, ProtoWriter writer) {
        if(obj.Text != null && obj.Text != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.Text, writer); }
        if(obj.Time != 0L) { ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer); ProtoWriter.WriteInt64(obj.Time, writer); }
        if(obj.PlayerName != null && obj.PlayerName != "") { ProtoWriter.WriteFieldHeader(3, WireType.String, writer); ProtoWriter.WriteString(obj.PlayerName, writer); }
        if(obj.PlayerLevel != 0) { ProtoWriter.WriteFieldHeader(4, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.PlayerLevel, writer); }
        if(obj.PlayerRank != Protos.GuildRank.GR_MEMBER) { WriteEnum(5, obj.PlayerRank, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.GuildPlayerChat Read(Protos.GuildPlayerChat obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.GuildPlayerChat();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.Text = reader.ReadString(); break;
                case 2: obj.Time = reader.ReadInt64(); break;
                case 3: obj.PlayerName = reader.ReadString(); break;
                case 4: obj.PlayerLevel = reader.ReadInt32(); break;
                case 5: obj.PlayerRank = ReadEnum<Protos.GuildRank>(reader); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.GuildRank value, ProtoWriter writer) {
        WriteEnum(1, value, writer);
    }

    static Protos.GuildRank Read(Protos.GuildRank value, ProtoReader reader) {
        return ReadEnum<Protos.GuildRank>(reader);
    }

    static void Write(Protos.GuildResponseCode value, ProtoWriter writer) {
        WriteEnum(1, value, writer);
    }

    static Protos.GuildResponseCode Read(Protos.GuildResponseCode value, ProtoReader reader) {
        return ReadEnum<Protos.GuildResponseCode>(reader);
    }

    static void Write(Protos.GuildStatus value, ProtoWriter writer) {
        WriteEnum(1, value, writer);
    }

    static Protos.GuildStatus Read(Protos.GuildStatus value, ProtoReader reader) {
        return ReadEnum<Protos.GuildStatus>(reader);
    }

    static void Write(Protos.HelpRequest obj, ProtoWriter writer) {
        if(obj.Description != null && obj.Description != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.Description, writer); }
        if(obj.Email != null && obj.Email != "") { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); ProtoWriter.WriteString(obj.Email, writer); }
        if(obj.IssueType != null && obj.IssueType != "") { ProtoWriter.WriteFieldHeader(3, WireType.String, writer); ProtoWriter.WriteString(obj.IssueType, writer); }
        if(obj.ClientSpecs != null) { ProtoWriter.WriteFieldHeader(4, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.ClientSpecs, writer); Write(obj.ClientSpecs, writer); ProtoWriter.EndSubItem(token, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.HelpRequest Read(Protos.HelpRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.HelpRequest();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.Description = reader.ReadString(); break;
                case 2: obj.Email = reader.ReadString(); break;
                case 3: obj.IssueType = reader.ReadString(); break;
                case 4: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.ClientSpecs = Read(obj.ClientSpecs, reader); ProtoReader.EndSubItem(token, reader); } break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.HelpResponse obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.HelpResponse Read(Protos.HelpResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.HelpResponse();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.HighlightColor obj, ProtoWriter writer) {
        if(obj.R != 0) { ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.R, writer); }
        if(obj.G != 0) { ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.G, writer); }
        if(obj.B != 0) { ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.B, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.HighlightColor Read(Protos.HighlightColor obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.HighlightColor();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.R = reader.ReadInt32(); break;
                case 2: obj.G = reader.ReadInt32(); break;
                case 3: obj.B = reader.ReadInt32(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.IncreaseSquadLevelRequest obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.IncreaseSquadLevelRequest Read(Protos.IncreaseSquadLevelRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.IncreaseSquadLevelRequest();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.Initiative value, ProtoWriter writer) {
        WriteEnum(1, value, writer);
    }

    static Protos.Initiative Read(Protos.Initiative value, ProtoReader reader) {
        return ReadEnum<Protos.Initiative>(reader);
    }

    static void Write(Protos.InterstitialAnnouncementContent obj, ProtoWriter writer) {
        if(obj.Type != null && obj.Type != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.Type, writer); }
        if(obj.Data != null && obj.Data != "") { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); ProtoWriter.WriteString(obj.Data, writer); }
        foreach(string item in obj.ListData) { ProtoWriter.WriteFieldHeader(3, WireType.String, writer); ProtoWriter.WriteString(item, writer); }
        if(obj.Modifier != null && obj.Modifier != "") { ProtoWriter.WriteFieldHeader(4, WireType.String, writer); ProtoWriter.WriteString(obj.Modifier, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.InterstitialAnnouncementContent Read(Protos.InterstitialAnnouncementContent obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.InterstitialAnnouncementContent();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.Type = reader.ReadString(); break;
                case 2: obj.Data = reader.ReadString(); break;
                case 3: obj.ListData.Add(reader.ReadString()); break;
                case 4: obj.Modifier = reader.ReadString(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.InterstitialLinkTyped obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.InterstitialLinkTyped Read(Protos.InterstitialLinkTyped obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.InterstitialLinkTyped();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.InterstitialMessage obj, ProtoWriter writer) {
        if(obj.BurstlyZoneId != null && obj.BurstlyZoneId != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.BurstlyZoneId, writer); }
        if(obj.Id != null && obj.Id != "") { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); ProtoWriter.WriteString(obj.Id, writer); }
        if(obj.Link != null && obj.Link != "") { ProtoWriter.WriteFieldHeader(3, WireType.String, writer); ProtoWriter.WriteString(obj.Link, writer); }
        if(obj.MessageKey != null && obj.MessageKey != "") { ProtoWriter.WriteFieldHeader(4, WireType.String, writer); ProtoWriter.WriteString(obj.MessageKey, writer); }
        foreach(string item in obj.TextureKey) { ProtoWriter.WriteFieldHeader(5, WireType.String, writer); ProtoWriter.WriteString(item, writer); }
        if(obj.TitleKey != null && obj.TitleKey != "") { ProtoWriter.WriteFieldHeader(6, WireType.String, writer); ProtoWriter.WriteString(obj.TitleKey, writer); }
        if(obj.ViewRequirement != null) { ProtoWriter.WriteFieldHeader(7, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.ViewRequirement, writer); Write(obj.ViewRequirement, writer); ProtoWriter.EndSubItem(token, writer); }
        if(obj.HiddenUntil != 0L) { ProtoWriter.WriteFieldHeader(8, WireType.Variant, writer); ProtoWriter.WriteInt64(obj.HiddenUntil, writer); }
        if(obj.HiddenAfter != 0L) { ProtoWriter.WriteFieldHeader(9, WireType.Variant, writer); ProtoWriter.WriteInt64(obj.HiddenAfter, writer); }
        if(obj.UrlLink != null && obj.UrlLink != "") { ProtoWriter.WriteFieldHeader(10, WireType.String, writer); ProtoWriter.WriteString(obj.UrlLink, writer); }
        if(obj.SubtitleKey != null && obj.SubtitleKey != "") { ProtoWriter.WriteFieldHeader(11, WireType.String, writer); ProtoWriter.WriteString(obj.SubtitleKey, writer); }
        if(obj.MaxViewCount != 0) { ProtoWriter.WriteFieldHeader(12, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.MaxViewCount, writer); }
        if(obj.ExpireTime != 0L) { ProtoWriter.WriteFieldHeader(13, WireType.Variant, writer); ProtoWriter.WriteInt64(obj.ExpireTime, writer); }
        if(obj.SummaryKey != null && obj.SummaryKey != "") { ProtoWriter.WriteFieldHeader(14, WireType.String, writer); ProtoWriter.WriteString(obj.SummaryKey, writer); }
        if(obj.SummaryThumb != null && obj.SummaryThumb != "") { ProtoWriter.WriteFieldHeader(15, WireType.String, writer); ProtoWriter.WriteString(obj.SummaryThumb, writer); }
        if(obj.LoadingScreenTextKey != null && obj.LoadingScreenTextKey != "") { ProtoWriter.WriteFieldHeader(16, WireType.String, writer); ProtoWriter.WriteString(obj.LoadingScreenTextKey, writer); }
        if(obj.LoadingScreenSubtextKey != null && obj.LoadingScreenSubtextKey != "") { ProtoWriter.WriteFieldHeader(17, WireType.String, writer); ProtoWriter.WriteString(obj.LoadingScreenSubtextKey, writer); }
        if(obj.LoadingScreenWeight != 0) { ProtoWriter.WriteFieldHeader(18, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.LoadingScreenWeight, writer); }
        if(obj.PackId != null && obj.PackId != "") { ProtoWriter.WriteFieldHeader(19, WireType.String, writer); ProtoWriter.WriteString(obj.PackId, writer); }
        if(obj.BulkPackId != null && obj.BulkPackId != "") { ProtoWriter.WriteFieldHeader(20, WireType.String, writer); ProtoWriter.WriteString(obj.BulkPackId, writer); }
        if(obj.StartTime != 0L) { ProtoWriter.WriteFieldHeader(21, WireType.Variant, writer); ProtoWriter.WriteInt64(obj.StartTime, writer); }
        if(obj.MessageType != null && obj.MessageType != "") { ProtoWriter.WriteFieldHeader(22, WireType.String, writer); ProtoWriter.WriteString(obj.MessageType, writer); }
        if(obj.Featured != false) { ProtoWriter.WriteFieldHeader(23, WireType.Variant, writer); ProtoWriter.WriteBoolean(obj.Featured, writer); }
        if(obj.AnnouncementFooterText != null && obj.AnnouncementFooterText != "") { ProtoWriter.WriteFieldHeader(24, WireType.String, writer); ProtoWriter.WriteString(obj.AnnouncementFooterText, writer); }
        if(obj.AnnouncementButtonText != null && obj.AnnouncementButtonText != "") { ProtoWriter.WriteFieldHeader(25, WireType.String, writer); ProtoWriter.WriteString(obj.AnnouncementButtonText, writer); }
        foreach(string item in obj.Data) { ProtoWriter.WriteFieldHeader(26, WireType.String, writer); ProtoWriter.WriteString(item, writer); }
        foreach(Protos.GuaranteeMessage item in obj.GuaranteeMessage) { ProtoWriter.WriteFieldHeader(27, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        foreach(Protos.Claim item in obj.Claim) { ProtoWriter.WriteFieldHeader(28, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        foreach(Protos.InterstitialParam item in obj.Param) { ProtoWriter.WriteFieldHeader(29, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        foreach(int item in obj.InterstitialType) { ProtoWriter.WriteFieldHeader(30, WireType.Variant, writer); ProtoWriter.WriteInt32(item, writer); }
        foreach(Protos.InterstitialAnnouncementContent item in obj.AnnouncementContent) { ProtoWriter.WriteFieldHeader(31, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.InterstitialMessage Read(Protos.InterstitialMessage obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.InterstitialMessage();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.BurstlyZoneId = reader.ReadString(); break;
                case 2: obj.Id = reader.ReadString(); break;
                case 3: obj.Link = reader.ReadString(); break;
                case 4: obj.MessageKey = reader.ReadString(); break;
                case 5: obj.TextureKey.Add(reader.ReadString()); break;
                case 6: obj.TitleKey = reader.ReadString(); break;
                case 7: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.ViewRequirement = Read(obj.ViewRequirement, reader); ProtoReader.EndSubItem(token, reader); } break;
                case 8: obj.HiddenUntil = reader.ReadInt64(); break;
                case 9: obj.HiddenAfter = reader.ReadInt64(); break;
                case 10: obj.UrlLink = reader.ReadString(); break;
                case 11: obj.SubtitleKey = reader.ReadString(); break;
                case 12: obj.MaxViewCount = reader.ReadInt32(); break;
                case 13: obj.ExpireTime = reader.ReadInt64(); break;
                case 14: obj.SummaryKey = reader.ReadString(); break;
                case 15: obj.SummaryThumb = reader.ReadString(); break;
                case 16: obj.LoadingScreenTextKey = reader.ReadString(); break;
                case 17: obj.LoadingScreenSubtextKey = reader.ReadString(); break;
                case 18: obj.LoadingScreenWeight = reader.ReadInt32(); break;
                case 19: obj.PackId = reader.ReadString(); break;
                case 20: obj.BulkPackId = reader.ReadString(); break;
                case 21: obj.StartTime = reader.ReadInt64(); break;
                case 22: obj.MessageType = reader.ReadString(); break;
                case 23: obj.Featured = reader.ReadBoolean(); break;
                case 24: obj.AnnouncementFooterText = reader.ReadString(); break;
                case 25: obj.AnnouncementButtonText = reader.ReadString(); break;
                case 26: obj.Data.Add(reader.ReadString()); break;
                case 27: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.GuaranteeMessage.Add(Read((Protos.GuaranteeMessage)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 28: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Claim.Add(Read((Protos.Claim)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 29: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Param.Add(Read((Protos.InterstitialParam)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 30: ReadRepeated(obj.InterstitialType, WireType.Variant, r => r.ReadInt32(), reader); break;
                case 31: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.AnnouncementContent.Add(Read((Protos.InterstitialAnnouncementContent)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.InterstitialMessageRequest obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.InterstitialMessageRequest Read(Protos.InterstitialMessageRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.InterstitialMessageRequest();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.InterstitialMessageResponse obj, ProtoWriter writer) {
        foreach(Protos.InterstitialMessage item in obj.Messages) { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.InterstitialMessageResponse Read(Protos.InterstitialMessageResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.InterstitialMessageResponse();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Messages.Add(Read((Protos.InterstitialMessage)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.InterstitialParam obj, ProtoWriter writer) {
        if(obj.Key != null && obj.Key != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.Key, writer); }
        if(obj.Value != null && obj.Value != "") { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); ProtoWriter.WriteString(obj.Value, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.InterstitialParam Read(Protos.InterstitialParam obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.InterstitialParam();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.Key = reader.ReadString(); break;
                case 2: obj.Value = reader.ReadString(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.InterstitialParamKeyTyped obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.InterstitialParamKeyTyped Read(Protos.InterstitialParamKeyTyped obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.InterstitialParamKeyTyped();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.Inventory obj, ProtoWriter writer) {
        foreach(Protos.InventoryItem item in obj.Item) { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        foreach(Protos.PurchasedItem item in obj.Purchased) { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        if(obj.VipBronzeEnd != 0L) { ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer); ProtoWriter.WriteInt64(obj.VipBronzeEnd, writer); }
        if(obj.VipSilverEnd != 0L) { ProtoWriter.WriteFieldHeader(4, WireType.Variant, writer); ProtoWriter.WriteInt64(obj.VipSilverEnd, writer); }
        if(obj.VipGoldEnd != 0L) { ProtoWriter.WriteFieldHeader(5, WireType.Variant, writer); ProtoWriter.WriteInt64(obj.VipGoldEnd, writer); }
        if(obj.VipBronzeDaysToClaim != 0) { ProtoWriter.WriteFieldHeader(6, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.VipBronzeDaysToClaim, writer); }
        if(obj.VipSilverDaysToClaim != 0) { ProtoWriter.WriteFieldHeader(7, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.VipSilverDaysToClaim, writer); }
        if(obj.VipGoldDaysToClaim != 0) { ProtoWriter.WriteFieldHeader(8, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.VipGoldDaysToClaim, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.Inventory Read(Protos.Inventory obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.Inventory();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Item.Add(Read((Protos.InventoryItem)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 2: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Purchased.Add(Read((Protos.PurchasedItem)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 3: obj.VipBronzeEnd = reader.ReadInt64(); break;
                case 4: obj.VipSilverEnd = reader.ReadInt64(); break;
                case 5: obj.VipGoldEnd = reader.ReadInt64(); break;
                case 6: obj.VipBronzeDaysToClaim = reader.ReadInt32(); break;
                case 7: obj.VipSilverDaysToClaim = reader.ReadInt32(); break;
                case 8: obj.VipGoldDaysToClaim = reader.ReadInt32(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.InventoryDelta obj, ProtoWriter writer) {
        foreach(Protos.InventoryItem item in obj.Item) { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        foreach(Protos.Unit item in obj.Unit) { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        foreach(Protos.Rune item in obj.Rune) { ProtoWriter.WriteFieldHeader(3, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        foreach(Protos.Gear item in obj.Gear) { ProtoWriter.WriteFieldHeader(4, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        if(obj.ReasonCode != null && obj.ReasonCode != "") { ProtoWriter.WriteFieldHeader(5, WireType.String, writer); ProtoWriter.WriteString(obj.ReasonCode, writer); }
        if(obj.Delayed != false) { ProtoWriter.WriteFieldHeader(6, WireType.Variant, writer); ProtoWriter.WriteBoolean(obj.Delayed, writer); }
        if(obj.ReasonDetail != null && obj.ReasonDetail != "") { ProtoWriter.WriteFieldHeader(7, WireType.String, writer); ProtoWriter.WriteString(obj.ReasonDetail, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.InventoryDelta Read(Protos.InventoryDelta obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.InventoryDelta();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Item.Add(Read((Protos.InventoryItem)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 2: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Unit.Add(Read((Protos.Unit)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 3: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Rune.Add(Read((Protos.Rune)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 4: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Gear.Add(Read((Protos.Gear)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 5: obj.ReasonCode = reader.ReadString(); break;
                case 6: obj.Delayed = reader.ReadBoolean(); break;
                case 7: obj.ReasonDetail = reader.ReadString(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.InventoryItem obj, ProtoWriter writer) {
        if(obj.Id != 0) { ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.Id, writer); }
        if(obj.Quantity != 0) { ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.Quantity, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.InventoryItem Read(Protos.InventoryItem obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.InventoryItem();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.Id = reader.ReadInt32(); break;
                case 2: obj.Quantity = reader.ReadInt32(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.JoinGuildRequest obj, ProtoWriter writer) {
        if(obj.GuildId != null) { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.GuildId, writer); }
        if(obj.ApplicationText != null && obj.ApplicationText != "") { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); ProtoWriter.WriteString(obj.ApplicationText, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.JoinGuildRequest Read(Protos.JoinGuildRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.JoinGuildRequest();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.GuildId = reader.ReadString(); break;
                case 2: obj.ApplicationText = reader.ReadString(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.JoinGuildResponse obj, ProtoWriter writer) {
        WriteEnum(1, obj.ResponseCode, writer);
        if(obj.GuildData != null) { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.GuildData, writer); Write(obj.GuildData, writer); ProtoWriter.EndSubItem(token, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.JoinGuildResponse Read(Protos.JoinGuildResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.JoinGuildResponse();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.ResponseCode = ReadEnum<Protos.GuildResponseCode>(reader); break;
                case 2: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.GuildData = Read(obj.GuildData, reader); ProtoReader.EndSubItem(token, reader); } break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.Key obj, ProtoWriter writer) {
        if(obj.InventoryName != null && obj.InventoryName != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.InventoryName, writer); }
        if(obj.InventoryId != 0) { ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.InventoryId, writer); }
        if(obj.InventoryMax != 0) { ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.InventoryMax, writer); }
        if(obj.SmallIcon != null && obj.SmallIcon != "") { ProtoWriter.WriteFieldHeader(4, WireType.String, writer); ProtoWriter.WriteString(obj.SmallIcon, writer); }
        if(obj.LargeIcon != null && obj.LargeIcon != "") { ProtoWriter.WriteFieldHeader(5, WireType.String, writer); ProtoWriter.WriteString(obj.LargeIcon, writer); }
        if(obj.TintColor != null) { ProtoWriter.WriteFieldHeader(6, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.TintColor, writer); Write(obj.TintColor, writer); ProtoWriter.EndSubItem(token, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.Key Read(Protos.Key obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.Key();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.InventoryName = reader.ReadString(); break;
                case 2: obj.InventoryId = reader.ReadInt32(); break;
                case 3: obj.InventoryMax = reader.ReadInt32(); break;
                case 4: obj.SmallIcon = reader.ReadString(); break;
                case 5: obj.LargeIcon = reader.ReadString(); break;
                case 6: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.TintColor = Read(obj.TintColor, reader); ProtoReader.EndSubItem(token, reader); } break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.Leaderboard obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.Leaderboard Read(Protos.Leaderboard obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.Leaderboard();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.LeaderboardPlayer obj, ProtoWriter writer) {
        if(obj.PlayerXp != 0) { ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.PlayerXp, writer); }
        if(obj.Id != null && obj.Id != "") { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); ProtoWriter.WriteString(obj.Id, writer); }
        if(obj.FullName != null && obj.FullName != "") { ProtoWriter.WriteFieldHeader(3, WireType.String, writer); ProtoWriter.WriteString(obj.FullName, writer); }
        if(obj.SquadXp != 0) { ProtoWriter.WriteFieldHeader(4, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.SquadXp, writer); }
        if(obj.Rank != 0) { ProtoWriter.WriteFieldHeader(5, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.Rank, writer); }
        if(obj.GuildIcon != 0) { ProtoWriter.WriteFieldHeader(6, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.GuildIcon, writer); }
        if(obj.Wins != 0) { ProtoWriter.WriteFieldHeader(7, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.Wins, writer); }
        if(obj.Losses != 0) { ProtoWriter.WriteFieldHeader(8, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.Losses, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.LeaderboardPlayer Read(Protos.LeaderboardPlayer obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.LeaderboardPlayer();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.PlayerXp = reader.ReadInt32(); break;
                case 2: obj.Id = reader.ReadString(); break;
                case 3: obj.FullName = reader.ReadString(); break;
                case 4: obj.SquadXp = reader.ReadInt32(); break;
                case 5: obj.Rank = reader.ReadInt32(); break;
                case 6: obj.GuildIcon = reader.ReadInt32(); break;
                case 7: obj.Wins = reader.ReadInt32(); break;
                case 8: obj.Losses = reader.ReadInt32(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.LeaderboardRequest obj, ProtoWriter writer) {
        if(obj.EventId != null && obj.EventId != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.EventId, writer); }
        if(obj.Start != 0) { ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.Start, writer); }
        if(obj.Limit != 0) { ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.Limit, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.LeaderboardRequest Read(Protos.LeaderboardRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.LeaderboardRequest();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.EventId = reader.ReadString(); break;
                case 2: obj.Start = reader.ReadInt32(); break;
                case 3: obj.Limit = reader.ReadInt32(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.LeaderboardResponse obj, ProtoWriter writer) {
        if(obj.TotalCount != 0) { ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.TotalCount, writer); }
        foreach(Protos.LeaderboardPlayer item in obj.GuildMembers) { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        foreach(Protos.LeaderboardPlayer item in obj.Player) { ProtoWriter.WriteFieldHeader(3, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.LeaderboardResponse Read(Protos.LeaderboardResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.LeaderboardResponse();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.TotalCount = reader.ReadInt32(); break;
                case 2: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.GuildMembers.Add(Read((Protos.LeaderboardPlayer)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 3: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Player.Add(Read((Protos.LeaderboardPlayer)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.LeaveGuildRequest obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.LeaveGuildRequest Read(Protos.LeaveGuildRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.LeaveGuildRequest();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.LeaveGuildResponse obj, ProtoWriter writer) {
        if(obj.ResponseCode != Protos.GuildResponseCode.SUCCESS) { WriteEnum(1, obj.ResponseCode, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.LeaveGuildResponse Read(Protos.LeaveGuildResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.LeaveGuildResponse();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.ResponseCode = ReadEnum<Protos.GuildResponseCode>(reader); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.LinkFacebookRequest obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.LinkFacebookRequest Read(Protos.LinkFacebookRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.LinkFacebookRequest();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.LinkFacebookResponse obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.LinkFacebookResponse Read(Protos.LinkFacebookResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.LinkFacebookResponse();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.LoadingScreen obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.LoadingScreen Read(Protos.LoadingScreen obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.LoadingScreen();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.LocalizationBundleRequest obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.LocalizationBundleRequest Read(Protos.LocalizationBundleRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.LocalizationBundleRequest();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.LocalizationBundleResponse obj, ProtoWriter writer) {
        if(obj.LocalizationBundle != null) { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteBytes(obj.LocalizationBundle, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.LocalizationBundleResponse Read(Protos.LocalizationBundleResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.LocalizationBundleResponse();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.LocalizationBundle = ProtoReader.AppendBytes(obj.LocalizationBundle, reader); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.LossOffer obj, ProtoWriter writer) {
        if(obj.InterstitialId != null && obj.InterstitialId != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.InterstitialId, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.LossOffer Read(Protos.LossOffer obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.LossOffer();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.InterstitialId = reader.ReadString(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.MapStatus obj, ProtoWriter writer) {
        if(obj.CurrentStep != 0) { ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.CurrentStep, writer); }
        if(obj.TotalSteps != 0) { ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.TotalSteps, writer); }
        if(obj.Completed != false) { ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer); ProtoWriter.WriteBoolean(obj.Completed, writer); }
        if(obj.Step != 0) { ProtoWriter.WriteFieldHeader(4, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.Step, writer); }
        if(obj.Id != null && obj.Id != "") { ProtoWriter.WriteFieldHeader(5, WireType.String, writer); ProtoWriter.WriteString(obj.Id, writer); }
        if(obj.Prefab != null && obj.Prefab != "") { ProtoWriter.WriteFieldHeader(6, WireType.String, writer); ProtoWriter.WriteString(obj.Prefab, writer); }
        foreach(Protos.Node item in obj.Node) { ProtoWriter.WriteFieldHeader(7, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.MapStatus Read(Protos.MapStatus obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.MapStatus();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.CurrentStep = reader.ReadInt32(); break;
                case 2: obj.TotalSteps = reader.ReadInt32(); break;
                case 3: obj.Completed = reader.ReadBoolean(); break;
                case 4: obj.Step = reader.ReadInt32(); break;
                case 5: obj.Id = reader.ReadString(); break;
                case 6: obj.Prefab = reader.ReadString(); break;
                case 7: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Node.Add(Read((Protos.Node)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.MatchedPlayer obj, ProtoWriter writer) {
        if(obj.Id != null && obj.Id != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.Id, writer); }
        if(obj.FullName != null && obj.FullName != "") { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); ProtoWriter.WriteString(obj.FullName, writer); }
        if(obj.AvatarRef != null && obj.AvatarRef != "") { ProtoWriter.WriteFieldHeader(3, WireType.String, writer); ProtoWriter.WriteString(obj.AvatarRef, writer); }
        if(obj.Xp != 0) { ProtoWriter.WriteFieldHeader(4, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.Xp, writer); }
        if(obj.Level != 0) { ProtoWriter.WriteFieldHeader(5, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.Level, writer); }
        if(obj.TrophiesGain != 0) { ProtoWriter.WriteFieldHeader(6, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.TrophiesGain, writer); }
        if(obj.TrophiesLoss != 0) { ProtoWriter.WriteFieldHeader(7, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.TrophiesLoss, writer); }
        if(obj.GuildInfo != null) { ProtoWriter.WriteFieldHeader(8, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.GuildInfo, writer); Write(obj.GuildInfo, writer); ProtoWriter.EndSubItem(token, writer); }
        foreach(Protos.Rune item in obj.Rune) { ProtoWriter.WriteFieldHeader(9, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        if(obj.Squad != null) { ProtoWriter.WriteFieldHeader(10, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.Squad, writer); Write(obj.Squad, writer); ProtoWriter.EndSubItem(token, writer); }
        foreach(Protos.Unit item in obj.SquadUnit) { ProtoWriter.WriteFieldHeader(11, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        if(obj.GuaranteedAward != null) { ProtoWriter.WriteFieldHeader(12, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.GuaranteedAward, writer); Write(obj.GuaranteedAward, writer); ProtoWriter.EndSubItem(token, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.MatchedPlayer Read(Protos.MatchedPlayer obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.MatchedPlayer();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.Id = reader.ReadString(); break;
                case 2: obj.FullName = reader.ReadString(); break;
                case 3: obj.AvatarRef = reader.ReadString(); break;
                case 4: obj.Xp = reader.ReadInt32(); break;
                case 5: obj.Level = reader.ReadInt32(); break;
                case 6: obj.TrophiesGain = reader.ReadInt32(); break;
                case 7: obj.TrophiesLoss = reader.ReadInt32(); break;
                case 8: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.GuildInfo = Read(obj.GuildInfo, reader); ProtoReader.EndSubItem(token, reader); } break;
                case 9: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Rune.Add(Read((Protos.Rune)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 10: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Squad = Read(obj.Squad, reader); ProtoReader.EndSubItem(token, reader); } break;
                case 11: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.SquadUnit.Add(Read((Protos.Unit)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 12: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.GuaranteedAward = Read(obj.GuaranteedAward, reader); ProtoReader.EndSubItem(token, reader); } break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.MatchMakingRequest obj, ProtoWriter writer) {
        if(obj.EnemyPlayerId != null && obj.EnemyPlayerId != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.EnemyPlayerId, writer); }
        if(obj.EventId != null && obj.EventId != "") { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); ProtoWriter.WriteString(obj.EventId, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.MatchMakingRequest Read(Protos.MatchMakingRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.MatchMakingRequest();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.EnemyPlayerId = reader.ReadString(); break;
                case 2: obj.EventId = reader.ReadString(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.MatchMakingResponse obj, ProtoWriter writer) {
        foreach(Protos.UnitBattleData item in obj.UnitBattleData) { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        if(obj.Player != null) { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.Player, writer); Write(obj.Player, writer); ProtoWriter.EndSubItem(token, writer); }
        if(obj.RemainingNexts != 0) { ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.RemainingNexts, writer); }
        if(obj.CurrentGuildEventRank != 0) { ProtoWriter.WriteFieldHeader(4, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.CurrentGuildEventRank, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.MatchMakingResponse Read(Protos.MatchMakingResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.MatchMakingResponse();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.UnitBattleData.Add(Read((Protos.UnitBattleData)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 2: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Player = Read(obj.Player, reader); ProtoReader.EndSubItem(token, reader); } break;
                case 3: obj.RemainingNexts = reader.ReadInt32(); break;
                case 4: obj.CurrentGuildEventRank = reader.ReadInt32(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.MetadataRequest obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.MetadataRequest Read(Protos.MetadataRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.MetadataRequest();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.MetadataResponse obj, ProtoWriter writer) {
        if(obj.ServerTimestamp != 0L) { ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer); ProtoWriter.WriteInt64(obj.ServerTimestamp, writer); }
        if(obj.AssetVersion != 0) { ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.AssetVersion, writer); }
        if(obj.LatestStoreCatalogVersion != null && obj.LatestStoreCatalogVersion != "") { ProtoWriter.WriteFieldHeader(3, WireType.String, writer); ProtoWriter.WriteString(obj.LatestStoreCatalogVersion, writer); }
        if(obj.LatestUnitDefinitionVersion != null && obj.LatestUnitDefinitionVersion != "") { ProtoWriter.WriteFieldHeader(4, WireType.String, writer); ProtoWriter.WriteString(obj.LatestUnitDefinitionVersion, writer); }
        if(obj.LatestLocalizationBundleVersion != 0) { ProtoWriter.WriteFieldHeader(5, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.LatestLocalizationBundleVersion, writer); }
        if(obj.AssetSubpath != null && obj.AssetSubpath != "") { ProtoWriter.WriteFieldHeader(6, WireType.String, writer); ProtoWriter.WriteString(obj.AssetSubpath, writer); }
        if(obj.TexFormat != null && obj.TexFormat != "") { ProtoWriter.WriteFieldHeader(7, WireType.String, writer); ProtoWriter.WriteString(obj.TexFormat, writer); }
        foreach(Protos.ConfigEntry item in obj.Config) { ProtoWriter.WriteFieldHeader(8, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        if(obj.DebugMode != false) { ProtoWriter.WriteFieldHeader(9, WireType.Variant, writer); ProtoWriter.WriteBoolean(obj.DebugMode, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.MetadataResponse Read(Protos.MetadataResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.MetadataResponse();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.ServerTimestamp = reader.ReadInt64(); break;
                case 2: obj.AssetVersion = reader.ReadInt32(); break;
                case 3: obj.LatestStoreCatalogVersion = reader.ReadString(); break;
                case 4: obj.LatestUnitDefinitionVersion = reader.ReadString(); break;
                case 5: obj.LatestLocalizationBundleVersion = reader.ReadInt32(); break;
                case 6: obj.AssetSubpath = reader.ReadString(); break;
                case 7: obj.TexFormat = reader.ReadString(); break;
                case 8: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Config.Add(Read((Protos.ConfigEntry)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 9: obj.DebugMode = reader.ReadBoolean(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.NexusMapEvent obj, ProtoWriter writer) {
        if(obj.Id != null && obj.Id != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.Id, writer); }
        if(obj.Priority != 0) { ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.Priority, writer); }
        if(obj.EventSubtitle != null && obj.EventSubtitle != "") { ProtoWriter.WriteFieldHeader(3, WireType.String, writer); ProtoWriter.WriteString(obj.EventSubtitle, writer); }
        if(obj.HighlightColor != null) { ProtoWriter.WriteFieldHeader(4, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.HighlightColor, writer); Write(obj.HighlightColor, writer); ProtoWriter.EndSubItem(token, writer); }
        if(obj.DescriptionKey != null && obj.DescriptionKey != "") { ProtoWriter.WriteFieldHeader(5, WireType.String, writer); ProtoWriter.WriteString(obj.DescriptionKey, writer); }
        if(obj.DescriptionLongKey != null && obj.DescriptionLongKey != "") { ProtoWriter.WriteFieldHeader(6, WireType.String, writer); ProtoWriter.WriteString(obj.DescriptionLongKey, writer); }
        if(obj.TitleKey != null && obj.TitleKey != "") { ProtoWriter.WriteFieldHeader(7, WireType.String, writer); ProtoWriter.WriteString(obj.TitleKey, writer); }
        if(obj.DescriptionImage != null && obj.DescriptionImage != "") { ProtoWriter.WriteFieldHeader(8, WireType.String, writer); ProtoWriter.WriteString(obj.DescriptionImage, writer); }
        if(obj.StartTime != 0L) { ProtoWriter.WriteFieldHeader(9, WireType.Variant, writer); ProtoWriter.WriteInt64(obj.StartTime, writer); }
        if(obj.EndTime != 0L) { ProtoWriter.WriteFieldHeader(10, WireType.Variant, writer); ProtoWriter.WriteInt64(obj.EndTime, writer); }
        if(obj.TutorialMessageId != null && obj.TutorialMessageId != "") { ProtoWriter.WriteFieldHeader(11, WireType.String, writer); ProtoWriter.WriteString(obj.TutorialMessageId, writer); }
        if(obj.UnlockInvItemId != 0) { ProtoWriter.WriteFieldHeader(12, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.UnlockInvItemId, writer); }
        if(obj.UnlockInvItemQty != 0) { ProtoWriter.WriteFieldHeader(13, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.UnlockInvItemQty, writer); }
        if(obj.TimeLimit != 0) { ProtoWriter.WriteFieldHeader(14, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.TimeLimit, writer); }
        if(obj.MaximumRuns != 0) { ProtoWriter.WriteFieldHeader(15, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.MaximumRuns, writer); }
        if(obj.LastUnlockedUnixTimestamp != 0L) { ProtoWriter.WriteFieldHeader(16, WireType.Variant, writer); ProtoWriter.WriteInt64(obj.LastUnlockedUnixTimestamp, writer); }
        if(obj.RemainingAvailableRuns != 0) { ProtoWriter.WriteFieldHeader(17, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.RemainingAvailableRuns, writer); }
        foreach(Protos.NexusMapStatus item in obj.NexusMapStatus) { ProtoWriter.WriteFieldHeader(18, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.NexusMapEvent Read(Protos.NexusMapEvent obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.NexusMapEvent();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.Id = reader.ReadString(); break;
                case 2: obj.Priority = reader.ReadInt32(); break;
                case 3: obj.EventSubtitle = reader.ReadString(); break;
                case 4: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.HighlightColor = Read(obj.HighlightColor, reader); ProtoReader.EndSubItem(token, reader); } break;
                case 5: obj.DescriptionKey = reader.ReadString(); break;
                case 6: obj.DescriptionLongKey = reader.ReadString(); break;
                case 7: obj.TitleKey = reader.ReadString(); break;
                case 8: obj.DescriptionImage = reader.ReadString(); break;
                case 9: obj.StartTime = reader.ReadInt64(); break;
                case 10: obj.EndTime = reader.ReadInt64(); break;
                case 11: obj.TutorialMessageId = reader.ReadString(); break;
                case 12: obj.UnlockInvItemId = reader.ReadInt32(); break;
                case 13: obj.UnlockInvItemQty = reader.ReadInt32(); break;
                case 14: obj.TimeLimit = reader.ReadInt32(); break;
                case 15: obj.MaximumRuns = reader.ReadInt32(); break;
                case 16: obj.LastUnlockedUnixTimestamp = reader.ReadInt64(); break;
                case 17: obj.RemainingAvailableRuns = reader.ReadInt32(); break;
                case 18: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.NexusMapStatus.Add(Read((Protos.NexusMapStatus)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.NexusMapStatus obj, ProtoWriter writer) {
        if(obj.MapStep != 0) { ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.MapStep, writer); }
        if(obj.MapId != null && obj.MapId != "") { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); ProtoWriter.WriteString(obj.MapId, writer); }
        if(obj.MapDescKey != null && obj.MapDescKey != "") { ProtoWriter.WriteFieldHeader(3, WireType.String, writer); ProtoWriter.WriteString(obj.MapDescKey, writer); }
        if(obj.MapTitleKey != null && obj.MapTitleKey != "") { ProtoWriter.WriteFieldHeader(4, WireType.String, writer); ProtoWriter.WriteString(obj.MapTitleKey, writer); }
        if(obj.SortOrder != 0) { ProtoWriter.WriteFieldHeader(5, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.SortOrder, writer); }
        if(obj.Completions != 0) { ProtoWriter.WriteFieldHeader(6, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.Completions, writer); }
        if(obj.Committed != false) { ProtoWriter.WriteFieldHeader(7, WireType.Variant, writer); ProtoWriter.WriteBoolean(obj.Committed, writer); }
        if(obj.Reset != false) { ProtoWriter.WriteFieldHeader(8, WireType.Variant, writer); ProtoWriter.WriteBoolean(obj.Reset, writer); }
        if(obj.ChaserUnit != null && obj.ChaserUnit != "") { ProtoWriter.WriteFieldHeader(9, WireType.String, writer); ProtoWriter.WriteString(obj.ChaserUnit, writer); }
        if(obj.GameChangerDescKey != null && obj.GameChangerDescKey != "") { ProtoWriter.WriteFieldHeader(10, WireType.String, writer); ProtoWriter.WriteString(obj.GameChangerDescKey, writer); }
        if(obj.GameChangerTextureKey != null && obj.GameChangerTextureKey != "") { ProtoWriter.WriteFieldHeader(11, WireType.String, writer); ProtoWriter.WriteString(obj.GameChangerTextureKey, writer); }
        if(obj.ChaserUnitNotAcquired != null && obj.ChaserUnitNotAcquired != "") { ProtoWriter.WriteFieldHeader(12, WireType.String, writer); ProtoWriter.WriteString(obj.ChaserUnitNotAcquired, writer); }
        if(obj.ChaserUnitAcquired != null && obj.ChaserUnitAcquired != "") { ProtoWriter.WriteFieldHeader(13, WireType.String, writer); ProtoWriter.WriteString(obj.ChaserUnitAcquired, writer); }
        foreach(Protos.NexusNodeStatus item in obj.NexusNodeStatus) { ProtoWriter.WriteFieldHeader(14, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        if(obj.DelayedRewards != null) { ProtoWriter.WriteFieldHeader(15, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.DelayedRewards, writer); Write(obj.DelayedRewards, writer); ProtoWriter.EndSubItem(token, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.NexusMapStatus Read(Protos.NexusMapStatus obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.NexusMapStatus();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.MapStep = reader.ReadInt32(); break;
                case 2: obj.MapId = reader.ReadString(); break;
                case 3: obj.MapDescKey = reader.ReadString(); break;
                case 4: obj.MapTitleKey = reader.ReadString(); break;
                case 5: obj.SortOrder = reader.ReadInt32(); break;
                case 6: obj.Completions = reader.ReadInt32(); break;
                case 7: obj.Committed = reader.ReadBoolean(); break;
                case 8: obj.Reset = reader.ReadBoolean(); break;
                case 9: obj.ChaserUnit = reader.ReadString(); break;
                case 10: obj.GameChangerDescKey = reader.ReadString(); break;
                case 11: obj.GameChangerTextureKey = reader.ReadString(); break;
                case 12: obj.ChaserUnitNotAcquired = reader.ReadString(); break;
                case 13: obj.ChaserUnitAcquired = reader.ReadString(); break;
                case 14: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.NexusNodeStatus.Add(Read((Protos.NexusNodeStatus)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 15: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.DelayedRewards = Read(obj.DelayedRewards, reader); ProtoReader.EndSubItem(token, reader); } break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.NexusNodeStatus obj, ProtoWriter writer) {
        if(obj.NodeStep != 0) { ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.NodeStep, writer); }
        if(obj.Wins != 0) { ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.Wins, writer); }
        if(obj.Losses != 0) { ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.Losses, writer); }
        if(obj.PreviousWins != 0) { ProtoWriter.WriteFieldHeader(4, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.PreviousWins, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.NexusNodeStatus Read(Protos.NexusNodeStatus obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.NexusNodeStatus();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.NodeStep = reader.ReadInt32(); break;
                case 2: obj.Wins = reader.ReadInt32(); break;
                case 3: obj.Losses = reader.ReadInt32(); break;
                case 4: obj.PreviousWins = reader.ReadInt32(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.Node obj, ProtoWriter writer) {
        if(obj.Boss != false) { ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer); ProtoWriter.WriteBoolean(obj.Boss, writer); }
        if(obj.BattleEnvironment != null && obj.BattleEnvironment != "") { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); ProtoWriter.WriteString(obj.BattleEnvironment, writer); }
        if(obj.Step != 0) { ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.Step, writer); }
        if(obj.Wins != 0) { ProtoWriter.WriteFieldHeader(4, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.Wins, writer); }
        if(obj.Losses != 0) { ProtoWriter.WriteFieldHeader(5, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.Losses, writer); }
        if(obj.WinsToMaster != 0) { ProtoWriter.WriteFieldHeader(6, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.WinsToMaster, writer); }
        if(obj.Grind != false) { ProtoWriter.WriteFieldHeader(7, WireType.Variant, writer); ProtoWriter.WriteBoolean(obj.Grind, writer); }
        if(obj.OnEvent != false) { ProtoWriter.WriteFieldHeader(8, WireType.Variant, writer); ProtoWriter.WriteBoolean(obj.OnEvent, writer); }
        if(obj.EventEndTime != 0L) { ProtoWriter.WriteFieldHeader(9, WireType.Variant, writer); ProtoWriter.WriteInt64(obj.EventEndTime, writer); }
        if(obj.EnergyCost != 0) { ProtoWriter.WriteFieldHeader(10, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.EnergyCost, writer); }
        if(obj.ChargeOnRetry != false) { ProtoWriter.WriteFieldHeader(11, WireType.Variant, writer); ProtoWriter.WriteBoolean(obj.ChargeOnRetry, writer); }
        if(obj.PotionCost != 0) { ProtoWriter.WriteFieldHeader(12, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.PotionCost, writer); }
        if(obj.Position != null) { ProtoWriter.WriteFieldHeader(13, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.Position, writer); Write(obj.Position, writer); ProtoWriter.EndSubItem(token, writer); }
        if(obj.Prefab != null && obj.Prefab != "") { ProtoWriter.WriteFieldHeader(14, WireType.String, writer); ProtoWriter.WriteString(obj.Prefab, writer); }
        if(obj.DefaultAward != null) { ProtoWriter.WriteFieldHeader(15, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.DefaultAward, writer); Write(obj.DefaultAward, writer); ProtoWriter.EndSubItem(token, writer); }
        if(obj.ChallengeAward != null) { ProtoWriter.WriteFieldHeader(16, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.ChallengeAward, writer); Write(obj.ChallengeAward, writer); ProtoWriter.EndSubItem(token, writer); }
        if(obj.GrindAward != null) { ProtoWriter.WriteFieldHeader(17, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.GrindAward, writer); Write(obj.GrindAward, writer); ProtoWriter.EndSubItem(token, writer); }
        if(obj.FirstWinAward != null) { ProtoWriter.WriteFieldHeader(18, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.FirstWinAward, writer); Write(obj.FirstWinAward, writer); ProtoWriter.EndSubItem(token, writer); }
        if(obj.NodeMasteryAward != null) { ProtoWriter.WriteFieldHeader(19, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.NodeMasteryAward, writer); Write(obj.NodeMasteryAward, writer); ProtoWriter.EndSubItem(token, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.Node Read(Protos.Node obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.Node();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.Boss = reader.ReadBoolean(); break;
                case 2: obj.BattleEnvironment = reader.ReadString(); break;
                case 3: obj.Step = reader.ReadInt32(); break;
                case 4: obj.Wins = reader.ReadInt32(); break;
                case 5: obj.Losses = reader.ReadInt32(); break;
                case 6: obj.WinsToMaster = reader.ReadInt32(); break;
                case 7: obj.Grind = reader.ReadBoolean(); break;
                case 8: obj.OnEvent = reader.ReadBoolean(); break;
                case 9: obj.EventEndTime = reader.ReadInt64(); break;
                case 10: obj.EnergyCost = reader.ReadInt32(); break;
                case 11: obj.ChargeOnRetry = reader.ReadBoolean(); break;
                case 12: obj.PotionCost = reader.ReadInt32(); break;
                case 13: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Position = Read(obj.Position, reader); ProtoReader.EndSubItem(token, reader); } break;
                case 14: obj.Prefab = reader.ReadString(); break;
                case 15: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.DefaultAward = Read(obj.DefaultAward, reader); ProtoReader.EndSubItem(token, reader); } break;
                case 16: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.ChallengeAward = Read(obj.ChallengeAward, reader); ProtoReader.EndSubItem(token, reader); } break;
                case 17: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.GrindAward = Read(obj.GrindAward, reader); ProtoReader.EndSubItem(token, reader); } break;
                case 18: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.FirstWinAward = Read(obj.FirstWinAward, reader); ProtoReader.EndSubItem(token, reader); } break;
                case 19: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.NodeMasteryAward = Read(obj.NodeMasteryAward, reader); ProtoReader.EndSubItem(token, reader); } break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.NodePosition obj, ProtoWriter writer) {
        if(obj.X != 0F) { ProtoWriter.WriteFieldHeader(1, WireType.Fixed32, writer); ProtoWriter.WriteSingle(obj.X, writer); }
        if(obj.Y != 0F) { ProtoWriter.WriteFieldHeader(2, WireType.Fixed32, writer); ProtoWriter.WriteSingle(obj.Y, writer); }
        if(obj.Z != 0F) { ProtoWriter.WriteFieldHeader(3, WireType.Fixed32, writer); ProtoWriter.WriteSingle(obj.Z, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.NodePosition Read(Protos.NodePosition obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.NodePosition();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.X = reader.ReadSingle(); break;
                case 2: obj.Y = reader.ReadSingle(); break;
                case 3: obj.Z = reader.ReadSingle(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.ObservedGuildInfo obj, ProtoWriter writer) {
        if(obj.GuildName != null && obj.GuildName != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.GuildName, writer); }
        if(obj.GuildIcon != 0) { ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.GuildIcon, writer); }
        if(obj.GuildEventRank != 0) { ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.GuildEventRank, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.ObservedGuildInfo Read(Protos.ObservedGuildInfo obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.ObservedGuildInfo();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.GuildName = reader.ReadString(); break;
                case 2: obj.GuildIcon = reader.ReadInt32(); break;
                case 3: obj.GuildEventRank = reader.ReadInt32(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.Offer obj, ProtoWriter writer) {
        if(obj.CurrencySubtype != 0) { ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.CurrencySubtype, writer); }
        if(obj.PaymentCurrency != 0) { ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.PaymentCurrency, writer); }
        if(obj.Price != 0) { ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.Price, writer); }
        if(obj.InAppProductId != 0) { ProtoWriter.WriteFieldHeader(4, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.InAppProductId, writer); }
        if(obj.CostKey != null && obj.CostKey != "") { ProtoWriter.WriteFieldHeader(5, WireType.String, writer); ProtoWriter.WriteString(obj.CostKey, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.Offer Read(Protos.Offer obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.Offer();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.CurrencySubtype = reader.ReadInt32(); break;
                case 2: obj.PaymentCurrency = reader.ReadInt32(); break;
                case 3: obj.Price = reader.ReadInt32(); break;
                case 4: obj.InAppProductId = reader.ReadInt32(); break;
                case 5: obj.CostKey = reader.ReadString(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.Outcome value, ProtoWriter writer) {
        WriteEnum(1, value, writer);
    }

    static Protos.Outcome Read(Protos.Outcome value, ProtoReader reader) {
        return ReadEnum<Protos.Outcome>(reader);
    }

    static void Write(Protos.OutcomeReason value, ProtoWriter writer) {
        WriteEnum(1, value, writer);
    }

    static Protos.OutcomeReason Read(Protos.OutcomeReason value, ProtoReader reader) {
        return ReadEnum<Protos.OutcomeReason>(reader);
    }

    static void Write(Protos.PayToContinueRequest obj, ProtoWriter writer) {
        if(obj.MapId != null && obj.MapId != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.MapId, writer); }
        if(obj.EventId != null && obj.EventId != "") { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); ProtoWriter.WriteString(obj.EventId, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.PayToContinueRequest Read(Protos.PayToContinueRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.PayToContinueRequest();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.MapId = reader.ReadString(); break;
                case 2: obj.EventId = reader.ReadString(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.PayToContinueResponse obj, ProtoWriter writer) {
        if(obj.Inventory != null) { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.Inventory, writer); Write(obj.Inventory, writer); ProtoWriter.EndSubItem(token, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.PayToContinueResponse Read(Protos.PayToContinueResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.PayToContinueResponse();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Inventory = Read(obj.Inventory, reader); ProtoReader.EndSubItem(token, reader); } break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.PingRequest obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.PingRequest Read(Protos.PingRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.PingRequest();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.PingResponse obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.PingResponse Read(Protos.PingResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.PingResponse();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.PlayerAttackedEvent obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.PlayerAttackedEvent Read(Protos.PlayerAttackedEvent obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.PlayerAttackedEvent();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.PlayerBuyInEvent obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.PlayerBuyInEvent Read(Protos.PlayerBuyInEvent obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.PlayerBuyInEvent();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.PlayerConsumedUnitsEvent obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.PlayerConsumedUnitsEvent Read(Protos.PlayerConsumedUnitsEvent obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.PlayerConsumedUnitsEvent();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.PlayerCurrencyGivenEvent obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.PlayerCurrencyGivenEvent Read(Protos.PlayerCurrencyGivenEvent obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.PlayerCurrencyGivenEvent();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.PlayerDetailChangedEvent obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.PlayerDetailChangedEvent Read(Protos.PlayerDetailChangedEvent obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.PlayerDetailChangedEvent();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.PlayerFortifiedUnitEvent obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.PlayerFortifiedUnitEvent Read(Protos.PlayerFortifiedUnitEvent obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.PlayerFortifiedUnitEvent();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.PlayerGameEvent obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.PlayerGameEvent Read(Protos.PlayerGameEvent obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.PlayerGameEvent();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.PlayerLevelUpRequest obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.PlayerLevelUpRequest Read(Protos.PlayerLevelUpRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.PlayerLevelUpRequest();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.PlayerLevelUpResponse obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.PlayerLevelUpResponse Read(Protos.PlayerLevelUpResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.PlayerLevelUpResponse();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.PlayerPurchaseEvent obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.PlayerPurchaseEvent Read(Protos.PlayerPurchaseEvent obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.PlayerPurchaseEvent();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.PlayerRequest obj, ProtoWriter writer) {
        if(obj.HardReset != false) { ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer); ProtoWriter.WriteBoolean(obj.HardReset, writer); }
        if(obj.Combined != false) { ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer); ProtoWriter.WriteBoolean(obj.Combined, writer); }
        if(obj.StorePlatform != Protos.StorePlatform.DEV) { WriteEnum(3, obj.StorePlatform, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.PlayerRequest Read(Protos.PlayerRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.PlayerRequest();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.HardReset = reader.ReadBoolean(); break;
                case 2: obj.Combined = reader.ReadBoolean(); break;
                case 3: obj.StorePlatform = ReadEnum<Protos.StorePlatform>(reader); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.PlayerResponse obj, ProtoWriter writer) {
        if(obj.Name != null && obj.Name != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.Name, writer); }
        if(obj.Id != null && obj.Id != "") { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); ProtoWriter.WriteString(obj.Id, writer); }
        if(obj.SynergyId != null && obj.SynergyId != "") { ProtoWriter.WriteFieldHeader(3, WireType.String, writer); ProtoWriter.WriteString(obj.SynergyId, writer); }
        if(obj.Level != 0) { ProtoWriter.WriteFieldHeader(4, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.Level, writer); }
        if(obj.Xp != 0) { ProtoWriter.WriteFieldHeader(5, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.Xp, writer); }
        if(obj.NextLevelXp != 0) { ProtoWriter.WriteFieldHeader(6, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.NextLevelXp, writer); }
        if(obj.CurrentLevelXp != 0) { ProtoWriter.WriteFieldHeader(7, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.CurrentLevelXp, writer); }
        if(obj.Trophies != 0) { ProtoWriter.WriteFieldHeader(8, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.Trophies, writer); }
        if(obj.FtueState != 0) { ProtoWriter.WriteFieldHeader(9, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.FtueState, writer); }
        if(obj.FtueComplete != false) { ProtoWriter.WriteFieldHeader(10, WireType.Variant, writer); ProtoWriter.WriteBoolean(obj.FtueComplete, writer); }
        if(obj.FtueStep != 0) { ProtoWriter.WriteFieldHeader(11, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.FtueStep, writer); }
        if(obj.AmountSpent != 0) { ProtoWriter.WriteFieldHeader(12, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.AmountSpent, writer); }
        if(obj.NameChangeCount != 0) { ProtoWriter.WriteFieldHeader(13, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.NameChangeCount, writer); }
        if(obj.EulaAccepted != false) { ProtoWriter.WriteFieldHeader(14, WireType.Variant, writer); ProtoWriter.WriteBoolean(obj.EulaAccepted, writer); }
        if(obj.SquadSlotsCosts != null && obj.SquadSlotsCosts != "") { ProtoWriter.WriteFieldHeader(15, WireType.String, writer); ProtoWriter.WriteString(obj.SquadSlotsCosts, writer); }
        if(obj.SquadSlotsLevels != null && obj.SquadSlotsLevels != "") { ProtoWriter.WriteFieldHeader(16, WireType.String, writer); ProtoWriter.WriteString(obj.SquadSlotsLevels, writer); }
        if(obj.ConsumeXpBaseWorthsStandard != null && obj.ConsumeXpBaseWorthsStandard != "") { ProtoWriter.WriteFieldHeader(17, WireType.String, writer); ProtoWriter.WriteString(obj.ConsumeXpBaseWorthsStandard, writer); }
        if(obj.ConsumeXpBaseWorthsGiant != null && obj.ConsumeXpBaseWorthsGiant != "") { ProtoWriter.WriteFieldHeader(18, WireType.String, writer); ProtoWriter.WriteString(obj.ConsumeXpBaseWorthsGiant, writer); }
        if(obj.ConsumeLevelXpBonusWorthsStandard != null && obj.ConsumeLevelXpBonusWorthsStandard != "") { ProtoWriter.WriteFieldHeader(19, WireType.String, writer); ProtoWriter.WriteString(obj.ConsumeLevelXpBonusWorthsStandard, writer); }
        if(obj.ConsumeLevelXpBonusWorthsGiant != null && obj.ConsumeLevelXpBonusWorthsGiant != "") { ProtoWriter.WriteFieldHeader(20, WireType.String, writer); ProtoWriter.WriteString(obj.ConsumeLevelXpBonusWorthsGiant, writer); }
        if(obj.ConsumeSamePromoteGroupBonusCoefficient != 0F) { ProtoWriter.WriteFieldHeader(21, WireType.Fixed32, writer); ProtoWriter.WriteSingle(obj.ConsumeSamePromoteGroupBonusCoefficient, writer); }
        if(obj.ConsumeSameFactionBonusCoefficient != 0F) { ProtoWriter.WriteFieldHeader(22, WireType.Fixed32, writer); ProtoWriter.WriteSingle(obj.ConsumeSameFactionBonusCoefficient, writer); }
        if(obj.ConsumeSamePromoteLevelBonusCoefficient != 0F) { ProtoWriter.WriteFieldHeader(23, WireType.Fixed32, writer); ProtoWriter.WriteSingle(obj.ConsumeSamePromoteLevelBonusCoefficient, writer); }
        if(obj.ConnectedPlatforms != null) { ProtoWriter.WriteFieldHeader(24, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.ConnectedPlatforms, writer); Write(obj.ConnectedPlatforms, writer); ProtoWriter.EndSubItem(token, writer); }
        if(obj.FortifyFeatureUnlockLevel != 0) { ProtoWriter.WriteFieldHeader(25, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.FortifyFeatureUnlockLevel, writer); }
        if(obj.ConsumeFeatureUnlockLevel != 0) { ProtoWriter.WriteFieldHeader(26, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.ConsumeFeatureUnlockLevel, writer); }
        if(obj.FtueCompleteFortify != false) { ProtoWriter.WriteFieldHeader(27, WireType.Variant, writer); ProtoWriter.WriteBoolean(obj.FtueCompleteFortify, writer); }
        if(obj.FtueCompleteConsume != false) { ProtoWriter.WriteFieldHeader(28, WireType.Variant, writer); ProtoWriter.WriteBoolean(obj.FtueCompleteConsume, writer); }
        if(obj.StaminaRegenRate != 0) { ProtoWriter.WriteFieldHeader(29, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.StaminaRegenRate, writer); }
        if(obj.EnergyRegenRate != 0) { ProtoWriter.WriteFieldHeader(30, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.EnergyRegenRate, writer); }
        if(obj.StaminaRefreshCost != 0) { ProtoWriter.WriteFieldHeader(31, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.StaminaRefreshCost, writer); }
        if(obj.EnergyRefreshCost != 0) { ProtoWriter.WriteFieldHeader(32, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.EnergyRefreshCost, writer); }
        if(obj.StaminaMax != 0) { ProtoWriter.WriteFieldHeader(33, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.StaminaMax, writer); }
        if(obj.EnergyMax != 0) { ProtoWriter.WriteFieldHeader(34, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.EnergyMax, writer); }
        if(obj.CurrentServerTime != 0L) { ProtoWriter.WriteFieldHeader(35, WireType.Variant, writer); ProtoWriter.WriteInt64(obj.CurrentServerTime, writer); }
        if(obj.StaminaFullTime != 0L) { ProtoWriter.WriteFieldHeader(36, WireType.Variant, writer); ProtoWriter.WriteInt64(obj.StaminaFullTime, writer); }
        if(obj.EnergyFullTime != 0L) { ProtoWriter.WriteFieldHeader(37, WireType.Variant, writer); ProtoWriter.WriteInt64(obj.EnergyFullTime, writer); }
        if(obj.CanSubmitTicket != false) { ProtoWriter.WriteFieldHeader(38, WireType.Variant, writer); ProtoWriter.WriteBoolean(obj.CanSubmitTicket, writer); }
        if(obj.PlayerPvemapsCompleted != 0) { ProtoWriter.WriteFieldHeader(39, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.PlayerPvemapsCompleted, writer); }
        if(obj.EarlyFeatureAccess != false) { ProtoWriter.WriteFieldHeader(40, WireType.Variant, writer); ProtoWriter.WriteBoolean(obj.EarlyFeatureAccess, writer); }
        if(obj.AllyCode != 0L) { ProtoWriter.WriteFieldHeader(41, WireType.Variant, writer); ProtoWriter.WriteInt64(obj.AllyCode, writer); }
        if(obj.IsIncentiveForAllyCodeEntryAvailable != false) { ProtoWriter.WriteFieldHeader(42, WireType.Variant, writer); ProtoWriter.WriteBoolean(obj.IsIncentiveForAllyCodeEntryAvailable, writer); }
        if(obj.NumberOfAllyIncentiveAwardsAvailable != 0) { ProtoWriter.WriteFieldHeader(43, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.NumberOfAllyIncentiveAwardsAvailable, writer); }
        if(obj.ShareIncentive != null) { ProtoWriter.WriteFieldHeader(44, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.ShareIncentive, writer); Write(obj.ShareIncentive, writer); ProtoWriter.EndSubItem(token, writer); }
        if(obj.Inventory != null) { ProtoWriter.WriteFieldHeader(45, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.Inventory, writer); Write(obj.Inventory, writer); ProtoWriter.EndSubItem(token, writer); }
        foreach(string item in obj.SwrveAbVariants) { ProtoWriter.WriteFieldHeader(46, WireType.String, writer); ProtoWriter.WriteString(item, writer); }
        if(obj.LeaderboardRank != 0) { ProtoWriter.WriteFieldHeader(47, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.LeaderboardRank, writer); }
        if(obj.AllowPushNotifications != false) { ProtoWriter.WriteFieldHeader(48, WireType.Variant, writer); ProtoWriter.WriteBoolean(obj.AllowPushNotifications, writer); }
        foreach(Protos.PVPEvent item in obj.PvpEvent) { ProtoWriter.WriteFieldHeader(49, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        foreach(Protos.ProvingGroundsEvent item in obj.ProvingGroundsWeek) { ProtoWriter.WriteFieldHeader(50, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        foreach(Protos.NexusMapEvent item in obj.NexusMapEvent) { ProtoWriter.WriteFieldHeader(51, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        foreach(Protos.Rune item in obj.Rune) { ProtoWriter.WriteFieldHeader(52, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        foreach(Protos.Gear item in obj.Gear) { ProtoWriter.WriteFieldHeader(53, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        foreach(Protos.Unit item in obj.Unit) { ProtoWriter.WriteFieldHeader(54, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        foreach(Protos.Squad item in obj.Squad) { ProtoWriter.WriteFieldHeader(55, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        if(obj.Gallery != null) { ProtoWriter.WriteFieldHeader(56, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.Gallery, writer); Write(obj.Gallery, writer); ProtoWriter.EndSubItem(token, writer); }
        if(obj.SquadSlotsAvailable != 0) { ProtoWriter.WriteFieldHeader(57, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.SquadSlotsAvailable, writer); }
        if(obj.PveStatus != null) { ProtoWriter.WriteFieldHeader(58, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.PveStatus, writer); Write(obj.PveStatus, writer); ProtoWriter.EndSubItem(token, writer); }
        foreach(Protos.Achievement item in obj.Achievement) { ProtoWriter.WriteFieldHeader(59, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        if(obj.Store != null) { ProtoWriter.WriteFieldHeader(60, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.Store, writer); Write(obj.Store, writer); ProtoWriter.EndSubItem(token, writer); }
        foreach(Protos.InterstitialMessage item in obj.InterstitialMessages) { ProtoWriter.WriteFieldHeader(61, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        if(obj.ShowPendingPaymentIcon != false) { ProtoWriter.WriteFieldHeader(62, WireType.Variant, writer); ProtoWriter.WriteBoolean(obj.ShowPendingPaymentIcon, writer); }
        if(obj.PotionMax != 0) { ProtoWriter.WriteFieldHeader(63, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.PotionMax, writer); }
        if(obj.AgeGateShown != false) { ProtoWriter.WriteFieldHeader(64, WireType.Variant, writer); ProtoWriter.WriteBoolean(obj.AgeGateShown, writer); }
        if(obj.AgeGatePassed != false) { ProtoWriter.WriteFieldHeader(65, WireType.Variant, writer); ProtoWriter.WriteBoolean(obj.AgeGatePassed, writer); }
        if(obj.AgeGateDay != 0L) { ProtoWriter.WriteFieldHeader(66, WireType.Variant, writer); ProtoWriter.WriteInt64(obj.AgeGateDay, writer); }
        if(obj.AgeGateMonth != 0L) { ProtoWriter.WriteFieldHeader(67, WireType.Variant, writer); ProtoWriter.WriteInt64(obj.AgeGateMonth, writer); }
        if(obj.AgeGateYear != 0L) { ProtoWriter.WriteFieldHeader(68, WireType.Variant, writer); ProtoWriter.WriteInt64(obj.AgeGateYear, writer); }
        if(obj.GuildFeatureUnlockLevel != 0) { ProtoWriter.WriteFieldHeader(69, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.GuildFeatureUnlockLevel, writer); }
        if(obj.GuildData != null) { ProtoWriter.WriteFieldHeader(70, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.GuildData, writer); Write(obj.GuildData, writer); ProtoWriter.EndSubItem(token, writer); }
        if(obj.PlayerStats != null) { ProtoWriter.WriteFieldHeader(71, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.PlayerStats, writer); Write(obj.PlayerStats, writer); ProtoWriter.EndSubItem(token, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.PlayerResponse Read(Protos.PlayerResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.PlayerResponse();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.Name = reader.ReadString(); break;
                case 2: obj.Id = reader.ReadString(); break;
                case 3: obj.SynergyId = reader.ReadString(); break;
                case 4: obj.Level = reader.ReadInt32(); break;
                case 5: obj.Xp = reader.ReadInt32(); break;
                case 6: obj.NextLevelXp = reader.ReadInt32(); break;
                case 7: obj.CurrentLevelXp = reader.ReadInt32(); break;
                case 8: obj.Trophies = reader.ReadInt32(); break;
                case 9: obj.FtueState = reader.ReadInt32(); break;
                case 10: obj.FtueComplete = reader.ReadBoolean(); break;
                case 11: obj.FtueStep = reader.ReadInt32(); break;
                case 12: obj.AmountSpent = reader.ReadInt32(); break;
                case 13: obj.NameChangeCount = reader.ReadInt32(); break;
                case 14: obj.EulaAccepted = reader.ReadBoolean(); break;
                case 15: obj.SquadSlotsCosts = reader.ReadString(); break;
                case 16: obj.SquadSlotsLevels = reader.ReadString(); break;
                case 17: obj.ConsumeXpBaseWorthsStandard = reader.ReadString(); break;
                case 18: obj.ConsumeXpBaseWorthsGiant = reader.ReadString(); break;
                case 19: obj.ConsumeLevelXpBonusWorthsStandard = reader.ReadString(); break;
                case 20: obj.ConsumeLevelXpBonusWorthsGiant = reader.ReadString(); break;
                case 21: obj.ConsumeSamePromoteGroupBonusCoefficient = reader.ReadSingle(); break;
                case 22: obj.ConsumeSameFactionBonusCoefficient = reader.ReadSingle(); break;
                case 23: obj.ConsumeSamePromoteLevelBonusCoefficient = reader.ReadSingle(); break;
                case 24: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.ConnectedPlatforms = Read(obj.ConnectedPlatforms, reader); ProtoReader.EndSubItem(token, reader); } break;
                case 25: obj.FortifyFeatureUnlockLevel = reader.ReadInt32(); break;
                case 26: obj.ConsumeFeatureUnlockLevel = reader.ReadInt32(); break;
                case 27: obj.FtueCompleteFortify = reader.ReadBoolean(); break;
                case 28: obj.FtueCompleteConsume = reader.ReadBoolean(); break;
                case 29: obj.StaminaRegenRate = reader.ReadInt32(); break;
                case 30: obj.EnergyRegenRate = reader.ReadInt32(); break;
                case 31: obj.StaminaRefreshCost = reader.ReadInt32(); break;
                case 32: obj.EnergyRefreshCost = reader.ReadInt32(); break;
                case 33: obj.StaminaMax = reader.ReadInt32(); break;
                case 34: obj.EnergyMax = reader.ReadInt32(); break;
                case 35: obj.CurrentServerTime = reader.ReadInt64(); break;
                case 36: obj.StaminaFullTime = reader.ReadInt64(); break;
                case 37: obj.EnergyFullTime = reader.ReadInt64(); break;
                case 38: obj.CanSubmitTicket = reader.ReadBoolean(); break;
                case 39: obj.PlayerPvemapsCompleted = reader.ReadInt32(); break;
                case 40: obj.EarlyFeatureAccess = reader.ReadBoolean(); break;
                case 41: obj.AllyCode = reader.ReadInt64(); break;
                case 42: obj.IsIncentiveForAllyCodeEntryAvailable = reader.ReadBoolean(); break;
                case 43: obj.NumberOfAllyIncentiveAwardsAvailable = reader.ReadInt32(); break;
                case 44: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.ShareIncentive = Read(obj.ShareIncentive, reader); ProtoReader.EndSubItem(token, reader); } break;
                case 45: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Inventory = Read(obj.Inventory, reader); ProtoReader.EndSubItem(token, reader); } break;
                case 46: obj.SwrveAbVariants.Add(reader.ReadString()); break;
                case 47: obj.LeaderboardRank = reader.ReadInt32(); break;
                case 48: obj.AllowPushNotifications = reader.ReadBoolean(); break;
                case 49: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.PvpEvent.Add(Read((Protos.PVPEvent)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 50: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.ProvingGroundsWeek.Add(Read((Protos.ProvingGroundsEvent)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 51: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.NexusMapEvent.Add(Read((Protos.NexusMapEvent)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 52: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Rune.Add(Read((Protos.Rune)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 53: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Gear.Add(Read((Protos.Gear)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 54: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Unit.Add(Read((Protos.Unit)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 55: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Squad.Add(Read((Protos.Squad)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 56: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Gallery = Read(obj.Gallery, reader); ProtoReader.EndSubItem(token, reader); } break;
                case 57: obj.SquadSlotsAvailable = reader.ReadInt32(); break;
                case 58: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.PveStatus = Read(obj.PveStatus, reader); ProtoReader.EndSubItem(token, reader); } break;
                case 59: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Achievement.Add(Read((Protos.Achievement)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 60: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Store = Read(obj.Store, reader); ProtoReader.EndSubItem(token, reader); } break;
                case 61: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.InterstitialMessages.Add(Read((Protos.InterstitialMessage)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 62: obj.ShowPendingPaymentIcon = reader.ReadBoolean(); break;
                case 63: obj.PotionMax = reader.ReadInt32(); break;
                case 64: obj.AgeGateShown = reader.ReadBoolean(); break;
                case 65: obj.AgeGatePassed = reader.ReadBoolean(); break;
                case 66: obj.AgeGateDay = reader.ReadInt64(); break;
                case 67: obj.AgeGateMonth = reader.ReadInt64(); break;
                case 68: obj.AgeGateYear = reader.ReadInt64(); break;
                case 69: obj.GuildFeatureUnlockLevel = reader.ReadInt32(); break;
                case 70: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.GuildData = Read(obj.GuildData, reader); ProtoReader.EndSubItem(token, reader); } break;
                case 71: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.PlayerStats = Read(obj.PlayerStats, reader); ProtoReader.EndSubItem(token, reader); } break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.PlayerRewardedEvent obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.PlayerRewardedEvent Read(Protos.PlayerRewardedEvent obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.PlayerRewardedEvent();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.PlayerSessionEndEvent obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.PlayerSessionEndEvent Read(Protos.PlayerSessionEndEvent obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.PlayerSessionEndEvent();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.PlayerSessionStartEvent obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.PlayerSessionStartEvent Read(Protos.PlayerSessionStartEvent obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.PlayerSessionStartEvent();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.PlayerUpdateRequest obj, ProtoWriter writer) {
        if(obj.Name != null && obj.Name != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.Name, writer); }
        if(obj.EulaAccepted != false) { ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer); ProtoWriter.WriteBoolean(obj.EulaAccepted, writer); }
        if(obj.SynergySellId != null && obj.SynergySellId != "") { ProtoWriter.WriteFieldHeader(3, WireType.String, writer); ProtoWriter.WriteString(obj.SynergySellId, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.PlayerUpdateRequest Read(Protos.PlayerUpdateRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.PlayerUpdateRequest();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.Name = reader.ReadString(); break;
                case 2: obj.EulaAccepted = reader.ReadBoolean(); break;
                case 3: obj.SynergySellId = reader.ReadString(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.PlayerUpdateResponse obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.PlayerUpdateResponse Read(Protos.PlayerUpdateResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.PlayerUpdateResponse();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.PlaynomicsRewardRequest obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.PlaynomicsRewardRequest Read(Protos.PlaynomicsRewardRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.PlaynomicsRewardRequest();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.PlaynomicsRewardResponse obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.PlaynomicsRewardResponse Read(Protos.PlaynomicsRewardResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.PlaynomicsRewardResponse();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.ProvingGroundsEvent obj, ProtoWriter writer) {
        if(obj.Id != null && obj.Id != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.Id, writer); }
        if(obj.StartTime != 0L) { ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer); ProtoWriter.WriteInt64(obj.StartTime, writer); }
        if(obj.EndTime != 0L) { ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer); ProtoWriter.WriteInt64(obj.EndTime, writer); }
        if(obj.Completed != false) { ProtoWriter.WriteFieldHeader(4, WireType.Variant, writer); ProtoWriter.WriteBoolean(obj.Completed, writer); }
        if(obj.PlayerRank != null) { ProtoWriter.WriteFieldHeader(5, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.PlayerRank, writer); Write(obj.PlayerRank, writer); ProtoWriter.EndSubItem(token, writer); }
        if(obj.ClaimedReward != false) { ProtoWriter.WriteFieldHeader(6, WireType.Variant, writer); ProtoWriter.WriteBoolean(obj.ClaimedReward, writer); }
        foreach(Protos.PVPEventAward item in obj.RankedAward) { ProtoWriter.WriteFieldHeader(7, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.ProvingGroundsEvent Read(Protos.ProvingGroundsEvent obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.ProvingGroundsEvent();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.Id = reader.ReadString(); break;
                case 2: obj.StartTime = reader.ReadInt64(); break;
                case 3: obj.EndTime = reader.ReadInt64(); break;
                case 4: obj.Completed = reader.ReadBoolean(); break;
                case 5: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.PlayerRank = Read(obj.PlayerRank, reader); ProtoReader.EndSubItem(token, reader); } break;
                case 6: obj.ClaimedReward = reader.ReadBoolean(); break;
                case 7: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.RankedAward.Add(Read((Protos.PVPEventAward)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.PurchasedItem obj, ProtoWriter writer) {
        if(obj.Id != null && obj.Id != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.Id, writer); }
        if(obj.Quantity != 0) { ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.Quantity, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.PurchasedItem Read(Protos.PurchasedItem obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.PurchasedItem();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.Id = reader.ReadString(); break;
                case 2: obj.Quantity = reader.ReadInt32(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.PurchaseEvent obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.PurchaseEvent Read(Protos.PurchaseEvent obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.PurchaseEvent();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.PurgeRosterRequest obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.PurgeRosterRequest Read(Protos.PurgeRosterRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.PurgeRosterRequest();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.PurgeRosterResponse obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.PurgeRosterResponse Read(Protos.PurgeRosterResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.PurgeRosterResponse();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.PVEAward obj, ProtoWriter writer) {
        if(obj.InventoryDelta != null) { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.InventoryDelta, writer); Write(obj.InventoryDelta, writer); ProtoWriter.EndSubItem(token, writer); }
        if(obj.XpGain != 0) { ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.XpGain, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.PVEAward Read(Protos.PVEAward obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.PVEAward();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.InventoryDelta = Read(obj.InventoryDelta, reader); ProtoReader.EndSubItem(token, reader); } break;
                case 2: obj.XpGain = reader.ReadInt32(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.PveMap obj, ProtoWriter writer) {
        if(obj.Id != null && obj.Id != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.Id, writer); }
        if(obj.Prefab != null && obj.Prefab != "") { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); ProtoWriter.WriteString(obj.Prefab, writer); }
        foreach(Protos.Node item in obj.Node) { ProtoWriter.WriteFieldHeader(3, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.PveMap Read(Protos.PveMap obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.PveMap();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.Id = reader.ReadString(); break;
                case 2: obj.Prefab = reader.ReadString(); break;
                case 3: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Node.Add(Read((Protos.Node)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.PVESquadRequest obj, ProtoWriter writer) {
        if(obj.MapId != null && obj.MapId != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.MapId, writer); }
        if(obj.Step != 0) { ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.Step, writer); }
        if(obj.EventId != null && obj.EventId != "") { ProtoWriter.WriteFieldHeader(3, WireType.String, writer); ProtoWriter.WriteString(obj.EventId, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.PVESquadRequest Read(Protos.PVESquadRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.PVESquadRequest();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.MapId = reader.ReadString(); break;
                case 2: obj.Step = reader.ReadInt32(); break;
                case 3: obj.EventId = reader.ReadString(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.PVESquadResponse obj, ProtoWriter writer) {
        if(obj.MatchMaking != null) { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.MatchMaking, writer); Write(obj.MatchMaking, writer); ProtoWriter.EndSubItem(token, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.PVESquadResponse Read(Protos.PVESquadResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.PVESquadResponse();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.MatchMaking = Read(obj.MatchMaking, reader); ProtoReader.EndSubItem(token, reader); } break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.PVEStatus obj, ProtoWriter writer) {
        foreach(Protos.MapStatus item in obj.MapStatus) { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        if(obj.CurrentMapStep != 0) { ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.CurrentMapStep, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.PVEStatus Read(Protos.PVEStatus obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.PVEStatus();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.MapStatus.Add(Read((Protos.MapStatus)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 2: obj.CurrentMapStep = reader.ReadInt32(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.PVEStatusRequest obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.PVEStatusRequest Read(Protos.PVEStatusRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.PVEStatusRequest();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.PVEStatusResponse obj, ProtoWriter writer) {
        foreach(Protos.MapStatus item in obj.MapStatus) { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        if(obj.CurrentMapStep != 0) { ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.CurrentMapStep, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.PVEStatusResponse Read(Protos.PVEStatusResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.PVEStatusResponse();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.MapStatus.Add(Read((Protos.MapStatus)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 2: obj.CurrentMapStep = reader.ReadInt32(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.PVPEvent obj, ProtoWriter writer) {
        foreach(Protos.GameChanger item in obj.GameChanger) { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        if(obj.Id != null && obj.Id != "") { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); ProtoWriter.WriteString(obj.Id, writer); }
        if(obj.TitleKey != null && obj.TitleKey != "") { ProtoWriter.WriteFieldHeader(3, WireType.String, writer); ProtoWriter.WriteString(obj.TitleKey, writer); }
        if(obj.DescriptionKey != null && obj.DescriptionKey != "") { ProtoWriter.WriteFieldHeader(4, WireType.String, writer); ProtoWriter.WriteString(obj.DescriptionKey, writer); }
        if(obj.TextureKey != null && obj.TextureKey != "") { ProtoWriter.WriteFieldHeader(5, WireType.String, writer); ProtoWriter.WriteString(obj.TextureKey, writer); }
        if(obj.StartTime != 0L) { ProtoWriter.WriteFieldHeader(6, WireType.Variant, writer); ProtoWriter.WriteInt64(obj.StartTime, writer); }
        if(obj.EndTime != 0L) { ProtoWriter.WriteFieldHeader(7, WireType.Variant, writer); ProtoWriter.WriteInt64(obj.EndTime, writer); }
        if(obj.Completed != false) { ProtoWriter.WriteFieldHeader(8, WireType.Variant, writer); ProtoWriter.WriteBoolean(obj.Completed, writer); }
        if(obj.PlayerRank != null) { ProtoWriter.WriteFieldHeader(9, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.PlayerRank, writer); Write(obj.PlayerRank, writer); ProtoWriter.EndSubItem(token, writer); }
        if(obj.ClaimedReward != false) { ProtoWriter.WriteFieldHeader(10, WireType.Variant, writer); ProtoWriter.WriteBoolean(obj.ClaimedReward, writer); }
        if(obj.Banners != 0) { ProtoWriter.WriteFieldHeader(11, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.Banners, writer); }
        if(obj.MaxBanners != 0) { ProtoWriter.WriteFieldHeader(12, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.MaxBanners, writer); }
        if(obj.EventInstructionsKey != null && obj.EventInstructionsKey != "") { ProtoWriter.WriteFieldHeader(13, WireType.String, writer); ProtoWriter.WriteString(obj.EventInstructionsKey, writer); }
        if(obj.RewardColumnsToDisplay != 0) { ProtoWriter.WriteFieldHeader(14, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.RewardColumnsToDisplay, writer); }
        if(obj.GuildEvent != false) { ProtoWriter.WriteFieldHeader(15, WireType.Variant, writer); ProtoWriter.WriteBoolean(obj.GuildEvent, writer); }
        if(obj.ClaimedGuildReward != false) { ProtoWriter.WriteFieldHeader(16, WireType.Variant, writer); ProtoWriter.WriteBoolean(obj.ClaimedGuildReward, writer); }
        if(obj.GuildEventMinimumBanners != 0) { ProtoWriter.WriteFieldHeader(17, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.GuildEventMinimumBanners, writer); }
        if(obj.GuildRank != null) { ProtoWriter.WriteFieldHeader(18, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.GuildRank, writer); Write(obj.GuildRank, writer); ProtoWriter.EndSubItem(token, writer); }
        foreach(Protos.PVPEventAward item in obj.EventAward) { ProtoWriter.WriteFieldHeader(19, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        foreach(Protos.PVPEventAward item in obj.RankedEventAward) { ProtoWriter.WriteFieldHeader(20, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        foreach(Protos.PVPEventAward item in obj.GuildAward) { ProtoWriter.WriteFieldHeader(21, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        foreach(Protos.AttackRange item in obj.AttackRanges) { ProtoWriter.WriteFieldHeader(22, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        if(obj.EventType != null && obj.EventType != "") { ProtoWriter.WriteFieldHeader(23, WireType.String, writer); ProtoWriter.WriteString(obj.EventType, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.PVPEvent Read(Protos.PVPEvent obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.PVPEvent();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.GameChanger.Add(Read((Protos.GameChanger)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 2: obj.Id = reader.ReadString(); break;
                case 3: obj.TitleKey = reader.ReadString(); break;
                case 4: obj.DescriptionKey = reader.ReadString(); break;
                case 5: obj.TextureKey = reader.ReadString(); break;
                case 6: obj.StartTime = reader.ReadInt64(); break;
                case 7: obj.EndTime = reader.ReadInt64(); break;
                case 8: obj.Completed = reader.ReadBoolean(); break;
                case 9: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.PlayerRank = Read(obj.PlayerRank, reader); ProtoReader.EndSubItem(token, reader); } break;
                case 10: obj.ClaimedReward = reader.ReadBoolean(); break;
                case 11: obj.Banners = reader.ReadInt32(); break;
                case 12: obj.MaxBanners = reader.ReadInt32(); break;
                case 13: obj.EventInstructionsKey = reader.ReadString(); break;
                case 14: obj.RewardColumnsToDisplay = reader.ReadInt32(); break;
                case 15: obj.GuildEvent = reader.ReadBoolean(); break;
                case 16: obj.ClaimedGuildReward = reader.ReadBoolean(); break;
                case 17: obj.GuildEventMinimumBanners = reader.ReadInt32(); break;
                case 18: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.GuildRank = Read(obj.GuildRank, reader); ProtoReader.EndSubItem(token, reader); } break;
                case 19: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.EventAward.Add(Read((Protos.PVPEventAward)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 20: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.RankedEventAward.Add(Read((Protos.PVPEventAward)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 21: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.GuildAward.Add(Read((Protos.PVPEventAward)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 22: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.AttackRanges.Add(Read((Protos.AttackRange)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 23: obj.EventType = reader.ReadString(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.PVPEventAward obj, ProtoWriter writer) {
        if(obj.Banners != 0) { ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.Banners, writer); }
        foreach(int item in obj.UnitRarityPreview) { ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer); ProtoWriter.WriteInt32(item, writer); }
        foreach(int item in obj.RuneRarityPreview) { ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer); ProtoWriter.WriteInt32(item, writer); }
        if(obj.XpGain != 0) { ProtoWriter.WriteFieldHeader(4, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.XpGain, writer); }
        if(obj.TrophyGain != 0) { ProtoWriter.WriteFieldHeader(5, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.TrophyGain, writer); }
        if(obj.InventoryDelta != null) { ProtoWriter.WriteFieldHeader(6, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.InventoryDelta, writer); Write(obj.InventoryDelta, writer); ProtoWriter.EndSubItem(token, writer); }
        if(obj.Rank != 0) { ProtoWriter.WriteFieldHeader(7, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.Rank, writer); }
        if(obj.TitleKey != null && obj.TitleKey != "") { ProtoWriter.WriteFieldHeader(8, WireType.String, writer); ProtoWriter.WriteString(obj.TitleKey, writer); }
        if(obj.DisplayItemType != Protos.DisplayItemType.DISPLAY_UNIT) { WriteEnum(9, obj.DisplayItemType, writer); }
        if(obj.DisplayItemId != null && obj.DisplayItemId != "") { ProtoWriter.WriteFieldHeader(10, WireType.String, writer); ProtoWriter.WriteString(obj.DisplayItemId, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.PVPEventAward Read(Protos.PVPEventAward obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.PVPEventAward();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.Banners = reader.ReadInt32(); break;
                case 2: ReadRepeated(obj.UnitRarityPreview, WireType.Variant, r => r.ReadInt32(), reader); break;
                case 3: ReadRepeated(obj.RuneRarityPreview, WireType.Variant, r => r.ReadInt32(), reader); break;
                case 4: obj.XpGain = reader.ReadInt32(); break;
                case 5: obj.TrophyGain = reader.ReadInt32(); break;
                case 6: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.InventoryDelta = Read(obj.InventoryDelta, reader); ProtoReader.EndSubItem(token, reader); } break;
                case 7: obj.Rank = reader.ReadInt32(); break;
                case 8: obj.TitleKey = reader.ReadString(); break;
                case 9: obj.DisplayItemType = ReadEnum<Protos.DisplayItemType>(reader); break;
                case 10: obj.DisplayItemId = reader.ReadString(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.Rank obj, ProtoWriter writer) {
        if(obj.Place != 0) { ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.Place, writer); }
        if(obj.Size != 0) { ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.Size, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.Rank Read(Protos.Rank obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.Rank();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.Place = reader.ReadInt32(); break;
                case 2: obj.Size = reader.ReadInt32(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.RankChangeRequest obj, ProtoWriter writer) {
        if(obj.PlayerId != null && obj.PlayerId != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.PlayerId, writer); }
        if(obj.TargetRank != Protos.GuildRank.GR_MEMBER) { WriteEnum(2, obj.TargetRank, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.RankChangeRequest Read(Protos.RankChangeRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.RankChangeRequest();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.PlayerId = reader.ReadString(); break;
                case 2: obj.TargetRank = ReadEnum<Protos.GuildRank>(reader); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.RankChangeResponse obj, ProtoWriter writer) {
        if(obj.ResponseCode != Protos.GuildResponseCode.SUCCESS) { WriteEnum(1, obj.ResponseCode, writer); }
        if(obj.GuildData != null) { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.GuildData, writer); Write(obj.GuildData, writer); ProtoWriter.EndSubItem(token, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.RankChangeResponse Read(Protos.RankChangeResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.RankChangeResponse();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.ResponseCode = ReadEnum<Protos.GuildResponseCode>(reader); break;
                case 2: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.GuildData = Read(obj.GuildData, reader); ProtoReader.EndSubItem(token, reader); } break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.RawAssetManifest obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.RawAssetManifest Read(Protos.RawAssetManifest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.RawAssetManifest();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.RawAssetManifestRecord obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.RawAssetManifestRecord Read(Protos.RawAssetManifestRecord obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.RawAssetManifestRecord();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.RefreshTransactionRequest obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.RefreshTransactionRequest Read(Protos.RefreshTransactionRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.RefreshTransactionRequest();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.RefreshTransactionResponse obj, ProtoWriter writer) {
        if(obj.Inventory != null) { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.Inventory, writer); Write(obj.Inventory, writer); ProtoWriter.EndSubItem(token, writer); }
        if(obj.CurrentServerTime != 0L) { ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer); ProtoWriter.WriteInt64(obj.CurrentServerTime, writer); }
        if(obj.EnergyFullTime != 0L) { ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer); ProtoWriter.WriteInt64(obj.EnergyFullTime, writer); }
        if(obj.StaminaFullTime != 0L) { ProtoWriter.WriteFieldHeader(4, WireType.Variant, writer); ProtoWriter.WriteInt64(obj.StaminaFullTime, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.RefreshTransactionResponse Read(Protos.RefreshTransactionResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.RefreshTransactionResponse();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Inventory = Read(obj.Inventory, reader); ProtoReader.EndSubItem(token, reader); } break;
                case 2: obj.CurrentServerTime = reader.ReadInt64(); break;
                case 3: obj.EnergyFullTime = reader.ReadInt64(); break;
                case 4: obj.StaminaFullTime = reader.ReadInt64(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.RemovePlayerRequest obj, ProtoWriter writer) {
        if(obj.PlayerId != null && obj.PlayerId != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.PlayerId, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.RemovePlayerRequest Read(Protos.RemovePlayerRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.RemovePlayerRequest();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.PlayerId = reader.ReadString(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.RemovePlayerResponse obj, ProtoWriter writer) {
        if(obj.ResponseCode != Protos.GuildResponseCode.SUCCESS) { WriteEnum(1, obj.ResponseCode, writer); }
        if(obj.GuildData != null) { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.GuildData, writer); Write(obj.GuildData, writer); ProtoWriter.EndSubItem(token, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.RemovePlayerResponse Read(Protos.RemovePlayerResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.RemovePlayerResponse();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.ResponseCode = ReadEnum<Protos.GuildResponseCode>(reader); break;
                case 2: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.GuildData = Read(obj.GuildData, reader); ProtoReader.EndSubItem(token, reader); } break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.RequestEnvelope obj, ProtoWriter writer) {
        if(obj.Service != null && obj.Service != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.Service, writer); }
        if(obj.Method != null && obj.Method != "") { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); ProtoWriter.WriteString(obj.Method, writer); }
        if(obj.Payload != null) { ProtoWriter.WriteFieldHeader(3, WireType.String, writer); ProtoWriter.WriteBytes(obj.Payload, writer); }
        if(obj.CorrelationId != 0) { ProtoWriter.WriteFieldHeader(4, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.CorrelationId, writer); }
        if(obj.AcceptEncoding != Protos.AcceptEncoding.IDENTITY) { WriteEnum(5, obj.AcceptEncoding, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.RequestEnvelope Read(Protos.RequestEnvelope obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.RequestEnvelope();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.Service = reader.ReadString(); break;
                case 2: obj.Method = reader.ReadString(); break;
                case 3: obj.Payload = ProtoReader.AppendBytes(obj.Payload, reader); break;
                case 4: obj.CorrelationId = reader.ReadInt32(); break;
                case 5: obj.AcceptEncoding = ReadEnum<Protos.AcceptEncoding>(reader); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.ResetMapProgressRequest obj, ProtoWriter writer) {
        if(obj.MapId != null && obj.MapId != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.MapId, writer); }
        if(obj.EventId != null && obj.EventId != "") { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); ProtoWriter.WriteString(obj.EventId, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.ResetMapProgressRequest Read(Protos.ResetMapProgressRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.ResetMapProgressRequest();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.MapId = reader.ReadString(); break;
                case 2: obj.EventId = reader.ReadString(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.ResetMapProgressResponse obj, ProtoWriter writer) {
        if(obj.PveStatus != null) { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.PveStatus, writer); Write(obj.PveStatus, writer); ProtoWriter.EndSubItem(token, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.ResetMapProgressResponse Read(Protos.ResetMapProgressResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.ResetMapProgressResponse();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.PveStatus = Read(obj.PveStatus, reader); ProtoReader.EndSubItem(token, reader); } break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.ResetPurchaseCounterRequest obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.ResetPurchaseCounterRequest Read(Protos.ResetPurchaseCounterRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.ResetPurchaseCounterRequest();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.ResetPurchaseCounterResponse obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.ResetPurchaseCounterResponse Read(Protos.ResetPurchaseCounterResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.ResetPurchaseCounterResponse();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.ResponseCode value, ProtoWriter writer) {
        WriteEnum(1, value, writer);
    }

    static Protos.ResponseCode Read(Protos.ResponseCode value, ProtoReader reader) {
        return ReadEnum<Protos.ResponseCode>(reader);
    }

    static void Write(Protos.ResponseEnvelope obj, ProtoWriter writer) {
        if(obj.Payload != null) { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteBytes(obj.Payload, writer); }
        if(obj.CorrelationId != 0) { ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.CorrelationId, writer); }
        if(obj.ContentEncoding != Protos.ContentEncoding.UNENCODED) { WriteEnum(3, obj.ContentEncoding, writer); }
        if(obj.Code != Protos.ResponseCode.OK) { WriteEnum(4, obj.Code, writer); }
        if(obj.Message != null && obj.Message != "") { ProtoWriter.WriteFieldHeader(5, WireType.String, writer); ProtoWriter.WriteString(obj.Message, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.ResponseEnvelope Read(Protos.ResponseEnvelope obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.ResponseEnvelope();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.Payload = ProtoReader.AppendBytes(obj.Payload, reader); break;
                case 2: obj.CorrelationId = reader.ReadInt32(); break;
                case 3: obj.ContentEncoding = ReadEnum<Protos.ContentEncoding>(reader); break;
                case 4: obj.Code = ReadEnum<Protos.ResponseCode>(reader); break;
                case 5: obj.Message = reader.ReadString(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.RewardedItem obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.RewardedItem Read(Protos.RewardedItem obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.RewardedItem();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.RewardReason value, ProtoWriter writer) {
        WriteEnum(1, value, writer);
    }

    static Protos.RewardReason Read(Protos.RewardReason value, ProtoReader reader) {
        return ReadEnum<Protos.RewardReason>(reader);
    }

    static void Write(Protos.RewardTransactionEvent obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.RewardTransactionEvent Read(Protos.RewardTransactionEvent obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.RewardTransactionEvent();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.Rune obj, ProtoWriter writer) {
        if(obj.Id != null && obj.Id != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.Id, writer); }
        if(obj.RuneDefId != null && obj.RuneDefId != "") { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); ProtoWriter.WriteString(obj.RuneDefId, writer); }
        if(obj.ExpireTime != 0L) { ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer); ProtoWriter.WriteInt64(obj.ExpireTime, writer); }
        if(obj.InventoryExpireTime != 0L) { ProtoWriter.WriteFieldHeader(4, WireType.Variant, writer); ProtoWriter.WriteInt64(obj.InventoryExpireTime, writer); }
        if(obj.NewlyOwned != false) { ProtoWriter.WriteFieldHeader(5, WireType.Variant, writer); ProtoWriter.WriteBoolean(obj.NewlyOwned, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.Rune Read(Protos.Rune obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.Rune();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.Id = reader.ReadString(); break;
                case 2: obj.RuneDefId = reader.ReadString(); break;
                case 3: obj.ExpireTime = reader.ReadInt64(); break;
                case 4: obj.InventoryExpireTime = reader.ReadInt64(); break;
                case 5: obj.NewlyOwned = reader.ReadBoolean(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.RuneCraftingMode value, ProtoWriter writer) {
        WriteEnum(1, value, writer);
    }

    static Protos.RuneCraftingMode Read(Protos.RuneCraftingMode value, ProtoReader reader) {
        return ReadEnum<Protos.RuneCraftingMode>(reader);
    }

    static void Write(Protos.RuneCraftingResponseCode value, ProtoWriter writer) {
        WriteEnum(1, value, writer);
    }

    static Protos.RuneCraftingResponseCode Read(Protos.RuneCraftingResponseCode value, ProtoReader reader) {
        return ReadEnum<Protos.RuneCraftingResponseCode>(reader);
    }

    static void Write(Protos.RuneDef obj, ProtoWriter writer) {
        if(obj.Id != null && obj.Id != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.Id, writer); }
        if(obj.Duration != 0) { ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.Duration, writer); }
        if(obj.BuffType != null && obj.BuffType != "") { ProtoWriter.WriteFieldHeader(3, WireType.String, writer); ProtoWriter.WriteString(obj.BuffType, writer); }
        if(obj.BuffValue != 0) { ProtoWriter.WriteFieldHeader(4, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.BuffValue, writer); }
        if(obj.Icon != null && obj.Icon != "") { ProtoWriter.WriteFieldHeader(5, WireType.String, writer); ProtoWriter.WriteString(obj.Icon, writer); }
        if(obj.BuffTypeIcon != null && obj.BuffTypeIcon != "") { ProtoWriter.WriteFieldHeader(6, WireType.String, writer); ProtoWriter.WriteString(obj.BuffTypeIcon, writer); }
        if(obj.ThumbImage != null && obj.ThumbImage != "") { ProtoWriter.WriteFieldHeader(7, WireType.String, writer); ProtoWriter.WriteString(obj.ThumbImage, writer); }
        if(obj.Prefab != null && obj.Prefab != "") { ProtoWriter.WriteFieldHeader(8, WireType.String, writer); ProtoWriter.WriteString(obj.Prefab, writer); }
        if(obj.Rarity != 0) { ProtoWriter.WriteFieldHeader(9, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.Rarity, writer); }
        if(obj.CraftTo != null && obj.CraftTo != "") { ProtoWriter.WriteFieldHeader(10, WireType.String, writer); ProtoWriter.WriteString(obj.CraftTo, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.RuneDef Read(Protos.RuneDef obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.RuneDef();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.Id = reader.ReadString(); break;
                case 2: obj.Duration = reader.ReadInt32(); break;
                case 3: obj.BuffType = reader.ReadString(); break;
                case 4: obj.BuffValue = reader.ReadInt32(); break;
                case 5: obj.Icon = reader.ReadString(); break;
                case 6: obj.BuffTypeIcon = reader.ReadString(); break;
                case 7: obj.ThumbImage = reader.ReadString(); break;
                case 8: obj.Prefab = reader.ReadString(); break;
                case 9: obj.Rarity = reader.ReadInt32(); break;
                case 10: obj.CraftTo = reader.ReadString(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.SendAllyGiftRequest obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.SendAllyGiftRequest Read(Protos.SendAllyGiftRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.SendAllyGiftRequest();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.SendAllyGiftResponse obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.SendAllyGiftResponse Read(Protos.SendAllyGiftResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.SendAllyGiftResponse();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.SetAllowPushNotificationsRequest obj, ProtoWriter writer) {
        ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer); ProtoWriter.WriteBoolean(obj.AllowPushNotifications, writer);
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.SetAllowPushNotificationsRequest Read(Protos.SetAllowPushNotificationsRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.SetAllowPushNotificationsRequest();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.AllowPushNotifications = reader.ReadBoolean(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.SetAllowPushNotificationsResponse obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.SetAllowPushNotificationsResponse Read(Protos.SetAllowPushNotificationsResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.SetAllowPushNotificationsResponse();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.SetEarlyFeatureAccessRequest obj, ProtoWriter writer) {
        if(obj.EarlyFeatureAccess != false) { ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer); ProtoWriter.WriteBoolean(obj.EarlyFeatureAccess, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.SetEarlyFeatureAccessRequest Read(Protos.SetEarlyFeatureAccessRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.SetEarlyFeatureAccessRequest();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.EarlyFeatureAccess = reader.ReadBoolean(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.SetEarlyFeatureAccessResponse obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.SetEarlyFeatureAccessResponse Read(Protos.SetEarlyFeatureAccessResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.SetEarlyFeatureAccessResponse();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.ShareIncentiveRequest obj, ProtoWriter writer) {
        if(obj.ShareType != Protos.ShareType.NULL) { WriteEnum(1, obj.ShareType, writer); }
        if(obj.ShareDestination != null && obj.ShareDestination != "") { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); ProtoWriter.WriteString(obj.ShareDestination, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.ShareIncentiveRequest Read(Protos.ShareIncentiveRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.ShareIncentiveRequest();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.ShareType = ReadEnum<Protos.ShareType>(reader); break;
                case 2: obj.ShareDestination = reader.ReadString(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.ShareIncentiveResponse obj, ProtoWriter writer) {
        if(obj.ShareIncentive != null) { ProtoWriter.WriteFieldHeader(20, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.ShareIncentive, writer); Write(obj.ShareIncentive, writer); ProtoWriter.EndSubItem(token, writer); }
        foreach(Protos.Achievement item in obj.Achievement) { ProtoWriter.WriteFieldHeader(21, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.ShareIncentiveResponse Read(Protos.ShareIncentiveResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.ShareIncentiveResponse();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 20: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.ShareIncentive = Read(obj.ShareIncentive, reader); ProtoReader.EndSubItem(token, reader); } break;
                case 21: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Achievement.Add(Read((Protos.Achievement)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.ShareType value, ProtoWriter writer) {
        WriteEnum(1, value, writer);
    }

    static Protos.ShareType Read(Protos.ShareType value, ProtoReader reader) {
        return ReadEnum<Protos.ShareType>(reader);
    }

    static void Write(Protos.ShowroomItem obj, ProtoWriter writer) {
        if(obj.Id != null && obj.Id != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.Id, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.ShowroomItem Read(Protos.ShowroomItem obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.ShowroomItem();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.Id = reader.ReadString(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.Squad obj, ProtoWriter writer) {
        foreach(Protos.SquadCell item in obj.Cell) { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        if(obj.GiantUnitId != null && obj.GiantUnitId != "") { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); ProtoWriter.WriteString(obj.GiantUnitId, writer); }
        if(obj.SquadIndex != 0) { ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.SquadIndex, writer); }
        foreach(string item in obj.RuneId) { ProtoWriter.WriteFieldHeader(4, WireType.String, writer); ProtoWriter.WriteString(item, writer); }
        if(obj.PrestigeRuneUnlocked != false) { ProtoWriter.WriteFieldHeader(5, WireType.Variant, writer); ProtoWriter.WriteBoolean(obj.PrestigeRuneUnlocked, writer); }
        foreach(Protos.Difficulty item in obj.RelativeDifficulty) { ProtoWriter.WriteFieldHeader(6, WireType.Variant, writer); ProtoWriter.WriteInt32((int)item, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.Squad Read(Protos.Squad obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.Squad();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Cell.Add(Read((Protos.SquadCell)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 2: obj.GiantUnitId = reader.ReadString(); break;
                case 3: obj.SquadIndex = reader.ReadInt32(); break;
                case 4: obj.RuneId.Add(reader.ReadString()); break;
                case 5: obj.PrestigeRuneUnlocked = reader.ReadBoolean(); break;
                case 6: ReadRepeated(obj.RelativeDifficulty, WireType.Variant, r => (Protos.Difficulty)r.ReadInt32(), reader); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.SquadCell obj, ProtoWriter writer) {
        if(obj.UnitId != null && obj.UnitId != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.UnitId, writer); }
        if(obj.X != 0) { ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.X, writer); }
        if(obj.Y != 0) { ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.Y, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.SquadCell Read(Protos.SquadCell obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.SquadCell();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.UnitId = reader.ReadString(); break;
                case 2: obj.X = reader.ReadInt32(); break;
                case 3: obj.Y = reader.ReadInt32(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.SquadMaxLevelUpRequest obj, ProtoWriter writer) {
        if(obj.SquadIndex != 0) { ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.SquadIndex, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.SquadMaxLevelUpRequest Read(Protos.SquadMaxLevelUpRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.SquadMaxLevelUpRequest();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.SquadIndex = reader.ReadInt32(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.SquadMaxLevelUpResponse obj, ProtoWriter writer) {
        if(obj.Roster != null) { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.Roster, writer); Write(obj.Roster, writer); ProtoWriter.EndSubItem(token, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.SquadMaxLevelUpResponse Read(Protos.SquadMaxLevelUpResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.SquadMaxLevelUpResponse();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Roster = Read(obj.Roster, reader); ProtoReader.EndSubItem(token, reader); } break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.StatusAilments value, ProtoWriter writer) {
        WriteEnum(1, value, writer);
    }

    static Protos.StatusAilments Read(Protos.StatusAilments value, ProtoReader reader) {
        return ReadEnum<Protos.StatusAilments>(reader);
    }

    static void Write(Protos.Store obj, ProtoWriter writer) {
        foreach(Protos.StoreItem item in obj.StoreItem) { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        if(obj.StoreVersion != null && obj.StoreVersion != "") { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); ProtoWriter.WriteString(obj.StoreVersion, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.Store Read(Protos.Store obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.Store();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.StoreItem.Add(Read((Protos.StoreItem)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 2: obj.StoreVersion = reader.ReadString(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.StoreItem obj, ProtoWriter writer) {
        if(obj.Id != null) { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.Id, writer); }
        foreach(Protos.Offer item in obj.Offer) { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        if(obj.Order != 0) { ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.Order, writer); }
        if(obj.ItemType != 0) { ProtoWriter.WriteFieldHeader(4, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.ItemType, writer); }
        if(obj.Quantity != 0) { ProtoWriter.WriteFieldHeader(5, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.Quantity, writer); }
        if(obj.PurchaseLimit != 0) { ProtoWriter.WriteFieldHeader(7, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.PurchaseLimit, writer); }
        if(obj.UiHeaderbg != null && obj.UiHeaderbg != "") { ProtoWriter.WriteFieldHeader(8, WireType.String, writer); ProtoWriter.WriteString(obj.UiHeaderbg, writer); }
        if(obj.UiIcon != null && obj.UiIcon != "") { ProtoWriter.WriteFieldHeader(9, WireType.String, writer); ProtoWriter.WriteString(obj.UiIcon, writer); }
        if(obj.MinRosterSpace != 0) { ProtoWriter.WriteFieldHeader(10, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.MinRosterSpace, writer); }
        if(obj.Filter != null) { ProtoWriter.WriteFieldHeader(11, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.Filter, writer); Write(obj.Filter, writer); ProtoWriter.EndSubItem(token, writer); }
        if(obj.StartTime != 0L) { ProtoWriter.WriteFieldHeader(12, WireType.Variant, writer); ProtoWriter.WriteInt64(obj.StartTime, writer); }
        if(obj.EndTime != 0L) { ProtoWriter.WriteFieldHeader(13, WireType.Variant, writer); ProtoWriter.WriteInt64(obj.EndTime, writer); }
        foreach(Protos.BulletPoint item in obj.BulletPoint) { ProtoWriter.WriteFieldHeader(14, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        if(obj.Featured != false) { ProtoWriter.WriteFieldHeader(15, WireType.Variant, writer); ProtoWriter.WriteBoolean(obj.Featured, writer); }
        if(obj.Hidden != false) { ProtoWriter.WriteFieldHeader(16, WireType.Variant, writer); ProtoWriter.WriteBoolean(obj.Hidden, writer); }
        if(obj.Category != null && obj.Category != "") { ProtoWriter.WriteFieldHeader(17, WireType.String, writer); ProtoWriter.WriteString(obj.Category, writer); }
        if(obj.ShowBanner != false) { ProtoWriter.WriteFieldHeader(18, WireType.Variant, writer); ProtoWriter.WriteBoolean(obj.ShowBanner, writer); }
        if(obj.BannerTextLocKey != null && obj.BannerTextLocKey != "") { ProtoWriter.WriteFieldHeader(19, WireType.String, writer); ProtoWriter.WriteString(obj.BannerTextLocKey, writer); }
        if(obj.HideUnaffordable != false) { ProtoWriter.WriteFieldHeader(20, WireType.Variant, writer); ProtoWriter.WriteBoolean(obj.HideUnaffordable, writer); }
        if(obj.UiMainbg != null && obj.UiMainbg != "") { ProtoWriter.WriteFieldHeader(21, WireType.String, writer); ProtoWriter.WriteString(obj.UiMainbg, writer); }
        foreach(Protos.PackCounter item in obj.PackCounter) { ProtoWriter.WriteFieldHeader(22, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        if(obj.FeaturedImage != null && obj.FeaturedImage != "") { ProtoWriter.WriteFieldHeader(23, WireType.String, writer); ProtoWriter.WriteString(obj.FeaturedImage, writer); }
        if(obj.MinGearSpace != 0) { ProtoWriter.WriteFieldHeader(24, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.MinGearSpace, writer); }
        if(obj.LootBoxInfo != null && obj.LootBoxInfo != "") { ProtoWriter.WriteFieldHeader(25, WireType.String, writer); ProtoWriter.WriteString(obj.LootBoxInfo, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.StoreItem Read(Protos.StoreItem obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.StoreItem();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.Id = reader.ReadString(); break;
                case 2: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Offer.Add(Read((Protos.Offer)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 3: obj.Order = reader.ReadInt32(); break;
                case 4: obj.ItemType = reader.ReadInt32(); break;
                case 5: obj.Quantity = reader.ReadInt32(); break;
                case 7: obj.PurchaseLimit = reader.ReadInt32(); break;
                case 8: obj.UiHeaderbg = reader.ReadString(); break;
                case 9: obj.UiIcon = reader.ReadString(); break;
                case 10: obj.MinRosterSpace = reader.ReadInt32(); break;
                case 11: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Filter = Read(obj.Filter, reader); ProtoReader.EndSubItem(token, reader); } break;
                case 12: obj.StartTime = reader.ReadInt64(); break;
                case 13: obj.EndTime = reader.ReadInt64(); break;
                case 14: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.BulletPoint.Add(Read((Protos.BulletPoint)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 15: obj.Featured = reader.ReadBoolean(); break;
                case 16: obj.Hidden = reader.ReadBoolean(); break;
                case 17: obj.Category = reader.ReadString(); break;
                case 18: obj.ShowBanner = reader.ReadBoolean(); break;
                case 19: obj.BannerTextLocKey = reader.ReadString(); break;
                case 20: obj.HideUnaffordable = reader.ReadBoolean(); break;
                case 21: obj.UiMainbg = reader.ReadString(); break;
                case 22: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.PackCounter.Add(Read((Protos.PackCounter)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 23: obj.FeaturedImage = reader.ReadString(); break;
                case 24: obj.MinGearSpace = reader.ReadInt32(); break;
                case 25: obj.LootBoxInfo = reader.ReadString(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.StorePlatform value, ProtoWriter writer) {
        WriteEnum(1, value, writer);
    }

    static Protos.StorePlatform Read(Protos.StorePlatform value, ProtoReader reader) {
        return ReadEnum<Protos.StorePlatform>(reader);
    }

    static void Write(Protos.StoreReceipt obj, ProtoWriter writer) {
        if(obj.TransactionId != null && obj.TransactionId != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.TransactionId, writer); }
        if(obj.Receipt != null && obj.Receipt != "") { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); ProtoWriter.WriteString(obj.Receipt, writer); }
        if(obj.Signature != null && obj.Signature != "") { ProtoWriter.WriteFieldHeader(3, WireType.String, writer); ProtoWriter.WriteString(obj.Signature, writer); }
        if(obj.StoreVersion != null && obj.StoreVersion != "") { ProtoWriter.WriteFieldHeader(4, WireType.String, writer); ProtoWriter.WriteString(obj.StoreVersion, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.StoreReceipt Read(Protos.StoreReceipt obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.StoreReceipt();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.TransactionId = reader.ReadString(); break;
                case 2: obj.Receipt = reader.ReadString(); break;
                case 3: obj.Signature = reader.ReadString(); break;
                case 4: obj.StoreVersion = reader.ReadString(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.StoreReceiptQueue obj, ProtoWriter writer) {
        foreach(Protos.StoreReceipt item in obj.Receipts) { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.StoreReceiptQueue Read(Protos.StoreReceiptQueue obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.StoreReceiptQueue();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Receipts.Add(Read((Protos.StoreReceipt)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.StoreRequest obj, ProtoWriter writer) {
        if(obj.StorePlatform != Protos.StorePlatform.DEV) { WriteEnum(1, obj.StorePlatform, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.StoreRequest Read(Protos.StoreRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.StoreRequest();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.StorePlatform = ReadEnum<Protos.StorePlatform>(reader); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.StoreResponse obj, ProtoWriter writer) {
        foreach(Protos.StoreItem item in obj.StoreItem) { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        if(obj.StoreVersion != null && obj.StoreVersion != "") { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); ProtoWriter.WriteString(obj.StoreVersion, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.StoreResponse Read(Protos.StoreResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.StoreResponse();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.StoreItem.Add(Read((Protos.StoreItem)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 2: obj.StoreVersion = reader.ReadString(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.StoreTransactionRequest obj, ProtoWriter writer) {
        if(obj.ItemId != null && obj.ItemId != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.ItemId, writer); }
        if(obj.PaymentCurrency != 0) { ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.PaymentCurrency, writer); }
        if(obj.Receipt != null && obj.Receipt != "") { ProtoWriter.WriteFieldHeader(4, WireType.String, writer); ProtoWriter.WriteString(obj.Receipt, writer); }
        if(obj.Signature != null && obj.Signature != "") { ProtoWriter.WriteFieldHeader(5, WireType.String, writer); ProtoWriter.WriteString(obj.Signature, writer); }
        if(obj.StorePlatform != Protos.StorePlatform.DEV) { WriteEnum(7, obj.StorePlatform, writer); }
        if(obj.StoreVersion != null && obj.StoreVersion != "") { ProtoWriter.WriteFieldHeader(8, WireType.String, writer); ProtoWriter.WriteString(obj.StoreVersion, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.StoreTransactionRequest Read(Protos.StoreTransactionRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.StoreTransactionRequest();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.ItemId = reader.ReadString(); break;
                case 2: obj.PaymentCurrency = reader.ReadInt32(); break;
                case 4: obj.Receipt = reader.ReadString(); break;
                case 5: obj.Signature = reader.ReadString(); break;
                case 7: obj.StorePlatform = ReadEnum<Protos.StorePlatform>(reader); break;
                case 8: obj.StoreVersion = reader.ReadString(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.StoreTransactionResponse obj, ProtoWriter writer) {
        if(obj.Inventory != null) { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.Inventory, writer); Write(obj.Inventory, writer); ProtoWriter.EndSubItem(token, writer); }
        if(obj.PurchasedResult != null) { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.PurchasedResult, writer); Write(obj.PurchasedResult, writer); ProtoWriter.EndSubItem(token, writer); }
        foreach(Protos.Achievement item in obj.Achievement) { ProtoWriter.WriteFieldHeader(3, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        foreach(Protos.GalleryEntry item in obj.GalleryEntry) { ProtoWriter.WriteFieldHeader(4, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        if(obj.AmountSpent != 0) { ProtoWriter.WriteFieldHeader(5, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.AmountSpent, writer); }
        if(obj.Store != null) { ProtoWriter.WriteFieldHeader(6, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.Store, writer); Write(obj.Store, writer); ProtoWriter.EndSubItem(token, writer); }
        if(obj.CurrentServerTime != 0L) { ProtoWriter.WriteFieldHeader(7, WireType.Variant, writer); ProtoWriter.WriteInt64(obj.CurrentServerTime, writer); }
        if(obj.StaminaFullTime != 0L) { ProtoWriter.WriteFieldHeader(8, WireType.Variant, writer); ProtoWriter.WriteInt64(obj.StaminaFullTime, writer); }
        if(obj.EnergyFullTime != 0L) { ProtoWriter.WriteFieldHeader(9, WireType.Variant, writer); ProtoWriter.WriteInt64(obj.EnergyFullTime, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.StoreTransactionResponse Read(Protos.StoreTransactionResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.StoreTransactionResponse();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Inventory = Read(obj.Inventory, reader); ProtoReader.EndSubItem(token, reader); } break;
                case 2: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.PurchasedResult = Read(obj.PurchasedResult, reader); ProtoReader.EndSubItem(token, reader); } break;
                case 3: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Achievement.Add(Read((Protos.Achievement)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 4: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.GalleryEntry.Add(Read((Protos.GalleryEntry)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 5: obj.AmountSpent = reader.ReadInt32(); break;
                case 6: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Store = Read(obj.Store, reader); ProtoReader.EndSubItem(token, reader); } break;
                case 7: obj.CurrentServerTime = reader.ReadInt64(); break;
                case 8: obj.StaminaFullTime = reader.ReadInt64(); break;
                case 9: obj.EnergyFullTime = reader.ReadInt64(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.Target obj, ProtoWriter writer) {
        if(obj.TargetUnitId != null && obj.TargetUnitId != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.TargetUnitId, writer); }
        if(obj.HealthDelta != 0) { ProtoWriter.WriteFieldHeader(2, WireType.SignedVariant, writer); ProtoWriter.WriteInt32(obj.HealthDelta, writer); }
        if(obj.PowerDelta != 0) { ProtoWriter.WriteFieldHeader(3, WireType.SignedVariant, writer); ProtoWriter.WriteInt32(obj.PowerDelta, writer); }
        if(obj.InitiativeDelta != 0) { ProtoWriter.WriteFieldHeader(4, WireType.SignedVariant, writer); ProtoWriter.WriteInt32(obj.InitiativeDelta, writer); }
        if(obj.HealthFactionDelta != 0) { ProtoWriter.WriteFieldHeader(5, WireType.SignedVariant, writer); ProtoWriter.WriteInt32(obj.HealthFactionDelta, writer); }
        foreach(Protos.Rune item in obj.Rune) { ProtoWriter.WriteFieldHeader(6, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.Target Read(Protos.Target obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.Target();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.TargetUnitId = reader.ReadString(); break;
                case 2: reader.Hint(WireType.SignedVariant); obj.HealthDelta = reader.ReadInt32(); break;
                case 3: reader.Hint(WireType.SignedVariant); obj.PowerDelta = reader.ReadInt32(); break;
                case 4: reader.Hint(WireType.SignedVariant); obj.InitiativeDelta = reader.ReadInt32(); break;
                case 5: reader.Hint(WireType.SignedVariant); obj.HealthFactionDelta = reader.ReadInt32(); break;
                case 6: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Rune.Add(Read((Protos.Rune)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.TutorialMessage obj, ProtoWriter writer) {
        if(obj.Id != null && obj.Id != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.Id, writer); }
        if(obj.Title != null && obj.Title != "") { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); ProtoWriter.WriteString(obj.Title, writer); }
        if(obj.Message != null && obj.Message != "") { ProtoWriter.WriteFieldHeader(3, WireType.String, writer); ProtoWriter.WriteString(obj.Message, writer); }
        if(obj.Submessage != null && obj.Submessage != "") { ProtoWriter.WriteFieldHeader(4, WireType.String, writer); ProtoWriter.WriteString(obj.Submessage, writer); }
        if(obj.Icon != null && obj.Icon != "") { ProtoWriter.WriteFieldHeader(5, WireType.String, writer); ProtoWriter.WriteString(obj.Icon, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.TutorialMessage Read(Protos.TutorialMessage obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.TutorialMessage();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.Id = reader.ReadString(); break;
                case 2: obj.Title = reader.ReadString(); break;
                case 3: obj.Message = reader.ReadString(); break;
                case 4: obj.Submessage = reader.ReadString(); break;
                case 5: obj.Icon = reader.ReadString(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.Unit obj, ProtoWriter writer) {
        if(obj.Id != null && obj.Id != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.Id, writer); }
        if(obj.DefinitionId != 0) { ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.DefinitionId, writer); }
        if(obj.Xp != 0) { ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.Xp, writer); }
        if(obj.Level != 0) { ProtoWriter.WriteFieldHeader(4, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.Level, writer); }
        if(obj.Power != 0) { ProtoWriter.WriteFieldHeader(5, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.Power, writer); }
        if(obj.Health != 0) { ProtoWriter.WriteFieldHeader(6, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.Health, writer); }
        if(obj.CurrentLevelXp != 0) { ProtoWriter.WriteFieldHeader(7, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.CurrentLevelXp, writer); }
        if(obj.NextLevelXp != 0) { ProtoWriter.WriteFieldHeader(8, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.NextLevelXp, writer); }
        if(obj.TrainingXp != 0) { ProtoWriter.WriteFieldHeader(9, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.TrainingXp, writer); }
        if(obj.TrainingLevel != 0) { ProtoWriter.WriteFieldHeader(10, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.TrainingLevel, writer); }
        if(obj.TrainingCurrentLevelXp != 0) { ProtoWriter.WriteFieldHeader(11, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.TrainingCurrentLevelXp, writer); }
        if(obj.TrainingNextLevelXp != 0) { ProtoWriter.WriteFieldHeader(12, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.TrainingNextLevelXp, writer); }
        if(obj.BattleMaxHealth != 0) { ProtoWriter.WriteFieldHeader(13, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.BattleMaxHealth, writer); }
        if(obj.IsBoss != false) { ProtoWriter.WriteFieldHeader(14, WireType.Variant, writer); ProtoWriter.WriteBoolean(obj.IsBoss, writer); }
        if(obj.PreBonusXp != 0) { ProtoWriter.WriteFieldHeader(15, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.PreBonusXp, writer); }
        if(obj.PreBonusLevel != 0) { ProtoWriter.WriteFieldHeader(16, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.PreBonusLevel, writer); }
        if(obj.PreBonusCurrentLevelXp != 0) { ProtoWriter.WriteFieldHeader(17, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.PreBonusCurrentLevelXp, writer); }
        if(obj.PreBonusNextLevelXp != 0) { ProtoWriter.WriteFieldHeader(18, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.PreBonusNextLevelXp, writer); }
        if(obj.CreatedTimeUtc != 0L) { ProtoWriter.WriteFieldHeader(19, WireType.Variant, writer); ProtoWriter.WriteInt64(obj.CreatedTimeUtc, writer); }
        if(obj.ConsumeXp != 0) { ProtoWriter.WriteFieldHeader(20, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.ConsumeXp, writer); }
        if(obj.ConsumeLevel != 0) { ProtoWriter.WriteFieldHeader(21, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.ConsumeLevel, writer); }
        if(obj.CritChance != 0) { ProtoWriter.WriteFieldHeader(22, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.CritChance, writer); }
        if(obj.FortificationSlotsUnlocked != 0) { ProtoWriter.WriteFieldHeader(23, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.FortificationSlotsUnlocked, writer); }
        foreach(Protos.FortifySlot item in obj.FortifySlot) { ProtoWriter.WriteFieldHeader(24, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        foreach(Protos.Gear item in obj.GearSlot) { ProtoWriter.WriteFieldHeader(25, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        if(obj.PrestigeGearUnlocked != false) { ProtoWriter.WriteFieldHeader(26, WireType.Variant, writer); ProtoWriter.WriteBoolean(obj.PrestigeGearUnlocked, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.Unit Read(Protos.Unit obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.Unit();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.Id = reader.ReadString(); break;
                case 2: obj.DefinitionId = reader.ReadInt32(); break;
                case 3: obj.Xp = reader.ReadInt32(); break;
                case 4: obj.Level = reader.ReadInt32(); break;
                case 5: obj.Power = reader.ReadInt32(); break;
                case 6: obj.Health = reader.ReadInt32(); break;
                case 7: obj.CurrentLevelXp = reader.ReadInt32(); break;
                case 8: obj.NextLevelXp = reader.ReadInt32(); break;
                case 9: obj.TrainingXp = reader.ReadInt32(); break;
                case 10: obj.TrainingLevel = reader.ReadInt32(); break;
                case 11: obj.TrainingCurrentLevelXp = reader.ReadInt32(); break;
                case 12: obj.TrainingNextLevelXp = reader.ReadInt32(); break;
                case 13: obj.BattleMaxHealth = reader.ReadInt32(); break;
                case 14: obj.IsBoss = reader.ReadBoolean(); break;
                case 15: obj.PreBonusXp = reader.ReadInt32(); break;
                case 16: obj.PreBonusLevel = reader.ReadInt32(); break;
                case 17: obj.PreBonusCurrentLevelXp = reader.ReadInt32(); break;
                case 18: obj.PreBonusNextLevelXp = reader.ReadInt32(); break;
                case 19: obj.CreatedTimeUtc = reader.ReadInt64(); break;
                case 20: obj.ConsumeXp = reader.ReadInt32(); break;
                case 21: obj.ConsumeLevel = reader.ReadInt32(); break;
                case 22: obj.CritChance = reader.ReadInt32(); break;
                case 23: obj.FortificationSlotsUnlocked = reader.ReadInt32(); break;
                case 24: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.FortifySlot.Add(Read((Protos.FortifySlot)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 25: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.GearSlot.Add(Read((Protos.Gear)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 26: obj.PrestigeGearUnlocked = reader.ReadBoolean(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.UnitBattleData obj, ProtoWriter writer) {
        if(obj.Id != null && obj.Id != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.Id, writer); }
        if(obj.Enemy != false) { ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer); ProtoWriter.WriteBoolean(obj.Enemy, writer); }
        if(obj.Squad != 0) { ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.Squad, writer); }
        if(obj.Power != 0) { ProtoWriter.WriteFieldHeader(4, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.Power, writer); }
        if(obj.Health != 0) { ProtoWriter.WriteFieldHeader(5, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.Health, writer); }
        if(obj.MaxHealth != 0) { ProtoWriter.WriteFieldHeader(6, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.MaxHealth, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.UnitBattleData Read(Protos.UnitBattleData obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.UnitBattleData();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.Id = reader.ReadString(); break;
                case 2: obj.Enemy = reader.ReadBoolean(); break;
                case 3: obj.Squad = reader.ReadInt32(); break;
                case 4: obj.Power = reader.ReadInt32(); break;
                case 5: obj.Health = reader.ReadInt32(); break;
                case 6: obj.MaxHealth = reader.ReadInt32(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.UnitDef obj, ProtoWriter writer) {
        if(obj.Id != 0) { ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.Id, writer); }
        if(obj.Name != null && obj.Name != "") { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); ProtoWriter.WriteString(obj.Name, writer); }
        if(obj.Rarity != 0) { ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.Rarity, writer); }
        if(obj.ThumbImage != null && obj.ThumbImage != "") { ProtoWriter.WriteFieldHeader(4, WireType.String, writer); ProtoWriter.WriteString(obj.ThumbImage, writer); }
        if(obj.UnitPrefab != null && obj.UnitPrefab != "") { ProtoWriter.WriteFieldHeader(5, WireType.String, writer); ProtoWriter.WriteString(obj.UnitPrefab, writer); }
        if(obj.PromotionLevel != 0) { ProtoWriter.WriteFieldHeader(6, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.PromotionLevel, writer); }
        if(obj.MaxPromotionLevel != 0) { ProtoWriter.WriteFieldHeader(7, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.MaxPromotionLevel, writer); }
        if(obj.PromoteTo != 0) { ProtoWriter.WriteFieldHeader(8, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.PromoteTo, writer); }
        if(obj.PromoteGroup != 0) { ProtoWriter.WriteFieldHeader(9, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.PromoteGroup, writer); }
        if(obj.MaxLevel != 0) { ProtoWriter.WriteFieldHeader(10, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.MaxLevel, writer); }
        if(obj.BaseHealth != 0) { ProtoWriter.WriteFieldHeader(11, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.BaseHealth, writer); }
        if(obj.BasePower != 0) { ProtoWriter.WriteFieldHeader(12, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.BasePower, writer); }
        if(obj.MaxTrainingLevel != 0) { ProtoWriter.WriteFieldHeader(13, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.MaxTrainingLevel, writer); }
        if(obj.TrainingXpWorth != 0) { ProtoWriter.WriteFieldHeader(14, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.TrainingXpWorth, writer); }
        if(obj.AbilityDescription != null && obj.AbilityDescription != "") { ProtoWriter.WriteFieldHeader(15, WireType.String, writer); ProtoWriter.WriteString(obj.AbilityDescription, writer); }
        if(obj.Giant != false) { ProtoWriter.WriteFieldHeader(16, WireType.Variant, writer); ProtoWriter.WriteBoolean(obj.Giant, writer); }
        if(obj.Role != 0) { ProtoWriter.WriteFieldHeader(17, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.Role, writer); }
        if(obj.Initiative != Protos.Initiative.SLOW) { WriteEnum(18, obj.Initiative, writer); }
        if(obj.Faction != 0) { ProtoWriter.WriteFieldHeader(19, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.Faction, writer); }
        if(obj.FactionFormationBonus != 0F) { ProtoWriter.WriteFieldHeader(20, WireType.Fixed32, writer); ProtoWriter.WriteSingle(obj.FactionFormationBonus, writer); }
        if(obj.FactionPrefab != null && obj.FactionPrefab != "") { ProtoWriter.WriteFieldHeader(21, WireType.String, writer); ProtoWriter.WriteString(obj.FactionPrefab, writer); }
        if(obj.BasePrefab != null && obj.BasePrefab != "") { ProtoWriter.WriteFieldHeader(22, WireType.String, writer); ProtoWriter.WriteString(obj.BasePrefab, writer); }
        if(obj.NumGearSlots != 0) { ProtoWriter.WriteFieldHeader(23, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.NumGearSlots, writer); }
        if(obj.EvoUpgradeId != null && obj.EvoUpgradeId != "") { ProtoWriter.WriteFieldHeader(24, WireType.String, writer); ProtoWriter.WriteString(obj.EvoUpgradeId, writer); }
        if(obj.HasPrestigeSlot != false) { ProtoWriter.WriteFieldHeader(25, WireType.Variant, writer); ProtoWriter.WriteBoolean(obj.HasPrestigeSlot, writer); }
        foreach(string item in obj.Groups) { ProtoWriter.WriteFieldHeader(26, WireType.String, writer); ProtoWriter.WriteString(item, writer); }
        foreach(string item in obj.Specialties) { ProtoWriter.WriteFieldHeader(27, WireType.String, writer); ProtoWriter.WriteString(item, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.UnitDef Read(Protos.UnitDef obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.UnitDef();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.Id = reader.ReadInt32(); break;
                case 2: obj.Name = reader.ReadString(); break;
                case 3: obj.Rarity = reader.ReadInt32(); break;
                case 4: obj.ThumbImage = reader.ReadString(); break;
                case 5: obj.UnitPrefab = reader.ReadString(); break;
                case 6: obj.PromotionLevel = reader.ReadInt32(); break;
                case 7: obj.MaxPromotionLevel = reader.ReadInt32(); break;
                case 8: obj.PromoteTo = reader.ReadInt32(); break;
                case 9: obj.PromoteGroup = reader.ReadInt32(); break;
                case 10: obj.MaxLevel = reader.ReadInt32(); break;
                case 11: obj.BaseHealth = reader.ReadInt32(); break;
                case 12: obj.BasePower = reader.ReadInt32(); break;
                case 13: obj.MaxTrainingLevel = reader.ReadInt32(); break;
                case 14: obj.TrainingXpWorth = reader.ReadInt32(); break;
                case 15: obj.AbilityDescription = reader.ReadString(); break;
                case 16: obj.Giant = reader.ReadBoolean(); break;
                case 17: obj.Role = reader.ReadInt32(); break;
                case 18: obj.Initiative = ReadEnum<Protos.Initiative>(reader); break;
                case 19: obj.Faction = reader.ReadInt32(); break;
                case 20: obj.FactionFormationBonus = reader.ReadSingle(); break;
                case 21: obj.FactionPrefab = reader.ReadString(); break;
                case 22: obj.BasePrefab = reader.ReadString(); break;
                case 23: obj.NumGearSlots = reader.ReadInt32(); break;
                case 24: obj.EvoUpgradeId = reader.ReadString(); break;
                case 25: obj.HasPrestigeSlot = reader.ReadBoolean(); break;
                case 26: obj.Groups.Add(reader.ReadString()); break;
                case 27: obj.Specialties.Add(reader.ReadString()); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.UnitEquippedRune obj, ProtoWriter writer) {
        if(obj.UnitId != null && obj.UnitId != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.UnitId, writer); }
        if(obj.BuffType != null && obj.BuffType != "") { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); ProtoWriter.WriteString(obj.BuffType, writer); }
        if(obj.BuffValue != 0) { ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.BuffValue, writer); }
        if(obj.Icon != null && obj.Icon != "") { ProtoWriter.WriteFieldHeader(4, WireType.String, writer); ProtoWriter.WriteString(obj.Icon, writer); }
        if(obj.BuffTypeIcon != null && obj.BuffTypeIcon != "") { ProtoWriter.WriteFieldHeader(5, WireType.String, writer); ProtoWriter.WriteString(obj.BuffTypeIcon, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.UnitEquippedRune Read(Protos.UnitEquippedRune obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.UnitEquippedRune();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.UnitId = reader.ReadString(); break;
                case 2: obj.BuffType = reader.ReadString(); break;
                case 3: obj.BuffValue = reader.ReadInt32(); break;
                case 4: obj.Icon = reader.ReadString(); break;
                case 5: obj.BuffTypeIcon = reader.ReadString(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.UnlockFullCodexRequest obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.UnlockFullCodexRequest Read(Protos.UnlockFullCodexRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.UnlockFullCodexRequest();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.UnlockFullCodexResponse obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.UnlockFullCodexResponse Read(Protos.UnlockFullCodexResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.UnlockFullCodexResponse();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.UnlockNexusEventRequest obj, ProtoWriter writer) {
        if(obj.NexusEventId != null && obj.NexusEventId != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.NexusEventId, writer); }
        if(obj.InvItemId != 0) { ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.InvItemId, writer); }
        if(obj.InvItemQty != 0) { ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.InvItemQty, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.UnlockNexusEventRequest Read(Protos.UnlockNexusEventRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.UnlockNexusEventRequest();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.NexusEventId = reader.ReadString(); break;
                case 2: obj.InvItemId = reader.ReadInt32(); break;
                case 3: obj.InvItemQty = reader.ReadInt32(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.UnlockNexusEventResponse obj, ProtoWriter writer) {
        if(obj.NexusEventId != null && obj.NexusEventId != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.NexusEventId, writer); }
        if(obj.TimeUnlockedUnixTime != 0L) { ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer); ProtoWriter.WriteInt64(obj.TimeUnlockedUnixTime, writer); }
        if(obj.InvItemId != 0) { ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.InvItemId, writer); }
        if(obj.InvItemQty != 0) { ProtoWriter.WriteFieldHeader(4, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.InvItemQty, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.UnlockNexusEventResponse Read(Protos.UnlockNexusEventResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.UnlockNexusEventResponse();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.NexusEventId = reader.ReadString(); break;
                case 2: obj.TimeUnlockedUnixTime = reader.ReadInt64(); break;
                case 3: obj.InvItemId = reader.ReadInt32(); break;
                case 4: obj.InvItemQty = reader.ReadInt32(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.UpdateFtueStateRequest obj, ProtoWriter writer) {
        if(obj.FtueCompleteFortify != false) { ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer); ProtoWriter.WriteBoolean(obj.FtueCompleteFortify, writer); }
        if(obj.FtueCompleteConsume != false) { ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer); ProtoWriter.WriteBoolean(obj.FtueCompleteConsume, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.UpdateFtueStateRequest Read(Protos.UpdateFtueStateRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.UpdateFtueStateRequest();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.FtueCompleteFortify = reader.ReadBoolean(); break;
                case 2: obj.FtueCompleteConsume = reader.ReadBoolean(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.UpdateFtueStateResponse obj, ProtoWriter writer) {
        foreach(Protos.Achievement item in obj.Achievement) { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        if(obj.FtueCompleteReward != null) { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.FtueCompleteReward, writer); Write(obj.FtueCompleteReward, writer); ProtoWriter.EndSubItem(token, writer); }
        foreach(Protos.GalleryEntry item in obj.GalleryEntry) { ProtoWriter.WriteFieldHeader(3, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.UpdateFtueStateResponse Read(Protos.UpdateFtueStateResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.UpdateFtueStateResponse();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Achievement.Add(Read((Protos.Achievement)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 2: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.FtueCompleteReward = Read(obj.FtueCompleteReward, reader); ProtoReader.EndSubItem(token, reader); } break;
                case 3: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.GalleryEntry.Add(Read((Protos.GalleryEntry)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.UpdateSquadRequest obj, ProtoWriter writer) {
        foreach(Protos.Squad item in obj.Squad) { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.UpdateSquadRequest Read(Protos.UpdateSquadRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.UpdateSquadRequest();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Squad.Add(Read((Protos.Squad)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.UpdateSquadResponse obj, ProtoWriter writer) {
        foreach(Protos.Achievement item in obj.Achievement) { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.UpdateSquadResponse Read(Protos.UpdateSquadResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.UpdateSquadResponse();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Achievement.Add(Read((Protos.Achievement)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.Voucher obj, ProtoWriter writer) {
        if(obj.InventoryName != null && obj.InventoryName != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.InventoryName, writer); }
        if(obj.InventoryId != 0) { ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.InventoryId, writer); }
        if(obj.SmallIcon != null && obj.SmallIcon != "") { ProtoWriter.WriteFieldHeader(3, WireType.String, writer); ProtoWriter.WriteString(obj.SmallIcon, writer); }
        if(obj.LargeIcon != null && obj.LargeIcon != "") { ProtoWriter.WriteFieldHeader(4, WireType.String, writer); ProtoWriter.WriteString(obj.LargeIcon, writer); }
        if(obj.InsufficientFundsTitleLocKey != null && obj.InsufficientFundsTitleLocKey != "") { ProtoWriter.WriteFieldHeader(5, WireType.String, writer); ProtoWriter.WriteString(obj.InsufficientFundsTitleLocKey, writer); }
        if(obj.InsufficientFundsMessageLocKey != null && obj.InsufficientFundsMessageLocKey != "") { ProtoWriter.WriteFieldHeader(6, WireType.String, writer); ProtoWriter.WriteString(obj.InsufficientFundsMessageLocKey, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.Voucher Read(Protos.Voucher obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.Voucher();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.InventoryName = reader.ReadString(); break;
                case 2: obj.InventoryId = reader.ReadInt32(); break;
                case 3: obj.SmallIcon = reader.ReadString(); break;
                case 4: obj.LargeIcon = reader.ReadString(); break;
                case 5: obj.InsufficientFundsTitleLocKey = reader.ReadString(); break;
                case 6: obj.InsufficientFundsMessageLocKey = reader.ReadString(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.XpTable obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.XpTable Read(Protos.XpTable obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.XpTable();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.XpTableRow obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.XpTableRow Read(Protos.XpTableRow obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.XpTableRow();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.AchievementRequest obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.AchievementRequest Read(Protos.AchievementRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.AchievementRequest();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.AssignGearRequest obj, ProtoWriter writer) {
        if(obj.UnitId != null && obj.UnitId != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.UnitId, writer); }
        if(obj.GearId != null && obj.GearId != "") { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); ProtoWriter.WriteString(obj.GearId, writer); }
        if(obj.UnitGearSlot != 0) { ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.UnitGearSlot, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.AssignGearRequest Read(Protos.AssignGearRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.AssignGearRequest();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.UnitId = reader.ReadString(); break;
                case 2: obj.GearId = reader.ReadString(); break;
                case 3: obj.UnitGearSlot = reader.ReadInt32(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.AssignGearResponse obj, ProtoWriter writer) {
        if(obj.ResponseCode != global::GearResponseCode.RESPONSE_SUCCESS) { WriteEnum(1, obj.ResponseCode, writer); }
        if(obj.Unit != null) { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.Unit, writer); Write(obj.Unit, writer); ProtoWriter.EndSubItem(token, writer); }
        if(obj.GearUsed != null && obj.GearUsed != "") { ProtoWriter.WriteFieldHeader(3, WireType.String, writer); ProtoWriter.WriteString(obj.GearUsed, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.AssignGearResponse Read(Protos.AssignGearResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.AssignGearResponse();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.ResponseCode = ReadEnum<global::GearResponseCode>(reader); break;
                case 2: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Unit = Read(obj.Unit, reader); ProtoReader.EndSubItem(token, reader); } break;
                case 3: obj.GearUsed = reader.ReadString(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.BurstlyRequest obj, ProtoWriter writer) {
        if(obj.EventType != Protos.EventType.OPENOFFERWALL) { WriteEnum(1, obj.EventType, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.BurstlyRequest Read(Protos.BurstlyRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.BurstlyRequest();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.EventType = ReadEnum<Protos.EventType>(reader); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.BurstlyResponse obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.BurstlyResponse Read(Protos.BurstlyResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.BurstlyResponse();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.BuyPrestigeSlotRequest obj, ProtoWriter writer) {
        if(obj.UnitId != null && obj.UnitId != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.UnitId, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.BuyPrestigeSlotRequest Read(Protos.BuyPrestigeSlotRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.BuyPrestigeSlotRequest();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.UnitId = reader.ReadString(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.BuyPrestigeSlotResponse obj, ProtoWriter writer) {
        if(obj.ResponseCode != Protos.PrestigeSlotCode.SUCCESS) { WriteEnum(1, obj.ResponseCode, writer); }
        if(obj.Unit != null) { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.Unit, writer); Write(obj.Unit, writer); ProtoWriter.EndSubItem(token, writer); }
        if(obj.GemCost != 0) { ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.GemCost, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.BuyPrestigeSlotResponse Read(Protos.BuyPrestigeSlotResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.BuyPrestigeSlotResponse();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.ResponseCode = ReadEnum<Protos.PrestigeSlotCode>(reader); break;
                case 2: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Unit = Read(obj.Unit, reader); ProtoReader.EndSubItem(token, reader); } break;
                case 3: obj.GemCost = reader.ReadInt32(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.BuySquadPrestigeRuneRequest obj, ProtoWriter writer) {
        if(obj.SquadIndex != 0) { ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.SquadIndex, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.BuySquadPrestigeRuneRequest Read(Protos.BuySquadPrestigeRuneRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.BuySquadPrestigeRuneRequest();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.SquadIndex = reader.ReadInt32(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.BuySquadPrestigeRuneResponse obj, ProtoWriter writer) {
        if(obj.ResponseCode != Protos.PrestigeSlotCode.SUCCESS) { WriteEnum(1, obj.ResponseCode, writer); }
        if(obj.GemCost != 0) { ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.GemCost, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.BuySquadPrestigeRuneResponse Read(Protos.BuySquadPrestigeRuneResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.BuySquadPrestigeRuneResponse();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.ResponseCode = ReadEnum<Protos.PrestigeSlotCode>(reader); break;
                case 2: obj.GemCost = reader.ReadInt32(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.DisplayItemType value, ProtoWriter writer) {
        WriteEnum(1, value, writer);
    }

    static Protos.DisplayItemType Read(Protos.DisplayItemType value, ProtoReader reader) {
        return ReadEnum<Protos.DisplayItemType>(reader);
    }

    static void Write(Protos.EventType value, ProtoWriter writer) {
        WriteEnum(1, value, writer);
    }

    static Protos.EventType Read(Protos.EventType value, ProtoReader reader) {
        return ReadEnum<Protos.EventType>(reader);
    }

    static void Write(Protos.EvoUpgradeUnitRequest obj, ProtoWriter writer) {
        if(obj.UnitId != null && obj.UnitId != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.UnitId, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.EvoUpgradeUnitRequest Read(Protos.EvoUpgradeUnitRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.EvoUpgradeUnitRequest();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.UnitId = reader.ReadString(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.EvoUpgradeUnitResponse obj, ProtoWriter writer) {
        foreach(Protos.GalleryEntry item in obj.GalleryEntry) { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        foreach(Protos.Achievement item in obj.Achievement) { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        if(obj.Unit != null) { ProtoWriter.WriteFieldHeader(3, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.Unit, writer); Write(obj.Unit, writer); ProtoWriter.EndSubItem(token, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.EvoUpgradeUnitResponse Read(Protos.EvoUpgradeUnitResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.EvoUpgradeUnitResponse();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.GalleryEntry.Add(Read((Protos.GalleryEntry)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 2: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Achievement.Add(Read((Protos.Achievement)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 3: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Unit = Read(obj.Unit, reader); ProtoReader.EndSubItem(token, reader); } break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.GameEvent obj, ProtoWriter writer) {
        if(obj.Id != null && obj.Id != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.Id, writer); }
        if(obj.TitleKey != null && obj.TitleKey != "") { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); ProtoWriter.WriteString(obj.TitleKey, writer); }
        if(obj.DescriptionKey != null && obj.DescriptionKey != "") { ProtoWriter.WriteFieldHeader(3, WireType.String, writer); ProtoWriter.WriteString(obj.DescriptionKey, writer); }
        if(obj.TextureKey != null && obj.TextureKey != "") { ProtoWriter.WriteFieldHeader(4, WireType.String, writer); ProtoWriter.WriteString(obj.TextureKey, writer); }
        if(obj.StartTime != 0L) { ProtoWriter.WriteFieldHeader(5, WireType.Variant, writer); ProtoWriter.WriteInt64(obj.StartTime, writer); }
        if(obj.EndTime != 0L) { ProtoWriter.WriteFieldHeader(6, WireType.Variant, writer); ProtoWriter.WriteInt64(obj.EndTime, writer); }
        foreach(Protos.GameEventAward item in obj.EventAward) { ProtoWriter.WriteFieldHeader(7, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        foreach(Protos.BattleEnvironment item in obj.BattleEnvironment) { ProtoWriter.WriteFieldHeader(8, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        foreach(Protos.LoadingScreen item in obj.LoadingScreen) { ProtoWriter.WriteFieldHeader(9, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        if(obj.GameChangerType != 0) { ProtoWriter.WriteFieldHeader(10, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.GameChangerType, writer); }
        if(obj.GameChangerValue != null && obj.GameChangerValue != "") { ProtoWriter.WriteFieldHeader(11, WireType.String, writer); ProtoWriter.WriteString(obj.GameChangerValue, writer); }
        if(obj.Banners != 0) { ProtoWriter.WriteFieldHeader(12, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.Banners, writer); }
        if(obj.MaxBanners != 0) { ProtoWriter.WriteFieldHeader(13, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.MaxBanners, writer); }
        if(obj.FinalRank != 0) { ProtoWriter.WriteFieldHeader(14, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.FinalRank, writer); }
        if(obj.FinalLeaderboardSize != 0) { ProtoWriter.WriteFieldHeader(15, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.FinalLeaderboardSize, writer); }
        if(obj.ClaimedReward != false) { ProtoWriter.WriteFieldHeader(16, WireType.Variant, writer); ProtoWriter.WriteBoolean(obj.ClaimedReward, writer); }
        foreach(Protos.GameEventAward item in obj.RankedEventAward) { ProtoWriter.WriteFieldHeader(17, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        if(obj.EventInstructionsKey != null && obj.EventInstructionsKey != "") { ProtoWriter.WriteFieldHeader(18, WireType.String, writer); ProtoWriter.WriteString(obj.EventInstructionsKey, writer); }
        if(obj.PlayerRank != null) { ProtoWriter.WriteFieldHeader(19, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.PlayerRank, writer); Write(obj.PlayerRank, writer); ProtoWriter.EndSubItem(token, writer); }
        if(obj.Completed != false) { ProtoWriter.WriteFieldHeader(20, WireType.Variant, writer); ProtoWriter.WriteBoolean(obj.Completed, writer); }
        if(obj.RewardColumnsToDisplay != 0) { ProtoWriter.WriteFieldHeader(21, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.RewardColumnsToDisplay, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.GameEvent Read(Protos.GameEvent obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.GameEvent();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.Id = reader.ReadString(); break;
                case 2: obj.TitleKey = reader.ReadString(); break;
                case 3: obj.DescriptionKey = reader.ReadString(); break;
                case 4: obj.TextureKey = reader.ReadString(); break;
                case 5: obj.StartTime = reader.ReadInt64(); break;
                case 6: obj.EndTime = reader.ReadInt64(); break;
                case 7: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.EventAward.Add(Read((Protos.GameEventAward)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 8: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.BattleEnvironment.Add(Read((Protos.BattleEnvironment)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 9: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.LoadingScreen.Add(Read((Protos.LoadingScreen)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 10: obj.GameChangerType = reader.ReadInt32(); break;
                case 11: obj.GameChangerValue = reader.ReadString(); break;
                case 12: obj.Banners = reader.ReadInt32(); break;
                case 13: obj.MaxBanners = reader.ReadInt32(); break;
                case 14: obj.FinalRank = reader.ReadInt32(); break;
                case 15: obj.FinalLeaderboardSize = reader.ReadInt32(); break;
                case 16: obj.ClaimedReward = reader.ReadBoolean(); break;
                case 17: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.RankedEventAward.Add(Read((Protos.GameEventAward)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 18: obj.EventInstructionsKey = reader.ReadString(); break;
                case 19: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.PlayerRank = Read(obj.PlayerRank, reader); ProtoReader.EndSubItem(token, reader); } break;
                case 20: obj.Completed = reader.ReadBoolean(); break;
                case 21: obj.RewardColumnsToDisplay = reader.ReadInt32(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.GameEventAward obj, ProtoWriter writer) {
        if(obj.Banners != 0) { ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.Banners, writer); }
        if(obj.InventoryDelta != null) { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.InventoryDelta, writer); Write(obj.InventoryDelta, writer); ProtoWriter.EndSubItem(token, writer); }
        foreach(int item in obj.UnitRarityPreview) { ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer); ProtoWriter.WriteInt32(item, writer); }
        foreach(int item in obj.RuneRarityPreview) { ProtoWriter.WriteFieldHeader(4, WireType.Variant, writer); ProtoWriter.WriteInt32(item, writer); }
        if(obj.XpGain != 0) { ProtoWriter.WriteFieldHeader(5, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.XpGain, writer); }
        if(obj.TrophyGain != 0) { ProtoWriter.WriteFieldHeader(6, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.TrophyGain, writer); }
        if(obj.Rank != 0) { ProtoWriter.WriteFieldHeader(7, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.Rank, writer); }
        if(obj.TitleKey != null && obj.TitleKey != "") { ProtoWriter.WriteFieldHeader(8, WireType.String, writer); ProtoWriter.WriteString(obj.TitleKey, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.GameEventAward Read(Protos.GameEventAward obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.GameEventAward();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.Banners = reader.ReadInt32(); break;
                case 2: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.InventoryDelta = Read(obj.InventoryDelta, reader); ProtoReader.EndSubItem(token, reader); } break;
                case 3: ReadRepeated(obj.UnitRarityPreview, WireType.Variant, r => r.ReadInt32(), reader); break;
                case 4: ReadRepeated(obj.RuneRarityPreview, WireType.Variant, r => r.ReadInt32(), reader); break;
                case 5: obj.XpGain = reader.ReadInt32(); break;
                case 6: obj.TrophyGain = reader.ReadInt32(); break;
                case 7: obj.Rank = reader.ReadInt32(); break;
                case 8: obj.TitleKey = reader.ReadString(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.GameEventType value, ProtoWriter writer) {
        WriteEnum(1, value, writer);
    }

    static Protos.GameEventType Read(Protos.GameEventType value, ProtoReader reader) {
        return ReadEnum<Protos.GameEventType>(reader);
    }

    static void Write(Protos.GearDef obj, ProtoWriter writer) {
        if(obj.Id != null && obj.Id != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.Id, writer); }
        if(obj.Icon != null && obj.Icon != "") { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); ProtoWriter.WriteString(obj.Icon, writer); }
        if(obj.Title != null && obj.Title != "") { ProtoWriter.WriteFieldHeader(3, WireType.String, writer); ProtoWriter.WriteString(obj.Title, writer); }
        if(obj.Description != null && obj.Description != "") { ProtoWriter.WriteFieldHeader(4, WireType.String, writer); ProtoWriter.WriteString(obj.Description, writer); }
        if(obj.Rarity != 0) { ProtoWriter.WriteFieldHeader(5, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.Rarity, writer); }
        foreach(string item in obj.RuneKeys) { ProtoWriter.WriteFieldHeader(6, WireType.String, writer); ProtoWriter.WriteString(item, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.GearDef Read(Protos.GearDef obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.GearDef();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.Id = reader.ReadString(); break;
                case 2: obj.Icon = reader.ReadString(); break;
                case 3: obj.Title = reader.ReadString(); break;
                case 4: obj.Description = reader.ReadString(); break;
                case 5: obj.Rarity = reader.ReadInt32(); break;
                case 6: obj.RuneKeys.Add(reader.ReadString()); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.Gear obj, ProtoWriter writer) {
        if(obj.GearDefId != null && obj.GearDefId != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.GearDefId, writer); }
        if(obj.GearId != null && obj.GearId != "") { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); ProtoWriter.WriteString(obj.GearId, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.Gear Read(Protos.Gear obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.Gear();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.GearDefId = reader.ReadString(); break;
                case 2: obj.GearId = reader.ReadString(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(global::GearResponseCode value, ProtoWriter writer) {
        WriteEnum(1, value, writer);
    }

    static global::GearResponseCode Read(global::GearResponseCode value, ProtoReader reader) {
        return ReadEnum<global::GearResponseCode>(reader);
    }

    static void Write(Protos.InterstitialLink value, ProtoWriter writer) {
        WriteEnum(1, value, writer);
    }

    static Protos.InterstitialLink Read(Protos.InterstitialLink value, ProtoReader reader) {
        return ReadEnum<Protos.InterstitialLink>(reader);
    }

    static void Write(Protos.InterstitialMessageEntry obj, ProtoWriter writer) {
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.InterstitialMessageEntry Read(Protos.InterstitialMessageEntry obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.InterstitialMessageEntry();
        while(reader.ReadFieldHeader() > 0) reader.AppendExtensionData(obj);
        return obj;
    }

    static void Write(Protos.PackCounter obj, ProtoWriter writer) {
        if(obj.Id != null && obj.Id != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.Id, writer); }
        if(obj.Value != 0) { ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.Value, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.PackCounter Read(Protos.PackCounter obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.PackCounter();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.Id = reader.ReadString(); break;
                case 2: obj.Value = reader.ReadInt32(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.PlayerPromotedUnitEvent obj, ProtoWriter writer) {
        if(obj.Player != null) { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.Player, writer); Write(obj.Player, writer); ProtoWriter.EndSubItem(token, writer); }
        if(obj.NewUnit != null) { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.NewUnit, writer); Write(obj.NewUnit, writer); ProtoWriter.EndSubItem(token, writer); }
        foreach(Protos.Unit item in obj.SeedUnit) { ProtoWriter.WriteFieldHeader(3, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        if(obj.Timestamp != 0L) { ProtoWriter.WriteFieldHeader(4, WireType.Variant, writer); ProtoWriter.WriteInt64(obj.Timestamp, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.PlayerPromotedUnitEvent Read(Protos.PlayerPromotedUnitEvent obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.PlayerPromotedUnitEvent();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Player = Read(obj.Player, reader); ProtoReader.EndSubItem(token, reader); } break;
                case 2: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.NewUnit = Read(obj.NewUnit, reader); ProtoReader.EndSubItem(token, reader); } break;
                case 3: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.SeedUnit.Add(Read((Protos.Unit)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 4: obj.Timestamp = reader.ReadInt64(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.PlayerStats obj, ProtoWriter writer) {
        if(obj.AscendancyRank != 0) { ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.AscendancyRank, writer); }
        if(obj.BestTrophyCount != 0) { ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.BestTrophyCount, writer); }
        if(obj.CurrentPvpStreak != 0) { ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.CurrentPvpStreak, writer); }
        if(obj.PvpWins != 0) { ProtoWriter.WriteFieldHeader(4, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.PvpWins, writer); }
        if(obj.PvpLosses != 0) { ProtoWriter.WriteFieldHeader(5, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.PvpLosses, writer); }
        if(obj.PvpEventWins != 0) { ProtoWriter.WriteFieldHeader(6, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.PvpEventWins, writer); }
        if(obj.PvpEventLosses != 0) { ProtoWriter.WriteFieldHeader(7, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.PvpEventLosses, writer); }
        if(obj.BestBannerCount != 0) { ProtoWriter.WriteFieldHeader(8, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.BestBannerCount, writer); }
        if(obj.JoinDate != 0L) { ProtoWriter.WriteFieldHeader(9, WireType.Variant, writer); ProtoWriter.WriteInt64(obj.JoinDate, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.PlayerStats Read(Protos.PlayerStats obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.PlayerStats();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.AscendancyRank = reader.ReadInt32(); break;
                case 2: obj.BestTrophyCount = reader.ReadInt32(); break;
                case 3: obj.CurrentPvpStreak = reader.ReadInt32(); break;
                case 4: obj.PvpWins = reader.ReadInt32(); break;
                case 5: obj.PvpLosses = reader.ReadInt32(); break;
                case 6: obj.PvpEventWins = reader.ReadInt32(); break;
                case 7: obj.PvpEventLosses = reader.ReadInt32(); break;
                case 8: obj.BestBannerCount = reader.ReadInt32(); break;
                case 9: obj.JoinDate = reader.ReadInt64(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.PlayerTrainedUnitEvent obj, ProtoWriter writer) {
        if(obj.Player != null) { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.Player, writer); Write(obj.Player, writer); ProtoWriter.EndSubItem(token, writer); }
        if(obj.TargetUnit != null) { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.TargetUnit, writer); Write(obj.TargetUnit, writer); ProtoWriter.EndSubItem(token, writer); }
        foreach(Protos.Unit item in obj.SeedUnit) { ProtoWriter.WriteFieldHeader(3, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        if(obj.Timestamp != 0L) { ProtoWriter.WriteFieldHeader(4, WireType.Variant, writer); ProtoWriter.WriteInt64(obj.Timestamp, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.PlayerTrainedUnitEvent Read(Protos.PlayerTrainedUnitEvent obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.PlayerTrainedUnitEvent();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Player = Read(obj.Player, reader); ProtoReader.EndSubItem(token, reader); } break;
                case 2: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.TargetUnit = Read(obj.TargetUnit, reader); ProtoReader.EndSubItem(token, reader); } break;
                case 3: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.SeedUnit.Add(Read((Protos.Unit)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 4: obj.Timestamp = reader.ReadInt64(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.PrestigeSlotCode value, ProtoWriter writer) {
        WriteEnum(1, value, writer);
    }

    static Protos.PrestigeSlotCode Read(Protos.PrestigeSlotCode value, ProtoReader reader) {
        return ReadEnum<Protos.PrestigeSlotCode>(reader);
    }

    static void Write(Protos.PromoteUnitRequest obj, ProtoWriter writer) {
        if(obj.TargetId != null && obj.TargetId != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.TargetId, writer); }
        if(obj.SeedId != null && obj.SeedId != "") { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); ProtoWriter.WriteString(obj.SeedId, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.PromoteUnitRequest Read(Protos.PromoteUnitRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.PromoteUnitRequest();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.TargetId = reader.ReadString(); break;
                case 2: obj.SeedId = reader.ReadString(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.PromoteUnitResponse obj, ProtoWriter writer) {
        if(obj.Unit != null) { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.Unit, writer); Write(obj.Unit, writer); ProtoWriter.EndSubItem(token, writer); }
        foreach(Protos.Achievement item in obj.Achievement) { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        foreach(Protos.GalleryEntry item in obj.GalleryEntry) { ProtoWriter.WriteFieldHeader(3, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.PromoteUnitResponse Read(Protos.PromoteUnitResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.PromoteUnitResponse();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Unit = Read(obj.Unit, reader); ProtoReader.EndSubItem(token, reader); } break;
                case 2: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Achievement.Add(Read((Protos.Achievement)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                case 3: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.GalleryEntry.Add(Read((Protos.GalleryEntry)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.Rarity value, ProtoWriter writer) {
        WriteEnum(1, value, writer);
    }

    static Protos.Rarity Read(Protos.Rarity value, ProtoReader reader) {
        return ReadEnum<Protos.Rarity>(reader);
    }

    static void Write(Protos.RemoveFortifyRequest obj, ProtoWriter writer) {
        if(obj.UnitId != null && obj.UnitId != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.UnitId, writer); }
        if(obj.FortifyIndex != 0) { ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.FortifyIndex, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.RemoveFortifyRequest Read(Protos.RemoveFortifyRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.RemoveFortifyRequest();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.UnitId = reader.ReadString(); break;
                case 2: obj.FortifyIndex = reader.ReadInt32(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.RemoveFortifyResponse obj, ProtoWriter writer) {
        if(obj.ParentUnitId != null && obj.ParentUnitId != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.ParentUnitId, writer); }
        foreach(Protos.FortifySlot item in obj.FortifySlot) { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.RemoveFortifyResponse Read(Protos.RemoveFortifyResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.RemoveFortifyResponse();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.ParentUnitId = reader.ReadString(); break;
                case 2: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.FortifySlot.Add(Read((Protos.FortifySlot)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.SellGearRequest obj, ProtoWriter writer) {
        if(obj.GearId != null && obj.GearId != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.GearId, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.SellGearRequest Read(Protos.SellGearRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.SellGearRequest();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.GearId = reader.ReadString(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.SellGearResponse obj, ProtoWriter writer) {
        if(obj.ResponseCode != global::GearResponseCode.RESPONSE_SUCCESS) { WriteEnum(1, obj.ResponseCode, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.SellGearResponse Read(Protos.SellGearResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.SellGearResponse();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.ResponseCode = ReadEnum<global::GearResponseCode>(reader); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.TelemetryBatch obj, ProtoWriter writer) {
        foreach(Protos.TelemetryEvent item in obj.Events) { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.TelemetryBatch Read(Protos.TelemetryBatch obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.TelemetryBatch();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Events.Add(Read((Protos.TelemetryEvent)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.TelemetryEvent obj, ProtoWriter writer) {
        foreach(string item in obj.Datam) { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(item, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.TelemetryEvent Read(Protos.TelemetryEvent obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.TelemetryEvent();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.Datam.Add(reader.ReadString()); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.TelemetryEventType value, ProtoWriter writer) {
        WriteEnum(1, value, writer);
    }

    static Protos.TelemetryEventType Read(Protos.TelemetryEventType value, ProtoReader reader) {
        return ReadEnum<Protos.TelemetryEventType>(reader);
    }

    static void Write(Protos.TrainUnitRequest obj, ProtoWriter writer) {
        if(obj.TargetId != null && obj.TargetId != "") { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); ProtoWriter.WriteString(obj.TargetId, writer); }
        foreach(string item in obj.SeedId) { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); ProtoWriter.WriteString(item, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.TrainUnitRequest Read(Protos.TrainUnitRequest obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.TrainUnitRequest();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.TargetId = reader.ReadString(); break;
                case 2: obj.SeedId.Add(reader.ReadString()); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.TrainUnitResponse obj, ProtoWriter writer) {
        if(obj.Unit != null) { ProtoWriter.WriteFieldHeader(1, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(obj.Unit, writer); Write(obj.Unit, writer); ProtoWriter.EndSubItem(token, writer); }
        foreach(Protos.Achievement item in obj.Achievement) { ProtoWriter.WriteFieldHeader(2, WireType.String, writer); SubItemToken token = ProtoWriter.StartSubItem(item, writer); Write(item, writer); ProtoWriter.EndSubItem(token, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.TrainUnitResponse Read(Protos.TrainUnitResponse obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.TrainUnitResponse();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Unit = Read(obj.Unit, reader); ProtoReader.EndSubItem(token, reader); } break;
                case 2: { SubItemToken token = ProtoReader.StartSubItem(reader); obj.Achievement.Add(Read((Protos.Achievement)null, reader)); ProtoReader.EndSubItem(token, reader); } break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static void Write(Protos.ViewRequirement obj, ProtoWriter writer) {
        if(obj.PlayerLevel != 0) { ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer); ProtoWriter.WriteInt32(obj.PlayerLevel, writer); }
        ProtoWriter.AppendExtensionData(obj, writer);
    }

    static Protos.ViewRequirement Read(Protos.ViewRequirement obj, ProtoReader reader) {
        if(obj == null) obj = new Protos.ViewRequirement();
        int field;
        while((field = reader.ReadFieldHeader()) > 0) {
            switch(field) {
                case 1: obj.PlayerLevel = reader.ReadInt32(); break;
                default: reader.AppendExtensionData(obj); break;
            }
        }
        return obj;
    }

    static Dictionary<Type, int> MakeKeys(Type[] types) {
        Dictionary<Type, int> keys = new Dictionary<Type, int>();
        for(int i = 0; i < types.Length; i++) keys.Add(types[i], i);
        return keys;
    }

    /// <summary>
    /// An enum travels as its integer value. A value with no member in the enum is refused, as
    /// protobuf-net refuses it.
    /// </summary>
    static void WriteEnum<T>(int field, T value, ProtoWriter writer) where T : struct, Enum {
        if(!Enum.IsDefined(typeof(T), value)) ProtoWriter.ThrowEnumException(writer, value);
        ProtoWriter.WriteFieldHeader(field, WireType.Variant, writer);
        ProtoWriter.WriteInt32(Convert.ToInt32(value), writer);
    }

    static T ReadEnum<T>(ProtoReader reader) where T : struct, Enum {
        int wire = reader.ReadInt32();
        if(!Enum.IsDefined(typeof(T), wire)) reader.ThrowEnumException(typeof(T), wire);
        return (T)Enum.ToObject(typeof(T), wire);
    }

    /// <summary>
    /// Repeated numbers, bools and enums are written one tag per element, but a packed field (one
    /// length-delimited run) is read as well.
    /// </summary>
    static void ReadRepeated<T>(List<T> list, WireType wireType, Func<ProtoReader, T> read, ProtoReader reader) {
        if(reader.WireType == WireType.String) {
            SubItemToken token = ProtoReader.StartSubItem(reader);
            while(ProtoReader.HasSubValue(wireType, reader)) list.Add(read(reader));
            ProtoReader.EndSubItem(token, reader);
        } else {
            list.Add(read(reader));
        }
    }
}

