public class CurrentPVPOpponentDO : DomainObject
{
}
