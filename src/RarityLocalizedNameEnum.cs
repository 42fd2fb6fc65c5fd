/// <summary>
/// The localization key of each rarity's name. Screens cast a rarity number straight to this enum,
/// so it keeps RarityEnum's numbering.
/// </summary>
public enum RarityLocalizedNameEnum
{
    RARITY_UNDEFINED = 0,
    RARITY_COMMON = 1,
    RARITY_UNCOMMON = 2,
    RARITY_RARE = 3,
    RARITY_EPIC = 4,
    RARITY_LEGENDARY = 5,
    RARITY_MYTHIC = 6,
    RARITY_PRESTIGE = 7,
    RARITY_UNKNOWN = 8
}
