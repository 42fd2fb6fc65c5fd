/*
 * Describes one store listing: display assets, purchase and inventory limits, time bounds, player
 * eligibility bounds and a list of offers. Each setter stores its value and calls Change so
 * observers see the edit; the Category setter also derives DisplayCategory. Offer picks which
 * offer to present by checking the voucher currencies the player holds, so reading it reaches into
 * the domain. The helper methods turn the id into a localisation key and report whether map or
 * level bounds are set.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;

public class StoreItemDO : DomainObject
{
	public StoreItemDO()
	{
	}

	public string Id
	{
		get
		{
			return this._Id;
		}
		set
		{
			this._Id = value;
			this.Change();
		}
	}

	public int Order
	{
		get
		{
			return this._Order;
		}
		set
		{
			this._Order = value;
			this.Change();
		}
	}

	public bool Hidden
	{
		get
		{
			return this._Hidden;
		}
		set
		{
			this._Hidden = value;
			this.Change();
		}
	}

	public int PurchaseLimit
	{
		get
		{
			return this._PurchaseLimit;
		}
		set
		{
			this._PurchaseLimit = value;
			this.Change();
		}
	}

	public int MinRosterSpace
	{
		get
		{
			return this._MinRosterSpace;
		}
		set
		{
			this._MinRosterSpace = value;
			this.Change();
		}
	}

	public int ItemType
	{
		get
		{
			return this._ItemType;
		}
		set
		{
			this._ItemType = value;
			this.Change();
		}
	}

	public int Quantity
	{
		get
		{
			return this._Quantity;
		}
		set
		{
			this._Quantity = value;
			this.Change();
		}
	}

	public string UiHeaderBg
	{
		get
		{
			return this._UiHeaderBg;
		}
		set
		{
			this._UiHeaderBg = value;
			this.Change();
		}
	}

	public string UiMainBg
	{
		get
		{
			return this._UiMainBg;
		}
		set
		{
			this._UiMainBg = value;
			this.Change();
		}
	}

	public string UiIcon
	{
		get
		{
			return this._UiIcon;
		}
		set
		{
			this._UiIcon = value;
			this.Change();
		}
	}

	public int MinGearSpace
	{
		get
		{
			return this._MinGearSpace;
		}
		set
		{
			this._MinGearSpace = value;
			this.Change();
		}
	}

	/// <summary>
	/// The getter returns the stored list itself, so adding or removing offers through it does not
	/// call Change; only assigning a new list does.
	/// </summary>
	public List<OfferDO> Offers
	{
		get
		{
			return this._Offers;
		}
		set
		{
			this._Offers = value;
			this.Change();
		}
	}

	public OfferDO Offer
	{
		get
		{
			// Resolves the domain on first read and caches it in _domain for later calls.
			if (this._domain == null)
			{
				this._domain = Injector.Instance.Get<Domain>(null, null);
			}
			// Considers only offers whose currency has a voucher definition, in list order, and
			// returns the first one the player holds a positive amount of.
			using (IEnumerator<OfferDO> enumerator = (from offer in this.Offers
			where !(this._domain.PackVoucherDefinitions.GetVoucherDefinition(offer.CurrencyType) == null)
			select offer).GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					OfferDO voucherOffer = enumerator.Current;
					if (this._domain.Player.CurrencyOnHand(voucherOffer.CurrencyType) > 0)
					{
						return voucherOffer;
					}
				}
			}
			// Falls back to the first offer, or to a new empty OfferDO when the list is empty,
			// rather than returning null.
			return (this.Offers.Count <= 0) ? new OfferDO() : this.Offers[0];
		}
	}

	public string Category
	{
		get
		{
			return this._Category;
		}
		set
		{
			this._Category = value;
			// GEAR and RUNES are grouped under a single ITEMS display category; every other
			// category displays as itself.
			if (value == "GEAR" || value == "RUNES")
			{
				this._DisplayCategory = "ITEMS";
			}
			else
			{
				this._DisplayCategory = value;
			}
			this.Change();
		}
	}

	/// <summary>
	/// Null until Category is first assigned, because this field starts unset while _Category
	/// starts as an empty string.
	/// </summary>
	public string DisplayCategory
	{
		get
		{
			return this._DisplayCategory;
		}
	}

	public bool ShowBanner
	{
		get
		{
			return this._ShowBanner;
		}
		set
		{
			this._ShowBanner = value;
			this.Change();
		}
	}

	public string BannerLocKey
	{
		get
		{
			return this._BannerLocKey;
		}
		set
		{
			this._BannerLocKey = value;
			this.Change();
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
			this._Featured = value;
			this.Change();
		}
	}

	public string FeaturedImage
	{
		get
		{
			return this._FeaturedImage;
		}
		set
		{
			this._FeaturedImage = value;
			this.Change();
		}
	}

	public bool HideUnaffordable
	{
		get
		{
			return this._HideUnaffordable;
		}
		set
		{
			this._HideUnaffordable = value;
			this.Change();
		}
	}

	public int MinPlayerLevel
	{
		get
		{
			return this._MinPlayerLevel;
		}
		set
		{
			this._MinPlayerLevel = value;
			this.Change();
		}
	}

	public int MaxPlayerLevel
	{
		get
		{
			return this._MaxPlayerLevel;
		}
		set
		{
			this._MaxPlayerLevel = value;
			this.Change();
		}
	}

	public string MinMapUnlocked
	{
		get
		{
			return this._MinMapUnlocked;
		}
		set
		{
			this._MinMapUnlocked = value;
			this.Change();
		}
	}

	public string MaxMapUnlocked
	{
		get
		{
			return this._MaxMapUnlocked;
		}
		set
		{
			this._MaxMapUnlocked = value;
			this.Change();
		}
	}

	public int MinNodeUnlocked
	{
		get
		{
			return this._MinNodeUnlocked;
		}
		set
		{
			this._MinNodeUnlocked = value;
			this.Change();
		}
	}

	public int MaxNodeUnlocked
	{
		get
		{
			return this._MaxNodeUnlocked;
		}
		set
		{
			this._MaxNodeUnlocked = value;
			this.Change();
		}
	}

	public double MinLTDSpend
	{
		get
		{
			return this._MinLTDSpend;
		}
		set
		{
			this._MinLTDSpend = value;
			this.Change();
		}
	}

	public double MaxLTDSpend
	{
		get
		{
			return this._MaxLTDSpend;
		}
		set
		{
			this._MaxLTDSpend = value;
			this.Change();
		}
	}

	public long RevealedToUser
	{
		get
		{
			return this._revealedToUser;
		}
		set
		{
			this._revealedToUser = value;
			this.Change();
		}
	}

	public long StartTime
	{
		get
		{
			return this._startTime;
		}
		set
		{
			this._startTime = value;
			this.Change();
		}
	}

	public long EndTime
	{
		get
		{
			return this._endTime;
		}
		set
		{
			this._endTime = value;
			this.Change();
		}
	}

	public List<BulletPoint> BulletPoints
	{
		get
		{
			return this._bulletPoints;
		}
		set
		{
			this._bulletPoints = value;
			this.Change();
		}
	}

	public List<KeyValuePair<string, int>> PackCounters
	{
		get
		{
			return this._packCounters;
		}
		set
		{
			this._packCounters = value;
			this.Change();
		}
	}

	public string LootBoxInfo
	{
		get
		{
			return this._LootBoxInfo;
		}
		set
		{
			this._LootBoxInfo = value;
			this.Change();
		}
	}

	public string GetLocalizedId()
	{
		// For example, an id of "starter-pack" becomes "STARTER_PACK".
		return this._Id.ToUpper().Replace("-", "_");
	}

	public bool HasMapRestriction()
	{
		// A minimum or maximum map on its own counts as a restriction.
		return !string.IsNullOrEmpty(this.MinMapUnlocked) || !string.IsNullOrEmpty(this.MaxMapUnlocked);
	}

	public bool HasLevelRestriction()
	{
		// Zero means no bound on that side; a nonzero minimum or maximum on its own counts as a
		// restriction.
		return this.MinPlayerLevel != 0 || this.MaxPlayerLevel != 0;
	}

	public override string ToString()
	{
		// Includes Offer, so formatting an item may resolve the domain and runs the voucher
		// lookup.
		return string.Format("[StoreItemDO: Id={0}, Order={1}, PurchaseLimit={2}, MinRosterSpace={3}, ItemType={4}, Quantity={5}, UiHeaderBg={6}, UiIcon={7}, Offer={8}, MinPlayerLevel={9}, MaxPlayerLevel={10}, MinNodeUnlocked={11}, MaxNodeUnlocked={12}, MinLTDSpend={13}, MaxLTDSpend={14}, RevealedToUser={15}, StartTime={16}, EndTime={17}]", new object[]
		{
			this.Id,
			this.Order,
			this.PurchaseLimit,
			this.MinRosterSpace,
			this.ItemType,
			this.Quantity,
			this.UiHeaderBg,
			this.UiIcon,
			this.Offer,
			this.MinPlayerLevel,
			this.MaxPlayerLevel,
			this.MinNodeUnlocked,
			this.MaxNodeUnlocked,
			this.MinLTDSpend,
			this.MaxLTDSpend,
			this.RevealedToUser,
			this.StartTime,
			this.EndTime
		});
	}

	private string _Id;

	private int _Order;

	private bool _Hidden;

	private int _PurchaseLimit;

	private int _MinRosterSpace;

	private int _ItemType;

	private int _Quantity;

	private string _UiHeaderBg;

	private string _UiMainBg;

	private string _UiIcon;

	/// <summary>
	/// Defaults to 1, while the other numeric limits default to zero.
	/// </summary>
	private int _MinGearSpace = 1;

	/// <summary>
	/// These lists start empty rather than null, so Offer and readers of BulletPoints or
	/// PackCounters can iterate them before anything is assigned.
	/// </summary>
	private List<OfferDO> _Offers = new List<OfferDO>();

	private string _Category = string.Empty;

	private string _DisplayCategory;

	private bool _ShowBanner;

	private string _BannerLocKey;

	private bool _Featured;

	private string _FeaturedImage = string.Empty;

	private bool _HideUnaffordable;

	private int _MinPlayerLevel;

	private int _MaxPlayerLevel;

	private string _MinMapUnlocked;

	private string _MaxMapUnlocked;

	private int _MinNodeUnlocked;

	private int _MaxNodeUnlocked;

	private double _MinLTDSpend;

	private double _MaxLTDSpend;

	private long _revealedToUser;

	private long _startTime;

	private long _endTime;

	private List<BulletPoint> _bulletPoints = new List<BulletPoint>();

	private List<KeyValuePair<string, int>> _packCounters = new List<KeyValuePair<string, int>>();

	private string _LootBoxInfo;

	/// <summary>
	/// Pairs an icon name with a text key for one line of an item's bullet list.
	/// </summary>
	public class BulletPoint
	{
		public BulletPoint(string icon, string text)
		{
			this.uiIcon = icon;
			this.textKey = text;
		}

		public string uiIcon;

		public string textKey;
	}
}
