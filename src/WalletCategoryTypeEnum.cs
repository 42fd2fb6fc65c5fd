/// <summary>
/// The wallet categories the fortify screen reads by number; each is the inventory id of its
/// currency (the keys of PlayerDO.Wallet).
/// </summary>
public enum WalletCategoryTypeEnum
{
	GemsWalletCategory = CurrencyEnum.Gems
}
