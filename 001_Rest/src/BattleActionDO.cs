public class BattleActionDO : DomainObject
{
}
