/// <summary>
/// State wrapper that binds the main screen view.
/// </summary>
public class MainScreenState : ScreenState<MainScreenView>
{
}
