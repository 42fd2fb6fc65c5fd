/*
 * Holds one map event built from a NexusMapEvent message: its display keys, time window, unlock
 * rules and a NexusMapDO for each map status it carries. Activity and lock state are worked out on
 * every read from the server-adjusted clock in DeviceInfoDO, so no timer is kept. An event can be
 * gated by time after unlock, by a run count, by both or by neither, and IsLocked, IsUnlocked,
 * CurrentlyActive and TimeRemaining all combine these gates. A per-device flag is stored in
 * LocalPrefs, and the seen-expired state lives in the domain's event collection.
 */
using System.Collections.Generic;
using UnityEngine;

using Protos;

public class NexusMapEventDO : DomainObject
{
	private string _id;
	private string _titleLocKey;
	private string _categoryLocKey;
	private Color _categoryColor;
	private string _shortDescriptionLocKey;
	private string _longDescriptionLocKey;
	private string _hubImageName;
	private long _endTime;
	private long _startTime;
	private int _sortOrder;
	private string _tutorialMessageId;
	private DeviceInfoDO _deviceInfo;

	private int _unlockedByItemId;
	private int _unlockedByItemQuantity;
	private int _secondsOfAvailabilityAfterUnlock;
	private int _availableRunsAfterUnlock;
	private long _mostRecentUnlockedTime;
	private int _remainingRuns;

	[Inject]
	private LocalPrefs _localPrefs;

	private List<NexusMapDO> _maps = new List<NexusMapDO>();

	private readonly static string LOCAL_NOTE_GENERATED_LOCAL_PREFS_KEY = "LocalNoteGeneratedOnDevice";

	/// <summary>
	/// Each map status becomes a NexusMapDO that is given this event and the map definitions. The
	/// domain and LocalPrefs are then pulled from Injector.Instance, so the injector must be ready
	/// before any event is built.
	/// </summary>
	public NexusMapEventDO(NexusMapEvent mapEvent, MapDefinitionCollectionDO maps, DeviceInfoDO deviceInfo)
	{
		_id = mapEvent.Id;
		_sortOrder = mapEvent.Priority;
		_categoryLocKey = mapEvent.EventSubtitle;
		if(mapEvent.HighlightColor != null)
		{
			// Channels are divided by 255 and given full opacity, so (255, 128, 0) becomes (1,
			// 0.502, 0, 1); with no color in the message the event falls back to white.
			_categoryColor = new Color(mapEvent.HighlightColor.R / 255f, mapEvent.HighlightColor.G / 255f, mapEvent.HighlightColor.B / 255f, 1.0f);
		}
		else
		{
			_categoryColor = Color.white;
		}
		_shortDescriptionLocKey = mapEvent.DescriptionKey;
		_longDescriptionLocKey = mapEvent.DescriptionLongKey;
		_titleLocKey = mapEvent.TitleKey;
		_hubImageName = mapEvent.DescriptionImage;
		_startTime = mapEvent.StartTime;
		_endTime = mapEvent.EndTime;
		_deviceInfo = deviceInfo;
		_tutorialMessageId = mapEvent.TutorialMessageId;
		_unlockedByItemId = mapEvent.UnlockInvItemId;
		_unlockedByItemQuantity = mapEvent.UnlockInvItemQty;
		_secondsOfAvailabilityAfterUnlock = mapEvent.TimeLimit;
		_availableRunsAfterUnlock = mapEvent.MaximumRuns;
		_mostRecentUnlockedTime = mapEvent.LastUnlockedUnixTimestamp;
		_remainingRuns = mapEvent.RemainingAvailableRuns;

		foreach(NexusMapStatus status in mapEvent.NexusMapStatus)
		{
			_maps.Add(new NexusMapDO(this, status, maps));
		}

		_domain = Injector.Instance.Get<Domain>();
		_localPrefs = Injector.Instance.Get<LocalPrefs>();
	}

	public int NumberOfMaps { get { return _maps.Count; } }

	public string Id					{ get { return _id; } }
	public long EndTime					{ get { return _endTime; } }
	public long StartTime				{ get { return _startTime; } }
	
	/// <summary>
	/// Returns the larger of the time left until EndTime and the unlock window left, floored at 0.
	/// For example, EndTime minus now = 100 and UnlockTimeRemaining = 300 gives 300; once both are
	/// zero or negative it gives 0.
	/// </summary>
	public long TimeRemaining
	{
		get
		{
			long refTime = EndTime - _deviceInfo.ServerAdjustedCurrentTime;
			long unlockedTime = UnlockTimeRemaining;

			if(refTime > unlockedTime)
			{
				return (refTime > 0) ? refTime : 0;
			}
			else
			{
				return (unlockedTime > 0) ? unlockedTime : 0;
			}
		}
	}

	/// <summary>
	/// This is non-zero only for a time-gated event that is currently unlocked. In that case
	/// IsLocked has already checked that now minus MostRecentUnlockedTime is no more than the
	/// window, so the result is never negative. For example, unlocked at 1000 with a window of 600
	/// and now at 1200 gives 400.
	/// </summary>
	public long UnlockTimeRemaining
	{
		get
		{
			if (IsUnlockableAndTimeGated && IsUnlocked)
			{
				return MostRecentUnlockedTime + SecondsOfAvailabilityAfterUnlock - _deviceInfo.ServerAdjustedCurrentTime;
			}
			else
			{
				return 0;
			}
		}
	}

	public string TitleLocKey			{ get { return _titleLocKey; } }
	public string CategoryLocKey		{ get { return _categoryLocKey; } }
	public Color CategoryColor			{ get { return _categoryColor; } }
	public string ShortDescriptionLocKey{ get { return _shortDescriptionLocKey; } }
	public string LongDescriptionLocKey	{ get { return _longDescriptionLocKey; } }
	public string HubImageName			{ get { return _hubImageName; } }
	public string TutorialMessageId { get { return _tutorialMessageId; } }

	public int UnlockedByItemId			{ get { return _unlockedByItemId; } }
	public int UnlockedByItemQuantity	{ get { return _unlockedByItemQuantity; } }
	public int SecondsOfAvailabilityAfterUnlock { get { return _secondsOfAvailabilityAfterUnlock; } }
	public int AvailableRunsAfterUnlock { get { return _availableRunsAfterUnlock; } }
	/// <summary>
	/// These two setters call Change(), while Unlock writes the same fields directly.
	/// </summary>
	public long MostRecentUnlockedTime { get { return _mostRecentUnlockedTime; } set { _mostRecentUnlockedTime = value; Change(); } }
	public int RemainingRuns { get { return _remainingRuns; } set { _remainingRuns = value; Change(); } }

	public NexusMapDO GetMapAtIndex(int index)
	{
		return _maps[index];
	}

	public NexusMapDO FindNexusMap(string mapId)
	{
		foreach(NexusMapDO map in _maps)
		{
			if(map.Id == mapId)
			{
				return map;
			}
		}

		return null;
	}

	/// <summary>
	/// The start bound is inclusive and the end bound exclusive. A time-gated event that is
	/// unlocked stays active past EndTime until its unlock window closes. For example, EndTime 900,
	/// unlocked at 800 with a window of 300, and now at 1000 gives true, because 1000 is not past
	/// 1100.
	/// </summary>
	public bool CurrentlyActive
	{
		get
		{
			bool isAfterStartTime = _deviceInfo.ServerAdjustedCurrentTime >= StartTime;
			bool isAfterEndTime = _deviceInfo.ServerAdjustedCurrentTime > EndTime;

			if(isAfterEndTime && IsUnlockableAndTimeGated && IsUnlocked)
			{
				isAfterEndTime = _deviceInfo.ServerAdjustedCurrentTime > (MostRecentUnlockedTime + SecondsOfAvailabilityAfterUnlock);
			}

			return isAfterStartTime && !isAfterEndTime;
		}
	}

	public bool IsActiveAndUnlocked { get { return CurrentlyActive && !IsLocked; } }

	public int SortOrder				{ get { return _sortOrder; } }

	public IEnumerable<NexusMapDO> Maps
	{
		get
		{
			return _maps;
		}
	}

	public bool IsCommitted()
	{
		return GetCommittedMap() != null;
	}

	public bool HasExpiredCommitment()
	{
		return GetExpiredCommittedMap() != null;
	}

	public bool HasPendingRevive()
	{
		return GetReviveMap() != null;
	}

	/// <summary>
	/// Each of these three returns the first map, in list order, whose NexusMapDO check passes, or
	/// null. The Is/Has methods above only test for a non-null result.
	/// </summary>
	public NexusMapDO GetCommittedMap()
	{
		return (_maps != null) ? _maps.Find(map => { return map.ShouldAppearAsCommitted(); }) : null;
	}

	public NexusMapDO GetExpiredCommittedMap()
	{
		return (_maps != null) ? _maps.Find(map => { return map.ShouldAppearAsExpired(); }) : null;
	}

	public NexusMapDO GetReviveMap()
	{
		return (_maps != null) ? _maps.Find(map => { return map.ShouldBeRevived(); }) : null;
	}

	/// <summary>
	/// The event Id is appended so that each event has its own flag on this device.
	/// </summary>
	private string LocalNoteGeneratedLocalPrefsKey
	{
		get
		{
			return LOCAL_NOTE_GENERATED_LOCAL_PREFS_KEY + Id;
		}
	}

	public void NotifyLocalNoteGeneratedOnThisDevice()
	{
		_localPrefs.SetBool(LocalNoteGeneratedLocalPrefsKey, true, true);
	}

	/// <summary>
	/// Reads false both when the key was never written and when it is stored as false.
	/// </summary>
	public bool LocalNoteHasBeenGeneratedOnThisDevice
	{
		get
		{
			if(_localPrefs.HasKey(LocalNoteGeneratedLocalPrefsKey))
			{
				return _localPrefs.GetBool(LocalNoteGeneratedLocalPrefsKey, false);
			}
			return false;
		}
	}

	public bool IsExpiredEventSeen()
	{
		return _domain.NexusMapEventCollection.GetAlreadySeenExpiredEvents().Contains(this);
	}

	/// <summary>
	/// The list is read, extended and handed back through SetAlreadySeenExpiredEvents. The
	/// IsExpiredEventSeen check keeps the event from being added twice.
	/// </summary>
	public void MarkExpiredEventSeen()
	{
		if(!IsExpiredEventSeen())
		{
			List<NexusMapEventDO> expiredEvents = _domain.NexusMapEventCollection.GetAlreadySeenExpiredEvents();
			expiredEvents.Add(this);
			_domain.NexusMapEventCollection.SetAlreadySeenExpiredEvents(expiredEvents);
		}
	}

	public void ClearExpiredEventSeen()
	{
		if(IsExpiredEventSeen())
		{
			List<NexusMapEventDO> expiredEvents = _domain.NexusMapEventCollection.GetAlreadySeenExpiredEvents();
			// The list is written back only when Remove actually found the event.
			if(expiredEvents.Remove(this))
			{

				_domain.NexusMapEventCollection.SetAlreadySeenExpiredEvents(expiredEvents);
			}
		}
	}

	/// <summary>
	/// An item id of 0 or less means no item is needed, and a time limit or run count of 0 or less
	/// turns that gate off.
	/// </summary>
	public bool EventRequiresItemToUnlock { get { return UnlockedByItemId > 0; } }
	public bool IsUnlockableAndTimeGated { get { return SecondsOfAvailabilityAfterUnlock > 0; } }
	public bool IsUnlockableAndRunGated { get { return AvailableRunsAfterUnlock > 0; } }

	/// <summary>
	/// The gates are checked in turn and either one can lock the event, so an event with neither
	/// gate is never locked. The time gate locks when the event was never unlocked (time 0) or its
	/// window has passed. The run gate locks at zero remaining runs unless some map is committed
	/// and not reset, or is waiting to be revived; such a map keeps the event open.
	/// </summary>
	public bool IsLocked
	{
		get
		{
			if(IsUnlockableAndTimeGated)
			{
				if(MostRecentUnlockedTime == 0 || _deviceInfo.ServerAdjustedCurrentTime - MostRecentUnlockedTime > SecondsOfAvailabilityAfterUnlock)
				{
					return true;
				}
			}

			if(IsUnlockableAndRunGated)
			{
				if(RemainingRuns == 0)
				{
					bool hasRevivableMap = false;
					foreach(NexusMapDO map in _maps)
					{
						//we have a map to play
						if((map.Committed && !map.Reset) || map.ShouldBeRevived())
						{
							hasRevivableMap = true;
							break;
						}
					}

					if(!hasRevivableMap)
					{
						return true;
					}
				}
			}

			// if none of the unlock conditions were met, then it's not locked
			return false;
		}
	}

	/// <summary>
	/// Needs at least one gate, so an ungated event is neither locked nor unlocked.
	/// </summary>
	public bool IsUnlocked { get { return (IsUnlockableAndRunGated || IsUnlockableAndTimeGated) && !IsLocked; } }

	public KeyValuePair<int, int> NeededUnlockItem
	{
		get
		{
			return new KeyValuePair<int, int>(_unlockedByItemId, _unlockedByItemQuantity);
		}
	}

	/// <summary>
	/// A missing wallet entry counts as zero. Needing 3 with 2 in the wallet gives false, while a
	/// required quantity of 0 gives true even with no entry.
	/// </summary>
	public bool PlayerHasNeededUnlockItem
	{
		get
		{
			if(!EventRequiresItemToUnlock)
			{
				return true;
			}

			int playerHas = 0;

			if (_domain.Player.Wallet.ContainsKey(NeededUnlockItem.Key))
			{
				playerHas = _domain.Player.Wallet[NeededUnlockItem.Key];
			}

			return playerHas >= NeededUnlockItem.Value;
		}
	}

	/// <summary>
	/// Stamps the unlock time and refills the remaining runs to AvailableRunsAfterUnlock, which
	/// reopens both gates as IsLocked reads them.
	/// </summary>
	public void Unlock(long unlockTime)
	{
		_mostRecentUnlockedTime = unlockTime;
		_remainingRuns = _availableRunsAfterUnlock;
	}
}
