// Stand-in for the game server: units, squads, runes, gear and the store. Costs are taken from
// the wallet (wallet item ids: 1 gems, 4 gold, 6 potions); an unknown id or too little money is
// refused with 400.
using System;
using System.Collections.Generic;
using System.Linq;
using Protos;

namespace GameServer
{
    public sealed partial class Rpcs
    {
        private const int GEMS = 1;
        private const int POTIONS = 13;
        private const int SEED_XP = 10;

        private void UnitHandlers()
        {
            On<TrainUnitRequest, TrainUnitResponse>("UnitRpc", "TrainUnit", r =>
            {
                Unit target = MyUnit(r.TargetId);
                // Each seed brings its definition's training xp worth (as the training screen's preview counts).
                Feed(target, r.SeedId, (seed, def) => def != null ? def.TrainingXpWorth : SEED_XP);
                return new TrainUnitResponse { Unit = target };
            });
            On<ConsumeUnitsRequest, ConsumeUnitsResponse>("UnitRpc", "ConsumeUnits", r =>
            {
                Unit target = MyUnit(r.TargetId);
                // Each seed is worth the player's consume xp for its rarity (giants their own
                // table); the consume level is the number of level thresholds reached.
                foreach (string id in r.SeedId)
                {
                    UnitDef def = State.GameData.Units.FirstOrDefault(d => d.Id == MyUnit(id).DefinitionId);
                    int[] worths = (def != null && def.Giant ? Player.ConsumeXpBaseWorthsGiant : Player.ConsumeXpBaseWorthsStandard)
                        .Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray();
                    int rarity = def != null ? def.Rarity : 1;
                    target.ConsumeXp += worths.Length > 0 ? worths[Math.Min(Math.Max(rarity, 1), worths.Length) - 1] : SEED_XP;
                }
                target.ConsumeLevel = Math.Max(1, State.GameData.ConsumeLevelXp.Count(xp => xp <= target.ConsumeXp));
                // A seed passes on its own xp and its rarity's level xp bonus (giants their own table).
                Feed(target, r.SeedId, (seed, def) =>
                {
                    int[] bonus = (def != null && def.Giant ? Player.ConsumeLevelXpBonusWorthsGiant : Player.ConsumeLevelXpBonusWorthsStandard)
                        .Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray();
                    int rarity = def != null ? def.Rarity : 1;
                    return seed.Xp + (bonus.Length > 0 ? bonus[Math.Min(Math.Max(rarity, 1), bonus.Length) - 1] : 0);
                });
                return new ConsumeUnitsResponse { Unit = target };
            });
            On<PromoteUnitRequest, PromoteUnitResponse>("UnitRpc", "PromoteUnit", r =>
            {
                Unit target = MyUnit(r.TargetId);
                Unit seed = MyUnit(r.SeedId);
                UnitDef def = State.GameData.Units.FirstOrDefault(d => d.Id == target.DefinitionId);
                UnitDef seedDef = State.GameData.Units.FirstOrDefault(d => d.Id == seed.DefinitionId);
                if (def == null || seedDef == null || seed == target || def.PromoteTo == 0 || seedDef.PromoteTo == 0 || def.PromoteGroup != seedDef.PromoteGroup)
                {
                    throw new RpcException(400, "INVALID_DATA unit " + r.TargetId + " cannot be promoted with " + r.SeedId);
                }
                // Two units of one promote group make the unit the higher of them promotes to (as the
                // promote screen shows it), at that definition's base stats.
                UnitDef promoted = State.GameData.Units.FirstOrDefault(d => d.Id == (seedDef.PromotionLevel > def.PromotionLevel ? seedDef : def).PromoteTo);
                if (promoted == null)
                {
                    throw new RpcException(400, "INVALID_DATA no unit definition to promote " + r.TargetId + " to");
                }
                Player.Unit.Remove(seed);
                target.DefinitionId = promoted.Id;
                target.Power = promoted.BasePower;
                target.Health = promoted.BaseHealth;
                target.BattleMaxHealth = promoted.BaseHealth;
                return new PromoteUnitResponse { Unit = target };
            });
            On<EvoUpgradeUnitRequest, EvoUpgradeUnitResponse>("UnitRpc", "EvoUpgradeUnit", r =>
            {
                Unit unit = MyUnit(r.UnitId);
                unit.Level++;
                return new EvoUpgradeUnitResponse { Unit = unit };
            });
            On<AssignGearRequest, AssignGearResponse>("UnitRpc", "AssignGear", r =>
            {
                Unit unit = MyUnit(r.UnitId);
                // The squad screen names the gear by its definition's id.
                Gear gear = Player.Gear.FirstOrDefault(g => g.GearId == r.GearId) ?? Player.Gear.FirstOrDefault(g => g.GearDefId == r.GearId);
                if (gear == null)
                {
                    throw new RpcException(400, "INVALID_DATA no gear " + r.GearId);
                }
                UnitDef def = State.GameData.Units.FirstOrDefault(d => d.Id == unit.DefinitionId);
                if (def == null || r.UnitGearSlot < 0 || r.UnitGearSlot >= def.NumGearSlots)
                {
                    throw new RpcException(400, "INVALID_DATA unit " + r.UnitId + " has no gear slot " + r.UnitGearSlot);
                }
                if (unit.GearSlot.Any(g => g.GearDefId == gear.GearDefId))
                {
                    return new AssignGearResponse { ResponseCode = GearResponseCode.RESPONSE_DUPLICATE_GEAR, Unit = unit };
                }
                // The gear leaves the inventory for the unit's slot (one entry a slot, in slot order;
                // one with no gear def id is empty); gear already in that slot is replaced.
                Player.Gear.Remove(gear);
                while (unit.GearSlot.Count <= r.UnitGearSlot)
                {
                    unit.GearSlot.Add(new Gear());
                }
                unit.GearSlot[r.UnitGearSlot] = gear;
                return new AssignGearResponse { ResponseCode = GearResponseCode.SUCCESS, GearUsed = gear.GearId, Unit = unit };
            });
            On<SellGearRequest, SellGearResponse>("UnitRpc", "SellGear", r =>
            {
                // The squad screen names the gear by its definition's id.
                Gear gear = Player.Gear.FirstOrDefault(g => g.GearId == r.GearId) ?? Player.Gear.FirstOrDefault(g => g.GearDefId == r.GearId);
                if (gear == null)
                {
                    throw new RpcException(400, "INVALID_DATA no gear " + r.GearId);
                }
                Player.Gear.Remove(gear);
                // A sold gear brings the gold of its rarity (the game data's table, rarity 1 first).
                GearDef def = State.GameData.GearDefs.FirstOrDefault(d => d.Id == gear.GearDefId);
                if (def != null && def.Rarity >= 1 && def.Rarity <= State.GameData.GearRarityGold.Count)
                {
                    SetWallet(GOLD, Wallet(GOLD) + State.GameData.GearRarityGold[def.Rarity - 1]);
                }
                return new SellGearResponse { ResponseCode = global::GearResponseCode.RESPONSE_SUCCESS };
            });
            On<RemoveFortifyRequest, RemoveFortifyResponse>("UnitRpc", "RemoveFortify", r =>
            {
                Unit unit = MyUnit(r.UnitId);
                var reply = new RemoveFortifyResponse { ParentUnitId = r.UnitId };
                // Index -1 empties every filled slot.
                foreach (FortifySlot slot in unit.FortifySlot.Where(s => r.FortifyIndex < 0 || s.Index == r.FortifyIndex).ToList())
                {
                    unit.FortifySlot.Remove(slot);
                    reply.FortifySlot.Add(new FortifySlot { Index = slot.Index });
                }
                return reply;
            });
            On<FortifyUnitRequest, FortifyUnitResponse>("UnitRpc", "Fortify", r =>
            {
                var reply = new FortifyUnitResponse { ParentUnitId = r.ParentUnitId };
                Unit parent = MyUnit(r.ParentUnitId);
                foreach (FortifySlotInput slot in r.Slot.Where(s => s.UnitId != null))
                {
                    FortifySlot filled = new FortifySlot { Index = slot.Index, UnitDefId = MyUnit(slot.UnitId).DefinitionId.ToString() };
                    // The parent keeps the child's definition in the slot (a new child replaces the old).
                    parent.FortifySlot.RemoveAll(s => s.Index == slot.Index);
                    parent.FortifySlot.Add(filled);
                    reply.FortifySlot.Add(filled);
                    Player.Unit.RemoveAll(u => u.Id == slot.UnitId);
                }
                return reply;
            });
            On<IncreaseSquadLevelRequest, GetRosterResponse>("UnitRpc", "IncreaseSquadLevel", r =>
            {
                foreach (Unit unit in Player.Unit)
                {
                    unit.Level++;
                }
                return Roster();
            });
            On<GetRosterRequest, GetRosterResponse>("UnitRpc", "GrantAllUnits", r =>
            {
                List<int> ids = string.IsNullOrEmpty(r.UnitDefList)
                    ? State.GameData.Units.Select(d => d.Id).ToList()
                    : r.UnitDefList.Split(',').Select(s => int.Parse(s.Trim())).Where(id => State.GameData.Units.Any(d => d.Id == id)).ToList();
                foreach (int id in ids)
                {
                    UnitDef def = State.GameData.Units.First(d => d.Id == id);
                    Player.Unit.Add(new Unit { Id = NewId("u"), DefinitionId = id, Level = 1, ConsumeLevel = 1, NextLevelXp = 100, Power = def.BasePower, Health = def.BaseHealth, BattleMaxHealth = def.BaseHealth, CreatedTimeUtc = NowSeconds(), FortificationSlotsUnlocked = FortifySlots() });
                }
                return Roster();
            });
            On<GetRunesRequest, GetRunesResponse>("UnitRpc", "GrantAllRunes", r =>
            {
                foreach (RuneDef def in State.GameData.Runes)
                {
                    Player.Rune.Add(new Rune { Id = NewId("r"), RuneDefId = def.Id, NewlyOwned = true });
                }
                var reply = new GetRunesResponse();
                reply.Rune.AddRange(Player.Rune);
                return reply;
            });
            On<ApplyRunesRequest, ApplyRunesResponse>("UnitRpc", "ApplyRunes", r =>
            {
                Squad squad = Player.Squad.FirstOrDefault(s => s.SquadIndex == r.SquadIndex);
                if (squad == null)
                {
                    throw new RpcException(400, "INVALID_DATA no squad " + r.SquadIndex);
                }
                foreach (Rune rune in r.RuneToDelete)
                {
                    Player.Rune.RemoveAll(x => x.Id == rune.Id);
                    squad.RuneId.Remove(rune.Id);
                }
                foreach (Rune rune in r.Rune.Where(x => !squad.RuneId.Contains(x.Id)))
                {
                    squad.RuneId.Add(rune.Id);
                    // An applied rune is active for its definition's duration from now on.
                    Rune owned = Player.Rune.FirstOrDefault(x => x.Id == rune.Id);
                    RuneDef def = owned == null ? null : State.GameData.Runes.FirstOrDefault(d => d.Id == owned.RuneDefId);
                    if (def != null && owned.ExpireTime == 0)
                    {
                        owned.ExpireTime = NowSeconds() + def.Duration;
                    }
                }
                var reply = new ApplyRunesResponse();
                reply.Rune.AddRange(Player.Rune);
                return reply;
            });
            On<CraftRunesRequest, CraftRunesResponse>("UnitRpc", "CraftRunes", r =>
            {
                foreach (Rune rune in r.InputRunes)
                {
                    if (Player.Rune.RemoveAll(x => x.Id == rune.Id) == 0)
                    {
                        throw new RpcException(400, "INVALID_DATA no rune " + rune.Id);
                    }
                }
                RuneDef def = State.GameData.Runes.FirstOrDefault();
                var reply = new CraftRunesResponse { ResponseCode = RuneCraftingResponseCode.SUCCESS };
                if (def != null)
                {
                    Player.Rune.Add(new Rune { Id = NewId("r"), RuneDefId = def.Id, NewlyOwned = true });
                    reply.CraftedRuneCount = 1;
                }
                reply.RuneInventory.AddRange(Player.Rune);
                return reply;
            });
        }

        /// <summary>The store item type of a pack of units (as PackOpeningScreenGS names it).</summary>
        private const int UNIT_PACK = 10;
        private int _nextPackUnit;

        /// <summary>The store's catalogue as a purchase reply carries it (the client replaces its store with it).</summary>
        private Store Catalogue()
        {
            var store = new Store { StoreVersion = State.Store.StoreVersion };
            store.StoreItem.AddRange(State.Store.StoreItem);
            return store;
        }

        private void StoreHandlers()
        {
            On<StoreTransactionRequest, StoreTransactionResponse>("StoreRpc", "BuyItem", r =>
            {
                if (!string.IsNullOrEmpty(r.Receipt))
                {
                    throw new RpcException(402, "INVALIDRECEIPT the purchase is not paid");
                }
                StoreItem item = State.Store.StoreItem.FirstOrDefault(i => i.Id == r.ItemId);
                Offer offer = item == null ? null : item.Offer.FirstOrDefault(o => o.PaymentCurrency == r.PaymentCurrency) ?? item.Offer.FirstOrDefault();
                if (offer == null)
                {
                    throw new RpcException(400, "INVALID_DATA no store item " + r.ItemId);
                }
                if (offer.InAppProductId != 0)
                {
                    throw new RpcException(402, "INVALIDRECEIPT the purchase is not paid");
                }
                Pay(offer.PaymentCurrency, offer.Price);
                var reply = new StoreTransactionResponse { Inventory = Player.Inventory, PurchasedResult = new InventoryDelta(), Store = Catalogue(), CurrentServerTime = NowSeconds(), EnergyFullTime = Player.EnergyFullTime, StaminaFullTime = Player.StaminaFullTime };
                if (item.ItemType == UNIT_PACK)
                {
                    // A unit pack: its Quantity units, the seed's unit definitions dealt in turn.
                    List<UnitDef> defs = State.GameData.Units.Where(d => !d.Giant).ToList();
                    for (int i = 0; i < item.Quantity && defs.Count > 0; i++)
                    {
                        UnitDef def = defs[_nextPackUnit++ % defs.Count];
                        Unit unit = new Unit { Id = NewId("u"), DefinitionId = def.Id, Level = 1, NextLevelXp = 100, Power = def.BasePower, Health = def.BaseHealth, BattleMaxHealth = def.BaseHealth, CreatedTimeUtc = NowSeconds(), FortificationSlotsUnlocked = FortifySlots() };
                        Player.Unit.Add(unit);
                        reply.PurchasedResult.Unit.Add(unit);
                    }
                    return reply;
                }
                // Any other item's ItemType names the wallet item it adds to.
                SetWallet(item.ItemType, Wallet(item.ItemType) + item.Quantity);
                reply.PurchasedResult.Item.Add(new InventoryItem { Id = item.ItemType, Quantity = item.Quantity });
                return reply;
            });
            On<RefreshTransactionRequest, RefreshTransactionResponse>("StoreRpc", "RefreshEnergy", r =>
            {
                Pay(GEMS, Player.EnergyRefreshCost);
                Player.EnergyFullTime = NowSeconds();
                return new RefreshTransactionResponse { Inventory = Player.Inventory, CurrentServerTime = NowSeconds(), EnergyFullTime = Player.EnergyFullTime, StaminaFullTime = Player.StaminaFullTime };
            });
            On<RefreshTransactionRequest, RefreshTransactionResponse>("StoreRpc", "RefreshStamina", r =>
            {
                Pay(GEMS, Player.StaminaRefreshCost);
                Player.StaminaFullTime = NowSeconds();
                return new RefreshTransactionResponse { Inventory = Player.Inventory, CurrentServerTime = NowSeconds(), EnergyFullTime = Player.EnergyFullTime, StaminaFullTime = Player.StaminaFullTime };
            });
            On<BuySquadSlotRequest, BuySquadSlotResponse>("StoreRpc", "BuySquadSlot", r =>
            {
                int[] costs = (Player.SquadSlotsCosts ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray();
                if (Player.SquadSlotsAvailable >= costs.Length)
                {
                    throw new RpcException(400, "INVALID_DATA every squad slot is open");
                }
                Pay(GEMS, costs[Player.SquadSlotsAvailable]);
                Player.SquadSlotsAvailable++;
                return new BuySquadSlotResponse { Inventory = Player.Inventory };
            });
            On<StoreRequest, StoreTransactionResponse>("StoreRpc", "MakeMeRich", r =>
            {
                SetWallet(GEMS, Wallet(GEMS) + 100000);
                SetWallet(GOLD, Wallet(GOLD) + 1000000);
                return new StoreTransactionResponse { Inventory = Player.Inventory, PurchasedResult = new InventoryDelta(), Store = Catalogue(), CurrentServerTime = NowSeconds(), EnergyFullTime = Player.EnergyFullTime, StaminaFullTime = Player.StaminaFullTime };
            });
            // A delayed purchase is one the store paid later; none is ever paid here.
            On<ClaimDelayedPurchaseRequest, ClaimDelayedPurchaseResponse>("StoreRpc", "ClaimDelayedPurchase", r =>
            {
                throw new RpcException(402, "INVALIDRECEIPT no paid purchase for message " + r.MessageId);
            });
            On<BuyPrestigeSlotRequest, BuyPrestigeSlotResponse>("StoreRpc", "BuyPrestigeSlot", r =>
            {
                Unit unit = MyUnit(r.UnitId);
                if (Wallet(GEMS) < State.PrestigeSlotGemCost)
                {
                    return new BuyPrestigeSlotResponse { ResponseCode = PrestigeSlotCode.PRESTIGE_SLOT_NOT_ENOUGH_FUNDS, Unit = unit };
                }
                Pay(GEMS, State.PrestigeSlotGemCost);
                return new BuyPrestigeSlotResponse { ResponseCode = PrestigeSlotCode.PRESTIGE_SLOT_SUCCESS, GemCost = State.PrestigeSlotGemCost, Unit = unit };
            });
            On<BuySquadPrestigeRuneRequest, BuySquadPrestigeRuneResponse>("StoreRpc", "BuySquadPrestigeRune", r =>
            {
                if (Wallet(GEMS) < State.PrestigeSlotGemCost)
                {
                    return new BuySquadPrestigeRuneResponse { ResponseCode = PrestigeSlotCode.PRESTIGE_SLOT_NOT_ENOUGH_FUNDS };
                }
                Squad squad = Player.Squad.FirstOrDefault(s => s.SquadIndex == r.SquadIndex);
                if (squad == null)
                {
                    throw new RpcException(400, "INVALID_DATA no squad " + r.SquadIndex);
                }
                Pay(GEMS, State.PrestigeSlotGemCost);
                squad.PrestigeRuneUnlocked = true;
                return new BuySquadPrestigeRuneResponse { ResponseCode = PrestigeSlotCode.PRESTIGE_SLOT_SUCCESS, GemCost = State.PrestigeSlotGemCost };
            });
        }

        /// <summary>A new unit's fortify slots are all open: the slots of the default archetype (its fortify table).</summary>
        private int FortifySlots()
        {
            ArchetypeDef archetype = State.GameData.Archetypes.FirstOrDefault(a => a.Id == "default");
            return archetype == null ? 0 : archetype.Slot.Count;
        }

        private Unit MyUnit(string id)
        {
            Unit unit = Player.Unit.FirstOrDefault(u => u.Id == id);
            if (unit == null)
            {
                throw new RpcException(400, "INVALID_DATA no unit " + id);
            }
            return unit;
        }

        /// <summary>The seed units leave the roster and the xp each is worth goes to the target, levelling it up.</summary>
        private void Feed(Unit target, IEnumerable<string> seedIds, Func<Unit, UnitDef, int> xpOf)
        {
            foreach (string id in seedIds.ToList())
            {
                Unit seed = MyUnit(id);
                int xp = xpOf(seed, State.GameData.Units.FirstOrDefault(d => d.Id == seed.DefinitionId));
                Player.Unit.RemoveAll(u => u.Id == id);
                target.Xp += xp;
                target.TrainingXp += xp;
            }
            while (target.NextLevelXp > 0 && target.Xp >= target.NextLevelXp)
            {
                target.Level++;
                target.CurrentLevelXp = target.NextLevelXp;
                target.NextLevelXp *= 2;
            }
        }

        private void Pay(int walletId, int price)
        {
            if (Wallet(walletId) < price)
            {
                throw new RpcException(400, "INVALID_DATA not enough of wallet item " + walletId);
            }
            SetWallet(walletId, Wallet(walletId) - price);
        }
    }
}
