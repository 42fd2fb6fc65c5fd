#pragma warning disable CS1591, CS0612, CS3021, CS8981
namespace Protos
{

    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"Unit")]
    public class Unit : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Empty by default and omitted on the wire when empty; nothing here checks that ids are
        /// unique or non-empty.
        /// </summary>
        private string _id = "";

        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"id")]
        [global::System.ComponentModel.DefaultValue("")]
        public string Id
        {
            get => _id;
            set => _id = value;
        }

        private int _definitionId;

        /// <summary>
        /// Plain varint int: non-negative values are compact, but a negative one would take ten
        /// bytes, since no ZigZag format is set here as it is in Target.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"definition_id")]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int DefinitionId
        {
            get => _definitionId;
            set => _definitionId = value;
        }

        /// <summary>
        /// Xp and Level are stored independently; no code here recomputes one from the other, so a
        /// writer must update both together.
        /// </summary>
        private int _xp;

        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"xp")]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int Xp
        {
            get => _xp;
            set => _xp = value;
        }

        private int _level;

        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"level")]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int Level
        {
            get => _level;
            set => _level = value;
        }

        /// <summary>
        /// UnitBattleData carries its own Power, Health and MaxHealth, and nothing in these files
        /// copies values between the two classes.
        /// </summary>
        private int _power;

        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"power")]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int Power
        {
            get => _power;
            set => _power = value;
        }

        private int _health;

        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"health")]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int Health
        {
            get => _health;
            set => _health = value;
        }

        private int _currentLevelXp;

        /// <summary>
        /// Obsolete only raises compile-time warnings for code that uses the property; tag 7 is
        /// still read and written, so a peer sending it still fills this value.
        /// </summary>
        [global::System.Obsolete]
        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"current_level_xp")]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int CurrentLevelXp
        {
            get => _currentLevelXp;
            set => _currentLevelXp = value;
        }

        private int _nextLevelXp;

        [global::System.Obsolete]
        [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"next_level_xp")]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int NextLevelXp
        {
            get => _nextLevelXp;
            set => _nextLevelXp = value;
        }

        private int _trainingXp;

        [global::System.Obsolete]
        [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name=@"training_xp")]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int TrainingXp
        {
            get => _trainingXp;
            set => _trainingXp = value;
        }

        private int _trainingLevel;

        [global::System.Obsolete]
        [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name=@"training_level")]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int TrainingLevel
        {
            get => _trainingLevel;
            set => _trainingLevel = value;
        }

        private int _trainingCurrentLevelXp;

        [global::System.Obsolete]
        [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name=@"training_current_level_xp")]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int TrainingCurrentLevelXp
        {
            get => _trainingCurrentLevelXp;
            set => _trainingCurrentLevelXp = value;
        }

        private int _trainingNextLevelXp;

        [global::System.Obsolete]
        [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name=@"training_next_level_xp")]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int TrainingNextLevelXp
        {
            get => _trainingNextLevelXp;
            set => _trainingNextLevelXp = value;
        }

        private int _battleMaxHealth;

        [global::System.Obsolete]
        [global::ProtoBuf.ProtoMember(13, IsRequired = false, Name=@"battle_max_health")]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int BattleMaxHealth
        {
            get => _battleMaxHealth;
            set => _battleMaxHealth = value;
        }

        /// <summary>
        /// Written as a one-byte varint only when true, because false matches the DefaultValue.
        /// </summary>
        private bool _isBoss;

        [global::ProtoBuf.ProtoMember(14, IsRequired = false, Name=@"is_boss")]
        [global::System.ComponentModel.DefaultValue(default(bool))]
        public bool IsBoss
        {
            get => _isBoss;
            set => _isBoss = value;
        }

        private int _preBonusXp;

        /// <summary>
        /// Tags 15 to 18, like 7 to 13, stay mapped though Obsolete; giving one of these numbers to
        /// a new field would make existing data decode into it.
        /// </summary>
        [global::System.Obsolete]
        [global::ProtoBuf.ProtoMember(15, IsRequired = false, Name=@"pre_bonus_xp")]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int PreBonusXp
        {
            get => _preBonusXp;
            set => _preBonusXp = value;
        }

        private int _preBonusLevel;

        [global::System.Obsolete]
        [global::ProtoBuf.ProtoMember(16, IsRequired = false, Name=@"pre_bonus_level")]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int PreBonusLevel
        {
            get => _preBonusLevel;
            set => _preBonusLevel = value;
        }

        private int _preBonusCurrentLevelXp;

        [global::System.Obsolete]
        [global::ProtoBuf.ProtoMember(17, IsRequired = false, Name=@"pre_bonus_current_level_xp")]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int PreBonusCurrentLevelXp
        {
            get => _preBonusCurrentLevelXp;
            set => _preBonusCurrentLevelXp = value;
        }

        private int _preBonusNextLevelXp;

        [global::System.Obsolete]
        [global::ProtoBuf.ProtoMember(18, IsRequired = false, Name=@"pre_bonus_next_level_xp")]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int PreBonusNextLevelXp
        {
            get => _preBonusNextLevelXp;
            set => _preBonusNextLevelXp = value;
        }

        /// <summary>
        /// A 64-bit value written as a plain varint; 0 equals the default, so an absent field reads
        /// as 0, and nothing here defines its unit.
        /// </summary>
        private long _createdTimeUtc;

        [global::ProtoBuf.ProtoMember(19, IsRequired = false, Name=@"created_time_utc")]
        [global::System.ComponentModel.DefaultValue(default(long))]
        public long CreatedTimeUtc
        {
            get => _createdTimeUtc;
            set => _createdTimeUtc = value;
        }

        /// <summary>
        /// ConsumeXp and ConsumeLevel use their own tags and are neither derived from nor kept in
        /// step with Xp and Level by this class.
        /// </summary>
        private int _consumeXp;

        [global::ProtoBuf.ProtoMember(20, IsRequired = false, Name=@"consume_xp")]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int ConsumeXp
        {
            get => _consumeXp;
            set => _consumeXp = value;
        }

        private int _consumeLevel;

        [global::ProtoBuf.ProtoMember(21, IsRequired = false, Name=@"consume_level")]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int ConsumeLevel
        {
            get => _consumeLevel;
            set => _consumeLevel = value;
        }

        /// <summary>
        /// No clamping: any int, including values above 100 or below 0, is stored and sent as
        /// given.
        /// </summary>
        private int _critChance;

        [global::ProtoBuf.ProtoMember(22, IsRequired = false, Name=@"crit_chance")]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int CritChance
        {
            get => _critChance;
            set => _critChance = value;
        }

        /// <summary>
        /// Kept apart from FortifySlot's Count; nothing here ties this number to the list's length,
        /// so either can change without the other.
        /// </summary>
        private int _fortificationSlotsUnlocked;

        [global::ProtoBuf.ProtoMember(23, IsRequired = false, Name=@"fortification_slots_unlocked")]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int FortificationSlotsUnlocked
        {
            get => _fortificationSlotsUnlocked;
            set => _fortificationSlotsUnlocked = value;
        }

        /// <summary>
        /// Readonly and initialized here, so the list is never null; deserializing into an existing
        /// Unit appends the incoming entries to whatever it already holds.
        /// </summary>
        private readonly global::System.Collections.Generic.List<FortifySlot> _fortifySlot = new global::System.Collections.Generic.List<FortifySlot>();

        [global::ProtoBuf.ProtoMember(24, Name=@"fortifySlot")]
        public global::System.Collections.Generic.List<FortifySlot> FortifySlot => _fortifySlot;

        private readonly global::System.Collections.Generic.List<Gear> _gearSlot = new global::System.Collections.Generic.List<Gear>();

        /// <summary>
        /// One entry per gear slot in slot order; an entry with no gear_def_id is an empty slot.
        /// </summary>
        [global::ProtoBuf.ProtoMember(25, Name=@"gear_slot")]
        public global::System.Collections.Generic.List<Gear> GearSlot => _gearSlot;

        /// <summary>
        /// A reader whose contract lacks tag 26 keeps it as an unknown field in its extension
        /// object, so it survives a round trip there.
        /// </summary>
        private bool _prestigeGearUnlocked;

        [global::ProtoBuf.ProtoMember(26, IsRequired = false, Name=@"prestige_gear_unlocked")]
        [global::System.ComponentModel.DefaultValue(default(bool))]
        public bool PrestigeGearUnlocked
        {
            get => _prestigeGearUnlocked;
            set => _prestigeGearUnlocked = value;
        }

        /// <summary>
        /// Created lazily by Extensible.GetExtensionObject only when asked with createIfMissing
        /// true; it holds fields whose tags this class does not map, such as any beyond 26, so they
        /// are written back out.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

}

#pragma warning restore CS1591, CS0612, CS3021, CS8981
