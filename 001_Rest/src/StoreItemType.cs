/// <summary>
/// Kinds of store item (StoreItemDO.ItemType): a currency bundle, a pack of units/runes/gear, revive
/// potions, special offers (which the store may not point the player to again) and roster slots.
/// </summary>
public enum StoreItemType
{
	Currency = 1,
	Pack = 2,
	Potion = 3,
	SpecialOffer = 4,
	RosterSizeExpansion = 5
}
