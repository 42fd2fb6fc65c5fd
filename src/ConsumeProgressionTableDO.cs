using System.Collections.Generic;

/// <summary>
/// What consuming units unlocks for a unit, level by level: each consume level lists its unlocks
/// (crit chance, fortify slot, promotion) with their values. The crit values are the unit's crit
/// chance from that level on, the promotion values the promotion level reached.
/// </summary>
public class ConsumeProgressionTableDO : DomainObject
{
    Dictionary<int, Dictionary<ConsumeUnlockType, int>> _consumeLevelTable = new Dictionary<int, Dictionary<ConsumeUnlockType, int>>();

    public Dictionary<int, Dictionary<ConsumeUnlockType, int>> ConsumeLevelTable
    {
        get { return _consumeLevelTable; }
    }

    public void AddUnlock(int consumeLevel, ConsumeUnlockType unlockType, int value)
    {
        Dictionary<ConsumeUnlockType, int> unlocks;
        if (!_consumeLevelTable.TryGetValue(consumeLevel, out unlocks))
        {
            unlocks = new Dictionary<ConsumeUnlockType, int>();
            _consumeLevelTable.Add(consumeLevel, unlocks);
        }
        unlocks[unlockType] = value;
    }

    /// <summary>
    /// What the level unlocks; NONE past the last level of the table. A level with several unlocks
    /// names the promotion first, then the fortify slot, then the crit chance.
    /// </summary>
    public ConsumeUnlockType getNextUnlockType(int consumeLevel)
    {
        Dictionary<ConsumeUnlockType, int> unlocks;
        if (!_consumeLevelTable.TryGetValue(consumeLevel, out unlocks))
        {
            return ConsumeUnlockType.NONE;
        }
        if (unlocks.ContainsKey(ConsumeUnlockType.PROMOTION))
        {
            return ConsumeUnlockType.PROMOTION;
        }
        if (unlocks.ContainsKey(ConsumeUnlockType.FORTIFY_SLOT))
        {
            return ConsumeUnlockType.FORTIFY_SLOT;
        }
        return unlocks.ContainsKey(ConsumeUnlockType.CRIT) ? ConsumeUnlockType.CRIT : ConsumeUnlockType.NONE;
    }

    /// <summary>
    /// The consume level that promotes the unit to the promotion level; 0 for a promotion level
    /// no level of the table reaches (the unit's first one).
    /// </summary>
    public int GetLevelForPromotionLevel(int promotionLevel)
    {
        foreach (KeyValuePair<int, Dictionary<ConsumeUnlockType, int>> level in _consumeLevelTable)
        {
            int promotion;
            if (level.Value.TryGetValue(ConsumeUnlockType.PROMOTION, out promotion) && promotion == promotionLevel)
            {
                return level.Key;
            }
        }
        return 0;
    }

    /// <summary>
    /// The highest crit chance of the table.
    /// </summary>
    public int GetMaxCriticalChance()
    {
        int maxCrit = 0;
        foreach (Dictionary<ConsumeUnlockType, int> unlocks in _consumeLevelTable.Values)
        {
            int crit;
            if (unlocks.TryGetValue(ConsumeUnlockType.CRIT, out crit) && crit > maxCrit)
            {
                maxCrit = crit;
            }
        }
        return maxCrit;
    }

    /// <summary>
    /// The highest crit chance a unit reaches before consuming promotes it past the promotion
    /// level.
    /// </summary>
    public int CalculateMaxCritChanceAtPromotionLevel(int promotionLevel)
    {
        int nextPromotionConsumeLevel = GetLevelForPromotionLevel(promotionLevel + 1);
        int maxCrit = 0;
        foreach (KeyValuePair<int, Dictionary<ConsumeUnlockType, int>> level in _consumeLevelTable)
        {
            int crit;
            if ((nextPromotionConsumeLevel == 0 || level.Key < nextPromotionConsumeLevel)
                && level.Value.TryGetValue(ConsumeUnlockType.CRIT, out crit) && crit > maxCrit)
            {
                maxCrit = crit;
            }
        }
        return maxCrit;
    }
}
