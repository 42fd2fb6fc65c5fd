/*
 * Models one timed game event: its type, time window, the player's and guild's ranks, rank award
 * brackets, banner counts, attack ranges and game changers. Status compares StartTime and EndTime
 * with the domain's server-adjusted clock. EarnedRankAward and EarnedGuildAward return a bracket
 * only after the event has expired, and the Is...AwardAvailable properties combine that with the
 * claimed flags. Display data for each event type comes from EventInfoAttribute on GameType
 * members; it is read by reflection once and cached. GetLeaderboardAttackRange turns a placement
 * into an absolute or percentage range and clamps it so the range never reaches past first place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Metadata attached to GameType members; GetKnownEventTypes collects it into a map keyed by enum
/// value.
/// </summary>
internal class EventInfoAttribute : Attribute
{
    public string PrefabName;
    public string WindowTitleLocKey;
    public bool RequiresLeaderboard;
    public bool ShouldShowBottomBarOnPresentation;

    public EventInfoAttribute(string prefabName, string windowTitleLocKey, bool requiresLeaderboard, bool shouldShowBottomBarOnPresentation)
    {
        this.PrefabName = prefabName;
        this.WindowTitleLocKey = windowTitleLocKey;
        this.RequiresLeaderboard = requiresLeaderboard;
        this.ShouldShowBottomBarOnPresentation = shouldShowBottomBarOnPresentation;
    }
}

public class GameEventDO : DomainObject, ILoggable
{
    public const string CURRENT_GAME_EVENT_KEY = "current-game-event";
    /// <summary>
    /// The default type, KING_OF_THE_HILL, carries EventInfo, so the display lookups return values
    /// on a freshly built object.
    /// </summary>
    private GameEventDO.GameType _gameEventType = GameEventDO.GameType.KING_OF_THE_HILL;
    private List<GameEventRankAwardDO> _RankAwards = new List<GameEventRankAwardDO>();
    private List<GameEventAwardDO> _EventAwards = new List<GameEventAwardDO>();
    private List<AttackRangeDO> _AttackRanges = new List<AttackRangeDO>();
    /// <summary>
    /// This field stays null until KnownEventTypes is first read. After that it is filled once and
    /// reused for the life of the object.
    /// </summary>
    private Dictionary<GameEventDO.GameType, EventInfoAttribute> _knownEventTypes;
    private string _Id;
    private string _TitleKey;
    private string _DescriptionKey;
    private string _TextureKey;
    private long _StartTime;
    private long _EndTime;
    private bool _Completed;
    /// <summary>
    /// Set only through SetGameChangers, which does not call Change(). While it is null, both
    /// queries treat it as an empty set.
    /// </summary>
    private IEnumerable<GameChangerDO> _gameChanagers;
    /// <summary>
    /// PlayerIsRanked treats any value above -1 as ranked, including the default 0.
    /// </summary>
    private int _PlayerRank;
    private int _RankSummaryCount;
    private string _InstructionsKey;
    private int _TotalPlayers;
    /// <summary>
    /// Unlike most fields here, Seen's setter does not call Change().
    /// </summary>
    private bool _seen;
    private bool _IsRankAwardClaimed;
    private int _Banners;
    private int _BannerDelta;
    private int _MaxBanners;
    private int _PreviousMaxBanners;
    private string _SplashScreenImageName;
    private int _guildEventMinimumBanners;
    private bool _guildEvent;
    private List<GameEventRankAwardDO> _guildRankAwards = new List<GameEventRankAwardDO>();
    private int _guildRank;
    private bool _claimedGuildReward;
    private int _totalGuilds;

    /// <summary>
    /// Takes a zero-based leaderboard position and tests position + 1 against the bracket's
    /// inclusive HighestRank..LowestRank. For example, a bracket 1..10 matches positions 0 through
    /// 9. It returns the list index of the first matching bracket and sets awardOut to it, or
    /// returns -1 and leaves awardOut null.
    /// </summary>
    public int FindCurrentRankBracket(int leaderBoardPosition, out GameEventRankAwardDO awardOut)
    {
        awardOut = null;
        for (int index = 0; index < this.RankAwards.Count; ++index)
        {
            GameEventRankAwardDO rankAward = this.RankAwards[index];
            if (leaderBoardPosition < rankAward.LowestRank && leaderBoardPosition >= rankAward.HighestRank - 1)
            {
                awardOut = rankAward;
                return index;
            }
        }
        return -1;
    }

    /// <summary>
    /// Clamps the range so that placement minus range is never below 1. For example, placement 3
    /// with a raw range of 5 gives 2, and placement 1 always gives 0. The int.MaxValue fallback
    /// therefore becomes forPlacement - 1 for any positive placement, which covers every place
    /// above.
    /// </summary>
    public int GetLeaderboardAttackRange(int forPlacement)
    {
        int leaderboardAttackRangeInternal = this.GetLeaderboardAttackRangeInternal(forPlacement);
        if (forPlacement - leaderboardAttackRangeInternal < 1)
            return forPlacement - 1;
        return leaderboardAttackRangeInternal;
    }

    /// <summary>
    /// Falls back first to the range defined for placement 1, then to int.MaxValue, and logs at
    /// each step. A positive AbsoluteRange wins. Otherwise RelativeRange is a percentage of the
    /// places above, computed with integer division: placement 51 at 10 gives 50*10/100 = 5, and
    /// placement 5 at 10 gives 0.
    /// </summary>
    private int GetLeaderboardAttackRangeInternal(int forPlacement)
    {
        AttackRangeDO rangeForPlacement = this.GetAttackRangeForPlacement(forPlacement);
        if (rangeForPlacement == null)
        {
            this.LogWarning("We could not find an attack range domain object for placement " + forPlacement.ToString() + ".  Attempting to fix by finding an attack range for first place.", null);
            rangeForPlacement = this.GetAttackRangeForPlacement(1);
        }
        if (rangeForPlacement == null)
        {
            this.LogError("We could not find an attack range domain object for placement " + forPlacement.ToString() + ".  Returning max range.", null);
            return int.MaxValue;
        }
        if (rangeForPlacement.AbsoluteRange > 0)
            return rangeForPlacement.AbsoluteRange;
        return (forPlacement - 1) * rangeForPlacement.RelativeRange / 100;
    }

    /// <summary>
    /// Returns the first range in list order whose StartInclusive is at most placement. An
    /// EndInclusive of 0 means the range is open-ended, so when ranges overlap, list order decides.
    /// </summary>
    private AttackRangeDO GetAttackRangeForPlacement(int placement)
    {
        foreach (AttackRangeDO attackRange in this.AttackRanges)
        {
            if (placement >= attackRange.StartInclusive && (attackRange.EndInclusive == 0 || placement <= attackRange.EndInclusive))
                return attackRange;
        }
        return null;
    }

    public GameEventDO.GameType GameEventType
    {
        get
        {
            return this._gameEventType;
        }
        set
        {
            this._gameEventType = value;
            this.Change();
        }
    }

    private Dictionary<GameEventDO.GameType, EventInfoAttribute> KnownEventTypes
    {
        get
        {
            if (this._knownEventTypes == null)
                this._knownEventTypes = this.GetKnownEventTypes();
            return this._knownEventTypes;
        }
    }

    /// <summary>
    /// Types without EventInfo, such as PROVING_GROUNDS, give null here and false from the two flag
    /// properties below.
    /// </summary>
    public string EventPrefabName
    {
        get
        {
            if (!this.KnownEventTypes.ContainsKey(this._gameEventType))
                return null;
            return this.KnownEventTypes[this._gameEventType].PrefabName;
        }
    }

    public string WindowTitleLocKey
    {
        get
        {
            if (!this.KnownEventTypes.ContainsKey(this._gameEventType))
                return null;
            return this.KnownEventTypes[this._gameEventType].WindowTitleLocKey;
        }
    }

    public bool EventRequiresLeaderboard
    {
        get
        {
            if (this.KnownEventTypes.ContainsKey(this._gameEventType))
                return this.KnownEventTypes[this._gameEventType].RequiresLeaderboard;
            return false;
        }
    }

    public bool EventShouldShowBottomBarOnPresentation
    {
        get
        {
            if (this.KnownEventTypes.ContainsKey(this._gameEventType))
                return this.KnownEventTypes[this._gameEventType].ShouldShowBottomBarOnPresentation;
            return false;
        }
    }

    /// <summary>
    /// The public static fields of an enum type are its members, so this maps each GameType value
    /// that carries EventInfo to its attribute instance.
    /// </summary>
    private Dictionary<GameEventDO.GameType, EventInfoAttribute> GetKnownEventTypes()
    {
        return typeof(GameEventDO.GameType)
            .GetFields(BindingFlags.Static | BindingFlags.Public)
            .Where((FieldInfo fieldInfo) => Attribute.IsDefined(fieldInfo, typeof(EventInfoAttribute)))
            .Select(info => new { Value = (GameEventDO.GameType)info.GetValue(null), EventType = (EventInfoAttribute)Attribute.GetCustomAttribute(info, typeof(EventInfoAttribute)) })
            .ToDictionary(x => x.Value, x => x.EventType);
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

    public string TitleKey
    {
        get
        {
            return this._TitleKey;
        }
        set
        {
            this._TitleKey = value;
            this.Change();
        }
    }

    public string DescriptionKey
    {
        get
        {
            return this._DescriptionKey;
        }
        set
        {
            this._DescriptionKey = value;
            this.Change();
        }
    }

    public string TextureKey
    {
        get
        {
            return this._TextureKey;
        }
        set
        {
            this._TextureKey = value;
            this.Change();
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
            this._StartTime = value;
            this.Change();
        }
    }

    public long EndTime
    {
        get
        {
            return this._EndTime;
        }
        set
        {
            this._EndTime = value;
            this.Change();
        }
    }

    public bool Completed
    {
        get
        {
            return this._Completed;
        }
        set
        {
            this._Completed = value;
            this.Change();
        }
    }

    /// <summary>
    /// The start and end times are inclusive: the event is ACTIVE when now equals StartTime or
    /// EndTime. The object's own _domain is used when set, and the injected Domain otherwise.
    /// </summary>
    public GameEventDO.EventStatus Status
    {
        get
        {
            if (this.StartTime > (this._domain ?? Injector.Instance.Get<Domain>(null, null)).DeviceInfo.ServerAdjustedCurrentTime)
                return GameEventDO.EventStatus.NOT_STARTED;
            if (this.EndTime < (this._domain ?? Injector.Instance.Get<Domain>(null, null)).DeviceInfo.ServerAdjustedCurrentTime)
                return GameEventDO.EventStatus.EXPIRED;
            return GameEventDO.EventStatus.ACTIVE;
        }
    }

    /// <summary>
    /// Keeps the given sequence itself, without copying it. A lazily evaluated sequence is
    /// enumerated again by each later query.
    /// </summary>
    public void SetGameChangers(IEnumerable<GameChangerDO> gameChanagers)
    {
        this._gameChanagers = gameChanagers;
    }

    public bool UnitMatchesGameChanger(UnitDO unit)
    {
        if (this._gameChanagers == null)
            return false;
        foreach (GameChangerDO gameChanager in this._gameChanagers)
        {
            if (gameChanager.Matches(unit))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Always returns a new list, which is empty when nothing matches or no game changers were set.
    /// </summary>
    public IEnumerable<GameChangerDO> FindGameChangersOfType(GameEventDO.GameChangerTypes type)
    {
        List<GameChangerDO> gameChangerDOList = new List<GameChangerDO>();
        if (this._gameChanagers == null)
            return (IEnumerable<GameChangerDO>)gameChangerDOList;
        foreach (GameChangerDO gameChanager in this._gameChanagers)
        {
            if (gameChanager.Type == type)
                gameChangerDOList.Add(gameChanager);
        }
        return (IEnumerable<GameChangerDO>)gameChangerDOList;
    }

    public List<GameEventRankAwardDO> RankAwards
    {
        get
        {
            return this._RankAwards;
        }
        set
        {
            this._RankAwards = value;
            this.Change();
        }
    }

    /// <summary>
    /// Picks the bracket with the smallest HighestRank, meaning the best placing, and keeps the
    /// first one on ties. It returns null for a null or empty list.
    /// </summary>
    public GameEventRankAwardDO HighestRankedAward
    {
        get
        {
            GameEventRankAwardDO eventRankAwardDo = null;
            if (this.RankAwards != null)
            {
                foreach (GameEventRankAwardDO rankAward in this.RankAwards)
                {
                    if (eventRankAwardDo == null || rankAward.HighestRank < eventRankAwardDo.HighestRank)
                        eventRankAwardDo = rankAward;
                }
            }
            return eventRankAwardDo;
        }
    }

    /// <summary>
    /// Unlike FindCurrentRankBracket, this compares PlayerRank directly with the inclusive bounds,
    /// with no one-place shift. For example, PlayerRank 3 with brackets 1..1 and 2..5 returns the
    /// second bracket. The result is always null until Status is EXPIRED.
    /// </summary>
    public GameEventRankAwardDO EarnedRankAward
    {
        get
        {
            if (this.Status != GameEventDO.EventStatus.EXPIRED)
                return null;
            if (this.RankAwards != null)
            {
                foreach (GameEventRankAwardDO rankAward in this.RankAwards)
                {
                    if (rankAward.HighestRank <= this.PlayerRank && this.PlayerRank <= rankAward.LowestRank)
                        return rankAward;
                }
            }
            else
                this.LogError("Event has a null RankAwards: " + this.DescriptionKey, null);
            return null;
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
            this.Change();
        }
    }

    public bool PlayerIsRanked
    {
        get
        {
            return this._PlayerRank > -1;
        }
    }

    public int RankSummaryCount
    {
        get
        {
            return this._RankSummaryCount;
        }
        set
        {
            this._RankSummaryCount = value;
            this.Change();
        }
    }

    public string InstructionsKey
    {
        get
        {
            return this._InstructionsKey;
        }
        set
        {
            this._InstructionsKey = value;
            this.Change();
        }
    }

    public int TotalPlayers
    {
        get
        {
            return this._TotalPlayers;
        }
        set
        {
            this._TotalPlayers = value;
            this.Change();
        }
    }

    /// <summary>
    /// True only once the event has expired, a bracket contains PlayerRank, and the award has not
    /// been claimed.
    /// </summary>
    public bool IsRankAwardAvailable
    {
        get
        {
            if (this.EarnedRankAward != null)
                return !this.IsRankAwardClaimed;
            return false;
        }
    }

    public bool Seen
    {
        get
        {
            return this._seen;
        }
        set
        {
            this._seen = value;
        }
    }

    public bool IsRankAwardClaimed
    {
        get
        {
            return this._IsRankAwardClaimed;
        }
        set
        {
            this._IsRankAwardClaimed = value;
            this.Change();
        }
    }

    public List<GameEventAwardDO> EventAwards
    {
        get
        {
            return this._EventAwards;
        }
        set
        {
            this._EventAwards = value;
            this.Change();
        }
    }

    /// <summary>
    /// Only the identity, text keys and time window go into the string; ranks, awards and banners
    /// are left out.
    /// </summary>
    public override string ToString()
    {
        return string.Format("[GameEventDO: Id={0}, TitleKey={1}, DescriptionKey={2}, TextureKey={3}, StartTime={4}, EndTime={5}]", this.Id, this.TitleKey, this.DescriptionKey, this.TextureKey, this.StartTime, this.EndTime);
    }

    public int Banners
    {
        get
        {
            return this._Banners;
        }
        set
        {
            this._Banners = value;
            this.Change();
        }
    }

    public int BannerDelta
    {
        get
        {
            return this._BannerDelta;
        }
        set
        {
            this._BannerDelta = value;
            this.Change();
        }
    }

    public int MaxBanners
    {
        get
        {
            return this._MaxBanners;
        }
        set
        {
            this._MaxBanners = value;
            this.Change();
        }
    }

    public int PreviousMaxBanners
    {
        get
        {
            return this._PreviousMaxBanners;
        }
        set
        {
            this._PreviousMaxBanners = value;
            this.Change();
        }
    }

    public List<AttackRangeDO> AttackRanges
    {
        get
        {
            return this._AttackRanges;
        }
        set
        {
            this._AttackRanges = value;
            this.Change();
        }
    }

    public string SplashScreenImageName
    {
        get
        {
            return this._SplashScreenImageName;
        }
        set
        {
            this._SplashScreenImageName = value;
            this.Change();
        }
    }

    public int GuildEventMinimumBanners
    {
        get
        {
            return this._guildEventMinimumBanners;
        }
        set
        {
            this._guildEventMinimumBanners = value;
            this.Change();
        }
    }

    public bool GuildEvent
    {
        get
        {
            return this._guildEvent;
        }
        set
        {
            this._guildEvent = value;
            this.Change();
        }
    }

    public List<GameEventRankAwardDO> GuildRankAwards
    {
        get
        {
            return this._guildRankAwards;
        }
        set
        {
            this._guildRankAwards = value;
            this.Change();
        }
    }

    public int GuildRank
    {
        get
        {
            return this._guildRank;
        }
        set
        {
            this._guildRank = value;
            this.Change();
        }
    }

    public bool ClaimedGuildReward
    {
        get
        {
            return this._claimedGuildReward;
        }
        set
        {
            this._claimedGuildReward = value;
            this.Change();
        }
    }

    /// <summary>
    /// This is the guild counterpart of IsRankAwardAvailable: an earned guild bracket that
    /// ClaimedGuildReward has not yet marked.
    /// </summary>
    public bool IsGuildRankAwardAvailable
    {
        get
        {
            if (this.EarnedGuildAward != null)
                return !this.ClaimedGuildReward;
            return false;
        }
    }

    /// <summary>
    /// Works like EarnedRankAward, but tests GuildRank against GuildRankAwards, and returns nothing
    /// before expiry.
    /// </summary>
    public GameEventRankAwardDO EarnedGuildAward
    {
        get
        {
            if (this.Status != GameEventDO.EventStatus.EXPIRED)
                return null;
            if (this.GuildRankAwards != null)
            {
                foreach (GameEventRankAwardDO guildRankAward in this.GuildRankAwards)
                {
                    if (guildRankAward.HighestRank <= this.GuildRank && this.GuildRank <= guildRankAward.LowestRank)
                        return guildRankAward;
                }
            }
            else
                this.LogError("Event has a null GuildRankAwards: " + this.DescriptionKey, null);
            return null;
        }
    }

    public int TotalGuilds
    {
        get
        {
            return this._totalGuilds;
        }
        set
        {
            this._totalGuilds = value;
            this.Change();
        }
    }

    /// <summary>
    /// FindGameChangersOfType compares GameChangerDO.Type against these values.
    /// </summary>
    public enum GameChangerTypes
    {
        FACTION,
        GIANT,
        INITIATIVE,
        NO_FILTER,
        RUNE,
        UNIT_ID,
        UNIT_TARGET,
        GROUP,
        SPECIALTY,
        RARITY,
    }

    public enum EventStatus
    {
        NOT_STARTED,
        ACTIVE,
        EXPIRED,
    }

    /// <summary>
    /// Only members carrying EventInfo become entries in KnownEventTypes. Adding a new event type
    /// with display data means adding the attribute here.
    /// </summary>
    public enum GameType
    {
        [EventInfo("ui.GloablLeaderboardBasedPVPEventSmart", "", true, true)] GLOBAL_LEADERBOARD,
        [EventInfo("ui.KingOfTheHillPVPEventSmart", "KOTH_EVENT_TITLE", false, true)] KING_OF_THE_HILL,
        PROVING_GROUNDS,
    }
}
