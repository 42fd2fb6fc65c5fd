/*
 * Keeps the interstitial messages received from the server, along with device-side state: a badge
 * count of unseen messages and per-message view counts in LocalPrefs. The constructor subscribes
 * UpdateBadgeCount and then OnServerRefreshSuccess to the static
 * InterstitialMessageService.OnUpdateDomain event. Each domain update therefore recounts badges
 * first, then records the refresh time and a snapshot of the store's displayed item ids.
 * TryRefreshFromServer compares against that time and snapshot to decide whether to request again.
 */
using System.Collections.Generic;
using Protos;
using System;
using JsonFx.Json;
using System.Linq;

public class InterstitialMessagesDO : DomainObject
{
    /// <summary>
    /// Shared prefix for the badge key "interstitial:badges" and each view-count key, which is the
    /// prefix plus the message id.
    /// </summary>
    private const string INTERSTITIAL_PREFS_KEY_PREFIX = "interstitial:";

    private const string ALREADY_SEEN_BADGE_KEY = "badges";

    /// <summary>
    /// Read once from Config in the constructor; the last refresh time starts at 0.
    /// </summary>
    private long _minServerRefreshSeconds;
    private long _lastServerRefreshSeconds;

    [Inject]
    private Config _config;
    [Inject]
    private LocalPrefs _localPrefs;

    private List<InterstitialMessageDO> _InterstitialMessages = new List<InterstitialMessageDO>();
    private int _BadgeCount = 0;    

    private List<string> _cachedStoreItemsToDisplay = new List<string>();

    public InterstitialMessagesDO() {
        // Fetched from the Injector here so that _config is set before the refresh interval is
        // read.
        _localPrefs = Injector.Instance.Get<LocalPrefs>();
        _config = Injector.Instance.Get<Config>();
        _minServerRefreshSeconds = _config.GetNewsFeedServerRefreshIntervalSeconds();

        // Our Onchanged handlers are unreliable for this DO (since so many nested objects)
        _domain = Injector.Instance.Get<Domain>();
        InterstitialMessageService.OnUpdateDomain += UpdateBadgeCount;
        InterstitialMessageService.OnUpdateDomain += OnServerRefreshSuccess;
    }

    ~InterstitialMessagesDO()
    {
        InterstitialMessageService.OnUpdateDomain -= UpdateBadgeCount;
        InterstitialMessageService.OnUpdateDomain -= OnServerRefreshSuccess;
    }
    

    public List<InterstitialMessageDO> InterstitialMessages
    {
        get
        {
            return this._InterstitialMessages;
        }
        set
        {
            _InterstitialMessages = value;
            Change();
        }
    }

    public int BadgeCount
    {
        get
        {
            return this._BadgeCount;
            
        }
        set
        {
            this._BadgeCount = value;
            Change();
        }
    }

    /// <summary>
    /// With the last refresh at 0, the next attempt sends a request once the server clock exceeds
    /// the minimum interval.
    /// </summary>
    public void ForceRefreshFromServerOnNextAttempt()
    {
        _lastServerRefreshSeconds = 0;
    }

    public void TryRefreshFromServer(Action callback = null)
    {
        var currentStoreItemsToDisplay = new List<string>();
        _domain.Store.ItemsToDisplay().ForEach(item => currentStoreItemsToDisplay.Add(item.Id));

        // Example: last refresh 1000, minimum 300: requests at 1301 and later, but not at 1300.
        var refreshInterval = _domain.DeviceInfo.ServerAdjustedCurrentTime > _lastServerRefreshSeconds + _minServerRefreshSeconds;

        // True when an id from the last snapshot is no longer displayed; newly added ids alone do
        // not trigger it. Example: cached [a, b, c], current [a, c, d]: 2 shared ids is fewer than
        // 3, so a request goes out. An empty snapshot always gives false.
        var noNewNewsfeedItem = _cachedStoreItemsToDisplay.Intersect(currentStoreItemsToDisplay).Count() < _cachedStoreItemsToDisplay.Count();

        // When a request is sent, the callback goes into the service actions; otherwise a non-null
        // callback runs at once.
        if (refreshInterval || noNewNewsfeedItem)
        {
            var serviceCallback = new ServiceActions(null, null, callback, true, true, true);
            var request = new Protos.InterstitialMessageRequest();
            Services.InterstitialMessage(serviceCallback, request);
        }
        else if (callback != null)
        {
            callback();
        }
    }

    private void OnServerRefreshSuccess()
    {
        _lastServerRefreshSeconds = _domain.DeviceInfo.ServerAdjustedCurrentTime;
        UpdateCachedStoreItemsToDisplay();
    }

    private void UpdateCachedStoreItemsToDisplay()
    {
        _cachedStoreItemsToDisplay.Clear();
        _domain.Store.ItemsToDisplay().ForEach(item => _cachedStoreItemsToDisplay.Add(item.Id));
    }

    /// <summary>
    /// Collects distinct ClaimItem.ItemType values from messages whose main type is CLAIM or VIP,
    /// in first-seen order.
    /// </summary>
    public List<int> GetAllClaimableInventoryItemIds()
	{
	
		var itemIds = new List<int> ();
		
        using(var enumerator = _InterstitialMessages.GetEnumerator())
        {
            while(enumerator.MoveNext())
            {
                var message = enumerator.Current;
        		if (message.GetInterstitialType() == InterstitialMessageDO.InterstitialTypesEnum.CLAIM ||
                    message.GetInterstitialType() == InterstitialMessageDO.InterstitialTypesEnum.VIP)
                {
                    var itemId = message.ClaimItem.ItemType;
				    if (!itemIds.Contains(itemId))
				    {
					    itemIds.Add (itemId);
				    }
			    }
            }
		}
		return itemIds;
	}

    public InterstitialMessageDO GetInterstitialMessage(string id)
    {
        using(var enumerator = _InterstitialMessages.GetEnumerator())
        {
            while(enumerator.MoveNext())
            {
                var message = enumerator.Current;
                if(message.Id == id)
	                {
		                return message;
	                }
            }
        }
        return null;
        
    }

	/// <summary>
	/// Matches the type anywhere in each message's list, so FEATURED can be found here; returns an
	/// empty list when none match.
	/// </summary>
	public IEnumerable<InterstitialMessageDO> GetInterstitialMessage(InterstitialMessageDO.InterstitialTypesEnum type) 
	{
        var result = new List<InterstitialMessageDO>();
        using(var enumerator = _InterstitialMessages.GetEnumerator())
        {
            while(enumerator.MoveNext())
            {
                var message = enumerator.Current;
                if(message.IsInterstitialTypePresent(type)) 
                    {
                        result.Add(message);
                    }
            }
        }
        return result;
	}

    /// <summary>
    /// Returns the first DEFAULT-typed message whose StartTime lies after timeLastQueried and at or
    /// before currentTime. Example: last 100, now 200: a start of 150 or 200 qualifies, but 100
    /// does not. Expiry is not checked.
    /// </summary>
    public InterstitialMessageDO GetNewlyActivatedInterstitialMessage(long currentTime, long timeLastQueried)
    {
        using(var enumerator = _InterstitialMessages.GetEnumerator())
        {
            while(enumerator.MoveNext())
            {
                var message = enumerator.Current;
                var startTime = message.StartTime;
                var activated = timeLastQueried < startTime && !(startTime > currentTime);
                if(activated && message.IsInterstitialTypePresent(InterstitialMessageDO.InterstitialTypesEnum.DEFAULT))
                {
                    return message;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Among active DEFAULT-typed messages, picks the one with the fewest stored views that is
    /// still below its MaxViewCount; on a tie the earlier one stays. MaxViewCount 0 is taken at
    /// once and ends the scan. Example: A (max 3, seen 1) then B (max 5, seen 0) gives B. Returns
    /// null when nothing qualifies.
    /// </summary>
    public InterstitialMessageDO FindBestInterstitialCandidate()
	{
		InterstitialMessageDO candidate = null;
		int currentBestCount = 0;
		
        using(var enumerator = _InterstitialMessages.GetEnumerator())
        {
            while(enumerator.MoveNext())
            {
                var msg = enumerator.Current;
                var isDefault = msg.IsInterstitialTypePresent(InterstitialMessageDO.InterstitialTypesEnum.DEFAULT);
                if(!isDefault)
                {
                    continue;
                }
                var isActive = msg.Active;
                if(!isActive)
                {
                    continue;
                }
                if(msg.MaxViewCount == 0)
                {
                    candidate = msg;
                    break;
                }
                
			
                int currentCount = _localPrefs.GetInt ( GetPrefKeyForInterstitial(msg), 0 );
                if(currentCount < msg.MaxViewCount)
                {
                    if(candidate == null || currentCount < currentBestCount)
                    {
                        currentBestCount = currentCount;
                        candidate = msg;
                    }
                }
            }
        }
		
		return candidate;
	}

	/// <summary>
	/// Keeps the first maxShowCount messages in place without using the setter. Example: with 5
	/// messages and a limit of 3, indexes 3 and 4 are removed. A negative value makes RemoveRange
	/// throw ArgumentOutOfRangeException.
	/// </summary>
	public void ApplyFilter(int maxShowCount)
	{
		// filter from end of the list backwards
		int howMany = _InterstitialMessages.Count;
		if ( howMany <= maxShowCount )
		{
			return;
		}
		_InterstitialMessages.RemoveRange ( maxShowCount, howMany - maxShowCount );
	}

    /// <summary>
    /// Overwrites the stored record with the current ids, so ids of messages no longer listed drop
    /// out.
    /// </summary>
    public void MarkAllBadgesSeen()
    {
        var messagesSeen = new List<string>();

        using (var enumerator = InterstitialMessages.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                messagesSeen.Add(enumerator.Current.Id);
            }
        }

        var settings = JsonWriter.Serialize(messagesSeen);

        _localPrefs.SetString(GetInterstitialBadgeKey(), settings, flush: true);

        BadgeCount = 0;
    }

    /// <summary>
    /// With no stored record, every message counts as unseen. Otherwise each id absent from the
    /// stored array counts, since Array.Find returns null on no match. Example: stored [a, b] with
    /// messages a, c, d gives 2.
    /// </summary>
    public void UpdateBadgeCount()
    {
        if (_localPrefs.HasKey(GetInterstitialBadgeKey()))
        {
            string[] interstitialsAlreadySeen = JsonReader.Deserialize<string[]>(_localPrefs.GetString(GetInterstitialBadgeKey(), string.Empty));
            var unseenMessages = 0;

            using (var enumerator = _InterstitialMessages.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    var messageDO = enumerator.Current;
                    var found = System.Array.Find(interstitialsAlreadySeen, (messageId) =>
                    {
                        return messageId == messageDO.Id;
                    });
                    if (found == null)
                    {
                        unseenMessages++;
                    }
                }
            }

            BadgeCount = unseenMessages;
        }
        else
        {
            BadgeCount = _InterstitialMessages.Count;
        }
    }

    private string GetInterstitialBadgeKey()
    {
        return INTERSTITIAL_PREFS_KEY_PREFIX + ALREADY_SEEN_BADGE_KEY;
    }

    public string GetPrefKeyForInterstitial(InterstitialMessageDO interstitialMessage)
    {
        return INTERSTITIAL_PREFS_KEY_PREFIX + (interstitialMessage.Id ?? string.Empty);
    }
}
