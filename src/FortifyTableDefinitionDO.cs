/*
 * Describes one archetype's fortify slot layout as an ordered list of slot definitions. It keeps
 * the unit definitions and the calculator it was built with, so CreateTable can turn it into a
 * per-unit FortifyTableDO without the caller supplying them again.
 */
using System.Collections.Generic;
using Protos;

public class FortifyTableDefinitionDO : DomainObject
{
    readonly List<FortifySlotDefinitionDO> _slots = new List<FortifySlotDefinitionDO>();
    readonly FortifyBonusCalculatorDO _fortifyCalculator;
    readonly UnitDefinitionsDO _unitDefs;
    readonly string _id;

    public FortifyTableDefinitionDO(ArchetypeDef archetype, UnitDefinitionsDO unitDefs, FortifyBonusCalculatorDO fortifyCalculator)
    {
        _unitDefs = unitDefs;
        _fortifyCalculator = fortifyCalculator;
        _id = archetype.Id;

        foreach (var slot in archetype.Slot)
            _slots.Add(new FortifySlotDefinitionDO(slot));
    }

    public string Id { get { return _id; } }
    public int NumberOfSlots { get { return _slots.Count; } }

    public FortifySlotDefinitionDO FindSlotAtIndex(int index)
    {
        return index < 0 || index >= _slots.Count ? null : _slots[index];
    }

    public FortifyTableDO CreateTable(UnitDefinitionDO unit)
    {
        // Each call creates a new table with fresh, unslotted slots. Unlock counts and slotted
        // units have to be applied again afterwards.
        return new FortifyTableDO(unit, this, _unitDefs, _fortifyCalculator);
    }
}
