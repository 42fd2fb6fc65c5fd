/// <summary>
/// The currencies by their part in the game, as inventory ids (CurrencyEnum values) for
/// PlayerDO.CurrencyOnHand. HARD is the currency a guild costs to create: gold.
/// </summary>
public static class MasterCurrency
{
    public const int HARD = (int)CurrencyEnum.Gold;
}
