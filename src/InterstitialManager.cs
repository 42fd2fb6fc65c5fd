using System.Collections;

/// <summary>
/// Decides when the news feed opens by itself, and shows an interstitial message by its id.
/// </summary>
public class InterstitialManager : ILoggable
{
    [Inject]
    private Domain _domain;

    public static InterstitialManager Instance
    {
        get { return Injector.Instance.Get<InterstitialManager>(); }
    }

    [Inject]
    private LocalPrefs _localPrefs;

    /// <summary>
    /// True while a message is still under its view limit (the best candidate of the messages);
    /// each answer of true counts one view of that message.
    /// </summary>
    public bool ShouldAutoShowNewsFeed()
    {
        InterstitialMessageDO candidate = _domain.InterstitialMessages.FindBestInterstitialCandidate();
        if (candidate == null)
        {
            return false;
        }
        string viewCountKey = _domain.InterstitialMessages.GetPrefKeyForInterstitial(candidate);
        _localPrefs.SetInt(viewCountKey, _localPrefs.GetInt(viewCountKey, 0) + 1);
        return true;
    }

    /// <summary>
    /// Shows the interstitial popup of the message with this id, with the opener's settings
    /// (setup) added; an id the messages do not hold shows nothing.
    /// </summary>
    public void ShowInterstitial(string interstitialId, Hashtable setup = null)
    {
        InterstitialMessageDO message = _domain.InterstitialMessages.GetInterstitialMessage(interstitialId);
        if (message == null)
        {
            this.LogWarning("No interstitial message " + interstitialId);
            return;
        }
        Hashtable transitionInfo = setup != null ? new Hashtable(setup) : new Hashtable();
        transitionInfo.Add(InterstitialMessageDO.CURRENT_INTERSTITIAL_KEY, message);
        UIC.ShowView<InterstitialPopupView>(transitionInfo);
    }
}
