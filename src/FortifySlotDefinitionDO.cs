/// <summary>
/// Type metadata for a fortification slot "type". An archetype defines multiple fortification
/// slots, and this object is a single type within that slot.
/// </summary>
using System;
using Protos;

public class FortifySlotDefinitionDO
{
    readonly FortifySlotType _type;
    readonly float _bonusCap;

    public FortifySlotDefinitionDO(ArchetypeSlot slot)
    {
        // TargetAttribute values must match FortifySlotType numerically.
        _type = (FortifySlotType)slot.TargetAttribute; // cast of enum from proto is redundant, but keeps us consistent.
        // This value becomes the slot's BonusMultiplier in the bonus formulas.
        _bonusCap = slot.Value;
    }

    public FortifySlotType Type { get { return _type; } }
    public float BonusCap { get { return _bonusCap; } }
}
