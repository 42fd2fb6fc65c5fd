/*
 * A per-unit fortify table. It holds one FortifySlotDO for each slot of a table definition, in the
 * definition's order, all bound to the same parent unit and calculator. It tracks how many leading
 * slots are unlocked and sets each slot's Locked flag from that count. Current and maximum health
 * and power bonuses are summed over every slot.
 */
using System.Collections.Generic;
using Protos;

public class FortifyTableDO : DomainObject
{
    readonly List<FortifySlotDO> _slots = new List<FortifySlotDO>();
    readonly FortifyTableDefinitionDO _table;
    int _numberOfSlotsUnlocked;
    
    public FortifyTableDO(UnitDefinitionDO parent, FortifyTableDefinitionDO table, UnitDefinitionsDO unitDefs, FortifyBonusCalculatorDO fortifyCalculator)
    {
        _table = table;
        for (var i = 0; i < table.NumberOfSlots; i++)
        {
            _slots.Add(new FortifySlotDO(parent, table.FindSlotAtIndex(i), unitDefs, fortifyCalculator));
        }
    }

    public int NumberOfSlots { get { return _table.NumberOfSlots; } }
    public int NumberOfSlotsUnlocked { get { return _numberOfSlotsUnlocked; } }

    /// <summary>
    /// Slots whose index is at least the count are locked; with 4 slots and a count of 2, slots 0
    /// and 1 are unlocked and slots 2 and 3 are locked. A count above the slot total unlocks all
    /// slots, and 0 or a negative count locks all. Each slot raises its own Change.
    /// </summary>
    public void SetNumberOfSlotsUnlocked(int numberOfSlotsUnlocked)
    {
        _numberOfSlotsUnlocked = numberOfSlotsUnlocked;
        for (var i = 0; i < _table.NumberOfSlots; i++)
        {
            _slots[i].Locked = i >= numberOfSlotsUnlocked;
        }
    }

    public FortifySlotDO FindSlotAtIndex(int index)
    {
        return index < 0 || index >= _slots.Count ? null : _slots[index];
    }

    /// <summary>
    /// Locked is not checked here, so every slot that holds a child adds to the sum.
    /// </summary>
    public int CalculateBonusHealth()
    {
        int bonusHealth = 0;
        foreach (var slot in _slots)
            bonusHealth += slot.CalculateCurrentBonusHealth();
        return bonusHealth;
    }

    public int CalculateBonusPower()
    {
        int bonusPower = 0;
        foreach (var slot in _slots)
            bonusPower += slot.CalculateCurrentBonusPower();
        return bonusPower;
    }

    /// <summary>
    /// Each slot adds only to its own attribute, so health and power maxima come from separate
    /// slots.
    /// </summary>
    public int CalculateBonusHealthMax()
    {
        int bonusHealth = 0;
        foreach (var slot in _slots)
            bonusHealth += slot.CalculateBonusHealthMax();
        return bonusHealth;
    }

    public int CalculateBonusPowerMax()
    {
        int bonusPower = 0;
        foreach (var slot in _slots)
            bonusPower += slot.CalculateBonusPowerMax();
        return bonusPower;
    }

    public bool HasAnyFortifySlotsWithChildren
    {
        get{
            foreach(var slot in _slots)
                if(slot.HasChildUnit)
                    return true;

            return false;
        }
    }
}
