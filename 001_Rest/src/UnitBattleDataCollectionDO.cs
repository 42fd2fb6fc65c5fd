public class UnitBattleDataCollectionDO : DomainObject
{
}
