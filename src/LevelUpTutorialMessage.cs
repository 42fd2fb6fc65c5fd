/// <summary>
/// A message shown when the player reaches a level that opens a feature: its text, its button
/// and the screen the button goes to. A missing message (null) reads as false.
/// </summary>
public class LevelUpTutorialMessage
{
    public int Level;
    public string LocString;
    public string ButtonLocString;
    public bool HideSkipButton;
    public LevelUpTransitionScreen GameStateToGoTo;

    public static implicit operator bool(LevelUpTutorialMessage message)
    {
        return !ReferenceEquals(message, null);
    }
}
