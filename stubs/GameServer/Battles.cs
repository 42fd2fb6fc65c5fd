// Stand-in for the game server: battles. The opponent (PvP) or the node's enemy squad (PvE) comes
// from the seed's opponents; the battle is fought out here in rounds (each living unit hits the
// first living enemy for its power, a side of one faction for its faction bonus more) and sent as
// the timeline of actions with its outcome. A PvE battle spends the node's energy, a PvP one stamina.
using System;
using System.Collections.Generic;
using System.Linq;
using Protos;

namespace GameServer
{
    public sealed partial class Rpcs
    {
        private const int MAX_ACTIONS = 200;
        private const int ENERGY_MAX = 24;
        private const long REVENGE_WAIT = 86400;
        private readonly List<BattleRecord> _history = new List<BattleRecord>();
        private readonly Dictionary<string, BattleReplay> _replays = new Dictionary<string, BattleReplay>();
        /// <summary>The opponent matchmaking last sent: the one a PvP battle without a target fights.</summary>
        private MatchedPlayer _matchedOpponent;
        /// <summary>
        /// A nexus map lost at a node that costs potions: the health its enemies had left, by unit
        /// id. A revived squad fights on against them (the fallen stay out); the map's run ending
        /// or the node won forgets it.
        /// </summary>
        private readonly Dictionary<NexusMapStatus, Dictionary<string, int>> _nexusEnemyHealth = new Dictionary<NexusMapStatus, Dictionary<string, int>>();

        private void BattleHandlers()
        {
            On<BattleRequest, BattleResponse>("BattleRpc", "DoBattle", r => Battle(r, false));
            On<BattleRequest, BattleResponse>("BattleRpc", "DoPVPEvent", r => Battle(r, false));
            On<BattleRequest, BattleResponse>("BattleRpc", "DoPVE", r => Battle(r, true));
            On<PVESquadRequest, PVESquadResponse>("BattleRpc", "GetSquadForNode", r =>
            {
                // The node's enemy squad, as matchmaking sends an opponent, with what a win there
                // pays as the guaranteed award.
                if (State.Opponents.Count == 0)
                {
                    throw new RpcException(404, "INVALID_DATA no opponent");
                }
                Node node = string.IsNullOrEmpty(r.EventId) ? Map(r.MapId).Node.FirstOrDefault(n => n.Step == r.Step) : NexusNode(r.MapId, r.Step);
                if (node == null)
                {
                    throw new RpcException(400, "INVALID_DATA no node " + r.Step);
                }
                MatchMakingResponse match = Match(new MatchMakingRequest { EnemyPlayerId = NodeOpponent(r.Step).Id });
                match.Player = ProtoBuf.Serializer.DeepClone(match.Player);
                if (!string.IsNullOrEmpty(r.EventId))
                {
                    match.Player = NexusOpponent(r.EventId, r.MapId, r.Step);
                    match.UnitBattleData.Clear();
                    match.UnitBattleData.AddRange(match.Player.SquadUnit.Select(u => new UnitBattleData { Id = u.Id, Enemy = true, Power = u.Power, Health = u.Health, MaxHealth = u.BattleMaxHealth }));
                }
                int wins = string.IsNullOrEmpty(r.EventId) ? node.Wins : NexusNodeStatus(NexusMap(r.EventId, r.MapId), r.Step).Wins;
                PVEAward award = WinAward(node, wins);
                match.Player.GuaranteedAward = award == null ? null : award.InventoryDelta;
                // How hard the node's squad is for each of the player's squads (by squad index).
                match.Player.Squad = match.Player.Squad ?? new Squad();
                match.Player.Squad.RelativeDifficulty.Clear();
                for (int index = 0; index <= Player.Squad.Select(s => s.SquadIndex).DefaultIfEmpty(0).Max(); index++)
                {
                    Squad squad = Player.Squad.FirstOrDefault(s => s.SquadIndex == index);
                    List<Unit> units = squad == null ? new List<Unit>() : squad.Cell.Select(c => Player.Unit.FirstOrDefault(u => u.Id == c.UnitId)).Where(u => u != null).ToList();
                    match.Player.Squad.RelativeDifficulty.Add(Difficulty(units, match.Player.SquadUnit));
                }
                return new PVESquadResponse { MatchMaking = match };
            });
            On<BattleHistoryRequest, BattleHistoryResponse>("BattleRpc", "GetHistory", r =>
            {
                var reply = new BattleHistoryResponse();
                reply.Battle.AddRange(_history);
                reply.Battle.AddRange(State.BattleHistory);
                // Revenge on a player waits a day from the player's last attack on them, as the
                // game's leaderboard holds a second attack back.
                foreach (BattleRecord battle in reply.Battle)
                {
                    long last = _history.Where(b => b.TargetPlayerId == battle.TargetPlayerId).Select(b => b.UnixTime).DefaultIfEmpty(long.MinValue / 2).Max();
                    battle.TimeTillNextRevenge = Math.Max(0, last + REVENGE_WAIT - NowSeconds());
                }
                return reply;
            });
            On<BattleReplayRequest, BattleReplayResponse>("BattleRpc", "GetReplay", r =>
            {
                BattleReplay replay;
                if (!_replays.TryGetValue(r.BattleId ?? string.Empty, out replay))
                {
                    throw new RpcException(404, "INVALID_DATA no replay " + r.BattleId);
                }
                return new BattleReplayResponse { BattleReplay = replay };
            });
            On<ResetMapProgressRequest, ResetMapProgressResponse>("BattleRpc", "ResetMapProgress", r =>
            {
                // A nexus map (quit): its run starts again from the first node, its held rewards lost.
                if (!string.IsNullOrEmpty(r.EventId))
                {
                    ResetNexusMap(NexusMap(r.EventId, r.MapId));
                    return new ResetMapProgressResponse();
                }
                MapStatus map = Map(r.MapId);
                map.CurrentStep = 1;
                map.Completed = false;
                return new ResetMapProgressResponse();
            });
            // A nexus map lost at a node that costs potions is revived for that cost.
            On<PayToContinueRequest, PayToContinueResponse>("BattleRpc", "PayToContinue", r =>
            {
                NexusMapStatus map = NexusMap(r.EventId, r.MapId);
                if (!map.Reset)
                {
                    throw new RpcException(400, "INVALID_DATA nexus map " + r.MapId + " needs no revive");
                }
                Pay(POTIONS, NexusNode(r.MapId, map.MapStep).PotionCost);
                map.Reset = false;
                return new PayToContinueResponse { Inventory = Player.Inventory };
            });
        }

        private NexusMapStatus NexusMap(string eventId, string mapId)
        {
            NexusMapEvent nexusEvent = Player.NexusMapEvent.FirstOrDefault(e => e.Id == eventId);
            NexusMapStatus map = nexusEvent == null ? null : nexusEvent.NexusMapStatus.FirstOrDefault(m => m.MapId == mapId);
            if (map == null)
            {
                throw new RpcException(400, "INVALID_DATA no nexus map " + eventId + "/" + mapId);
            }
            return map;
        }

        /// <summary>
        /// A nexus node's enemy squad: its seed opponent, a boss node's with twice the health, and
        /// after a revive only what the lost battle left of it.
        /// </summary>
        private MatchedPlayer NexusOpponent(string eventId, string mapId, int step)
        {
            MatchedPlayer opponent = ProtoBuf.Serializer.DeepClone(NodeOpponent(step));
            if (NexusNode(mapId, step).Boss)
            {
                foreach (Unit unit in opponent.SquadUnit)
                {
                    unit.Health *= 2;
                    unit.BattleMaxHealth *= 2;
                }
            }
            Dictionary<string, int> left;
            if (_nexusEnemyHealth.TryGetValue(NexusMap(eventId, mapId), out left))
            {
                opponent.SquadUnit.RemoveAll(u => left[u.Id] <= 0);
                if (opponent.Squad != null)
                {
                    opponent.Squad.Cell.RemoveAll(c => left.ContainsKey(c.UnitId) && left[c.UnitId] <= 0);
                }
                opponent.SquadUnit.ForEach(u => u.Health = left[u.Id]);
            }
            return opponent;
        }

        /// <summary>A node of a nexus map's definition (the game data's nexus maps).</summary>
        private Node NexusNode(string mapId, int step)
        {
            PveMap map = State.GameData.NexusMaps.FirstOrDefault(m => m.Id == mapId);
            Node node = map == null ? null : map.Node.FirstOrDefault(n => n.Step == step);
            if (node == null)
            {
                throw new RpcException(400, "INVALID_DATA no nexus node " + mapId + "/" + step);
            }
            return node;
        }

        private static NexusNodeStatus NexusNodeStatus(NexusMapStatus map, int step)
        {
            NexusNodeStatus node = map.NexusNodeStatus.FirstOrDefault(n => n.NodeStep == step);
            if (node == null)
            {
                node = new NexusNodeStatus { NodeStep = step };
                map.NexusNodeStatus.Add(node);
            }
            return node;
        }

        /// <summary>A nexus map's run ends (quit or completed): back to the first node, the best wins kept.</summary>
        private void ResetNexusMap(NexusMapStatus map)
        {
            _nexusEnemyHealth.Remove(map);
            map.MapStep = 1;
            map.Committed = false;
            map.Reset = false;
            map.DelayedRewards = null;
            foreach (NexusNodeStatus node in map.NexusNodeStatus)
            {
                node.PreviousWins = Math.Max(node.PreviousWins, node.Wins);
                node.Wins = 0;
                node.Losses = 0;
            }
        }

        /// <summary>
        /// A nexus node's battle: the first commits the map (a run of a run-gated event); a win
        /// holds the node's award back on the map and moves to the next node, and the last node's
        /// win pays out all that was held and ends the run; a loss at a node that costs potions
        /// leaves the map to be revived or quit.
        /// </summary>
        private void NexusBattle(BattleRequest request, BattleResult result)
        {
            NexusMapEvent nexusEvent = Player.NexusMapEvent.First(e => e.Id == request.EventId);
            NexusMapStatus map = NexusMap(request.EventId, request.TargetId);
            Node node = NexusNode(request.TargetId, request.PveNodeStep);
            if (request.PveNodeStep != map.MapStep || map.Reset)
            {
                throw new RpcException(400, "INVALID_DATA nexus node " + request.PveNodeStep + " is not open");
            }
            if (!map.Committed)
            {
                map.Committed = true;
                if (nexusEvent.MaximumRuns > 0)
                {
                    nexusEvent.RemainingAvailableRuns--;
                }
            }
            NexusNodeStatus status = NexusNodeStatus(map, node.Step);
            if (result.Outcome != Outcome.WIN)
            {
                status.Losses++;
                map.Reset = node.PotionCost > 0;
                if (map.Reset)
                {
                    // Each enemy's health at the start less the hits it took.
                    _nexusEnemyHealth[map] = result.UnitBattleData.Where(u => u.Enemy).ToDictionary(u => u.Id, u => u.Health + result.Action.SelectMany(a => a.Target).Where(t => t.TargetUnitId == u.Id).Sum(t => t.HealthDelta + t.HealthFactionDelta));
                }
                return;
            }
            _nexusEnemyHealth.Remove(map);
            PVEAward award = WinAward(node, status.Wins);
            status.Wins++;
            GainXp(award == null ? 10 : award.XpGain, result);
            map.DelayedRewards = map.DelayedRewards ?? new InventoryDelta { Delayed = true };
            if (award != null && award.InventoryDelta != null)
            {
                AddItems(map.DelayedRewards, award.InventoryDelta.Item);
            }
            int lastStep = State.GameData.NexusMaps.First(m => m.Id == request.TargetId).Node.Max(n => n.Step);
            if (node.Step < lastStep)
            {
                var delta = ProtoBuf.Serializer.DeepClone(award == null || award.InventoryDelta == null ? new InventoryDelta() : award.InventoryDelta);
                delta.Delayed = true;
                result.BattleAward.Add(delta);
                map.MapStep++;
                return;
            }
            // The last node: all that was held comes now (the client holds it until the map screen closes).
            foreach (InventoryItem item in map.DelayedRewards.Item)
            {
                SetWallet(item.Id, Wallet(item.Id) + item.Quantity);
            }
            result.BattleAward.Add(map.DelayedRewards);
            result.AwardDelayedLoot = true;
            map.Completions++;
            ResetNexusMap(map);
        }

        /// <summary>
        /// A squad's strength is its total power times its total health; an enemy a fifth or more
        /// weaker is easy, a fifth or more stronger hard.
        /// </summary>
        private static Difficulty Difficulty(List<Unit> mine, List<Unit> theirs)
        {
            double own = (double)mine.Sum(u => u.Power) * mine.Sum(u => u.Health);
            double enemy = (double)theirs.Sum(u => u.Power) * theirs.Sum(u => u.Health);
            return enemy * 1.2 <= own ? Protos.Difficulty.EASY : enemy >= own * 1.2 ? Protos.Difficulty.HARD : Protos.Difficulty.MEDIUM;
        }

        /// <summary>The enemy squad of a PvE node: the seed's opponents in turn, by the node's step.</summary>
        private MatchedPlayer NodeOpponent(int step)
        {
            return State.Opponents[Math.Max(0, step - 1) % State.Opponents.Count];
        }

        private MapStatus Map(string id)
        {
            MapStatus map = Player.PveStatus.MapStatus.FirstOrDefault(m => m.Id == id);
            if (map == null)
            {
                throw new RpcException(400, "INVALID_DATA no map " + id);
            }
            return map;
        }

        private BattleResponse Battle(BattleRequest request, bool pve)
        {
            Squad squad = Player.Squad.FirstOrDefault(s => s.SquadIndex == request.SquadIndex) ?? Player.Squad.FirstOrDefault();
            if (squad == null || squad.Cell.Count == 0)
            {
                throw new RpcException(400, "INVALID_DATA empty squad " + request.SquadIndex);
            }
            if (State.Opponents.Count == 0)
            {
                throw new RpcException(404, "INVALID_DATA no opponent");
            }
            MatchedPlayer opponent = pve && !string.IsNullOrEmpty(request.EventId)
                ? NexusOpponent(request.EventId, request.TargetId, request.PveNodeStep)
                : pve
                ? NodeOpponent(request.PveNodeStep)
                : State.Opponents.FirstOrDefault(o => o.Id == request.TargetId) ?? _matchedOpponent ?? State.Opponents[0];
            // A PvP event battle (DoPVPEvent names the event) fights for the event's banners.
            string eventId = pve ? null : EventIdOrNone(request.EventId);
            PVPEvent pvpEvent = string.IsNullOrEmpty(eventId) ? null : Player.PvpEvent.First(e => e.Id == eventId);
            // The PvE node: of the battle's map (the request's target), or of the nexus map.
            Node node = !pve ? null : string.IsNullOrEmpty(request.EventId)
                ? Player.PveStatus.MapStatus.Where(m => m.Id == request.TargetId).SelectMany(m => m.Node).FirstOrDefault(n => n.Step == request.PveNodeStep)
                : NexusNode(request.TargetId, request.PveNodeStep);
            int losses = node == null ? 0 : string.IsNullOrEmpty(request.EventId) ? node.Losses : NexusNodeStatus(NexusMap(request.EventId, request.TargetId), node.Step).Losses;

            List<Unit> mine = squad.Cell.Select(c => Player.Unit.FirstOrDefault(u => u.Id == c.UnitId)).Where(u => u != null).ToList();
            List<Unit> theirs = opponent.SquadUnit.ToList();
            var result = new BattleResult { Id = NewId("battle"), EnemySquad = opponent.Squad ?? new Squad(), CurrentServerTime = NowSeconds() };
            result.Unit.AddRange(mine);
            result.EnemyUnit.AddRange(theirs);
            bool won = Fight(mine, theirs, FactionBonus(mine), FactionBonus(theirs), result);
            result.Outcome = won ? Outcome.WIN : Outcome.LOSE;
            // A win asks the client for a rating; the client shows it once a session and not again once answered for its version.
            result.RateThisApp = won;
            // What the fight costs, as the game checks it before: a PvE node its energy (a retry
            // after a loss is free unless the node charges on retry: its CurrentEnergyCost), a PvP
            // fight one stamina.
            if (pve)
            {
                Player.EnergyFullTime = Spend(Player.EnergyFullTime, node == null || (!node.ChargeOnRetry && losses != 0) ? 0 : node.EnergyCost, Player.EnergyRegenRate);
            }
            else
            {
                Player.StaminaFullTime = Spend(Player.StaminaFullTime, 1, Player.StaminaRegenRate);
            }

            if (pve && !string.IsNullOrEmpty(request.EventId))
            {
                NexusBattle(request, result);
            }
            else if (won)
            {
                int xp = 10;
                if (pve)
                {
                    PVEAward award = node == null ? null : WinAward(node, node.Wins);
                    if (node != null)
                    {
                        node.Wins++;
                    }
                    if (award != null)
                    {
                        xp = award.XpGain;
                        PveAward(award, "BATTLE_AWARD", result);
                    }
                    // The win that brings the node to its wins to master also gives its mastery award.
                    if (node != null && node.Wins == node.WinsToMaster && node.NodeMasteryAward != null)
                    {
                        xp += node.NodeMasteryAward.XpGain;
                        PveAward(node.NodeMasteryAward, "PVE_NODE_MASTERY", result);
                    }
                    foreach (MapStatus map in Player.PveStatus.MapStatus.Where(m => m.Id == request.TargetId && m.Node.Any(n => n.Step == request.PveNodeStep)))
                    {
                        if (map.CurrentStep == request.PveNodeStep)
                        {
                            map.CurrentStep = Math.Min(map.CurrentStep + 1, map.TotalSteps);
                            map.Completed |= request.PveNodeStep >= map.TotalSteps;
                        }
                    }
                }
                else
                {
                    result.TrophiesDelta = opponent.TrophiesGain;
                }
                GainXp(xp, result);
            }
            else if (!pve)
            {
                result.TrophiesDelta = -Math.Min(opponent.TrophiesLoss, pvpEvent == null ? Player.Trophies : pvpEvent.Banners);
            }
            else if (node != null)
            {
                // As the game counts a lost battle on the node.
                node.Losses++;
            }
            if (pvpEvent == null)
            {
                Player.Trophies += result.TrophiesDelta;
            }
            else
            {
                EventBattle(pvpEvent, result);
            }

            result.PlayerLevel = Player.Level;
            result.PlayerXp = Player.Xp;
            result.PlayerCurrentLevelXp = Player.CurrentLevelXp;
            result.PlayerNextLevelXp = Player.NextLevelXp;
            result.PlayerTrophies = pvpEvent == null ? Player.Trophies : pvpEvent.Banners;
            result.PlayerInventory = Player.Inventory;
            result.EnergyFullTime = Player.EnergyFullTime;
            result.StaminaFullTime = Player.StaminaFullTime;

            if (!pve)
            {
                _history.Insert(0, new BattleRecord { Id = result.Id, UnixTime = NowSeconds(), Outcome = result.Outcome, Initiated = true, ReplayAvailable = true, TargetPlayerId = opponent.Id, TargetPlayerFullName = opponent.FullName, TargetPlayerAvatarRef = opponent.AvatarRef });
                var replay = new BattleReplay { AllySquad = squad, EnemySquad = result.EnemySquad, Outcome = result.Outcome };
                replay.AllyUnit.AddRange(mine);
                replay.EnemyUnit.AddRange(theirs);
                replay.Action.AddRange(result.Action);
                replay.UnitBattleData.AddRange(result.UnitBattleData);
                _replays[result.Id] = replay;
            }
            return new BattleResponse { Result = result };
        }

        /// <summary>
        /// Spends points of a value that refills over time. The game reads the value as its maximum
        /// less one point for each regen period (or part of one) left until its full time
        /// (RegenUpdater), so each point spent puts the full time one period later, from now when
        /// the value is full.
        /// </summary>
        private static long Spend(long fullTime, int points, int regenRate)
        {
            return points <= 0 ? fullTime : Math.Max(fullTime, NowSeconds()) + (long)points * regenRate;
        }

        /// <summary>
        /// What a node's win pays, as the game's node rewards (MapNodeRewardsDO) preview it: the
        /// node's default award, and on its first win the first-win award added to it (one award,
        /// since the completion and results screens show one battle award's gold).
        /// </summary>
        private static PVEAward WinAward(Node node, int wins)
        {
            if (wins > 0 || node.FirstWinAward == null || node.DefaultAward == null)
            {
                return wins == 0 && node.FirstWinAward != null ? node.FirstWinAward : node.DefaultAward;
            }
            PVEAward award = ProtoBuf.Serializer.DeepClone(node.DefaultAward);
            award.XpGain += node.FirstWinAward.XpGain;
            award.InventoryDelta = award.InventoryDelta ?? new InventoryDelta();
            if (node.FirstWinAward.InventoryDelta != null)
            {
                AddItems(award.InventoryDelta, node.FirstWinAward.InventoryDelta.Item);
            }
            return award;
        }

        /// <summary>Adds the items' quantities to a delta, each to its item there or as a new one.</summary>
        private static void AddItems(InventoryDelta into, IEnumerable<InventoryItem> items)
        {
            foreach (InventoryItem item in items)
            {
                InventoryItem same = into.Item.FirstOrDefault(i => i.Id == item.Id);
                if (same == null)
                {
                    into.Item.Add(new InventoryItem { Id = item.Id, Quantity = item.Quantity });
                }
                else
                {
                    same.Quantity += item.Quantity;
                }
            }
        }

        /// <summary>Credits a PvE award's items and sends them as a battle award with its reason.</summary>
        private void PveAward(PVEAward award, string reasonCode, BattleResult result)
        {
            if (award.InventoryDelta == null)
            {
                return;
            }
            foreach (InventoryItem item in award.InventoryDelta.Item)
            {
                SetWallet(item.Id, Wallet(item.Id) + item.Quantity);
            }
            InventoryDelta delta = ProtoBuf.Serializer.DeepClone(award.InventoryDelta);
            delta.ReasonCode = reasonCode;
            result.BattleAward.Add(delta);
        }

        /// <summary>
        /// A side's faction bonus, as the battle intro shows it (UnitFactionUtil): when all its units
        /// but giants share a faction, the sum of their definitions' faction formation bonuses.
        /// </summary>
        private float FactionBonus(List<Unit> units)
        {
            List<UnitDef> defs = units.Select(u => State.GameData.Units.FirstOrDefault(d => d.Id == u.DefinitionId)).Where(d => d != null && !d.Giant).ToList();
            return defs.Count > 0 && defs.Aggregate(15, (shared, d) => shared & d.Faction) != 0 ? defs.Sum(d => d.FactionFormationBonus) : 0f;
        }

        /// <summary>
        /// Fights in rounds (each one begins with a new-round action, which the battle screen counts)
        /// and records every hit as an action: a unit's power, and its side's faction bonus of it as
        /// faction damage. True when the player's side wins.
        /// </summary>
        private static bool Fight(List<Unit> mine, List<Unit> theirs, float myBonus, float theirBonus, BattleResult result)
        {
            var health = mine.Concat(theirs).ToDictionary(u => u.Id, u => Math.Max(1, u.Health));
            foreach (Unit unit in mine.Concat(theirs))
            {
                result.UnitBattleData.Add(new UnitBattleData { Id = unit.Id, Enemy = theirs.Contains(unit), Power = unit.Power, Health = health[unit.Id], MaxHealth = health[unit.Id] });
            }
            Func<List<Unit>, Unit> firstAlive = side => side.FirstOrDefault(u => health[u.Id] > 0);
            while (result.Action.Count < MAX_ACTIONS && firstAlive(mine) != null && firstAlive(theirs) != null)
            {
                if (result.Action.Count > 0)
                {
                    result.Action.Add(new BattleAction { ActionId = "NEWROUND", AbilityId = "NEWROUND" });
                }
                foreach (Unit attacker in mine.Concat(theirs).ToList())
                {
                    List<Unit> enemies = mine.Contains(attacker) ? theirs : mine;
                    Unit target = firstAlive(enemies);
                    if (health[attacker.Id] <= 0 || target == null)
                    {
                        continue;
                    }
                    int damage = Math.Max(1, attacker.Power);
                    int factionDamage = (int)Math.Round(damage * (mine.Contains(attacker) ? myBonus : theirBonus));
                    health[target.Id] -= damage + factionDamage;
                    var action = new BattleAction { ActionId = "attack", UnitId = attacker.Id };
                    action.Target.Add(new Target { TargetUnitId = target.Id, HealthDelta = -damage, HealthFactionDelta = -factionDamage });
                    result.Action.Add(action);
                }
            }
            return firstAlive(theirs) == null;
        }

        /// <summary>
        /// Adds the player's xp. A level-up refills energy and stamina and raises the maximum energy
        /// to what the levels' data gives up to the new level, sent as a resource-max award (the
        /// level-up screen shows the raise).
        /// </summary>
        private void GainXp(int xp, BattleResult result)
        {
            int level = Player.Level;
            Player.Xp += xp;
            while (Player.NextLevelXp > 0 && Player.Xp >= Player.NextLevelXp)
            {
                Player.Level++;
                Player.CurrentLevelXp = Player.NextLevelXp;
                Player.NextLevelXp *= 2;
            }
            if (Player.Level == level)
            {
                return;
            }
            Player.EnergyFullTime = Player.StaminaFullTime = NowSeconds();
            int max = State.LevelEnergyMax.Where(l => l.Key <= Player.Level).Select(l => l.Value).DefaultIfEmpty(Player.EnergyMax).Max();
            if (max > Player.EnergyMax)
            {
                var award = new InventoryDelta { ReasonCode = "RESOURCE_MAX_INCREASE" };
                award.Item.Add(new InventoryItem { Id = ENERGY_MAX, Quantity = max - Player.EnergyMax });
                result.BattleAward.Add(award);
                Player.EnergyMax = max;
            }
        }
    }
}
