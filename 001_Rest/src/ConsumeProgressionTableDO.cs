public class ConsumeProgressionTableDO : DomainObject
{
}
