public class TutorialMessagesDO : DomainObject
{
}
