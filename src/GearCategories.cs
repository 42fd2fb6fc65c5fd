/// <summary>
/// The filters of the gear list (GearFilterSorter).
/// </summary>
public enum GearCategories
{
    ALL_GEAR,
    EQUIPPABLE,
    COMMON,
    UNCOMMON,
    RARE,
    EPIC,
    LEGENDARY,
    MYTHIC
}
