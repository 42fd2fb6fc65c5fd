/// <summary>
/// Holds one player's entry in a leaderboard as plain values. Every setter stores its value and
/// then calls the inherited Change, even when the value is unchanged. LeaderboardDO keeps a list of
/// these objects in LeaderboardPlayers.
/// </summary>
public class LeaderboardPlayerDO : DomainObject
{
	private string _Id;
	private int _Rank;
	private string _Name;
	private int _Trophies;
	private int _Wins;
	private int _Losses;
	private int _guildIcon;
	
	public LeaderboardPlayerDO() {}
	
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

	public int Rank 
	{
		get 
		{
			return _Rank;
		}
		set 
		{
			_Rank = value;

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

	public int Trophies 
	{
		get 
		{
			return _Trophies;
		}
		set 
		{
			_Trophies = value;

			Change();
		}
	}

	public int Wins 
	{
		get 
		{
			return _Wins;
		}
		set 
		{
			_Wins = value;

			Change();
		}
	}

	public int Losses 
	{
		get 
		{
			return _Losses;
		}
		set 
		{
			_Losses = value;
			
			Change();
		}
	}
	
	public int GuildIcon
	{
		get
		{
			return _guildIcon;
		}
		set
		{
			_guildIcon = value;
			
			Change();
		}
	}
}
