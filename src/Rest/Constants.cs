namespace Rest
{
    /// <summary>
    /// Fixed values shared by the Rest requests.
    /// </summary>
    public class Constants
    {
        public Constants()
        {
        }

	    public static readonly string SDK_VERSION = "1.7.5.2558";
	    public static readonly string SCHEMA_VER = "2";
	    public static readonly string PROTOCOL = "https";
	    public static readonly string PLATFORM_WEB_FACEBOOK = "Facebook: Web";
	    /// <summary>
	    /// The "no user" uid, the value a SynergyRequest's uid starts with.
	    /// </summary>
	    public static readonly int UID_NONE = -1;
    }
}
