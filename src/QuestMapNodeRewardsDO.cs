using System.Collections.Generic;
using Protos;

/// <summary>
/// What a quest map node can give, for its reward preview. The node kinds (MapNodeRewardsDO,
/// MapNodeGrindRewardsDO) pick which of their awards count; this base reads an award's contents.
/// </summary>
public abstract class QuestMapNodeRewardsDO : DomainObject
{
    public abstract int XpGain { get; }
    public abstract IEnumerable<string> UnitRarityPreviews { get; }
    public abstract int NumberOfUnitRarityPreviews { get; }
    public abstract IEnumerable<string> RuneRarityPreviews { get; }
    public abstract int NumberOfRuneRarityPreviews { get; }
    public abstract IEnumerable<CurrencyRewardDO> CurrencyRewards { get; }
    public abstract int FindCurrencyRewardsOfType(CurrencyEnum type);

    /// <summary>
    /// Adds the award's currencies to the rewards, and the rarity icon of each unit and rune it
    /// gives to the previews. Units and runes with no known definition give no preview.
    /// </summary>
    protected void AssignValuesFromInventoryDelta(InventoryDelta inventoryDelta, List<string> unitRarityPreviews, List<string> runeRarityPreviews, List<CurrencyRewardDO> currencyRewards, UnitDefinitionsDO unitDefs, RuneDefinitionsDO runeDefs)
    {
        if (inventoryDelta == null)
        {
            return;
        }

        foreach (InventoryItem item in inventoryDelta.Item)
        {
            currencyRewards.Add(new CurrencyRewardDO
            {
                CurrencyType = item.Id,
                Quantity = item.Quantity
            });
        }

        foreach (Unit unit in inventoryDelta.Unit)
        {
            UnitDefinitionDO unitDef = unitDefs.FindUnitDefinition(unit.DefinitionId);
            if (unitDef != null)
            {
                unitRarityPreviews.Add(RarityUtils.ToUnitIcon((RarityEnum)unitDef.Rarity));
            }
        }

        foreach (Rune rune in inventoryDelta.Rune)
        {
            RuneDefinitionDO runeDef;
            if (runeDefs.RuneDefinitions.TryGetValue(rune.RuneDefId, out runeDef))
            {
                runeRarityPreviews.Add(RarityUtils.ToRuneIcon((RarityEnum)runeDef.Rarity));
            }
        }
    }
}
