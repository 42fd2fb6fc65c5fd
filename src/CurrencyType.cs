/// <summary>
/// Currency ids of a store offer (OfferDO.CurrencyType) and of PlayerDO.CurrencyOnHand, the same
/// ids as CurrencyEnum: gems (also called CASH), gold, real money (MTX), revive potions. Pack
/// vouchers and nexus keys have many inventory ids each; a purchase paid with one is sent to the
/// server under the general id given here. Mission points are a reward currency.
/// </summary>
public static class CurrencyType
{
	public const int GEMS = (int)CurrencyEnum.Gems;
	public const int GOLD = (int)CurrencyEnum.Gold;
	public const int MTX = (int)CurrencyEnum.Real_World_Currency;
	// Revive potions are sold for "cash", which the revive popup checks against the gems on hand.
	public const int CASH = GEMS;
	public const int POTION = (int)CurrencyEnum.Revive_Potion;
	public const int PACK_VOUCHER = 30;
	public const int NEXUS_KEY = 31;
	public const int CURRENCY_TYPE_MISSION_POINTS = 32;
}
