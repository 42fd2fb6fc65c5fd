public class SquadCellDO : DomainObject
{
}
