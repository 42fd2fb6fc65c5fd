/*
 * Declares protobuf-net message contracts for requests, responses, game events and rewards, with
 * two enums used as field values. The classes hold no logic: the serializer constructs them, fills
 * scalar properties through their setters and appends into the getter-only lists. Nested message
 * types such as GameEventAward are written inside their parent message. Every message class
 * implements IExtensible, so fields with tags this code does not declare are kept per instance and
 * written out again when the object is re-serialized. Optional scalars carry a
 * DefaultValueAttribute equal to their initial value, which lets the serializer skip them when
 * unchanged.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace Protos {
	#region Messages

	/// <summary>
	/// Message with no declared fields, so its encoded form has no fields of its own; any fields
	/// that arrive are kept only in the extension object below.
	/// </summary>
	[ProtoContract(Name=@"AchievementRequest")]
	[global::System.Serializable]
	
	public class AchievementRequest : IExtensible {
		/// <summary>
		/// Storage for unknown fields, created lazily by the library; it stays null until the
		/// serializer first meets a tag that no ProtoMember declares.
		/// </summary>
		private IExtension extensionObject;
		/// <summary>
		/// Explicit interface implementation, so the extension store is reachable only through
		/// IExtensible and not through the class's public surface. With createIfMissing false it
		/// can return null; with true it allocates on first use.
		/// </summary>
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	/// <summary>
	/// Request carrying a single enum field; when EventType holds its default the message encodes
	/// to zero bytes.
	/// </summary>
	[ProtoContract(Name=@"BurstlyRequest")]
	[global::System.Serializable]
	
	public class BurstlyRequest : IExtensible {

		/// <summary>
		/// Left unassigned, this field is 0, which is OPENOFFERWALL, the same value the
		/// DefaultValueAttribute names.
		/// </summary>
		private EventType _eventType;
		/// <summary>
		/// TwosComplement writes the enum's integer value as a plain varint. Because the value
		/// equals the declared default, an OPENOFFERWALL request omits tag 1 entirely, and a reader
		/// that finds no tag 1 leaves the field at 0, so both sides still agree.
		/// </summary>
		[ProtoMember(1, IsRequired=false, Name=@"event_type", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(EventType.OPENOFFERWALL)]
		public EventType EventType {
			get { return _eventType; }
			set { _eventType = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	/// <summary>
	/// Empty response contract; as with AchievementRequest, only extension data can travel in it.
	/// </summary>
	[ProtoContract(Name=@"BurstlyResponse")]
	[global::System.Serializable]
	
	public class BurstlyResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	/// <summary>
	/// Event description with display keys, a time window, award lists, banner counters and the
	/// player's standing. Tag numbers, not property names, identify fields on the wire, so
	/// renumbering a member breaks data that has already been serialized.
	/// </summary>
	[ProtoContract(Name=@"GameEvent")]
	[global::System.Serializable]
	
	public class GameEvent : IExtensible {

		/// <summary>
		/// Initialised to the same value as its DefaultValueAttribute, so an untouched Id is not
		/// written and reads back as that same initial value.
		/// </summary>
		private string _id = "";
		[ProtoMember(1, IsRequired=false, Name=@"id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string Id {
			get { return _id; }
			set { _id = value; }
		}

		private string _titleKey = "";
		[ProtoMember(2, IsRequired=false, Name=@"title_key", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string TitleKey {
			get { return _titleKey; }
			set { _titleKey = value; }
		}

		private string _descriptionKey = "";
		[ProtoMember(3, IsRequired=false, Name=@"description_key", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string DescriptionKey {
			get { return _descriptionKey; }
			set { _descriptionKey = value; }
		}

		private string _textureKey = "";
		[ProtoMember(4, IsRequired=false, Name=@"texture_key", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string TextureKey {
			get { return _textureKey; }
			set { _textureKey = value; }
		}

		/// <summary>
		/// Stored as a signed 64-bit varint; the unit of StartTime and EndTime is not fixed by this
		/// code, so callers must agree on it.
		/// </summary>
		private long _startTime;
		[ProtoMember(5, IsRequired=false, Name=@"start_time", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(long))]
		public long StartTime {
			get { return _startTime; }
			set { _startTime = value; }
		}

		private long _endTime;
		[ProtoMember(6, IsRequired=false, Name=@"end_time", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(long))]
		public long EndTime {
			get { return _endTime; }
			set { _endTime = value; }
		}

		/// <summary>
		/// Repeated fields are readonly and have no setter: deserialization appends into the
		/// existing list, and callers fill them with Add. Reading data into an instance whose list
		/// already has items keeps those items and adds the new ones after them.
		/// </summary>
		private readonly List<GameEventAward> _eventAward = new List<GameEventAward>();
		[ProtoMember(7, Name=@"event_award", DataFormat = DataFormat.Default)]
		public List<GameEventAward> EventAward {
			get { return _eventAward; }
		}

		private readonly List<BattleEnvironment> _battleEnvironment = new List<BattleEnvironment>();
		[ProtoMember(8, Name=@"battle_environment", DataFormat = DataFormat.Default)]
		public List<BattleEnvironment> BattleEnvironment {
			get { return _battleEnvironment; }
		}

		private readonly List<LoadingScreen> _loadingScreen = new List<LoadingScreen>();
		[ProtoMember(9, Name=@"loading_screen", DataFormat = DataFormat.Default)]
		public List<LoadingScreen> LoadingScreen {
			get { return _loadingScreen; }
		}

		private int _gameChangerType;
		[ProtoMember(10, IsRequired=false, Name=@"game_changer_type", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int GameChangerType {
			get { return _gameChangerType; }
			set { _gameChangerType = value; }
		}

		private string _gameChangerValue = "";
		[ProtoMember(11, IsRequired=false, Name=@"game_changer_value", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string GameChangerValue {
			get { return _gameChangerValue; }
			set { _gameChangerValue = value; }
		}

		private int _banners;
		[ProtoMember(12, IsRequired=false, Name=@"banners", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int Banners {
			get { return _banners; }
			set { _banners = value; }
		}

		private int _maxBanners;
		[ProtoMember(13, IsRequired=false, Name=@"max_banners", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int MaxBanners {
			get { return _maxBanners; }
			set { _maxBanners = value; }
		}

		/// <summary>
		/// Marked Obsolete, so any use triggers a compiler warning, but tags 14 and 15 are still
		/// read and written like any other field.
		/// </summary>
		private int _finalRank;
		[ProtoMember(14, IsRequired=false, Name=@"final_rank", DataFormat = DataFormat.TwosComplement)]
		[global::System.ObsoleteAttribute]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int FinalRank {
			get { return _finalRank; }
			set { _finalRank = value; }
		}

		private int _finalLeaderboardSize;
		[ProtoMember(15, IsRequired=false, Name=@"final_leaderboard_size", DataFormat = DataFormat.TwosComplement)]
		[global::System.ObsoleteAttribute]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int FinalLeaderboardSize {
			get { return _finalLeaderboardSize; }
			set { _finalLeaderboardSize = value; }
		}

		private bool _claimedReward;
		[ProtoMember(16, IsRequired=false, Name=@"claimed_reward", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(default(bool))]
		public bool ClaimedReward {
			get { return _claimedReward; }
			set { _claimedReward = value; }
		}

		/// <summary>
		/// Uses the same GameEventAward type as tag 7 but lives under its own tag, so the two lists
		/// never mix on the wire.
		/// </summary>
		private readonly List<GameEventAward> _rankedEventAward = new List<GameEventAward>();
		[ProtoMember(17, Name=@"ranked_event_award", DataFormat = DataFormat.Default)]
		public List<GameEventAward> RankedEventAward {
			get { return _rankedEventAward; }
		}

		private string _eventInstructionsKey = "";
		[ProtoMember(18, IsRequired=false, Name=@"event_instructions_key", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string EventInstructionsKey {
			get { return _eventInstructionsKey; }
			set { _eventInstructionsKey = value; }
		}

		/// <summary>
		/// Nested message reference; while it is null the serializer writes nothing for tag 19, and
		/// after reading data without tag 19 it stays null, so readers must check it.
		/// </summary>
		private Rank _playerRank = null;
		[ProtoMember(19, IsRequired=false, Name=@"player_rank", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public Rank PlayerRank {
			get { return _playerRank; }
			set { _playerRank = value; }
		}

		private bool _completed;
		[ProtoMember(20, IsRequired=false, Name=@"completed", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(default(bool))]
		public bool Completed {
			get { return _completed; }
			set { _completed = value; }
		}

		private int _rewardColumnsToDisplay;
		[ProtoMember(21, IsRequired=false, Name=@"reward_columns_to_display", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int RewardColumnsToDisplay {
			get { return _rewardColumnsToDisplay; }
			set { _rewardColumnsToDisplay = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	/// <summary>
	/// One reward entry: banners, an optional inventory change, rarity preview lists, XP and trophy
	/// gains, a rank and a title key.
	/// </summary>
	[ProtoContract(Name=@"GameEventAward")]
	[global::System.Serializable]
	
	public class GameEventAward : IExtensible {
		private int _banners;
		[ProtoMember(1, IsRequired=false, Name=@"banners", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int Banners {
			get { return _banners; }
			set { _banners = value; }
		}

		/// <summary>
		/// A null InventoryDelta means tag 2 is absent; when set, it is encoded as an embedded
		/// message.
		/// </summary>
		private InventoryDelta _inventoryDelta = null;
		[ProtoMember(2, IsRequired=false, Name=@"inventory_delta", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public InventoryDelta InventoryDelta {
			get { return _inventoryDelta; }
			set { _inventoryDelta = value; }
		}

		/// <summary>
		/// Not marked packed, so each integer is written with its own tag and varint. A list of 3
		/// values therefore costs 3 tag bytes plus the values, and the order of the list is kept.
		/// </summary>
		private readonly List<int> _unitRarityPreview = new List<int>();
		[ProtoMember(3, Name=@"unit_rarity_preview", DataFormat = DataFormat.TwosComplement)]
		public List<int> UnitRarityPreview {
			get { return _unitRarityPreview; }
		}

		private readonly List<int> _runeRarityPreview = new List<int>();
		[ProtoMember(4, Name=@"rune_rarity_preview", DataFormat = DataFormat.TwosComplement)]
		public List<int> RuneRarityPreview {
			get { return _runeRarityPreview; }
		}

		private int _xpGain;
		[ProtoMember(5, IsRequired=false, Name=@"xp_gain", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int XpGain {
			get { return _xpGain; }
			set { _xpGain = value; }
		}

		private int _trophyGain;
		[ProtoMember(6, IsRequired=false, Name=@"trophy_gain", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int TrophyGain {
			get { return _trophyGain; }
			set { _trophyGain = value; }
		}

		private int _rank;
		[ProtoMember(7, IsRequired=false, Name=@"rank", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int Rank {
			get { return _rank; }
			set { _rank = value; }
		}

		private string _titleKey = "";
		[ProtoMember(8, IsRequired=false, Name=@"title_key", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string TitleKey {
			get { return _titleKey; }
			set { _titleKey = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	/// <summary>
	/// Shares its tag layout with PlayerTrainedUnitEvent except for tag 2: new_unit here,
	/// target_unit there. Payloads of one type read as the other would fill the other type's tag-2
	/// property.
	/// </summary>
	[ProtoContract(Name=@"PlayerPromotedUnitEvent")]
	[global::System.Serializable]
	
	public class PlayerPromotedUnitEvent : IExtensible {
		private EventPlayer _player = null;
		[ProtoMember(1, IsRequired=false, Name=@"player", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public EventPlayer Player {
			get { return _player; }
			set { _player = value; }
		}

		/// <summary>
		/// Single unit under tag 2, while SeedUnit at tag 3 can hold any number of units, including
		/// none.
		/// </summary>
		private Unit _newUnit = null;
		[ProtoMember(2, IsRequired=false, Name=@"new_unit", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public Unit NewUnit {
			get { return _newUnit; }
			set { _newUnit = value; }
		}

		private readonly List<Unit> _seedUnit = new List<Unit>();
		[ProtoMember(3, Name=@"seed_unit", DataFormat = DataFormat.Default)]
		public List<Unit> SeedUnit {
			get { return _seedUnit; }
		}

		private long _timestamp;
		[ProtoMember(4, IsRequired=false, Name=@"timestamp", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(long))]
		public long Timestamp {
			get { return _timestamp; }
			set { _timestamp = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	/// <summary>
	/// Same player, seed-unit and timestamp tags as PlayerPromotedUnitEvent; the encoded bytes
	/// differ only in which unit is stored at tag 2.
	/// </summary>
	[ProtoContract(Name=@"PlayerTrainedUnitEvent")]
	[global::System.Serializable]
	
	public class PlayerTrainedUnitEvent : IExtensible {
		private EventPlayer _player = null;
		[ProtoMember(1, IsRequired=false, Name=@"player", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public EventPlayer Player {
			get { return _player; }
			set { _player = value; }
		}

		/// <summary>
		/// Null until set or read; a missing tag 2 leaves it null.
		/// </summary>
		private Unit _targetUnit = null;
		[ProtoMember(2, IsRequired=false, Name=@"target_unit", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public Unit TargetUnit {
			get { return _targetUnit; }
			set { _targetUnit = value; }
		}

		private readonly List<Unit> _seedUnit = new List<Unit>();
		[ProtoMember(3, Name=@"seed_unit", DataFormat = DataFormat.Default)]
		public List<Unit> SeedUnit {
			get { return _seedUnit; }
		}

		private long _timestamp;
		[ProtoMember(4, IsRequired=false, Name=@"timestamp", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(long))]
		public long Timestamp {
			get { return _timestamp; }
			set { _timestamp = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	/// <summary>
	/// Request naming a target unit and one seed unit by string id.
	/// </summary>
	[ProtoContract(Name=@"PromoteUnitRequest")]
	[global::System.Serializable]
	
	public class PromoteUnitRequest : IExtensible {

		private string _targetId = "";
		[ProtoMember(1, IsRequired=false, Name=@"target_id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string TargetId {
			get { return _targetId; }
			set { _targetId = value; }
		}

		/// <summary>
		/// Here the seed id is a single string, whereas TrainUnitRequest repeats tag 2 as a list; a
		/// TrainUnitRequest with two seed ids read as this type keeps only the last, because a
		/// non-repeated field takes the last value it sees.
		/// </summary>
		private string _seedId = "";
		[ProtoMember(2, IsRequired=false, Name=@"seed_id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string SeedId {
			get { return _seedId; }
			set { _seedId = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	/// <summary>
	/// Response with the resulting unit plus any achievements and gallery entries; empty lists
	/// write nothing.
	/// </summary>
	[ProtoContract(Name=@"PromoteUnitResponse")]
	[global::System.Serializable]
	
	public class PromoteUnitResponse : IExtensible {
		private Unit _unit = null;
		[ProtoMember(1, IsRequired=false, Name=@"unit", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public Unit Unit {
			get { return _unit; }
			set { _unit = value; }
		}

		/// <summary>
		/// Repeated nested message: each Achievement is written as its own length-prefixed tag-2
		/// entry, appended on read.
		/// </summary>
		private readonly List<Achievement> _achievement = new List<Achievement>();
		[ProtoMember(2, Name=@"achievement", DataFormat = DataFormat.Default)]
		public List<Achievement> Achievement {
			get { return _achievement; }
		}

		private readonly List<GalleryEntry> _galleryEntry = new List<GalleryEntry>();
		[ProtoMember(3, Name=@"gallery_entry", DataFormat = DataFormat.Default)]
		public List<GalleryEntry> GalleryEntry {
			get { return _galleryEntry; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	/// <summary>
	/// Request naming a target unit and any number of seed unit ids.
	/// </summary>
	[ProtoContract(Name=@"TrainUnitRequest")]
	[global::System.Serializable]
	
	public class TrainUnitRequest : IExtensible {

		private string _targetId = "";
		[ProtoMember(1, IsRequired=false, Name=@"target_id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string TargetId {
			get { return _targetId; }
			set { _targetId = value; }
		}

		/// <summary>
		/// Each string is written as a separate tag-2 entry in list order; an empty list adds
		/// nothing to the message.
		/// </summary>
		private readonly List<string> _seedId = new List<string>();
		[ProtoMember(2, Name=@"seed_id", DataFormat = DataFormat.Default)]
		public List<string> SeedId {
			get { return _seedId; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	/// <summary>
	/// Matches PromoteUnitResponse at tags 1 and 2 but has no tag 3, so gallery entries sent under
	/// tag 3 would be kept only in the extension object.
	/// </summary>
	[ProtoContract(Name=@"TrainUnitResponse")]
	[global::System.Serializable]
	
	public class TrainUnitResponse : IExtensible {
		private Unit _unit = null;
		[ProtoMember(1, IsRequired=false, Name=@"unit", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public Unit Unit {
			get { return _unit; }
			set { _unit = value; }
		}

		private readonly List<Achievement> _achievement = new List<Achievement>();
		[ProtoMember(2, Name=@"achievement", DataFormat = DataFormat.Default)]
		public List<Achievement> Achievement {
			get { return _achievement; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	#endregion

	#region Enums

	/// <summary>
	/// Enum contract whose only member has the value 0, so a default-initialised field of this type
	/// always holds OPENOFFERWALL.
	/// </summary>
	[ProtoContract(Name=@"EventType")]
	public enum EventType {
		
		
		/// <summary>
		/// The Name gives the schema spelling, while Value is what is encoded; the C# member name
		/// plays no part in the wire format.
		/// </summary>
		[ProtoEnum(Value=0, Name=@"OPEN_OFFER_WALL")]
		OPENOFFERWALL = 0,
	}

	/// <summary>
	/// No member has the value 0, so default(GameEventType) is not one of the named values; code
	/// that switches on it must handle an unnamed 0.
	/// </summary>
	[ProtoContract(Name=@"GameEventType")]
	public enum GameEventType {
		
		
		/// <summary>
		/// Encoded as varint 1; PVPEVENT at the next member is encoded as 2.
		/// </summary>
		[ProtoEnum(Value=1, Name=@"PVE_EVENT")]
		PVEEVENT = 1,
		
		[ProtoEnum(Value=2, Name=@"PVP_EVENT")]
		PVPEVENT = 2,
	}

	#endregion
	
}
