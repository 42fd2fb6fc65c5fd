/*
 * Stores one mission's progress counters, status flags and completion rewards. Currency rewards
 * are keyed by currency, and unit rewards are kept as a list of unit ids. Apart from the reward
 * helpers, the members are plain get/set accessors with no validation and no call to Change.
 */
using System.Collections.Generic;

public class MissionDO : DomainObject {

	private string _id;
	private int _missionOrder;
	private int _order;
	private long _progressQuantity;
	private long _completionQuantity;
	private string _platformAchievementId;
	/// <summary>
	/// Holds at most one amount per currency; SetCurrencyReward replaces an amount rather than
	/// adding to it.
	/// </summary>
	private Dictionary<CurrencyEnum, int> _completionRewardsByCurrency = new Dictionary<CurrencyEnum, int>();
	private List<int> _completionUnitRewards = new List<int>();
	private bool _claimed;
	private bool _completed;
	private bool _seen;
	/// <summary>
	/// Starts at -1 and keeps that value until a caller sets LastProgressDelta.
	/// </summary>
	private long _lastProgressDelta = -1;

	public MissionDO() {}

	public string Id {
		get {
			return _id;
		}
		set {
			_id = value;
		}
	}

	public void SetCurrencyReward( CurrencyEnum currency, int amount ) {
		// Removing the key first lets Add replace an existing amount, since Add alone on a present
		// key would throw ArgumentException. Setting Gems to 10 and then to 25 leaves 25.
		if (_completionRewardsByCurrency.ContainsKey(currency)) {
			_completionRewardsByCurrency.Remove(currency);
		}
		_completionRewardsByCurrency.Add(currency, amount);
	}

	public void ClearCurrencyRewards() {
		_completionRewardsByCurrency.Clear();
	}

	public IEnumerator<KeyValuePair<CurrencyEnum, int>> GetCurrencyRewardsEnumerator() {
		return _completionRewardsByCurrency.GetEnumerator();
	}

	/// <summary>
	/// Duplicate unit ids are kept, so adding one id twice lists it twice.
	/// </summary>
	public void AddUnitReward( int unitId ) {
		_completionUnitRewards.Add(unitId);
	}

	/// <summary>
	/// Returns the stored list itself, so changes made through it alter this mission's rewards.
	/// </summary>
	public List<int> GetUnitRewards() {
		return _completionUnitRewards;
	}

	public int MissionOrder {
		get {
			return _missionOrder;
		}
		set {
			_missionOrder = value;
		}
	}

	public int Order {
		get {
			return _order;
		}
		set {
			_order = value;
		}
	}

	public long ProgressQuantity {
		get {
			return _progressQuantity;
		}
		set {
			_progressQuantity = value;
		}
	}

	public long LastProgressDelta {
		get {
			return _lastProgressDelta;
		}
		set {
			_lastProgressDelta = value;
		}
	}

	public long CompletionQuantity {
		get {
			return _completionQuantity;
		}
		set {
			_completionQuantity = value;
		}
	}

	public string PlatformAchievementId {
		get {
			return _platformAchievementId;
		}
		set {
			_platformAchievementId = value;
		}
	}

	public bool Claimed {
		get {
			return _claimed;
		}
		set {
			_claimed = value;
		}
	}

	public bool Completed {
		get {
			return _completed;
		}
		set {
			_completed = value;
		}
	}

	public bool Seen {
		get {
			return _seen;
		}
		set {
			_seen = value;
		}
	}
	
}
