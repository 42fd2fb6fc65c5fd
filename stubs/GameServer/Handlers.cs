// Stand-in for the game server: what the methods do. Plain rules: one player, opponents and
// other guilds come from the seed, a purchase with real money is refused as unpaid.
using System;
using System.Collections.Generic;
using System.Linq;
using Protos;

namespace GameServer
{
    public sealed partial class Rpcs
    {
        private PlayerResponse Player { get { return State.Player; } }
        private int _nextOpponent;
        private int _nextId = 1;

        private static long NowSeconds() { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }
        private static long NowMillis() { return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); }
        // A new id is never one that the seed already gave a unit, rune or gear of the player.
        private string NewId(string prefix)
        {
            string id;
            do { id = prefix + "-" + (_nextId++); }
            while (Player.Unit.Any(u => u.Id == id) || Player.Rune.Any(r => r.Id == id) || Player.Gear.Any(g => g.GearId == id));
            return id;
        }

        private void Handlers()
        {
            // Sign-in: one player; a guest gets a fresh token for it. Social sign-ins are not
            // available here.
            On<AuthGuestRequest, AuthGuestResponse>("AuthRpc", "DoAuthGuest", r => new AuthGuestResponse { AuthId = Player.Id, AuthToken = Guid.NewGuid().ToString("N") });
            On<AuthFacebookRequest, AuthFacebookResponse>("AuthRpc", "DoAuthFacebook", r => { throw new RpcException(401, "NOT_SIGNED_IN Facebook sign-in is not available"); });
            On<AuthGoogleRequest, AuthGoogleResponse>("AuthRpc", "DoAuthGoogle", r => { throw new RpcException(401, "NOT_SIGNED_IN Google sign-in is not available"); });
            On<AuthGameCenterRequest, AuthGameCenterResponse>("AuthRpc", "DoAuthGameCenter", r => { throw new RpcException(401, "NOT_SIGNED_IN Game Center sign-in is not available"); });
            On<LinkFacebookRequest, LinkFacebookResponse>("AuthRpc", "LinkFacebook", r => { throw new RpcException(401, "NOT_SIGNED_IN Facebook is not available"); });

            // Content
            On<MetadataRequest, MetadataResponse>("ContentRpc", "GetMetadata", r => { State.Metadata.ServerTimestamp = NowSeconds(); return State.Metadata; });
            On<GameDataRequest, GameDataResponse>("GameRpc", "GetGameData", r => State.GameData);
            On<LocalizationBundleRequest, LocalizationBundleResponse>("GameRpc", "GetLocalizationBundle", r => State.Localization);

            // Player
            // The player comes with the store's catalogue (a combined request's store part).
            On<PlayerRequest, PlayerResponse>("PlayerRpc", "GetPlayer", r => { Player.Store = Catalogue(); return Stamp(Player); });
            On<PlayerRequest, PlayerResponse>("PlayerRpc", "Reset", r => { State.Player = State.SeedPlayer(); return Stamp(Player); });
            On<PlayerUpdateRequest, PlayerUpdateResponse>("PlayerRpc", "UpdatePlayer", r =>
            {
                if (!string.IsNullOrEmpty(r.Name) && r.Name != Player.Name)
                {
                    Player.Name = r.Name;
                    Player.NameChangeCount++;
                }
                Player.EulaAccepted |= r.EulaAccepted;
                return new PlayerUpdateResponse();
            });
            On<UpdateFtueStateRequest, UpdateFtueStateResponse>("PlayerRpc", "UpdateFtueState", r =>
            {
                Player.FtueCompleteConsume |= r.FtueCompleteConsume;
                Player.FtueCompleteFortify |= r.FtueCompleteFortify;
                return new UpdateFtueStateResponse();
            });
            On<SetEarlyFeatureAccessRequest, SetEarlyFeatureAccessResponse>("PlayerRpc", "SetEarlyFeatureAccess", r => { Player.EarlyFeatureAccess = r.EarlyFeatureAccess; return new SetEarlyFeatureAccessResponse(); });

            // Units, squads, runes
            On<GetRosterRequest, GetRosterResponse>("UnitRpc", "GetRoster", r => Roster());
            On<UpdateSquadRequest, UpdateSquadResponse>("UnitRpc", "UpdateSquad", r =>
            {
                foreach (Squad squad in r.Squad)
                {
                    Player.Squad.RemoveAll(s => s.SquadIndex == squad.SquadIndex);
                    Player.Squad.Add(squad);
                }
                Player.Squad.Sort((a, b) => a.SquadIndex.CompareTo(b.SquadIndex));
                return new UpdateSquadResponse();
            });
            On<GetRunesRequest, GetRunesResponse>("UnitRpc", "GetRunes", r =>
            {
                var reply = new GetRunesResponse();
                reply.Rune.AddRange(Player.Rune);
                return reply;
            });

            // PvE and battles
            On<PVEStatusRequest, PVEStatusResponse>("BattleRpc", "GetPVEStatus", r =>
            {
                var reply = new PVEStatusResponse { CurrentMapStep = Player.PveStatus.CurrentMapStep };
                reply.MapStatus.AddRange(Player.PveStatus.MapStatus);
                return reply;
            });

            // Store: catalogue from the seed; real money is never taken here.
            On<StoreRequest, StoreResponse>("StoreRpc", "GetStore", r => State.Store);

            // Matchmaking: opponents are taken from the seed in turn.
            On<MatchMakingRequest, MatchMakingResponse>("MatchMakingRpc", "findPlayer", r => Match(r));
            On<MatchMakingRequest, MatchMakingResponse>("MatchMakingRpc", "getPlayer", r => Match(r));
            On<MatchMakingRequest, MatchMakingResponse>("MatchMakingRpc", "initiateRevenge", r => Match(r));
            // The stats of the opponent already matched, after the player's squad or runes changed.
            On<MatchMakingRequest, MatchMakingResponse>("MatchMakingRpc", "checkBattleStats", r => Match(new MatchMakingRequest { EnemyPlayerId = _matchedOpponent == null ? r.EnemyPlayerId : _matchedOpponent.Id, EventId = r.EventId }));

            GuildHandlers();
            UnitHandlers();
            StoreHandlers();
            BattleHandlers();
            OtherHandlers();
            EventHandlers();
        }

        private PlayerResponse Stamp(PlayerResponse player)
        {
            player.CurrentServerTime = NowSeconds();
            return player;
        }

        private GetRosterResponse Roster()
        {
            var reply = new GetRosterResponse { Gallery = Player.Gallery, SquadSlotsAvailable = Player.SquadSlotsAvailable };
            reply.Unit.AddRange(Player.Unit);
            reply.Squad.AddRange(Player.Squad);
            return reply;
        }

        private MatchMakingResponse Match(MatchMakingRequest request)
        {
            if (State.Opponents.Count == 0)
            {
                throw new RpcException(404, "INVALID_DATA no opponent");
            }
            MatchedPlayer opponent = State.Opponents.FirstOrDefault(o => o.Id == request.EnemyPlayerId)
                ?? State.Opponents[_nextOpponent++ % State.Opponents.Count];
            _matchedOpponent = opponent;
            var reply = new MatchMakingResponse { Player = opponent };
            // The client reads the guaranteed award of every opponent (none for PvP in the seed).
            opponent.GuaranteedAward = opponent.GuaranteedAward ?? new InventoryDelta();
            foreach (Unit unit in opponent.SquadUnit)
            {
                reply.UnitBattleData.Add(new UnitBattleData { Id = unit.Id, Enemy = true, Power = unit.Power, Health = unit.Health, MaxHealth = unit.Health });
            }
            return reply;
        }
    }
}
