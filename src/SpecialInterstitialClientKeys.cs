/// <summary>
/// Transition info keys the news feed hands to the interstitial popup for an event message that
/// has ended or not started yet.
/// </summary>
public static class SpecialInterstitialClientKeys
{
    public const string INTERSTITIAL_EXPIRED = "INTERSTITIAL_EXPIRED";
    public const string INTERSTITIAL_NOT_STARTED_YET = "INTERSTITIAL_NOT_STARTED_YET";
}
