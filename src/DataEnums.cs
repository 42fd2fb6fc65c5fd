/// <summary>
/// Inventory item ids the older game states read as plain numbers (see CurrencyEnum).
/// </summary>
public static class DataEnums
{
    public const int CURRENCY_TYPE_GEMS = (int)CurrencyEnum.Gems;
    public const int CURRENCY_TYPE_COINS = (int)CurrencyEnum.Gold;
}
