public class BattleTargetDO : DomainObject
{
}
