public class CurrencyRewardDO : DomainObject
{
}
