/*
 * Holds one unit's mutable state: experience, level, stats, training progress and gear. Most
 * setters call Change(). Setting UnitDefinitionId resolves the unit's definition from the domain,
 * and XpStart, XpEnd, IsMaxLevel and the lazily built FortifyTable all read that definition. Copy
 * transfers state from another unit, filling in definition defaults for missing stats.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UnitDO : DomainObject, ILoggable
{
	#region fortify
	FortifyTableDO _FortifyTable;
	public FortifyTableDO FortifyTable
	{
		get 
		{
			// Built once from UnitDef on first access and then kept, even if UnitDef changes
			// later. UnitDef must be set before the first access.
			if(_FortifyTable == null)
			{
				_FortifyTable = UnitDef.FortifyDefinitionTable.CreateTable(UnitDef);
			}
			return _FortifyTable;
		}
	}
	#endregion
	
	string _UUID;
	public string UUID
	{
		get { return _UUID; }
		set { _UUID = value; Change(); }
	}
	
	int _Xp;
	public int Xp
	{
		get { return _Xp; }
		set { _Xp = value; Change(); }
	}
	
	public int XpStart
	{
		get
		{	
			// The level table gives cumulative xp thresholds. At Level 3, XpStart is the xp for
			// level 3 and XpEnd is the xp for level 4.
			return unitDefinition.LevelTable.GetXpForLevel(Level);
		}
	}
	
	public int XpEnd
	{
		get
		{
			return unitDefinition.LevelTable.GetXpForLevel(Level + 1);
		}
	}
	
	public bool IsMaxLevel()
	{	
		// Uses exact equality, so a level above MaxLevel does not count as max.
		return this.Level == this.unitDefinition.MaxLevel;
	}
	
	int _Level;
	public int Level
	{
		get { return _Level; }
		set { _Level = value; Change(); }
	}
	
	int _Power;
	public int Power
	{
		get { return _Power; }
		set { _Power = value; Change(); }
	}
	
	int _Health;
	public int Health
	{
		get { return _Health; }
		set { _Health = value; Change(); }
	}
	
	bool _IsBoss;
	public bool IsBoss
	{
		get { return _IsBoss; }
		set { _IsBoss = value; Change(); }
	}
	
	int unitDefinitionId;
	public int UnitDefinitionId
	{
		get { return unitDefinitionId; }
		set { 
			unitDefinitionId = value;

            (_domain ?? Injector.Instance.Get<Domain>()).UnitDefinitions.UnitDefinitions.TryGetValue(unitDefinitionId, out unitDefinition);
			if(this.unitDefinition == null)
			{
				InvalidUnitDefinitionId();
			}
		}
	}
	
	UnitDefinitionDO unitDefinition;
	public UnitDefinitionDO UnitDef
	{
		get { return unitDefinition; }
		// Sets the definition directly, without updating unitDefinitionId or calling Change().
		set { unitDefinition = value; }
	}
	
	long createdTimeUtc;
	public long CreatedTimeUtc
	{
		get { return createdTimeUtc; }
		set { createdTimeUtc = value; Change(); }
	}
	
	int _ConsumeXP;
	public int ConsumeXP 
	{
		get { return _ConsumeXP; }
		set { _ConsumeXP = value; Change(); }
	}
	
	int _ConsumeLevel;
	public int ConsumeLevel 
	{
		get { return _ConsumeLevel; }
		set { _ConsumeLevel = value; Change(); }
	}
	
	int _CritChance;
	public int CritChance
	{
		get { return _CritChance; }
		set { _CritChance = value; Change(); }
	}
	
	#region training
	// Training levels start at 1.
	public const int MIN_TRAINING_LEVEL = 1;

	int _TrainingLevel;
	public int TrainingLevel
	{
		get { return _TrainingLevel; }
		set { _TrainingLevel = value; Change(); }
	}

	int _TrainingXp;
	public int TrainingXp
	{
		get { return _TrainingXp; }
		set { _TrainingXp = value; Change(); }
	}

	/// <summary>
	/// The training xp at which the current training level starts and the next one starts.
	/// </summary>
	int _TrainingXpStart;
	public int TrainingXpStart
	{
		get { return _TrainingXpStart; }
		set { _TrainingXpStart = value; Change(); }
	}

	int _TrainingXpEnd;
	public int TrainingXpEnd
	{
		get { return _TrainingXpEnd; }
		set { _TrainingXpEnd = value; Change(); }
	}

	/// <summary>
	/// Level and xp before the last bonus (a promotion) was applied.
	/// </summary>
	int _PreBonusLevel;
	public int PreBonusLevel
	{
		get { return _PreBonusLevel; }
		set { _PreBonusLevel = value; Change(); }
	}

	int _PreBonusXp;
	public int PreBonusXp
	{
		get { return _PreBonusXp; }
		set { _PreBonusXp = value; Change(); }
	}
	#endregion

	bool _LocallyCreated = false;
	public bool LocallyCreated
	{
		get{ return _LocallyCreated; }
		set{_LocallyCreated = value;}
	}
	
	List<GearDO> _GearSlots = new List<GearDO>();
	public List<GearDO> GearSlots
	{
		get{return this._GearSlots;}
		set{this._GearSlots = value;}
	}

	public bool HasGearEquipped
	{
		get 
		{ 
			foreach(GearDO gear in _GearSlots)
			{
			    // Empty slots may be null or may hold a gear with no DefinitionId, and neither
			    // counts as equipped.
			    if(gear == null)
				{
					continue;
				}
				if(!string.IsNullOrEmpty(gear.DefinitionId))
				{
					return true;
				}
			}
			return false;
		}
	}
	
	public bool HasGearInSlot(int slotIndex)
	{
		// An index at or past the end of the list counts as an empty slot.
		if(slotIndex >= _GearSlots.Count)
		{
			return false;
		}
		return _GearSlots[slotIndex] != null && !string.IsNullOrEmpty(_GearSlots[slotIndex].DefinitionId);
	}
	
	bool _PrestigeGearUnlocked = false;
	public bool PrestigeGearUnlocked
	{
		get{ return this._PrestigeGearUnlocked; }
		set{_PrestigeGearUnlocked = value;}
	}

	public UnitDO()
	{
	}
	
	public UnitDO(UnitDO unit)
	{
		Copy(unit);
	}

	public override string ToString ()
	{
        // Reading FortifyTable here builds the table if it does not exist yet, and XpStart and
        // XpEnd need a definition.
        return string.Format("[UnitDO: FortifySlotsUnlocked={0}, UUID={1}, Xp={2}, XpStart={3}, XpEnd={4}, Level={5}, Power={6}, Health={7}, IsBoss={8}, UnitDefinitionId={9}, CreatedTimeUtc={10}, ConsumeXP={11}, ConsumeLevel={12}, CritChance={13}, LocallyCreated={14}]", FortifyTable.NumberOfSlotsUnlocked, UUID, Xp, XpStart, XpEnd, Level, Power, Health, IsBoss, UnitDefinitionId, CreatedTimeUtc, ConsumeXP, ConsumeLevel, CritChance, LocallyCreated);
	}
		
	#region methods
	public void Copy(UnitDO unit)
	{
		UUID = unit.UUID;
		Xp = unit.Xp;
		Level = unit.Level;
		// A Power or Health of 0 or less falls back to the source definition's base value, so the
		// source must have UnitDef set in that case.
		Power = unit.Power > 0 ? unit.Power : unit.UnitDef.BasePower;
		Health = unit.Health > 0 ? unit.Health : unit.UnitDef.BaseHealth;
		IsBoss = unit.IsBoss;
		// The id is assigned before FortifyTable is touched, so a table not yet built is created
		// from the copied definition.
		UnitDefinitionId = unit.UnitDefinitionId;
		CreatedTimeUtc = unit.CreatedTimeUtc;
		ConsumeXP = unit.ConsumeXP;
		ConsumeLevel = unit.ConsumeLevel;
		CritChance = unit.CritChance;
		FortifyTable.SetNumberOfSlotsUnlocked(unit.FortifyTable.NumberOfSlotsUnlocked);
		// The list reference is shared, so both units see the same gear list afterwards. Training
		// fields, pre-bonus values and LocallyCreated are not copied.
		GearSlots = unit.GearSlots;
		PrestigeGearUnlocked = unit.PrestigeGearUnlocked;
	}
	#endregion
	
	private void InvalidUnitDefinitionId()
	{
		Log.Warning("Unit definition ID " + UnitDefinitionId + " not found for unit " + UUID);
	}
}
