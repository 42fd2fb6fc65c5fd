public class AttackRangeDO : DomainObject
{
}
