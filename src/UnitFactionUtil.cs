using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The faction formation bonus of a squad, and the faction icons of units.
/// </summary>
public class UnitFactionUtil
{
    const string FACTION_ICON_PREFIX = "tex.Ico_Faction_";

    /// <summary>
    /// The faction a whole squad shares and the bonus it gives: the sum of the units' faction
    /// formation bonuses, as a percentage. With no shared faction the bonus is 0 and the faction
    /// NONE.
    /// </summary>
    public class Result
    {
        public UnitFaction groupFaction = UnitFaction.NONE;
        public int factionBonusPercent;
    }

    /// <summary>
    /// The group faction of the player's current squad (the units on its cells).
    /// </summary>
    public static Result GetGroupFaction()
    {
        Domain domain = Injector.Instance.Get<Domain>();
        List<UnitFactionDO> factions = new List<UnitFactionDO>();
        float bonus = 0f;
        foreach (SquadCellDO cell in domain.Squads.CurrentSquad.Cells)
        {
            UnitDO unit = string.IsNullOrEmpty(cell.UUID) ? null : domain.Roster.GetUnitByUuid(cell.UUID);
            if (unit != null && unit.UnitDef != null)
            {
                factions.Add(unit.UnitDef.Faction);
                bonus += unit.UnitDef.FactionFormationBonus;
            }
        }
        return CreateResult(factions, bonus);
    }

    /// <summary>
    /// The group faction of a team in battle; giants do not count.
    /// </summary>
    public static Result GetGroupFaction(List<GameObject> units)
    {
        List<UnitFactionDO> factions = new List<UnitFactionDO>();
        float bonus = 0f;
        foreach (GameObject unit in units)
        {
            UnitStats stats = unit.GetComponent<UnitStats>();
            if (stats != null && !stats.IsGiant && stats.Faction != null)
            {
                factions.Add(stats.Faction);
                bonus += stats.FactionFormationBonus;
            }
        }
        return CreateResult(factions, bonus);
    }

    static Result CreateResult(List<UnitFactionDO> factions, float bonus)
    {
        Result result = new Result();
        UnitFaction shared = FindSharedFaction(factions);
        if (shared != UnitFaction.NONE)
        {
            result.groupFaction = shared;
            result.factionBonusPercent = Mathf.RoundToInt(bonus * 100f);
        }
        return result;
    }

    /// <summary>
    /// The first faction (black, white, red, blue) that every one of the factions has; NONE for
    /// an empty list or when there is none.
    /// </summary>
    static UnitFaction FindSharedFaction(List<UnitFactionDO> factions)
    {
        if (factions.Count == 0)
        {
            return UnitFaction.NONE;
        }
        foreach (UnitFaction faction in factions[0].AsList())
        {
            if (faction != UnitFaction.NONE && factions.TrueForAll(other => other.AsList().Contains(faction)))
            {
                return faction;
            }
        }
        return UnitFaction.NONE;
    }

    /// <summary>
    /// The icon of the unit's faction (MULTI for a unit of several factions); empty for a unit of
    /// none.
    /// </summary>
    public static string GetUnitFactionIconAsset(UnitDefinitionDO unitDef)
    {
        if (unitDef == null || unitDef.Faction == null || unitDef.Faction.isNone())
        {
            return string.Empty;
        }
        return FACTION_ICON_PREFIX + (unitDef.Faction.isMulti() ? UnitFaction.MULTI : unitDef.Faction.AsList()[0]);
    }

    /// <summary>
    /// The icon of a faction both units have; null when they share none.
    /// </summary>
    public static string GetCommonFactionIconAsset(UnitDefinitionDO first, UnitDefinitionDO second)
    {
        UnitFaction shared = FindSharedFaction(new List<UnitFactionDO> { first.Faction, second.Faction });
        return shared == UnitFaction.NONE ? null : FACTION_ICON_PREFIX + shared;
    }
}
