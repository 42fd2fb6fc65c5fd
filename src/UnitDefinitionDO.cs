using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// Definition data for one unit type, plus per-player gallery state (owned, fought, defeated and
/// their Newly alerts). Every setter calls Change() so the object is marked dirty.
/// </summary>
public class UnitDefinitionDO : DomainObject, ILoggable {

  /// <summary>
  /// Promotion levels are zero-based, so the first rank is 0.
  /// </summary>
  public const int PROMOTE_LEVEL_I   = 0;
  public const int PROMOTE_LEVEL_II  = 1;
  public const int PROMOTE_LEVEL_III = 2;
  public const int PROMOTE_LEVEL_IV  = 3;
  public const float GIANT_CREATURE_SCALE_FACTOR = 2.0f;
  public const float TALL_CAMERA_HEIGHT = 3.0f;

  public UnitDefinitionDO() { }

  /// Data members

  FortifyTableDO _fortifyTable;

  int _Id;                          // Numeric ID for the unit
  int _LevelChangePower;            // By how much does the power value change on level-up
  int _LevelChangeHealth;           // By how much does health value change on level-up
  FortifyTableDefinitionDO _FortifyDefinitionTable;  // Handle to the table that defines fortify levels
  string _DefaultName;              // The unit's display name
  int    _Rarity;                   // The rarity flag of the unit as defined in Rarity enum
  AbilityUnitTargetEnum _AbilityUnitTarget;      // The ability description applicable to the unit (what target is dynamically displayed in the unit ability description)
  int _Role;                        // What is the unit's role as defined in the Role enum
  string _ThumbImage;               // The unit thumbnail image without the atlas prefix (Ui/Icons)
  int _Stars;                       // The unit's star count, used together with rarity to pick the frame
  string _FrameImage;               // The unit frame (border) image according to rarity
  string _UnitPrefab;               // Name of the unit model's prefab
  string _FactionPrefab;            // Name of the unit's faction prefab
  string _BasePrefab;               // Name of the unit's base prefab
  int _PromotionLevel;              // Numeric value that identifies the promotion level
  int _MaxPromotionLevel;           // What is the max promotion level
  int _PromoteTo;                   // Specifies the unit to promote to
  int _PromoteGroup;                // An identifier for units of types that promote into each other (used to enumerate paths)
  int _MaxLevel;                    // What is the level cap for this unit
  int _BaseHealth;                  // Unit's base health per definition
  int _BasePower;                   // Unit's base power (damage) per definition
  float _consumeXpWorthMultiplier;
  int _consumePriority;             // What is the priority of the unit when considered for consumption
  int _MaxTrainingLevel;            // How high can the unit be trained
  int _TrainingXpWorth;             // Xp worth of the unit when used for training
  int _numGearSlots;                // How many slots available to a unit of this type for equipping gear
  string _AbilityKey;               // The key prefix of the dictionary strings for the unit's special ability
  string _TargetWeightDescriptionKey;  // The key to the dictionary string describing the unit's weight when selecting targets
  string _EquippedRuneDescriptionKey;  // The key to the dictionary string describing the unit's equipped Rune effect
  string _LoreKey;                  // The key to the dictionary string describing the unit's physical description and lore
  bool _Giant;                      // Is the unit a giant creature
  bool _noGear;                     // Force set to mark no gear allowed
  bool _hasPrestigeSlot;            // special slot
  Protos.Initiative _Initiative;    // The unit's initiative
  List<string> _Groups = new List<string>();      // What type of character this is
  List<string> _Specialties = new List<string>(); // The unit's specialties
  UnitFactionDO _Faction;           // The faction this unit group is part of
  float _FactionFormationBonus;     // The formation bonus of the Faction
  bool _Obtainable;                 // can this unit be obtained via summon or otherwise
  long _ObtainableTime;				// This is the time we should not treat the unit as Obtainable before Now > ObtainableTime
  bool _Owned;                      // whether the unit is already in player's squad
  bool _Fought;                     // whether the unit was a possible opponent in at least one battle
  bool _Defeated;                   // whether the unit was ever killed
  bool _NewlyOwned;                 // whether the unit is newly owned
  bool _NewlyFought;                // whether the unit is newly fought
  bool _NewlyDefeated;              // whether the unit is newly defeated
  XpTableDO _levelTable;            // The unit-specific level table
  XpTableDO _consumeLevelTable;     // The table defining the consume xp values
  ConsumeProgressionTableDO _consumeProgressionTable; // Consume progression table
  string _statCardHeader = string.Empty;          // An override of the unit's stat card header;  empty in general
  string _consumeGroup = string.Empty;            // String identifier of a consume group this unit belongs to (empty if none)
  List<string> _tags = new List<string>();        // A list of keys for different tags that can be assigned to units
  string _evoUpgradeId = string.Empty;  // The id of the evo upgrade for this unit

  // Targeted write properties with dirty marking

  public int Id {
    get { return _Id; }
    set { _Id = value; Change(); }
  }

  public int PowerChangePerLevel {
    get { return _LevelChangePower; }
    set { _LevelChangePower = value; Change(); }
  }

  public int HealthChangePerLevel {
    get { return _LevelChangeHealth; }
    set { _LevelChangeHealth = value; Change(); }
  }

  /// <summary>
  /// Level 1 has the base value, so the growth is applied MaxLevel - 1 times. With a base of 100, a
  /// gain of 5 per level and a cap of 10, this gives 100 + 9 * 5 = 145.
  /// </summary>
  public int HealthAtMaxLevel {
    get { return BaseHealth + (MaxLevel - 1) * HealthChangePerLevel; }
  }

  public int PowerAtMaxLevel {
    get { return BasePower + (MaxLevel - 1) * PowerChangePerLevel; }
  }

  /// <summary>
  /// Returns -1 when no fortify table has been built, so callers must treat -1 as "unknown" rather
  /// than as a bonus.
  /// </summary>
  public int MaxFortifyHealthBonus {
    get {
      if (_fortifyTable == null) {
        this.LogError("Attempting to query max fortify power bonus without assigning a FortifyTableDefinition first");
        return -1;
      }

      return _fortifyTable.CalculateBonusHealthMax();
    }
  }

  public int MaxFortifyPowerBonus {
    get {
      if (_fortifyTable == null) {
        this.LogError("Attempting to query max fortify power bonus without assigning a FortifyTableDefinition first");
        return -1;
      }

      return _fortifyTable.CalculateBonusPowerMax();
    }
  }

  /// <summary>
  /// Every assignment rebuilds the per-unit fortify table from this unit.
  /// </summary>
  public FortifyTableDefinitionDO FortifyDefinitionTable {
    get { return _FortifyDefinitionTable; }
    set {
      _FortifyDefinitionTable = value;
      _fortifyTable = FortifyDefinitionTable.CreateTable(this);
      Change();
    }
  }

  public string DefaultName {
    get { return _DefaultName; }
    set { _DefaultName = value; Change(); }
  }

  public int Rarity {
    get { return _Rarity; }
    set {
      _Rarity = value;
      // Invalidates the cached frame, which depends on both rarity and stars.
      _FrameImage = null;  // clear the cached frame value so the new one will be returned
      Change();
    }
  }

  public AbilityUnitTargetEnum AbilityUnitTarget {
    get { return _AbilityUnitTarget; }
    set { _AbilityUnitTarget = value; Change(); }
  }

  public int Role {
    get { return _Role; }
    set { _Role = value; Change(); }
  }

  public string ThumbImage {
    get { return _ThumbImage; }
    set { _ThumbImage = value; Change(); }
  }

  public int Stars {
    get { return _Stars; }
    set {
      _Stars = value;
      _FrameImage = null;  // clear the cached frame value so the new one will be returned
      Change();
    }
  }

  /// <summary>
  /// Lazily resolved from rarity and stars, and cached until either of them is set again. Null
  /// means not yet resolved.
  /// </summary>
  public string FrameImage {
    get {
      if (_FrameImage == null) {
        // we don't have the frame name cached, let's fetch it from RarityUtils
        _FrameImage = RarityUtils.GetUnitRarityFrame((RarityEnum)this._Rarity, this._Stars);
      }
      return _FrameImage;
    }
  }

  public string UnitPrefab {
    get { return _UnitPrefab; }
    set { _UnitPrefab = value; Change(); }
  }

  public string FactionPrefab {
    get { return _FactionPrefab; }
    set { _FactionPrefab = value; Change(); }
  }

  public string BasePrefab {
    get { return _BasePrefab; }
    set { _BasePrefab = value; Change(); }
  }

  public int PromotionLevel {
    get { return _PromotionLevel; }
    set { _PromotionLevel = value; Change(); }
  }

  public int MaxPromotionLevel {
    get { return _MaxPromotionLevel; }
    set { _MaxPromotionLevel = value; Change(); }
  }

  public int PromoteTo {
    get { return _PromoteTo; }
    set { _PromoteTo = value; Change(); }
  }

  public int PromoteGroup {
    get { return _PromoteGroup; }
    set { _PromoteGroup = value; Change(); }
  }

  public int MaxLevel {
    get { return _MaxLevel; }
    set { _MaxLevel = value; Change(); }
  }

  public int BaseHealth {
    get { return _BaseHealth; }
    set { _BaseHealth = value; Change(); }
  }

  public int BasePower {
    get { return _BasePower; }
    set { _BasePower = value; Change(); }
  }

  public int MaxTrainingLevel {
    get { return _MaxTrainingLevel; }
    set { _MaxTrainingLevel = value; Change(); }
  }

  public int TrainingXpWorth {
    get { return _TrainingXpWorth; }
    set { _TrainingXpWorth = value; Change(); }
  }

  public string AbilityKey {
    get { return _AbilityKey; }
    set { _AbilityKey = value; Change(); }
  }

  /// <summary>
  /// The derived keys append a suffix to AbilityKey, so an AbilityKey of "X" gives "X_DESCRIPTION"
  /// and "X_NAME".
  /// </summary>
  public string AbilityDescriptionKey {
    get { return _AbilityKey + "_DESCRIPTION"; }
  }

  public string AbilityNameKey {
    get { return _AbilityKey + "_NAME"; }
  }

  public string TargetWeightDescriptionKey {
    get { return _TargetWeightDescriptionKey; }
    set { _TargetWeightDescriptionKey = value; Change(); }
  }

  public string EquippedRuneDescriptionKey {
    get { return _EquippedRuneDescriptionKey; }
    set { _EquippedRuneDescriptionKey = value; Change(); }
  }

  public string LoreKey {
    get { return _LoreKey; }
    set { _LoreKey = value; Change(); }
  }

  public bool Giant {
    get { return _Giant; }
    set { _Giant = value; Change(); }
  }

  public Protos.Initiative Initiative {
    get { return _Initiative; }
    set { _Initiative = value; Change(); }
  }

  public UnitFactionDO Faction {
    get { return _Faction; }
    set { _Faction = value; Change(); }
  }

  public float FactionFormationBonus {
    get { return _FactionFormationBonus; }
    set { _FactionFormationBonus = value; Change(); }
  }

  /// <summary>
  /// Only replacing the list calls Change(). Adding to or removing from the returned list in place
  /// does not mark this object dirty, and the same holds for Specialties and Tags.
  /// </summary>
  public List<string> Groups {
    get { return _Groups; }
    set { _Groups = value; Change(); }
  }

  public List<string> Specialties {
    get { return _Specialties; }
    set { _Specialties = value; Change(); }
  }

  /// <summary>
  /// The stored flag is reported only once the server-adjusted time has reached ObtainableTime;
  /// before that the getter always returns false. The setter stores the raw flag and does not look
  /// at the time.
  /// </summary>
  public bool Obtainable {
    get {
      // Falls back to the injected Domain when this object has none assigned.
      Domain domain = _domain ?? Injector.Instance.Get<Domain>();
      return (domain.DeviceInfo.ServerAdjustedCurrentTime >= _ObtainableTime) ? _Obtainable : false;

    }
    set {
      _Obtainable = value;
      Change();
    }
  }

  public long ObtainableTime {
    get { return _ObtainableTime; }
    set { _ObtainableTime = value; Change(); }
  }

  public bool Owned {
    get { return _Owned; }
    set { _Owned = value; Change(); }
  }

  public bool Fought {
    get { return _Fought; }
    set { _Fought = value; Change(); }
  }

  public bool Defeated {
    get { return _Defeated; }
    set { _Defeated = value; Change(); }
  }

  public bool NewlyOwned {
    get { return _NewlyOwned; }
    set { _NewlyOwned = value; Change(); }
  }

  public bool NewlyFought {
    get { return _NewlyFought; }
    set { _NewlyFought = value; Change(); }
  }

  public bool NewlyDefeated {
    get { return _NewlyDefeated; }
    set { _NewlyDefeated = value; Change(); }
  }

  public XpTableDO LevelTable {
    get { return _levelTable; }
    set { _levelTable = value; Change(); }
  }

  public XpTableDO ConsumeLevelTable {
    get { return _consumeLevelTable; }
    set { _consumeLevelTable = value; Change(); }
  }

  public ConsumeProgressionTableDO ConsumeProgressionTable {
    get { return _consumeProgressionTable; }
    set { _consumeProgressionTable = value; Change(); }
  }

  public float ConsumeXpWorthMultiplier {
    get { return _consumeXpWorthMultiplier; }
    set { _consumeXpWorthMultiplier = value; Change(); }
  }

  public string StatCardHeader {
    get { return _statCardHeader; }
    set { _statCardHeader = value; Change(); }
  }

  public string ConsumeGroup {
    get { return _consumeGroup; }
    set { _consumeGroup = value; Change(); }
  }

  public int ConsumePriority {
    get { return _consumePriority; }
    set { _consumePriority = value; Change(); }
  }

  /// <summary>
  /// The getter adds one for the prestige slot but the setter stores only the base count. With 3
  /// slots and a prestige slot the getter returns 4, and writing that 4 back would make it return
  /// 5.
  /// </summary>
  public int NumGearSlots {
    get {
      return _numGearSlots + (_hasPrestigeSlot ? 1 : 0);
    }
    set { _numGearSlots = value; Change(); }
  }

  public List<string> Tags {
    get { return _tags; }
    set { _tags = value; Change(); }
  }

  public string EvoUpgradeId {
    get { return _evoUpgradeId; }
    set { _evoUpgradeId = value; Change(); }
  }

  public bool NoGear {
    get { return _noGear; }
    set { _noGear = value; Change(); }
  }

  public bool HasPrestigeSlot {
    get { return _hasPrestigeSlot; }
    set { _hasPrestigeSlot = value; Change(); }
  }

  /// <summary>
  /// Compares the stored flags with the entry before overwriting them, so the owned, fought and
  /// defeated assignments at the end must stay last. When initialValue is true the flags are copied
  /// without raising any Newly flag or touching the badge count.
  /// </summary>
  public void ProcessGalleryEntry(Protos.GalleryEntry galleryEntry, bool initialValue) {
    if (!initialValue) {
      bool setClearGalleryAlert = false;

      if (!this.Owned && galleryEntry.Owned) {
        this.NewlyOwned = true;
        setClearGalleryAlert = true;
      }

      // Fought and defeated are checked across the whole promotion group, so a unit counts as
      // already seen if any unit it promotes to or from was fought or defeated.
      if (!this.FoughtInPromotionGroup() && galleryEntry.Fought) {
        this.NewlyFought = true;
        setClearGalleryAlert = true;
      }

      if (!this.DefeatedInPromotionGroup() && galleryEntry.Defeated) {
        this.NewlyDefeated = true;
        setClearGalleryAlert = true;
      }

      // The badge count goes up by one per entry, even when several Newly flags were raised at
      // once.
      if (setClearGalleryAlert) {
        Domain domain = _domain ?? Injector.Instance.Get<Domain>();
        // signal the gallery badge counter to update with the presence of new alert
        domain.UnitDefinitions.GalleryBadgeCount = domain.UnitDefinitions.GalleryBadgeCount + 1;
      }
    }

    this.Owned = galleryEntry.Owned;
    this.Fought = galleryEntry.Fought;
    this.Defeated = galleryEntry.Defeated;
  }

  /// <summary>
  /// The current value is read before clearing, because the badge is only released when this call
  /// actually clears the flag.
  /// </summary>
  public void ClearNewlyOwnedFlag() {
    bool currentNewlyOwned = this.NewlyOwned;

    this.NewlyOwned = false;

    // The count is only lowered when no other Newly flag is still set on this unit. This mirrors
    // the single increment per entry, and the badge stays counted while a fought or defeated alert
    // is pending.
    if (currentNewlyOwned && !this.NewlyFought && !this.NewlyDefeated) {
      Domain domain = _domain ?? Injector.Instance.Get<Domain>();
      if (domain.UnitDefinitions.GalleryBadgeCount > 0) {
        domain.UnitDefinitions.GalleryBadgeCount--;
      }
      else {
        this.LogWarning("We cleared the Newly Owned flag for unit " + this.DefaultName + " and expected to be able to decrement the gallery badge count flag, but we had a count of 0");
      }
    }
  } 

  /// <summary>
  /// Resolves the Domain through the Injector even when _domain is set.
  /// </summary>
  bool FoughtInPromotionGroup() {
    List<UnitDefinitionDO> promotionUnitsList = Injector.Instance.Get<Domain>().UnitDefinitions.GetUnitsForPromotionGroup(PromoteGroup, true);
    foreach (UnitDefinitionDO unit in promotionUnitsList) {
      if (unit.Fought)
        return true;
    }

    return false;
  }

  bool DefeatedInPromotionGroup() {
    List<UnitDefinitionDO> promotionUnitsList = Injector.Instance.Get<Domain>().UnitDefinitions.GetUnitsForPromotionGroup(PromoteGroup, true);
    foreach (UnitDefinitionDO unit in promotionUnitsList) {
      if (unit.Defeated)
        return true;
    }

    return false;
  }

  /// <summary>
  /// MemberwiseClone copies references, so the copy shares its Groups, Specialties, Tags, tables
  /// and Faction with the original.
  /// </summary>
  public UnitDefinitionDO ShallowCopy() {
    return (UnitDefinitionDO)this.MemberwiseClone();
  }
}
