/// <summary>
/// Steps through the single factions (black, white, red, blue) as the gallery's faction arrows
/// do, from the last back to the first.
/// </summary>
public static class FactionUtils
{
    private static readonly UnitFaction[] FACTIONS = { UnitFaction.BLACK, UnitFaction.WHITE, UnitFaction.RED, UnitFaction.BLUE };

    public static UnitFaction Next(UnitFaction faction)
    {
        int index = System.Array.IndexOf(FACTIONS, faction);
        return FACTIONS[(index + 1) % FACTIONS.Length];
    }

    public static UnitFaction Previous(UnitFaction faction)
    {
        int index = System.Array.IndexOf(FACTIONS, faction);
        return index <= 0 ? FACTIONS[FACTIONS.Length - 1] : FACTIONS[index - 1];
    }
}
