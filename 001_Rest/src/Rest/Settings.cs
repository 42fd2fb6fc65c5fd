namespace Rest
{
    /// <summary>
    /// Fixed app settings used when building backend requests.
    /// </summary>
    public class Settings
    {
        public Settings()
        {
        }

        public string AppLanguage
        {
             get { return "en"; }
        }

        public int SellID
        {
             get { return 869371;}
        }

        /// <summary>
        /// Host (with a path prefix) of the director service, which names the user and tracking
        /// hosts: the local telemetry collector beside the game server stand-in. The environment
        /// variable TELEMETRY_URL overrides it.
        /// </summary>
        public static string DirectorHost
        {
             get { return (System.Environment.GetEnvironmentVariable("TELEMETRY_URL") ?? "http://127.0.0.1:8090/telemetry").TrimEnd('/'); }
        }
    }
}
