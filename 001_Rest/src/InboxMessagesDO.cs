public class InboxMessagesDO : DomainObject
{
}
