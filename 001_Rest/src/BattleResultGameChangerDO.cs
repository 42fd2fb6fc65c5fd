public class BattleResultGameChangerDO : DomainObject
{
}
