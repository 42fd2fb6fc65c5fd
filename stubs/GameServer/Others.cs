// Stand-in for the game server: rewards, messages, allies and the debug cheats (events and
// leaderboards: Events.cs). Rewards that the seed does not describe come back empty.
using System;
using System.Collections.Generic;
using System.Linq;
using Protos;

namespace GameServer
{
    public sealed partial class Rpcs
    {
        private void OtherHandlers()
        {
            On<InterstitialMessageRequest, InterstitialMessageResponse>("PlayerRpc", "InterstitialMessage", r =>
            {
                var reply = new InterstitialMessageResponse();
                reply.Messages.AddRange(Player.InterstitialMessages);
                reply.Messages.AddRange(State.News);
                return reply;
            });
            On<ClaimRequest, ClaimResponse>("PlayerRpc", "Claim", r => new ClaimResponse
            {
                Id = r.Id, InventoryDelta = ClaimMessage(r.Id), CurrentServerTime = NowSeconds(), EnergyFullTime = Player.EnergyFullTime, StaminaFullTime = Player.StaminaFullTime
            });
            On<ClaimAchievementRequest, AchievementResponse>("PlayerRpc", "ClaimAchievement", r => ClaimAchievement(r.AchievementId));
            On<SetAllowPushNotificationsRequest, SetAllowPushNotificationsResponse>("PlayerRpc", "SetAllowPushNotifications", r =>
            {
                Player.AllowPushNotifications = r.AllowPushNotifications;
                return new SetAllowPushNotificationsResponse();
            });
            // Debug: the nexus events' key, CHEAT_KEYS more of it; the reply gives the new count.
            On<GetKeysCheatRequest, GetKeysCheatResponse>("PlayerRpc", "GetKeysCheat", r =>
            {
                int keyId = Player.NexusMapEvent.Select(e => e.UnlockInvItemId).FirstOrDefault(id => id > 0);
                if (keyId == 0)
                {
                    throw new RpcException(400, "INVALID_DATA no nexus key");
                }
                SetWallet(keyId, Wallet(keyId) + CHEAT_KEYS);
                return new GetKeysCheatResponse { KeyId = keyId, NumKeys = Wallet(keyId) };
            });
            // Allies: the list is kept in the state.
            On<AllyListRequest, AllyListResponse>("AllyListRpc", "GetAllyList", r => AllyList());
            On<AllyListRequest, AllyListResponse>("AllyListRpc", "GrantRandomAllies", r =>
            {
                // Debug: other players not yet on the list, in random order, become allies while the
                // list has room.
                int room = State.AllyMaxSize - State.Allies.Count(a => a.AllyStatus == AllyStatus.ALLIED);
                foreach (MatchedPlayer opponent in State.Opponents.Where(o => !State.Allies.Any(a => a.AllyId == o.Id)).OrderBy(o => Random.Shared.Next()).Take(room).ToList())
                {
                    State.Allies.Add(new Ally { AllyId = opponent.Id, AllyName = opponent.FullName, AllyStatus = AllyStatus.ALLIED, AllyCode = AllyCodeOf(opponent.Id) });
                }
                return AllyList();
            });
            On<AllyChangeRequest, AllyChangeResponse>("AllyListRpc", "RequestAlly", r => new AllyChangeResponse { Ally = RequestAlly(r.AllyId) });
            On<AllyChangeRequest, AllyChangeResponse>("AllyListRpc", "RequestAllyByAllyCode", r =>
            {
                string playerId;
                if (!State.AllyCodes.TryGetValue(r.AllyId ?? string.Empty, out playerId))
                {
                    throw new RpcException(404, "RECORD_NOT_FOUND no player with ally code " + r.AllyId);
                }
                var reply = new AllyChangeResponse { Ally = RequestAlly(playerId) };
                // The first ally code entered earns the player's entry incentive: an ally-code
                // message to claim.
                if (Player.IsIncentiveForAllyCodeEntryAvailable && State.AllyCodeIncentive != null)
                {
                    Player.IsIncentiveForAllyCodeEntryAvailable = false;
                    Player.InterstitialMessages.Add(State.AllyCodeIncentive);
                }
                return reply;
            });
            On<AllyChangeRequest, AllyChangeResponse>("AllyListRpc", "ApproveAlly", r =>
            {
                Ally ally = State.Allies.FirstOrDefault(a => a.AllyId == r.AllyId && a.AllyStatus == AllyStatus.REQUEST_RECEIVED);
                if (ally == null)
                {
                    throw new RpcException(400, "INVALID_DATA no ally request from " + r.AllyId);
                }
                if (State.Allies.Count(a => a.AllyStatus == AllyStatus.ALLIED) >= State.AllyMaxSize)
                {
                    throw new RpcException(400, "INVALID_DATA the ally list is full");
                }
                ally.AllyStatus = AllyStatus.ALLIED;
                return new AllyChangeResponse { Ally = ally };
            });
            // An ally-code incentive: the player's own ally-code message (interstitial type 10) pays
            // out its claims once.
            On<ClaimAllyCodeIncentiveRequest, ClaimAllyCodeIncentiveResponse>("AllyListRpc", "ClaimAllyCodeIncentive", r =>
            {
                if (!Player.InterstitialMessages.Any(m => m.Id == r.MessageId && (m.InterstitialType.Contains(ALLY_CODE_TYPE) || m.MessageType == "ALLY_CODE")))
                {
                    throw new RpcException(400, "INVALID_DATA no ally code incentive " + r.MessageId);
                }
                return new ClaimAllyCodeIncentiveResponse { Award = ClaimMessage(r.MessageId) };
            });
            On<AllyChangeRequest, AllyChangeResponse>("AllyListRpc", "RemoveAlly", r =>
            {
                Ally ally = State.Allies.FirstOrDefault(a => a.AllyId == r.AllyId);
                if (ally == null)
                {
                    throw new RpcException(400, "INVALID_DATA no ally " + r.AllyId);
                }
                State.Allies.Remove(ally);
                return new AllyChangeResponse { Ally = ally };
            });
        }

        private const int ALLY_CODE_TYPE = 10;
        /// <summary>The nexus keys that the keys cheat adds (no file gives the number).</summary>
        private const int CHEAT_KEYS = 10;
        /// <summary>The inventory id of a unit (CurrencyEnum.Unit).</summary>
        private const int UNIT_CLAIM = 7;

        /// <summary>
        /// The rewards of a news message (its id may carry packs after a ';') go into the wallet, once.
        /// Energy and stamina (14, 15) come back as the new amount, other items as the amount added, units
        /// (7) as new units of the definition the claim's param names.
        /// </summary>
        private InventoryDelta ClaimMessage(string claimId)
        {
            string id = (claimId ?? string.Empty).Split(';')[0];
            InterstitialMessage message = Player.InterstitialMessages.Concat(State.News).FirstOrDefault(m => m.Id == id);
            if (message == null || !message.Claim.Any(c => !c.Claimed))
            {
                throw new RpcException(400, "INVALID_DATA nothing to claim in message " + id);
            }
            var delta = new InventoryDelta();
            foreach (Claim claim in message.Claim.Where(c => !c.Claimed))
            {
                if (claim.Type == UNIT_CLAIM)
                {
                    // A unit claim names the unit definition in its param.
                    UnitDef def = State.GameData.Units.First(d => d.Id.ToString() == claim.Param);
                    for (int i = 0; i < Math.Max(1, claim.Quantity); i++)
                    {
                        Unit unit = NewUnit(def);
                        Player.Unit.Add(unit);
                        delta.Unit.Add(unit);
                    }
                    claim.Claimed = true;
                    continue;
                }
                SetWallet(claim.Type, Wallet(claim.Type) + claim.Quantity);
                delta.Item.Add(new InventoryItem { Id = claim.Type, Quantity = claim.Type == 14 || claim.Type == 15 ? Wallet(claim.Type) : claim.Quantity });
                claim.Claimed = true;
            }
            return delta;
        }

        /// <summary>An achieved mission's award goes into the wallet (and its units onto the roster), once.</summary>
        private AchievementResponse ClaimAchievement(string achievementId)
        {
            Achievement achievement = Player.Achievement.FirstOrDefault(a => a.Id == achievementId);
            if (achievement == null || !achievement.Achieved || achievement.Claimed)
            {
                throw new RpcException(400, "INVALID_DATA achievement " + achievementId + " cannot be claimed");
            }
            if (achievement.Award != null)
            {
                foreach (InventoryItem item in achievement.Award.Item)
                {
                    SetWallet(item.Id, Wallet(item.Id) + item.Quantity);
                }
                Player.Unit.AddRange(achievement.Award.Unit);
            }
            achievement.Claimed = true;
            var reply = new AchievementResponse();
            reply.Achievement.Add(achievement);
            return reply;
        }

        /// <summary>A request to a known player (a seed opponent) is sent; it stays pending.</summary>
        private Ally RequestAlly(string playerId)
        {
            MatchedPlayer player = State.Opponents.FirstOrDefault(o => o.Id == playerId);
            if (player == null || playerId == Player.Id)
            {
                throw new RpcException(400, "INVALID_DATA no player " + playerId);
            }
            Ally ally = State.Allies.FirstOrDefault(a => a.AllyId == playerId);
            if (ally == null)
            {
                ally = new Ally { AllyId = player.Id, AllyName = player.FullName, AllyStatus = AllyStatus.REQUEST_SENT, AllyCode = AllyCodeOf(player.Id) };
                State.Allies.Add(ally);
            }
            return ally;
        }

        /// <summary>A seed player's ally code (0: none).</summary>
        private long AllyCodeOf(string playerId)
        {
            return State.AllyCodes.Where(c => c.Value == playerId).Select(c => long.Parse(c.Key)).FirstOrDefault();
        }

        private AllyListResponse AllyList()
        {
            var reply = new AllyListResponse { AllyList = new AllyList { MaxSize = State.AllyMaxSize } };
            reply.AllyList.Ally.AddRange(State.Allies);
            return reply;
        }
    }
}
