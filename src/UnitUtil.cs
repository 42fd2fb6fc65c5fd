using System;
using System.Collections.Generic;

/// <summary>
/// Builds units from the server's messages, and the orders the unit lists are shown in.
/// </summary>
public class UnitUtil
{
    /// <summary>
    /// The unit with its fortify slots filled as the server says. A unit whose definition is
    /// unknown keeps empty fortify slots.
    /// </summary>
    public static UnitDO CreateUnitDO(Protos.Unit unit)
    {
        UnitDO unitDO = new UnitDO
        {
            UUID = unit.Id,
            UnitDefinitionId = unit.DefinitionId,
            Xp = unit.Xp,
            Level = unit.Level,
            Power = unit.Power,
            Health = unit.Health,
            IsBoss = unit.IsBoss,
            CreatedTimeUtc = unit.CreatedTimeUtc,
            ConsumeXP = unit.ConsumeXp,
            ConsumeLevel = unit.ConsumeLevel,
            CritChance = unit.CritChance,
            TrainingLevel = unit.TrainingLevel,
            TrainingXp = unit.TrainingXp,
            TrainingXpStart = unit.TrainingCurrentLevelXp,
            TrainingXpEnd = unit.TrainingNextLevelXp,
            PreBonusLevel = unit.PreBonusLevel,
            PreBonusXp = unit.PreBonusXp,
            GearSlots = GearUtil.CreateGearDO(unit.GearSlot),
            PrestigeGearUnlocked = unit.PrestigeGearUnlocked
        };

        // A definition's table learns the xp bounds of each level its units are at from the units
        // themselves (where the game data carries no unit level xp, that is all it has).
        if (unitDO.UnitDef != null)
        {
            if (unitDO.UnitDef.LevelTable == null)
            {
                unitDO.UnitDef.LevelTable = new XpTableDO();
            }
            unitDO.UnitDef.LevelTable.XpTable[unit.Level - 1] = unit.CurrentLevelXp;
            unitDO.UnitDef.LevelTable.XpTable[unit.Level] = unit.NextLevelXp;
        }

        if (unitDO.UnitDef != null && unitDO.UnitDef.FortifyDefinitionTable != null)
        {
            unitDO.FortifyTable.SetNumberOfSlotsUnlocked(unit.FortificationSlotsUnlocked);
            foreach (Protos.FortifySlot slot in unit.FortifySlot)
            {
                int childUnitDefId;
                FortifySlotDO slotDO = unitDO.FortifyTable.FindSlotAtIndex(slot.Index);
                if (slotDO != null && int.TryParse(slot.UnitDefId, out childUnitDefId))
                {
                    slotDO.ChildUnitDefId = childUnitDefId;
                }
            }
        }

        return unitDO;
    }

    /// <summary>
    /// Makes a unit on the client alone (the consume tutorial's units) and puts it in the roster.
    /// </summary>
    public static UnitDO AddLocalUnit(int unitDefinitionId)
    {
        Domain domain = Injector.Instance.Get<Domain>();
        UnitDO unitDO = new UnitDO
        {
            UUID = Guid.NewGuid().ToString(),
            UnitDefinitionId = unitDefinitionId,
            Level = 1,
            LocallyCreated = true
        };
        if (unitDO.UnitDef != null)
        {
            unitDO.Power = unitDO.UnitDef.BasePower;
            unitDO.Health = unitDO.UnitDef.BaseHealth;
        }
        domain.Roster.AddUnit(unitDO);
        return unitDO;
    }

    /// <summary>
    /// Highest rarity first, then highest level, like the roster.
    /// </summary>
    public static int UnitSortHelper(UnitDO a, UnitDO b)
    {
        int comparison = b.UnitDef.Rarity.CompareTo(a.UnitDef.Rarity);
        return comparison == 0 ? b.Level.CompareTo(a.Level) : comparison;
    }

    /// <summary>
    /// A new list with the units of one kind side by side: highest rarity first, then by
    /// definition, then highest level.
    /// </summary>
    public static List<UnitDO> GroupSortHelper(List<UnitDO> units)
    {
        List<UnitDO> sorted = new List<UnitDO>(units);
        sorted.Sort(delegate(UnitDO a, UnitDO b)
        {
            int comparison = b.UnitDef.Rarity.CompareTo(a.UnitDef.Rarity);
            if (comparison == 0)
            {
                comparison = a.UnitDefinitionId.CompareTo(b.UnitDefinitionId);
            }
            return comparison == 0 ? b.Level.CompareTo(a.Level) : comparison;
        });
        return sorted;
    }
}
