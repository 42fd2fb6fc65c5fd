/*
 * Holds one interstitial or newsfeed message as a domain object: display keys, links, pack ids,
 * timing and view limits, plus a list of interstitial types. Every property setter stores its
 * value and then calls the inherited Change. Active and IsHidden read the server-adjusted clock
 * from the Domain. They use the instance's _domain or, when that is null, one fetched from the
 * Injector. The type list changes only through AddInterstitialType and OverrideInterstitialType.
 * GetInterstitialType picks the main type from it, and IsNewsfeedMessage, VerifyPackExists and the
 * collection class branch on that result.
 */
using Protos;
using System.Collections.Generic;


public class InterstitialMessageDO : DomainObject, ILoggable
{
    public const string CURRENT_INTERSTITIAL_KEY = "current-interstitial";
    public const string IN_BATTLE_RESULT_FLOW = "in-battle-result-flow";
    public const long TIME_NOT_SPECIFIED = 0L;

    /// <summary>
    /// FEATURED_MESSAGE_TYPE and "DEFAULT" are the only MessageType values LogValidationWarnings
    /// accepts without a deprecation warning.
    /// </summary>
    public static readonly string FEATURED_MESSAGE_TYPE = "FEATURED";
	public static readonly string ALLY_CODE_MESSAGE_TYPE = "ALLY_CODE";
	public static readonly string FACEBOOK_PAYMENT_UPDATE_MESSAGE_TYPE = "FACEBOOK_PAYMENT_UPDATE";
	public static readonly string FACEBOOK_LINK_AWARD_MESSAGE_TYPE = "FACEBOOK_LINK_AWARD";
	public static readonly string FACEBOOK_ALLY_INVITE_AWARD_MESSAGE_TYPE = "FACEBOOK_ALLY_INVITE_AWARD";

	/// <summary>
	/// Members carry explicit numbers, so reordering them leaves each value unchanged.
	/// LogValidationWarnings flags both DEFAULT and FEATURED as deprecated.
	/// </summary>
	public enum InterstitialTypesEnum
	{
		DEFAULT = 0,
		FEATURED = 1,
		PVP_EVENT = 2,
		DIRECT_BUY = 3,
		INFORMATIVE = 4,
		ANNOUNCEMENT = 5,
		CHALLENGE = 6,
		PACK_PROMO = 7,
		RUNE_PROMO = 8,
		GEM_PROMO = 9,
		ALLY_CODE = 10,
		CLAIM = 11,
        ANNOUNCEMENT_V2 = 12, 
        VIP = 13
	}

    /// <summary>
    /// Plain data for one piece of announcement content; the class only stores these fields and has
    /// no logic that reads them.
    /// </summary>
    public class AnnouncementElement
    {
        public string type;
        public string data;
        public List<string> listData;
        public string modifier;
    }

    /// <summary>
    /// There is no equality check, so assigning the same value again still calls Change.
    /// </summary>
    public string Id
	{
		get
		{
			return this._Id;
		}
		set
		{
			_Id = value;
			Change();
		}
	}

    public string TitleKey
    {
        get
        {
            return this._TitleKey;
        }
        set
        {
            _TitleKey = value;
            Change();
        }
    }

    public string SubtitleKey
    {
        get
        {
            return this._SubtitleKey;
        }
        set
        {
            _SubtitleKey = value;
            Change();
        }
    }

    public string LocalizedTitle
    {
        get
        {
            return this._LocalizedTitle;
        }
        set
        {
            _LocalizedTitle = value;
            Change();
        }
    }

    public string LocalizedSubtitle
    {
        get
        {
            return this._LocalizedSubtitle;
        }
        set
        {
            _LocalizedSubtitle = value;
            Change();
        }
    }

    public string MessageKey
	{
		get
		{
			return this._MessageKey;
		}
		set
		{
			_MessageKey = value;
			Change();
		}
	}
		
	/// <summary>
	/// Setting a new list replaces the reference; adding items to the returned list directly does
	/// not call Change.
	/// </summary>
	public List<string> TextureKeys
	{
		get
		{
			return this._TextureKeys;
		}
		set
		{
			_TextureKeys = value;
			Change();
		}
	}

	/// <summary>
	/// Returns the first entry of TextureKeys; with an empty list it logs an error and returns
	/// null. ToString reads this property, so printing a message with no textures also logs that
	/// error.
	/// </summary>
	public string TextureKey
	{
		get
		{
			// this is read-only and old
			if(_TextureKeys.Count > 0)
			{
				return _TextureKeys[0];
			}
			else
			{
				Log.Error("InterstitialMessageDO texture reference missing.");
				return null;
			}
		}
	}

	public string SummaryKey
	{
		get
		{
			return this._SummaryKey;
		}
		set
		{
			_SummaryKey = value;
			Change();
		}
	}

	public string SummaryThumb
	{
		get
		{
			return this._SummaryThumb;
		}
		set
		{
			_SummaryThumb = value;
			Change();
		}
	}

	public string LoadingScreenTextKey
	{
		get
		{
			return this._LoadingScreenTextKey;
		}
		set
		{
			_LoadingScreenTextKey = value;
			Change();
		}
	}	

	public string LoadingScreenSubtextKey
	{
		get
		{
			return this._LoadingScreenSubtextKey;
		}
		set
		{
			_LoadingScreenSubtextKey = value;
			Change();
		}
	}

	public string PackID
	{
		get
		{
			return this._PackID;
		}
		set
		{
			_PackID = value;
			Change();
		}
	}
	
	public string BulkPackID
	{
		get
		{
			return this._BulkPackID;
		}
		set
		{
			_BulkPackID = value;
			Change();
		}
	}
	
	public string HeaderKey
	{
		get
		{
			return this._HeaderKey;
		}
		set
		{
			_HeaderKey = value;
			Change();
		}
	}
	
	public string SingleDealKey
	{
		get
		{
			return this._SingleDealKey;
		}
		set
		{
			_SingleDealKey = value;
			Change();
		}
	}
	
	public string BulkDealKey
	{
		get
		{
			return this._BulkDealKey;
		}
		set
		{
			_BulkDealKey = value;
			Change();
		}
	}

    public InterstitialLink Link
    {
        get
        {
            return this._Link;
        }
        set
        {
            _Link = value;
            Change();
        }
    }

    // The interstitial popup state names the link InterstitialLink.
    public InterstitialLink InterstitialLink
    {
        // Same backing field as Link, but read-only, so it never calls Change.
        get { return _Link; }
    }

    public string URLLink
    {
        get
        {
            return this._URLLink;
        }
        set
        {
            _URLLink = value;
            Change();
        }
    }
	
	public List<string> Data
	{
		get
		{
			return this._Data;
		}
		set
		{
			_Data = value;
			Change();
		}
	}

    public List<GuaranteeDO> Guarantees
    {
        get
        {
            return this._Guarantees;
        }
        set
        {
            _Guarantees = value;
            Change();
        }
    }

    public ClaimDO ClaimItem
    {
        get
        {
            return this._ClaimItem;
        }
        set
        {
            _ClaimItem = value;
            Change();
        }
    }

    public long StartTime
	{
		get
		{
			return this._StartTime;
		}
		set
		{
			_StartTime = value;
			Change();
		}
	}

    /// <summary>
    /// Active when StartTime is zero or strictly before now, and ExpireTime is zero or not yet
    /// passed. Example: StartTime 100, ExpireTime 200: inactive at 100, active at 150 and 200,
    /// inactive at 201. The fallback Domain is fetched on each call and not stored in _domain.
    /// </summary>
    public bool Active
    {
        get
        {
            var currentTime = (_domain ?? Injector.Instance.Get<Domain>()).DeviceInfo.ServerAdjustedCurrentTime;
            return (_StartTime == TIME_NOT_SPECIFIED || _StartTime < currentTime) && (_ExpireTime == TIME_NOT_SPECIFIED || !(currentTime > _ExpireTime));
        }
    }

    public long ExpireTime
	{
		get
		{
			return this._ExpireTime;
		}
		set
		{
			_ExpireTime = value;
			Change();
		}
	}

    /// <summary>
    /// Zero means no view limit: FindBestInterstitialCandidate returns such a message at once
    /// instead of comparing stored view counts.
    /// </summary>
    public int MaxViewCount
    {
        get
        {
            return this._MaxViewCount;
        }
        set
        {
            _MaxViewCount = value;
            Change();
        }
    }

    public string MessageType
    {
        get
        {
            return this._MessageType;
        }
        set
        {
            this._MessageType = value;
            Change();
        }
	}

	public bool Featured
	{
		get
		{
			return this._Featured;
		}
		set
		{
			_Featured = value;
			Change();
		}
	}

	public int LoadingScreenWeight
	{
		get
		{
			return this._LoadingScreenWeight;
		}
		set
		{
			_LoadingScreenWeight = value;
			Change();
		}
	}
	
	public Dictionary<InterstitialParamKey, string> Params
	{
		get
		{
			return this._Params;
		}
		set
		{
			_Params = value;
			Change();
		}
	}

    public List<AnnouncementElement> AnnouncementContent
    {
        get
        {
            return this._AnnouncementContent;
        }
        set
        {
            _AnnouncementContent = value;
            Change();
        }
    }

    public string AnnouncementButtonText
    {
        get
        {
            return this._AnnouncementButtonText;
        }
        set
        {
            _AnnouncementButtonText = value;
            Change();
        }
    }

    public string AnnouncementFooterText
    {
        get
        {
            return this._AnnouncementFooterText;
        }
        set
        {
            _AnnouncementFooterText = value;
            Change();
        }
    }		
	
	/// <summary>
	/// An ad-network interstitial is shown through its zone id instead of the message's own texts.
	/// </summary>
	public string BurstlyZoneId
	{
		get
		{
			return _BurstlyZoneId;
		}
		set
		{
			_BurstlyZoneId = value;
			Change();
		}
	}

	public bool IsBurstlyMessage
	{
		get
		{
			return !string.IsNullOrEmpty(_BurstlyZoneId);
		}
	}

	/// <summary>
	/// The player level from which the message is shown; 0 for every level.
	/// </summary>
	public int PlayerLevelRequirement
	{
		get
		{
			return _PlayerLevelRequirement;
		}
		set
		{
			_PlayerLevelRequirement = value;
			Change();
		}
	}

	public long HiddenUntil
	{
		get
		{
			return _HiddenUntil;
		}
		set
		{
			_HiddenUntil = value;
			Change();
		}
	}
	
	public long HiddenAfter
	{
		get
		{
			return _HiddenAfter;
		}
		set
		{
			_HiddenAfter = value;
			Change();
		}
	}
	
	/// <summary>
	/// Hidden while now is before HiddenUntil, or once a non-zero HiddenAfter has passed. Both
	/// comparisons are strict. Example with now 500: HiddenUntil 600 hides; HiddenAfter 400 hides;
	/// HiddenUntil 500 with HiddenAfter 0 does not.
	/// </summary>
	public bool IsHidden
	{
		get
		{
			var currentTime = (_domain ?? Injector.Instance.Get<Domain>()).DeviceInfo.ServerAdjustedCurrentTime;
			return currentTime < HiddenUntil || (HiddenAfter != 0 && HiddenAfter < currentTime);
		}
	}
	
	private string _Id;
    private string _TitleKey;
    private string _SubtitleKey;
    private string _LocalizedTitle;
    private string _LocalizedSubtitle;
    private string _MessageKey;
	/// <summary>
	/// Collections start empty and ClaimItem starts as a fresh ClaimDO, so these getters return
	/// non-null values until a setter assigns null.
	/// </summary>
	private List<string> _TextureKeys = new List<string>();
    private string _SummaryKey;
    private string _SummaryThumb;
    private string _LoadingScreenTextKey;
    private string _LoadingScreenSubtextKey;
    private string _PackID;
    private string _BulkPackID;
    private string _HeaderKey;
    private string _SingleDealKey;
    private string _BulkDealKey;
	private InterstitialLink _Link = InterstitialLink.MAIN_SCREEN;
    private string _URLLink;
    private List<string> _Data = new List<string>();
    private List<GuaranteeDO> _Guarantees = new List<GuaranteeDO>();
    private ClaimDO _ClaimItem = new ClaimDO();
    private long _StartTime;
    private long _ExpireTime;
    private int _MaxViewCount;
    private string _MessageType = "DEFAULT";
	private bool _Featured;
	private string _BurstlyZoneId;
	private int _PlayerLevelRequirement;
	private int _LoadingScreenWeight;
	private Dictionary<InterstitialParamKey, string> _Params = new Dictionary<InterstitialParamKey, string>();
	
	/// <summary>
	/// Has no property. Order matters, because GetInterstitialType returns the first entry that is
	/// not FEATURED.
	/// </summary>
	private List<InterstitialTypesEnum> _InterstitialTypes = new List<InterstitialTypesEnum>();
    private List<AnnouncementElement> _AnnouncementContent = new List<AnnouncementElement>();
    private string _AnnouncementButtonText;
    private string _AnnouncementFooterText;

	private long _HiddenUntil;
	private long _HiddenAfter;
	
	public InterstitialMessageDO() {}

	public void AddInterstitialType(InterstitialTypesEnum type)
	{
		// Appends even when the type is already present, so duplicates count toward the
		// more-than-one check in LogValidationWarnings.
		_InterstitialTypes.Add(type);
		Change();
	}

	/// <summary>
	/// Removes the first DEFAULT entry, if any, then appends the new type; other entries stay.
	/// Example: [DEFAULT, FEATURED] overridden with PACK_PROMO becomes [FEATURED, PACK_PROMO].
	/// </summary>
	public void OverrideInterstitialType(InterstitialTypesEnum type)
	{
		foreach(InterstitialTypesEnum t in _InterstitialTypes)
		{
			if(t == InterstitialTypesEnum.DEFAULT)
			{
				_InterstitialTypes.Remove(InterstitialTypesEnum.DEFAULT);
				// The break is required: the list was just modified, and continuing the foreach
				// would make its enumerator throw InvalidOperationException.
				break;
			}
		}
		_InterstitialTypes.Add(type);
		Change();
	}

	public bool IsInterstitialTypePresent(InterstitialTypesEnum type)
	{
		foreach (InterstitialTypesEnum t in _InterstitialTypes)
		{
			if (t == type)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns the first entry in insertion order that is not FEATURED; DEFAULT counts as a main
	/// type. Example: [FEATURED, CHALLENGE] gives CHALLENGE. An empty list or one holding only
	/// FEATURED logs a warning and returns DEFAULT.
	/// </summary>
	public InterstitialTypesEnum GetInterstitialType()
	{
		foreach (InterstitialTypesEnum t in _InterstitialTypes)
		{
			switch (t)
			{	
			case InterstitialTypesEnum.FEATURED:
				// relegated to modifier/skippable, not a main type
				break;
			default:
				return t;
			}
		}
		this.LogWarning("Couldn't find main message type for message ID: " + _Id);
		return InterstitialTypesEnum.DEFAULT;

	}

	/// <summary>
	/// True only when MessageType equals "FEATURED" by ordinal comparison; the type list plays no
	/// part.
	/// </summary>
	public bool UseFeaturedPackSmartObject()
	{
		return this.UseFeaturedPackSmartObjectLegacy();
	}

	public bool UseFeaturedPackSmartObjectLegacy()
	{
		return this.MessageType == InterstitialMessageDO.FEATURED_MESSAGE_TYPE;
	}

	/// <summary>
	/// Runs every check rather than stopping at the first failure, so one call logs all warnings,
	/// and returns false if any failed. Passing needs exactly one type that is neither DEFAULT nor
	/// FEATURED, and a MessageType of "FEATURED" or "DEFAULT".
	/// </summary>
	public bool LogValidationWarnings()
	{
		bool validated = true;

		if (_InterstitialTypes.Count == 0)
		{
			this.LogWarning("Message ID: " + Id + " does not contain an interstitial-type element");
			validated = false;
		}

		// yes, this IS possible with the new system (featured + container, etc.)
		if (_InterstitialTypes.Count > 1)
		{
			this.LogWarning("Message ID: " + Id + " contains more than one interstitial-type element");
			validated = false;
		}

		if (MessageType != InterstitialMessageDO.FEATURED_MESSAGE_TYPE &&
			MessageType != "DEFAULT")
		{
			this.LogWarning("Message ID: " + Id + " contains deprecated element message-type: " + MessageType);
			validated = false;
		}

		foreach (InterstitialTypesEnum type in _InterstitialTypes)
		{
			if (type == InterstitialTypesEnum.FEATURED || type == InterstitialTypesEnum.DEFAULT)
			{
				this.LogWarning("Message ID: " + Id + " contains deprecated interstitial-type: " + type.ToString());
				validated = false;
			}
		}
		return validated;
	}

	override public string ToString()
	{
		// Data and Params are formatted through the collections' own ToString, which prints their
		// type names rather than their entries.
		return string.Format("[InterstitialMessageDO: Id={0}, TitleKey={1}, MessageKey={2}, TextureKey={3}, InterstitialLink={4}, Data={5}, ExpireTime={6}, MaxViewCount={7}, Params={8}]", Id, TitleKey, MessageKey, TextureKey, Link, Data, ExpireTime, MaxViewCount, Params);
    }

    /// <summary>
    /// Judged by the main type only, so a list holding FEATURED and PACK_PROMO counts as newsfeed,
    /// while DEFAULT, DIRECT_BUY, INFORMATIVE and ALLY_CODE do not.
    /// </summary>
    public bool IsNewsfeedMessage()
    {
        switch(this.GetInterstitialType())
        {
            case InterstitialTypesEnum.PVP_EVENT:
		    case InterstitialTypesEnum.ANNOUNCEMENT:
            case InterstitialTypesEnum.CHALLENGE:
            case InterstitialTypesEnum.PACK_PROMO:
            case InterstitialTypesEnum.RUNE_PROMO:
		    case InterstitialTypesEnum.GEM_PROMO:
		    case InterstitialTypesEnum.CLAIM:
                case InterstitialTypesEnum.ANNOUNCEMENT_V2:
                case InterstitialTypesEnum.VIP:
                return true;
		    default:
                    return false;
        }
    }

    /// <summary>
    /// Unlike Active and IsHidden, this stores the fetched Domain in _domain. PACK_PROMO and
    /// RUNE_PROMO pass only when PackID is non-null and is a key of the store's StoreItems; every
    /// other type passes.
    /// </summary>
    public bool VerifyPackExists()
    {
        if (_domain == null)
        {
            _domain = Injector.Instance.Get<Domain>();
        }
        switch(this.GetInterstitialType())
        {
            case InterstitialTypesEnum.PACK_PROMO:
            case InterstitialTypesEnum.RUNE_PROMO:
                return PackID != null && _domain.Store.StoreItems.ContainsKey(PackID);
            default:
                return true;
        }
        
    }
}
