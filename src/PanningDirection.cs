/// <summary>
/// Which way a swipe pans a map: LEFT moves on toward the next nodes, RIGHT back.
/// </summary>
public enum PanningDirection
{
    NONE,
    LEFT,
    RIGHT
}
