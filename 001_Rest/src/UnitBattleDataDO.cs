public class UnitBattleDataDO : DomainObject
{
}
