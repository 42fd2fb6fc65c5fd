/// <summary>
/// State for the consume screen; all behaviour lives in ConsumeScreenView.
/// </summary>
public class ConsumeScreenState : ScreenState<ConsumeScreenView>
{
}
