/// <summary>
/// The icon of an inventory item: a currency's own icon, or the icon of the nexus key or pack
/// voucher with that inventory id.
/// </summary>
public static class CurrencyEnumHelper
{
    const string CURRENCY_ICON_PREFIX = "tex.Ico_";

    public static string GetIconFromEnum(CurrencyEnum currency)
    {
        return CURRENCY_ICON_PREFIX + currency;
    }

    /// <summary>
    /// A key or voucher gives its large or small icon; an id that is none of these gives null.
    /// </summary>
    public static string GetIconFromInventoryId(int inventoryId, bool large = false)
    {
        if (System.Enum.IsDefined(typeof(CurrencyEnum), inventoryId))
        {
            return GetIconFromEnum((CurrencyEnum)inventoryId);
        }

        Domain domain = Injector.Instance.Get<Domain>();
        NexusKeyDefinitionDO key = domain.NexusKeyDefinitions.GetKeyDefinition(inventoryId);
        if (key != null)
        {
            return large ? key.LargeIcon : key.SmallIcon;
        }
        PackVoucherDefinitionDO voucher = domain.PackVoucherDefinitions.GetVoucherDefinition(inventoryId);
        if (voucher != null)
        {
            return large ? voucher.LargeIcon : voucher.SmallIcon;
        }
        return null;
    }
}
