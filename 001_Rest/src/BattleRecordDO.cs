public class BattleRecordDO : DomainObject
{
}
