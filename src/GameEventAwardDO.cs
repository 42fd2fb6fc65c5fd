/*
 * Holds the rewards granted at one Banners value of a game event: currency rewards, unit, rune and
 * gear awards, XP and trophy gains, and integer rarity preview lists. Every property setter stores
 * the new value and then calls Change(). ToString builds a one-line summary for logs.
 * GetListOfKeys and GetListOfVouchers filter the currency rewards whose type is not a CurrencyEnum
 * member, and they check each one against the key or voucher definitions of the Domain taken from
 * the Injector.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class GameEventAwardDO : DomainObject
{
    /// <summary>
    /// The banner count at which this award is granted; ToString reports it after "Awarded at".
    /// </summary>
    private int _Banners;
    /// <summary>
    /// Every list starts empty, so ToString and the Get methods can iterate a fresh object. The
    /// setters store whatever is assigned, including null.
    /// </summary>
    private List<CurrencyRewardDO> _Awards = new List<CurrencyRewardDO>();
    private List<UnitDO> _UnitAwards = new List<UnitDO>();
    private List<RuneDO> _RuneAwards = new List<RuneDO>();
    private List<GearDO> _GearAwards = new List<GearDO>();
    private int _XpGain;
    private int _TrophyGain;
    /// <summary>
    /// The preview lists hold plain ints and are only stored here; no method in this class reads
    /// them.
    /// </summary>
    private List<int> _unitRarityPreviews = new List<int>();
    private List<int> _runeRarityPreviews = new List<int>();
    private List<int> _gearRarityPreviews = new List<int>();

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

    public List<int> UnitRarityPreviews
    {
        get
        {
            return this._unitRarityPreviews;
        }
        set
        {
            this._unitRarityPreviews = value;
            this.Change();
        }
    }

    public List<int> RuneRarityPreviews
    {
        get
        {
            return this._runeRarityPreviews;
        }
        set
        {
            this._runeRarityPreviews = value;
            this.Change();
        }
    }

    public List<int> GearRarityPreviews
    {
        get
        {
            return this._gearRarityPreviews;
        }
        set
        {
            this._gearRarityPreviews = value;
            this.Change();
        }
    }

    public int XpGain
    {
        get
        {
            return this._XpGain;
        }
        set
        {
            this._XpGain = value;
            this.Change();
        }
    }

    public int TrophyGain
    {
        get
        {
            return this._TrophyGain;
        }
        set
        {
            this._TrophyGain = value;
            this.Change();
        }
    }

    public override string ToString()
    {
        StringBuilder stringBuilder = new StringBuilder();
        // The summary leaves out gear awards and rarity previews, and every listed item is
        // followed by ", ". For example, Banners 50 with two currency rewards and nothing else
        // gives "Awarded at 50, 2 Currency Rewards: a, b, 0 Unit Awards: 0 Rune Awards: XP Earned:
        // ..."
        stringBuilder.Append("Awarded at ").Append(this.Banners).Append(", ").Append(this.Awards.Count).Append(" Currency Rewards: ");
        foreach (CurrencyRewardDO currencyRewardDO in this.Awards)
        {
            stringBuilder.Append(currencyRewardDO).Append(", ");
        }
        stringBuilder.Append(this.UnitAwards.Count).Append(" Unit Awards: ");
        foreach (UnitDO unitDO in this.UnitAwards)
        {
            stringBuilder.Append(unitDO.UnitDefinitionId).Append(", ");
        }
        stringBuilder.Append(this.RuneAwards.Count).Append(" Rune Awards: ");
        foreach (RuneDO runeDO in this.RuneAwards)
        {
            stringBuilder.Append(runeDO.DefinitionId).Append(", ");
        }
        stringBuilder.Append("XP Earned: ").Append(this.XpGain).Append(", Trophies Gained: ").Append(this.TrophyGain);
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Returns one (CurrencyType, Quantity) pair per currency reward that is a key rather than a
    /// standard currency. Pairs are not merged, so two rewards of the same key id give two entries
    /// in list order.
    /// </summary>
    public List<KeyValuePair<int, int>> GetListOfKeys()
    {
        List<KeyValuePair<int, int>> keys = new List<KeyValuePair<int, int>>();
        for (int index = 0; index < this._Awards.Count; ++index)
        {
            KeyValuePair<int, int> award = new KeyValuePair<int, int>(this._Awards[index].CurrencyType, this._Awards[index].Quantity);
            // Ids that are CurrencyEnum members are ordinary currencies and are skipped without
            // any lookup. For example, a reward of type 7 is kept only if 7 is not in CurrencyEnum
            // and the domain has a key definition for 7.
            if (!Enum.IsDefined(typeof(CurrencyEnum), award.Key))
            {
                Domain domain = Injector.Instance.Get<Domain>(null, null);
                NexusKeyDefinitionDO keyDefinition = domain.NexusKeyDefinitions.GetKeyDefinition(award.Key);
                // An id with no key definition is dropped here. GetListOfVouchers applies the same
                // enum filter but checks voucher definitions, so a voucher id ends up only in that
                // list.
                if (keyDefinition != null)
                    keys.Add(award);
            }
        }
        return keys;
    }

    /// <summary>
    /// Applies the same filter as GetListOfKeys, but keeps the rewards whose non-enum id has a pack
    /// voucher definition in the domain.
    /// </summary>
    public List<KeyValuePair<int, int>> GetListOfVouchers()
    {
        List<KeyValuePair<int, int>> vouchers = new List<KeyValuePair<int, int>>();
        for (int index = 0; index < this._Awards.Count; ++index)
        {
            KeyValuePair<int, int> award = new KeyValuePair<int, int>(this._Awards[index].CurrencyType, this._Awards[index].Quantity);
            if (!Enum.IsDefined(typeof(CurrencyEnum), award.Key))
            {
                Domain domain = Injector.Instance.Get<Domain>(null, null);
                PackVoucherDefinitionDO voucherDefinition = domain.PackVoucherDefinitions.GetVoucherDefinition(award.Key);
                if (voucherDefinition != null)
                    vouchers.Add(award);
            }
        }
        return vouchers;
    }
}
