public class ClaimDO : DomainObject
{
}
