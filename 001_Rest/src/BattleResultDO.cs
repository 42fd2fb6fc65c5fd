public class BattleResultDO : DomainObject
{
}
