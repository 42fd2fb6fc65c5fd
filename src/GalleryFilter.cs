/// <summary>
/// Which units the gallery shows: all of them, or those the player owned, fought or defeated.
/// </summary>
public enum GalleryFilter
{
    None,
    Owned,
    Fought,
    Defeated
}
