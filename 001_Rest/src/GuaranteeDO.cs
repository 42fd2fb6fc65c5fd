public class GuaranteeDO : DomainObject
{
}
