/// <summary>
/// A unit's faction. The values are the bits of UnitFactionDO's mask (1 black, 2 white, 4 red,
/// 8 blue), which getFactionAgainst compares with the enum's own value. MULTI is never a bit.
/// </summary>
public enum UnitFaction
{
    NONE = 0,
    BLACK = 1,
    WHITE = 2,
    RED = 4,
    BLUE = 8,
    MULTI = 16
}
