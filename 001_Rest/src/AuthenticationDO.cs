public class AuthenticationDO : DomainObject
{
}
