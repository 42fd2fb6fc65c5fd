public class LocalizationDO : DomainObject
{
}
