/// <summary>
/// Currency ids as PlayerDO.CurrencyOnHand takes them (the inventory ids of CurrencyEnum).
/// </summary>
public static class PlayerCurrency
{
	public const int GEMS = (int)CurrencyEnum.Gems;
	public const int REVIVE = (int)CurrencyEnum.Revive_Potion;
}
