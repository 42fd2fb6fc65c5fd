/// <summary>
/// Rarity of units, runes and gear as the server numbers it. The values run from zero without
/// gaps, because counts are kept in arrays indexed by them (GetRunesHelper), and Common is 1
/// (price tables are read at Rarity - 1).
/// </summary>
public enum RarityEnum
{
    Undefined = 0,
    Common = 1,
    Uncommon = 2,
    Rare = 3,
    Epic = 4,
    Legendary = 5,
    Mythic = 6,
    Prestige = 7,
    Unknown = 8
}
