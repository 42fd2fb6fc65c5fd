/// <summary>
/// The rune definition table's names that the matchmaking screen reads: the rune rarities,
/// numbered as RarityEnum (the god rune is the prestige rarity, above mythic).
/// </summary>
public static class RuneDefinitionTable
{
    public enum RuneDefinitionDORuneRarity
    {
        GOD = (int)RarityEnum.Prestige
    }
}
