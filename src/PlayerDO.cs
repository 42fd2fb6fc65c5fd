/*
 * Holds one player's client-side state: identity, wallet and escrow amounts keyed by currency
 * type, purchase counts, VIP timers, level and XP bounds, energy and stamina, tutorial flags,
 * consume and fortify tuning values, age-gate answers and guild link. Most setters store the value
 * and then call the base Change(), so observers are told about each assignment. Collections come
 * back as live references, and edits made through them raise nothing until WalletChanged() is
 * called. UpdateFromInventoryDelta applies server award deltas to the player, roster, runes and
 * gear of the Domain taken from _domain or the Injector.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Protos;
using Rune = Protos.Rune;
using UnityEngine;

public class PlayerDO : DomainObject
{
	// The tome of ascension, the wallet item an evolution upgrade uses up.
	public const int ASCENSION_ITEM_CURRENCY_TYPE = (int)CurrencyEnum.Tome;

	public PlayerDO()
	{
	}

	private string _Name;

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

	private string _SynergyId;

	public string SynergyId
	{
		get
		{
			return _SynergyId;
		}
		set
		{
			_SynergyId = value;
			Change();
		}
	}

	private long _AllyCode;

	public long AllyCode
	{
		get
		{
			return _AllyCode;
		}
		set
		{
			_AllyCode = value;
			Change();
		}
	}

	/// <summary>
	/// Built on every read by inserting a dash before every third digit, counting from the left:
	/// 123456789 gives "123-456-789", while 1234567 gives "123-456-7", because the short group
	/// falls at the end.
	/// </summary>
	public string AllyCodeString
	{
		get
		{
			string allyCode = _AllyCode.ToString();

			StringBuilder stringBuilder = new StringBuilder();
			for (int i = 0; i < allyCode.Length; i++)
			{
				if (i > 0 && (i % 3) == 0)
					stringBuilder.Append("-");
				stringBuilder.Append(allyCode[i]);
			}

			return stringBuilder.ToString();
		}
	}

	private string _Id;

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

	/// <summary>
	/// Starts as an empty array, and GetNumberOfSquadSlots reads this array's length, so the slot
	/// count comes from the costs and not from SquadSlotLevels.
	/// </summary>
	private int[] _SquadSlotCosts = { };

	public int[] SquadSlotCosts
	{
		get
		{
			return _SquadSlotCosts;
		}
		set
		{
			_SquadSlotCosts = value;
			Change();
		}
	}

	private int[] _SquadSlotLevels = { };

	public int[] SquadSlotLevels
	{
		get
		{
			return _SquadSlotLevels;
		}
		set
		{
			_SquadSlotLevels = value;
			Change();

			// This runs after Change(), so SquadSlotLevelsChanged handlers see the new array. The
			// null check covers the case where the event has no subscribers.
			if(SquadSlotLevelsChanged != null)
				SquadSlotLevelsChanged();
		}
	}

	public event Action SquadSlotLevelsChanged;

	/// <summary>
	/// Maps a currency type to the amount held. Callers that add or update entries through the
	/// getter bypass the setter, so they must call WalletChanged() to notify observers.
	/// </summary>
	private Dictionary<int, int> _Wallet = new Dictionary<int, int>();

	public Dictionary<int, int> Wallet
	{
		get
		{
			return _Wallet;
		}
		set
		{
			_Wallet = value;
			Change();
		}
	}

	/// <summary>
	/// Holds staged amounts per currency type. CopyEscrowWalletToRealWallet moves them into Wallet
	/// and then empties this dictionary.
	/// </summary>
	private Dictionary<int, int> _EscrowWallet = new Dictionary<int, int>();

	public Dictionary<int, int> EscrowWallet
	{
		get
		{
			return _EscrowWallet;
		}
		set
		{
			_EscrowWallet = value;
			Change();
		}
	}

	private Dictionary<string, int> _Purchases = new Dictionary<string, int>();

	public Dictionary<string, int> Purchases
	{
		get
		{
			return _Purchases;
		}
		set
		{
			_Purchases = value;
			Change();
		}
	}

	/// <summary>
	/// Ids never purchased return 0 rather than failing.
	/// </summary>
	public int GetPurchaseCount ( string itemId )
	{
		int count;
		if( _Purchases.TryGetValue( itemId, out count ) )
		{
			return count;
		}

		return 0;
	}

	/// <summary>
	/// Edits the dictionary in place, so no Change() is raised: a first purchase adds 1, and later
	/// purchases increment the count.
	/// </summary>
	public void IncrementPurchases(string itemId)
	{
		if (_Purchases.ContainsKey(itemId))
		{
			_Purchases[itemId]++;
		}
		else
		{
			_Purchases.Add(itemId, 1);
		}
	}

	#region VIP
	private int _VIPBronzeDaysToClaim;

	public int VIPBronzeDaysToClaim
	{
		get
		{
			return _VIPBronzeDaysToClaim;
		}
		set
		{
			_VIPBronzeDaysToClaim = value;
			Change();
		}
	}
	
	private long _VIPBronzeEndTime;

	public long VIPBronzeEndTime
	{
		get
		{
			return _VIPBronzeEndTime;
		}
		set
		{
			_VIPBronzeEndTime = value;
			Change();
		}
	}

	private int _VIPSilverDaysToClaim;

	public int VIPSilverDaysToClaim
	{
		get
		{
			return _VIPSilverDaysToClaim;
		}
		set
		{
			_VIPSilverDaysToClaim = value;
			Change();
		}
	}		
	
	private long _VIPSilverEndTime;

	public long VIPSilverEndTime
	{
		get
		{
			return _VIPSilverEndTime;
		}
		set
		{
			_VIPSilverEndTime = value;
			Change();
		}
	}

	private int _VIPGoldDaysToClaim;

	public int VIPGoldDaysToClaim
	{
		get
		{
			return _VIPGoldDaysToClaim;
		}
		set
		{
			_VIPGoldDaysToClaim = value;
			Change();
		}
	}

	private long _VIPGoldEndTime;
	
	public long VIPGoldEndTime
	{
		get
		{
			return _VIPGoldEndTime;
		}
		set
		{
			_VIPGoldEndTime = value;
			Change();
		}
	}
	
	#endregion

	private int _Level;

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
	
	private int _Xp;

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

	private int _LevelMaxXp;

	public int LevelMaxXp
	{
		get
		{
			return _LevelMaxXp;
		}
		set
		{
			_LevelMaxXp = value;
			Change();
		}
	}

	private int _LevelMinXp;
	
	public int LevelMinXp
	{
		get
		{
			return _LevelMinXp;
		}
		set
		{
			_LevelMinXp = value;
			Change();
		}
	}

	/// <summary>
	/// Max level is detected only by the XP bounds being equal. Both bounds default to 0, so this
	/// reports true until the bounds are assigned.
	/// </summary>
	public bool IsMaxLevel()
	{
		return _LevelMinXp == _LevelMaxXp;
	}
	
	/// <summary>
	/// Energy and Stamina start at int.MaxValue and keep that value until a real amount is set.
	/// </summary>
	private int _Energy = int.MaxValue;

	public int Energy
	{
		get
		{
			return _Energy;
		}
		set
		{
			_Energy = value;
			Change();
		}
	}

	private int _Stamina = int.MaxValue;

	public int Stamina
	{
		get
		{
			return _Stamina;
		}
		set
		{
			_Stamina = value;
			Change();
		}
	}
	
	private int _EnergyRegenRate;
	
	public int EnergyRegenRate
	{
		get
		{
			return _EnergyRegenRate;
		}
		set
		{
			_EnergyRegenRate = value;
			Change();
		}
	}

	private int _StaminaRegenRate;
	
	public int StaminaRegenRate
	{
		get
		{
			return _StaminaRegenRate;
		}
		set
		{
			_StaminaRegenRate = value;
			Change();
		}
	}

	private int _EnergyRefreshCost;
	
	public int EnergyRefreshCost
	{
		get
		{
			return _EnergyRefreshCost;
		}
		set
		{
			_EnergyRefreshCost = value;
			Change();
		}
	}


	private int _StaminaRefreshCost;
	
	public int StaminaRefreshCost
	{
		get
		{
			return _StaminaRefreshCost;
		}
		set
		{
			_StaminaRefreshCost = value;
			Change();
		}
	}

	private int _EnergyMax;
	
	public int EnergyMax
	{
		get
		{
			return _EnergyMax;
		}
		set
		{
			_EnergyMax = value;
			Change();
		}
	}

	private int _StaminaMax;
	
	public int StaminaMax
	{
		get
		{
			return _StaminaMax;
		}
		set
		{
			_StaminaMax = value;
			Change();
		}
	}

	private int _TrophyDelta;

	public int TrophyDelta
	{
		get
		{
			return _TrophyDelta;
		}
		set
		{
			_TrophyDelta = value;
			Change();
		}
	}

	private int _Trophies;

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

	/// <summary>
	/// Returns -1 for a currency type with no wallet entry, which is distinct from an entry holding
	/// 0. Cost checks must treat -1 as "not present" and not as an amount.
	/// </summary>
	public int CurrencyOnHand(int currencyType)
	{
		int result;
		if(!Wallet.TryGetValue(currencyType, out result))
			result = -1;
	
		return result;
	}

	/// <summary>
	/// Gives callers a way to raise Change() after editing Wallet in place, because such edits
	/// never pass through the Wallet setter.
	/// </summary>
	public void WalletChanged()
	{
		Change();
	}
	
	private int _FTUEState;

	public int FTUEState
	{
		get
		{
			return _FTUEState;
		}
		set
		{
			_FTUEState = value;
			Change();
		}
	}

	private bool _FTUEComplete;

	public bool FTUEComplete
	{
		get
		{
			return _FTUEComplete;
		}
		set
		{
			_FTUEComplete = value;
			Change();
		}
	}

	private bool _FtueStepChanged;

	public bool FtueStepChanged
	{
		get
		{
			return _FtueStepChanged;
		}
		set
		{
			_FtueStepChanged = value;
			Change();
		}
	}


	private int _FTUEStep;

	public int FTUEStep
	{
		get
		{
			return _FTUEStep;
		}
		set
		{
			_FTUEStep = value;
			Change();
		}
	}
	
	private bool _CanSubmitTicket;
	
	public bool CanSubmitTicket
	{
		get
		{
			return _CanSubmitTicket;
		}
		set
		{
			_CanSubmitTicket = value;
			Change();
		}
	}
	
	/// <summary>
	/// Has no initializer, so it stays null until assigned, unlike the other dictionaries.
	/// </summary>
	private Dictionary<int, int> _ViralIncentives;
	
	public Dictionary<int, int> ViralIncentives
	{
		get
		{
			return _ViralIncentives;
		}
		set
		{
			_ViralIncentives = value;
			Change();
		}
	}
	
	private int _AmountSpent;
	
	public int AmountSpent
	{
		get
		{
			return _AmountSpent;
		}
		set
		{
			_AmountSpent = value;
			Change();
		}
	}

	private int _NameChangeCount;
	
	public int NameChangeCount
	{
		get
		{
			return _NameChangeCount;
		}
		set
		{
			_NameChangeCount = value;
			Change();
		}
	}

	/// <summary>
	/// Based on the change count, not on whether Name is non-empty.
	/// </summary>
	public bool HasSetName
	{
		get
		{
			return _NameChangeCount > 0;
		}
	}
		
	private bool _EulaAccepted;
	public bool EulaAccepted
	{
		get
		{
			return _EulaAccepted;
		}
		set
		{
			_EulaAccepted = value;
			Change();
		}
	}
	
	private bool _EarlyFeatureAccess;
	public bool EarlyFeatureAccess
	{
		get
		{
			return _EarlyFeatureAccess;
		}
		set
		{
			_EarlyFeatureAccess = value;
			Change();
		}
	}

	private List<int> _ConsumeXpBaseWorthStandard = new List<int>();
	public List<int> ConsumeXpBaseWorthStandard
	{
		get
		{
			return _ConsumeXpBaseWorthStandard;
		}
		set
		{
			_ConsumeXpBaseWorthStandard = value;
			Change();
		}
	}
	
	private List<int> _ConsumeXpBaseWorthGiant = new List<int>();
	public List<int> ConsumeXpBaseWorthGiant
	{
		get
		{
			return _ConsumeXpBaseWorthGiant;
		}
		set
		{
			_ConsumeXpBaseWorthGiant = value;
			Change();
		}
	}

	private List<int> _ConsumeLevelXpBonusWorthStandard = new List<int>();

	public List<int> ConsumeLevelXpBonusWorthStandard
	{
		get
		{
			return _ConsumeLevelXpBonusWorthStandard;
		}
		set
		{
			_ConsumeLevelXpBonusWorthStandard = value;
			Change();
		}
	}
	
	private List<int> _ConsumeLevelXpBonusWorthGiant = new List<int>();

	public List<int> ConsumeLevelXpBonusWorthGiant
	{
		get
		{
			return _ConsumeLevelXpBonusWorthGiant;
		}
		set
		{
			_ConsumeLevelXpBonusWorthGiant = value;
			Change();
		}
	}
	
	private float _ConsumeSamePromoteGroupBonusCoefficient = 0;
	
	public float ConsumeSamePromoteGroupBonusCoefficient
	{
		get
		{
			return _ConsumeSamePromoteGroupBonusCoefficient;
		}
		set
		{
			_ConsumeSamePromoteGroupBonusCoefficient = value;
			Change();
		}
	}
	
	private float _ConsumeSameFactionBonusCoefficient = 0;
	
	public float ConsumeSameFactionBonusCoefficient
	{
		get
		{
			return _ConsumeSameFactionBonusCoefficient;
		}
		set
		{
			_ConsumeSameFactionBonusCoefficient = value;
			Change();
		}
	}

	private float _ConsumeSamePromoteLevelBonusCoefficient = 0;

	public float ConsumeSamePromoteLevelBonusCoefficient
	{
		get
		{
			return _ConsumeSamePromoteLevelBonusCoefficient;
		}
		set
		{
			_ConsumeSamePromoteLevelBonusCoefficient = value;
			Change();
		}
	}

	private int _FortifyFeatureUnlockLevel = 0;

	public int FortifyFeatureUnlockLevel
	{
		get
		{
			return _FortifyFeatureUnlockLevel;
		}
		set
		{
			_FortifyFeatureUnlockLevel = value;
			Change();
		}
	}
	
	private int _ConsumeFeatureUnlockLevel = 0;
	
	public int ConsumeFeatureUnlockLevel
	{
		get
		{
			return _ConsumeFeatureUnlockLevel;
		}
		set
		{
			_ConsumeFeatureUnlockLevel = value;
			Change();
		}
	}

	private bool _FtueCompleteFortify = false;
	
	public bool FtueCompleteFortify
	{
		get
		{
			return _FtueCompleteFortify;
		}
		set
		{
			_FtueCompleteFortify = value;
			Change();
		}
	}
	
	private bool _FtueCompleteConsume = false;
	
	public bool FtueCompleteConsume
	{
		get
		{
			return _FtueCompleteConsume;
		}
		set
		{
			_FtueCompleteConsume = value;
			Change();
		}
	}
	
	private int _NumberOfAllyIncentiveAwardsAvailable = 0;
	public int NumberOfAllyIncentiveAwardsAvailable
	{
		get
		{
			return _NumberOfAllyIncentiveAwardsAvailable;
		}
		set
		{
			_NumberOfAllyIncentiveAwardsAvailable = value;
			Change();
		}
	}
	
	private bool _IsIncentiveForAllyCodeEntryAvailable = false;
	public bool IsIncentiveForAllyCodeEntryAvailable
	{
		get
		{
			return _IsIncentiveForAllyCodeEntryAvailable;
		}
		set
		{
			_IsIncentiveForAllyCodeEntryAvailable = value;
			Change();
		}
	}

	private ConnectedPlatforms _connectedPlatforms;
	public ConnectedPlatforms ConnectedPlatforms
	{
		get
		{
			return _connectedPlatforms;
		}
		set
		{
			_connectedPlatforms = value;
			Change();
		}
	}

	private bool _showPendingPaymentIcon;
	/// <summary>
	/// Unlike the other setters, this one calls Change() only when the value actually flips, so
	/// assigning the same value again notifies no one.
	/// </summary>
	public bool ShowPendingPaymentIcon
	{
		get
		{
			return _showPendingPaymentIcon;
		}
		set
		{
			bool oldShowPendingPaymentIcon = _showPendingPaymentIcon;
			_showPendingPaymentIcon = value;
			if(oldShowPendingPaymentIcon != _showPendingPaymentIcon)
			{
				Change();
			}
		}
	}

	private bool _AgeGateShown;
	public bool AgeGateShown
	{
		get
		{
			return _AgeGateShown;
		}
		set
		{
			_AgeGateShown = value;
			Change();
		}
	}

	private bool _AgeGatePassed = false;
	public bool AgeGatePassed
	{
		get
		{
			return _AgeGatePassed;
		}
		set
		{
			_AgeGatePassed = value;
			Change();
		}
	}

	private long _AgeGateDay;
	public long AgeGateDay
	{
		get
		{
			return _AgeGateDay;
		}
		set
		{
			_AgeGateDay = value;
			Change();
		}
	}
	
	private long _AgeGateMonth;
	public long AgeGateMonth
	{
		get
		{
			return _AgeGateMonth;
		}
		set
		{
			_AgeGateMonth = value;
			Change();
		}
	}

	private long _AgeGateYear;
	public long AgeGateYear
	{
		get
		{
			return _AgeGateYear;
		}
		set
		{
			_AgeGateYear = value;
			Change();
		}
	}
	
	private int _GuildFeatureUnlockLevel = 0;
	public int GuildFeatureUnlockLevel
	{
		get
		{
			return _GuildFeatureUnlockLevel;
		}
		set
		{
			_GuildFeatureUnlockLevel = value;
			Change();
		}
	}

	private GuildDO _Guild;
	public GuildDO Guild
	{
		get
		{
			return _Guild;
		}
		set
		{
			_Guild = value;
			Change();
		}
	}

	private PlayerStatsDO _PlayerStats = null;
	/// <summary>
	/// This setter, and the GuildCacheTimestamp setter below, do not call Change(), so replacing
	/// either object goes unnoticed by observers.
	/// </summary>
	public PlayerStatsDO PlayerStats
	{
		get
		{
			return _PlayerStats;
		}
		set
		{
			_PlayerStats = value;
		}
	}

	private CacheTimestamp _guildCacheTimestamp = new CacheTimestamp();
	public CacheTimestamp GuildCacheTimestamp
	{
		get
		{
			return _guildCacheTimestamp;
		}
		set
		{
			_guildCacheTimestamp = value;
		}
	}

	private bool _allowPushNotifications;
	public bool AllowPushNotifications
	{
		get
		{
			return _allowPushNotifications;
		}
		set
		{
			_allowPushNotifications = value;
			Change();
		}
	}

	/// <summary>
	/// Each InventoryItem is applied by type. Energy and Stamina quantities overwrite the wallet
	/// amount, for example 80 sets the amount to 80. Xp is added to the Xp property. Every other
	/// type is added to its wallet amount, for example 50 plus 20 gives 70. WalletChanged() fires
	/// once per delta, then that delta's units, runes and gear are added to the Domain's roster,
	/// rune and gear lists.
	/// </summary>
	public void UpdateFromInventoryDelta(List<InventoryDelta> AwardList)
	{
		foreach (InventoryDelta inventoryDelta in AwardList)
		{
			// Wallet edits go to the Domain's Player, resolved per delta, which may be a different
			// object than the one this method is called on.
			PlayerDO playerDO = _domain != null ? _domain.Player : Injector.Instance.Get<Domain>().Player;
			foreach (InventoryItem inventoryItem in inventoryDelta.Item)
			{
				// Creating the entry at 0 first lets the += below work for new types, and it also
				// leaves a zero wallet entry for Xp items.
				if (!playerDO.Wallet.ContainsKey(inventoryItem.Id))
				{
					playerDO.Wallet.Add(inventoryItem.Id, 0);
				}
				if (inventoryItem.Id == (int)CurrencyEnum.Energy || inventoryItem.Id == (int)CurrencyEnum.Stamina)
				{
					playerDO.Wallet[inventoryItem.Id] = inventoryItem.Quantity;
				}
				else if (inventoryItem.Id == (int)CurrencyEnum.Xp)
				{
					// Uses the property setter, so this path raises Change() for each Xp item.
					playerDO.Xp += inventoryItem.Quantity;
				}
				else
				{
					playerDO.Wallet[inventoryItem.Id] += inventoryItem.Quantity;
				}
			}
			playerDO.WalletChanged();
			foreach (Unit unit in inventoryDelta.Unit)
			{
				UnitDO unitDO = UnitUtil.CreateUnitDO(unit);
				( _domain ?? Injector.Instance.Get<Domain>() ).Roster.AddUnit(unitDO, true);
			}
			foreach (Rune rune in inventoryDelta.Rune)
			{
				RuneDO rune2 = new RuneDO {
					UUID = rune.Id,
					DefinitionId = rune.RuneDefId,
					ExpireTime = rune.ExpireTime,
					InventoryExpireTime = rune.InventoryExpireTime
				};
				( _domain ?? Injector.Instance.Get<Domain>() ).Runes.AddRune(rune2);
			}
			foreach (Gear gear in inventoryDelta.Gear)
			{
				GearDO gearDO = GearUtil.CreateGearDO(gear);
				( _domain ?? Injector.Instance.Get<Domain>() ).GearList.AddGear(gearDO);
			}
		}
	}

	/// <summary>
	/// Static helper that overwrites each listed amount with the inventory quantity instead of
	/// adding to it. Types not in the inventory keep their old values, and no Change() is raised,
	/// so the caller must notify observers.
	/// </summary>
	public static void UpdateWalletFromInventory(Dictionary<int, int> inWallet, Inventory inventory)
	{
		foreach (InventoryItem inventoryItem in inventory.Item)
		{
			if (!inWallet.ContainsKey(inventoryItem.Id))
			{
				inWallet.Add(inventoryItem.Id, 0);
			}
			inWallet[inventoryItem.Id] = inventoryItem.Quantity;
		}
	}

	/// <summary>
	/// Escrow amounts replace wallet amounts per key rather than adding to them: wallet {1:10} with
	/// escrow {1:25, 2:5} becomes {1:25, 2:5}. Keys absent from escrow stay untouched.
	/// </summary>
	public void CopyEscrowWalletToRealWallet()
	{
		foreach (int num in EscrowWallet.Keys)
		{
			if (Wallet.ContainsKey(num))
			{
				Wallet[num] = EscrowWallet[num];
			}
			else
			{
				Wallet.Add(num, EscrowWallet[num]);
			}
		}
		// Change() fires before Clear(), so handlers run while EscrowWallet still holds the copied
		// entries.
		WalletChanged();
		EscrowWallet.Clear();
	}

	public List<int> GetAllVoucherTypesInWallet()
	{
		List<int> res = new List<int>();
		// Resolves the Domain once and stores it in the field, so later calls and the filter
		// lambda below reuse it.
		if( _domain == null )
		{
			_domain = Injector.Instance.Get<Domain>();
		}
		// Keeps only the wallet keys that have a voucher definition and a positive amount.
		// Vouchers held at 0 are left out, and the result follows dictionary enumeration order.
		foreach(KeyValuePair<int, int> kvp in Wallet.Where((KeyValuePair<int, int> pair) => _domain.PackVoucherDefinitions.GetVoucherDefinition(pair.Key) != null))
		{
			if (kvp.Value > 0 && !res.Contains(kvp.Key) )
			{
				res.Add(kvp.Key);
			}
		}

		return res;
	}

	public int GetNumberOfSquadSlots()
	{
		return SquadSlotCosts.Length;
	}
}
