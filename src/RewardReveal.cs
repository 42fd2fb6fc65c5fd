/*
 * Describes one revealed unit, rune or gear reward. Each constructor sets exactly one of the three
 * definitions and derives a fanfare level from chaser or newly-owned status. Rarity and icon
 * lookups branch on which definition is set. CompareTo orders reveals by rarity, then by kind,
 * then by fanfare, then by reveal icon. Stat-card ids are exposed only for rewards whose fanfare
 * is not Normal.
 */
using System;

public class RewardReveal : IComparable<RewardReveal>, ILoggable
{
    /// <summary>
    /// The declaration order sets the fanfare tie-break in CompareTo: Normal &lt; NewlyOwned &lt;
    /// Chaser.
    /// </summary>
    public enum Fanfare
    {
        Normal,
        NewlyOwned,
        Chaser
    }

    /// <summary>
    /// Chaser status takes priority, so a newly owned chaser unit gets Chaser fanfare.
    /// </summary>
    public RewardReveal(UnitDefinitionDO unitDef, bool isChaser)
    {
        UnitDef = unitDef;
        RuneDef = null;
        GearDef = null;

        RevealFanfare = isChaser ? Fanfare.Chaser : 
            unitDef.NewlyOwned ? Fanfare.NewlyOwned : Fanfare.Normal;
    }

    public RewardReveal(RuneDefinitionDO runeDef)
    {
        UnitDef = null;
        RuneDef = runeDef;
        GearDef = null;

        RevealFanfare = runeDef.NewlyOwned ? Fanfare.NewlyOwned : Fanfare.Normal;
    }
    
    public RewardReveal(GearDefinitionDO gearDef, bool isNew)
    {
        UnitDef = null;
        RuneDef = null;
        GearDef = gearDef;

        RevealFanfare = isNew ? Fanfare.NewlyOwned : Fanfare.Normal;
    }

    public Fanfare RevealFanfare { get; private set; }

    public UnitDefinitionDO UnitDef;
    public RuneDefinitionDO RuneDef;
    public GearDefinitionDO GearDef;
    public bool IsUnit { get { return UnitDef != null; } }
    public bool IsRune { get { return RuneDef != null; } }
    public bool IsGear { get { return GearDef != null; } }

    /// <summary>
    /// A stat card applies only to a unit with NewlyOwned or Chaser fanfare. The rune and gear
    /// variants below follow the same rule.
    /// </summary>
    bool ShowsUnitStatCardWhenRevealed { get { return IsUnit && !RevealFanfare.Equals(Fanfare.Normal); } }

    public int? UnitStatCardDefinitionID { get { return ShowsUnitStatCardWhenRevealed ? UnitDef.Id : null; } }

    bool ShowsRuneStatCardWhenRevealed { get { return IsRune && !RevealFanfare.Equals(Fanfare.Normal); } }

    public string RuneStatCardDefinitionID { get { return ShowsRuneStatCardWhenRevealed ? RuneDef.Id : null; } }

    bool ShowsGearStatCardWhenRevealed { get { return IsGear && !RevealFanfare.Equals(Fanfare.Normal); } }

    public string GearStatCardDefinitionId { get { return ShowsGearStatCardWhenRevealed ? GearDef.Id : null; } }

    /// <summary>
    /// The definitions are checked in the order unit, rune, gear. If none is set, an error is
    /// logged and Common is returned.
    /// </summary>
    public RarityEnum Rarity
    {
        get
        {
            if (IsUnit)
            {
                return (RarityEnum)UnitDef.Rarity;
            }
            
            if (IsRune)
            {
                return (RarityEnum)RuneDef.Rarity;
            }
            
            if (IsGear)
            {
                return GearDef.Rarity;
            }

            LogExtensions.LogError(this, "Attempted to get Rarity from a reward that is not a Unit or Rune");
            return RarityEnum.Common;
        }
    }

    public string HiddenIcon
    {
        get
        {
            if (IsUnit)
            {
                return RarityUtils.GetUnitIconFromRarityEnum(Rarity);
            }

            if (IsRune)
            {
                return RarityUtils.GetRuneIconFromRarityEnum(Rarity);
            }
            
            if (IsGear)
            {
                return RarityUtils.GetGearIconFromRarityEnum(Rarity);
            }

            LogExtensions.LogError(this, "Attempted to get Hidden Icon Name from a reward that is not a Unit or Rune");
            return string.Empty;
        }
    }

    public string RevealIcon
    {
        get
        {
            if (IsUnit)
            {
                return UnitDef.ThumbImage;
            }

            if (IsRune)
            {
                return RuneDef.Icon;
            }

            if (IsGear)
            {
                return GearDef.Icon;
            }
            
            LogExtensions.LogError(this, "Attempted to get Revealed Icon Name from a reward that is not a Unit, Rune or Gear");
            return string.Empty;
        }
    }

    /// <summary>
    /// Runes have no frame and return an empty string without logging, unlike the getters above.
    /// </summary>
    public string FrameIcon
    {
        get
        {
            if (IsUnit)
            {
                return UnitDef.FrameImage;
            }

            if (IsRune)
            {
                return string.Empty;
            }

            if (IsGear)
            {
                return RarityUtils.GetGearRarityFrame(GearDef.Rarity);
            }

            return string.Empty;
        }
    }

    /// <summary>
    /// Sorts ascending by rarity first. At equal rarity the order is gear, then rune, then unit, so
    /// a descending sort puts units first. Fanfare comes next, then a string comparison of
    /// RevealIcon. For example, two units of the same rarity, one Normal and one Chaser, sort with
    /// Normal first.
    /// </summary>
    public int CompareTo(RewardReveal other)
    {
        var a = Rarity;
        var b = other.Rarity;
        if (!a.Equals(b))
            return a.CompareTo(b);
        
        // Bundle units before runes before gear.
        if (IsUnit)
        {
            if (other.IsRune || other.IsGear)
                return 1;
        }

        if (IsRune && other.IsGear)
            return 1;
        if (IsRune && other.IsUnit)
            return -1;
        if (IsGear && other.IsUnit)
            return -1;
        if (IsGear && other.IsRune)
            return -1;

        var e = RevealFanfare;
        var g = other.RevealFanfare;
        if (!e.Equals(g))
            return e.CompareTo(g);
        
        return RevealIcon.CompareTo(other.RevealIcon);
    }
}
