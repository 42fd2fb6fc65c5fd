/// <summary>
/// The player's currencies by the names the top bar reads (Player.Currency.SOFT): the wallet ids
/// of CurrencyEnum.
/// </summary>
public static class Player
{
    public static class Currency
    {
        public const int SOFT = (int)CurrencyEnum.SOFT;
        public const int PREMIUM = (int)CurrencyEnum.PREMIUM;
    }
}
