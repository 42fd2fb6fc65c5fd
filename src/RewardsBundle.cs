/*
 * Collects the rewards a player receives: item quantities keyed by integer id, and lists of rune,
 * unit and gear objects, with per-rarity counts and distinct-rarity preview lists derived from
 * them. A bundle is built empty, from a server inventory delta, or as a copy of another bundle,
 * and AddRewards merges more deltas in, summing quantities and skipping runes or units whose UUID
 * is already held. The rarity counts and previews are derived state that RefreshGeneratedData
 * rebuilds from the three lists, so code that edits Runes, Units or Gear directly must call it
 * afterwards. Item ids that are not CurrencyEnum values are also summed into KeyDictionary or
 * VoucherDictionary when the domain has a matching key or voucher definition. DiffRewardsBundles
 * builds a new bundle holding what one bundle has beyond another.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Text;

public class RewardsBundle
    : ILoggable
{

    /// <summary>
    /// Per item id, the summed quantity of non-currency items that have a nexus key definition; it
    /// is filled only through AddToKeyAndVoucherDictionaries, and an id may also appear in
    /// VoucherDictionary.
    /// </summary>
    public Dictionary<int, int> KeyDictionary = new Dictionary<int, int>();
    /// <summary>
    /// Per item id, the summed quantity of non-currency items that have a pack voucher definition,
    /// filled the same way as KeyDictionary.
    /// </summary>
    public Dictionary<int, int> VoucherDictionary = new Dictionary<int, int>();

    /// <summary>
    /// Entry counts per rarity, rebuilt by RefreshGeneratedData; a rarity with no entries has no
    /// key, which the GetNum...OfRarity methods read as zero.
    /// </summary>
    private Dictionary<RarityEnum, int> UnitRarityTypeCountDictionary = new Dictionary<RarityEnum, int>();
    private Dictionary<RarityEnum, int> RuneRarityTypeCountDictionary = new Dictionary<RarityEnum, int>();
    private Dictionary<RarityEnum, int> GearRarityTypeCountDictionary = new Dictionary<RarityEnum, int>();


    /// <summary>
    /// Starts with every collection empty, ready for AddRewards or for DiffRewardsBundles to fill.
    /// </summary>
    public RewardsBundle()
    {
        Items = new Dictionary<int, int>();
        Runes = new List<RuneDO>();
        Units = new List<UnitDO>();
        Gear = new List<GearDO>();
        RuneRarityPreview = new List<int>();
        UnitRarityPreview = new List<int>();
        GearRarityPreview = new List<int>();
    }

    /// <summary>
    /// Reads only the delta's item quantities; the delta's runes, units and gear are not read here,
    /// so those lists and the rarity data start empty.
    /// </summary>
    public RewardsBundle(Protos.InventoryDelta inventoryDelta)
    {
        Items = new Dictionary<int, int>();

        foreach (Protos.InventoryItem currency in inventoryDelta.Item)
        {
            // Dictionary.Add throws ArgumentException if the delta lists the same id twice,
            // whereas AddRewards sums repeats.
            Items.Add(currency.Id, currency.Quantity);
        }

        Runes = new List<RuneDO>();
        Units = new List<UnitDO>();
        Gear = new List<GearDO>();
        RuneRarityPreview = new List<int>();
        UnitRarityPreview = new List<int>();
        GearRarityPreview = new List<int>();

        // Runs after the lists exist because it clears and iterates them; with empty lists it
        // leaves empty counts and previews.
        RefreshGeneratedData();
        // Built from Items, so it must follow the loop above.
        SetKeyAndVoucherDictionaries(Items);
    }

    /// <summary>
    /// Every field gets a new collection, so later adds or removes in either bundle leave the other
    /// unchanged; RuneDO entries are the same instances, not clones.
    /// </summary>
    public RewardsBundle(RewardsBundle otherRewardsBundle)
    {
        //Covers Currency Items Vouchers and Keys
        Items = new Dictionary<int, int>(otherRewardsBundle.Items.Count);
        foreach (var item in otherRewardsBundle.Items)
        {
            Items.Add(item.Key, item.Value);
        }

        Runes = new List<RuneDO>();
        foreach (var rune in otherRewardsBundle.Runes)
        {
            Runes.Add(rune);
        }

        Units = new List<UnitDO>();
        foreach (var unit in otherRewardsBundle.Units)
        {
            Units.Add(unit);
        }

        Gear = new List<GearDO>();
        foreach (var gear in otherRewardsBundle.Gear)
        {
            Gear.Add(gear);
        }

        UnitRarityTypeCountDictionary = new Dictionary<RarityEnum, int>(otherRewardsBundle.UnitRarityTypeCountDictionary.Count);
        foreach (var pair in otherRewardsBundle.UnitRarityTypeCountDictionary)
        {
            UnitRarityTypeCountDictionary.Add(pair.Key, pair.Value);
        }

        RuneRarityTypeCountDictionary = new Dictionary<RarityEnum, int>(otherRewardsBundle.RuneRarityTypeCountDictionary.Count);
        foreach (var pair in otherRewardsBundle.RuneRarityTypeCountDictionary)
        {
            RuneRarityTypeCountDictionary.Add(pair.Key, pair.Value);
        }

        GearRarityTypeCountDictionary = new Dictionary<RarityEnum, int>(otherRewardsBundle.GearRarityTypeCountDictionary.Count);
        foreach (var pair in otherRewardsBundle.GearRarityTypeCountDictionary)
        {
            GearRarityTypeCountDictionary.Add(pair.Key, pair.Value);
        }

        RuneRarityPreview = new List<int>();
        foreach (var rarity in otherRewardsBundle.RuneRarityPreview)
        {
            RuneRarityPreview.Add(rarity);
        }

        UnitRarityPreview = new List<int>();
        foreach (var rarity in otherRewardsBundle.UnitRarityPreview)
        {
            UnitRarityPreview.Add(rarity);
        }

        GearRarityPreview = new List<int>();
        foreach (var rarity in otherRewardsBundle.GearRarityPreview)
        {
            GearRarityPreview.Add(rarity);
        }

        // KeyDictionary and VoucherDictionary are rebuilt from the copied Items rather than copied
        // from the source.
        SetKeyAndVoucherDictionaries(Items);
    }
    public Dictionary<int, int> Items { get; set; }

    public List<RuneDO> Runes { get; set; }

    public List<UnitDO> Units { get; set; }

    public List<GearDO> Gear { get; set; }
    public List<int> RuneRarityPreview { get; set; }
    public List<int> UnitRarityPreview { get; set; }
    public List<int> GearRarityPreview { get; set; }


    /// <summary>
    /// Returns 0 for a rarity with no entry; the value reflects the last RefreshGeneratedData run.
    /// </summary>
    public int GetNumUnitsOfRarity(RarityEnum rarity)
    {

        if (UnitRarityTypeCountDictionary.ContainsKey(rarity))
        {
            return UnitRarityTypeCountDictionary[rarity];
        }
        return 0;
    }

    /// <summary>
    /// Same lookup as GetNumUnitsOfRarity, over the rune counts.
    /// </summary>
    public int GetNumRunesOfRarity(RarityEnum rarity)
    {

        if (RuneRarityTypeCountDictionary.ContainsKey(rarity))
        {
            return RuneRarityTypeCountDictionary[rarity];
        }
        return 0;
    }

    /// <summary>
    /// Same lookup as GetNumUnitsOfRarity, over the gear counts.
    /// </summary>
    public int GetNumGearOfRarity(RarityEnum rarity)
    {

        if (GearRarityTypeCountDictionary.ContainsKey(rarity))
        {
            return GearRarityTypeCountDictionary[rarity];
        }
        return 0;
    }


    /// <summary>
    /// Ids defined in CurrencyEnum are skipped; any other id is checked against both the key and
    /// voucher definitions, so one id can be counted in both dictionaries. Quantities accumulate:
    /// id 7 delivered as 2 then as 3 leaves KeyDictionary[7] at 5 if 7 has a key definition.
    /// </summary>
    private void AddToKeyAndVoucherDictionaries(KeyValuePair<int, int> valuePair)
    {
        // Fetched through the Injector on every call, so the Domain must be registered before a
        // bundle with items is built or extended.
        var domain = Injector.Instance.Get<Domain>();

        if (!Enum.IsDefined(typeof(CurrencyEnum), valuePair.Key))
        {
            var keyDefinition = domain.NexusKeyDefinitions.GetKeyDefinition(valuePair.Key);
            if (keyDefinition != null)
            {
                if (!KeyDictionary.ContainsKey(valuePair.Key))
                {
                    KeyDictionary.Add(valuePair.Key, 0);
                }
                KeyDictionary[valuePair.Key] += valuePair.Value;
            }

            var voucherDefinition = domain.PackVoucherDefinitions.GetVoucherDefinition(valuePair.Key);
            if (voucherDefinition != null)
            {
                if (!VoucherDictionary.ContainsKey(valuePair.Key))
                {
                    VoucherDictionary.Add(valuePair.Key, 0);
                }
                VoucherDictionary[valuePair.Key] += valuePair.Value;
            }
        }
    }

    /// <summary>
    /// Merges a delta into this bundle: each item quantity is added to any existing amount (a
    /// negative quantity lowers it), runes and units whose UUID is already held are skipped with a
    /// warning, and the rarity data is rebuilt from the full lists at the end.
    /// </summary>
    public void AddRewards(Protos.InventoryDelta inventoryDelta)
    {

        foreach (Protos.InventoryItem currency in inventoryDelta.Item)
        {
            if (!Items.ContainsKey(currency.Id))
            {
                Items.Add(currency.Id, 0);
            }
            Items[currency.Id] += currency.Quantity;

            // Passes the delta's quantity rather than the new total, so the key and voucher sums
            // grow by the same amount as Items.
            AddToKeyAndVoucherDictionaries(new KeyValuePair<int, int>(currency.Id, currency.Quantity));
        }

        foreach (Protos.Rune runeProto in inventoryDelta.Rune)
        {
            // A linear scan of Runes for each incoming rune, so merging n runes into a bundle of m
            // costs about n×m comparisons.
            if (IsRunePresent(runeProto.Id))
            {
                this.LogWarning("Server delivered rune that already exists in delayed rewards, ignoring");
                continue;
            }

            RuneDO rune = RuneUtil.CreateRuneDO(runeProto);
            RarityEnum rarity = (RarityEnum)rune.Rarity;
            if (RuneRarityTypeCountDictionary.ContainsKey(rarity))
            {
                var count = RuneRarityTypeCountDictionary[rarity] + 1;
                RuneRarityTypeCountDictionary[rarity] = count;
            }
            else
            {
                RuneRarityTypeCountDictionary.Add(rarity, 1);
            }

            Runes.Add(rune);
        }

        foreach (Protos.Unit unitProto in inventoryDelta.Unit)
        {
            if (IsUnitPresent(unitProto.Id))
            {
                this.LogWarning("Server delivered unit that already exists in delayed rewards, ignoring");
                continue;
            }
            UnitDO unit = UnitUtil.CreateUnitDO(unitProto);
            RarityEnum rarity = (RarityEnum)unit.UnitDef.Rarity;
            if (UnitRarityTypeCountDictionary.ContainsKey(rarity))
            {
                var count = UnitRarityTypeCountDictionary[rarity] + 1;
                UnitRarityTypeCountDictionary[rarity] = count;
            }
            else
            {
                UnitRarityTypeCountDictionary.Add(rarity, 1);
            }

            Units.Add(unit);
        }

        foreach (Protos.Gear gearProto in inventoryDelta.Gear)
        {
            if (IsGearPresent(gearProto.GearDefId))
            {
                this.LogWarning("Server delivered gear that already exists in delayed rewards, ignoring");
                continue;
            }
            GearDO gear = GearUtil.CreateGearDO(gearProto);
            if (RuneRarityTypeCountDictionary.ContainsKey(gear.Rarity))
            {
                var count = RuneRarityTypeCountDictionary[gear.Rarity] + 1;
                RuneRarityTypeCountDictionary[gear.Rarity] = count;
            }
            else
            {
                RuneRarityTypeCountDictionary.Add(gear.Rarity, 1);
            }

            Gear.Add(gear);
        }

        // Rebuilds all three count dictionaries and previews from the lists, replacing the
        // increments made in the loops above.
        RefreshGeneratedData();
    }

    /// <summary>
    /// Each item id with a positive amount counts once, plus one each for non-empty unit, rune and
    /// gear lists. Example: Items {1: 100, 2: 0, 3: 5}, two units, no runes and one gear give 2 + 1
    /// + 1 = 4.
    /// </summary>
    public int GetTotalNumberOfRewardTypes()
    {
        var numberOfTypes = 0;
        foreach (KeyValuePair<int, int> pair in Items)
        {
            if (pair.Value > 0)
            {
                numberOfTypes ++;
            }
        }
        if (Units.Count > 0)
        {
            numberOfTypes++;
        }
        if (Runes.Count > 0)
        {
            numberOfTypes++;
        }
        if (Gear.Count > 0)
        {
            numberOfTypes++;
        }
        return numberOfTypes;
    }



    /// <summary>
    /// Adds every item to the key and voucher sums without clearing them first, so a second call on
    /// the same items would double the sums; each constructor calls it once, on empty dictionaries.
    /// </summary>
    private void SetKeyAndVoucherDictionaries(Dictionary<int, int> items)
    {
        foreach (KeyValuePair<int, int> pair in items)
        {
            AddToKeyAndVoucherDictionaries(pair);
        }
    }



    /// <summary>
    /// Matches by UUID using string equality, so the check costs one comparison per held rune.
    /// </summary>
    private bool IsRunePresent(string runeId)
    {
        foreach (RuneDO rune in Runes)
        {
            if (rune.UUID == runeId)
            {
                return true;
            }
        }
        return false;
    }

    private bool IsUnitPresent(string unitId)
    {
        foreach (UnitDO unit in Units)
        {
            if (unit.UUID == unitId)
            {
                return true;
            }
        }
        return false;
    }

    private bool IsGearPresent(string gearId)
    {
        foreach (GearDO r in Gear)
        {
            if (r.Id == gearId)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// A missing id is inserted with quantity 0 before the read, so this call grows Items; zero
    /// entries do not change IsEmpty or GetTotalNumberOfRewardTypes, which ignore zero amounts.
    /// </summary>
    public int GetCurrencyCount(int currencyKey)
    {
        int key = currencyKey;
        if (!Items.ContainsKey(key))
        {
            Items.Add(key, 0);
        }
        return Items[key];
    }

    public int GetCurrencyCount(CurrencyEnum currencyKey)
    {
        return GetCurrencyCount((int)currencyKey);
    }

    /// <summary>
    /// Empties every collection, derived ones included, so no RefreshGeneratedData call is needed
    /// afterwards; the instances are kept, so other holders of these collections see them emptied.
    /// </summary>
    public void Clear()
    {
        // Clear the object of properties.
        Items.Clear();
        Runes.Clear();
        Units.Clear();
        Gear.Clear();
        VoucherDictionary.Clear();
        KeyDictionary.Clear();

        RuneRarityPreview.Clear();
        UnitRarityPreview.Clear();
        GearRarityPreview.Clear();

        UnitRarityTypeCountDictionary.Clear();
        RuneRarityTypeCountDictionary.Clear();
        GearRarityTypeCountDictionary.Clear();
    }

    /// <summary>
    /// Any nonzero amount, including a negative one such as a decrease in a diff, makes the bundle
    /// non-empty; zero entries are ignored.
    /// </summary>
    public bool IsEmpty()
    {
        foreach (KeyValuePair<int, int> pair in Items)
        {
            if (pair.Value != 0)
            {
                return false;
            }
        }
        return Runes.Count == 0 && Units.Count == 0 && Gear.Count == 0;
    }


    /// <summary>
    /// Item amounts are to minus from for each id in to: from 100 and to 150 gives 50, an id only
    /// in to keeps its full amount, and ids only in from are left out. Each list starts as a copy
    /// of to, then one matching entry is removed per element of from, using the element type's
    /// Equals.
    /// </summary>
    public static RewardsBundle DiffRewardsBundles(RewardsBundle from, RewardsBundle to)
    {

        RewardsBundle diff = new RewardsBundle();
        foreach (var pair in to.Items)
        {
            // GetCurrencyCount inserts a zero entry into from for each id it lacks, so from gains
            // keys from to during this loop.
            var changeAmount = pair.Value - from.GetCurrencyCount(pair.Key);
            diff.Items.Add(pair.Key, changeAmount);
        }

        diff.Runes = new List<RuneDO>();
        foreach (RuneDO r in to.Runes)
        {
            diff.Runes.Add(r);
        }

        // Elements of from that to lacks change nothing, since List.Remove returns false without
        // touching the list.
        foreach (RuneDO r in from.Runes)
        {
            diff.Runes.Remove(r);
        }

        diff.Units = new List<UnitDO>();
        foreach (UnitDO u in to.Units)
        {
            diff.Units.Add(u);
        }
        foreach (UnitDO u in from.Units)
        {
            diff.Units.Remove(u);
        }

        diff.Gear = new List<GearDO>();
        foreach (GearDO r in to.Gear)
        {
            diff.Gear.Add(r);
        }

        foreach (GearDO r in from.Gear)
        {
            diff.Gear.Remove(r);
        }

        // Counts and previews are built here from the diff lists, the same result
        // RefreshGeneratedData would give for them.
        foreach (RuneDO r in diff.Runes)
        {
            RarityEnum rarity = (RarityEnum)r.Rarity;
            if (diff.RuneRarityTypeCountDictionary.ContainsKey(rarity))
            {
                var count = diff.RuneRarityTypeCountDictionary[rarity] + 1;
                diff.RuneRarityTypeCountDictionary[rarity] = count;
            }
            else
            {
                diff.RuneRarityTypeCountDictionary.Add(rarity, 1);
            }

            if (!diff.RuneRarityPreview.Contains(r.Rarity))
            {
                diff.RuneRarityPreview.Add(r.Rarity);
            }
        }


        foreach (UnitDO u in diff.Units)
        {
            RarityEnum rarity = (RarityEnum)u.UnitDef.Rarity;
            if (diff.UnitRarityTypeCountDictionary.ContainsKey(rarity))
            {
                var count = diff.UnitRarityTypeCountDictionary[rarity] + 1;
                diff.UnitRarityTypeCountDictionary[rarity] = count;
            }
            else
            {
                diff.UnitRarityTypeCountDictionary.Add(rarity, 1);
            }

            if (!diff.UnitRarityPreview.Contains(u.UnitDef.Rarity))
            {
                diff.UnitRarityPreview.Add(u.UnitDef.Rarity);
            }
        }

        foreach (GearDO g in diff.Gear)
        {
            if (diff.GearRarityTypeCountDictionary.ContainsKey(g.Rarity))
            {
                var count = diff.GearRarityTypeCountDictionary[g.Rarity] + 1;
                diff.GearRarityTypeCountDictionary[g.Rarity] = count;
            }
            else
            {
                diff.GearRarityTypeCountDictionary.Add(g.Rarity, 1);
            }
            if (!diff.GearRarityPreview.Contains((int)g.Rarity))
            {
                diff.GearRarityPreview.Add((int)g.Rarity);
            }
        }

        return diff;
    }

    /// <summary>
    /// Clears before recounting, so it can run any number of times. Each preview holds every
    /// distinct rarity once in first-seen order: rune rarities 3, 1, 3 give counts {3: 2, 1: 1} and
    /// preview [3, 1].
    /// </summary>
    public void RefreshGeneratedData()
    {

        //Refresh rune rarity data
        RuneRarityTypeCountDictionary.Clear();
        RuneRarityPreview.Clear();
        foreach (RuneDO r in Runes)
        {
            RarityEnum rarity = (RarityEnum)r.Rarity;
            if (RuneRarityTypeCountDictionary.ContainsKey(rarity))
            {
                var count = RuneRarityTypeCountDictionary[rarity] + 1;
                RuneRarityTypeCountDictionary[rarity] = count;
            }
            else
            {
                RuneRarityTypeCountDictionary.Add(rarity, 1);
            }

            if (!RuneRarityPreview.Contains(r.Rarity))
            {
                RuneRarityPreview.Add(r.Rarity);
            }
        }

        //Refresh unit rarity data
        UnitRarityTypeCountDictionary.Clear();
        UnitRarityPreview.Clear();
        // Unit rarity comes from the unit's definition, not from the unit itself.
        foreach (UnitDO u in Units)
        {
            RarityEnum rarity = (RarityEnum)u.UnitDef.Rarity;
            if (UnitRarityTypeCountDictionary.ContainsKey(rarity))
            {
                var count = UnitRarityTypeCountDictionary[rarity] + 1;
                UnitRarityTypeCountDictionary[rarity] = count;
            }
            else
            {
                UnitRarityTypeCountDictionary.Add(rarity, 1);
            }

            if (!UnitRarityPreview.Contains(u.UnitDef.Rarity))
            {
                UnitRarityPreview.Add(u.UnitDef.Rarity);
            }
        }

        GearRarityTypeCountDictionary.Clear();
        GearRarityPreview.Clear();
        // Gear rarity is already a RarityEnum, so it keys the count dictionary directly and is
        // cast to int only for the preview.
        foreach (GearDO g in Gear)
        {
            if (GearRarityTypeCountDictionary.ContainsKey(g.Rarity))
            {
                var count = GearRarityTypeCountDictionary[g.Rarity] + 1;
                GearRarityTypeCountDictionary[g.Rarity] = count;
            }
            else
            {
                GearRarityTypeCountDictionary.Add(g.Rarity, 1);
            }

            if (!GearRarityPreview.Contains((int)g.Rarity))
            {
                GearRarityPreview.Add((int)g.Rarity);
            }
        }
    }

    /// <summary>
    /// Lists only CurrencyEnum ids with a positive amount, so key and voucher items and negative
    /// amounts are left out, and every rarity heading is written even when no entry has that
    /// rarity. Units and runes compare their int rarity with the enum's int value, while gear
    /// compares RarityEnum values directly.
    /// </summary>
    public override string ToString()
    {
        StringBuilder Message = new StringBuilder();
        Message.Append("Currencies:\r\n");
        foreach (CurrencyEnum itemEnum in Enum.GetValues(typeof(CurrencyEnum)))
        {
            if (Items.ContainsKey((int)itemEnum) && Items[(int)itemEnum] > 0)
            {
                Message.Append("\t").Append(itemEnum).Append(" : ").Append(Items[(int)itemEnum]).Append("\r\n");
            }
        }

        Message.Append("Units:\r\n");
        foreach (RarityEnum rarity in System.Enum.GetValues(typeof(RarityEnum)))
        {
            Message.Append("\t").Append(rarity).Append(":\r\n");
            foreach (UnitDO u in Units)
            {
                if (u.UnitDef.Rarity.Equals((int)rarity))
                {
                    Message.Append("\t\t").Append(u.UnitDef.DefaultName).Append("\r\n");
                }
            }
        }

        Message.Append("Runes:\r\n");
        foreach (RarityEnum rarity in System.Enum.GetValues(typeof(RarityEnum)))
        {
            Message.Append("\t").Append(rarity).Append(":\r\n");
            foreach (RuneDO r in Runes)
            {
                if (r.Rarity.Equals((int)rarity))
                {
                    Message.Append("\t\t").Append(r.Icon).Append("\r\n");
                }
            }
        }

        Message.Append("Gear:\r\n");
        foreach (RarityEnum rarity in System.Enum.GetValues(typeof(RarityEnum)))
        {
            Message.Append("\t").Append(rarity).Append(":\r\n");
            foreach (GearDO r in Gear)
            {
                if (r.Rarity.Equals(rarity))
                {
                    Message.Append("\t\t").Append(r.Icon).Append("\r\n");
                }
            }
        }

        return Message.ToString();
    }
    /// <summary>
    /// Reads the rarity count dictionaries, so it reflects the last refresh, and keeps trailing
    /// separators: a currency C of 100 plus rarity R with 2 units and 1 gear gives "C : 100, R (2
    /// Units, 1 Gear, ), ".
    /// </summary>
    public string ToAbbreviatedString()
    {
        StringBuilder output = new StringBuilder();

        //key: output += itemID: amount, ...
        foreach (CurrencyEnum itemEnum in Enum.GetValues(typeof(CurrencyEnum)))
        {
            if (Items.ContainsKey((int)itemEnum) && Items[(int)itemEnum] > 0)
            {
                output.Append(itemEnum).Append(" : ").Append(Items[(int)itemEnum]).Append(", ");
            }
        }

        //value: output += rarity (number of units, number of runes,
        foreach (RarityEnum rarity in Enum.GetValues(typeof(RarityEnum)))
        {
            var numUnits = 0;
            if (UnitRarityTypeCountDictionary.ContainsKey(rarity) && UnitRarityTypeCountDictionary[rarity] > 0)
            {
                numUnits = UnitRarityTypeCountDictionary[rarity];
            }
            var numRunes = 0;
            if (RuneRarityTypeCountDictionary.ContainsKey(rarity) && RuneRarityTypeCountDictionary[rarity] > 0)
            {
                numRunes = RuneRarityTypeCountDictionary[rarity];
            }
            var numGear = 0;
            if (GearRarityTypeCountDictionary.ContainsKey(rarity) && GearRarityTypeCountDictionary[rarity] > 0)
            {
                numGear = GearRarityTypeCountDictionary[rarity];
            }
            // A rarity is written only when at least one of its three counts is positive.
            if (numUnits > 0 || numRunes > 0 || numGear > 0)
            {
                output.Append(rarity).Append(" (");
                if (numUnits > 0)
                {
                    output.Append(numUnits).Append(" Units, ");
                }
                if (numRunes > 0)
                {
                    output.Append(numRunes).Append(" Runes, ");
                }
                if (numGear > 0)
                {
                    output.Append(numGear).Append(" Gear, ");
                }
                output.Append("), ");
            }
        }
        return output.ToString();

    }
}
