// Stand-in for the game server: guilds. The player's guild is Player.GuildData (null when in none,
// or the guild applied to while the application is pending); every guild, the player's included,
// is in State.Guilds so it can be found by name.
using System;
using System.Collections.Generic;
using System.Linq;
using Protos;

namespace GameServer
{
    public sealed partial class Rpcs
    {
        private const int GOLD = 4;

        private void GuildHandlers()
        {
            On<CreateGuildRequest, CreateGuildResponse>("GuildRpc", "CreateGuild", r =>
            {
                var reply = new CreateGuildResponse { PlayerRemainingGold = Wallet(GOLD) };
                if (State.Guilds.Any(g => string.Equals(g.Name, r.Name, StringComparison.OrdinalIgnoreCase)))
                {
                    reply.ResponseCode = GuildResponseCode.GUILD_NAME_NOT_UNIQUE;
                    return reply;
                }
                if (Wallet(GOLD) < State.GuildCreationCost)
                {
                    throw new RpcException(400, "INVALID_DATA not enough gold");
                }
                SetWallet(GOLD, Wallet(GOLD) - State.GuildCreationCost);
                LeaveGuild();
                var guild = new GuildData
                {
                    Id = NewId("guild"), Name = r.Name, Description = r.Description, Icon = r.Icon, Language = r.Language,
                    MessageOfTheDay = r.MessageOfTheDay, RequiredPlayerLevel = r.RequiredLevel, Status = r.Status, CreationDate = NowMillis()
                };
                guild.Members.Add(Me(GuildRank.GR_LEADER));
                foreach (GuildPendingJoinRequest applicant in State.GuildApplicants)
                {
                    if (guild.Status == GuildStatus.GS_APPLICATION_ONLY)
                    {
                        guild.PendingRequests.Add(new GuildPendingJoinRequest { Id = applicant.Id, Name = applicant.Name, PlayerLevel = applicant.PlayerLevel, ApplicationText = applicant.ApplicationText, RequestDate = NowMillis() });
                    }
                    else if (guild.Status == GuildStatus.GS_OPEN)
                    {
                        guild.Members.Add(new GuildMember { Id = applicant.Id, Name = applicant.Name, PlayerLevel = applicant.PlayerLevel, Rank = GuildRank.GR_MEMBER, JoinDate = NowMillis(), LastLoginDate = NowMillis() });
                    }
                }
                State.Guilds.Add(guild);
                Player.GuildData = guild;
                reply.ResponseCode = GuildResponseCode.SUCCESS;
                reply.GuildData = guild;
                reply.PlayerRemainingGold = Wallet(GOLD);
                return reply;
            });
            On<GuildInfoRequest, GuildInfoResponse>("GuildRpc", "GetGuildInfo", r => Player.GuildData == null
                ? new GuildInfoResponse { ResponseCode = GuildResponseCode.NOT_IN_GUILD }
                : new GuildInfoResponse { ResponseCode = GuildResponseCode.SUCCESS, GuildData = Player.GuildData });
            On<GetGuildByNameRequest, GetGuildSearchResponse>("GuildRpc", "GetGuildByName", r =>
                Search(g => g.Name != null && g.Name.IndexOf(r.GuildName ?? string.Empty, StringComparison.OrdinalIgnoreCase) >= 0));
            On<GetRecommendedGuildsRequest, GetGuildSearchResponse>("GuildRpc", "GetRecommendedGuilds", r =>
                Search(g => g != Player.GuildData && g.Status != GuildStatus.GS_CLOSED));
            On<JoinGuildRequest, JoinGuildResponse>("GuildRpc", "JoinGuild", r =>
            {
                GuildData guild = State.Guilds.FirstOrDefault(g => g.Id == r.GuildId);
                if (guild == null)
                {
                    return new JoinGuildResponse { ResponseCode = GuildResponseCode.GUILD_NOT_FOUND };
                }
                if (guild.Status == GuildStatus.GS_CLOSED || guild.Members.Count >= State.GuildMaxMembers)
                {
                    return new JoinGuildResponse { ResponseCode = GuildResponseCode.GUILD_FULL };
                }
                LeaveGuild();
                if (guild.Status == GuildStatus.GS_APPLICATION_ONLY)
                {
                    guild.PendingRequests.Add(new GuildPendingJoinRequest { Id = Player.Id, Name = Player.Name, PlayerLevel = Player.Level, ApplicationText = r.ApplicationText, RequestDate = NowMillis() });
                }
                else
                {
                    guild.Members.Add(Me(GuildRank.GR_MEMBER));
                }
                Player.GuildData = guild;
                return new JoinGuildResponse { ResponseCode = GuildResponseCode.SUCCESS, GuildData = guild };
            });
            On<LeaveGuildRequest, LeaveGuildResponse>("GuildRpc", "LeaveGuild", r =>
            {
                if (Player.GuildData == null)
                {
                    throw new RpcException(400, "INVALID_DATA not in a guild");
                }
                LeaveGuild();
                return new LeaveGuildResponse();
            });
            On<AcceptJoinRequest, AcceptJoinResponse>("GuildRpc", "AcceptJoin", r =>
            {
                GuildData guild = MyGuild();
                GuildPendingJoinRequest pending = guild.PendingRequests.FirstOrDefault(p => p.Id == r.PlayerId);
                if (pending == null)
                {
                    return new AcceptJoinResponse { ResponseCode = GuildResponseCode.NOT_IN_GUILD, GuildData = guild };
                }
                guild.PendingRequests.Remove(pending);
                guild.Members.Add(new GuildMember { Id = pending.Id, Name = pending.Name, PlayerLevel = pending.PlayerLevel, Rank = GuildRank.GR_MEMBER, JoinDate = NowMillis(), LastLoginDate = NowMillis() });
                return new AcceptJoinResponse { ResponseCode = GuildResponseCode.SUCCESS, GuildData = guild };
            });
            On<RemovePlayerRequest, RemovePlayerResponse>("GuildRpc", "RemovePlayer", r =>
            {
                GuildData guild = MyGuild();
                if (guild.Members.RemoveAll(m => m.Id == r.PlayerId) + guild.PendingRequests.RemoveAll(p => p.Id == r.PlayerId) == 0)
                {
                    throw new RpcException(400, "INVALID_DATA no member " + r.PlayerId);
                }
                return new RemovePlayerResponse();
            });
            On<RankChangeRequest, RankChangeResponse>("GuildRpc", "RankChange", r =>
            {
                GuildMember member = MyGuild().Members.FirstOrDefault(m => m.Id == r.PlayerId);
                if (member == null)
                {
                    throw new RpcException(400, "INVALID_DATA no member " + r.PlayerId);
                }
                if (r.TargetRank == GuildRank.GR_LEADER)
                {
                    // The leader hands over and becomes an officer.
                    foreach (GuildMember leader in MyGuild().Members.Where(m => m.Rank == GuildRank.GR_LEADER))
                    {
                        leader.Rank = GuildRank.GR_OFFICER;
                    }
                }
                member.Rank = r.TargetRank;
                return new RankChangeResponse();
            });
            On<ChangeSettingsRequest, ChangeSettingsResponse>("GuildRpc", "ChangeSettings", r =>
            {
                // The game sends only the changed fields; an unchanged one comes empty (or 0).
                GuildData guild = MyGuild();
                guild.Description = string.IsNullOrEmpty(r.Description) ? guild.Description : r.Description;
                guild.Icon = r.Icon == 0 ? guild.Icon : r.Icon;
                guild.Language = string.IsNullOrEmpty(r.Language) ? guild.Language : r.Language;
                guild.MessageOfTheDay = string.IsNullOrEmpty(r.MessageOfTheDay) ? guild.MessageOfTheDay : r.MessageOfTheDay;
                guild.RequiredPlayerLevel = r.RequiredLevel == 0 ? guild.RequiredPlayerLevel : r.RequiredLevel;
                guild.Status = r.Status;
                return new ChangeSettingsResponse { ResponseCode = GuildResponseCode.SUCCESS, GuildData = guild };
            });
            On<GuildMessagesRequest, GuildMessagesResponse>("GuildRpc", "UpdateGuildMessages", r =>
            {
                if (Player.GuildData == null)
                {
                    return new GuildMessagesResponse { ResponseCode = GuildResponseCode.NOT_IN_GUILD };
                }
                if (!string.IsNullOrEmpty(r.NewChatText))
                {
                    State.GuildChat.Add(new GuildPlayerChat { PlayerName = Player.Name, PlayerLevel = Player.Level, PlayerRank = MyRank(), Text = r.NewChatText, Time = NowMillis() });
                }
                var reply = new GuildMessagesResponse { ResponseCode = GuildResponseCode.SUCCESS };
                reply.ChatMessages.AddRange(State.GuildChat.Where(c => c.Time > r.LastKnownMessageTime));
                return reply;
            });

            // Guilds ranked by their members' banners in the event (no event: their trophies),
            // paged by Start and Limit; with the members of the player's guild and their own.
            On<LeaderboardRequest, LeaderboardResponse>("LeaderboardRpc", "getGuildLeaderboard", r =>
            {
                LeaderboardResponse reply = LeaderboardPage(GuildRanking(EventIdOrNone(r.EventId)), r);
                if (Player.GuildData != null)
                {
                    // The client ranks members by PlayerXp and shows it as their banners.
                    reply.GuildMembers.AddRange(Player.GuildData.Members.Select(m => new LeaderboardPlayer
                    {
                        Id = m.Id, FullName = m.Name, GuildIcon = Player.GuildData.Icon, SquadXp = MemberScore(r.EventId, m.Id), PlayerXp = MemberScore(r.EventId, m.Id)
                    }));
                }
                return reply;
            });
        }

        private GetGuildSearchResponse Search(Func<GuildData, bool> match)
        {
            var reply = new GetGuildSearchResponse { ResponseCode = GuildResponseCode.SUCCESS };
            reply.GuildData.AddRange(State.Guilds.Where(match));
            return reply;
        }

        /// <summary>Every guild, ranked by the sum of its members' scores (0-based, most first; ties keep the guilds' order).</summary>
        private List<LeaderboardPlayer> GuildRanking(string eventId)
        {
            List<LeaderboardPlayer> ranking = State.Guilds
                .Select(g => new LeaderboardPlayer { Id = g.Id, FullName = g.Name, GuildIcon = g.Icon, SquadXp = g.Members.Sum(m => MemberScore(eventId, m.Id)) })
                .Select((p, i) => new { p, i }).OrderByDescending(x => x.p.SquadXp).ThenBy(x => x.i).Select(x => x.p).ToList();
            for (int i = 0; i < ranking.Count; i++)
            {
                ranking[i].Rank = i;
            }
            return ranking;
        }

        /// <summary>A player's banners in the event (no event: trophies); the other players' come from the seed's leaderboards.</summary>
        private int MemberScore(string eventId, string playerId)
        {
            if (playerId == Player.Id)
            {
                return string.IsNullOrEmpty(eventId) ? Player.Trophies : Player.PvpEvent.First(e => e.Id == eventId).Banners;
            }
            List<LeaderboardPlayer> others = State.Leaderboard.Player;
            if (!string.IsNullOrEmpty(eventId))
            {
                State.EventLeaderboards.TryGetValue(eventId, out others);
            }
            LeaderboardPlayer other = others == null ? null : others.FirstOrDefault(p => p.Id == playerId);
            return other == null ? 0 : other.SquadXp;
        }

        private GuildData MyGuild()
        {
            if (Player.GuildData == null)
            {
                throw new RpcException(400, "INVALID_DATA not in a guild");
            }
            return Player.GuildData;
        }

        private GuildRank MyRank()
        {
            GuildMember me = Player.GuildData == null ? null : Player.GuildData.Members.FirstOrDefault(m => m.Id == Player.Id);
            return me == null ? GuildRank.GR_MEMBER : me.Rank;
        }

        private GuildMember Me(GuildRank rank)
        {
            return new GuildMember { Id = Player.Id, Name = Player.Name, PlayerLevel = Player.Level, Rank = rank, JoinDate = NowMillis(), LastLoginDate = NowMillis() };
        }

        /// <summary>Takes the player out of its guild (or withdraws its application); an emptied guild is dropped.</summary>
        private void LeaveGuild()
        {
            GuildData guild = Player.GuildData;
            if (guild == null)
            {
                return;
            }
            guild.Members.RemoveAll(m => m.Id == Player.Id);
            guild.PendingRequests.RemoveAll(p => p.Id == Player.Id);
            if (guild.Members.Count == 0)
            {
                State.Guilds.Remove(guild);
            }
            else if (!guild.Members.Any(m => m.Rank == GuildRank.GR_LEADER))
            {
                guild.Members[0].Rank = GuildRank.GR_LEADER;
            }
            Player.GuildData = null;
            State.GuildChat.Clear();
        }

        private int Wallet(int id)
        {
            InventoryItem item = Player.Inventory.Item.FirstOrDefault(i => i.Id == id);
            return item == null ? 0 : item.Quantity;
        }

        private void SetWallet(int id, int quantity)
        {
            InventoryItem item = Player.Inventory.Item.FirstOrDefault(i => i.Id == id);
            if (item == null)
            {
                item = new InventoryItem { Id = id };
                Player.Inventory.Item.Add(item);
            }
            item.Quantity = quantity;
        }
    }
}
