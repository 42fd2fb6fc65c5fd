/*
 * Gathers what a battle against an opponent brings: the opposing units and squad, the opponent's
 * profile, several reward groups and a count of remaining nexts. Setters replace a whole value and
 * call Change(). The getters return the live collections, so edits made through them do not call
 * it. Both lookups scan OpponentUnits in order.
 */
using System.Collections.Generic;

public class OpponentsDO : DomainObject
{
	private List<UnitDO> _OpponentUnits = new List<UnitDO>();
	private SquadDO _OpponentSquads;
	private OpponentPlayer _Opponent;
	private List<CurrencyRewardDO> _CurrencyRewards = new List<CurrencyRewardDO>();
	private Dictionary<string, CurrencyRewardDO> _CritRewards = new Dictionary<string, CurrencyRewardDO>();
	private Dictionary<string, CurrencyRewardDO> _OpposingFactionRewards = new Dictionary<string, CurrencyRewardDO>();
	private List<CurrencyRewardDO> _SurvivingUnitRewards = new List<CurrencyRewardDO>();
	private bool _ContainsMasteryReward;
	private bool _ContainsCompletionReward;
	private int _RemainingNexts;

	public OpponentsDO()
	{
	}

	public List<UnitDO> OpponentUnits
	{
		get
		{
			return _OpponentUnits;
		}
		set
		{
			_OpponentUnits = value;
			Change();
		}
	}

	public SquadDO OpponentSquads
	{
		get
		{
			return _OpponentSquads;
		}
		set
		{
			_OpponentSquads = value;
			Change();
		}
	}

	public OpponentPlayer Opponent
	{
		get
		{
			return _Opponent;
		}
		set
		{
			_Opponent = value;
			Change();
		}
	}

	public List<CurrencyRewardDO> CurrencyRewards
	{
		get
		{
			return _CurrencyRewards;
		}
		set
		{
			_CurrencyRewards = value;
			Change();
		}
	}

	public Dictionary<string, CurrencyRewardDO> CritRewards
	{
		get
		{
			return _CritRewards;
		}
		set
		{
			_CritRewards = value;
			Change();
		}
	}

	public Dictionary<string, CurrencyRewardDO> OpposingFactionRewards
	{
		get
		{
			return _OpposingFactionRewards;
		}
		set
		{
			_OpposingFactionRewards = value;
			Change();
		}
	}

	public List<CurrencyRewardDO> SurvivingUnitRewards
	{
		get
		{
			return _SurvivingUnitRewards;
		}
		set
		{
			_SurvivingUnitRewards = value;
			Change();
		}
	}

	public bool	ContainsMasteryReward
	{
		get
		{
			return _ContainsMasteryReward;
		}
		set
		{
			_ContainsMasteryReward = value;
			Change();
		}
	}

	public bool	ContainsCompletionReward
	{
		get
		{
			return _ContainsCompletionReward;
		}
		set
		{
			_ContainsCompletionReward = value;
			Change();
		}
	}

	public int RemainingNexts
	{
		get
		{
			return _RemainingNexts;
		}
		set
		{
			_RemainingNexts = value;
			Change();
		}
	}

	/// <summary>
	/// Returns the first unit whose UUID matches, or null if none does.
	/// </summary>
	public UnitDO GetUnitByUuid(string uuid)
	{
		foreach(UnitDO unit in _OpponentUnits)
		{
			if(unit.UUID == uuid)
			{
				return unit;
			}
		}

		return null;
	}

	/// <summary>
	/// Keeps the order of the units and builds a new list, possibly empty, on each call, so callers
	/// can change it without touching the units.
	/// </summary>
	public List<string> GetBossUnitIds()
	{
		List<string> bossUnitIds = new List<string>();
		foreach(UnitDO unit in OpponentUnits)
		{
			if(unit.IsBoss)
			{
				bossUnitIds.Add(unit.UUID);
			}
		}
		return bossUnitIds;
	}
}
