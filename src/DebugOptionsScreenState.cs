/// <summary>
/// Screen state for the debug options view, adding no behavior.
/// </summary>
public class DebugOptionsScreenState : ScreenState<DebugOptionsScreenView>
{
    public DebugOptionsScreenState()
    {
    }

}
