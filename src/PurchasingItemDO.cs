/// <summary>
/// The store item the player is buying now (StorePurchaseHelper fills it). CurrencySuperType
/// keeps the offer's own currency type, which tells a voucher purchase.
/// </summary>
public class PurchasingItemDO : DomainObject
{
    private string _ItemId; public string ItemId { get { return _ItemId; } set { _ItemId = value; Change(); } }
    private int _CurrencyType; public int CurrencyType { get { return _CurrencyType; } set { _CurrencyType = value; Change(); } }
    private int _CurrencySuperType; public int CurrencySuperType { get { return _CurrencySuperType; } set { _CurrencySuperType = value; Change(); } }
    private int _Price; public int Price { get { return _Price; } set { _Price = value; Change(); } }
    private int _Quantity; public int Quantity { get { return _Quantity; } set { _Quantity = value; Change(); } }
    private StoreItemDO _StoreItem; public StoreItemDO StoreItem { get { return _StoreItem; } set { _StoreItem = value; Change(); } }

    /// <summary>
    /// A copy that keeps the purchase after the next one replaces this.
    /// </summary>
    public PurchasingItemDO copy()
    {
        return new PurchasingItemDO
        {
            ItemId = _ItemId,
            CurrencyType = _CurrencyType,
            CurrencySuperType = _CurrencySuperType,
            Price = _Price,
            Quantity = _Quantity,
            StoreItem = _StoreItem
        };
    }
}
