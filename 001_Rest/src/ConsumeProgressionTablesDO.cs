public class ConsumeProgressionTablesDO : DomainObject
{
}
