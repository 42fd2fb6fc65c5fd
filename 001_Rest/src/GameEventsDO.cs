public class GameEventsDO : DomainObject
{
}
