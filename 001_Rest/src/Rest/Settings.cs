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
    }
}
