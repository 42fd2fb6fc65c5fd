/*
 * Holds a leaderboard snapshot: the player's rank, name and scores, the total count, a list of
 * LeaderboardPlayerDO rows and a GameEventDO. The trophy and banner setters also keep the
 * difference from the previously assigned value.
 */
using System;
using System.Collections.Generic;

public class LeaderboardDO : DomainObject
{
		private GameEventDO _associatedGameEvent;
		private int _TotalCount;
		private int _PlayerRank;
		private string _PlayerName;
		private int _PlayerTrophies;
		private bool _PlayerTrophiesSet = false;
		private int _PlayerTrophiesDelta;
		private int _PlayerBanners;
		private bool _PlayerBannersSet = false;
		private int _PlayerBannersDelta;
		private List<LeaderboardPlayerDO> _LeaderboardPlayers = new List<LeaderboardPlayerDO>();

		public LeaderboardDO ()
		{

		}

		public GameEventDO AssociatedGameEvent
		{
			get
			{
				return this._associatedGameEvent;
			}
			set
			{
				this._associatedGameEvent = value;
				Change ();
			}
		}

		public int TotalCount
		{
			get
			{
				return this._TotalCount;
			}
			set
			{
				this._TotalCount = value;
				Change ();
			}
		}

		public List<LeaderboardPlayerDO> LeaderboardPlayers
		{
			get
			{
				return this._LeaderboardPlayers;
			}
			set
			{
				this._LeaderboardPlayers = value;
				Change ();
			}
		}

		public int PlayerRank
		{
			get
			{
				return this._PlayerRank;
			}
			set
			{
				this._PlayerRank = value;
				Change ();
			}
		}

		public string PlayerName
		{
			get
			{
				return this._PlayerName;
			}
			set
			{
				this._PlayerName = value;
				Change ();
			}
		}

		public int PlayerTrophies
		{
			get
			{
				return this._PlayerTrophies;
			}
			set
			{
				// The first assignment only records the value and leaves the delta at 0. Example:
				// setting 100, then 120, gives a delta of 20; setting 110 next gives -10.
				if (this._PlayerTrophiesSet) 
				{
					this._PlayerTrophiesDelta = value - this._PlayerTrophies;
				}
				this._PlayerTrophiesSet = true;
				this._PlayerTrophies = value;
				Change ();
			}
		}

		public int PlayerTrophiesDelta
		{
			get
			{
				return this._PlayerTrophiesDelta;
			}
		}

		public int PlayerBanners
		{
			get
			{
				return this._PlayerBanners;
			}
			set
			{
				// Same first-assignment rule as trophies.
				if (this._PlayerBannersSet) 
				{
					this._PlayerBannersDelta = value - this._PlayerBanners;
				}
				this._PlayerBannersSet = true;
				this._PlayerBanners = value;
				Change ();
			}
		}

		[Obsolete("Use GameEventDO.BannerDelta")]
		public int PlayerBannersDelta
		{
			get
			{
				return this._PlayerBannersDelta;
			}
		}
    }
