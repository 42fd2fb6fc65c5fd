/// <summary>
/// How far the player has come with a map node.
/// </summary>
public enum MapNodeStatus
{
    Locked,
    Unlocked,
    Defeated,
    Mastered
}
