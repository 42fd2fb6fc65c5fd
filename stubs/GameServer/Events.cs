// Stand-in for the game server: PvP events, proving grounds weeks, leaderboards and nexus events.
// Other players' trophies and event banners come from the seed; the player's own come from the
// state, and every rank is worked out from them when asked (0-based, most first).
using System;
using System.Collections.Generic;
using System.Linq;
using Protos;

namespace GameServer
{
    public sealed partial class Rpcs
    {
        /// <summary>A leaderboard's event id as asked: none, or one of the player's events (else refused).</summary>
        private string EventIdOrNone(string eventId)
        {
            if (!string.IsNullOrEmpty(eventId) && !Player.PvpEvent.Any(e => e.Id == eventId))
            {
                throw new RpcException(400, "INVALID_DATA no event " + eventId);
            }
            return eventId;
        }

        /// <summary>The page of a ranking that Start and Limit ask for (no limit: all of it).</summary>
        private static LeaderboardResponse LeaderboardPage(List<LeaderboardPlayer> ranking, LeaderboardRequest r)
        {
            var reply = new LeaderboardResponse { TotalCount = ranking.Count };
            reply.Player.AddRange(ranking.Skip(Math.Max(0, r.Start)).Take(r.Limit > 0 ? r.Limit : ranking.Count));
            return reply;
        }

        private void EventHandlers()
        {
            On<GameEventRequest, GameEventResponse>("PlayerRpc", "GetGameEvent", r =>
            {
                var reply = new GameEventResponse();
                foreach (PVPEvent pvpEvent in Player.PvpEvent)
                {
                    List<LeaderboardPlayer> ranking = Ranking(pvpEvent.Id);
                    int place = ranking.FindIndex(p => p.Id == Player.Id);
                    pvpEvent.PlayerRank = new Rank { Place = place, Size = ranking.Count };
                    // A running guild event: the place of the player's guild among the guilds.
                    if (pvpEvent.GuildEvent && Player.GuildData != null && NowSeconds() <= pvpEvent.EndTime)
                    {
                        List<LeaderboardPlayer> guilds = GuildRanking(pvpEvent.Id);
                        pvpEvent.GuildRank = new Rank { Place = guilds.FindIndex(g => g.Id == Player.GuildData.Id), Size = guilds.Count };
                    }
                }
                reply.PvpEvent.AddRange(Player.PvpEvent);
                return reply;
            });

            // With an event id: the event's banners; without: trophies. Start and Limit page it
            // (no limit: all of it).
            On<LeaderboardRequest, LeaderboardResponse>("LeaderboardRpc", "getLeaderboard", r =>
            {
                return LeaderboardPage(Ranking(EventIdOrNone(r.EventId)), r);
            });

            // The reward of an event that has ended, once: the rank award whose range holds the
            // player's place (an award's Rank is the last place of its range).
            On<ClaimGameEventRewardRequest, ClaimGameEventRewardResponse>("PlayerRpc", "ClaimGameEventReward", r =>
            {
                PVPEvent pvpEvent = Player.PvpEvent.FirstOrDefault(e => e.Id == r.EventId);
                if (pvpEvent == null)
                {
                    throw new RpcException(400, "INVALID_DATA no event " + r.EventId);
                }
                var reply = new ClaimGameEventRewardResponse();
                reply.Award.Add(ClaimRankAward(pvpEvent.Id, pvpEvent.EndTime, pvpEvent.ClaimedReward, pvpEvent.PlayerRank, pvpEvent.RankedEventAward));
                pvpEvent.ClaimedReward = true;
                return reply;
            });
            // A guild event's guild reward: the guild award whose range holds the guild's place.
            On<ClaimGuildEventRewardRequest, ClaimGuildEventRewardResponse>("PlayerRpc", "ClaimGuildEventReward", r =>
            {
                PVPEvent guildEvent = Player.PvpEvent.FirstOrDefault(e => e.Id == r.EventId && e.GuildEvent);
                if (guildEvent == null)
                {
                    throw new RpcException(400, "INVALID_DATA no guild event " + r.EventId);
                }
                var reply = new ClaimGuildEventRewardResponse();
                reply.Award.Add(ClaimRankAward(guildEvent.Id, guildEvent.EndTime, guildEvent.ClaimedGuildReward, guildEvent.GuildRank, guildEvent.GuildAward));
                guildEvent.ClaimedGuildReward = true;
                return reply;
            });
            On<ClaimProvingGroundsRewardRequest, ClaimProvingGroundsRewardResponse>("PlayerRpc", "ClaimProvingGroundsReward", r =>
            {
                ProvingGroundsEvent week = Player.ProvingGroundsWeek.FirstOrDefault(e => e.Id == r.EventId);
                if (week == null)
                {
                    throw new RpcException(400, "INVALID_DATA no proving grounds week " + r.EventId);
                }
                var reply = new ClaimProvingGroundsRewardResponse();
                reply.Award.Add(ClaimRankAward(week.Id, week.EndTime, week.ClaimedReward, week.PlayerRank, week.RankedAward));
                week.ClaimedReward = true;
                return reply;
            });

            // Unlocking takes the event's key from the wallet; the reply names what is left of it.
            On<UnlockNexusEventRequest, UnlockNexusEventResponse>("PlayerRpc", "UnlockNexusEvent", r =>
            {
                NexusMapEvent nexusEvent = Player.NexusMapEvent.FirstOrDefault(e => e.Id == r.NexusEventId);
                if (nexusEvent == null)
                {
                    throw new RpcException(400, "INVALID_DATA no nexus event " + r.NexusEventId);
                }
                long now = NowSeconds();
                if (now < nexusEvent.StartTime || now > nexusEvent.EndTime)
                {
                    throw new RpcException(400, "INVALID_DATA nexus event " + r.NexusEventId + " is not running");
                }
                if (nexusEvent.UnlockInvItemId > 0)
                {
                    Pay(nexusEvent.UnlockInvItemId, nexusEvent.UnlockInvItemQty);
                }
                nexusEvent.LastUnlockedUnixTimestamp = now;
                nexusEvent.RemainingAvailableRuns = nexusEvent.MaximumRuns;
                return new UnlockNexusEventResponse
                {
                    NexusEventId = r.NexusEventId, InvItemId = nexusEvent.UnlockInvItemId, InvItemQty = Wallet(nexusEvent.UnlockInvItemId), TimeUnlockedUnixTime = now
                };
            });
        }

        /// <summary>Everyone on a leaderboard (an event's, or the trophy one), ranked.</summary>
        private List<LeaderboardPlayer> Ranking(string eventId)
        {
            List<LeaderboardPlayer> others;
            int own;
            if (string.IsNullOrEmpty(eventId))
            {
                others = State.Leaderboard.Player;
                own = Player.Trophies;
            }
            else
            {
                State.EventLeaderboards.TryGetValue(eventId, out others);
                own = Player.PvpEvent.First(e => e.Id == eventId).Banners;
            }
            List<LeaderboardPlayer> ranking = (others ?? new List<LeaderboardPlayer>()).Where(p => p.Id != Player.Id)
                .Select(p => new LeaderboardPlayer { Id = p.Id, FullName = p.FullName, SquadXp = p.SquadXp, PlayerXp = p.PlayerXp, GuildIcon = p.GuildIcon, Wins = p.Wins, Losses = p.Losses })
                .ToList();
            ranking.Add(new LeaderboardPlayer { Id = Player.Id, FullName = Player.Name, SquadXp = own, PlayerXp = Player.Xp, Wins = Player.PlayerStats == null ? 0 : Player.PlayerStats.PvpWins, Losses = Player.PlayerStats == null ? 0 : Player.PlayerStats.PvpLosses });
            // Ties keep the other players ahead of the player.
            ranking = ranking.Select((p, i) => new { p, i }).OrderByDescending(x => x.p.SquadXp).ThenBy(x => x.i).Select(x => x.p).ToList();
            for (int i = 0; i < ranking.Count; i++)
            {
                ranking[i].Rank = i;
            }
            return ranking;
        }

        private InventoryDelta ClaimRankAward(string eventId, long endTime, bool claimed, Rank place, List<PVPEventAward> awards)
        {
            if (NowSeconds() <= endTime)
            {
                throw new RpcException(400, "INVALID_DATA event " + eventId + " has not ended");
            }
            if (claimed)
            {
                throw new RpcException(400, "INVALID_DATA the reward of " + eventId + " is claimed");
            }
            PVPEventAward award = place == null || place.Place < 0 ? null : awards.OrderBy(a => a.Rank).FirstOrDefault(a => place.Place <= a.Rank);
            if (award == null)
            {
                throw new RpcException(400, "INVALID_DATA no reward for the place in " + eventId);
            }
            return Credit(award.InventoryDelta ?? new InventoryDelta());
        }

        /// <summary>Credits a delta's items, units, runes and gear to the player.</summary>
        private InventoryDelta Credit(InventoryDelta delta)
        {
            foreach (InventoryItem item in delta.Item)
            {
                SetWallet(item.Id, Wallet(item.Id) + item.Quantity);
            }
            Player.Unit.AddRange(delta.Unit);
            Player.Rune.AddRange(delta.Rune);
            Player.Gear.AddRange(delta.Gear);
            return delta;
        }

        /// <summary>
        /// A PvP event battle's banners, as the game reads its reply: the trophies delta (the
        /// opponent's gain or loss) is the event's banners', the event's banners go as the player's
        /// trophies and the most ever held as the max banners, with the player's place on the
        /// event's leaderboard; each banner award that the most held passes for the first time is
        /// paid, its xp and trophies sent as the banner award bonuses and added to the player's.
        /// </summary>
        private void EventBattle(PVPEvent pvpEvent, BattleResult result)
        {
            int before = pvpEvent.MaxBanners;
            pvpEvent.Banners += result.TrophiesDelta;
            pvpEvent.MaxBanners = Math.Max(before, pvpEvent.Banners);
            result.PlayerMaxBanners = pvpEvent.MaxBanners;
            foreach (PVPEventAward award in pvpEvent.EventAward.Where(a => a.Banners > before && a.Banners <= pvpEvent.MaxBanners))
            {
                InventoryDelta paid = Credit(ProtoBuf.Serializer.DeepClone(award.InventoryDelta ?? new InventoryDelta()));
                paid.ReasonCode = "EVENT_BANNER_ACHIEVEMENT_AWARD";
                paid.ReasonDetail = award.Banners.ToString();
                result.BattleAward.Add(paid);
                result.XpBannerAwardBonus += award.XpGain;
                result.TrophyBannerAwardBonus += award.TrophyGain;
            }
            Player.Trophies += result.TrophyBannerAwardBonus;
            GainXp(result.XpBannerAwardBonus, result);
            List<LeaderboardPlayer> ranking = Ranking(pvpEvent.Id);
            result.PlayerRank = new Rank { Place = ranking.FindIndex(p => p.Id == Player.Id), Size = ranking.Count };
        }
    }
}
