/// <summary>
/// The kinds of game changer a PvP event hands to the gallery (the values of
/// GameEventDO.GameChangerTypes): the gallery opens on the faction or the group.
/// </summary>
public enum GameChangerType
{
    FACTION = GameEventDO.GameChangerTypes.FACTION,
    GROUP = GameEventDO.GameChangerTypes.GROUP
}
