public class CurrentPremiumCurrencyTransactionDO : DomainObject
{
}
