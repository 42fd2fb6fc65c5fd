/// <summary>
/// A data entity that represents a specific "slot" (specific to an attribute)
/// in fortification. This may also store a unit that has been slotted.
/// </summary>
using System;
using Protos;
using UnityEngine;

/// <summary>
/// Setting ChildUnitDefId or Locked always raises Change, even when the new value equals the old
/// one.
/// </summary>
public class FortifySlotDO : DomainObject, ILoggable
{
    UnitDefinitionsDO _unitDefs;
    FortifyBonusCalculatorDO _fortifyCalculator;
    readonly FortifySlotDefinitionDO _definition;
    readonly UnitDefinitionDO _parent;
    /// <summary>
    /// Null means the slot is empty. Otherwise it holds an id that is looked up in _unitDefs
    /// whenever the child definition is needed.
    /// </summary>
    int? _childUnitDefId;
    bool _locked;
    
    public FortifySlotDO(UnitDefinitionDO parent, FortifySlotDefinitionDO definition, UnitDefinitionsDO unitDefs, FortifyBonusCalculatorDO fortifyCalculator)
    {
        _parent = parent;
        _definition = definition;
        _unitDefs = unitDefs;
        _fortifyCalculator = fortifyCalculator;
    }

    public FortifySlotType Type { get { return _definition.Type; } }
    /// <summary>
    /// This is the definition's BonusCap, which the calculator multiplies into every bonus.
    /// </summary>
    public float BonusMultiplier { get { return _definition.BonusCap; } }
    public bool HasChildUnit { get { return _childUnitDefId != null; } }

    /// <summary>
    /// Predicts the unit that comes from combining unitDef with the slotted child when both share a
    /// PromoteGroup. The target promotion is the sum of both levels plus 1, clamped to 1..4; for
    /// example, levels 0 and 1 give 2. Starting from the higher-rarity unit, the code follows
    /// PromoteTo once for each level between that unit's own level and the target. It returns
    /// unitDef unchanged when there is no child, the groups differ, or a promotion id is missing.
    /// </summary>
    public UnitDefinitionDO FindUnitDefWhenSlotted (UnitDefinitionDO unitDef)
    {
        if (unitDef == null || _childUnitDefId == null)
            return unitDef;

        UnitDefinitionDO childUnitDef = FindChildUnitDef ();

        if (childUnitDef.PromoteGroup != unitDef.PromoteGroup)
            return unitDef;

        int returnPromotionLevel = Mathf.Clamp (unitDef.PromotionLevel + childUnitDef.PromotionLevel + 1, 1, 4);
        // The comparison is strict, so on equal rarity the child is used as the starting unit.
        UnitDefinitionDO maxRarityUnit = unitDef.Rarity > childUnitDef.Rarity ? unitDef : childUnitDef;

        for (int i = maxRarityUnit.PromotionLevel; i < returnPromotionLevel; i++)
        {
            int promoteTo = maxRarityUnit.PromoteTo;
            // A PromoteTo of 0 or less keeps the current unit for that step, so a chain that ends
            // early returns the last unit reached.
            if (promoteTo > 0 && !_unitDefs.UnitDefinitions.TryGetValue (promoteTo, out maxRarityUnit))
            {
                this.LogError ("Not able to find the promotion unit " + promoteTo + " for unit ID " + _childUnitDefId);
                return unitDef;
            }
        }
        return maxRarityUnit;
    }

    public UnitDefinitionDO FindChildUnitDef ()
    {
        if (!HasChildUnit)
            return null;

        // On a missing definition, this logs and returns null. The bonus methods below treat a
        // null child as a bonus of 0.
        UnitDefinitionDO unitDef = _unitDefs.FindUnitDefinition (ChildUnitDefId.Value);
        if (unitDef == null)
        {
            this.LogError ("Not able to find the child unit with ID " + _childUnitDefId);
        }
        return unitDef;
    }

    public int? ChildUnitDefId
    {
        get { return _childUnitDefId; }
        set
        {
            _childUnitDefId = value;
            Change ();
        }
    }

    public bool Locked
    {
        get { return _locked; }
        set
        {
            _locked = value;
            Change ();
        }
    }

    public int CalculateBonusHealthWithChild(UnitDefinitionDO child)
    {
        // A slot only adds to its own attribute, so a power slot reports 0 health. Passing a
        // candidate child previews the bonus without slotting it.
        if (this.Type == FortifySlotType.Health)
            return this._fortifyCalculator.CalculateFortifyBonus(this._parent, child, this);
        return 0;
    }

    public int CalculateBonusPowerWithChild(UnitDefinitionDO child)
    {
        if (this.Type == FortifySlotType.Power)
            return this._fortifyCalculator.CalculateFortifyBonus(this._parent, child, this);
        return 0;
    }

    public int CalculateCurrentBonusHealth()
    {
        // An empty slot gives 0 without a lookup.
        if (HasChildUnit)
            return CalculateBonusHealthWithChild(this.FindChildUnitDef());
        return 0;
    }

    public int CalculateCurrentBonusPower()
    {
        if (HasChildUnit)
            return CalculateBonusPowerWithChild(this.FindChildUnitDef());
        return 0;
    }

    public int CalculateBonusHealthMax()
    {
        // The upper bound from the calculator, which assumes the best possible child.
        if (this.Type == FortifySlotType.Health)
            return this._fortifyCalculator.CalculateFortifyBonusMax(this._parent, this);
        return 0;
    }
    
    public int CalculateBonusPowerMax()
    {
        if (this.Type == FortifySlotType.Power)
            return this._fortifyCalculator.CalculateFortifyBonusMax(this._parent, this);
        return 0;
    }

    public int CalculateTierBonusWithChild(UnitDefinitionDO child)
    {
        if (child != null)
            return this._fortifyCalculator.CalculateTierBonus(this._parent, child, this);
        return 0;
    }

    public int CalculateTierBonus()
    {
        // An empty slot gives a null child here, so the result is 0.
        return CalculateTierBonusWithChild(this.FindChildUnitDef());
    }

    public int CalculateRarityBonusWithChild(UnitDefinitionDO child)
    {
        if (child != null)
            return this._fortifyCalculator.CalculateRarityBonus(this._parent, child, this);
        return 0;
    }

    public int CalculateRarityBonus()
    {
        return CalculateRarityBonusWithChild(this.FindChildUnitDef());
    }

    public int CalculateFactionBonusWithChild(UnitDefinitionDO child)
    {
        if (child != null)
            return this._fortifyCalculator.CalculateFactionBonus(this._parent, child, this);
        return 0;
    }

    public int CalculateFactionBonus()
    {
        return CalculateFactionBonusWithChild(this.FindChildUnitDef());
    }
}
