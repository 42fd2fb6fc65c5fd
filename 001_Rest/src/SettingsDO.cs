public class SettingsDO : DomainObject
{
}
