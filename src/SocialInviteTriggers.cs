using System;
using UnityEngine;
using Protos;

/// <summary>
/// SocialInviteTriggers tracks the state and configuration of
/// the premise and method that the clients keep track of the
/// Invite Social Friends feature.
/// </summary>
public class SocialInviteTriggers : ILifecycleAware, ILoggable, IInitializable
{
	/// <summary>
	///  After configuration, the SocialInviteTriggers can be polled at any time
	///  for an answer to the question -- Is it a valid decision-point to show someone
	///  the option to invite their social friends to play the game, or do we not
	///  currently fit into the requirements defined in the config file for doing so.
	/// </summary>
	/// <value><c>true</c> if this instance is valid to show invite CT.</value>
	public bool IsValidToShowInviteCTA
	{
		get
		{
			// Before Initialize, or after Reset, this always answers false.
			if (!IsConfigured())
			{
				this.LogError("Attempted to test for whether we can show the Social Invite Friends popup before we had it configured.");
				return false;
			}

			if (_config.CanShow == false)
			{
				this.Log("Not showing Social Invite Friends popup because it is currently disabled");
				return false;
			}

			// A maximum of 0 means the popup never shows.
			if (_config.NumberOfTimesPopupHasBeenShown >= _config.MaximumNumberOfTimesPopupWillShow)
			{
				this.Log("Not showing Social Invite Friends popup because it has been shown the maximum of " + _config.MaximumNumberOfTimesPopupWillShow + " times");
				return false;
			}

			if (_config.MostRecentInterstitialPresented.HasValue)
			{
				DateTime now = System.DateTime.Now;
				// Uses local time, so a clock change can lengthen or shorten the wait.
				long timeDiff = now.Ticks - _config.MostRecentInterstitialPresented.Value.Ticks;

				long timeDiffInSeconds = (timeDiff / System.TimeSpan.TicksPerSecond);
				// For example, 24 hours becomes 86400 seconds; the multiplication is done in long
				// so it cannot overflow int.
				long totalWaitTimeBetween = (_config.HoursBetweenPopupShowings * 3600L);

				if (timeDiffInSeconds < totalWaitTimeBetween)
				{
					this.Log("Not showing Social Invite Friends popup because we must wait for " + _config.HoursBetweenPopupShowings + " hours to elapse between showings.");
					return false;
				}
			}

			this.Log("We are able to present the Social Invite Friends popup!");
			return true;
		}
	}
		
	/// <summary>
	/// This should be called from the invite friends popup class right after it is shown to track our state.
	/// It must return true for IsValidToShowInviteCTA to be allowed to return true
	/// </summary>
	public void OnInviteCTAShown()
	{
		if (!IsConfigured())
		{
			this.LogError("Tried to mark the Social Invite CTA as Shown without it being configured.");
			return;
		}

		// Record the time this was shown for purpose of recording the last-shown time.
		_config.MostRecentInterstitialPresented = new DateTime(DateTime.Now.Ticks);
		// Count and time are saved right away, so both survive a restart.
		++_config.NumberOfTimesPopupHasBeenShown;
		this.Log("Social invite your friends popup presented at " + _config.MostRecentInterstitialPresented.Value);

		SaveTriggerHistory();
	}

	private class SocialPlatformConfiguration
	{
		// When we last showed the popup to the player, if at all.  Null if never showed popup before.
		public DateTime? MostRecentInterstitialPresented = null;
		public int NumberOfTimesPopupHasBeenShown = 0;

		public int HoursBetweenPopupShowings = 0;
		public int MaximumNumberOfTimesPopupWillShow = 0;
		public bool CanShow = false;
			
		public SocialPlatformConfiguration(int hoursBetweenShowings, int maxShowingCount, bool canShow)
		{
			this.HoursBetweenPopupShowings = hoursBetweenShowings;
			this.MaximumNumberOfTimesPopupWillShow = maxShowingCount;
			this.CanShow = canShow;
		}
	}

    enum SocialPlatform
    {
        Facebook,
    }

	private SocialPlatformConfiguration _config;
	private static string LOCAL_PREFS_TRIGGER_PREFIX = "_SocialInviteTriggers_";
	private static string MOST_RECENT_INTERSTITIAL_PRESENTED_KEY = "MostRecentInterstitialPresented";
	private static string POPUP_PRESENTATION_COUNT_KEY = "PopupPresentationCount";

	[Inject]
	private LocalPrefs _localPrefs;

	[Inject]
	private Domain _domain;

	[Inject]
	private Config _gameDataConfig;

	[Inject]
	private Client _client;

	private void Configure(int hoursBetweenShowings, int maxShowingCount, bool canShow)
	{ 
		_config = new SocialPlatformConfiguration(hoursBetweenShowings, maxShowingCount, canShow);
		LoadTriggerHistory();
	}

	private bool IsConfigured()
	{
		return _config != null && _localPrefs != null && _domain != null && _client != null;
	}

	private string GetLocalPrefsPrefix()
	{
		// Keys include the platform and the external app version, so a new version starts with a
		// count of zero and no last-shown time.
		return LOCAL_PREFS_TRIGGER_PREFIX + GetCurrentPlatform().ToString() + "-" + _client.GetExternalVersion() + "-";
	}

	private void SaveTriggerHistory()
	{	
		if (!IsConfigured())
			return;

		string prefix = GetLocalPrefsPrefix();

		string popupCountKey = prefix + POPUP_PRESENTATION_COUNT_KEY;
		_localPrefs.SetInt(popupCountKey, _config.NumberOfTimesPopupHasBeenShown);

		if (_config.MostRecentInterstitialPresented.HasValue)
		{
			string mostRecentInterstitialKey = prefix + MOST_RECENT_INTERSTITIAL_PRESENTED_KEY;
			// Stored as ticks so LoadTriggerHistory can rebuild the same DateTime.
			_localPrefs.SetLong(mostRecentInterstitialKey, _config.MostRecentInterstitialPresented.Value.Ticks);
		}

		this.Log("Saved SocialInviteTrigger Trigger History");
		_localPrefs.Save();
	}

	private void LoadTriggerHistory()
	{
		if (!IsConfigured())
		{
			this.LogError("Can't load SocialInviteTrigger Trigger History because it is not configured.");
			return;
		}

		string prefix = GetLocalPrefsPrefix();

		string popupCountKey = prefix + POPUP_PRESENTATION_COUNT_KEY;
		// A missing key reads as 0 showings.
		_config.NumberOfTimesPopupHasBeenShown = _localPrefs.GetInt(popupCountKey, 0);

		string mostRecentInterstitialKey = prefix + MOST_RECENT_INTERSTITIAL_PRESENTED_KEY;
		if (_localPrefs.HasKey(mostRecentInterstitialKey))
		{
			long ticks = _localPrefs.GetLong(mostRecentInterstitialKey, 0);
			_config.MostRecentInterstitialPresented = new DateTime(ticks);
			this.Log("Most recent invite friends interstitial was presented at " + _config.MostRecentInterstitialPresented.Value);
		}
		else
			_config.MostRecentInterstitialPresented = null;
	}
		

	private SocialPlatform GetCurrentPlatform()
	{
		// For now, we'll constrain this only to Facebook.  
		// But as we expand to other platforms for iterating on IGF, we
		// should expand this to give each way for us to invite friends
		// customized to their platform a config value that is custom
		// to their platform as well.  This wouldn't be too hard to pull in
		// either with some added work in Domain and refreshing our Proto
		// files to pull it into IGF-Application.
		return SocialInviteTriggers.SocialPlatform.Facebook;
	}

	public void Reset()
	{
		// Saves before clearing _config; the save does nothing if _config was already null.
		SaveTriggerHistory();
		_config = null;
	}

	public void Initialize(Action initializedCallback = null)
	{
		SocialPlatform platform = GetCurrentPlatform();

		switch (platform)
		{
			case SocialPlatform.Facebook:
				// Hours, maximum count and enabled flag all come from game config, in the order
				// Configure expects.
				Configure(_gameDataConfig.GetFacebookInviteYourFriendsInterstitialHoursBetweenPopups(),
						  _gameDataConfig.GetFacebookInviteYourFriendsInterstitialMaxLifetimeNags(),
						  _gameDataConfig.FacebookInviteYourFriendsInterstitialEnabled());
				break;                

			default:
				this.LogError ("Tried to Initialize SocialInviteTriggers with unrecognized platform: " + GetCurrentPlatform().ToString());
                break;
		}
			
		if (initializedCallback != null)
			initializedCallback();
	}
}
