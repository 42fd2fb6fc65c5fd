public class BattleReplayDO : DomainObject
{
}
