/// <summary>
/// Injected into the main screen view, which uses none of its members.
/// </summary>
public class UserIdAssociationTracker
{
}
