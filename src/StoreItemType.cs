/// <summary>
/// Kinds of store item (StoreItemDO.ItemType): a currency bundle, a pack of units/runes/gear, revive
/// potions, special offers (which the store may not point the player to again), roster slots and
/// packs of units bought with game currency.
/// </summary>
public enum StoreItemType
{
	Currency = 1,
	Pack = 2,
	Potion = 3,
	SpecialOffer = 4,
	RosterSizeExpansion = 5,
	// A pack of units bought with game currency (PackOpeningScreenGS's unit pack item type).
	CurrencyPack = 10
}
