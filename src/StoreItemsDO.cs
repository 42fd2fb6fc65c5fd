/*
 * Holds the client's catalogue of store items and decides which of them the current player may
 * see. RefreshStoreItems asks the server for the store only when the cache timestamp is stale;
 * otherwise it just checks that servers are reachable. Items are gated twice:
 * DoesPlayerPassItemFilters applies level, map-progress and lifetime-spend bounds, and
 * ItemsToDisplay adds visibility, affordability, purchase-limit and time-window checks. A
 * RevealedToUser value of zero marks an eligible item as not yet shown, and this drives the
 * NewlyUnlocked list.
 */
using System;
using System.Collections.Generic;
using Protos;

public class StoreItemsDO : DomainObject, ILoggable
{
	[Inject]
	private MessageManager _messageManager;
	
	[Inject]
	private LifecycleController _lifecycleController;
	
	public StoreItemsDO()
	{
		// In debug builds only, toggling dev mode invalidates the cache, so the next refresh goes
		// to the server.
		if(UnityEngine.Debug.isDebugBuild)
		{
			DebugOptionsScreenView.AddDevModeChangeNotification(OnDevModeChanged);
		}
	}

	~StoreItemsDO()
	{
	}

	string _Version;
	public string Version
	{
		get { return _Version; }
		set { _Version = value; Change(); }
	}
	
	/// <summary>
	/// Zero or less means no cache. Any other value is the server-adjusted time of the last
	/// successful fetch.
	/// </summary>
	long _cacheTimestamp;
	
	Dictionary<string, StoreItemDO> _StoreItems = new Dictionary<string, StoreItemDO>();
	public Dictionary<string, StoreItemDO> StoreItems
	{
		get { return _StoreItems; }
		set { _StoreItems = value; Change(); }
	}
	
	List<StoreItemDO> _newlyUnlocked = new List<StoreItemDO>();
	public List<StoreItemDO> NewlyUnlocked
	{
		get { return _newlyUnlocked; }
	}
	
	public void RefreshStoreItems(Action succeeded, Action<string> failed = null)
	{
		if(IsCacheStale())
		{
			this.LogWarning("Refreshing store items from SERVER");
			Services.GetStore(
				new ServiceActions { 
				Succeeded = () => 
					{ 
						// The caller's success callback runs before the domain's Store is asked to
						// stamp the cache time.
						if(succeeded != null) 
						{ 
							succeeded();
						}
						(_domain ?? Injector.Instance.Get<Domain>()).Store.Cache(); 
						return; 
					},
				Failed = (error) => 
					{
						// On failure the caller's callback runs first, and then a message offers a
						// soft reboot.
						if(failed != null)
						{
							failed(error); 
						}
						(_messageManager ?? Injector.Instance.Get<MessageManager>()).ShowServiceFailedMessage(
							() => { (_lifecycleController ?? Injector.Instance.Get<LifecycleController>()).SoftReboot(); }
						);
						return; 
					}
				},
				new StoreRequest { StorePlatform = Client.Instance.GetStorePlatform() } 
			); 
		}
		else
		{
			// The cache is fresh, so no fetch is made. Success only requires the servers to be
			// reachable, and `failed` is never invoked on this path.
			CheckForInternetConnection(succeeded);
		}
	}
	
	private void CheckForInternetConnection(Action succeeded)
	{
		NetworkUtil.ServersAreAvailable(delegate (bool success) {
			if(success && succeeded != null) 
			{ 
				succeeded();
			}
			else if(!success)
			{
				(_messageManager ?? Injector.Instance.Get<MessageManager>()).ShowServiceFailedMessage(
					() => { (_lifecycleController ?? Injector.Instance.Get<LifecycleController>()).SoftReboot(); }
				);
			}
			return;
		});
	}
	
	private void Cache()
	{
		_cacheTimestamp = (_domain ?? Injector.Instance.Get<Domain>()).DeviceInfo.ServerAdjustedCurrentTime;
	}

	
	#region dev mode
	private void OnDevModeChanged()
	{
		InvalidateCache();
	}
	#endregion
	
	public void InvalidateCache()
	{
		// Zero trips the `<= 0` test in IsCacheStale, so the next RefreshStoreItems fetches from
		// the server.
		_cacheTimestamp = 0;
	}
	
	private bool IsCacheStale()
	{
		// The cache is stale if caching is disabled, if no timestamp exists, or if the cache has
		// expired. For example, with timestamp 1000 and cache time 300, the cache is stale at 1301
		// but not at 1300, because the comparison is strict.
		return (!Config.Instance.GetClientStoreCachingEnabled() 
				|| _cacheTimestamp <= 0 || _cacheTimestamp + Config.Instance.GetClientCacheTimeStore() < (_domain ?? Injector.Instance.Get<Domain>()).DeviceInfo.ServerAdjustedCurrentTime);
	}
	
	public int GetDollarValueInCents(string productId)
	{
		// This is a linear scan over all items. It returns the price of the first offer whose
		// ProductId text matches, and 0 if none matches or the dictionary is empty.
		foreach(KeyValuePair<string, StoreItemDO> item in _StoreItems)
		{
			if(item.Value.Offer.ProductId.ToString() == productId)
			{
				return item.Value.Offer.Price;
			}
		}
		
		return 0;
	}
	
	public void CheckForNewlyUnlockedItems()
	{
		ClearNewlyUnlockedItemsList();
		
		// An item is stamped with the current time when it is added, so later calls skip it and
		// the list only ever holds items first found eligible by this call.
		foreach(StoreItemDO item in _StoreItems.Values)
		{
			if(item.RevealedToUser == 0 && DoesPlayerPassItemFilters(item))
			{
				item.RevealedToUser = (_domain ?? Injector.Instance.Get<Domain>()).DeviceInfo.ServerAdjustedCurrentTime;
				_newlyUnlocked.Add(item);
			}
		}
	}
	public List<StoreItemDO> ItemsToDisplay()
	{
		List<StoreItemDO> list = new List<StoreItemDO>();
		
		foreach(StoreItemDO item in _StoreItems.Values)
		{
			// A PurchaseLimit of 0 or less means unlimited. StartTime is inclusive and EndTime
			// exclusive, so a 100–200 window shows the item from 100 through 199. HideUnaffordable
			// only requires some of the offer's currency on hand, not the full price.
			if(item.Hidden == false &&
				(item.HideUnaffordable == false || _domain.Player.CurrencyOnHand(item.Offer.CurrencyType) > 0) &&
				(item.PurchaseLimit <= 0 || _domain.Player.GetPurchaseCount(item.Id) < item.PurchaseLimit) &&
				(item.StartTime <= 0 || _domain.DeviceInfo.ServerAdjustedCurrentTime >= item.StartTime) &&
				(item.EndTime <= 0 || _domain.DeviceInfo.ServerAdjustedCurrentTime < item.EndTime) &&
				DoesPlayerPassItemFilters(item))
			{
				list.Add(item);
			}
		}
		
		return list;
	}
	
	private void ClearNewlyUnlockedItemsList()
	{
		_newlyUnlocked.Clear();
	}
	
	public void InitRevealedToUserField()
	{
		foreach(StoreItemDO item in _StoreItems.Values)
		{
			// Marks eligible items as already revealed without adding them to NewlyUnlocked, so
			// they never show up later as new.
			if(item.RevealedToUser == 0 && DoesPlayerPassItemFilters(item))
			{
				item.RevealedToUser = 1; //1 isn't enough of a timestamp to be valid epoch time, but that's okay. Just want to be greater than zero.
			}
		}
	}
																				  
	public bool DoesPlayerPassItemFilters(StoreItemDO storeItem)
	{
		// Reassigned on every call, which also fills `_domain` for the `??` fallbacks elsewhere.
		_domain = Injector.Instance.Get<Domain>();
		
		// A bound of 0 disables that check. Checks run in order, and the first failing filter
		// returns false.
		if(storeItem.MinPlayerLevel != 0 && _domain.Player.Level < storeItem.MinPlayerLevel)
		{
			this.Log("Filtering store item based on min player level: "+storeItem.MinPlayerLevel);
			return false;
		}
		
		if(storeItem.MaxPlayerLevel != 0 && _domain.Player.Level > storeItem.MaxPlayerLevel)
		{
			this.Log("Filtering store item based on max player level: "+storeItem.MaxPlayerLevel);
			return false;
		}
		
		if(string.IsNullOrEmpty(storeItem.MinMapUnlocked) == false)
		{
			MapStatusDO mapStatus = _domain.PVEStatus.GetMapById(storeItem.MinMapUnlocked);
			
			if(mapStatus != null)
			{
				// Maps are compared by Step. Only on the same map does node progress decide.
				if(_domain.PVEStatus.HighestUnlockedMap.Step < mapStatus.Step)
				{
					this.Log("Filtering store item based on min map unlocked.  Required map index: "+mapStatus.Step+" actual "+_domain.PVEStatus.HighestUnlockedMap.Step);
					return false;
				}
				else if(_domain.PVEStatus.HighestUnlockedMap.Step == mapStatus.Step)
				{
					if(_domain.PVEStatus.HighestUnlockedMap.HighestUnlockedNodeStep < storeItem.MinNodeUnlocked)
					{
						this.Log("Filtering store item based on min map node unlocked.  Required node index: "+storeItem.MinNodeUnlocked+" actual "+_domain.PVEStatus.HighestUnlockedMap.HighestUnlockedNodeStep);
						return false;
					}
				}
			}
			else
			{
				// An unknown map id is logged and not treated as a filter failure.
				this.LogError("Failed to find map named: "+storeItem.MinMapUnlocked);
			}
		}
		
		if(string.IsNullOrEmpty(storeItem.MaxMapUnlocked) == false)
		{
			MapStatusDO mapStatus = _domain.PVEStatus.GetMapById(storeItem.MaxMapUnlocked);
			
			if(mapStatus != null)
			{
				if(_domain.PVEStatus.HighestUnlockedMap.Step > mapStatus.Step)
				{
					this.Log("Filtering store item based on max map unlocked.  Required map index: "+mapStatus.Step+" actual "+_domain.PVEStatus.HighestUnlockedMap.Step);
					return false;
				}
				else if(_domain.PVEStatus.HighestUnlockedMap.Step == mapStatus.Step)
				{
					if(_domain.PVEStatus.HighestUnlockedMap.HighestUnlockedNodeStep > storeItem.MaxNodeUnlocked)
					{
						this.Log("Filtering store item based on max map node unlocked.  Required node index: "+storeItem.MaxNodeUnlocked+" actual "+_domain.PVEStatus.HighestUnlockedMap.HighestUnlockedNodeStep);
						return false;
					}
				}
			}
			else
			{
				this.LogError("Failed to find map named: "+storeItem.MaxMapUnlocked);
			}
		}
		
		if(storeItem.MinLTDSpend != 0 && _domain.Player.AmountSpent < storeItem.MinLTDSpend)
		{
			this.Log("Filtering store item based on min LTD spend: "+storeItem.MinLTDSpend);
			return false;
		}
		
		if(storeItem.MaxLTDSpend != 0 && _domain.Player.AmountSpent > storeItem.MaxLTDSpend)
		{
			this.Log("Filtering store item based on max LTD spend: "+storeItem.MaxLTDSpend);
			return false;
		}
		
		return true;
	}
	
	public void RevealStoreItem(StoreItemDO storeItem)
	{
		// Appends without checking whether the item is already in NewlyUnlocked.
		storeItem.RevealedToUser = (_domain ?? Injector.Instance.Get<Domain>()).DeviceInfo.ServerAdjustedCurrentTime;
		_newlyUnlocked.Add(storeItem);
	}
}
