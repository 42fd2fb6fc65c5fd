public class BattleEnvironmentsDO : DomainObject
{
}
