// Stand-in for the Burstly ad SDK's proxy: the ad service is not available, so it never counts
// as set up and shows no interstitial.
public class BurstlyProxy
{
    private static readonly BurstlyProxy _instance = new BurstlyProxy();

    public static void Setup()
    {
    }

    public static bool IsSetup()
    {
        return false;
    }

    public static BurstlyProxy Instance()
    {
        return _instance;
    }

    public void ShowInterstitial(string zoneId, string userId)
    {
    }
}
