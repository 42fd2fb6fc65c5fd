/// <summary>
/// A line of a featured pack's guarantee: its icon and the key of its text.
/// </summary>
public class GuaranteeDO : DomainObject
{
    private string _IconKey; public string IconKey { get { return _IconKey; } set { _IconKey = value; Change(); } }
    private string _IconDescriptionKey; public string IconDescriptionKey { get { return _IconDescriptionKey; } set { _IconDescriptionKey = value; Change(); } }
}
