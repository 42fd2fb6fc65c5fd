/// <summary>
/// State for the fortify screen; all behaviour lives in FortifyScreenView.
/// </summary>
public class FortifyScreenState : ScreenState<FortifyScreenView>
{
}
