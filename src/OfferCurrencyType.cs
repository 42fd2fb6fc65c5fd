/// <summary>
/// The currency a store offer is priced in, by its inventory id (CurrencyEnum): USD is real money.
/// </summary>
public enum OfferCurrencyType
{
    USD = CurrencyEnum.Real_World_Currency
}
