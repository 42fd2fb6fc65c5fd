/*
 * Holds the player's rune inventory keyed by UUID and answers which runes are active, which active
 * rune expires next and how many unseen runes a badge should show. AddRune and the CraftedCount
 * setter call Change so observers of the domain object hear about edits. The count of runes
 * already seen is stored in LocalPrefs, not on the object.
 */
using System;
using System.Collections.Generic;
using Protos;

public class RunesDO : DomainObject
{
	public bool HasBeenInitialized;
	private int _CraftedCount;

	public int CraftedCount
	{
		get
		{
			return this._CraftedCount;
		}
		set
		{
			this._CraftedCount = value;
			this.Change();
		}
	}

	private RuneCraftingResponseCode _runeCraftingResponseCode;

	public RuneCraftingResponseCode RuneCraftingResponseCode
	{
		get
		{
			return this._runeCraftingResponseCode;
		}
		set
		{
			this._runeCraftingResponseCode = value;
		}
	}

	/// <summary>
	/// Returns a fresh list on each call, so callers may sort or filter it without touching the
	/// map.
	/// </summary>
	public List<RuneDO> Runes
	{
		get
		{
			return new List<RuneDO>(this.runesMap.Values);
		}
	}

	/// <summary>
	/// Keyed by rune UUID; AddRune uses Dictionary.Add, so adding a rune whose UUID is already
	/// present throws instead of replacing it.
	/// </summary>
	private readonly Dictionary<string, RuneDO> runesMap = new Dictionary<string, RuneDO>();

	private const string NUMBER_OF_RUNES_SEEN_KEY = "NumberOfRunesSeen";

	public const int MAX_RUNES_PER_PLAYER = 3;

	public void ClearRunes()
	{
		runesMap.Clear();
	}

	public void AddRune(RuneDO rune)
	{
		runesMap.Add(rune.UUID, rune);
		this.Change();
	}

	public List<RuneDO> GetActiveRunes()
	{
		// With squad-based runes on, "active" means the runes listed on the current squad, each
		// looked up by UUID in the domain's rune collection; otherwise it means activated and not
		// expired.
		if (Config.Instance.GetSquadBasedRunesFeatureEnabled())
		{
			if (this._domain == null)
			{
				this._domain = Injector.Instance.Get<Domain>(null, null);
			}
			List<RuneDO> activatedRunes = new List<RuneDO>();
			this._domain.Squads.CurrentSquad.Runes.ForEach(delegate(string squadRuneUUID)
		    {
				activatedRunes.Add(this._domain.Runes.Runes.Find((RuneDO runeDO) => runeDO.UUID == squadRuneUUID));
		    });
			return activatedRunes;
		}
		return this.Runes.FindAll((RuneDO rune) => rune.HasBeenActivated && !rune.IsExpired);
	}

	public RuneDO GetNextExpiringRune()
	{
		List<RuneDO> activeRunes = this.GetActiveRunes();
		if (activeRunes.Count > 0)
		{
			// Sorts the copy returned above ascending by ExpireTime, so index 0 is the soonest to
			// expire.
			activeRunes.Sort((RuneDO x, RuneDO y) => x.ExpireTime.CompareTo(y.ExpireTime));
			return activeRunes[0];
		}
		return null;
	}

	public int GetAvailableRuneCount()
	{
		return this.Runes.FindAll((RuneDO rune) => !rune.HasBeenActivated && !rune.HasExpiredFromInventory).Count;
	}

	public string GetNumberOfRunesToShowOnBadgeString()
	{
		int num = this.GetAvailableRuneCount();
		if (Injector.Instance.Get<LocalPrefs>(null, null).HasKey(NUMBER_OF_RUNES_SEEN_KEY))
		{
			int @int = Injector.Instance.Get<LocalPrefs>(null, null).GetInt(NUMBER_OF_RUNES_SEEN_KEY, 0);
			// Example: 5 available runes with 3 stored as seen gives a badge count of 2.
			num -= @int;
		}
		return UIUtils.BuildBadgeDisplayString(num);
	}

	public void UpdateNumberOfRunesSeen()
	{
		Injector.Instance.Get<LocalPrefs>(null, null).SetInt(NUMBER_OF_RUNES_SEEN_KEY, this.GetAvailableRuneCount(), true);
	}

	public RuneDO GetRuneByUuid(string uuid)
	{
		RuneDO runeDO;
		this.runesMap.TryGetValue(uuid, out runeDO);
		return runeDO;
	}

	public bool ContainsRune(string uuid)
	{
		return this.runesMap.ContainsKey(uuid);
	}
}
