/// <summary>
/// How the gallery groups the units: all together, or by rarity, faction, promotion group or
/// specialty.
/// </summary>
public enum GalleryCategory
{
    ALL,
    RARITY,
    FACTION,
    GROUP,
    SPECIALTY
}
