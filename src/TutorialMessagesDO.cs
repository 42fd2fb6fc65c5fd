/// <summary>
/// The tutorial messages of the game data. Nothing reads them yet; the domain keeps the object
/// across re-authentication like the other definition tables.
/// </summary>
public class TutorialMessagesDO : DomainObject
{
}
