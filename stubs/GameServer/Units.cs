// Stand-in for the game server: units, squads, runes, gear and the store. Costs are taken from
// the wallet (wallet item ids: 1 gems, 4 gold, 13 potions, 29 tomes); an unknown id or too little money is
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
        private const int POTION_ITEM = 3;
        private const int TOMES = 29;
        private const int SEED_XP = 10;
        /// <summary>The gems that taking a child out of a fortify slot costs, by its rarity (as the game's Config has them).</summary>
        private static readonly int[] REMOVE_FORTIFY_GEMS = { 5, 10, 20, 40, 80, 160 };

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
                UnitDef targetDef = State.GameData.Units.First(d => d.Id == target.DefinitionId);
                int promotionLevel = targetDef.PromotionLevel;
                foreach (string id in r.SeedId)
                {
                    target.ConsumeXp += ConsumeXpOf(State.GameData.Units.First(d => d.Id == MyUnit(id).DefinitionId), targetDef, ref promotionLevel);
                }
                // The consume level is the number of level thresholds reached; the crit chance the
                // one the levels below it unlock.
                target.ConsumeLevel = Math.Max(1, State.GameData.ConsumeLevelXp.Count(xp => xp <= target.ConsumeXp));
                target.CritChance = ConsumeProgression().Where(l => l.ConsumeLevel < target.ConsumeLevel && l.Unlocks != null && l.Unlocks.Crit > 0)
                    .Select(l => l.Unlocks.Crit).DefaultIfEmpty(target.CritChance).Max();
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
                UnitDef def = State.GameData.Units.FirstOrDefault(d => d.Id == unit.DefinitionId);
                int evolvedId;
                UnitDef evolved = def != null && int.TryParse(def.EvoUpgradeId, out evolvedId) ? State.GameData.Units.FirstOrDefault(d => d.Id == evolvedId) : null;
                if (evolved == null)
                {
                    throw new RpcException(400, "INVALID_DATA unit " + r.UnitId + " has no evolution");
                }
                // The tome opens once every gear slot holds gear (as the unit details count them).
                if (unit.GearSlot.Count(g => !string.IsNullOrEmpty(g.GearDefId)) < def.NumGearSlots)
                {
                    throw new RpcException(400, "INVALID_DATA unit " + r.UnitId + " has an empty gear slot");
                }
                // One tome evolves the unit into its evolution's definition at that definition's base
                // stats; it keeps its level, xp and gear.
                Pay(TOMES, 1);
                unit.DefinitionId = evolved.Id;
                unit.Power = evolved.BasePower;
                unit.Health = evolved.BaseHealth;
                unit.BattleMaxHealth = evolved.BaseHealth;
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
                // The squad screen names the gear by its definition's id: the first gear of it is sold.
                Gear gear = Player.Gear.FirstOrDefault(g => g.GearDefId == r.GearId);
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
                // Index -1 empties every filled slot; each costs the gems of its child's rarity (the
                // game's table, rarity 1 first).
                List<FortifySlot> slots = unit.FortifySlot.Where(s => r.FortifyIndex < 0 || s.Index == r.FortifyIndex).ToList();
                Pay(GEMS, slots.Sum(s => REMOVE_FORTIFY_GEMS[Math.Min(Math.Max(State.GameData.Units.First(d => d.Id.ToString() == s.UnitDefId).Rarity, 1), REMOVE_FORTIFY_GEMS.Length) - 1]));
                foreach (FortifySlot slot in slots)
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
                    Unit unit = NewUnit(def);
                    unit.ConsumeLevel = 1;
                    Player.Unit.Add(unit);
                }
                return Roster();
            });
            On<GetRunesRequest, GetRunesResponse>("UnitRpc", "GrantAllRunes", r =>
            {
                foreach (RuneDef def in State.GameData.Runes)
                {
                    Player.Rune.Add(new Rune { Id = NewId("r"), RuneDefId = def.Id, InventoryExpireTime = NowSeconds() + State.RuneInventoryTime, NewlyOwned = true });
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
                    // An applied rune is active for its definition's duration (minutes, as the game reads it) from now on.
                    Rune owned = Player.Rune.FirstOrDefault(x => x.Id == rune.Id);
                    RuneDef def = owned == null ? null : State.GameData.Runes.FirstOrDefault(d => d.Id == owned.RuneDefId);
                    if (def != null && owned.ExpireTime == 0)
                    {
                        owned.ExpireTime = NowSeconds() + def.Duration * 60L;
                    }
                }
                var reply = new ApplyRunesResponse();
                reply.Rune.AddRange(Player.Rune);
                return reply;
            });
            On<CraftRunesRequest, CraftRunesResponse>("UnitRpc", "CraftRunes", r =>
            {
                var reply = new CraftRunesResponse { ResponseCode = CraftCheck(r.InputRunes.Select(x => x.Id).ToList()) };
                if (reply.ResponseCode == RuneCraftingResponseCode.SUCCESS)
                {
                    // Two runes of one definition make one of the definition it crafts to: the input
                    // pair alone, or every free pair of its definition, or of every definition of its
                    // rarity (each definition's runes paired in inventory order).
                    RuneDef def = RuneDefOf(Player.Rune.First(x => x.Id == r.InputRunes[0].Id));
                    List<RuneDef> defs = r.CraftingMode == RuneCraftingMode.ALL_OF_RARITY
                        ? State.GameData.Runes.Where(d => d.Rarity == def.Rarity && !string.IsNullOrEmpty(d.CraftTo)).ToList()
                        : new List<RuneDef> { def };
                    foreach (RuneDef craftDef in defs)
                    {
                        List<string> ids = r.CraftingMode == RuneCraftingMode.SINGLE
                            ? r.InputRunes.Select(x => x.Id).ToList()
                            : Player.Rune.Where(x => x.RuneDefId == craftDef.Id && Free(x) == RuneCraftingResponseCode.SUCCESS).Select(x => x.Id).ToList();
                        for (int i = 0; i + 1 < ids.Count; i += 2)
                        {
                            // The crafted rune leaves the inventory when the first of its pair would have.
                            long inventoryExpireTime = Player.Rune.Where(x => x.Id == ids[i] || x.Id == ids[i + 1]).Min(x => x.InventoryExpireTime);
                            Player.Rune.RemoveAll(x => x.Id == ids[i] || x.Id == ids[i + 1]);
                            Player.Rune.Add(new Rune { Id = NewId("r"), RuneDefId = craftDef.CraftTo, InventoryExpireTime = inventoryExpireTime, NewlyOwned = true });
                            reply.CraftedRuneCount++;
                        }
                    }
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
                        Unit unit = NewUnit(def);
                        Player.Unit.Add(unit);
                        reply.PurchasedResult.Unit.Add(unit);
                    }
                    return reply;
                }
                InventoryDelta contents;
                if (State.PackContents.TryGetValue(item.Id, out contents))
                {
                    // A pack of runes or gear: a new rune or gear of each definition its contents name.
                    foreach (Rune rune in contents.Rune)
                    {
                        Rune dealt = new Rune { Id = NewId("r"), RuneDefId = rune.RuneDefId, InventoryExpireTime = rune.InventoryExpireTime, NewlyOwned = true };
                        Player.Rune.Add(dealt);
                        reply.PurchasedResult.Rune.Add(dealt);
                    }
                    foreach (Gear gear in contents.Gear)
                    {
                        Gear dealt = new Gear { GearId = NewId("g"), GearDefId = gear.GearDefId };
                        Player.Gear.Add(dealt);
                        reply.PurchasedResult.Gear.Add(dealt);
                    }
                    return reply;
                }
                // Any other item's ItemType names the wallet item it adds to; a potion item (ItemType 3) the potions'.
                int walletId = item.ItemType == POTION_ITEM ? POTIONS : item.ItemType;
                SetWallet(walletId, Wallet(walletId) + item.Quantity);
                reply.PurchasedResult.Item.Add(new InventoryItem { Id = walletId, Quantity = item.Quantity });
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
            // A delayed purchase is one the store paid later (its message's key names the item); it
            // is credited once, only if the store confirmed its payment, which no store does here.
            On<ClaimDelayedPurchaseRequest, ClaimDelayedPurchaseResponse>("StoreRpc", "ClaimDelayedPurchase", r =>
            {
                InterstitialMessage message = Player.InterstitialMessages.FirstOrDefault(m => m.Id == r.MessageId && m.MessageType == "FACEBOOK_PAYMENT_UPDATE");
                if (message == null || !State.PaidDelayedPurchases.Remove(r.MessageId))
                {
                    throw new RpcException(402, "INVALIDRECEIPT no paid purchase for message " + r.MessageId);
                }
                Player.InterstitialMessages.Remove(message);
                StoreItem item = State.Store.StoreItem.First(i => i.Id == message.MessageKey.Replace("COMPLETED_FACEBOOK_PAYMENT_PURCHASE_MESSAGE_KEY", string.Empty));
                SetWallet(item.ItemType, Wallet(item.ItemType) + item.Quantity);
                var reply = new ClaimDelayedPurchaseResponse { Inventory = Player.Inventory, PurchasedResult = new InventoryDelta(), Store = Catalogue() };
                reply.PurchasedResult.Item.Add(new InventoryItem { Id = item.ItemType, Quantity = item.Quantity });
                return reply;
            });
            On<BuyPrestigeSlotRequest, BuyPrestigeSlotResponse>("StoreRpc", "BuyPrestigeSlot", r =>
            {
                Unit unit = MyUnit(r.UnitId);
                UnitDef def = State.GameData.Units.FirstOrDefault(d => d.Id == unit.DefinitionId);
                if (def == null || !def.HasPrestigeSlot || def.Rarity < 1 || def.Rarity > State.GameData.PrestigeGearSlotGemCost.Count)
                {
                    throw new RpcException(400, "INVALID_DATA unit " + r.UnitId + " has no prestige slot");
                }
                // The slot costs the gems of the unit's rarity (the game data's table, rarity 1 first).
                int cost = State.GameData.PrestigeGearSlotGemCost[def.Rarity - 1];
                if (Wallet(GEMS) < cost)
                {
                    return new BuyPrestigeSlotResponse { ResponseCode = PrestigeSlotCode.PRESTIGE_SLOT_NOT_ENOUGH_FUNDS, Unit = unit };
                }
                Pay(GEMS, cost);
                unit.PrestigeGearUnlocked = true;
                return new BuyPrestigeSlotResponse { ResponseCode = PrestigeSlotCode.PRESTIGE_SLOT_SUCCESS, GemCost = cost, Unit = unit };
            });
            On<BuySquadPrestigeRuneRequest, BuySquadPrestigeRuneResponse>("StoreRpc", "BuySquadPrestigeRune", r =>
            {
                int cost = State.GameData.PrestigeRuneUnlockCost;
                if (Wallet(GEMS) < cost)
                {
                    return new BuySquadPrestigeRuneResponse { ResponseCode = PrestigeSlotCode.PRESTIGE_SLOT_NOT_ENOUGH_FUNDS };
                }
                Squad squad = Player.Squad.FirstOrDefault(s => s.SquadIndex == r.SquadIndex);
                if (squad == null)
                {
                    throw new RpcException(400, "INVALID_DATA no squad " + r.SquadIndex);
                }
                Pay(GEMS, cost);
                squad.PrestigeRuneUnlocked = true;
                return new BuySquadPrestigeRuneResponse { ResponseCode = PrestigeSlotCode.PRESTIGE_SLOT_SUCCESS, GemCost = cost };
            });
        }

        /// <summary>A new unit's fortify slots are all open: the slots of the default archetype (its fortify table).</summary>
        private int FortifySlots()
        {
            ArchetypeDef archetype = State.GameData.Archetypes.FirstOrDefault(a => a.Id == "default");
            return archetype == null ? 0 : archetype.Slot.Count;
        }

        /// <summary>A new unit of a definition, at level 1 with the definition's base stats.</summary>
        private Unit NewUnit(UnitDef def)
        {
            return new Unit { Id = NewId("u"), DefinitionId = def.Id, Level = 1, NextLevelXp = 100, Power = def.BasePower, Health = def.BaseHealth, BattleMaxHealth = def.BaseHealth, CreatedTimeUtc = NowSeconds(), FortificationSlotsUnlocked = FortifySlots() };
        }

        private RuneDef RuneDefOf(Rune rune)
        {
            return State.GameData.Runes.FirstOrDefault(d => d.Id == rune.RuneDefId);
        }

        /// <summary>A rune is free to craft when neither applied to a squad nor activated, and not expired from the inventory (as the game counts it, one with no inventory time has).</summary>
        private RuneCraftingResponseCode Free(Rune rune)
        {
            if (rune.ExpireTime != 0 || Player.Squad.Any(s => s.RuneId.Contains(rune.Id)))
            {
                return RuneCraftingResponseCode.RUNE_ALREADY_ASSIGNED;
            }
            return rune.InventoryExpireTime < NowSeconds() ? RuneCraftingResponseCode.EXPIRED : RuneCraftingResponseCode.SUCCESS;
        }

        /// <summary>Whether the runes of these ids can be crafted together: two owned free runes of one
        /// definition that crafts to another.</summary>
        private RuneCraftingResponseCode CraftCheck(List<string> ids)
        {
            List<Rune> runes = ids.Select(id => Player.Rune.FirstOrDefault(x => x.Id == id)).ToList();
            if (runes.Count != 2 || runes.Any(x => x == null) || runes[0] == runes[1])
            {
                return RuneCraftingResponseCode.RUNES_NOT_FOUND;
            }
            RuneCraftingResponseCode free = runes.Select(Free).FirstOrDefault(c => c != RuneCraftingResponseCode.SUCCESS);
            if (free != RuneCraftingResponseCode.SUCCESS)
            {
                return free;
            }
            if (runes[0].RuneDefId != runes[1].RuneDefId)
            {
                return RuneCraftingResponseCode.RUNE_MISMATCH;
            }
            RuneDef def = RuneDefOf(runes[0]);
            return def == null || string.IsNullOrEmpty(def.CraftTo) || !State.GameData.Runes.Any(d => d.Id == def.CraftTo)
                ? RuneCraftingResponseCode.NO_UPGRADE : RuneCraftingResponseCode.SUCCESS;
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

        /// <summary>
        /// A seed's consume xp, as the training screen's preview counts it: the gain of a seed of the
        /// target's promote or consume group toward the target's next promotion levels (the consume
        /// xp between the levels that unlock them), and the player's worth for the seed's rarity
        /// (giants their own table) raised by the tier, faction and combine bonuses. The game data
        /// gives no unit a consume group, and the game counts two empty ones as the same group, so
        /// every seed counts as one of the target's group.
        /// </summary>
        private int ConsumeXpOf(UnitDef seed, UnitDef target, ref int promotionLevel)
        {
            int amount = 0;
            float combine = Player.ConsumeSamePromoteGroupBonusCoefficient;
            int tiers = Math.Min(seed.PromotionLevel + 1, target.MaxPromotionLevel - promotionLevel);
            if (tiers > 0)
            {
                amount += ConsumeLevelXp(PromotionConsumeLevel(promotionLevel + tiers) + 1) - ConsumeLevelXp(PromotionConsumeLevel(promotionLevel) + 1);
            }
            promotionLevel += tiers;
            int[] worths = (seed.Giant ? Player.ConsumeXpBaseWorthsGiant : Player.ConsumeXpBaseWorthsStandard)
                .Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray();
            float worth = worths[seed.Rarity - 1];
            float tier = seed.PromotionLevel == target.PromotionLevel ? Player.ConsumeSamePromoteLevelBonusCoefficient * (seed.PromotionLevel + 1) : 0;
            float faction = (seed.Faction & target.Faction & 15) != 0 || (seed.Giant && target.Giant) ? Player.ConsumeSameFactionBonusCoefficient : 0;
            return amount + (int)Math.Round(worth + worth * (tier + faction + combine));
        }

        private List<ConsumeProgressionLevel> ConsumeProgression()
        {
            return State.GameData.ConsumeProgression == null ? new List<ConsumeProgressionLevel>() : State.GameData.ConsumeProgression.Level;
        }

        /// <summary>The consume level whose unlock promotes to the promotion level; 0 for none.</summary>
        private int PromotionConsumeLevel(int promotionLevel)
        {
            return ConsumeProgression().Where(l => l.Unlocks != null && l.Unlocks.Promotion == promotionLevel).Select(l => l.ConsumeLevel).FirstOrDefault();
        }

        /// <summary>The consume xp a consume level starts at (level 1 first).</summary>
        private int ConsumeLevelXp(int level)
        {
            return State.GameData.ConsumeLevelXp[level - 1];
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
