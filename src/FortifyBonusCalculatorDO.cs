/*
 * Computes the stat bonus a child unit slotted into a fortify slot gives to its parent unit. The
 * tables come from server data: for each of six rarities, a list of bonus fractions indexed by
 * promotion level, plus one faction bonus fraction. A slot's total is a rarity part, a tier part
 * and a faction part, each scaled by the parent's max-level stat for the slot's attribute and the
 * slot's multiplier. Populate must run before any calculation, because the lists are null until
 * then.
 */
using System.Collections.Generic;
using Protos;
using UnityEngine;

public class FortifyBonusCalculatorDO : DomainObject
{
    List<float> _common;
    List<float> _uncommon;
    List<float> _rare;
    List<float> _epic;
    List<float> _legendary;
    List<float> _mythic;
    float _factionBonus;

    public FortifyBonusCalculatorDO () {}

    /// <summary>
    /// Entries 0 to 5 map to rarities 1 to 6, from common to mythic, so the data needs at least six
    /// rarity entries.
    /// </summary>
    public void Populate(FortifyData data)
    {
        _factionBonus = data.FactionBonus;
        _common = data.RarityLevelBonus[0].TierLevelBonus;
        _uncommon = data.RarityLevelBonus[1].TierLevelBonus;
        _rare = data.RarityLevelBonus[2].TierLevelBonus;
        _epic = data.RarityLevelBonus[3].TierLevelBonus;
        _legendary = data.RarityLevelBonus[4].TierLevelBonus;
        _mythic = data.RarityLevelBonus[5].TierLevelBonus;
    }

    /// <summary>
    /// Uses the child's entry at promotion 0. Example: a parent stat of 1000, a multiplier of 0.1
    /// and an entry of 0.5 give 50.
    /// </summary>
    public int CalculateRarityBonus(UnitDefinitionDO parent, UnitDefinitionDO child, FortifySlotDO slot)
    {
        if (child == null)
            return 0;

        float parentMaxStat = GetParentMaxStat(parent, slot);
        float rarityBonus = FindTierAndRarityBonus(child.Rarity);
        return Mathf.RoundToInt(parentMaxStat * slot.BonusMultiplier * rarityBonus);
    }

    /// <summary>
    /// Sums the rounded rarity and tier parts and multiplies by the faction bonus fraction, or by 0
    /// when the units don't match. Example: (50 + 20) × 0.2 gives 14.
    /// </summary>
    public int CalculateFactionBonus(UnitDefinitionDO parent, UnitDefinitionDO child, FortifySlotDO slot)
    {
        if (child == null)
            return 0;

        // faction is multiplicative with rarity
        return Mathf.RoundToInt((CalculateRarityBonus(parent, child, slot) + CalculateTierBonus(parent, child, slot)) * (FindFactionBonus(parent, child) - 1));
    }

    /// <summary>
    /// The difference between the entry at the child's promotion level and its promotion-0 entry.
    /// Together with the rarity part, this adds up to the full entry at that level. Example:
    /// entries of 0.5 and 0.7 with 1000 × 0.1 give 20.
    /// </summary>
    public int CalculateTierBonus(UnitDefinitionDO parent, UnitDefinitionDO child, FortifySlotDO slot)
    {
        if (child == null)
            return 0;

        float parentMaxStat = GetParentMaxStat(parent, slot);
        float tierBonus = FindTierAndRarityBonus(child.Rarity, child.PromotionLevel);
        float rarityBonus = FindTierAndRarityBonus(child.Rarity);
        return Mathf.RoundToInt(parentMaxStat * slot.BonusMultiplier * (tierBonus - rarityBonus));
    }

    public int CalculateFortifyBonusMax(UnitDefinitionDO parent, FortifySlotDO slot)
    {
        float parentMaxStat = GetParentMaxStat(parent, slot);
        // The best case is taken to be rarity 6 at promotion 3 with a matching faction. The mythic
        // list therefore needs at least four entries. This value is rounded once, so it can differ
        // by a point from summing rounded parts.
        float mythicMaxBonus = FindTierAndRarityBonus(6, 3);

        return Mathf.RoundToInt(parentMaxStat * slot.BonusMultiplier * mythicMaxBonus * (1 + _factionBonus));
    }

    public int CalculateFortifyBonus (UnitDefinitionDO parent, UnitDefinitionDO child, FortifySlotDO slot)
    {
        if (child == null)
            return 0;
        return CalculateRarityBonus (parent, child, slot) + CalculateFactionBonus (parent, child, slot) + CalculateTierBonus (parent, child, slot);
    }

    float GetParentMaxStat (UnitDefinitionDO parent, FortifySlotDO slot)
    {
        return slot.Type == FortifySlotType.Health ? parent.HealthAtMaxLevel : parent.PowerAtMaxLevel;
    }

    float FindTierAndRarityBonus(int rarity, int promotionLevel=0)
    {
        // Any rarity outside 1 to 5, including 0, falls through to the mythic list.
        List<float> levels = 
            rarity == 1 ? _common : 
            rarity == 2 ? _uncommon : 
            rarity == 3 ? _rare : 
            rarity == 4 ? _epic : 
            rarity == 5 ? _legendary : _mythic;

        // Promotion level is used directly as a list index, so a level beyond the list's length
        // throws ArgumentOutOfRangeException.
        return levels[promotionLevel];
    }

    float FindFactionBonus(UnitDefinitionDO parent, UnitDefinitionDO child)
    {
        // Returns a multiplier, where 1 means no bonus. Two giants count as a match even when they
        // share no faction.
        if(parent.Giant && child.Giant)
        {
            return 1.0f + _factionBonus;
        }
        else if(parent.Faction.SharesAnyFactionWith(child.Faction))
        {
            return (1.0f + _factionBonus);
        }
        else
        {
            return 1.0f;
        }
    }
}
