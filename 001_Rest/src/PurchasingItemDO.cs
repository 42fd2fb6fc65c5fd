public class PurchasingItemDO : DomainObject
{
}
