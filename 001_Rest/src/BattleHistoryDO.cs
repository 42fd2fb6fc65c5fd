public class BattleHistoryDO : DomainObject
{
}
