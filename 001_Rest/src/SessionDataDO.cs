public class SessionDataDO : DomainObject
{
}
