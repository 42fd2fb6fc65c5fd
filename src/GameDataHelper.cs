/*
 * Copies a GameDataResponse into the injected Domain, replacing each definition collection rather
 * than merging into it. It covers units with their xp and consume tables, fortify tables, gear,
 * prestige costs, pack vouchers, nexus keys, runes, nexus maps, battle environments and
 * interstitial messages. Order matters: unit definitions must exist before the fortify tables and
 * nexus maps are populated from them, and rune definitions must exist before the nexus maps.
 * GetGameDataVersionKey names the stored game data by the domain's units version.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Protos;

public class GameDataHelper
{
    public GameDataHelper()
    {}

    /// <summary>
    /// A public static field that isn't readonly, so any code can change which key it names.
    /// </summary>
    public static string GAME_DATA_CURRENT_VERSION_KEY = "unit-def-current-version";

    // The helper is static, so it reaches the domain through the injector.
    static Domain Domain { get { return Injector.Instance.Get<Domain>(); } }

    /// <summary>
    /// Appends the version with no separator, so a units version of 7 gives "unit-defs7".
    /// </summary>
    public static string GetGameDataVersionKey()
    {
        return "unit-defs" + Domain.Version.UnitsVersion;
    }

    public static void UpdateDomain(GameDataResponse response)
    {
        // A fresh dictionary drops every unit from the previous response. Add throws
        // ArgumentException if the response repeats a unit Id.
        Domain.UnitDefinitions.UnitDefinitions = new Dictionary<int, UnitDefinitionDO>();
        foreach (UnitDef unitDef in response.Units)
        {
            // Groups and Specialties get new lists, so the definition doesn't share the response's
            // collections.
            UnitDefinitionDO unitDefDO = new UnitDefinitionDO
            {
                Id = unitDef.Id,
                DefaultName     = unitDef.Name,
                Rarity          = unitDef.Rarity,
                ThumbImage      = unitDef.ThumbImage,
                UnitPrefab      = unitDef.UnitPrefab,
                PromotionLevel  = unitDef.PromotionLevel,
                MaxPromotionLevel=unitDef.MaxPromotionLevel,
                PromoteTo       = unitDef.PromoteTo,
                PromoteGroup    = unitDef.PromoteGroup,
                MaxLevel        = unitDef.MaxLevel,
                BaseHealth      = unitDef.BaseHealth,
                BasePower       = unitDef.BasePower,
                MaxTrainingLevel= unitDef.MaxTrainingLevel,
                TrainingXpWorth = unitDef.TrainingXpWorth,
                AbilityKey      = unitDef.AbilityDescription,
                Giant           = unitDef.Giant,
                Role            = unitDef.Role,
                Initiative      = unitDef.Initiative,
                Faction         = new UnitFactionDO(unitDef.Faction),
                FactionFormationBonus = unitDef.FactionFormationBonus,
                FactionPrefab   = unitDef.FactionPrefab,
                BasePrefab      = unitDef.BasePrefab,
                NumGearSlots    = unitDef.NumGearSlots,
                EvoUpgradeId    = unitDef.EvoUpgradeId,
                HasPrestigeSlot = unitDef.HasPrestigeSlot,
                Groups          = new List<string>(unitDef.Groups),
                Specialties     = new List<string>(unitDef.Specialties),
                // What each consume level unlocks, one table for every unit (filled below).
                ConsumeProgressionTable = new ConsumeProgressionTableDO(),
                // The consume levels' xp, one table for every unit.
                ConsumeLevelTable = new XpTableDO(),
                // The game data carries no obtainable flag: every unit it defines can be obtained
                // (the gallery lists the obtainable ones).
                Obtainable = true
            };
            // Rows are numbered by list position, so ConsumeLevelXp [0, 100, 250] becomes rows 0,
            // 1 and 2. Each unit's own table gets the same rows from the shared response list.
            for (int row = 0; row < response.ConsumeLevelXp.Count; row++)
            {
                unitDefDO.ConsumeLevelTable.AddRow(row, response.ConsumeLevelXp[row]);
            }
            // With no ConsumeProgression, the unit's progression table stays empty.
            if (response.ConsumeProgression != null)
            {
                foreach (ConsumeProgressionLevel level in response.ConsumeProgression.Level)
                {
                    // A level without Unlocks is read as an empty unlock set, and only nonzero
                    // fields become unlocks. For example, level 5 with Crit 2 and Promotion 1 adds
                    // two unlocks at consume level 5 and none for fortify slots.
                    ConsumeProgressionUnlocks unlocks = level.Unlocks ?? new ConsumeProgressionUnlocks();
                    if (unlocks.Crit != 0)
                    {
                        unitDefDO.ConsumeProgressionTable.AddUnlock(level.ConsumeLevel, ConsumeUnlockType.CRIT, unlocks.Crit);
                    }
                    if (unlocks.FortifySlot != 0)
                    {
                        unitDefDO.ConsumeProgressionTable.AddUnlock(level.ConsumeLevel, ConsumeUnlockType.FORTIFY_SLOT, unlocks.FortifySlot);
                    }
                    if (unlocks.Promotion != 0)
                    {
                        unitDefDO.ConsumeProgressionTable.AddUnlock(level.ConsumeLevel, ConsumeUnlockType.PROMOTION, unlocks.Promotion);
                    }
                }
            }
            // The unit levels' xp, one table for every unit (its units add nothing new to it).
            if (response.UnitLevelXp.Count > 0)
            {
                // With an empty UnitLevelXp list, LevelTable is left unassigned instead of getting
                // an empty table.
                unitDefDO.LevelTable = new XpTableDO();
                for (int row = 0; row < response.UnitLevelXp.Count; row++)
                {
                    unitDefDO.LevelTable.AddRow(row, response.UnitLevelXp[row]);
                }
            }
            // Each unit is stored by Id only after all its tables are filled.
            Domain.UnitDefinitions.UnitDefinitions.Add(unitDefDO.Id, unitDefDO);
        }

        // The fortify tables: the bonus calculator, the archetypes, and each unit's table made from
        // the default archetype.
        if (response.FortifyData != null)
        {
            // Without FortifyData the calculator is not repopulated, yet it is still passed to the
            // table collection below.
            Domain.FortifyBonusCalculator.Populate(response.FortifyData);
        }
        // Reads the unit definitions rebuilt above, so it must follow the unit loop.
        Domain.FortifyTableCollection.Populate(response.Archetypes, Domain.UnitDefinitions, Domain.FortifyBonusCalculator);
        FortifyTableDefinitionDO defaultFortifyTable = Domain.FortifyTableCollection.FindDefaultTable();
        // Every unit gets the same default table. If none is found, units keep whatever
        // FortifyDefinitionTable they were created with.
        if (defaultFortifyTable != null)
        {
            foreach (UnitDefinitionDO unitDefDO in Domain.UnitDefinitions.UnitDefinitions.Values)
            {
                unitDefDO.FortifyDefinitionTable = defaultFortifyTable;
            }
        }

        // The gear definitions and what a sold gear brings by rarity.
        Domain.GearDefinitions.GearDefinitions = new Dictionary<string, GearDefinitionDO>();
        foreach (GearDef gearDef in response.GearDefs)
        {
            // The indexer lets a repeated gear Id overwrite the earlier one (last wins), whereas
            // units and runes use Add and throw on repeats.
            Domain.GearDefinitions.GearDefinitions[gearDef.Id] = new GearDefinitionDO
            {
                Id = gearDef.Id,
                Icon = gearDef.Icon,
                Title = gearDef.Title,
                Description = gearDef.Description,
                Rarity = (RarityEnum)gearDef.Rarity,
                RuneKeys = new List<string>(gearDef.RuneKeys)
            };
        }
        // ToArray gives the domain new arrays, not the response's lists.
        Domain.GearRarityGoldValues = response.GearRarityGold.ToArray();
        // What a unit's prestige gear slot (by its rarity) and a squad's prestige rune slot cost in gems.
        Domain.PrestigeGearSlotGemCost = response.PrestigeGearSlotGemCost.ToArray();
        // Copied as a single value, unlike the per-rarity arrays around it.
        Domain.PrestigeRuneUnlockCost = response.PrestigeRuneUnlockCost;

        // The pack voucher definitions.
        Domain.PackVoucherDefinitions.PackVoucherDefinitions = new List<PackVoucherDefinitionDO>();
        // Vouchers are kept as a list in response order; nothing is keyed, so repeats are kept as
        // separate entries.
        foreach (Voucher voucher in response.Vouchers)
        {
            Domain.PackVoucherDefinitions.PackVoucherDefinitions.Add(new PackVoucherDefinitionDO
            {
                InventoryName = voucher.InventoryName,
                InventoryId = voucher.InventoryId,
                SmallIcon = voucher.SmallIcon,
                LargeIcon = voucher.LargeIcon,
                InsufficientFundsTitleLocKey = voucher.InsufficientFundsTitleLocKey,
                InsufficientFundsMessageLocKey = voucher.InsufficientFundsMessageLocKey
            });
        }

        // The nexus key definitions; a key with no tint keeps white.
        Domain.NexusKeyDefinitions.NexusKeyDefinitions = new List<NexusKeyDefinitionDO>();
        foreach (Key key in response.Keys)
        {
            NexusKeyDefinitionDO keyDef = new NexusKeyDefinitionDO
            {
                InventoryName = key.InventoryName,
                InventoryId = key.InventoryId,
                InventoryMax = key.InventoryMax,
                SmallIcon = key.SmallIcon,
                LargeIcon = key.LargeIcon
            };
            if (key.TintColor != null)
            {
                // Channels arrive as 0–255 and are scaled to Unity's 0–1 range with alpha fixed at
                // 1: R 255, G 128, B 0 gives (1, about 0.502, 0, 1).
                keyDef.TintColor = new Color(key.TintColor.R / 255f, key.TintColor.G / 255f, key.TintColor.B / 255f, 1.0f);
            }
            Domain.NexusKeyDefinitions.NexusKeyDefinitions.Add(keyDef);
        }

        Domain.RuneDefinitions.RuneDefinitions = new Dictionary<string, RuneDefinitionDO>();
        foreach (RuneDef runeDef in response.Runes)
        {
            RuneDefinitionDO runeDefDO = new RuneDefinitionDO
            {
                Id       = runeDef.Id,
                Duration = runeDef.Duration,
                BuffType = runeDef.BuffType,
                BuffValue= runeDef.BuffValue,
                Icon     = runeDef.Icon,
                BuffTypeIcon = runeDef.BuffTypeIcon,
                ThumbImage = runeDef.ThumbImage,
                Prefab  = runeDef.Prefab,
                Rarity  = runeDef.Rarity,
                CraftTo = runeDef.CraftTo
            };
            // Add throws ArgumentException on a repeated rune Id.
            Domain.RuneDefinitions.RuneDefinitions.Add(runeDefDO.Id, runeDefDO);
        }
        
        // The nexus maps' definitions, which each nexus event's map status names by its map id.
        Domain.NexusMapDefinitionCollection.Populate(response.NexusMaps, Domain.UnitDefinitions, Domain.RuneDefinitions);

        // Environments keep the response order, and each keeps its weight and minimum PvE step as
        // given.
        Domain.BattleEnvironments.BattleEnvironments = new List<BattleEnvironmentDO>();
        foreach(BattleEnvironment battleEnv in response.BattleEnvironments)
        {
            BattleEnvironmentDO newBattleEnvDO = new BattleEnvironmentDO
            {
                Name = battleEnv.Name,
                Weight = battleEnv.Weight,
                MinPveStep = battleEnv.MinPveStep
            };
            
            Domain.BattleEnvironments.BattleEnvironments.Add(newBattleEnvDO);
        }

        // Rebuilt on each call, in response order.
        Domain.InterstitialMessages.InterstitialMessages = new List<InterstitialMessageDO>();
        foreach (InterstitialMessage interstitialMessage in response.InterstitialMessages)
        {
            InterstitialMessageDO interstitialMessageDO;
            // A message with a zone id carries only that id and the level requirement. One without
            // gets its content keys and a Link parsed from the response string, with MAIN_SCREEN
            // passed as the fallback.
            if (string.IsNullOrEmpty(interstitialMessage.BurstlyZoneId))
            {
                interstitialMessageDO = new InterstitialMessageDO
                {
                    Id = interstitialMessage.Id,
                    Link = EnumUtil.Parse(interstitialMessage.Link, InterstitialLink.MAIN_SCREEN),
                    MessageKey = interstitialMessage.MessageKey,
                    TextureKeys = interstitialMessage.TextureKey,
                    TitleKey = interstitialMessage.TitleKey,
                    PlayerLevelRequirement = interstitialMessage.ViewRequirement != null ? interstitialMessage.ViewRequirement.PlayerLevel : 0
                };
            }
            else
            {
                interstitialMessageDO = new InterstitialMessageDO
                {
                    BurstlyZoneId = interstitialMessage.BurstlyZoneId,
                    PlayerLevelRequirement = interstitialMessage.ViewRequirement != null ? interstitialMessage.ViewRequirement.PlayerLevel : 0
                };
            }

            // With no ViewRequirement the requirement is 0 and nothing is logged; only positive
            // requirements are logged.
            if (interstitialMessageDO.PlayerLevelRequirement > 0)
            {
                Debug.Log("InterstitialMessage: Player level requirement: " + interstitialMessageDO.PlayerLevelRequirement);
            }

            Domain.InterstitialMessages.InterstitialMessages.Add(interstitialMessageDO);
        }
    }
}
