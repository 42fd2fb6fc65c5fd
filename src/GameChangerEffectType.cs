/// <summary>
/// What an event's game changer did in a battle, by the name the server sends.
/// </summary>
public enum GameChangerEffectType
{
    HEALTH,
    RUNE
}
