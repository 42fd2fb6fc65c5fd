/*
 * Describes one rank bracket of event rewards: the inclusive rank range HighestRank..LowestRank,
 * where HighestRank is the smaller, better number, and the currency, unit, rune and gear awards
 * for that range. The ...AwardCounts properties group item awards by display image for the UI,
 * using ThumbAndFrame as a value-equality key. A SetTop...Award call picks one award kind and id
 * and stores its icon, frame and count, which GetTopRewardAsset later returns. Each of these
 * setters first clears the previous choice, so only the last call takes effect.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameEventRankAwardDO : DomainObject
{
    private int _LowestRank;
    private int _HighestRank;
    private List<CurrencyRewardDO> _Awards = new List<CurrencyRewardDO>();
    private List<UnitDO> _UnitAwards = new List<UnitDO>();
    private List<RuneDO> _RuneAwards = new List<RuneDO>();
    private List<GearDO> _GearAwards = new List<GearDO>();
    private string _TitleKey;
    /// <summary>
    /// These three fields are filled only by the SetTop...Award methods and read only by
    /// GetTopRewardAsset; they do not call Change().
    /// </summary>
    private string m_topAwardIcon;
    private string m_topAwardFrame;
    private int m_topAwardCount;

    public int LowestRank
    {
        get
        {
            return this._LowestRank;
        }
        set
        {
            this._LowestRank = value;
            this.Change();
        }
    }

    public int HighestRank
    {
        get
        {
            return this._HighestRank;
        }
        set
        {
            this._HighestRank = value;
            this.Change();
        }
    }

    public List<CurrencyRewardDO> Awards
    {
        get
        {
            return this._Awards;
        }
        set
        {
            this._Awards = value;
            this.Change();
        }
    }

    public List<UnitDO> UnitAwards
    {
        get
        {
            return this._UnitAwards;
        }
        set
        {
            this._UnitAwards = value;
            this.Change();
        }
    }

    /// <summary>
    /// A new dictionary is built on every read. Units sharing both ThumbImage and FrameImage
    /// collapse into one key, so three such units give a single entry with count 3.
    /// </summary>
    public IDictionary<GameEventRankAwardDO.ThumbAndFrame, int> UnitAwardCounts
    {
        get
        {
            Dictionary<GameEventRankAwardDO.ThumbAndFrame, int> dictionary = new Dictionary<GameEventRankAwardDO.ThumbAndFrame, int>();
            foreach (UnitDO unitAward in this._UnitAwards)
            {
                GameEventRankAwardDO.ThumbAndFrame key = new GameEventRankAwardDO.ThumbAndFrame()
                {
                    Thumb = unitAward.UnitDef.ThumbImage,
                    Frame = unitAward.UnitDef.FrameImage
                };
                if (dictionary.ContainsKey(key))
                    ++dictionary[key];
                else
                    dictionary.Add(key, 1);
            }
            return (IDictionary<GameEventRankAwardDO.ThumbAndFrame, int>)dictionary;
        }
    }

    public List<RuneDO> RuneAwards
    {
        get
        {
            return this._RuneAwards;
        }
        set
        {
            this._RuneAwards = value;
            this.Change();
        }
    }

    /// <summary>
    /// Runes are grouped by icon string alone; two runes with different ids but the same icon are
    /// counted together.
    /// </summary>
    public IDictionary<string, int> RuneAwardCounts
    {
        get
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>();
            foreach (RuneDO runeAward in this._RuneAwards)
            {
                string icon = runeAward.Icon;
                if (dictionary.ContainsKey(icon))
                    ++dictionary[icon];
                else
                    dictionary.Add(icon, 1);
            }
            return (IDictionary<string, int>)dictionary;
        }
    }

    public List<GearDO> GearAwards
    {
        get
        {
            return this._GearAwards;
        }
        set
        {
            this._GearAwards = value;
            this.Change();
        }
    }

    /// <summary>
    /// The frame comes from the gear's rarity, so two gear items with the same icon but different
    /// rarities count as separate entries.
    /// </summary>
    public IDictionary<GameEventRankAwardDO.ThumbAndFrame, int> GearAwardCounts
    {
        get
        {
            Dictionary<GameEventRankAwardDO.ThumbAndFrame, int> dictionary = new Dictionary<GameEventRankAwardDO.ThumbAndFrame, int>();
            foreach (GearDO gearAward in this._GearAwards)
            {
                GameEventRankAwardDO.ThumbAndFrame key = new GameEventRankAwardDO.ThumbAndFrame()
                {
                    Thumb = gearAward.Icon,
                    Frame = RarityUtils.GetGearRarityFrame(gearAward.Rarity)
                };
                if (dictionary.ContainsKey(key))
                    ++dictionary[key];
                else
                    dictionary.Add(key, 1);
            }
            return (IDictionary<GameEventRankAwardDO.ThumbAndFrame, int>)dictionary;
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

    /// <summary>
    /// Returns true only after a SetTop...Award call found at least one match. Otherwise it returns
    /// empty strings and 0. frameName can still be null for rune and currency choices, which never
    /// set a frame.
    /// </summary>
    public bool GetTopRewardAsset(out string assetName, out int count, out string frameName)
    {
        if (!string.IsNullOrEmpty(this.m_topAwardIcon))
        {
            assetName = this.m_topAwardIcon;
            count = this.m_topAwardCount;
            frameName = this.m_topAwardFrame;
            return true;
        }
        assetName = string.Empty;
        frameName = string.Empty;
        count = 0;
        return false;
    }

    /// <summary>
    /// Inclusive on both ends: a bracket 2..5 accepts 2 and 5. This is the same test that
    /// EarnedRankAward and EarnedGuildAward perform inline.
    /// </summary>
    public bool IntersectsPlayersRank(int playerRank)
    {
        if (this.HighestRank <= playerRank)
            return playerRank <= this.LowestRank;
        return false;
    }

    /// <summary>
    /// The count is the number of unit awards with this definition id. The icon and frame are taken
    /// from the last match, and if nothing matches, the icon stays null.
    /// </summary>
    public void SetTopUnitAward(int id)
    {
        this.m_topAwardCount = 0;
        this.m_topAwardIcon = null;
        this.m_topAwardFrame = null;
        foreach (UnitDO unitAward in this._UnitAwards)
        {
            if (unitAward.UnitDefinitionId == id)
            {
                ++this.m_topAwardCount;
                this.m_topAwardIcon = unitAward.UnitDef.ThumbImage;
                this.m_topAwardFrame = unitAward.UnitDef.FrameImage;
            }
        }
    }

    /// <summary>
    /// Rune choices never set a frame, so GetTopRewardAsset reports a null frameName for them.
    /// </summary>
    public void SetTopRuneAward(string id)
    {
        this.m_topAwardCount = 0;
        this.m_topAwardIcon = null;
        this.m_topAwardFrame = null;
        foreach (RuneDO runeAward in this._RuneAwards)
        {
            if (runeAward.DefinitionId == id)
            {
                ++this.m_topAwardCount;
                this.m_topAwardIcon = runeAward.Icon;
            }
        }
    }

    /// <summary>
    /// Works like the unit version, but the frame is derived from each matching gear's rarity. The
    /// last match's rarity wins.
    /// </summary>
    public void SetTopGearAward(string id)
    {
        this.m_topAwardCount = 0;
        this.m_topAwardIcon = null;
        this.m_topAwardFrame = null;
        foreach (GearDO gearAward in this._GearAwards)
        {
            if (gearAward.DefinitionId == id)
            {
                ++this.m_topAwardCount;
                this.m_topAwardIcon = gearAward.Icon;
                this.m_topAwardFrame = RarityUtils.GetGearRarityFrame(gearAward.Rarity);
            }
        }
    }

    /// <summary>
    /// Stops at the first matching reward. The count is that reward's Quantity, not the number of
    /// matches, so a single reward of 500 gives a count of 500.
    /// </summary>
    public void SetTopCurrencyAward(int id)
    {
        this.m_topAwardCount = 0;
        this.m_topAwardIcon = null;
        this.m_topAwardFrame = null;
        foreach (CurrencyRewardDO current in this.Awards)
        {
            if (current.CurrencyType == id)
            {
                this.m_topAwardIcon = CurrencyEnumHelper.GetIconFromInventoryId(current.CurrencyType, true);
                this.m_topAwardCount = current.Quantity;
                break;
            }
        }
    }

    /// <summary>
    /// A dictionary key with value equality over both strings. Null and empty strings hash alike
    /// but are not Equal, which is allowed. A key must not be changed after it is added to a
    /// dictionary, because its hash would change.
    /// </summary>
    public class ThumbAndFrame
    {
        public string Thumb { get; set; }

        public string Frame { get; set; }

        public override bool Equals(object obj)
        {
            ThumbAndFrame other = obj as ThumbAndFrame;
            return other != null && string.Equals(this.Thumb, other.Thumb) && string.Equals(this.Frame, other.Frame);
        }

        public override int GetHashCode()
        {
            return (this.Thumb ?? string.Empty).GetHashCode() * 31 + (this.Frame ?? string.Empty).GetHashCode();
        }
    }
}
