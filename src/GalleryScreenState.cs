/// <summary>
/// Admin screen for players to choose a unit to view.
/// </summary>
public class GalleryScreenState : ScreenState<GalleryScreenView>
{
}
