/// <summary>
/// An item a news feed message lets the player claim. ItemType is an inventory id (a CurrencyEnum
/// id, or the inventory id of the key or voucher that Param names); Claimed is set once the
/// player has claimed it.
/// </summary>
public class ClaimDO : DomainObject
{
    /// <summary>
    /// Claim types that are not a currency but name a definition in Param (the same numbers as the
    /// key and voucher offer types of OfferDO).
    /// </summary>
    public enum ClaimType
    {
        Key = 26,
        Voucher = 27
    }

    private int _ItemType; public int ItemType { get { return _ItemType; } set { _ItemType = value; Change(); } }
    private int _Quantity; public int Quantity { get { return _Quantity; } set { _Quantity = value; Change(); } }
    private string _Param; public string Param { get { return _Param; } set { _Param = value; Change(); } }
    private bool _Claimed; public bool Claimed { get { return _Claimed; } set { _Claimed = value; Change(); } }
}
