/// <summary>
/// Inventory ids beside CurrencyEnum's that the store reads: guild merit, the currency some guild
/// offers cost. No file gives its id, so it takes the next free one after the currencies.
/// </summary>
public enum InventoryType
{
    GuildMerit = 33
}
