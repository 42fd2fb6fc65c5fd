/*
 * Holds an opponent's profile for a match: identity, avatar, level and XP, trophy gain and loss,
 * runes and guild info. Each setter calls Change(), but editing the Runes list in place does not,
 * because only replacing the list goes through the setter.
 */
using System.Collections.Generic;

public class OpponentPlayer : DomainObject
{
	private string _Id;
	private	string _Name;
	private	string _Avatar;
	private	int _Xp;
	private	int _Level;
	private	int _TrophiesGain;
	private int _TrophiesLost;
	private List<RuneDO> _Runes = new List<RuneDO>();
	private ObservedGuildInfoDO _OtherPlayerGuildInfo;

	public OpponentPlayer()
	{
	}

	public string Id
	{
		get
		{
			return _Id;
		}
		set
		{
			_Id = value;
			Change();
		}
	}

	public string Name
	{
		get
		{
			return _Name;
		}
		set
		{
			_Name = value;
			Change();
		}
	}

	public string Avatar
	{
		get
		{
			return _Avatar;
		}
		set
		{
			_Avatar = value;
			Change();
		}
	}

	public int Xp
	{
		get
		{
			return _Xp;
		}
		set
		{
			_Xp = value;
			Change();
		}
	}

	public int Level
	{
		get
		{
			return _Level;
		}
		set
		{
			_Level = value;
			Change();
		}
	}

	public int TrophiesGain
	{
		get
		{
			return _TrophiesGain;
		}
		set
		{
			_TrophiesGain = value;
			Change();
		}
	}

	public int TrophiesLost
	{
		get
		{
			return _TrophiesLost;
		}
		set
		{
			_TrophiesLost = value;
			Change();
		}
	}

	/// <summary>
	/// Reads the list count, so Runes must stay non-null for this check.
	/// </summary>
	public	bool	HasRune { get { return _Runes.Count > 0; } }

	public List<RuneDO> Runes
	{
		get
		{
			return _Runes;
		}
		set
		{
			_Runes = value;
			Change();
		}
	}

	public ObservedGuildInfoDO OtherPlayerGuildInfo
	{
		get
		{
			return _OtherPlayerGuildInfo;
		}
		set
		{
			_OtherPlayerGuildInfo = value;
			Change();
		}
	}
}
