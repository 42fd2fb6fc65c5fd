using System;
using System.Collections.Generic;
using ProtoBuf;

namespace Protos {
	[ProtoContract(Name=@"AcceptEncoding")]
	public enum AcceptEncoding {
		[ProtoEnum(Value=0, Name=@"IDENTITY")]
		IDENTITY = 0,
		[ProtoEnum(Value=1, Name=@"GZIP")]
		GZIP = 1,
	}

	/// <summary>
	/// protobuf-net writes an IsRequired=false member only when its value differs from its
	/// DefaultValue. A field set to its default and a field never set look the same to the reader,
	/// which is left with the field's initial value.
	/// </summary>
	[ProtoContract(Name=@"AcceptJoinRequest")]
	[global::System.Serializable]
	public class AcceptJoinRequest : IExtensible {
		private string _playerId = "";
		/// <summary>
		/// 1 is the wire tag. The field is known on the wire by this number, not by the property or
		/// Name. Renaming the property changes nothing on the wire, but changing or reusing a
		/// number makes old and new messages read each other's fields wrongly.
		/// </summary>
		[ProtoMember(1, IsRequired=false, Name=@"player_id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string PlayerId {
			get { return _playerId; }
			set { _playerId = value; }
		}

		/// <summary>
		/// This holds fields read from the wire whose tags this class does not declare, so they are
		/// written back out if the object is serialized again. It stays null until
		/// GetExtensionObject is called with createIfMissing true.
		/// </summary>
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"AcceptJoinResponse")]
	[global::System.Serializable]
	public class AcceptJoinResponse : IExtensible {
		/// <summary>
		/// SUCCESS is 0 and the default, so it is never written. A reply with no response_code
		/// reads as SUCCESS, and only failure codes appear on the wire.
		/// </summary>
		private GuildResponseCode _responseCode;
		[ProtoMember(1, IsRequired=false, Name=@"response_code", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(GuildResponseCode.SUCCESS)]
		public GuildResponseCode ResponseCode {
			get { return _responseCode; }
			set { _responseCode = value; }
		}

		/// <summary>
		/// null is the default and is not written. A reply without guild_data reads back with null
		/// here, so the property must be checked before use.
		/// </summary>
		private GuildData _guildData = null;
		[ProtoMember(2, IsRequired=false, Name=@"guild_data", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public GuildData GuildData {
			get { return _guildData; }
			set { _guildData = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"Achievement")]
	[global::System.Serializable]
	public class Achievement : IExtensible {
		private string _id = "";
		[ProtoMember(1, IsRequired=false, Name=@"id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string Id {
			get { return _id; }
			set { _id = value; }
		}

		private InventoryDelta _award = null;
		[ProtoMember(2, IsRequired=false, Name=@"award", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public InventoryDelta Award {
			get { return _award; }
			set { _award = value; }
		}

		private bool _achieved;
		[ProtoMember(3, IsRequired=false, Name=@"achieved", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(default(bool))]
		public bool Achieved {
			get { return _achieved; }
			set { _achieved = value; }
		}

		private long _progress;
		[ProtoMember(4, IsRequired=false, Name=@"progress", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(long))]
		public long Progress {
			get { return _progress; }
			set { _progress = value; }
		}

		private long _progressDelta;
		[ProtoMember(5, IsRequired=false, Name=@"progress_delta", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(long))]
		public long ProgressDelta {
			get { return _progressDelta; }
			set { _progressDelta = value; }
		}

		private long _completionQuantity;
		[ProtoMember(6, IsRequired=false, Name=@"completion_quantity", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(long))]
		public long CompletionQuantity {
			get { return _completionQuantity; }
			set { _completionQuantity = value; }
		}

		private int _missionOrder;
		[ProtoMember(7, IsRequired=false, Name=@"mission_order", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int MissionOrder {
			get { return _missionOrder; }
			set { _missionOrder = value; }
		}

		private int _order;
		[ProtoMember(8, IsRequired=false, Name=@"order", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int Order {
			get { return _order; }
			set { _order = value; }
		}

		private bool _claimed;
		[ProtoMember(9, IsRequired=false, Name=@"claimed", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(default(bool))]
		public bool Claimed {
			get { return _claimed; }
			set { _claimed = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	/// <summary>
	/// This class has no members. It serializes to zero bytes, and any fields received for it are
	/// kept only in the extension object.
	/// </summary>
	[ProtoContract(Name=@"AchievementEvent")]
	[global::System.Serializable]
	public class AchievementEvent : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"AchievementResponse")]
	[global::System.Serializable]
	public class AchievementResponse : IExtensible {
		/// <summary>
		/// The list is read-only with no setter, so protobuf-net fills it with Add on read and it
		/// is never null. Reading into an instance that already has entries appends to them instead
		/// of replacing them. An empty list writes nothing, so empty and absent read alike.
		/// </summary>
		private readonly List<Achievement> _achievement = new List<Achievement>();
		/// <summary>
		/// There is no IsPacked, so each element is written as its own tag-1 field, in list order.
		/// </summary>
		[ProtoMember(1, Name=@"achievement", DataFormat = DataFormat.Default)]
		public List<Achievement> Achievement {
			get { return _achievement; }
		}

		private readonly List<GalleryEntry> _galleryEntry = new List<GalleryEntry>();
		[ProtoMember(2, Name=@"gallery_entry", DataFormat = DataFormat.Default)]
		public List<GalleryEntry> GalleryEntry {
			get { return _galleryEntry; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"Ally")]
	[global::System.Serializable]
	public class Ally : IExtensible {
		private string _allyId = "";
		[ProtoMember(1, IsRequired=false, Name=@"ally_id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string AllyId {
			get { return _allyId; }
			set { _allyId = value; }
		}

		private string _allyName = "";
		[ProtoMember(2, IsRequired=false, Name=@"ally_name", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string AllyName {
			get { return _allyName; }
			set { _allyName = value; }
		}

		/// <summary>
		/// ALLIED is 0 and the default, so an ally with no status reads as ALLIED. Only the request
		/// states are written.
		/// </summary>
		private AllyStatus _allyStatus;
		[ProtoMember(3, IsRequired=false, Name=@"ally_status", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(AllyStatus.ALLIED)]
		public AllyStatus AllyStatus {
			get { return _allyStatus; }
			set { _allyStatus = value; }
		}

		private int _trophyCount;
		[ProtoMember(4, IsRequired=false, Name=@"trophy_count", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int TrophyCount {
			get { return _trophyCount; }
			set { _trophyCount = value; }
		}

		private long _allyCode;
		[ProtoMember(5, IsRequired=false, Name=@"ally_code", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(long))]
		public long AllyCode {
			get { return _allyCode; }
			set { _allyCode = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"AllyChangeRequest")]
	[global::System.Serializable]
	public class AllyChangeRequest : IExtensible {
		private string _allyId = "";
		[ProtoMember(1, IsRequired=false, Name=@"ally_id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string AllyId {
			get { return _allyId; }
			set { _allyId = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"AllyChangeResponse")]
	[global::System.Serializable]
	public class AllyChangeResponse : IExtensible {
		private Ally _ally = null;
		[ProtoMember(1, IsRequired=false, Name=@"ally", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public Ally Ally {
			get { return _ally; }
			set { _ally = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"AllyList")]
	[global::System.Serializable]
	public class AllyList : IExtensible {
		private readonly List<Ally> _ally = new List<Ally>();
		[ProtoMember(1, Name=@"ally", DataFormat = DataFormat.Default)]
		public List<Ally> Ally {
			get { return _ally; }
		}

		private int _maxSize;
		[ProtoMember(2, IsRequired=false, Name=@"max_size", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int MaxSize {
			get { return _maxSize; }
			set { _maxSize = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"AllyListRequest")]
	[global::System.Serializable]
	public class AllyListRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"AllyListResponse")]
	[global::System.Serializable]
	public class AllyListResponse : IExtensible {
		private AllyList _allyList = null;
		[ProtoMember(1, IsRequired=false, Name=@"ally_list", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public AllyList AllyList {
			get { return _allyList; }
			set { _allyList = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"AllyStatus")]
	public enum AllyStatus {
		[ProtoEnum(Value=0, Name=@"ALLIED")]
		ALLIED = 0,
		[ProtoEnum(Value=1, Name=@"REQUEST_SENT")]
		REQUEST_SENT = 1,
		[ProtoEnum(Value=2, Name=@"REQUEST_RECEIVED")]
		REQUEST_RECEIVED = 2,
		[ProtoEnum(Value=3, Name=@"REQUEST_EXPIRED")]
		REQUEST_EXPIRED = 3,
	}

	[ProtoContract(Name=@"ApplyRunesRequest")]
	[global::System.Serializable]
	public class ApplyRunesRequest : IExtensible {
		/// <summary>
		/// Rune and RuneToDelete are separate lists under tags 1 and 3. The same rune may be listed
		/// in both, and nothing here stops that.
		/// </summary>
		private readonly List<Rune> _rune = new List<Rune>();
		[ProtoMember(1, Name=@"rune", DataFormat = DataFormat.Default)]
		public List<Rune> Rune {
			get { return _rune; }
		}

		private int _squadIndex;
		[ProtoMember(2, IsRequired=false, Name=@"squad_index", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int SquadIndex {
			get { return _squadIndex; }
			set { _squadIndex = value; }
		}

		private readonly List<Rune> _runeToDelete = new List<Rune>();
		[ProtoMember(3, Name=@"rune_to_delete", DataFormat = DataFormat.Default)]
		public List<Rune> RuneToDelete {
			get { return _runeToDelete; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"ApplyRunesResponse")]
	[global::System.Serializable]
	public class ApplyRunesResponse : IExtensible {
		private readonly List<Rune> _rune = new List<Rune>();
		[ProtoMember(1, Name=@"rune", DataFormat = DataFormat.Default)]
		public List<Rune> Rune {
			get { return _rune; }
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

	[ProtoContract(Name=@"ArchetypeDef")]
	[global::System.Serializable]
	public class ArchetypeDef : IExtensible {
		private string _id = "";
		[ProtoMember(1, IsRequired=false, Name=@"id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string Id {
			get { return _id; }
			set { _id = value; }
		}

		private readonly List<ArchetypeSlot> _slot = new List<ArchetypeSlot>();
		[ProtoMember(2, Name=@"slot", DataFormat = DataFormat.Default)]
		public List<ArchetypeSlot> Slot {
			get { return _slot; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"ArchetypeSlot")]
	[global::System.Serializable]
	public class ArchetypeSlot : IExtensible {
		private int _targetAttribute;
		[ProtoMember(1, IsRequired=false, Name=@"target_attribute", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int TargetAttribute {
			get { return _targetAttribute; }
			set { _targetAttribute = value; }
		}

		/// <summary>
		/// A float with DataFormat.Default is a fixed 32-bit field, always four bytes when present.
		/// 0 is the default and is not written.
		/// </summary>
		private float _value;
		[ProtoMember(2, IsRequired=false, Name=@"value", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(default(float))]
		public float Value {
			get { return _value; }
			set { _value = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"AssignGearRequest")]
	[global::System.Serializable]
	public class AssignGearRequest : IExtensible {
		private string _unitId = "";
		[ProtoMember(1, IsRequired=false, Name=@"unit_id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string UnitId {
			get { return _unitId; }
			set { _unitId = value; }
		}

		private string _gearId = "";
		[ProtoMember(2, IsRequired=false, Name=@"gear_id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string GearId {
			get { return _gearId; }
			set { _gearId = value; }
		}

		private int _unitGearSlot;
		[ProtoMember(3, IsRequired=false, Name=@"unit_gear_slot", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int UnitGearSlot {
			get { return _unitGearSlot; }
			set { _unitGearSlot = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"AssignGearResponse")]
	[global::System.Serializable]
	public class AssignGearResponse : IExtensible {
		/// <summary>
		/// The field has no initializer, so a reply without response_code reads back as the zero
		/// value of GearResponseCode, not as the DefaultValue. The two agree only if
		/// RESPONSE_SUCCESS is 0. A value equal to RESPONSE_SUCCESS is never written.
		/// </summary>
		private global::GearResponseCode _responseCode;
		[ProtoMember(1, IsRequired=false, Name=@"response_code", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(global::GearResponseCode.RESPONSE_SUCCESS)]
		public global::GearResponseCode ResponseCode {
			get { return _responseCode; }
			set { _responseCode = value; }
		}

		private Unit _unit = null;
		[ProtoMember(2, IsRequired=false, Name=@"unit", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public Unit Unit {
			get { return _unit; }
			set { _unit = value; }
		}

		private string _gearUsed = "";
		[ProtoMember(3, IsRequired=false, Name=@"gear_used", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string GearUsed {
			get { return _gearUsed; }
			set { _gearUsed = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"AttackRange")]
	[global::System.Serializable]
	public class AttackRange : IExtensible {
		/// <summary>
		/// TwosComplement is a plain varint. A value from 0 to 127 takes one byte, 128 to 16383
		/// takes two, and any negative value takes ten.
		/// </summary>
		private int _startInclusive;
		[ProtoMember(1, IsRequired=false, Name=@"start_inclusive", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int StartInclusive {
			get { return _startInclusive; }
			set { _startInclusive = value; }
		}

		/// <summary>
		/// As the names state, both ends are included. Start 3 and end 5 cover 3, 4 and 5, a span
		/// of end - start + 1 = 3.
		/// </summary>
		private int _endInclusive;
		[ProtoMember(2, IsRequired=false, Name=@"end_inclusive", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int EndInclusive {
			get { return _endInclusive; }
			set { _endInclusive = value; }
		}

		private int _absoluteRange;
		[ProtoMember(3, IsRequired=false, Name=@"absolute_range", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int AbsoluteRange {
			get { return _absoluteRange; }
			set { _absoluteRange = value; }
		}

		private int _relativeRange;
		[ProtoMember(4, IsRequired=false, Name=@"relative_range", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int RelativeRange {
			get { return _relativeRange; }
			set { _relativeRange = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"AuthFacebookRequest")]
	[global::System.Serializable]
	public class AuthFacebookRequest : IExtensible {
		private BindOption _bindOption;
		[ProtoMember(1, IsRequired=false, Name=@"bind_option", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(BindOption.BIND_ACCEPT)]
		public BindOption BindOption {
			get { return _bindOption; }
			set { _bindOption = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"AuthFacebookResponse")]
	[global::System.Serializable]
	public class AuthFacebookResponse : IExtensible {
		private string _authId = "";
		[ProtoMember(1, IsRequired=false, Name=@"auth_id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string AuthId {
			get { return _authId; }
			set { _authId = value; }
		}

		private string _authToken = "";
		[ProtoMember(2, IsRequired=false, Name=@"auth_token", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string AuthToken {
			get { return _authToken; }
			set { _authToken = value; }
		}

		private bool _bindChallenge;
		[ProtoMember(3, IsRequired=false, Name=@"bind_challenge", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(default(bool))]
		public bool BindChallenge {
			get { return _bindChallenge; }
			set { _bindChallenge = value; }
		}

		private readonly List<PlayerResponse> _conflictingPlayer = new List<PlayerResponse>();
		[ProtoMember(4, Name=@"conflicting_player", DataFormat = DataFormat.Default)]
		public List<PlayerResponse> ConflictingPlayer {
			get { return _conflictingPlayer; }
		}

		private bool _isFirstFacebookLogin;
		[ProtoMember(5, IsRequired=false, Name=@"is_first_facebook_login", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(default(bool))]
		public bool IsFirstFacebookLogin {
			get { return _isFirstFacebookLogin; }
			set { _isFirstFacebookLogin = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"AuthGameCenterRequest")]
	[global::System.Serializable]
	public class AuthGameCenterRequest : IExtensible {
		private BindOption _bindOption;
		[ProtoMember(1, IsRequired=false, Name=@"bind_option", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(BindOption.BIND_ACCEPT)]
		public BindOption BindOption {
			get { return _bindOption; }
			set { _bindOption = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"AuthGameCenterResponse")]
	[global::System.Serializable]
	public class AuthGameCenterResponse : IExtensible {
		private string _authId = "";
		[ProtoMember(1, IsRequired=false, Name=@"auth_id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string AuthId {
			get { return _authId; }
			set { _authId = value; }
		}

		private bool _bindChallenge;
		[ProtoMember(2, IsRequired=false, Name=@"bind_challenge", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(default(bool))]
		public bool BindChallenge {
			get { return _bindChallenge; }
			set { _bindChallenge = value; }
		}

		private readonly List<PlayerResponse> _conflictingPlayer = new List<PlayerResponse>();
		[ProtoMember(3, Name=@"conflicting_player", DataFormat = DataFormat.Default)]
		public List<PlayerResponse> ConflictingPlayer {
			get { return _conflictingPlayer; }
		}

		private string _authToken = "";
		[ProtoMember(4, IsRequired=false, Name=@"auth_token", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string AuthToken {
			get { return _authToken; }
			set { _authToken = value; }
		}

		private bool _isFirstFacebookLogin;
		[ProtoMember(5, IsRequired=false, Name=@"is_first_facebook_login", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(default(bool))]
		public bool IsFirstFacebookLogin {
			get { return _isFirstFacebookLogin; }
			set { _isFirstFacebookLogin = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"AuthGoogleRequest")]
	[global::System.Serializable]
	public class AuthGoogleRequest : IExtensible {
		private BindOption _bindOption;
		[ProtoMember(1, IsRequired=false, Name=@"bind_option", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(BindOption.BIND_ACCEPT)]
		public BindOption BindOption {
			get { return _bindOption; }
			set { _bindOption = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"AuthGoogleResponse")]
	[global::System.Serializable]
	public class AuthGoogleResponse : IExtensible {
		private string _authId = "";
		[ProtoMember(1, IsRequired=false, Name=@"auth_id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string AuthId {
			get { return _authId; }
			set { _authId = value; }
		}

		private string _authToken = "";
		[ProtoMember(2, IsRequired=false, Name=@"auth_token", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string AuthToken {
			get { return _authToken; }
			set { _authToken = value; }
		}

		private bool _bindChallenge;
		[ProtoMember(3, IsRequired=false, Name=@"bind_challenge", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(default(bool))]
		public bool BindChallenge {
			get { return _bindChallenge; }
			set { _bindChallenge = value; }
		}

		private readonly List<PlayerResponse> _conflictingPlayer = new List<PlayerResponse>();
		[ProtoMember(4, Name=@"conflicting_player", DataFormat = DataFormat.Default)]
		public List<PlayerResponse> ConflictingPlayer {
			get { return _conflictingPlayer; }
		}

		private bool _isFirstFacebookLogin;
		[ProtoMember(5, IsRequired=false, Name=@"is_first_facebook_login", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(default(bool))]
		public bool IsFirstFacebookLogin {
			get { return _isFirstFacebookLogin; }
			set { _isFirstFacebookLogin = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"AuthGuestRequest")]
	[global::System.Serializable]
	public class AuthGuestRequest : IExtensible {
		private string _name = "";
		[ProtoMember(1, IsRequired=false, Name=@"name", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string Name {
			get { return _name; }
			set { _name = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"AuthGuestResponse")]
	[global::System.Serializable]
	public class AuthGuestResponse : IExtensible {
		private string _authId = "";
		[ProtoMember(1, IsRequired=false, Name=@"auth_id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string AuthId {
			get { return _authId; }
			set { _authId = value; }
		}

		private string _authToken = "";
		[ProtoMember(2, IsRequired=false, Name=@"auth_token", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string AuthToken {
			get { return _authToken; }
			set { _authToken = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"AuthLogoutRequest")]
	[global::System.Serializable]
	public class AuthLogoutRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"AuthLogoutResponse")]
	[global::System.Serializable]
	public class AuthLogoutResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"BattleAction")]
	[global::System.Serializable]
	public class BattleAction : IExtensible {
		private string _actionId = "";
		[ProtoMember(1, IsRequired=false, Name=@"action_id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string ActionId {
			get { return _actionId; }
			set { _actionId = value; }
		}

		private string _abilityId = "";
		[ProtoMember(2, IsRequired=false, Name=@"ability_id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string AbilityId {
			get { return _abilityId; }
			set { _abilityId = value; }
		}

		private string _unitId = "";
		[ProtoMember(3, IsRequired=false, Name=@"unit_id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string UnitId {
			get { return _unitId; }
			set { _unitId = value; }
		}

		private bool _crit;
		[ProtoMember(4, IsRequired=false, Name=@"crit", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(default(bool))]
		public bool Crit {
			get { return _crit; }
			set { _crit = value; }
		}

		private bool _replayAttack;
		[ProtoMember(5, IsRequired=false, Name=@"replay_attack", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(default(bool))]
		public bool ReplayAttack {
			get { return _replayAttack; }
			set { _replayAttack = value; }
		}

		private readonly List<Target> _target = new List<Target>();
		[ProtoMember(6, Name=@"target", DataFormat = DataFormat.Default)]
		public List<Target> Target {
			get { return _target; }
		}

		/// <summary>
		/// Each ailment is written as its own tag-7 varint, not packed. The order of the list is
		/// kept, and the same ailment may appear more than once.
		/// </summary>
		private readonly List<StatusAilments> _ailment = new List<StatusAilments>();
		[ProtoMember(7, Name=@"ailment", DataFormat = DataFormat.TwosComplement)]
		public List<StatusAilments> Ailment {
			get { return _ailment; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"BattleEnvironment")]
	[global::System.Serializable]
	public class BattleEnvironment : IExtensible {
		private string _name = "";
		[ProtoMember(1, IsRequired=false, Name=@"name", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string Name {
			get { return _name; }
			set { _name = value; }
		}

		private int _weight;
		[ProtoMember(2, IsRequired=false, Name=@"weight", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int Weight {
			get { return _weight; }
			set { _weight = value; }
		}

		private int _minPveStep;
		[ProtoMember(3, IsRequired=false, Name=@"min_pve_step", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int MinPveStep {
			get { return _minPveStep; }
			set { _minPveStep = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"BattleHistoryRequest")]
	[global::System.Serializable]
	public class BattleHistoryRequest : IExtensible {
		private string _eventId = "";
		[ProtoMember(1, IsRequired=false, Name=@"event_id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string EventId {
			get { return _eventId; }
			set { _eventId = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"BattleHistoryResponse")]
	[global::System.Serializable]
	public class BattleHistoryResponse : IExtensible {
		private readonly List<BattleRecord> _battle = new List<BattleRecord>();
		[ProtoMember(1, Name=@"battle", DataFormat = DataFormat.Default)]
		public List<BattleRecord> Battle {
			get { return _battle; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"BattleRecord")]
	[global::System.Serializable]
	public class BattleRecord : IExtensible {
		private string _id = "";
		[ProtoMember(1, IsRequired=false, Name=@"id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string Id {
			get { return _id; }
			set { _id = value; }
		}

		private string _targetPlayerAvatarRef = "";
		[ProtoMember(2, IsRequired=false, Name=@"target_player_avatar_ref", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string TargetPlayerAvatarRef {
			get { return _targetPlayerAvatarRef; }
			set { _targetPlayerAvatarRef = value; }
		}

		private string _targetPlayerId = "";
		[ProtoMember(3, IsRequired=false, Name=@"target_player_id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string TargetPlayerId {
			get { return _targetPlayerId; }
			set { _targetPlayerId = value; }
		}

		private string _targetPlayerFullName = "";
		[ProtoMember(4, IsRequired=false, Name=@"target_player_full_name", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string TargetPlayerFullName {
			get { return _targetPlayerFullName; }
			set { _targetPlayerFullName = value; }
		}

		private bool _initiated;
		[ProtoMember(5, IsRequired=false, Name=@"initiated", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(default(bool))]
		public bool Initiated {
			get { return _initiated; }
			set { _initiated = value; }
		}

		/// <summary>
		/// WIN is 0 and the default, so a record with no outcome reads as WIN. Only LOSE is
		/// written.
		/// </summary>
		private Outcome _outcome;
		[ProtoMember(6, IsRequired=false, Name=@"outcome", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(Outcome.WIN)]
		public Outcome Outcome {
			get { return _outcome; }
			set { _outcome = value; }
		}

		private int _totalXp;
		[ProtoMember(7, IsRequired=false, Name=@"total_xp", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int TotalXp {
			get { return _totalXp; }
			set { _totalXp = value; }
		}

		private long _unixTime;
		[ProtoMember(8, IsRequired=false, Name=@"unix_time", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(long))]
		public long UnixTime {
			get { return _unixTime; }
			set { _unixTime = value; }
		}

		private bool _replayAvailable;
		[ProtoMember(9, IsRequired=false, Name=@"replay_available", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(default(bool))]
		public bool ReplayAvailable {
			get { return _replayAvailable; }
			set { _replayAvailable = value; }
		}

		private long _timeTillNextRevenge;
		[ProtoMember(10, IsRequired=false, Name=@"time_till_next_revenge", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(long))]
		public long TimeTillNextRevenge {
			get { return _timeTillNextRevenge; }
			set { _timeTillNextRevenge = value; }
		}

		private ObservedGuildInfo _targetGuildInfo = null;
		[ProtoMember(11, IsRequired=false, Name=@"target_guild_info", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public ObservedGuildInfo TargetGuildInfo {
			get { return _targetGuildInfo; }
			set { _targetGuildInfo = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"BattleReplay")]
	[global::System.Serializable]
	public class BattleReplay : IExtensible {
		private readonly List<BattleAction> _action = new List<BattleAction>();
		[ProtoMember(1, Name=@"action", DataFormat = DataFormat.Default)]
		public List<BattleAction> Action {
			get { return _action; }
		}

		/// <summary>
		/// As in BattleRecord, a missing outcome reads as WIN, and only LOSE reaches the wire.
		/// </summary>
		private Outcome _outcome;
		[ProtoMember(2, IsRequired=false, Name=@"outcome", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(Outcome.WIN)]
		public Outcome Outcome {
			get { return _outcome; }
			set { _outcome = value; }
		}

		/// <summary>
		/// NONE is this enum's only value and its default, so it is not written.
		/// </summary>
		private OutcomeReason _outcomeReason;
		[ProtoMember(3, IsRequired=false, Name=@"outcome_reason", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(OutcomeReason.NONE)]
		public OutcomeReason OutcomeReason {
			get { return _outcomeReason; }
			set { _outcomeReason = value; }
		}

		private Squad _allySquad = null;
		[ProtoMember(4, IsRequired=false, Name=@"ally_squad", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public Squad AllySquad {
			get { return _allySquad; }
			set { _allySquad = value; }
		}

		private readonly List<Unit> _allyUnit = new List<Unit>();
		[ProtoMember(5, Name=@"ally_unit", DataFormat = DataFormat.Default)]
		public List<Unit> AllyUnit {
			get { return _allyUnit; }
		}

		private Squad _enemySquad = null;
		[ProtoMember(6, IsRequired=false, Name=@"enemy_squad", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public Squad EnemySquad {
			get { return _enemySquad; }
			set { _enemySquad = value; }
		}

		private readonly List<Unit> _enemyUnit = new List<Unit>();
		[ProtoMember(7, Name=@"enemy_unit", DataFormat = DataFormat.Default)]
		public List<Unit> EnemyUnit {
			get { return _enemyUnit; }
		}

		private readonly List<Rune> _rune = new List<Rune>();
		[ProtoMember(8, Name=@"rune", DataFormat = DataFormat.Default)]
		public List<Rune> Rune {
			get { return _rune; }
		}

		private readonly List<Rune> _enemyRune = new List<Rune>();
		[ProtoMember(9, Name=@"enemy_rune", DataFormat = DataFormat.Default)]
		public List<Rune> EnemyRune {
			get { return _enemyRune; }
		}

		private readonly List<UnitBattleData> _unitBattleData = new List<UnitBattleData>();
		[ProtoMember(10, Name=@"unit_battle_data", DataFormat = DataFormat.Default)]
		public List<UnitBattleData> UnitBattleData {
			get { return _unitBattleData; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"BattleReplayRequest")]
	[global::System.Serializable]
	public class BattleReplayRequest : IExtensible {
		private string _battleId = "";
		[ProtoMember(1, IsRequired=false, Name=@"battle_id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string BattleId {
			get { return _battleId; }
			set { _battleId = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"BattleReplayResponse")]
	[global::System.Serializable]
	public class BattleReplayResponse : IExtensible {
		/// <summary>
		/// null is the default and is not written. A reply without a replay reads back as null.
		/// </summary>
		private BattleReplay _battleReplay = null;
		[ProtoMember(1, IsRequired=false, Name=@"battle_replay", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public BattleReplay BattleReplay {
			get { return _battleReplay; }
			set { _battleReplay = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"BattleRequest")]
	[global::System.Serializable]
	public class BattleRequest : IExtensible {
		private string _targetId = "";
		[ProtoMember(1, IsRequired=false, Name=@"target_id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string TargetId {
			get { return _targetId; }
			set { _targetId = value; }
		}

		private int _pveNodeStep;
		[ProtoMember(2, IsRequired=false, Name=@"pve_node_step", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int PveNodeStep {
			get { return _pveNodeStep; }
			set { _pveNodeStep = value; }
		}

		private int _squadIndex;
		[ProtoMember(3, IsRequired=false, Name=@"squad_index", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int SquadIndex {
			get { return _squadIndex; }
			set { _squadIndex = value; }
		}

		private string _eventId = "";
		[ProtoMember(4, IsRequired=false, Name=@"event_id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string EventId {
			get { return _eventId; }
			set { _eventId = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"BattleResponse")]
	[global::System.Serializable]
	public class BattleResponse : IExtensible {
		/// <summary>
		/// null is the default and is not written. A reply without a result reads back as null.
		/// </summary>
		private BattleResult _result = null;
		[ProtoMember(1, IsRequired=false, Name=@"result", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public BattleResult Result {
			get { return _result; }
			set { _result = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"BattleResult")]
	[global::System.Serializable]
	public class BattleResult : IExtensible {
		private readonly List<BattleAction> _action = new List<BattleAction>();
		[ProtoMember(1, Name=@"action", DataFormat = DataFormat.Default)]
		public List<BattleAction> Action {
			get { return _action; }
		}

		private string _id = "";
		[ProtoMember(2, IsRequired=false, Name=@"id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string Id {
			get { return _id; }
			set { _id = value; }
		}

		/// <summary>
		/// A missing outcome reads as WIN, since WIN is 0 and the default.
		/// </summary>
		private Outcome _outcome;
		[ProtoMember(3, IsRequired=false, Name=@"outcome", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(Outcome.WIN)]
		public Outcome Outcome {
			get { return _outcome; }
			set { _outcome = value; }
		}

		private OutcomeReason _outcomeReason;
		[ProtoMember(4, IsRequired=false, Name=@"outcome_reason", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(OutcomeReason.NONE)]
		public OutcomeReason OutcomeReason {
			get { return _outcomeReason; }
			set { _outcomeReason = value; }
		}

		private Squad _enemySquad = null;
		[ProtoMember(5, IsRequired=false, Name=@"enemy_squad", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public Squad EnemySquad {
			get { return _enemySquad; }
			set { _enemySquad = value; }
		}

		private readonly List<Unit> _enemyUnit = new List<Unit>();
		[ProtoMember(6, Name=@"enemy_unit", DataFormat = DataFormat.Default)]
		public List<Unit> EnemyUnit {
			get { return _enemyUnit; }
		}

		private bool _rateThisApp;
		[ProtoMember(7, IsRequired=false, Name=@"rate_this_app", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(default(bool))]
		public bool RateThisApp {
			get { return _rateThisApp; }
			set { _rateThisApp = value; }
		}

		private bool _canRequestAlly;
		[ProtoMember(8, IsRequired=false, Name=@"can_request_ally", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(default(bool))]
		public bool CanRequestAlly {
			get { return _canRequestAlly; }
			set { _canRequestAlly = value; }
		}

		private int _xpRuneBonus;
		[ProtoMember(9, IsRequired=false, Name=@"xp_rune_bonus", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int XpRuneBonus {
			get { return _xpRuneBonus; }
			set { _xpRuneBonus = value; }
		}

		private int _xpBannerAwardBonus;
		[ProtoMember(10, IsRequired=false, Name=@"xp_banner_award_bonus", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int XpBannerAwardBonus {
			get { return _xpBannerAwardBonus; }
			set { _xpBannerAwardBonus = value; }
		}

		private int _trophyBannerAwardBonus;
		[ProtoMember(11, IsRequired=false, Name=@"trophy_banner_award_bonus", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int TrophyBannerAwardBonus {
			get { return _trophyBannerAwardBonus; }
			set { _trophyBannerAwardBonus = value; }
		}

		private readonly List<Rune> _rune = new List<Rune>();
		[ProtoMember(12, Name=@"rune", DataFormat = DataFormat.Default)]
		public List<Rune> Rune {
			get { return _rune; }
		}

		private readonly List<Rune> _enemyRune = new List<Rune>();
		[ProtoMember(13, Name=@"enemy_rune", DataFormat = DataFormat.Default)]
		public List<Rune> EnemyRune {
			get { return _enemyRune; }
		}

		private readonly List<UnitEquippedRune> _unitEquippedRune = new List<UnitEquippedRune>();
		[ProtoMember(14, Name=@"unit_equipped_rune", DataFormat = DataFormat.Default)]
		public List<UnitEquippedRune> UnitEquippedRune {
			get { return _unitEquippedRune; }
		}

		private readonly List<UnitEquippedRune> _enemyUnitEquippedRune = new List<UnitEquippedRune>();
		[ProtoMember(15, Name=@"enemy_unit_equipped_rune", DataFormat = DataFormat.Default)]
		public List<UnitEquippedRune> EnemyUnitEquippedRune {
			get { return _enemyUnitEquippedRune; }
		}

		private LossOffer _lossOffer = null;
		[ProtoMember(16, IsRequired=false, Name=@"loss_offer", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public LossOffer LossOffer {
			get { return _lossOffer; }
			set { _lossOffer = value; }
		}

		private int _playerLevel;
		[ProtoMember(17, IsRequired=false, Name=@"player_level", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int PlayerLevel {
			get { return _playerLevel; }
			set { _playerLevel = value; }
		}

		private int _playerXp;
		[ProtoMember(18, IsRequired=false, Name=@"player_xp", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int PlayerXp {
			get { return _playerXp; }
			set { _playerXp = value; }
		}

		private int _playerCurrentLevelXp;
		[ProtoMember(19, IsRequired=false, Name=@"player_current_level_xp", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int PlayerCurrentLevelXp {
			get { return _playerCurrentLevelXp; }
			set { _playerCurrentLevelXp = value; }
		}

		private int _playerNextLevelXp;
		[ProtoMember(20, IsRequired=false, Name=@"player_next_level_xp", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int PlayerNextLevelXp {
			get { return _playerNextLevelXp; }
			set { _playerNextLevelXp = value; }
		}

		private int _playerTrophies;
		[ProtoMember(21, IsRequired=false, Name=@"player_trophies", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int PlayerTrophies {
			get { return _playerTrophies; }
			set { _playerTrophies = value; }
		}

		/// <summary>
		/// Under TwosComplement a negative value is sign-extended to 64 bits and takes ten bytes on
		/// the wire. A delta of -5 costs ten bytes where +5 costs one.
		/// </summary>
		private int _trophiesDelta;
		[ProtoMember(22, IsRequired=false, Name=@"trophies_delta", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int TrophiesDelta {
			get { return _trophiesDelta; }
			set { _trophiesDelta = value; }
		}

		private int _playerMaxBanners;
		[ProtoMember(23, IsRequired=false, Name=@"player_max_banners", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int PlayerMaxBanners {
			get { return _playerMaxBanners; }
			set { _playerMaxBanners = value; }
		}

		private readonly List<InventoryDelta> _battleAward = new List<InventoryDelta>();
		[ProtoMember(24, Name=@"battle_award", DataFormat = DataFormat.Default)]
		public List<InventoryDelta> BattleAward {
			get { return _battleAward; }
		}

		private bool _awardDelayedLoot;
		[ProtoMember(25, IsRequired=false, Name=@"award_delayed_loot", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(default(bool))]
		public bool AwardDelayedLoot {
			get { return _awardDelayedLoot; }
			set { _awardDelayedLoot = value; }
		}

		private Inventory _playerInventory = null;
		[ProtoMember(26, IsRequired=false, Name=@"player_inventory", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public Inventory PlayerInventory {
			get { return _playerInventory; }
			set { _playerInventory = value; }
		}

		private readonly List<Achievement> _achievement = new List<Achievement>();
		[ProtoMember(27, Name=@"achievement", DataFormat = DataFormat.Default)]
		public List<Achievement> Achievement {
			get { return _achievement; }
		}

		private readonly List<Unit> _unit = new List<Unit>();
		[ProtoMember(28, Name=@"unit", DataFormat = DataFormat.Default)]
		public List<Unit> Unit {
			get { return _unit; }
		}

		private int _replayTrophiesGain;
		[ProtoMember(29, IsRequired=false, Name=@"replay_trophies_gain", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int ReplayTrophiesGain {
			get { return _replayTrophiesGain; }
			set { _replayTrophiesGain = value; }
		}

		private int _replayTrophiesLoss;
		[ProtoMember(30, IsRequired=false, Name=@"replay_trophies_loss", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int ReplayTrophiesLoss {
			get { return _replayTrophiesLoss; }
			set { _replayTrophiesLoss = value; }
		}

		private InventoryDelta _replayAward = null;
		[ProtoMember(31, IsRequired=false, Name=@"replay_award", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public InventoryDelta ReplayAward {
			get { return _replayAward; }
			set { _replayAward = value; }
		}

		private readonly List<UnitBattleData> _unitBattleData = new List<UnitBattleData>();
		[ProtoMember(32, Name=@"unit_battle_data", DataFormat = DataFormat.Default)]
		public List<UnitBattleData> UnitBattleData {
			get { return _unitBattleData; }
		}

		private readonly List<BattleTip> _battleTip = new List<BattleTip>();
		[ProtoMember(33, Name=@"battle_tip", DataFormat = DataFormat.Default)]
		public List<BattleTip> BattleTip {
			get { return _battleTip; }
		}

		private readonly List<GameChangerEffect> _gameChangerEffect = new List<GameChangerEffect>();
		[ProtoMember(34, Name=@"game_changer_effect", DataFormat = DataFormat.Default)]
		public List<GameChangerEffect> GameChangerEffect {
			get { return _gameChangerEffect; }
		}

		private readonly List<GalleryEntry> _galleryEntry = new List<GalleryEntry>();
		[ProtoMember(35, Name=@"gallery_entry", DataFormat = DataFormat.Default)]
		public List<GalleryEntry> GalleryEntry {
			get { return _galleryEntry; }
		}

		private long _currentServerTime;
		[ProtoMember(36, IsRequired=false, Name=@"current_server_time", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(long))]
		public long CurrentServerTime {
			get { return _currentServerTime; }
			set { _currentServerTime = value; }
		}

		private long _staminaFullTime;
		[ProtoMember(37, IsRequired=false, Name=@"stamina_full_time", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(long))]
		public long StaminaFullTime {
			get { return _staminaFullTime; }
			set { _staminaFullTime = value; }
		}

		private long _energyFullTime;
		[ProtoMember(38, IsRequired=false, Name=@"energy_full_time", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(long))]
		public long EnergyFullTime {
			get { return _energyFullTime; }
			set { _energyFullTime = value; }
		}

		private Rank _playerRank = null;
		[ProtoMember(39, IsRequired=false, Name=@"player_rank", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public Rank PlayerRank {
			get { return _playerRank; }
			set { _playerRank = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"BattleTip")]
	[global::System.Serializable]
	public class BattleTip : IExtensible {
		private string _key = "";
		[ProtoMember(1, IsRequired=false, Name=@"key", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string Key {
			get { return _key; }
			set { _key = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"BattleTipLink")]
	[global::System.Serializable]
	public class BattleTipLink : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	/// <summary>
	/// Only 0, 1 and 2 are distinct values here. The wire carries the number alone, so which name
	/// the sender used cannot be recovered.
	/// </summary>
	[ProtoContract(Name=@"BindOption")]
	public enum BindOption {
		[ProtoEnum(Value=0, Name=@"BIND_ACCEPT")]
		BIND_ACCEPT = 0,
		[ProtoEnum(Value=1, Name=@"BIND_DENY")]
		BIND_DENY = 1,
		[ProtoEnum(Value=2, Name=@"BIND_PROMPT")]
		BIND_PROMPT = 2,
		/// <summary>
		/// BIND_OPTION_USE_THIS_ACCOUNT has the same value as BIND_ACCEPT (0), and
		/// BIND_OPTION_CREATE_NEW_ACCOUNT has the same value as BIND_DENY (1). Each pair is one
		/// constant under two names. A C# switch cannot list both names of a pair as separate
		/// cases, and ToString on such a value may return either name.
		/// </summary>
		[ProtoEnum(Value=0, Name=@"BIND_OPTION_USE_THIS_ACCOUNT")]
		BIND_OPTION_USE_THIS_ACCOUNT = 0,
		[ProtoEnum(Value=1, Name=@"BIND_OPTION_CREATE_NEW_ACCOUNT")]
		BIND_OPTION_CREATE_NEW_ACCOUNT = 1,
	}

	[ProtoContract(Name=@"BulletPoint")]
	[global::System.Serializable]
	public class BulletPoint : IExtensible {
		private string _iconKey = "";
		[ProtoMember(1, IsRequired=false, Name=@"icon_key", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string IconKey {
			get { return _iconKey; }
			set { _iconKey = value; }
		}

		private string _textKey = "";
		[ProtoMember(2, IsRequired=false, Name=@"text_key", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string TextKey {
			get { return _textKey; }
			set { _textKey = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"BuyPrestigeSlotRequest")]
	[global::System.Serializable]
	public class BuyPrestigeSlotRequest : IExtensible {
		private string _unitId = "";
		[ProtoMember(1, IsRequired=false, Name=@"unit_id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string UnitId {
			get { return _unitId; }
			set { _unitId = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"BuyPrestigeSlotResponse")]
	[global::System.Serializable]
	public class BuyPrestigeSlotResponse : IExtensible {
		/// <summary>
		/// SUCCESS is 0 and the default, so an absent code reads as SUCCESS. PRESTIGE_SLOT_SUCCESS
		/// and PRESTIGE_SUCCESS compare equal to it.
		/// </summary>
		private PrestigeSlotCode _responseCode;
		[ProtoMember(1, IsRequired=false, Name=@"response_code", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(PrestigeSlotCode.SUCCESS)]
		public PrestigeSlotCode ResponseCode {
			get { return _responseCode; }
			set { _responseCode = value; }
		}

		private Unit _unit = null;
		[ProtoMember(2, IsRequired=false, Name=@"unit", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public Unit Unit {
			get { return _unit; }
			set { _unit = value; }
		}

		/// <summary>
		/// A cost of 0 is not written, so a free slot reads back as gem cost 0 with no field sent.
		/// </summary>
		private int _gemCost;
		[ProtoMember(3, IsRequired=false, Name=@"gem_cost", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int GemCost {
			get { return _gemCost; }
			set { _gemCost = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"BuySquadPrestigeRuneRequest")]
	[global::System.Serializable]
	public class BuySquadPrestigeRuneRequest : IExtensible {
		private int _squadIndex;
		[ProtoMember(1, IsRequired=false, Name=@"squad_index", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int SquadIndex {
			get { return _squadIndex; }
			set { _squadIndex = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"BuySquadPrestigeRuneResponse")]
	[global::System.Serializable]
	public class BuySquadPrestigeRuneResponse : IExtensible {
		/// <summary>
		/// As in BuyPrestigeSlotResponse, an absent code reads as SUCCESS and is equal to every
		/// other 0 name of PrestigeSlotCode.
		/// </summary>
		private PrestigeSlotCode _responseCode;
		[ProtoMember(1, IsRequired=false, Name=@"response_code", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(PrestigeSlotCode.SUCCESS)]
		public PrestigeSlotCode ResponseCode {
			get { return _responseCode; }
			set { _responseCode = value; }
		}

		private int _gemCost;
		[ProtoMember(2, IsRequired=false, Name=@"gem_cost", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int GemCost {
			get { return _gemCost; }
			set { _gemCost = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"BuySquadSlotRequest")]
	[global::System.Serializable]
	public class BuySquadSlotRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"BuySquadSlotResponse")]
	[global::System.Serializable]
	public class BuySquadSlotResponse : IExtensible {
		private Inventory _inventory = null;
		[ProtoMember(1, IsRequired=false, Name=@"inventory", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public Inventory Inventory {
			get { return _inventory; }
			set { _inventory = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	/// <summary>
	/// Every field here has a default that is not written: empty text, 0, or GS_OPEN. The receiver
	/// cannot tell a setting left unchanged from one set to that default value.
	/// </summary>
	[ProtoContract(Name=@"ChangeSettingsRequest")]
	[global::System.Serializable]
	public class ChangeSettingsRequest : IExtensible {
		private string _description = "";
		[ProtoMember(1, IsRequired=false, Name=@"description", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string Description {
			get { return _description; }
			set { _description = value; }
		}

		private int _icon;
		[ProtoMember(2, IsRequired=false, Name=@"icon", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int Icon {
			get { return _icon; }
			set { _icon = value; }
		}

		private string _language = "";
		[ProtoMember(3, IsRequired=false, Name=@"language", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string Language {
			get { return _language; }
			set { _language = value; }
		}

		private string _messageOfTheDay = "";
		[ProtoMember(4, IsRequired=false, Name=@"message_of_the_day", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string MessageOfTheDay {
			get { return _messageOfTheDay; }
			set { _messageOfTheDay = value; }
		}

		private int _requiredLevel;
		[ProtoMember(5, IsRequired=false, Name=@"required_level", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int RequiredLevel {
			get { return _requiredLevel; }
			set { _requiredLevel = value; }
		}

		/// <summary>
		/// GS_OPEN is 0 and the default. Asking for an open guild sends no status field at all.
		/// </summary>
		private GuildStatus _status;
		[ProtoMember(6, IsRequired=false, Name=@"status", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(GuildStatus.GS_OPEN)]
		public GuildStatus Status {
			get { return _status; }
			set { _status = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"ChangeSettingsResponse")]
	[global::System.Serializable]
	public class ChangeSettingsResponse : IExtensible {
		private GuildResponseCode _responseCode;
		[ProtoMember(1, IsRequired=false, Name=@"response_code", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(GuildResponseCode.SUCCESS)]
		public GuildResponseCode ResponseCode {
			get { return _responseCode; }
			set { _responseCode = value; }
		}

		private GuildData _guildData = null;
		[ProtoMember(2, IsRequired=false, Name=@"guild_data", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public GuildData GuildData {
			get { return _guildData; }
			set { _guildData = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"Claim")]
	[global::System.Serializable]
	public class Claim : IExtensible {
		private int _quantity;
		[ProtoMember(1, IsRequired=false, Name=@"quantity", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int Quantity {
			get { return _quantity; }
			set { _quantity = value; }
		}

		private bool _claimed;
		[ProtoMember(2, IsRequired=false, Name=@"claimed", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(default(bool))]
		public bool Claimed {
			get { return _claimed; }
			set { _claimed = value; }
		}

		private string _param = "";
		[ProtoMember(3, IsRequired=false, Name=@"param", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string Param {
			get { return _param; }
			set { _param = value; }
		}

		private int _type;
		[ProtoMember(4, IsRequired=false, Name=@"type", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int Type {
			get { return _type; }
			set { _type = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"ClaimAchievementRequest")]
	[global::System.Serializable]
	public class ClaimAchievementRequest : IExtensible {
		private string _achievementId = "";
		[ProtoMember(1, IsRequired=false, Name=@"achievement_id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string AchievementId {
			get { return _achievementId; }
			set { _achievementId = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"ClaimAllyCodeIncentiveRequest")]
	[global::System.Serializable]
	public class ClaimAllyCodeIncentiveRequest : IExtensible {
		private string _messageId = "";
		[ProtoMember(1, IsRequired=false, Name=@"message_id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string MessageId {
			get { return _messageId; }
			set { _messageId = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"ClaimAllyCodeIncentiveResponse")]
	[global::System.Serializable]
	public class ClaimAllyCodeIncentiveResponse : IExtensible {
		private InventoryDelta _award = null;
		[ProtoMember(1, IsRequired=false, Name=@"award", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public InventoryDelta Award {
			get { return _award; }
			set { _award = value; }
		}

		private readonly List<GalleryEntry> _galleryEntry = new List<GalleryEntry>();
		[ProtoMember(2, Name=@"gallery_entry", DataFormat = DataFormat.Default)]
		public List<GalleryEntry> GalleryEntry {
			get { return _galleryEntry; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"ClaimAllyGiftRequest")]
	[global::System.Serializable]
	public class ClaimAllyGiftRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"ClaimAllyGiftResponse")]
	[global::System.Serializable]
	public class ClaimAllyGiftResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"ClaimDelayedPurchaseRequest")]
	[global::System.Serializable]
	public class ClaimDelayedPurchaseRequest : IExtensible {
		private string _messageId = "";
		[ProtoMember(1, IsRequired=false, Name=@"message_id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string MessageId {
			get { return _messageId; }
			set { _messageId = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"ClaimDelayedPurchaseResponse")]
	[global::System.Serializable]
	public class ClaimDelayedPurchaseResponse : IExtensible {
		private InventoryDelta _purchasedResult = null;
		[ProtoMember(1, IsRequired=false, Name=@"purchased_result", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public InventoryDelta PurchasedResult {
			get { return _purchasedResult; }
			set { _purchasedResult = value; }
		}

		private readonly List<GalleryEntry> _galleryEntry = new List<GalleryEntry>();
		[ProtoMember(2, Name=@"gallery_entry", DataFormat = DataFormat.Default)]
		public List<GalleryEntry> GalleryEntry {
			get { return _galleryEntry; }
		}

		private Inventory _inventory = null;
		[ProtoMember(3, IsRequired=false, Name=@"inventory", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public Inventory Inventory {
			get { return _inventory; }
			set { _inventory = value; }
		}

		private Store _store = null;
		[ProtoMember(4, IsRequired=false, Name=@"store", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public Store Store {
			get { return _store; }
			set { _store = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"ClaimFacebookLinkIncentiveRequest")]
	[global::System.Serializable]
	public class ClaimFacebookLinkIncentiveRequest : IExtensible {
		private string _messageId = "";
		[ProtoMember(1, IsRequired=false, Name=@"message_id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string MessageId {
			get { return _messageId; }
			set { _messageId = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"ClaimFacebookLinkIncentiveResponse")]
	[global::System.Serializable]
	public class ClaimFacebookLinkIncentiveResponse : IExtensible {
		private InventoryDelta _award = null;
		[ProtoMember(1, IsRequired=false, Name=@"award", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public InventoryDelta Award {
			get { return _award; }
			set { _award = value; }
		}

		private readonly List<GalleryEntry> _galleryEntry = new List<GalleryEntry>();
		[ProtoMember(2, Name=@"gallery_entry", DataFormat = DataFormat.Default)]
		public List<GalleryEntry> GalleryEntry {
			get { return _galleryEntry; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"ClaimGameEventRewardRequest")]
	[global::System.Serializable]
	public class ClaimGameEventRewardRequest : IExtensible {
		private string _eventId = "";
		[ProtoMember(1, IsRequired=false, Name=@"event_id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string EventId {
			get { return _eventId; }
			set { _eventId = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"ClaimGameEventRewardResponse")]
	[global::System.Serializable]
	public class ClaimGameEventRewardResponse : IExtensible {
		private readonly List<Achievement> _achievement = new List<Achievement>();
		[ProtoMember(1, Name=@"achievement", DataFormat = DataFormat.Default)]
		public List<Achievement> Achievement {
			get { return _achievement; }
		}

		private readonly List<GalleryEntry> _galleryEntry = new List<GalleryEntry>();
		[ProtoMember(2, Name=@"gallery_entry", DataFormat = DataFormat.Default)]
		public List<GalleryEntry> GalleryEntry {
			get { return _galleryEntry; }
		}

		private readonly List<InventoryDelta> _award = new List<InventoryDelta>();
		[ProtoMember(3, Name=@"award", DataFormat = DataFormat.Default)]
		public List<InventoryDelta> Award {
			get { return _award; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"ClaimGuildEventRewardRequest")]
	[global::System.Serializable]
	public class ClaimGuildEventRewardRequest : IExtensible {
		private string _eventId = "";
		[ProtoMember(1, IsRequired=false, Name=@"event_id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string EventId {
			get { return _eventId; }
			set { _eventId = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"ClaimGuildEventRewardResponse")]
	[global::System.Serializable]
	public class ClaimGuildEventRewardResponse : IExtensible {
		private readonly List<Achievement> _achievement = new List<Achievement>();
		[ProtoMember(1, Name=@"achievement", DataFormat = DataFormat.Default)]
		public List<Achievement> Achievement {
			get { return _achievement; }
		}

		private readonly List<GalleryEntry> _galleryEntry = new List<GalleryEntry>();
		[ProtoMember(2, Name=@"gallery_entry", DataFormat = DataFormat.Default)]
		public List<GalleryEntry> GalleryEntry {
			get { return _galleryEntry; }
		}

		private readonly List<InventoryDelta> _award = new List<InventoryDelta>();
		[ProtoMember(3, Name=@"award", DataFormat = DataFormat.Default)]
		public List<InventoryDelta> Award {
			get { return _award; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"ClaimProvingGroundsRewardRequest")]
	[global::System.Serializable]
	public class ClaimProvingGroundsRewardRequest : IExtensible {
		private string _eventId = "";
		[ProtoMember(1, IsRequired=false, Name=@"event_id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string EventId {
			get { return _eventId; }
			set { _eventId = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"ClaimProvingGroundsRewardResponse")]
	[global::System.Serializable]
	public class ClaimProvingGroundsRewardResponse : IExtensible {
		private readonly List<Achievement> _achievement = new List<Achievement>();
		[ProtoMember(1, Name=@"achievement", DataFormat = DataFormat.Default)]
		public List<Achievement> Achievement {
			get { return _achievement; }
		}

		private readonly List<GalleryEntry> _galleryEntry = new List<GalleryEntry>();
		[ProtoMember(2, Name=@"gallery_entry", DataFormat = DataFormat.Default)]
		public List<GalleryEntry> GalleryEntry {
			get { return _galleryEntry; }
		}

		private readonly List<InventoryDelta> _award = new List<InventoryDelta>();
		[ProtoMember(3, Name=@"award", DataFormat = DataFormat.Default)]
		public List<InventoryDelta> Award {
			get { return _award; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"ClaimRequest")]
	[global::System.Serializable]
	public class ClaimRequest : IExtensible {
		private string _id = "";
		[ProtoMember(1, IsRequired=false, Name=@"id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string Id {
			get { return _id; }
			set { _id = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"ClaimResponse")]
	[global::System.Serializable]
	public class ClaimResponse : IExtensible {
		/// <summary>
		/// null is not written, so a reply with no delta reads back as null here. The three long
		/// times read 0 when not sent.
		/// </summary>
		private InventoryDelta _inventoryDelta = null;
		[ProtoMember(1, IsRequired=false, Name=@"inventory_delta", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public InventoryDelta InventoryDelta {
			get { return _inventoryDelta; }
			set { _inventoryDelta = value; }
		}

		private long _currentServerTime;
		[ProtoMember(2, IsRequired=false, Name=@"current_server_time", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(long))]
		public long CurrentServerTime {
			get { return _currentServerTime; }
			set { _currentServerTime = value; }
		}

		private long _staminaFullTime;
		[ProtoMember(3, IsRequired=false, Name=@"stamina_full_time", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(long))]
		public long StaminaFullTime {
			get { return _staminaFullTime; }
			set { _staminaFullTime = value; }
		}

		private long _energyFullTime;
		[ProtoMember(4, IsRequired=false, Name=@"energy_full_time", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(long))]
		public long EnergyFullTime {
			get { return _energyFullTime; }
			set { _energyFullTime = value; }
		}

		private string _id = "";
		[ProtoMember(5, IsRequired=false, Name=@"id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string Id {
			get { return _id; }
			set { _id = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"ClientLog")]
	[global::System.Serializable]
	public class ClientLog : IExtensible {
		private string _level = "";
		[ProtoMember(1, IsRequired=false, Name=@"level", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string Level {
			get { return _level; }
			set { _level = value; }
		}

		private string _message = "";
		[ProtoMember(2, IsRequired=false, Name=@"message", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string Message {
			get { return _message; }
			set { _message = value; }
		}

		private string _stackTrace = "";
		[ProtoMember(3, IsRequired=false, Name=@"stack_trace", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string StackTrace {
			get { return _stackTrace; }
			set { _stackTrace = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"ClientLogRequest")]
	[global::System.Serializable]
	public class ClientLogRequest : IExtensible {
		/// <summary>
		/// An empty Log list writes nothing, so a ClientLogRequest with no entries serializes to
		/// zero bytes.
		/// </summary>
		private readonly List<ClientLog> _log = new List<ClientLog>();
		[ProtoMember(1, Name=@"log", DataFormat = DataFormat.Default)]
		public List<ClientLog> Log {
			get { return _log; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"ClientLogResponse")]
	[global::System.Serializable]
	public class ClientLogResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	/// <summary>
	/// This class has no members. A ClientSpecs sent inside HelpRequest carries nothing this class
	/// reads, and any fields in it survive only in the extension object.
	/// </summary>
	[ProtoContract(Name=@"ClientSpecs")]
	[global::System.Serializable]
	public class ClientSpecs : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	/// <summary>
	/// This class has no members, so each entry in MetadataResponse.Config keeps its fields only in
	/// the extension object. The entry count still comes through.
	/// </summary>
	[ProtoContract(Name=@"ConfigEntry")]
	[global::System.Serializable]
	public class ConfigEntry : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"ConnectedPlatforms")]
	[global::System.Serializable]
	public class ConnectedPlatforms : IExtensible {
		/// <summary>
		/// false is the default and is not written. Only the connected platforms appear on the
		/// wire.
		/// </summary>
		private bool _facebook;
		[ProtoMember(1, IsRequired=false, Name=@"facebook", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(default(bool))]
		public bool Facebook {
			get { return _facebook; }
			set { _facebook = value; }
		}

		private bool _googlePlay;
		[ProtoMember(2, IsRequired=false, Name=@"google_play", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(default(bool))]
		public bool GooglePlay {
			get { return _googlePlay; }
			set { _googlePlay = value; }
		}

		private bool _gameCenter;
		[ProtoMember(3, IsRequired=false, Name=@"game_center", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(default(bool))]
		public bool GameCenter {
			get { return _gameCenter; }
			set { _gameCenter = value; }
		}

		private bool _guest;
		[ProtoMember(4, IsRequired=false, Name=@"guest", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(default(bool))]
		public bool Guest {
			get { return _guest; }
			set { _guest = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"ConsumeProgressionLevel")]
	[global::System.Serializable]
	public class ConsumeProgressionLevel : IExtensible {
		private int _consumeLevel;
		[ProtoMember(1, IsRequired=false, Name=@"consume_level", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int ConsumeLevel {
			get { return _consumeLevel; }
			set { _consumeLevel = value; }
		}

		// What reaching the next consume level unlocks (ConsumeProgressionTableDO).
		private ConsumeProgressionUnlocks _unlocks = null;
		[ProtoMember(2, IsRequired=false, Name=@"unlocks", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public ConsumeProgressionUnlocks Unlocks {
			get { return _unlocks; }
			set { _unlocks = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"ConsumeProgressionTable")]
	[global::System.Serializable]
	public class ConsumeProgressionTable : IExtensible {
		private readonly List<ConsumeProgressionLevel> _level = new List<ConsumeProgressionLevel>();
		[ProtoMember(1, Name=@"level", DataFormat = DataFormat.Default)]
		public List<ConsumeProgressionLevel> Level {
			get { return _level; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"ConsumeProgressionUnlocks")]
	[global::System.Serializable]
	public class ConsumeProgressionUnlocks : IExtensible {
		// 0: not unlocked here. Crit: the crit chance from then on; fortify slot: its number, 1 first;
		// promotion: the promotion level reached.
		private int _crit;
		[ProtoMember(1, IsRequired=false, Name=@"crit", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int Crit {
			get { return _crit; }
			set { _crit = value; }
		}

		private int _fortifySlot;
		[ProtoMember(2, IsRequired=false, Name=@"fortify_slot", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int FortifySlot {
			get { return _fortifySlot; }
			set { _fortifySlot = value; }
		}

		private int _promotion;
		[ProtoMember(3, IsRequired=false, Name=@"promotion", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int Promotion {
			get { return _promotion; }
			set { _promotion = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"ConsumeUnitsRequest")]
	[global::System.Serializable]
	public class ConsumeUnitsRequest : IExtensible {
		private string _targetId = "";
		[ProtoMember(1, IsRequired=false, Name=@"target_id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string TargetId {
			get { return _targetId; }
			set { _targetId = value; }
		}

		/// <summary>
		/// This is a list of strings, so the same seed id sent twice arrives twice. Nothing here
		/// removes duplicates.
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

	[ProtoContract(Name=@"ConsumeUnitsResponse")]
	[global::System.Serializable]
	public class ConsumeUnitsResponse : IExtensible {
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

		private readonly List<GalleryEntry> _galleryEntry = new List<GalleryEntry>();
		[ProtoMember(3, Name=@"gallery_entry", DataFormat = DataFormat.Default)]
		public List<GalleryEntry> GalleryEntry {
			get { return _galleryEntry; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"ContentEncoding")]
	public enum ContentEncoding {
		[ProtoEnum(Value=0, Name=@"UNENCODED")]
		UNENCODED = 0,
		[ProtoEnum(Value=1, Name=@"GZIP_CONTENT_ENCODING")]
		GZIP_CONTENT_ENCODING = 1,
	}

	[ProtoContract(Name=@"CraftRunesRequest")]
	[global::System.Serializable]
	public class CraftRunesRequest : IExtensible {
		/// <summary>
		/// SINGLE is 0 and the default, so asking for SINGLE sends no crafting_mode field.
		/// </summary>
		private RuneCraftingMode _craftingMode;
		[ProtoMember(1, IsRequired=false, Name=@"crafting_mode", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(RuneCraftingMode.SINGLE)]
		public RuneCraftingMode CraftingMode {
			get { return _craftingMode; }
			set { _craftingMode = value; }
		}

		private readonly List<Rune> _inputRunes = new List<Rune>();
		[ProtoMember(2, Name=@"input_runes", DataFormat = DataFormat.Default)]
		public List<Rune> InputRunes {
			get { return _inputRunes; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"CraftRunesResponse")]
	[global::System.Serializable]
	public class CraftRunesResponse : IExtensible {
		/// <summary>
		/// SUCCESS is 0 and the default. A reply with no response_code reads as SUCCESS.
		/// </summary>
		private RuneCraftingResponseCode _responseCode;
		[ProtoMember(1, IsRequired=false, Name=@"response_code", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(RuneCraftingResponseCode.SUCCESS)]
		public RuneCraftingResponseCode ResponseCode {
			get { return _responseCode; }
			set { _responseCode = value; }
		}

		/// <summary>
		/// A count of 0 is not written, so a reply with no crafted runes carries no
		/// crafted_rune_count.
		/// </summary>
		private int _craftedRuneCount;
		[ProtoMember(2, IsRequired=false, Name=@"crafted_rune_count", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int CraftedRuneCount {
			get { return _craftedRuneCount; }
			set { _craftedRuneCount = value; }
		}

		private readonly List<Rune> _runeInventory = new List<Rune>();
		[ProtoMember(3, Name=@"rune_inventory", DataFormat = DataFormat.Default)]
		public List<Rune> RuneInventory {
			get { return _runeInventory; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"CreateGuildRequest")]
	[global::System.Serializable]
	public class CreateGuildRequest : IExtensible {
		/// <summary>
		/// As in ChangeSettingsRequest, empty text, 0 and GS_OPEN are not written. A guild created
		/// with those values sends fewer fields, but reads back the same.
		/// </summary>
		private string _description = "";
		[ProtoMember(1, IsRequired=false, Name=@"description", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string Description {
			get { return _description; }
			set { _description = value; }
		}

		private int _icon;
		[ProtoMember(2, IsRequired=false, Name=@"icon", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int Icon {
			get { return _icon; }
			set { _icon = value; }
		}

		private string _language = "";
		[ProtoMember(3, IsRequired=false, Name=@"language", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string Language {
			get { return _language; }
			set { _language = value; }
		}

		private string _messageOfTheDay = "";
		[ProtoMember(4, IsRequired=false, Name=@"message_of_the_day", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string MessageOfTheDay {
			get { return _messageOfTheDay; }
			set { _messageOfTheDay = value; }
		}

		private string _name = "";
		[ProtoMember(5, IsRequired=false, Name=@"name", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string Name {
			get { return _name; }
			set { _name = value; }
		}

		private int _requiredLevel;
		[ProtoMember(6, IsRequired=false, Name=@"required_level", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int RequiredLevel {
			get { return _requiredLevel; }
			set { _requiredLevel = value; }
		}

		private GuildStatus _status;
		[ProtoMember(7, IsRequired=false, Name=@"status", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(GuildStatus.GS_OPEN)]
		public GuildStatus Status {
			get { return _status; }
			set { _status = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"CreateGuildResponse")]
	[global::System.Serializable]
	public class CreateGuildResponse : IExtensible {
		private GuildResponseCode _responseCode;
		[ProtoMember(1, IsRequired=false, Name=@"response_code", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(GuildResponseCode.SUCCESS)]
		public GuildResponseCode ResponseCode {
			get { return _responseCode; }
			set { _responseCode = value; }
		}

		private GuildData _guildData = null;
		[ProtoMember(2, IsRequired=false, Name=@"guild_data", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public GuildData GuildData {
			get { return _guildData; }
			set { _guildData = value; }
		}

		private int _playerRemainingGold;
		[ProtoMember(3, IsRequired=false, Name=@"player_remaining_gold", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int PlayerRemainingGold {
			get { return _playerRemainingGold; }
			set { _playerRemainingGold = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"Difficulty")]
	public enum Difficulty {
		[ProtoEnum(Value=0, Name=@"EASY")]
		EASY = 0,
		[ProtoEnum(Value=1, Name=@"MEDIUM")]
		MEDIUM = 1,
		[ProtoEnum(Value=2, Name=@"HARD")]
		HARD = 2,
	}

	[ProtoContract(Name=@"DisplayItemType")]
	public enum DisplayItemType {
		[ProtoEnum(Value=0, Name=@"DISPLAY_UNIT")]
		DISPLAY_UNIT = 0,
		[ProtoEnum(Value=1, Name=@"DISPLAY_RUNE")]
		DISPLAY_RUNE = 1,
		[ProtoEnum(Value=2, Name=@"DISPLAY_GEAR")]
		DISPLAY_GEAR = 2,
		[ProtoEnum(Value=3, Name=@"DISPLAY_CURRENCY")]
		DISPLAY_CURRENCY = 3,
	}

	[ProtoContract(Name=@"DynamicMessage")]
	[global::System.Serializable]
	public class DynamicMessage : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"EnrollRequest")]
	[global::System.Serializable]
	public class EnrollRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"EnrollResponse")]
	[global::System.Serializable]
	public class EnrollResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"EventPlayer")]
	[global::System.Serializable]
	public class EventPlayer : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"EvoUpgradeUnitRequest")]
	[global::System.Serializable]
	public class EvoUpgradeUnitRequest : IExtensible {
		private string _unitId = "";
		[ProtoMember(1, IsRequired=false, Name=@"unit_id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string UnitId {
			get { return _unitId; }
			set { _unitId = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"EvoUpgradeUnitResponse")]
	[global::System.Serializable]
	public class EvoUpgradeUnitResponse : IExtensible {
		private readonly List<GalleryEntry> _galleryEntry = new List<GalleryEntry>();
		[ProtoMember(1, Name=@"gallery_entry", DataFormat = DataFormat.Default)]
		public List<GalleryEntry> GalleryEntry {
			get { return _galleryEntry; }
		}

		private readonly List<Achievement> _achievement = new List<Achievement>();
		[ProtoMember(2, Name=@"achievement", DataFormat = DataFormat.Default)]
		public List<Achievement> Achievement {
			get { return _achievement; }
		}

		private Unit _unit = null;
		[ProtoMember(3, IsRequired=false, Name=@"unit", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public Unit Unit {
			get { return _unit; }
			set { _unit = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"FacebookAllyRequest")]
	[global::System.Serializable]
	public class FacebookAllyRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"FacebookAllyResponse")]
	[global::System.Serializable]
	public class FacebookAllyResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"FailedStoreTransactionEvent")]
	[global::System.Serializable]
	public class FailedStoreTransactionEvent : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"Filter")]
	[global::System.Serializable]
	public class Filter : IExtensible {
		private int _minPlayerLevel;
		[ProtoMember(1, IsRequired=false, Name=@"min_player_level", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int MinPlayerLevel {
			get { return _minPlayerLevel; }
			set { _minPlayerLevel = value; }
		}

		/// <summary>
		/// 0 is the default and is not written, so a maximum of 0 cannot be told from a filter with
		/// no maximum. The same holds for every min and max pair in this class.
		/// </summary>
		private int _maxPlayerLevel;
		[ProtoMember(2, IsRequired=false, Name=@"max_player_level", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int MaxPlayerLevel {
			get { return _maxPlayerLevel; }
			set { _maxPlayerLevel = value; }
		}

		/// <summary>
		/// A double is a fixed 64-bit field, eight bytes when present. 0 is not written, so a
		/// minimum spend of 0 and no minimum spend read alike.
		/// </summary>
		private double _minPlayerSpend;
		[ProtoMember(3, IsRequired=false, Name=@"min_player_spend", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(default(double))]
		public double MinPlayerSpend {
			get { return _minPlayerSpend; }
			set { _minPlayerSpend = value; }
		}

		private double _maxPlayerSpend;
		[ProtoMember(4, IsRequired=false, Name=@"max_player_spend", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(default(double))]
		public double MaxPlayerSpend {
			get { return _maxPlayerSpend; }
			set { _maxPlayerSpend = value; }
		}

		private int _minPveMapNodeUnlocked;
		[ProtoMember(5, IsRequired=false, Name=@"min_pve_map_node_unlocked", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int MinPveMapNodeUnlocked {
			get { return _minPveMapNodeUnlocked; }
			set { _minPveMapNodeUnlocked = value; }
		}

		private int _maxPveMapNodeUnlocked;
		[ProtoMember(6, IsRequired=false, Name=@"max_pve_map_node_unlocked", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int MaxPveMapNodeUnlocked {
			get { return _maxPveMapNodeUnlocked; }
			set { _maxPveMapNodeUnlocked = value; }
		}

		private string _maxPveMapUnlocked = "";
		[ProtoMember(7, IsRequired=false, Name=@"max_pve_map_unlocked", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string MaxPveMapUnlocked {
			get { return _maxPveMapUnlocked; }
			set { _maxPveMapUnlocked = value; }
		}

		private string _minPveMapUnlocked = "";
		[ProtoMember(8, IsRequired=false, Name=@"min_pve_map_unlocked", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string MinPveMapUnlocked {
			get { return _minPveMapUnlocked; }
			set { _minPveMapUnlocked = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"FinalizeFacebookAlliancesRequest")]
	[global::System.Serializable]
	public class FinalizeFacebookAlliancesRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"FinalizeFacebookAlliancesResponse")]
	[global::System.Serializable]
	public class FinalizeFacebookAlliancesResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"FlushSwrveCacheRequest")]
	[global::System.Serializable]
	public class FlushSwrveCacheRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"FlushSwrveCacheResponse")]
	[global::System.Serializable]
	public class FlushSwrveCacheResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"FortifyData")]
	[global::System.Serializable]
	public class FortifyData : IExtensible {
		private float _factionBonus;
		[ProtoMember(1, IsRequired=false, Name=@"faction_bonus", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(default(float))]
		public float FactionBonus {
			get { return _factionBonus; }
			set { _factionBonus = value; }
		}

		private readonly List<FortifyDataRarity> _rarityLevelBonus = new List<FortifyDataRarity>();
		[ProtoMember(2, Name=@"rarity_level_bonus", DataFormat = DataFormat.Default)]
		public List<FortifyDataRarity> RarityLevelBonus {
			get { return _rarityLevelBonus; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"FortifyDataRarity")]
	[global::System.Serializable]
	public class FortifyDataRarity : IExtensible {
		private readonly List<float> _tierLevelBonus = new List<float>();
		[ProtoMember(1, Name=@"tier_level_bonus", DataFormat = DataFormat.Default)]
		public List<float> TierLevelBonus {
			get { return _tierLevelBonus; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"FortifySlot")]
	[global::System.Serializable]
	public class FortifySlot : IExtensible {
		private string _unitDefId = "";
		[ProtoMember(1, IsRequired=false, Name=@"unit_def_id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string UnitDefId {
			get { return _unitDefId; }
			set { _unitDefId = value; }
		}

		private int _index;
		[ProtoMember(2, IsRequired=false, Name=@"index", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int Index {
			get { return _index; }
			set { _index = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"FortifySlotInput")]
	[global::System.Serializable]
	public class FortifySlotInput : IExtensible {
		private string _unitId = "";
		[ProtoMember(1, IsRequired=false, Name=@"unit_id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string UnitId {
			get { return _unitId; }
			set { _unitId = value; }
		}

		private int _index;
		[ProtoMember(2, IsRequired=false, Name=@"index", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int Index {
			get { return _index; }
			set { _index = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"FortifyUnitRequest")]
	[global::System.Serializable]
	public class FortifyUnitRequest : IExtensible {
		private string _parentUnitId = "";
		[ProtoMember(1, IsRequired=false, Name=@"parent_unit_id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string ParentUnitId {
			get { return _parentUnitId; }
			set { _parentUnitId = value; }
		}

		private readonly List<FortifySlotInput> _slot = new List<FortifySlotInput>();
		[ProtoMember(2, Name=@"slot", DataFormat = DataFormat.Default)]
		public List<FortifySlotInput> Slot {
			get { return _slot; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"FortifyUnitResponse")]
	[global::System.Serializable]
	public class FortifyUnitResponse : IExtensible {
		private string _parentUnitId = "";
		[ProtoMember(1, IsRequired=false, Name=@"parent_unit_id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string ParentUnitId {
			get { return _parentUnitId; }
			set { _parentUnitId = value; }
		}

		private readonly List<FortifySlot> _fortifySlot = new List<FortifySlot>();
		[ProtoMember(2, Name=@"fortify_slot", DataFormat = DataFormat.Default)]
		public List<FortifySlot> FortifySlot {
			get { return _fortifySlot; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"Gallery")]
	[global::System.Serializable]
	public class Gallery : IExtensible {
		private readonly List<GalleryEntry> _galleryEntry = new List<GalleryEntry>();
		[ProtoMember(1, Name=@"gallery_entry", DataFormat = DataFormat.Default)]
		public List<GalleryEntry> GalleryEntry {
			get { return _galleryEntry; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"GalleryEntry")]
	[global::System.Serializable]
	public class GalleryEntry : IExtensible {
		private string _id = "";
		[ProtoMember(1, IsRequired=false, Name=@"id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string Id {
			get { return _id; }
			set { _id = value; }
		}

		private bool _owned;
		[ProtoMember(2, IsRequired=false, Name=@"owned", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(default(bool))]
		public bool Owned {
			get { return _owned; }
			set { _owned = value; }
		}

		private bool _fought;
		[ProtoMember(3, IsRequired=false, Name=@"fought", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(default(bool))]
		public bool Fought {
			get { return _fought; }
			set { _fought = value; }
		}

		private bool _defeated;
		[ProtoMember(4, IsRequired=false, Name=@"defeated", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(default(bool))]
		public bool Defeated {
			get { return _defeated; }
			set { _defeated = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"GameChanger")]
	[global::System.Serializable]
	public class GameChanger : IExtensible {
		private string _value = "";
		[ProtoMember(1, IsRequired=false, Name=@"value", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string Value {
			get { return _value; }
			set { _value = value; }
		}

		/// <summary>
		/// This Type is an int. GameChangerEffect.Type is a string, so the two do not compare
		/// directly.
		/// </summary>
		private int _type;
		[ProtoMember(2, IsRequired=false, Name=@"type", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int Type {
			get { return _type; }
			set { _type = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"GameChangerEffect")]
	[global::System.Serializable]
	public class GameChangerEffect : IExtensible {
		/// <summary>
		/// This Type is a string, unlike GameChanger.Type, which is an int.
		/// </summary>
		private string _type = "";
		[ProtoMember(1, IsRequired=false, Name=@"type", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string Type {
			get { return _type; }
			set { _type = value; }
		}

		private int _effectValue;
		[ProtoMember(2, IsRequired=false, Name=@"effect_value", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int EffectValue {
			get { return _effectValue; }
			set { _effectValue = value; }
		}

		private string _effectValueDescription = "";
		[ProtoMember(3, IsRequired=false, Name=@"effect_value_description", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string EffectValueDescription {
			get { return _effectValueDescription; }
			set { _effectValueDescription = value; }
		}

		private readonly List<string> _playerItemTargetId = new List<string>();
		[ProtoMember(4, Name=@"player_item_target_id", DataFormat = DataFormat.Default)]
		public List<string> PlayerItemTargetId {
			get { return _playerItemTargetId; }
		}

		private readonly List<string> _enemyItemTargetId = new List<string>();
		[ProtoMember(5, Name=@"enemy_item_target_id", DataFormat = DataFormat.Default)]
		public List<string> EnemyItemTargetId {
			get { return _enemyItemTargetId; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"GameDataRequest")]
	[global::System.Serializable]
	public class GameDataRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"GameDataResponse")]
	[global::System.Serializable]
	public class GameDataResponse : IExtensible {
		private readonly List<UnitDef> _units = new List<UnitDef>();
		[ProtoMember(1, Name=@"units", DataFormat = DataFormat.Default)]
		public List<UnitDef> Units {
			get { return _units; }
		}

		private readonly List<RuneDef> _runes = new List<RuneDef>();
		[ProtoMember(2, Name=@"runes", DataFormat = DataFormat.Default)]
		public List<RuneDef> Runes {
			get { return _runes; }
		}

		private readonly List<BattleEnvironment> _battleEnvironments = new List<BattleEnvironment>();
		[ProtoMember(3, Name=@"battle_environments", DataFormat = DataFormat.Default)]
		public List<BattleEnvironment> BattleEnvironments {
			get { return _battleEnvironments; }
		}

		private readonly List<InterstitialMessage> _interstitialMessages = new List<InterstitialMessage>();
		[ProtoMember(4, Name=@"interstitial_messages", DataFormat = DataFormat.Default)]
		public List<InterstitialMessage> InterstitialMessages {
			get { return _interstitialMessages; }
		}

		// The fortify definitions the units' fortify tables are made from (FortifyTableDefinitionCollectionDO,
		// FortifyBonusCalculatorDO), which no other reply carries.
		private readonly List<ArchetypeDef> _archetypes = new List<ArchetypeDef>();
		[ProtoMember(5, Name=@"archetypes", DataFormat = DataFormat.Default)]
		public List<ArchetypeDef> Archetypes {
			get { return _archetypes; }
		}

		private FortifyData _fortifyData = null;
		[ProtoMember(6, IsRequired=false, Name=@"fortify_data", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public FortifyData FortifyData {
			get { return _fortifyData; }
			set { _fortifyData = value; }
		}

		// The consume xp each consume level starts at (level 1 first), the units' consume level table.
		private readonly List<int> _consumeLevelXp = new List<int>();
		/// <summary>
		/// Not packed: each level's xp is its own tag-7 varint. With level 1 first, level L starts
		/// at ConsumeLevelXp[L - 1].
		/// </summary>
		[ProtoMember(7, Name=@"consume_level_xp", DataFormat = DataFormat.TwosComplement)]
		public List<int> ConsumeLevelXp {
			get { return _consumeLevelXp; }
		}

		// The gear definitions, and the gold a sold gear brings by rarity (rarity 1 first).
		private readonly List<GearDef> _gearDefs = new List<GearDef>();
		[ProtoMember(8, Name=@"gear_defs", DataFormat = DataFormat.Default)]
		public List<GearDef> GearDefs {
			get { return _gearDefs; }
		}

		/// <summary>
		/// Indexed by rarity - 1, as rarity 1 comes first. With entries 10, 25 and 60, a rarity-3
		/// gear sells for GearRarityGold[2] = 60. Each entry is its own tag-9 varint.
		/// </summary>
		private readonly List<int> _gearRarityGold = new List<int>();
		[ProtoMember(9, Name=@"gear_rarity_gold", DataFormat = DataFormat.TwosComplement)]
		public List<int> GearRarityGold {
			get { return _gearRarityGold; }
		}

		// The xp each unit level starts at (level 1 first, up to the units' MaxLevel), every unit's level table.
		private readonly List<int> _unitLevelXp = new List<int>();
		/// <summary>
		/// Level L starts at UnitLevelXp[L - 1]. With entries 0, 100 and 250, a unit with 180 xp is
		/// level 2 and 80 xp into it; it needs 250 - 180 = 70 more to reach level 3.
		/// </summary>
		[ProtoMember(10, Name=@"unit_level_xp", DataFormat = DataFormat.TwosComplement)]
		public List<int> UnitLevelXp {
			get { return _unitLevelXp; }
		}

		// The nexus maps' definitions (MapDefinitionCollectionDO, the domain's NexusMapDefinitionCollection
		// that each nexus map status names by its map id): no other reply carries them.
		private readonly List<PveMap> _nexusMaps = new List<PveMap>();
		[ProtoMember(11, Name=@"nexus_maps", DataFormat = DataFormat.Default)]
		public List<PveMap> NexusMaps {
			get { return _nexusMaps; }
		}

		// The gems a unit's prestige gear slot costs by the unit's rarity (rarity 1 first), and a squad's
		// prestige rune slot (Domain.PrestigeGearSlotGemCost, PrestigeRuneUnlockCost): no other reply carries them.
		private readonly List<int> _prestigeGearSlotGemCost = new List<int>();
		/// <summary>
		/// A unit of rarity R costs PrestigeGearSlotGemCost[R - 1] gems. With entries 50 and 100, a
		/// rarity-2 unit pays 100.
		/// </summary>
		[ProtoMember(12, Name=@"prestige_gear_slot_gem_cost", DataFormat = DataFormat.TwosComplement)]
		public List<int> PrestigeGearSlotGemCost {
			get { return _prestigeGearSlotGemCost; }
		}

		private int _prestigeRuneUnlockCost;
		[ProtoMember(13, IsRequired=false, Name=@"prestige_rune_unlock_cost", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int PrestigeRuneUnlockCost {
			get { return _prestigeRuneUnlockCost; }
			set { _prestigeRuneUnlockCost = value; }
		}

		// The pack voucher definitions (PackVoucherDefinitionDO): no other reply carries them.
		private readonly List<Voucher> _vouchers = new List<Voucher>();
		[ProtoMember(14, Name=@"vouchers", DataFormat = DataFormat.Default)]
		public List<Voucher> Vouchers {
			get { return _vouchers; }
		}

		// The nexus key definitions (NexusKeyDefinitionsDO): no other reply carries them.
		private readonly List<Key> _keys = new List<Key>();
		[ProtoMember(15, Name=@"keys", DataFormat = DataFormat.Default)]
		public List<Key> Keys {
			get { return _keys; }
		}

		// What each consume level unlocks, the units' consume progression table.
		private ConsumeProgressionTable _consumeProgression = null;
		[ProtoMember(16, IsRequired=false, Name=@"consume_progression", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public ConsumeProgressionTable ConsumeProgression {
			get { return _consumeProgression; }
			set { _consumeProgression = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"GameEventRequest")]
	[global::System.Serializable]
	public class GameEventRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"GameEventResponse")]
	[global::System.Serializable]
	public class GameEventResponse : IExtensible {
		private readonly List<PVPEvent> _pvpEvent = new List<PVPEvent>();
		[ProtoMember(1, Name=@"pvp_event", DataFormat = DataFormat.Default)]
		public List<PVPEvent> PvpEvent {
			get { return _pvpEvent; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	// A gear definition as the game data carries it (GearDefinitionDO): no other reply carries them.
	[ProtoContract(Name=@"GearDef")]
	[global::System.Serializable]
	public class GearDef : IExtensible {
		private string _id = "";
		[ProtoMember(1, IsRequired=false, Name=@"id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string Id {
			get { return _id; }
			set { _id = value; }
		}

		private string _icon = "";
		[ProtoMember(2, IsRequired=false, Name=@"icon", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string Icon {
			get { return _icon; }
			set { _icon = value; }
		}

		private string _title = "";
		[ProtoMember(3, IsRequired=false, Name=@"title", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string Title {
			get { return _title; }
			set { _title = value; }
		}

		private string _description = "";
		[ProtoMember(4, IsRequired=false, Name=@"description", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string Description {
			get { return _description; }
			set { _description = value; }
		}

		private int _rarity;
		[ProtoMember(5, IsRequired=false, Name=@"rarity", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int Rarity {
			get { return _rarity; }
			set { _rarity = value; }
		}

		private readonly List<string> _runeKeys = new List<string>();
		[ProtoMember(6, Name=@"rune_keys", DataFormat = DataFormat.Default)]
		public List<string> RuneKeys {
			get { return _runeKeys; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"Gear")]
	[global::System.Serializable]
	public class Gear : IExtensible {
		private string _gearDefId = "";
		[ProtoMember(1, IsRequired=false, Name=@"gear_def_id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string GearDefId {
			get { return _gearDefId; }
			set { _gearDefId = value; }
		}

		private string _gearId = "";
		[ProtoMember(2, IsRequired=false, Name=@"gear_id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string GearId {
			get { return _gearId; }
			set { _gearId = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"GetGuildByNameRequest")]
	[global::System.Serializable]
	public class GetGuildByNameRequest : IExtensible {
		private string _guildName = "";
		[ProtoMember(1, IsRequired=false, Name=@"guild_name", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string GuildName {
			get { return _guildName; }
			set { _guildName = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"GetGuildSearchResponse")]
	[global::System.Serializable]
	public class GetGuildSearchResponse : IExtensible {
		private GuildResponseCode _responseCode;
		[ProtoMember(1, IsRequired=false, Name=@"response_code", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(GuildResponseCode.SUCCESS)]
		public GuildResponseCode ResponseCode {
			get { return _responseCode; }
			set { _responseCode = value; }
		}

		/// <summary>
		/// This is a list here, unlike the single GuildData in the other guild replies. A search
		/// with no match reads back as an empty list.
		/// </summary>
		private readonly List<GuildData> _guildData = new List<GuildData>();
		[ProtoMember(2, Name=@"guild_data", DataFormat = DataFormat.Default)]
		public List<GuildData> GuildData {
			get { return _guildData; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"GetKeysCheatRequest")]
	[global::System.Serializable]
	public class GetKeysCheatRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"GetKeysCheatResponse")]
	[global::System.Serializable]
	public class GetKeysCheatResponse : IExtensible {
		private int _keyId;
		[ProtoMember(1, IsRequired=false, Name=@"key_id", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int KeyId {
			get { return _keyId; }
			set { _keyId = value; }
		}

		private int _numKeys;
		[ProtoMember(2, IsRequired=false, Name=@"num_keys", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int NumKeys {
			get { return _numKeys; }
			set { _numKeys = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"GetRecommendedGuildsRequest")]
	[global::System.Serializable]
	public class GetRecommendedGuildsRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"GetRosterRequest")]
	[global::System.Serializable]
	public class GetRosterRequest : IExtensible {
		private string _unitDefList = "";
		[ProtoMember(1, IsRequired=false, Name=@"unit_def_list", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string UnitDefList {
			get { return _unitDefList; }
			set { _unitDefList = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"GetRosterResponse")]
	[global::System.Serializable]
	public class GetRosterResponse : IExtensible {
		private readonly List<Unit> _unit = new List<Unit>();
		[ProtoMember(1, Name=@"unit", DataFormat = DataFormat.Default)]
		public List<Unit> Unit {
			get { return _unit; }
		}

		private readonly List<Squad> _squad = new List<Squad>();
		[ProtoMember(2, Name=@"squad", DataFormat = DataFormat.Default)]
		public List<Squad> Squad {
			get { return _squad; }
		}

		private Gallery _gallery = null;
		[ProtoMember(3, IsRequired=false, Name=@"gallery", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public Gallery Gallery {
			get { return _gallery; }
			set { _gallery = value; }
		}

		private int _squadSlotsAvailable;
		[ProtoMember(4, IsRequired=false, Name=@"squad_slots_available", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int SquadSlotsAvailable {
			get { return _squadSlotsAvailable; }
			set { _squadSlotsAvailable = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"GetRunesRequest")]
	[global::System.Serializable]
	public class GetRunesRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"GetRunesResponse")]
	[global::System.Serializable]
	public class GetRunesResponse : IExtensible {
		private readonly List<Rune> _rune = new List<Rune>();
		[ProtoMember(1, Name=@"rune", DataFormat = DataFormat.Default)]
		public List<Rune> Rune {
			get { return _rune; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"GetVouchersCheatRequest")]
	[global::System.Serializable]
	public class GetVouchersCheatRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"GetVouchersCheatResponse")]
	[global::System.Serializable]
	public class GetVouchersCheatResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"Gift")]
	[global::System.Serializable]
	public class Gift : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"GuaranteeMessage")]
	[global::System.Serializable]
	public class GuaranteeMessage : IExtensible {
		private string _iconKey = "";
		[ProtoMember(1, IsRequired=false, Name=@"icon_key", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string IconKey {
			get { return _iconKey; }
			set { _iconKey = value; }
		}

		private string _iconDescriptionKey = "";
		[ProtoMember(2, IsRequired=false, Name=@"icon_description_key", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string IconDescriptionKey {
			get { return _iconDescriptionKey; }
			set { _iconDescriptionKey = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"GuildData")]
	[global::System.Serializable]
	public class GuildData : IExtensible {
		private string _name = "";
		[ProtoMember(1, IsRequired=false, Name=@"name", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string Name {
			get { return _name; }
			set { _name = value; }
		}

		private string _description = "";
		[ProtoMember(2, IsRequired=false, Name=@"description", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string Description {
			get { return _description; }
			set { _description = value; }
		}

		private int _icon;
		[ProtoMember(3, IsRequired=false, Name=@"icon", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int Icon {
			get { return _icon; }
			set { _icon = value; }
		}

		private string _messageOfTheDay = "";
		[ProtoMember(4, IsRequired=false, Name=@"message_of_the_day", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string MessageOfTheDay {
			get { return _messageOfTheDay; }
			set { _messageOfTheDay = value; }
		}

		private GuildStatus _status;
		[ProtoMember(5, IsRequired=false, Name=@"status", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(GuildStatus.GS_OPEN)]
		public GuildStatus Status {
			get { return _status; }
			set { _status = value; }
		}

		/// <summary>
		/// A long of 0 is the default and is not written. A guild with no creation date reads 0.
		/// </summary>
		private long _creationDate;
		[ProtoMember(6, IsRequired=false, Name=@"creation_date", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(long))]
		public long CreationDate {
			get { return _creationDate; }
			set { _creationDate = value; }
		}

		private string _id = "";
		[ProtoMember(7, IsRequired=false, Name=@"id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string Id {
			get { return _id; }
			set { _id = value; }
		}

		private string _language = "";
		[ProtoMember(8, IsRequired=false, Name=@"language", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string Language {
			get { return _language; }
			set { _language = value; }
		}

		private int _requiredPlayerLevel;
		[ProtoMember(9, IsRequired=false, Name=@"required_player_level", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int RequiredPlayerLevel {
			get { return _requiredPlayerLevel; }
			set { _requiredPlayerLevel = value; }
		}

		/// <summary>
		/// Members and PendingRequests read as empty lists, never null, when a guild is sent
		/// without them.
		/// </summary>
		private readonly List<GuildMember> _members = new List<GuildMember>();
		[ProtoMember(10, Name=@"members", DataFormat = DataFormat.Default)]
		public List<GuildMember> Members {
			get { return _members; }
		}

		private readonly List<GuildPendingJoinRequest> _pendingRequests = new List<GuildPendingJoinRequest>();
		[ProtoMember(11, Name=@"pending_requests", DataFormat = DataFormat.Default)]
		public List<GuildPendingJoinRequest> PendingRequests {
			get { return _pendingRequests; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"GuildEventMessage")]
	[global::System.Serializable]
	public class GuildEventMessage : IExtensible {
		private string _title = "";
		[ProtoMember(1, IsRequired=false, Name=@"title", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string Title {
			get { return _title; }
			set { _title = value; }
		}

		private long _time;
		[ProtoMember(2, IsRequired=false, Name=@"time", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(long))]
		public long Time {
			get { return _time; }
			set { _time = value; }
		}

		private string _text = "";
		[ProtoMember(3, IsRequired=false, Name=@"text", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string Text {
			get { return _text; }
			set { _text = value; }
		}

		private readonly List<GuildEventMessageParam> _params = new List<GuildEventMessageParam>();
		[ProtoMember(4, Name=@"params", DataFormat = DataFormat.Default)]
		public List<GuildEventMessageParam> Params {
			get { return _params; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"GuildEventMessageParam")]
	[global::System.Serializable]
	public class GuildEventMessageParam : IExtensible {
		private bool _locKey;
		[ProtoMember(1, IsRequired=false, Name=@"loc_key", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(default(bool))]
		public bool LocKey {
			get { return _locKey; }
			set { _locKey = value; }
		}

		private string _text = "";
		[ProtoMember(2, IsRequired=false, Name=@"text", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string Text {
			get { return _text; }
			set { _text = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"GuildIcon")]
	[global::System.Serializable]
	public class GuildIcon : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"GuildInfoRequest")]
	[global::System.Serializable]
	public class GuildInfoRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"GuildInfoResponse")]
	[global::System.Serializable]
	public class GuildInfoResponse : IExtensible {
		private GuildResponseCode _responseCode;
		[ProtoMember(1, IsRequired=false, Name=@"response_code", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(GuildResponseCode.SUCCESS)]
		public GuildResponseCode ResponseCode {
			get { return _responseCode; }
			set { _responseCode = value; }
		}

		private GuildData _guildData = null;
		[ProtoMember(2, IsRequired=false, Name=@"guild_data", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public GuildData GuildData {
			get { return _guildData; }
			set { _guildData = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"GuildMember")]
	[global::System.Serializable]
	public class GuildMember : IExtensible {
		private string _name = "";
		[ProtoMember(1, IsRequired=false, Name=@"name", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string Name {
			get { return _name; }
			set { _name = value; }
		}

		private string _id = "";
		[ProtoMember(2, IsRequired=false, Name=@"id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string Id {
			get { return _id; }
			set { _id = value; }
		}

		private long _joinDate;
		[ProtoMember(3, IsRequired=false, Name=@"join_date", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(long))]
		public long JoinDate {
			get { return _joinDate; }
			set { _joinDate = value; }
		}

		private long _lastLoginDate;
		[ProtoMember(4, IsRequired=false, Name=@"last_login_date", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(long))]
		public long LastLoginDate {
			get { return _lastLoginDate; }
			set { _lastLoginDate = value; }
		}

		private int _playerLevel;
		[ProtoMember(5, IsRequired=false, Name=@"player_level", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int PlayerLevel {
			get { return _playerLevel; }
			set { _playerLevel = value; }
		}

		/// <summary>
		/// GR_MEMBER is 0 and the default, so only officer and leader ranks are written.
		/// </summary>
		private GuildRank _rank;
		[ProtoMember(6, IsRequired=false, Name=@"rank", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(GuildRank.GR_MEMBER)]
		public GuildRank Rank {
			get { return _rank; }
			set { _rank = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"GuildMessagesRequest")]
	[global::System.Serializable]
	public class GuildMessagesRequest : IExtensible {
		private string _newChatText = "";
		[ProtoMember(1, IsRequired=false, Name=@"new_chat_text", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string NewChatText {
			get { return _newChatText; }
			set { _newChatText = value; }
		}

		/// <summary>
		/// 0 is the default and is not written. A request with no known message time cannot be told
		/// from one that sends 0.
		/// </summary>
		private long _lastKnownMessageTime;
		[ProtoMember(2, IsRequired=false, Name=@"last_known_message_time", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(long))]
		public long LastKnownMessageTime {
			get { return _lastKnownMessageTime; }
			set { _lastKnownMessageTime = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"GuildMessagesResponse")]
	[global::System.Serializable]
	public class GuildMessagesResponse : IExtensible {
		private GuildResponseCode _responseCode;
		[ProtoMember(1, IsRequired=false, Name=@"response_code", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(GuildResponseCode.SUCCESS)]
		public GuildResponseCode ResponseCode {
			get { return _responseCode; }
			set { _responseCode = value; }
		}

		private readonly List<GuildPlayerChat> _chatMessages = new List<GuildPlayerChat>();
		[ProtoMember(2, Name=@"chat_messages", DataFormat = DataFormat.Default)]
		public List<GuildPlayerChat> ChatMessages {
			get { return _chatMessages; }
		}

		private readonly List<GuildEventMessage> _eventMessages = new List<GuildEventMessage>();
		[ProtoMember(3, Name=@"event_messages", DataFormat = DataFormat.Default)]
		public List<GuildEventMessage> EventMessages {
			get { return _eventMessages; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"GuildPendingJoinRequest")]
	[global::System.Serializable]
	public class GuildPendingJoinRequest : IExtensible {
		private string _name = "";
		[ProtoMember(1, IsRequired=false, Name=@"name", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string Name {
			get { return _name; }
			set { _name = value; }
		}

		private string _id = "";
		[ProtoMember(2, IsRequired=false, Name=@"id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string Id {
			get { return _id; }
			set { _id = value; }
		}

		private int _playerLevel;
		[ProtoMember(3, IsRequired=false, Name=@"player_level", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int PlayerLevel {
			get { return _playerLevel; }
			set { _playerLevel = value; }
		}

		private long _requestDate;
		[ProtoMember(4, IsRequired=false, Name=@"request_date", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(long))]
		public long RequestDate {
			get { return _requestDate; }
			set { _requestDate = value; }
		}

		private string _applicationText = "";
		[ProtoMember(5, IsRequired=false, Name=@"application_text", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string ApplicationText {
			get { return _applicationText; }
			set { _applicationText = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"GuildPlayerChat")]
	[global::System.Serializable]
	public class GuildPlayerChat : IExtensible {
		private string _text = "";
		[ProtoMember(1, IsRequired=false, Name=@"text", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string Text {
			get { return _text; }
			set { _text = value; }
		}

		private long _time;
		[ProtoMember(2, IsRequired=false, Name=@"time", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(long))]
		public long Time {
			get { return _time; }
			set { _time = value; }
		}

		private string _playerName = "";
		[ProtoMember(3, IsRequired=false, Name=@"player_name", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string PlayerName {
			get { return _playerName; }
			set { _playerName = value; }
		}

		private int _playerLevel;
		[ProtoMember(4, IsRequired=false, Name=@"player_level", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int PlayerLevel {
			get { return _playerLevel; }
			set { _playerLevel = value; }
		}

		/// <summary>
		/// GR_MEMBER is 0 and the default, so a member's chat line carries no rank field.
		/// </summary>
		private GuildRank _playerRank;
		[ProtoMember(5, IsRequired=false, Name=@"player_rank", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(GuildRank.GR_MEMBER)]
		public GuildRank PlayerRank {
			get { return _playerRank; }
			set { _playerRank = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"GuildRank")]
	public enum GuildRank {
		[ProtoEnum(Value=0, Name=@"GR_MEMBER")]
		GR_MEMBER = 0,
		[ProtoEnum(Value=1, Name=@"GR_OFFICER")]
		GR_OFFICER = 1,
		[ProtoEnum(Value=2, Name=@"GR_LEADER")]
		GR_LEADER = 2,
	}

	[ProtoContract(Name=@"GuildResponseCode")]
	public enum GuildResponseCode {
		[ProtoEnum(Value=0, Name=@"SUCCESS")]
		SUCCESS = 0,
		[ProtoEnum(Value=1, Name=@"NOT_IN_GUILD")]
		NOT_IN_GUILD = 1,
		[ProtoEnum(Value=2, Name=@"GUILD_NOT_FOUND")]
		GUILD_NOT_FOUND = 2,
		[ProtoEnum(Value=3, Name=@"GUILD_FULL")]
		GUILD_FULL = 3,
		[ProtoEnum(Value=4, Name=@"GUILD_APPLICATIONS_FULL")]
		GUILD_APPLICATIONS_FULL = 4,
		[ProtoEnum(Value=5, Name=@"GUILD_NAME_NOT_UNIQUE")]
		GUILD_NAME_NOT_UNIQUE = 5,
		[ProtoEnum(Value=6, Name=@"GUILD_NAME_CONTAINS_PROFANITY")]
		GUILD_NAME_CONTAINS_PROFANITY = 6,
		[ProtoEnum(Value=7, Name=@"GUILD_CAN_NOT_CHANGE_STATUS_WITH_PENDING_APPLICATIONS")]
		GUILD_CAN_NOT_CHANGE_STATUS_WITH_PENDING_APPLICATIONS = 7,
		[ProtoEnum(Value=8, Name=@"CHAT_MESSAGE_TOO_LONG")]
		CHAT_MESSAGE_TOO_LONG = 8,
	}

	[ProtoContract(Name=@"GuildStatus")]
	public enum GuildStatus {
		[ProtoEnum(Value=0, Name=@"GS_OPEN")]
		GS_OPEN = 0,
		[ProtoEnum(Value=1, Name=@"GS_APPLICATION_ONLY")]
		GS_APPLICATION_ONLY = 1,
		[ProtoEnum(Value=2, Name=@"GS_CLOSED")]
		GS_CLOSED = 2,
	}

	[ProtoContract(Name=@"HelpRequest")]
	[global::System.Serializable]
	public class HelpRequest : IExtensible {
		private string _description = "";
		[ProtoMember(1, IsRequired=false, Name=@"description", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string Description {
			get { return _description; }
			set { _description = value; }
		}

		private string _email = "";
		[ProtoMember(2, IsRequired=false, Name=@"email", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string Email {
			get { return _email; }
			set { _email = value; }
		}

		private string _issueType = "";
		[ProtoMember(3, IsRequired=false, Name=@"issue_type", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string IssueType {
			get { return _issueType; }
			set { _issueType = value; }
		}

		private ClientSpecs _clientSpecs = null;
		[ProtoMember(4, IsRequired=false, Name=@"client_specs", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public ClientSpecs ClientSpecs {
			get { return _clientSpecs; }
			set { _clientSpecs = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"HelpResponse")]
	[global::System.Serializable]
	public class HelpResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"HighlightColor")]
	[global::System.Serializable]
	public class HighlightColor : IExtensible {
		private int _r;
		[ProtoMember(1, IsRequired=false, Name=@"r", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int R {
			get { return _r; }
			set { _r = value; }
		}

		private int _g;
		[ProtoMember(2, IsRequired=false, Name=@"g", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int G {
			get { return _g; }
			set { _g = value; }
		}

		private int _b;
		/// <summary>
		/// Each of the three colour parts reads 0 when not sent. A colour of all zeros serializes
		/// to zero bytes.
		/// </summary>
		[ProtoMember(3, IsRequired=false, Name=@"b", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int B {
			get { return _b; }
			set { _b = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"IncreaseSquadLevelRequest")]
	[global::System.Serializable]
	public class IncreaseSquadLevelRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"Initiative")]
	public enum Initiative {
		[ProtoEnum(Value=0, Name=@"SLOW")]
		SLOW = 0,
		[ProtoEnum(Value=1, Name=@"MEDIUM")]
		MEDIUM = 1,
		[ProtoEnum(Value=2, Name=@"FAST")]
		FAST = 2,
	}

	[ProtoContract(Name=@"InterstitialAnnouncementContent")]
	[global::System.Serializable]
	public class InterstitialAnnouncementContent : IExtensible {
		private string _type = "";
		[ProtoMember(1, IsRequired=false, Name=@"type", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string Type {
			get { return _type; }
			set { _type = value; }
		}

		private string _data = "";
		[ProtoMember(2, IsRequired=false, Name=@"data", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string Data {
			get { return _data; }
			set { _data = value; }
		}

		private readonly List<string> _listData = new List<string>();
		[ProtoMember(3, Name=@"list_data", DataFormat = DataFormat.Default)]
		public List<string> ListData {
			get { return _listData; }
		}

		private string _modifier = "";
		[ProtoMember(4, IsRequired=false, Name=@"modifier", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string Modifier {
			get { return _modifier; }
			set { _modifier = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"InterstitialLinkTyped")]
	[global::System.Serializable]
	public class InterstitialLinkTyped : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"InterstitialMessage")]
	[global::System.Serializable]
	public class InterstitialMessage : IExtensible {
		private string _burstlyZoneId = "";
		[ProtoMember(1, IsRequired=false, Name=@"burstly_zone_id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string BurstlyZoneId {
			get { return _burstlyZoneId; }
			set { _burstlyZoneId = value; }
		}

		private string _id = "";
		[ProtoMember(2, IsRequired=false, Name=@"id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string Id {
			get { return _id; }
			set { _id = value; }
		}

		private string _link = "";
		[ProtoMember(3, IsRequired=false, Name=@"link", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string Link {
			get { return _link; }
			set { _link = value; }
		}

		private string _messageKey = "";
		[ProtoMember(4, IsRequired=false, Name=@"message_key", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string MessageKey {
			get { return _messageKey; }
			set { _messageKey = value; }
		}

		private readonly List<string> _textureKey = new List<string>();
		[ProtoMember(5, Name=@"texture_key", DataFormat = DataFormat.Default)]
		public List<string> TextureKey {
			get { return _textureKey; }
		}

		private string _titleKey = "";
		[ProtoMember(6, IsRequired=false, Name=@"title_key", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string TitleKey {
			get { return _titleKey; }
			set { _titleKey = value; }
		}

		private ViewRequirement _viewRequirement = null;
		[ProtoMember(7, IsRequired=false, Name=@"view_requirement", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public ViewRequirement ViewRequirement {
			get { return _viewRequirement; }
			set { _viewRequirement = value; }
		}

		/// <summary>
		/// Each long here, from HiddenUntil to StartTime, reads 0 when it was not sent.
		/// </summary>
		private long _hiddenUntil;
		[ProtoMember(8, IsRequired=false, Name=@"hidden_until", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(long))]
		public long HiddenUntil {
			get { return _hiddenUntil; }
			set { _hiddenUntil = value; }
		}

		private long _hiddenAfter;
		[ProtoMember(9, IsRequired=false, Name=@"hidden_after", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(long))]
		public long HiddenAfter {
			get { return _hiddenAfter; }
			set { _hiddenAfter = value; }
		}

		private string _urlLink = "";
		[ProtoMember(10, IsRequired=false, Name=@"url_link", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string UrlLink {
			get { return _urlLink; }
			set { _urlLink = value; }
		}

		private string _subtitleKey = "";
		[ProtoMember(11, IsRequired=false, Name=@"subtitle_key", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string SubtitleKey {
			get { return _subtitleKey; }
			set { _subtitleKey = value; }
		}

		private int _maxViewCount;
		[ProtoMember(12, IsRequired=false, Name=@"max_view_count", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int MaxViewCount {
			get { return _maxViewCount; }
			set { _maxViewCount = value; }
		}

		private long _expireTime;
		[ProtoMember(13, IsRequired=false, Name=@"expire_time", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(long))]
		public long ExpireTime {
			get { return _expireTime; }
			set { _expireTime = value; }
		}

		private string _summaryKey = "";
		[ProtoMember(14, IsRequired=false, Name=@"summary_key", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string SummaryKey {
			get { return _summaryKey; }
			set { _summaryKey = value; }
		}

		private string _summaryThumb = "";
		[ProtoMember(15, IsRequired=false, Name=@"summary_thumb", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string SummaryThumb {
			get { return _summaryThumb; }
			set { _summaryThumb = value; }
		}

		private string _loadingScreenTextKey = "";
		[ProtoMember(16, IsRequired=false, Name=@"loading_screen_text_key", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string LoadingScreenTextKey {
			get { return _loadingScreenTextKey; }
			set { _loadingScreenTextKey = value; }
		}

		private string _loadingScreenSubtextKey = "";
		[ProtoMember(17, IsRequired=false, Name=@"loading_screen_subtext_key", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string LoadingScreenSubtextKey {
			get { return _loadingScreenSubtextKey; }
			set { _loadingScreenSubtextKey = value; }
		}

		private int _loadingScreenWeight;
		[ProtoMember(18, IsRequired=false, Name=@"loading_screen_weight", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int LoadingScreenWeight {
			get { return _loadingScreenWeight; }
			set { _loadingScreenWeight = value; }
		}

		private string _packId = "";
		[ProtoMember(19, IsRequired=false, Name=@"pack_id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string PackId {
			get { return _packId; }
			set { _packId = value; }
		}

		private string _bulkPackId = "";
		[ProtoMember(20, IsRequired=false, Name=@"bulk_pack_id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string BulkPackId {
			get { return _bulkPackId; }
			set { _bulkPackId = value; }
		}

		private long _startTime;
		[ProtoMember(21, IsRequired=false, Name=@"start_time", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(long))]
		public long StartTime {
			get { return _startTime; }
			set { _startTime = value; }
		}

		private string _messageType = "";
		[ProtoMember(22, IsRequired=false, Name=@"message_type", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string MessageType {
			get { return _messageType; }
			set { _messageType = value; }
		}

		private bool _featured;
		[ProtoMember(23, IsRequired=false, Name=@"featured", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(default(bool))]
		public bool Featured {
			get { return _featured; }
			set { _featured = value; }
		}

		private string _announcementFooterText = "";
		[ProtoMember(24, IsRequired=false, Name=@"announcement_footer_text", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string AnnouncementFooterText {
			get { return _announcementFooterText; }
			set { _announcementFooterText = value; }
		}

		private string _announcementButtonText = "";
		[ProtoMember(25, IsRequired=false, Name=@"announcement_button_text", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string AnnouncementButtonText {
			get { return _announcementButtonText; }
			set { _announcementButtonText = value; }
		}

		private readonly List<string> _data = new List<string>();
		[ProtoMember(26, Name=@"data", DataFormat = DataFormat.Default)]
		public List<string> Data {
			get { return _data; }
		}

		private readonly List<GuaranteeMessage> _guaranteeMessage = new List<GuaranteeMessage>();
		[ProtoMember(27, Name=@"guarantee_message", DataFormat = DataFormat.Default)]
		public List<GuaranteeMessage> GuaranteeMessage {
			get { return _guaranteeMessage; }
		}

		private readonly List<Claim> _claim = new List<Claim>();
		[ProtoMember(28, Name=@"claim", DataFormat = DataFormat.Default)]
		public List<Claim> Claim {
			get { return _claim; }
		}

		/// <summary>
		/// This is a list, not a map. Two entries with the same key both arrive, in wire order, and
		/// the reader must choose which one wins.
		/// </summary>
		private readonly List<InterstitialParam> _param = new List<InterstitialParam>();
		[ProtoMember(29, Name=@"param", DataFormat = DataFormat.Default)]
		public List<InterstitialParam> Param {
			get { return _param; }
		}

		private readonly List<int> _interstitialType = new List<int>();
		[ProtoMember(30, Name=@"interstitial_type", DataFormat = DataFormat.TwosComplement)]
		public List<int> InterstitialType {
			get { return _interstitialType; }
		}

		private readonly List<InterstitialAnnouncementContent> _announcementContent = new List<InterstitialAnnouncementContent>();
		[ProtoMember(31, Name=@"announcement_content", DataFormat = DataFormat.Default)]
		public List<InterstitialAnnouncementContent> AnnouncementContent {
			get { return _announcementContent; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"InterstitialMessageEntry")]
	[global::System.Serializable]
	public class InterstitialMessageEntry : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"InterstitialMessageRequest")]
	[global::System.Serializable]
	public class InterstitialMessageRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"InterstitialMessageResponse")]
	[global::System.Serializable]
	public class InterstitialMessageResponse : IExtensible {
		private readonly List<InterstitialMessage> _messages = new List<InterstitialMessage>();
		[ProtoMember(1, Name=@"messages", DataFormat = DataFormat.Default)]
		public List<InterstitialMessage> Messages {
			get { return _messages; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"InterstitialParam")]
	[global::System.Serializable]
	public class InterstitialParam : IExtensible {
		private string _key = "";
		[ProtoMember(1, IsRequired=false, Name=@"key", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string Key {
			get { return _key; }
			set { _key = value; }
		}

		private string _value = "";
		[ProtoMember(2, IsRequired=false, Name=@"value", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string Value {
			get { return _value; }
			set { _value = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"InterstitialParamKeyTyped")]
	[global::System.Serializable]
	public class InterstitialParamKeyTyped : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"InventoryDelta")]
	[global::System.Serializable]
	public class InventoryDelta : IExtensible {
		/// <summary>
		/// Each of the four lists reads as empty, never null, when nothing was sent. Entries keep
		/// their wire order.
		/// </summary>
		private readonly List<InventoryItem> _item = new List<InventoryItem>();
		[ProtoMember(1, Name=@"item", DataFormat = DataFormat.Default)]
		public List<InventoryItem> Item {
			get { return _item; }
		}

		private readonly List<Unit> _unit = new List<Unit>();
		[ProtoMember(2, Name=@"unit", DataFormat = DataFormat.Default)]
		public List<Unit> Unit {
			get { return _unit; }
		}

		private readonly List<Rune> _rune = new List<Rune>();
		[ProtoMember(3, Name=@"rune", DataFormat = DataFormat.Default)]
		public List<Rune> Rune {
			get { return _rune; }
		}

		private readonly List<Gear> _gear = new List<Gear>();
		[ProtoMember(4, Name=@"gear", DataFormat = DataFormat.Default)]
		public List<Gear> Gear {
			get { return _gear; }
		}

		private string _reasonCode = "";
		[ProtoMember(5, IsRequired=false, Name=@"reason_code", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string ReasonCode {
			get { return _reasonCode; }
			set { _reasonCode = value; }
		}

		private bool _delayed;
		[ProtoMember(6, IsRequired=false, Name=@"delayed", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(default(bool))]
		public bool Delayed {
			get { return _delayed; }
			set { _delayed = value; }
		}

		private string _reasonDetail = "";
		[ProtoMember(7, IsRequired=false, Name=@"reason_detail", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string ReasonDetail {
			get { return _reasonDetail; }
			set { _reasonDetail = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"InventoryItem")]
	[global::System.Serializable]
	public class InventoryItem : IExtensible {
		/// <summary>
		/// Unlike most ids here, this one is an int. Id 0 is the default and is not written.
		/// </summary>
		private int _id;
		[ProtoMember(1, IsRequired=false, Name=@"id", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int Id {
			get { return _id; }
			set { _id = value; }
		}

		private int _quantity;
		[ProtoMember(2, IsRequired=false, Name=@"quantity", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int Quantity {
			get { return _quantity; }
			set { _quantity = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	// A nexus key definition as the game data carries it (NexusKeyDefinitionDO's fields; the tint as red,
	// green and blue 0-255, as an event's highlight colour).
	[ProtoContract(Name=@"Key")]
	[global::System.Serializable]
	public class Key : IExtensible {
		private string _inventoryName = "";
		[ProtoMember(1, IsRequired=false, Name=@"inventory_name", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string InventoryName {
			get { return _inventoryName; }
			set { _inventoryName = value; }
		}

		private int _inventoryId;
		[ProtoMember(2, IsRequired=false, Name=@"inventory_id", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int InventoryId {
			get { return _inventoryId; }
			set { _inventoryId = value; }
		}

		private int _inventoryMax;
		[ProtoMember(3, IsRequired=false, Name=@"inventory_max", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int InventoryMax {
			get { return _inventoryMax; }
			set { _inventoryMax = value; }
		}

		private string _smallIcon = "";
		[ProtoMember(4, IsRequired=false, Name=@"small_icon", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string SmallIcon {
			get { return _smallIcon; }
			set { _smallIcon = value; }
		}

		private string _largeIcon = "";
		[ProtoMember(5, IsRequired=false, Name=@"large_icon", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string LargeIcon {
			get { return _largeIcon; }
			set { _largeIcon = value; }
		}

		private HighlightColor _tintColor = null;
		[ProtoMember(6, IsRequired=false, Name=@"tint_color", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public HighlightColor TintColor {
			get { return _tintColor; }
			set { _tintColor = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"Leaderboard")]
	[global::System.Serializable]
	public class Leaderboard : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"LeaderboardPlayer")]
	[global::System.Serializable]
	public class LeaderboardPlayer : IExtensible {
		private int _playerXp;
		[ProtoMember(1, IsRequired=false, Name=@"player_xp", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int PlayerXp {
			get { return _playerXp; }
			set { _playerXp = value; }
		}

		private string _id = "";
		[ProtoMember(2, IsRequired=false, Name=@"id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string Id {
			get { return _id; }
			set { _id = value; }
		}

		private string _fullName = "";
		[ProtoMember(3, IsRequired=false, Name=@"full_name", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string FullName {
			get { return _fullName; }
			set { _fullName = value; }
		}

		private int _squadXp;
		[ProtoMember(4, IsRequired=false, Name=@"squad_xp", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int SquadXp {
			get { return _squadXp; }
			set { _squadXp = value; }
		}

		private int _rank;
		[ProtoMember(5, IsRequired=false, Name=@"rank", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int Rank {
			get { return _rank; }
			set { _rank = value; }
		}

		private int _guildIcon;
		[ProtoMember(6, IsRequired=false, Name=@"guild_icon", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int GuildIcon {
			get { return _guildIcon; }
			set { _guildIcon = value; }
		}

		private int _wins;
		[ProtoMember(7, IsRequired=false, Name=@"wins", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int Wins {
			get { return _wins; }
			set { _wins = value; }
		}

		private int _losses;
		[ProtoMember(8, IsRequired=false, Name=@"losses", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int Losses {
			get { return _losses; }
			set { _losses = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"LeaderboardRequest")]
	[global::System.Serializable]
	public class LeaderboardRequest : IExtensible {
		private string _eventId = "";
		[ProtoMember(1, IsRequired=false, Name=@"event_id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string EventId {
			get { return _eventId; }
			set { _eventId = value; }
		}

		/// <summary>
		/// Start and Limit of 0 are not written, so a request for the first page with no limit
		/// serializes with neither field.
		/// </summary>
		private int _start;
		[ProtoMember(2, IsRequired=false, Name=@"start", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int Start {
			get { return _start; }
			set { _start = value; }
		}

		private int _limit;
		[ProtoMember(3, IsRequired=false, Name=@"limit", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int Limit {
			get { return _limit; }
			set { _limit = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"LeaderboardResponse")]
	[global::System.Serializable]
	public class LeaderboardResponse : IExtensible {
		/// <summary>
		/// 0 is the default and is not written. An empty leaderboard sends no total count.
		/// </summary>
		private int _totalCount;
		[ProtoMember(1, IsRequired=false, Name=@"total_count", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int TotalCount {
			get { return _totalCount; }
			set { _totalCount = value; }
		}

		private readonly List<LeaderboardPlayer> _guildMembers = new List<LeaderboardPlayer>();
		[ProtoMember(2, Name=@"guild_members", DataFormat = DataFormat.Default)]
		public List<LeaderboardPlayer> GuildMembers {
			get { return _guildMembers; }
		}

		private readonly List<LeaderboardPlayer> _player = new List<LeaderboardPlayer>();
		[ProtoMember(3, Name=@"player", DataFormat = DataFormat.Default)]
		public List<LeaderboardPlayer> Player {
			get { return _player; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"LeaveGuildRequest")]
	[global::System.Serializable]
	public class LeaveGuildRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"LeaveGuildResponse")]
	[global::System.Serializable]
	public class LeaveGuildResponse : IExtensible {
		private GuildResponseCode _responseCode;
		[ProtoMember(1, IsRequired=false, Name=@"response_code", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(GuildResponseCode.SUCCESS)]
		public GuildResponseCode ResponseCode {
			get { return _responseCode; }
			set { _responseCode = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"LinkFacebookRequest")]
	[global::System.Serializable]
	public class LinkFacebookRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"LinkFacebookResponse")]
	[global::System.Serializable]
	public class LinkFacebookResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"LoadingScreen")]
	[global::System.Serializable]
	public class LoadingScreen : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"LocalizationBundleRequest")]
	[global::System.Serializable]
	public class LocalizationBundleRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"LocalizationBundleResponse")]
	[global::System.Serializable]
	public class LocalizationBundleResponse : IExtensible {
		/// <summary>
		/// null is the default and is not written. A reply with no bundle leaves this null rather
		/// than holding an empty array.
		/// </summary>
		private byte[] _localizationBundle = null;
		[ProtoMember(1, IsRequired=false, Name=@"localization_bundle", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public byte[] LocalizationBundle {
			get { return _localizationBundle; }
			set { _localizationBundle = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"LossOffer")]
	[global::System.Serializable]
	public class LossOffer : IExtensible {
		private string _interstitialId = "";
		[ProtoMember(1, IsRequired=false, Name=@"interstitial_id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string InterstitialId {
			get { return _interstitialId; }
			set { _interstitialId = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"MapStatus")]
	[global::System.Serializable]
	public class MapStatus : IExtensible {
		private int _currentStep;
		[ProtoMember(1, IsRequired=false, Name=@"current_step", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int CurrentStep {
			get { return _currentStep; }
			set { _currentStep = value; }
		}

		private int _totalSteps;
		[ProtoMember(2, IsRequired=false, Name=@"total_steps", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int TotalSteps {
			get { return _totalSteps; }
			set { _totalSteps = value; }
		}

		private bool _completed;
		[ProtoMember(3, IsRequired=false, Name=@"completed", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(default(bool))]
		public bool Completed {
			get { return _completed; }
			set { _completed = value; }
		}

		private int _step;
		[ProtoMember(4, IsRequired=false, Name=@"step", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int Step {
			get { return _step; }
			set { _step = value; }
		}

		private string _id = "";
		[ProtoMember(5, IsRequired=false, Name=@"id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string Id {
			get { return _id; }
			set { _id = value; }
		}

		private string _prefab = "";
		[ProtoMember(6, IsRequired=false, Name=@"prefab", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string Prefab {
			get { return _prefab; }
			set { _prefab = value; }
		}

		private readonly List<Node> _node = new List<Node>();
		[ProtoMember(7, Name=@"node", DataFormat = DataFormat.Default)]
		public List<Node> Node {
			get { return _node; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"MatchMakingRequest")]
	[global::System.Serializable]
	public class MatchMakingRequest : IExtensible {
		private string _enemyPlayerId = "";
		[ProtoMember(1, IsRequired=false, Name=@"enemy_player_id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string EnemyPlayerId {
			get { return _enemyPlayerId; }
			set { _enemyPlayerId = value; }
		}

		private string _eventId = "";
		[ProtoMember(2, IsRequired=false, Name=@"event_id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string EventId {
			get { return _eventId; }
			set { _eventId = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"MatchMakingResponse")]
	[global::System.Serializable]
	public class MatchMakingResponse : IExtensible {
		private readonly List<UnitBattleData> _unitBattleData = new List<UnitBattleData>();
		[ProtoMember(1, Name=@"unit_battle_data", DataFormat = DataFormat.Default)]
		public List<UnitBattleData> UnitBattleData {
			get { return _unitBattleData; }
		}

		/// <summary>
		/// null is the default and is not written. A reply without a matched player reads back as
		/// null.
		/// </summary>
		private MatchedPlayer _player = null;
		[ProtoMember(2, IsRequired=false, Name=@"player", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public MatchedPlayer Player {
			get { return _player; }
			set { _player = value; }
		}

		/// <summary>
		/// 0 is the default and is not written. A reply with no nexts left carries no
		/// remaining_nexts field.
		/// </summary>
		private int _remainingNexts;
		[ProtoMember(3, IsRequired=false, Name=@"remaining_nexts", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int RemainingNexts {
			get { return _remainingNexts; }
			set { _remainingNexts = value; }
		}

		private int _currentGuildEventRank;
		[ProtoMember(4, IsRequired=false, Name=@"current_guild_event_rank", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int CurrentGuildEventRank {
			get { return _currentGuildEventRank; }
			set { _currentGuildEventRank = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"MatchedPlayer")]
	[global::System.Serializable]
	public class MatchedPlayer : IExtensible {
		private string _id = "";
		[ProtoMember(1, IsRequired=false, Name=@"id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string Id {
			get { return _id; }
			set { _id = value; }
		}

		private string _fullName = "";
		[ProtoMember(2, IsRequired=false, Name=@"full_name", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string FullName {
			get { return _fullName; }
			set { _fullName = value; }
		}

		private string _avatarRef = "";
		[ProtoMember(3, IsRequired=false, Name=@"avatar_ref", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string AvatarRef {
			get { return _avatarRef; }
			set { _avatarRef = value; }
		}

		private int _xp;
		[ProtoMember(4, IsRequired=false, Name=@"xp", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int Xp {
			get { return _xp; }
			set { _xp = value; }
		}

		private int _level;
		[ProtoMember(5, IsRequired=false, Name=@"level", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int Level {
			get { return _level; }
			set { _level = value; }
		}

		private int _trophiesGain;
		[ProtoMember(6, IsRequired=false, Name=@"trophies_gain", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int TrophiesGain {
			get { return _trophiesGain; }
			set { _trophiesGain = value; }
		}

		private int _trophiesLoss;
		[ProtoMember(7, IsRequired=false, Name=@"trophies_loss", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int TrophiesLoss {
			get { return _trophiesLoss; }
			set { _trophiesLoss = value; }
		}

		private ObservedGuildInfo _guildInfo = null;
		[ProtoMember(8, IsRequired=false, Name=@"guild_info", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public ObservedGuildInfo GuildInfo {
			get { return _guildInfo; }
			set { _guildInfo = value; }
		}

		private readonly List<Rune> _rune = new List<Rune>();
		[ProtoMember(9, Name=@"rune", DataFormat = DataFormat.Default)]
		public List<Rune> Rune {
			get { return _rune; }
		}

		private Squad _squad = null;
		[ProtoMember(10, IsRequired=false, Name=@"squad", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public Squad Squad {
			get { return _squad; }
			set { _squad = value; }
		}

		private readonly List<Unit> _squadUnit = new List<Unit>();
		[ProtoMember(11, Name=@"squad_unit", DataFormat = DataFormat.Default)]
		public List<Unit> SquadUnit {
			get { return _squadUnit; }
		}

		private InventoryDelta _guaranteedAward = null;
		[ProtoMember(12, IsRequired=false, Name=@"guaranteed_award", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public InventoryDelta GuaranteedAward {
			get { return _guaranteedAward; }
			set { _guaranteedAward = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"MetadataRequest")]
	[global::System.Serializable]
	public class MetadataRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"MetadataResponse")]
	[global::System.Serializable]
	public class MetadataResponse : IExtensible {
		private long _serverTimestamp;
		[ProtoMember(1, IsRequired=false, Name=@"server_timestamp", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(long))]
		public long ServerTimestamp {
			get { return _serverTimestamp; }
			set { _serverTimestamp = value; }
		}

		private int _assetVersion;
		[ProtoMember(2, IsRequired=false, Name=@"asset_version", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int AssetVersion {
			get { return _assetVersion; }
			set { _assetVersion = value; }
		}

		private string _latestStoreCatalogVersion = "";
		[ProtoMember(3, IsRequired=false, Name=@"latest_store_catalog_version", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string LatestStoreCatalogVersion {
			get { return _latestStoreCatalogVersion; }
			set { _latestStoreCatalogVersion = value; }
		}

		private string _latestUnitDefinitionVersion = "";
		[ProtoMember(4, IsRequired=false, Name=@"latest_unit_definition_version", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string LatestUnitDefinitionVersion {
			get { return _latestUnitDefinitionVersion; }
			set { _latestUnitDefinitionVersion = value; }
		}

		private int _latestLocalizationBundleVersion;
		[ProtoMember(5, IsRequired=false, Name=@"latest_localization_bundle_version", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int LatestLocalizationBundleVersion {
			get { return _latestLocalizationBundleVersion; }
			set { _latestLocalizationBundleVersion = value; }
		}

		private string _assetSubpath = "";
		[ProtoMember(6, IsRequired=false, Name=@"asset_subpath", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string AssetSubpath {
			get { return _assetSubpath; }
			set { _assetSubpath = value; }
		}

		private string _texFormat = "";
		[ProtoMember(7, IsRequired=false, Name=@"tex_format", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string TexFormat {
			get { return _texFormat; }
			set { _texFormat = value; }
		}

		private readonly List<ConfigEntry> _config = new List<ConfigEntry>();
		[ProtoMember(8, Name=@"config", DataFormat = DataFormat.Default)]
		public List<ConfigEntry> Config {
			get { return _config; }
		}

		private bool _debugMode;
		[ProtoMember(9, IsRequired=false, Name=@"debug_mode", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(default(bool))]
		public bool DebugMode {
			get { return _debugMode; }
			set { _debugMode = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"NexusMapEvent")]
	[global::System.Serializable]
	public class NexusMapEvent : IExtensible {
		private string _id = "";
		[ProtoMember(1, IsRequired=false, Name=@"id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string Id {
			get { return _id; }
			set { _id = value; }
		}

		private int _priority;
		[ProtoMember(2, IsRequired=false, Name=@"priority", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int Priority {
			get { return _priority; }
			set { _priority = value; }
		}

		private string _eventSubtitle = "";
		[ProtoMember(3, IsRequired=false, Name=@"event_subtitle", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string EventSubtitle {
			get { return _eventSubtitle; }
			set { _eventSubtitle = value; }
		}

		private HighlightColor _highlightColor = null;
		[ProtoMember(4, IsRequired=false, Name=@"highlight_color", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public HighlightColor HighlightColor {
			get { return _highlightColor; }
			set { _highlightColor = value; }
		}

		private string _descriptionKey = "";
		[ProtoMember(5, IsRequired=false, Name=@"description_key", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string DescriptionKey {
			get { return _descriptionKey; }
			set { _descriptionKey = value; }
		}

		private string _descriptionLongKey = "";
		[ProtoMember(6, IsRequired=false, Name=@"description_long_key", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string DescriptionLongKey {
			get { return _descriptionLongKey; }
			set { _descriptionLongKey = value; }
		}

		private string _titleKey = "";
		[ProtoMember(7, IsRequired=false, Name=@"title_key", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string TitleKey {
			get { return _titleKey; }
			set { _titleKey = value; }
		}

		private string _descriptionImage = "";
		[ProtoMember(8, IsRequired=false, Name=@"description_image", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string DescriptionImage {
			get { return _descriptionImage; }
			set { _descriptionImage = value; }
		}

		private long _startTime;
		[ProtoMember(9, IsRequired=false, Name=@"start_time", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(long))]
		public long StartTime {
			get { return _startTime; }
			set { _startTime = value; }
		}

		private long _endTime;
		[ProtoMember(10, IsRequired=false, Name=@"end_time", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(long))]
		public long EndTime {
			get { return _endTime; }
			set { _endTime = value; }
		}

		private string _tutorialMessageId = "";
		[ProtoMember(11, IsRequired=false, Name=@"tutorial_message_id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string TutorialMessageId {
			get { return _tutorialMessageId; }
			set { _tutorialMessageId = value; }
		}

		private int _unlockInvItemId;
		[ProtoMember(12, IsRequired=false, Name=@"unlock_inv_item_id", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int UnlockInvItemId {
			get { return _unlockInvItemId; }
			set { _unlockInvItemId = value; }
		}

		private int _unlockInvItemQty;
		[ProtoMember(13, IsRequired=false, Name=@"unlock_inv_item_qty", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int UnlockInvItemQty {
			get { return _unlockInvItemQty; }
			set { _unlockInvItemQty = value; }
		}

		private int _timeLimit;
		[ProtoMember(14, IsRequired=false, Name=@"time_limit", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int TimeLimit {
			get { return _timeLimit; }
			set { _timeLimit = value; }
		}

		private int _maximumRuns;
		[ProtoMember(15, IsRequired=false, Name=@"maximum_runs", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int MaximumRuns {
			get { return _maximumRuns; }
			set { _maximumRuns = value; }
		}

		private long _lastUnlockedUnixTimestamp;
		[ProtoMember(16, IsRequired=false, Name=@"last_unlocked_unix_timestamp", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(long))]
		public long LastUnlockedUnixTimestamp {
			get { return _lastUnlockedUnixTimestamp; }
			set { _lastUnlockedUnixTimestamp = value; }
		}

		private int _remainingAvailableRuns;
		[ProtoMember(17, IsRequired=false, Name=@"remaining_available_runs", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int RemainingAvailableRuns {
			get { return _remainingAvailableRuns; }
			set { _remainingAvailableRuns = value; }
		}

		/// <summary>
		/// Each NexusMapStatus is a nested message under tag 18, written in list order.
		/// </summary>
		private readonly List<NexusMapStatus> _nexusMapStatus = new List<NexusMapStatus>();
		[ProtoMember(18, Name=@"nexus_map_status", DataFormat = DataFormat.Default)]
		public List<NexusMapStatus> NexusMapStatus {
			get { return _nexusMapStatus; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"NexusMapStatus")]
	[global::System.Serializable]
	public class NexusMapStatus : IExtensible {
		private int _mapStep;
		[ProtoMember(1, IsRequired=false, Name=@"map_step", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int MapStep {
			get { return _mapStep; }
			set { _mapStep = value; }
		}

		private string _mapId = "";
		[ProtoMember(2, IsRequired=false, Name=@"map_id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string MapId {
			get { return _mapId; }
			set { _mapId = value; }
		}

		private string _mapDescKey = "";
		[ProtoMember(3, IsRequired=false, Name=@"map_desc_key", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string MapDescKey {
			get { return _mapDescKey; }
			set { _mapDescKey = value; }
		}

		private string _mapTitleKey = "";
		[ProtoMember(4, IsRequired=false, Name=@"map_title_key", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string MapTitleKey {
			get { return _mapTitleKey; }
			set { _mapTitleKey = value; }
		}

		private int _sortOrder;
		[ProtoMember(5, IsRequired=false, Name=@"sort_order", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int SortOrder {
			get { return _sortOrder; }
			set { _sortOrder = value; }
		}

		private int _completions;
		[ProtoMember(6, IsRequired=false, Name=@"completions", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int Completions {
			get { return _completions; }
			set { _completions = value; }
		}

		private bool _committed;
		[ProtoMember(7, IsRequired=false, Name=@"committed", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(default(bool))]
		public bool Committed {
			get { return _committed; }
			set { _committed = value; }
		}

		private bool _reset;
		[ProtoMember(8, IsRequired=false, Name=@"reset", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(default(bool))]
		public bool Reset {
			get { return _reset; }
			set { _reset = value; }
		}

		private string _chaserUnit = "";
		[ProtoMember(9, IsRequired=false, Name=@"chaser_unit", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string ChaserUnit {
			get { return _chaserUnit; }
			set { _chaserUnit = value; }
		}

		private string _gameChangerDescKey = "";
		[ProtoMember(10, IsRequired=false, Name=@"game_changer_desc_key", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string GameChangerDescKey {
			get { return _gameChangerDescKey; }
			set { _gameChangerDescKey = value; }
		}

		private string _gameChangerTextureKey = "";
		[ProtoMember(11, IsRequired=false, Name=@"game_changer_texture_key", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string GameChangerTextureKey {
			get { return _gameChangerTextureKey; }
			set { _gameChangerTextureKey = value; }
		}

		private string _chaserUnitNotAcquired = "";
		[ProtoMember(12, IsRequired=false, Name=@"chaser_unit_not_acquired", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string ChaserUnitNotAcquired {
			get { return _chaserUnitNotAcquired; }
			set { _chaserUnitNotAcquired = value; }
		}

		private string _chaserUnitAcquired = "";
		[ProtoMember(13, IsRequired=false, Name=@"chaser_unit_acquired", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string ChaserUnitAcquired {
			get { return _chaserUnitAcquired; }
			set { _chaserUnitAcquired = value; }
		}

		/// <summary>
		/// Each node's status is a nested message. An empty list and an absent field read alike.
		/// </summary>
		private readonly List<NexusNodeStatus> _nexusNodeStatus = new List<NexusNodeStatus>();
		[ProtoMember(14, Name=@"nexus_node_status", DataFormat = DataFormat.Default)]
		public List<NexusNodeStatus> NexusNodeStatus {
			get { return _nexusNodeStatus; }
		}

		private InventoryDelta _delayedRewards = null;
		[ProtoMember(15, IsRequired=false, Name=@"delayed_rewards", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public InventoryDelta DelayedRewards {
			get { return _delayedRewards; }
			set { _delayedRewards = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"NexusNodeStatus")]
	[global::System.Serializable]
	public class NexusNodeStatus : IExtensible {
		private int _nodeStep;
		[ProtoMember(1, IsRequired=false, Name=@"node_step", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int NodeStep {
			get { return _nodeStep; }
			set { _nodeStep = value; }
		}

		private int _wins;
		[ProtoMember(2, IsRequired=false, Name=@"wins", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int Wins {
			get { return _wins; }
			set { _wins = value; }
		}

		private int _losses;
		[ProtoMember(3, IsRequired=false, Name=@"losses", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int Losses {
			get { return _losses; }
			set { _losses = value; }
		}

		private int _previousWins;
		[ProtoMember(4, IsRequired=false, Name=@"previous_wins", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int PreviousWins {
			get { return _previousWins; }
			set { _previousWins = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"Node")]
	[global::System.Serializable]
	public class Node : IExtensible {
		private bool _boss;
		[ProtoMember(1, IsRequired=false, Name=@"boss", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(default(bool))]
		public bool Boss {
			get { return _boss; }
			set { _boss = value; }
		}

		private string _battleEnvironment = "";
		[ProtoMember(2, IsRequired=false, Name=@"battle_environment", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string BattleEnvironment {
			get { return _battleEnvironment; }
			set { _battleEnvironment = value; }
		}

		private int _step;
		[ProtoMember(3, IsRequired=false, Name=@"step", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int Step {
			get { return _step; }
			set { _step = value; }
		}

		private int _wins;
		[ProtoMember(4, IsRequired=false, Name=@"wins", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int Wins {
			get { return _wins; }
			set { _wins = value; }
		}

		private int _losses;
		[ProtoMember(5, IsRequired=false, Name=@"losses", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int Losses {
			get { return _losses; }
			set { _losses = value; }
		}

		private int _winsToMaster;
		[ProtoMember(6, IsRequired=false, Name=@"wins_to_master", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int WinsToMaster {
			get { return _winsToMaster; }
			set { _winsToMaster = value; }
		}

		private bool _grind;
		[ProtoMember(7, IsRequired=false, Name=@"grind", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(default(bool))]
		public bool Grind {
			get { return _grind; }
			set { _grind = value; }
		}

		private bool _onEvent;
		[ProtoMember(8, IsRequired=false, Name=@"on_event", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(default(bool))]
		public bool OnEvent {
			get { return _onEvent; }
			set { _onEvent = value; }
		}

		private long _eventEndTime;
		[ProtoMember(9, IsRequired=false, Name=@"event_end_time", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(long))]
		public long EventEndTime {
			get { return _eventEndTime; }
			set { _eventEndTime = value; }
		}

		private int _energyCost;
		[ProtoMember(10, IsRequired=false, Name=@"energy_cost", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int EnergyCost {
			get { return _energyCost; }
			set { _energyCost = value; }
		}

		private bool _chargeOnRetry;
		[ProtoMember(11, IsRequired=false, Name=@"charge_on_retry", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(default(bool))]
		public bool ChargeOnRetry {
			get { return _chargeOnRetry; }
			set { _chargeOnRetry = value; }
		}

		private int _potionCost;
		[ProtoMember(12, IsRequired=false, Name=@"potion_cost", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int PotionCost {
			get { return _potionCost; }
			set { _potionCost = value; }
		}

		private NodePosition _position = null;
		[ProtoMember(13, IsRequired=false, Name=@"position", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public NodePosition Position {
			get { return _position; }
			set { _position = value; }
		}

		private string _prefab = "";
		[ProtoMember(14, IsRequired=false, Name=@"prefab", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string Prefab {
			get { return _prefab; }
			set { _prefab = value; }
		}

		/// <summary>
		/// All five awards default to null and are not written. A node with no award of a kind
		/// reads null for it.
		/// </summary>
		private PVEAward _defaultAward = null;
		[ProtoMember(15, IsRequired=false, Name=@"default_award", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public PVEAward DefaultAward {
			get { return _defaultAward; }
			set { _defaultAward = value; }
		}

		private PVEAward _challengeAward = null;
		[ProtoMember(16, IsRequired=false, Name=@"challenge_award", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public PVEAward ChallengeAward {
			get { return _challengeAward; }
			set { _challengeAward = value; }
		}

		private PVEAward _grindAward = null;
		[ProtoMember(17, IsRequired=false, Name=@"grind_award", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public PVEAward GrindAward {
			get { return _grindAward; }
			set { _grindAward = value; }
		}

		private PVEAward _firstWinAward = null;
		[ProtoMember(18, IsRequired=false, Name=@"first_win_award", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public PVEAward FirstWinAward {
			get { return _firstWinAward; }
			set { _firstWinAward = value; }
		}

		private PVEAward _nodeMasteryAward = null;
		[ProtoMember(19, IsRequired=false, Name=@"node_mastery_award", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public PVEAward NodeMasteryAward {
			get { return _nodeMasteryAward; }
			set { _nodeMasteryAward = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"NodePosition")]
	[global::System.Serializable]
	public class NodePosition : IExtensible {
		private float _x;
		[ProtoMember(1, IsRequired=false, Name=@"x", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(default(float))]
		public float X {
			get { return _x; }
			set { _x = value; }
		}

		private float _y;
		[ProtoMember(2, IsRequired=false, Name=@"y", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(default(float))]
		public float Y {
			get { return _y; }
			set { _y = value; }
		}

		private float _z;
		[ProtoMember(3, IsRequired=false, Name=@"z", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(default(float))]
		public float Z {
			get { return _z; }
			set { _z = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"ObservedGuildInfo")]
	[global::System.Serializable]
	public class ObservedGuildInfo : IExtensible {
		private string _guildName = "";
		[ProtoMember(1, IsRequired=false, Name=@"guild_name", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string GuildName {
			get { return _guildName; }
			set { _guildName = value; }
		}

		/// <summary>
		/// A guild icon of 0 is not written, so an absent icon and icon 0 read alike.
		/// </summary>
		private int _guildIcon;
		[ProtoMember(2, IsRequired=false, Name=@"guild_icon", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int GuildIcon {
			get { return _guildIcon; }
			set { _guildIcon = value; }
		}

		private int _guildEventRank;
		[ProtoMember(3, IsRequired=false, Name=@"guild_event_rank", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int GuildEventRank {
			get { return _guildEventRank; }
			set { _guildEventRank = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"Offer")]
	[global::System.Serializable]
	public class Offer : IExtensible {
		private int _currencySubtype;
		[ProtoMember(1, IsRequired=false, Name=@"currency_subtype", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int CurrencySubtype {
			get { return _currencySubtype; }
			set { _currencySubtype = value; }
		}

		private int _paymentCurrency;
		[ProtoMember(2, IsRequired=false, Name=@"payment_currency", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int PaymentCurrency {
			get { return _paymentCurrency; }
			set { _paymentCurrency = value; }
		}

		private int _price;
		[ProtoMember(3, IsRequired=false, Name=@"price", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int Price {
			get { return _price; }
			set { _price = value; }
		}

		private int _inAppProductId;
		[ProtoMember(4, IsRequired=false, Name=@"in_app_product_id", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int InAppProductId {
			get { return _inAppProductId; }
			set { _inAppProductId = value; }
		}

		private string _costKey = "";
		[ProtoMember(5, IsRequired=false, Name=@"cost_key", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string CostKey {
			get { return _costKey; }
			set { _costKey = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	/// <summary>
	/// The enum has only two distinct values, 0 and 1, under seven names. Code that branches on
	/// Outcome can have at most two real cases.
	/// </summary>
	[ProtoContract(Name=@"Outcome")]
	public enum Outcome {
		[ProtoEnum(Value=0, Name=@"WIN")]
		WIN = 0,
		[ProtoEnum(Value=1, Name=@"LOSE")]
		LOSE = 1,
		/// <summary>
		/// VICTORY, Victory, Player and Win_LEFT are all 0, the same as WIN, and DEFEAT is 1, the
		/// same as LOSE. Any test against one of these names matches every other name with the same
		/// value.
		/// </summary>
		[ProtoEnum(Value=0, Name=@"VICTORY")]
		VICTORY = 0,
		[ProtoEnum(Value=1, Name=@"DEFEAT")]
		DEFEAT = 1,
		[ProtoEnum(Value=0, Name=@"Victory")]
		Victory = 0,
		[ProtoEnum(Value=0, Name=@"Player")]
		Player = 0,
		[ProtoEnum(Value=0, Name=@"Win_LEFT")]
		Win_LEFT = 0,
	}

	[ProtoContract(Name=@"OutcomeReason")]
	public enum OutcomeReason {
		[ProtoEnum(Value=0, Name=@"NONE")]
		NONE = 0,
	}

	[ProtoContract(Name=@"PVEAward")]
	[global::System.Serializable]
	public class PVEAward : IExtensible {
		private InventoryDelta _inventoryDelta = null;
		[ProtoMember(1, IsRequired=false, Name=@"inventory_delta", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public InventoryDelta InventoryDelta {
			get { return _inventoryDelta; }
			set { _inventoryDelta = value; }
		}

		private int _xpGain;
		[ProtoMember(2, IsRequired=false, Name=@"xp_gain", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int XpGain {
			get { return _xpGain; }
			set { _xpGain = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"PVESquadRequest")]
	[global::System.Serializable]
	public class PVESquadRequest : IExtensible {
		private string _mapId = "";
		[ProtoMember(1, IsRequired=false, Name=@"map_id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string MapId {
			get { return _mapId; }
			set { _mapId = value; }
		}

		private int _step;
		[ProtoMember(2, IsRequired=false, Name=@"step", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int Step {
			get { return _step; }
			set { _step = value; }
		}

		private string _eventId = "";
		[ProtoMember(3, IsRequired=false, Name=@"event_id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string EventId {
			get { return _eventId; }
			set { _eventId = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"PVESquadResponse")]
	[global::System.Serializable]
	public class PVESquadResponse : IExtensible {
		/// <summary>
		/// This carries a whole MatchMakingResponse as a nested message. null is the default and is
		/// not written, so a reply without it reads back as null.
		/// </summary>
		private MatchMakingResponse _matchMaking = null;
		[ProtoMember(1, IsRequired=false, Name=@"match_making", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public MatchMakingResponse MatchMaking {
			get { return _matchMaking; }
			set { _matchMaking = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"PVEStatus")]
	[global::System.Serializable]
	public class PVEStatus : IExtensible {
		private readonly List<MapStatus> _mapStatus = new List<MapStatus>();
		[ProtoMember(1, Name=@"map_status", DataFormat = DataFormat.Default)]
		public List<MapStatus> MapStatus {
			get { return _mapStatus; }
		}

		private int _currentMapStep;
		[ProtoMember(2, IsRequired=false, Name=@"current_map_step", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int CurrentMapStep {
			get { return _currentMapStep; }
			set { _currentMapStep = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"PVEStatusRequest")]
	[global::System.Serializable]
	public class PVEStatusRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"PVEStatusResponse")]
	[global::System.Serializable]
	public class PVEStatusResponse : IExtensible {
		private readonly List<MapStatus> _mapStatus = new List<MapStatus>();
		[ProtoMember(1, Name=@"map_status", DataFormat = DataFormat.Default)]
		public List<MapStatus> MapStatus {
			get { return _mapStatus; }
		}

		private int _currentMapStep;
		[ProtoMember(2, IsRequired=false, Name=@"current_map_step", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int CurrentMapStep {
			get { return _currentMapStep; }
			set { _currentMapStep = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"PVPEvent")]
	[global::System.Serializable]
	public class PVPEvent : IExtensible {
		private readonly List<GameChanger> _gameChanger = new List<GameChanger>();
		[ProtoMember(1, Name=@"game_changer", DataFormat = DataFormat.Default)]
		public List<GameChanger> GameChanger {
			get { return _gameChanger; }
		}

		private string _id = "";
		[ProtoMember(2, IsRequired=false, Name=@"id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string Id {
			get { return _id; }
			set { _id = value; }
		}

		private string _titleKey = "";
		[ProtoMember(3, IsRequired=false, Name=@"title_key", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string TitleKey {
			get { return _titleKey; }
			set { _titleKey = value; }
		}

		private string _descriptionKey = "";
		[ProtoMember(4, IsRequired=false, Name=@"description_key", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string DescriptionKey {
			get { return _descriptionKey; }
			set { _descriptionKey = value; }
		}

		private string _textureKey = "";
		[ProtoMember(5, IsRequired=false, Name=@"texture_key", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string TextureKey {
			get { return _textureKey; }
			set { _textureKey = value; }
		}

		private long _startTime;
		[ProtoMember(6, IsRequired=false, Name=@"start_time", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(long))]
		public long StartTime {
			get { return _startTime; }
			set { _startTime = value; }
		}

		private long _endTime;
		[ProtoMember(7, IsRequired=false, Name=@"end_time", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(long))]
		public long EndTime {
			get { return _endTime; }
			set { _endTime = value; }
		}

		private bool _completed;
		[ProtoMember(8, IsRequired=false, Name=@"completed", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(default(bool))]
		public bool Completed {
			get { return _completed; }
			set { _completed = value; }
		}

		private Rank _playerRank = null;
		[ProtoMember(9, IsRequired=false, Name=@"player_rank", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public Rank PlayerRank {
			get { return _playerRank; }
			set { _playerRank = value; }
		}

		private bool _claimedReward;
		[ProtoMember(10, IsRequired=false, Name=@"claimed_reward", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(default(bool))]
		public bool ClaimedReward {
			get { return _claimedReward; }
			set { _claimedReward = value; }
		}

		private int _banners;
		[ProtoMember(11, IsRequired=false, Name=@"banners", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int Banners {
			get { return _banners; }
			set { _banners = value; }
		}

		private int _maxBanners;
		[ProtoMember(12, IsRequired=false, Name=@"max_banners", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int MaxBanners {
			get { return _maxBanners; }
			set { _maxBanners = value; }
		}

		private string _eventInstructionsKey = "";
		[ProtoMember(13, IsRequired=false, Name=@"event_instructions_key", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string EventInstructionsKey {
			get { return _eventInstructionsKey; }
			set { _eventInstructionsKey = value; }
		}

		private int _rewardColumnsToDisplay;
		[ProtoMember(14, IsRequired=false, Name=@"reward_columns_to_display", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int RewardColumnsToDisplay {
			get { return _rewardColumnsToDisplay; }
			set { _rewardColumnsToDisplay = value; }
		}

		private bool _guildEvent;
		[ProtoMember(15, IsRequired=false, Name=@"guild_event", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(default(bool))]
		public bool GuildEvent {
			get { return _guildEvent; }
			set { _guildEvent = value; }
		}

		private bool _claimedGuildReward;
		[ProtoMember(16, IsRequired=false, Name=@"claimed_guild_reward", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(default(bool))]
		public bool ClaimedGuildReward {
			get { return _claimedGuildReward; }
			set { _claimedGuildReward = value; }
		}

		private int _guildEventMinimumBanners;
		[ProtoMember(17, IsRequired=false, Name=@"guild_event_minimum_banners", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int GuildEventMinimumBanners {
			get { return _guildEventMinimumBanners; }
			set { _guildEventMinimumBanners = value; }
		}

		private Rank _guildRank = null;
		[ProtoMember(18, IsRequired=false, Name=@"guild_rank", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public Rank GuildRank {
			get { return _guildRank; }
			set { _guildRank = value; }
		}

		private readonly List<PVPEventAward> _eventAward = new List<PVPEventAward>();
		[ProtoMember(19, Name=@"event_award", DataFormat = DataFormat.Default)]
		public List<PVPEventAward> EventAward {
			get { return _eventAward; }
		}

		private readonly List<PVPEventAward> _rankedEventAward = new List<PVPEventAward>();
		[ProtoMember(20, Name=@"ranked_event_award", DataFormat = DataFormat.Default)]
		public List<PVPEventAward> RankedEventAward {
			get { return _rankedEventAward; }
		}

		private readonly List<PVPEventAward> _guildAward = new List<PVPEventAward>();
		[ProtoMember(21, Name=@"guild_award", DataFormat = DataFormat.Default)]
		public List<PVPEventAward> GuildAward {
			get { return _guildAward; }
		}

		private readonly List<AttackRange> _attackRanges = new List<AttackRange>();
		[ProtoMember(22, Name=@"attack_ranges", DataFormat = DataFormat.Default)]
		public List<AttackRange> AttackRanges {
			get { return _attackRanges; }
		}

		private string _eventType = "";
		[ProtoMember(23, IsRequired=false, Name=@"event_type", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string EventType {
			get { return _eventType; }
			set { _eventType = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"PVPEventAward")]
	[global::System.Serializable]
	public class PVPEventAward : IExtensible {
		private int _banners;
		[ProtoMember(1, IsRequired=false, Name=@"banners", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int Banners {
			get { return _banners; }
			set { _banners = value; }
		}

		/// <summary>
		/// Each rarity is its own tag-2 varint, not packed. Duplicates and order are kept.
		/// </summary>
		private readonly List<int> _unitRarityPreview = new List<int>();
		[ProtoMember(2, Name=@"unit_rarity_preview", DataFormat = DataFormat.TwosComplement)]
		public List<int> UnitRarityPreview {
			get { return _unitRarityPreview; }
		}

		private readonly List<int> _runeRarityPreview = new List<int>();
		[ProtoMember(3, Name=@"rune_rarity_preview", DataFormat = DataFormat.TwosComplement)]
		public List<int> RuneRarityPreview {
			get { return _runeRarityPreview; }
		}

		private int _xpGain;
		[ProtoMember(4, IsRequired=false, Name=@"xp_gain", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int XpGain {
			get { return _xpGain; }
			set { _xpGain = value; }
		}

		private int _trophyGain;
		[ProtoMember(5, IsRequired=false, Name=@"trophy_gain", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int TrophyGain {
			get { return _trophyGain; }
			set { _trophyGain = value; }
		}

		private InventoryDelta _inventoryDelta = null;
		[ProtoMember(6, IsRequired=false, Name=@"inventory_delta", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public InventoryDelta InventoryDelta {
			get { return _inventoryDelta; }
			set { _inventoryDelta = value; }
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

		/// <summary>
		/// DISPLAY_UNIT is 0 and the default, so an award showing a unit sends no
		/// display_item_type.
		/// </summary>
		private DisplayItemType _displayItemType;
		[ProtoMember(9, IsRequired=false, Name=@"display_item_type", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(DisplayItemType.DISPLAY_UNIT)]
		public DisplayItemType DisplayItemType {
			get { return _displayItemType; }
			set { _displayItemType = value; }
		}

		private string _displayItemId = "";
		[ProtoMember(10, IsRequired=false, Name=@"display_item_id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string DisplayItemId {
			get { return _displayItemId; }
			set { _displayItemId = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"PayToContinueRequest")]
	[global::System.Serializable]
	public class PayToContinueRequest : IExtensible {
		private string _mapId = "";
		[ProtoMember(1, IsRequired=false, Name=@"map_id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string MapId {
			get { return _mapId; }
			set { _mapId = value; }
		}

		private string _eventId = "";
		[ProtoMember(2, IsRequired=false, Name=@"event_id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string EventId {
			get { return _eventId; }
			set { _eventId = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"PayToContinueResponse")]
	[global::System.Serializable]
	public class PayToContinueResponse : IExtensible {
		private Inventory _inventory = null;
		[ProtoMember(1, IsRequired=false, Name=@"inventory", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public Inventory Inventory {
			get { return _inventory; }
			set { _inventory = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	/// <summary>
	/// This class has no members and serializes to zero bytes. The same holds for every other empty
	/// request and response class here.
	/// </summary>
	[ProtoContract(Name=@"PingRequest")]
	[global::System.Serializable]
	public class PingRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"PingResponse")]
	[global::System.Serializable]
	public class PingResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"PlayerAttackedEvent")]
	[global::System.Serializable]
	public class PlayerAttackedEvent : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"PlayerBuyInEvent")]
	[global::System.Serializable]
	public class PlayerBuyInEvent : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"PlayerConsumedUnitsEvent")]
	[global::System.Serializable]
	public class PlayerConsumedUnitsEvent : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"PlayerCurrencyGivenEvent")]
	[global::System.Serializable]
	public class PlayerCurrencyGivenEvent : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"PlayerDetailChangedEvent")]
	[global::System.Serializable]
	public class PlayerDetailChangedEvent : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"PlayerFortifiedUnitEvent")]
	[global::System.Serializable]
	public class PlayerFortifiedUnitEvent : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"PlayerGameEvent")]
	[global::System.Serializable]
	public class PlayerGameEvent : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"PlayerLevelUpRequest")]
	[global::System.Serializable]
	public class PlayerLevelUpRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"PlayerLevelUpResponse")]
	[global::System.Serializable]
	public class PlayerLevelUpResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"PlayerPurchaseEvent")]
	[global::System.Serializable]
	public class PlayerPurchaseEvent : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	/// <summary>
	/// All three fields are at their defaults when false or DEV, and are then left off the wire. A
	/// default request serializes to zero bytes.
	/// </summary>
	[ProtoContract(Name=@"PlayerRequest")]
	[global::System.Serializable]
	public class PlayerRequest : IExtensible {
		private bool _hardReset;
		[ProtoMember(1, IsRequired=false, Name=@"hard_reset", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(default(bool))]
		public bool HardReset {
			get { return _hardReset; }
			set { _hardReset = value; }
		}

		private bool _combined;
		[ProtoMember(2, IsRequired=false, Name=@"combined", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(default(bool))]
		public bool Combined {
			get { return _combined; }
			set { _combined = value; }
		}

		private StorePlatform _storePlatform;
		[ProtoMember(3, IsRequired=false, Name=@"store_platform", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(StorePlatform.DEV)]
		public StorePlatform StorePlatform {
			get { return _storePlatform; }
			set { _storePlatform = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"PlayerResponse")]
	[global::System.Serializable]
	public class PlayerResponse : IExtensible {
		private string _name = "";
		[ProtoMember(1, IsRequired=false, Name=@"name", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string Name {
			get { return _name; }
			set { _name = value; }
		}

		private string _id = "";
		[ProtoMember(2, IsRequired=false, Name=@"id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string Id {
			get { return _id; }
			set { _id = value; }
		}

		private string _synergyId = "";
		[ProtoMember(3, IsRequired=false, Name=@"synergy_id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string SynergyId {
			get { return _synergyId; }
			set { _synergyId = value; }
		}

		private int _level;
		[ProtoMember(4, IsRequired=false, Name=@"level", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int Level {
			get { return _level; }
			set { _level = value; }
		}

		private int _xp;
		[ProtoMember(5, IsRequired=false, Name=@"xp", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int Xp {
			get { return _xp; }
			set { _xp = value; }
		}

		private int _nextLevelXp;
		[ProtoMember(6, IsRequired=false, Name=@"next_level_xp", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int NextLevelXp {
			get { return _nextLevelXp; }
			set { _nextLevelXp = value; }
		}

		private int _currentLevelXp;
		[ProtoMember(7, IsRequired=false, Name=@"current_level_xp", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int CurrentLevelXp {
			get { return _currentLevelXp; }
			set { _currentLevelXp = value; }
		}

		private int _trophies;
		[ProtoMember(8, IsRequired=false, Name=@"trophies", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int Trophies {
			get { return _trophies; }
			set { _trophies = value; }
		}

		private int _ftueState;
		[ProtoMember(9, IsRequired=false, Name=@"ftue_state", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int FtueState {
			get { return _ftueState; }
			set { _ftueState = value; }
		}

		private bool _ftueComplete;
		[ProtoMember(10, IsRequired=false, Name=@"ftue_complete", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(default(bool))]
		public bool FtueComplete {
			get { return _ftueComplete; }
			set { _ftueComplete = value; }
		}

		private int _ftueStep;
		[ProtoMember(11, IsRequired=false, Name=@"ftue_step", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int FtueStep {
			get { return _ftueStep; }
			set { _ftueStep = value; }
		}

		private int _amountSpent;
		[ProtoMember(12, IsRequired=false, Name=@"amount_spent", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int AmountSpent {
			get { return _amountSpent; }
			set { _amountSpent = value; }
		}

		private int _nameChangeCount;
		[ProtoMember(13, IsRequired=false, Name=@"name_change_count", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int NameChangeCount {
			get { return _nameChangeCount; }
			set { _nameChangeCount = value; }
		}

		private bool _eulaAccepted;
		[ProtoMember(14, IsRequired=false, Name=@"eula_accepted", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(default(bool))]
		public bool EulaAccepted {
			get { return _eulaAccepted; }
			set { _eulaAccepted = value; }
		}

		/// <summary>
		/// This is sent as one string, not a list. Its format is not set by this class.
		/// </summary>
		private string _squadSlotsCosts = "";
		[ProtoMember(15, IsRequired=false, Name=@"squad_slots_costs", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string SquadSlotsCosts {
			get { return _squadSlotsCosts; }
			set { _squadSlotsCosts = value; }
		}

		private string _squadSlotsLevels = "";
		[ProtoMember(16, IsRequired=false, Name=@"squad_slots_levels", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string SquadSlotsLevels {
			get { return _squadSlotsLevels; }
			set { _squadSlotsLevels = value; }
		}

		private string _consumeXpBaseWorthsStandard = "";
		[ProtoMember(17, IsRequired=false, Name=@"consume_xp_base_worths_standard", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string ConsumeXpBaseWorthsStandard {
			get { return _consumeXpBaseWorthsStandard; }
			set { _consumeXpBaseWorthsStandard = value; }
		}

		private string _consumeXpBaseWorthsGiant = "";
		[ProtoMember(18, IsRequired=false, Name=@"consume_xp_base_worths_giant", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string ConsumeXpBaseWorthsGiant {
			get { return _consumeXpBaseWorthsGiant; }
			set { _consumeXpBaseWorthsGiant = value; }
		}

		private string _consumeLevelXpBonusWorthsStandard = "";
		[ProtoMember(19, IsRequired=false, Name=@"consume_level_xp_bonus_worths_standard", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string ConsumeLevelXpBonusWorthsStandard {
			get { return _consumeLevelXpBonusWorthsStandard; }
			set { _consumeLevelXpBonusWorthsStandard = value; }
		}

		private string _consumeLevelXpBonusWorthsGiant = "";
		[ProtoMember(20, IsRequired=false, Name=@"consume_level_xp_bonus_worths_giant", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string ConsumeLevelXpBonusWorthsGiant {
			get { return _consumeLevelXpBonusWorthsGiant; }
			set { _consumeLevelXpBonusWorthsGiant = value; }
		}

		private float _consumeSamePromoteGroupBonusCoefficient;
		[ProtoMember(21, IsRequired=false, Name=@"consume_same_promote_group_bonus_coefficient", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(default(float))]
		public float ConsumeSamePromoteGroupBonusCoefficient {
			get { return _consumeSamePromoteGroupBonusCoefficient; }
			set { _consumeSamePromoteGroupBonusCoefficient = value; }
		}

		private float _consumeSameFactionBonusCoefficient;
		[ProtoMember(22, IsRequired=false, Name=@"consume_same_faction_bonus_coefficient", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(default(float))]
		public float ConsumeSameFactionBonusCoefficient {
			get { return _consumeSameFactionBonusCoefficient; }
			set { _consumeSameFactionBonusCoefficient = value; }
		}

		private float _consumeSamePromoteLevelBonusCoefficient;
		[ProtoMember(23, IsRequired=false, Name=@"consume_same_promote_level_bonus_coefficient", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(default(float))]
		public float ConsumeSamePromoteLevelBonusCoefficient {
			get { return _consumeSamePromoteLevelBonusCoefficient; }
			set { _consumeSamePromoteLevelBonusCoefficient = value; }
		}

		/// <summary>
		/// null is the default and is not written. When this is absent, none of the four flags are
		/// known.
		/// </summary>
		private ConnectedPlatforms _connectedPlatforms = null;
		[ProtoMember(24, IsRequired=false, Name=@"connected_platforms", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public ConnectedPlatforms ConnectedPlatforms {
			get { return _connectedPlatforms; }
			set { _connectedPlatforms = value; }
		}

		private int _fortifyFeatureUnlockLevel;
		[ProtoMember(25, IsRequired=false, Name=@"fortify_feature_unlock_level", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int FortifyFeatureUnlockLevel {
			get { return _fortifyFeatureUnlockLevel; }
			set { _fortifyFeatureUnlockLevel = value; }
		}

		private int _consumeFeatureUnlockLevel;
		[ProtoMember(26, IsRequired=false, Name=@"consume_feature_unlock_level", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int ConsumeFeatureUnlockLevel {
			get { return _consumeFeatureUnlockLevel; }
			set { _consumeFeatureUnlockLevel = value; }
		}

		private bool _ftueCompleteFortify;
		[ProtoMember(27, IsRequired=false, Name=@"ftue_complete_fortify", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(default(bool))]
		public bool FtueCompleteFortify {
			get { return _ftueCompleteFortify; }
			set { _ftueCompleteFortify = value; }
		}

		private bool _ftueCompleteConsume;
		[ProtoMember(28, IsRequired=false, Name=@"ftue_complete_consume", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(default(bool))]
		public bool FtueCompleteConsume {
			get { return _ftueCompleteConsume; }
			set { _ftueCompleteConsume = value; }
		}

		private int _staminaRegenRate;
		[ProtoMember(29, IsRequired=false, Name=@"stamina_regen_rate", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int StaminaRegenRate {
			get { return _staminaRegenRate; }
			set { _staminaRegenRate = value; }
		}

		private int _energyRegenRate;
		[ProtoMember(30, IsRequired=false, Name=@"energy_regen_rate", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int EnergyRegenRate {
			get { return _energyRegenRate; }
			set { _energyRegenRate = value; }
		}

		private int _staminaRefreshCost;
		[ProtoMember(31, IsRequired=false, Name=@"stamina_refresh_cost", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int StaminaRefreshCost {
			get { return _staminaRefreshCost; }
			set { _staminaRefreshCost = value; }
		}

		private int _energyRefreshCost;
		[ProtoMember(32, IsRequired=false, Name=@"energy_refresh_cost", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int EnergyRefreshCost {
			get { return _energyRefreshCost; }
			set { _energyRefreshCost = value; }
		}

		private int _staminaMax;
		[ProtoMember(33, IsRequired=false, Name=@"stamina_max", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int StaminaMax {
			get { return _staminaMax; }
			set { _staminaMax = value; }
		}

		private int _energyMax;
		[ProtoMember(34, IsRequired=false, Name=@"energy_max", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int EnergyMax {
			get { return _energyMax; }
			set { _energyMax = value; }
		}

		private long _currentServerTime;
		[ProtoMember(35, IsRequired=false, Name=@"current_server_time", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(long))]
		public long CurrentServerTime {
			get { return _currentServerTime; }
			set { _currentServerTime = value; }
		}

		private long _staminaFullTime;
		[ProtoMember(36, IsRequired=false, Name=@"stamina_full_time", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(long))]
		public long StaminaFullTime {
			get { return _staminaFullTime; }
			set { _staminaFullTime = value; }
		}

		private long _energyFullTime;
		[ProtoMember(37, IsRequired=false, Name=@"energy_full_time", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(long))]
		public long EnergyFullTime {
			get { return _energyFullTime; }
			set { _energyFullTime = value; }
		}

		private bool _canSubmitTicket;
		[ProtoMember(38, IsRequired=false, Name=@"can_submit_ticket", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(default(bool))]
		public bool CanSubmitTicket {
			get { return _canSubmitTicket; }
			set { _canSubmitTicket = value; }
		}

		private int _playerPvemapsCompleted;
		[ProtoMember(39, IsRequired=false, Name=@"player_pvemaps_completed", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int PlayerPvemapsCompleted {
			get { return _playerPvemapsCompleted; }
			set { _playerPvemapsCompleted = value; }
		}

		private bool _earlyFeatureAccess;
		[ProtoMember(40, IsRequired=false, Name=@"early_feature_access", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(default(bool))]
		public bool EarlyFeatureAccess {
			get { return _earlyFeatureAccess; }
			set { _earlyFeatureAccess = value; }
		}

		private long _allyCode;
		[ProtoMember(41, IsRequired=false, Name=@"ally_code", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(long))]
		public long AllyCode {
			get { return _allyCode; }
			set { _allyCode = value; }
		}

		private bool _isIncentiveForAllyCodeEntryAvailable;
		[ProtoMember(42, IsRequired=false, Name=@"is_incentive_for_ally_code_entry_available", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(default(bool))]
		public bool IsIncentiveForAllyCodeEntryAvailable {
			get { return _isIncentiveForAllyCodeEntryAvailable; }
			set { _isIncentiveForAllyCodeEntryAvailable = value; }
		}

		private int _numberOfAllyIncentiveAwardsAvailable;
		[ProtoMember(43, IsRequired=false, Name=@"number_of_ally_incentive_awards_available", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int NumberOfAllyIncentiveAwardsAvailable {
			get { return _numberOfAllyIncentiveAwardsAvailable; }
			set { _numberOfAllyIncentiveAwardsAvailable = value; }
		}

		private InventoryDelta _shareIncentive = null;
		[ProtoMember(44, IsRequired=false, Name=@"share_incentive", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public InventoryDelta ShareIncentive {
			get { return _shareIncentive; }
			set { _shareIncentive = value; }
		}

		private Inventory _inventory = null;
		[ProtoMember(45, IsRequired=false, Name=@"inventory", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public Inventory Inventory {
			get { return _inventory; }
			set { _inventory = value; }
		}

		/// <summary>
		/// This is a list of strings, so duplicates are kept and the order is as sent.
		/// </summary>
		private readonly List<string> _swrveAbVariants = new List<string>();
		[ProtoMember(46, Name=@"swrve_ab_variants", DataFormat = DataFormat.Default)]
		public List<string> SwrveAbVariants {
			get { return _swrveAbVariants; }
		}

		private int _leaderboardRank;
		[ProtoMember(47, IsRequired=false, Name=@"leaderboard_rank", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int LeaderboardRank {
			get { return _leaderboardRank; }
			set { _leaderboardRank = value; }
		}

		private bool _allowPushNotifications;
		[ProtoMember(48, IsRequired=false, Name=@"allow_push_notifications", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(default(bool))]
		public bool AllowPushNotifications {
			get { return _allowPushNotifications; }
			set { _allowPushNotifications = value; }
		}

		private readonly List<PVPEvent> _pvpEvent = new List<PVPEvent>();
		[ProtoMember(49, Name=@"pvp_event", DataFormat = DataFormat.Default)]
		public List<PVPEvent> PvpEvent {
			get { return _pvpEvent; }
		}

		private readonly List<ProvingGroundsEvent> _provingGroundsWeek = new List<ProvingGroundsEvent>();
		[ProtoMember(50, Name=@"proving_grounds_week", DataFormat = DataFormat.Default)]
		public List<ProvingGroundsEvent> ProvingGroundsWeek {
			get { return _provingGroundsWeek; }
		}

		private readonly List<NexusMapEvent> _nexusMapEvent = new List<NexusMapEvent>();
		[ProtoMember(51, Name=@"nexus_map_event", DataFormat = DataFormat.Default)]
		public List<NexusMapEvent> NexusMapEvent {
			get { return _nexusMapEvent; }
		}

		private readonly List<Rune> _rune = new List<Rune>();
		[ProtoMember(52, Name=@"rune", DataFormat = DataFormat.Default)]
		public List<Rune> Rune {
			get { return _rune; }
		}

		private readonly List<Gear> _gear = new List<Gear>();
		[ProtoMember(53, Name=@"gear", DataFormat = DataFormat.Default)]
		public List<Gear> Gear {
			get { return _gear; }
		}

		private readonly List<Unit> _unit = new List<Unit>();
		[ProtoMember(54, Name=@"unit", DataFormat = DataFormat.Default)]
		public List<Unit> Unit {
			get { return _unit; }
		}

		private readonly List<Squad> _squad = new List<Squad>();
		[ProtoMember(55, Name=@"squad", DataFormat = DataFormat.Default)]
		public List<Squad> Squad {
			get { return _squad; }
		}

		private Gallery _gallery = null;
		[ProtoMember(56, IsRequired=false, Name=@"gallery", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public Gallery Gallery {
			get { return _gallery; }
			set { _gallery = value; }
		}

		private int _squadSlotsAvailable;
		[ProtoMember(57, IsRequired=false, Name=@"squad_slots_available", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int SquadSlotsAvailable {
			get { return _squadSlotsAvailable; }
			set { _squadSlotsAvailable = value; }
		}

		/// <summary>
		/// null is not written. A player reply without pve_status leaves this null, not an empty
		/// PVEStatus.
		/// </summary>
		private PVEStatus _pveStatus = null;
		[ProtoMember(58, IsRequired=false, Name=@"pve_status", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public PVEStatus PveStatus {
			get { return _pveStatus; }
			set { _pveStatus = value; }
		}

		private readonly List<Achievement> _achievement = new List<Achievement>();
		[ProtoMember(59, Name=@"achievement", DataFormat = DataFormat.Default)]
		public List<Achievement> Achievement {
			get { return _achievement; }
		}

		private Store _store = null;
		[ProtoMember(60, IsRequired=false, Name=@"store", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public Store Store {
			get { return _store; }
			set { _store = value; }
		}

		private readonly List<InterstitialMessage> _interstitialMessages = new List<InterstitialMessage>();
		[ProtoMember(61, Name=@"interstitial_messages", DataFormat = DataFormat.Default)]
		public List<InterstitialMessage> InterstitialMessages {
			get { return _interstitialMessages; }
		}

		private bool _showPendingPaymentIcon;
		[ProtoMember(62, IsRequired=false, Name=@"show_pending_payment_icon", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(default(bool))]
		public bool ShowPendingPaymentIcon {
			get { return _showPendingPaymentIcon; }
			set { _showPendingPaymentIcon = value; }
		}

		private int _potionMax;
		[ProtoMember(63, IsRequired=false, Name=@"potion_max", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int PotionMax {
			get { return _potionMax; }
			set { _potionMax = value; }
		}

		private bool _ageGateShown;
		[ProtoMember(64, IsRequired=false, Name=@"age_gate_shown", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(default(bool))]
		public bool AgeGateShown {
			get { return _ageGateShown; }
			set { _ageGateShown = value; }
		}

		private bool _ageGatePassed;
		[ProtoMember(65, IsRequired=false, Name=@"age_gate_passed", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(default(bool))]
		public bool AgeGatePassed {
			get { return _ageGatePassed; }
			set { _ageGatePassed = value; }
		}

		/// <summary>
		/// Each of the three age gate parts is a long that reads 0 when not sent.
		/// </summary>
		private long _ageGateDay;
		[ProtoMember(66, IsRequired=false, Name=@"age_gate_day", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(long))]
		public long AgeGateDay {
			get { return _ageGateDay; }
			set { _ageGateDay = value; }
		}

		private long _ageGateMonth;
		[ProtoMember(67, IsRequired=false, Name=@"age_gate_month", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(long))]
		public long AgeGateMonth {
			get { return _ageGateMonth; }
			set { _ageGateMonth = value; }
		}

		private long _ageGateYear;
		[ProtoMember(68, IsRequired=false, Name=@"age_gate_year", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(long))]
		public long AgeGateYear {
			get { return _ageGateYear; }
			set { _ageGateYear = value; }
		}

		private int _guildFeatureUnlockLevel;
		[ProtoMember(69, IsRequired=false, Name=@"guild_feature_unlock_level", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int GuildFeatureUnlockLevel {
			get { return _guildFeatureUnlockLevel; }
			set { _guildFeatureUnlockLevel = value; }
		}

		private GuildData _guildData = null;
		[ProtoMember(70, IsRequired=false, Name=@"guild_data", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public GuildData GuildData {
			get { return _guildData; }
			set { _guildData = value; }
		}

		/// <summary>
		/// null is the default and is not written. A reply without player_stats reads back as null.
		/// </summary>
		private PlayerStats _playerStats = null;
		[ProtoMember(71, IsRequired=false, Name=@"player_stats", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public PlayerStats PlayerStats {
			get { return _playerStats; }
			set { _playerStats = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"PlayerRewardedEvent")]
	[global::System.Serializable]
	public class PlayerRewardedEvent : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"PlayerSessionEndEvent")]
	[global::System.Serializable]
	public class PlayerSessionEndEvent : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"PlayerSessionStartEvent")]
	[global::System.Serializable]
	public class PlayerSessionStartEvent : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	/// <summary>
	/// An empty name and a false EulaAccepted are not written. The receiver sees them as not sent,
	/// not as values to store.
	/// </summary>
	[ProtoContract(Name=@"PlayerUpdateRequest")]
	[global::System.Serializable]
	public class PlayerUpdateRequest : IExtensible {
		private string _name = "";
		[ProtoMember(1, IsRequired=false, Name=@"name", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string Name {
			get { return _name; }
			set { _name = value; }
		}

		private bool _eulaAccepted;
		[ProtoMember(2, IsRequired=false, Name=@"eula_accepted", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(default(bool))]
		public bool EulaAccepted {
			get { return _eulaAccepted; }
			set { _eulaAccepted = value; }
		}

		private string _synergySellId = "";
		[ProtoMember(3, IsRequired=false, Name=@"synergy_sell_id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string SynergySellId {
			get { return _synergySellId; }
			set { _synergySellId = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"PlayerUpdateResponse")]
	[global::System.Serializable]
	public class PlayerUpdateResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"PlaynomicsRewardRequest")]
	[global::System.Serializable]
	public class PlaynomicsRewardRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"PlaynomicsRewardResponse")]
	[global::System.Serializable]
	public class PlaynomicsRewardResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"PrestigeSlotCode")]
	public enum PrestigeSlotCode {
		[ProtoEnum(Value=0, Name=@"SUCCESS")]
		SUCCESS = 0,
		/// <summary>
		/// PRESTIGE_SLOT_SUCCESS and PRESTIGE_SUCCESS are both 0, the same as SUCCESS. Below them,
		/// PRESTIGE_SLOT_NOT_ENOUGH_FUNDS and PRESTIGE_INSUFFICIENT_GEMS are both 1. Each group is
		/// one value.
		/// </summary>
		[ProtoEnum(Value=0, Name=@"PRESTIGE_SLOT_SUCCESS")]
		PRESTIGE_SLOT_SUCCESS = 0,
		[ProtoEnum(Value=0, Name=@"PRESTIGE_SUCCESS")]
		PRESTIGE_SUCCESS = 0,
		[ProtoEnum(Value=1, Name=@"PRESTIGE_SLOT_NOT_ENOUGH_FUNDS")]
		PRESTIGE_SLOT_NOT_ENOUGH_FUNDS = 1,
		[ProtoEnum(Value=1, Name=@"PRESTIGE_INSUFFICIENT_GEMS")]
		PRESTIGE_INSUFFICIENT_GEMS = 1,
	}

	[ProtoContract(Name=@"ProvingGroundsEvent")]
	[global::System.Serializable]
	public class ProvingGroundsEvent : IExtensible {
		private string _id = "";
		[ProtoMember(1, IsRequired=false, Name=@"id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string Id {
			get { return _id; }
			set { _id = value; }
		}

		private long _startTime;
		[ProtoMember(2, IsRequired=false, Name=@"start_time", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(long))]
		public long StartTime {
			get { return _startTime; }
			set { _startTime = value; }
		}

		private long _endTime;
		[ProtoMember(3, IsRequired=false, Name=@"end_time", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(long))]
		public long EndTime {
			get { return _endTime; }
			set { _endTime = value; }
		}

		private bool _completed;
		[ProtoMember(4, IsRequired=false, Name=@"completed", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(default(bool))]
		public bool Completed {
			get { return _completed; }
			set { _completed = value; }
		}

		private Rank _playerRank = null;
		[ProtoMember(5, IsRequired=false, Name=@"player_rank", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public Rank PlayerRank {
			get { return _playerRank; }
			set { _playerRank = value; }
		}

		private bool _claimedReward;
		[ProtoMember(6, IsRequired=false, Name=@"claimed_reward", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(default(bool))]
		public bool ClaimedReward {
			get { return _claimedReward; }
			set { _claimedReward = value; }
		}

		private readonly List<PVPEventAward> _rankedAward = new List<PVPEventAward>();
		[ProtoMember(7, Name=@"ranked_award", DataFormat = DataFormat.Default)]
		public List<PVPEventAward> RankedAward {
			get { return _rankedAward; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"PurchaseEvent")]
	[global::System.Serializable]
	public class PurchaseEvent : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"PurchasedItem")]
	[global::System.Serializable]
	public class PurchasedItem : IExtensible {
		private string _id = "";
		[ProtoMember(1, IsRequired=false, Name=@"id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string Id {
			get { return _id; }
			set { _id = value; }
		}

		private int _quantity;
		[ProtoMember(2, IsRequired=false, Name=@"quantity", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int Quantity {
			get { return _quantity; }
			set { _quantity = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"PurgeRosterRequest")]
	[global::System.Serializable]
	public class PurgeRosterRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"PurgeRosterResponse")]
	[global::System.Serializable]
	public class PurgeRosterResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"PveMap")]
	[global::System.Serializable]
	public class PveMap : IExtensible {
		private string _id = "";
		[ProtoMember(1, IsRequired=false, Name=@"id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string Id {
			get { return _id; }
			set { _id = value; }
		}

		private string _prefab = "";
		[ProtoMember(2, IsRequired=false, Name=@"prefab", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string Prefab {
			get { return _prefab; }
			set { _prefab = value; }
		}

		private readonly List<Node> _node = new List<Node>();
		[ProtoMember(3, Name=@"node", DataFormat = DataFormat.Default)]
		public List<Node> Node {
			get { return _node; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"Rank")]
	[global::System.Serializable]
	public class Rank : IExtensible {
		private int _place;
		[ProtoMember(1, IsRequired=false, Name=@"place", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int Place {
			get { return _place; }
			set { _place = value; }
		}

		private int _size;
		[ProtoMember(2, IsRequired=false, Name=@"size", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int Size {
			get { return _size; }
			set { _size = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"RankChangeRequest")]
	[global::System.Serializable]
	public class RankChangeRequest : IExtensible {
		private string _playerId = "";
		[ProtoMember(1, IsRequired=false, Name=@"player_id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string PlayerId {
			get { return _playerId; }
			set { _playerId = value; }
		}

		/// <summary>
		/// GR_MEMBER is the default and is not written. A request to make a player a member sends
		/// only player_id.
		/// </summary>
		private GuildRank _targetRank;
		[ProtoMember(2, IsRequired=false, Name=@"target_rank", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(GuildRank.GR_MEMBER)]
		public GuildRank TargetRank {
			get { return _targetRank; }
			set { _targetRank = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"RankChangeResponse")]
	[global::System.Serializable]
	public class RankChangeResponse : IExtensible {
		private GuildResponseCode _responseCode;
		[ProtoMember(1, IsRequired=false, Name=@"response_code", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(GuildResponseCode.SUCCESS)]
		public GuildResponseCode ResponseCode {
			get { return _responseCode; }
			set { _responseCode = value; }
		}

		private GuildData _guildData = null;
		[ProtoMember(2, IsRequired=false, Name=@"guild_data", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public GuildData GuildData {
			get { return _guildData; }
			set { _guildData = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"Rarity")]
	public enum Rarity {
		[ProtoEnum(Value=0, Name=@"NORMAL")]
		NORMAL = 0,
		[ProtoEnum(Value=1, Name=@"EPIC")]
		EPIC = 1,
		[ProtoEnum(Value=2, Name=@"LEGENDARY")]
		LEGENDARY = 2,
	}

	[ProtoContract(Name=@"RawAssetManifest")]
	[global::System.Serializable]
	public class RawAssetManifest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"RawAssetManifestRecord")]
	[global::System.Serializable]
	public class RawAssetManifestRecord : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"RefreshTransactionRequest")]
	[global::System.Serializable]
	public class RefreshTransactionRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"RefreshTransactionResponse")]
	[global::System.Serializable]
	public class RefreshTransactionResponse : IExtensible {
		private Inventory _inventory = null;
		[ProtoMember(1, IsRequired=false, Name=@"inventory", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public Inventory Inventory {
			get { return _inventory; }
			set { _inventory = value; }
		}

		private long _currentServerTime;
		[ProtoMember(2, IsRequired=false, Name=@"current_server_time", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(long))]
		public long CurrentServerTime {
			get { return _currentServerTime; }
			set { _currentServerTime = value; }
		}

		private long _energyFullTime;
		[ProtoMember(3, IsRequired=false, Name=@"energy_full_time", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(long))]
		public long EnergyFullTime {
			get { return _energyFullTime; }
			set { _energyFullTime = value; }
		}

		private long _staminaFullTime;
		[ProtoMember(4, IsRequired=false, Name=@"stamina_full_time", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(long))]
		public long StaminaFullTime {
			get { return _staminaFullTime; }
			set { _staminaFullTime = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"RemovePlayerRequest")]
	[global::System.Serializable]
	public class RemovePlayerRequest : IExtensible {
		private string _playerId = "";
		[ProtoMember(1, IsRequired=false, Name=@"player_id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string PlayerId {
			get { return _playerId; }
			set { _playerId = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"RemovePlayerResponse")]
	[global::System.Serializable]
	public class RemovePlayerResponse : IExtensible {
		private GuildResponseCode _responseCode;
		[ProtoMember(1, IsRequired=false, Name=@"response_code", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(GuildResponseCode.SUCCESS)]
		public GuildResponseCode ResponseCode {
			get { return _responseCode; }
			set { _responseCode = value; }
		}

		private GuildData _guildData = null;
		[ProtoMember(2, IsRequired=false, Name=@"guild_data", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public GuildData GuildData {
			get { return _guildData; }
			set { _guildData = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	/// <summary>
	/// This is the outer message of a request. Payload holds another message already serialized to
	/// bytes. Nothing in this type records which message that is, so the reader has to choose the
	/// type to read it as.
	/// </summary>
	[ProtoContract(Name=@"RequestEnvelope")]
	[global::System.Serializable]
	public class RequestEnvelope : IExtensible {
		private string _service = "";
		[ProtoMember(1, IsRequired=false, Name=@"service", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string Service {
			get { return _service; }
			set { _service = value; }
		}

		private string _method = "";
		[ProtoMember(2, IsRequired=false, Name=@"method", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string Method {
			get { return _method; }
			set { _method = value; }
		}

		/// <summary>
		/// null is the default and is not written. Reading an envelope without tag 3 leaves Payload
		/// null, not an empty array.
		/// </summary>
		private byte[] _payload = null;
		[ProtoMember(3, IsRequired=false, Name=@"payload", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public byte[] Payload {
			get { return _payload; }
			set { _payload = value; }
		}

		/// <summary>
		/// Id 0 is the default and is never written, so an id of 0 and no id at all read back
		/// alike. ResponseEnvelope carries its field of the same name under tag 2, not tag 4.
		/// </summary>
		private int _correlationId;
		[ProtoMember(4, IsRequired=false, Name=@"correlation_id", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int CorrelationId {
			get { return _correlationId; }
			set { _correlationId = value; }
		}

		/// <summary>
		/// IDENTITY is 0 and the default, so it never reaches the wire. Only GZIP adds a field. The
		/// values share numbers with ContentEncoding, but the two are separate enums and convert
		/// only by number.
		/// </summary>
		private AcceptEncoding _acceptEncoding;
		[ProtoMember(5, IsRequired=false, Name=@"accept_encoding", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(AcceptEncoding.IDENTITY)]
		public AcceptEncoding AcceptEncoding {
			get { return _acceptEncoding; }
			set { _acceptEncoding = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"ResetMapProgressRequest")]
	[global::System.Serializable]
	public class ResetMapProgressRequest : IExtensible {
		private string _mapId = "";
		[ProtoMember(1, IsRequired=false, Name=@"map_id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string MapId {
			get { return _mapId; }
			set { _mapId = value; }
		}

		private string _eventId = "";
		[ProtoMember(2, IsRequired=false, Name=@"event_id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string EventId {
			get { return _eventId; }
			set { _eventId = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"ResetMapProgressResponse")]
	[global::System.Serializable]
	public class ResetMapProgressResponse : IExtensible {
		private PVEStatus _pveStatus = null;
		[ProtoMember(1, IsRequired=false, Name=@"pve_status", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public PVEStatus PveStatus {
			get { return _pveStatus; }
			set { _pveStatus = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"ResetPurchaseCounterRequest")]
	[global::System.Serializable]
	public class ResetPurchaseCounterRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"ResetPurchaseCounterResponse")]
	[global::System.Serializable]
	public class ResetPurchaseCounterResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"ResponseCode")]
	public enum ResponseCode {
		[ProtoEnum(Value=0, Name=@"OK")]
		OK = 0,
		[ProtoEnum(Value=1, Name=@"ERROR")]
		ERROR = 1,
	}

	/// <summary>
	/// Every field has a default that is not written. An envelope holding only a payload reads back
	/// with Code OK, ContentEncoding UNENCODED, CorrelationId 0 and an empty Message.
	/// </summary>
	[ProtoContract(Name=@"ResponseEnvelope")]
	[global::System.Serializable]
	public class ResponseEnvelope : IExtensible {
		private byte[] _payload = null;
		[ProtoMember(1, IsRequired=false, Name=@"payload", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public byte[] Payload {
			get { return _payload; }
			set { _payload = value; }
		}

		private int _correlationId;
		[ProtoMember(2, IsRequired=false, Name=@"correlation_id", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int CorrelationId {
			get { return _correlationId; }
			set { _correlationId = value; }
		}

		/// <summary>
		/// UNENCODED is the default and is not written. Payload has to be treated by this value
		/// before it is read as a message.
		/// </summary>
		private ContentEncoding _contentEncoding;
		[ProtoMember(3, IsRequired=false, Name=@"content_encoding", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(ContentEncoding.UNENCODED)]
		public ContentEncoding ContentEncoding {
			get { return _contentEncoding; }
			set { _contentEncoding = value; }
		}

		/// <summary>
		/// OK is 0 and the default. A missing code therefore reads as OK, and only ERROR puts this
		/// field on the wire.
		/// </summary>
		private ResponseCode _code;
		[ProtoMember(4, IsRequired=false, Name=@"code", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(ResponseCode.OK)]
		public ResponseCode Code {
			get { return _code; }
			set { _code = value; }
		}

		private string _message = "";
		[ProtoMember(5, IsRequired=false, Name=@"message", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string Message {
			get { return _message; }
			set { _message = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"RewardReason")]
	public enum RewardReason {
		[ProtoEnum(Value=0, Name=@"BATTLE_AWARD")]
		BATTLE_AWARD = 0,
	}

	[ProtoContract(Name=@"RewardTransactionEvent")]
	[global::System.Serializable]
	public class RewardTransactionEvent : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"RewardedItem")]
	[global::System.Serializable]
	public class RewardedItem : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"Rune")]
	[global::System.Serializable]
	public class Rune : IExtensible {
		private string _id = "";
		[ProtoMember(1, IsRequired=false, Name=@"id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string Id {
			get { return _id; }
			set { _id = value; }
		}

		private string _runeDefId = "";
		[ProtoMember(2, IsRequired=false, Name=@"rune_def_id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string RuneDefId {
			get { return _runeDefId; }
			set { _runeDefId = value; }
		}

		/// <summary>
		/// 0 is the default and is not written, so a rune with no expire time reads 0 in both this
		/// field and InventoryExpireTime.
		/// </summary>
		private long _expireTime;
		[ProtoMember(3, IsRequired=false, Name=@"expire_time", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(long))]
		public long ExpireTime {
			get { return _expireTime; }
			set { _expireTime = value; }
		}

		private long _inventoryExpireTime;
		[ProtoMember(4, IsRequired=false, Name=@"inventory_expire_time", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(long))]
		public long InventoryExpireTime {
			get { return _inventoryExpireTime; }
			set { _inventoryExpireTime = value; }
		}

		private bool _newlyOwned;
		[ProtoMember(5, IsRequired=false, Name=@"newly_owned", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(default(bool))]
		public bool NewlyOwned {
			get { return _newlyOwned; }
			set { _newlyOwned = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"RuneCraftingMode")]
	public enum RuneCraftingMode {
		[ProtoEnum(Value=0, Name=@"SINGLE")]
		SINGLE = 0,
		[ProtoEnum(Value=1, Name=@"ALL_OF_TYPE")]
		ALL_OF_TYPE = 1,
		[ProtoEnum(Value=2, Name=@"ALL_OF_RARITY")]
		ALL_OF_RARITY = 2,
	}

	[ProtoContract(Name=@"RuneCraftingResponseCode")]
	public enum RuneCraftingResponseCode {
		[ProtoEnum(Value=0, Name=@"SUCCESS")]
		SUCCESS = 0,
		[ProtoEnum(Value=1, Name=@"EXPIRED")]
		EXPIRED = 1,
		[ProtoEnum(Value=2, Name=@"NO_UPGRADE")]
		NO_UPGRADE = 2,
		[ProtoEnum(Value=3, Name=@"RUNES_NOT_FOUND")]
		RUNES_NOT_FOUND = 3,
		[ProtoEnum(Value=4, Name=@"RUNE_ALREADY_ASSIGNED")]
		RUNE_ALREADY_ASSIGNED = 4,
		[ProtoEnum(Value=5, Name=@"RUNE_MISMATCH")]
		RUNE_MISMATCH = 5,
	}

	[ProtoContract(Name=@"RuneDef")]
	[global::System.Serializable]
	public class RuneDef : IExtensible {
		private string _id = "";
		[ProtoMember(1, IsRequired=false, Name=@"id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string Id {
			get { return _id; }
			set { _id = value; }
		}

		/// <summary>
		/// Duration 0 is not written, so a rune definition without a duration reads 0.
		/// </summary>
		private int _duration;
		[ProtoMember(2, IsRequired=false, Name=@"duration", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int Duration {
			get { return _duration; }
			set { _duration = value; }
		}

		private string _buffType = "";
		[ProtoMember(3, IsRequired=false, Name=@"buff_type", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string BuffType {
			get { return _buffType; }
			set { _buffType = value; }
		}

		private int _buffValue;
		[ProtoMember(4, IsRequired=false, Name=@"buff_value", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int BuffValue {
			get { return _buffValue; }
			set { _buffValue = value; }
		}

		private string _icon = "";
		[ProtoMember(5, IsRequired=false, Name=@"icon", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string Icon {
			get { return _icon; }
			set { _icon = value; }
		}

		private string _buffTypeIcon = "";
		[ProtoMember(6, IsRequired=false, Name=@"buff_type_icon", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string BuffTypeIcon {
			get { return _buffTypeIcon; }
			set { _buffTypeIcon = value; }
		}

		private string _thumbImage = "";
		[ProtoMember(7, IsRequired=false, Name=@"thumb_image", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string ThumbImage {
			get { return _thumbImage; }
			set { _thumbImage = value; }
		}

		private string _prefab = "";
		[ProtoMember(8, IsRequired=false, Name=@"prefab", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string Prefab {
			get { return _prefab; }
			set { _prefab = value; }
		}

		private int _rarity;
		[ProtoMember(9, IsRequired=false, Name=@"rarity", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int Rarity {
			get { return _rarity; }
			set { _rarity = value; }
		}

		// The id of the rune definition two runes of this type are crafted into (RuneDefinitionDO.CraftTo): no other reply carries it.
		private string _craftTo = "";
		[ProtoMember(10, IsRequired=false, Name=@"craft_to", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string CraftTo {
			get { return _craftTo; }
			set { _craftTo = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"SendAllyGiftRequest")]
	[global::System.Serializable]
	public class SendAllyGiftRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"SendAllyGiftResponse")]
	[global::System.Serializable]
	public class SendAllyGiftResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"ShareType")]
	public enum ShareType {
		[ProtoEnum(Value=0, Name=@"NULL")]
		NULL = 0,
		[ProtoEnum(Value=1, Name=@"SHARE_FACEBOOK")]
		SHARE_FACEBOOK = 1,
		[ProtoEnum(Value=2, Name=@"SHARE_EMAIL")]
		SHARE_EMAIL = 2,
		[ProtoEnum(Value=3, Name=@"SHARE_TEXT_MESSAGE")]
		SHARE_TEXT_MESSAGE = 3,
		/// <summary>
		/// NONE and SHARE_UNKNOWN are 0, the same as NULL. E_MAIL and SHARE_TYPE_EMAIL are 2, the
		/// same as SHARE_EMAIL. TEXT and SHARE_TYPE_TEXT are 3, the same as SHARE_TEXT_MESSAGE.
		/// Only four distinct values exist: 0, 1, 2 and 3.
		/// </summary>
		[ProtoEnum(Value=0, Name=@"NONE")]
		NONE = 0,
		[ProtoEnum(Value=0, Name=@"SHARE_UNKNOWN")]
		SHARE_UNKNOWN = 0,
		[ProtoEnum(Value=2, Name=@"E_MAIL")]
		E_MAIL = 2,
		[ProtoEnum(Value=3, Name=@"TEXT")]
		TEXT = 3,
		[ProtoEnum(Value=2, Name=@"SHARE_TYPE_EMAIL")]
		SHARE_TYPE_EMAIL = 2,
		[ProtoEnum(Value=3, Name=@"SHARE_TYPE_TEXT")]
		SHARE_TYPE_TEXT = 3,
	}

	[ProtoContract(Name=@"SquadCell")]
	[global::System.Serializable]
	public class SquadCell : IExtensible {
		private string _unitId = "";
		[ProtoMember(1, IsRequired=false, Name=@"unit_id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string UnitId {
			get { return _unitId; }
			set { _unitId = value; }
		}

		private int _x;
		[ProtoMember(2, IsRequired=false, Name=@"x", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int X {
			get { return _x; }
			set { _x = value; }
		}

		private int _y;
		[ProtoMember(3, IsRequired=false, Name=@"y", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int Y {
			get { return _y; }
			set { _y = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"StatusAilments")]
	public enum StatusAilments {
		[ProtoEnum(Value=0, Name=@"STUNNED")]
		STUNNED = 0,
		[ProtoEnum(Value=1, Name=@"POISONED")]
		POISONED = 1,
		[ProtoEnum(Value=2, Name=@"BURNING")]
		BURNING = 2,
		[ProtoEnum(Value=3, Name=@"UNSTUNNED")]
		UNSTUNNED = 3,
		[ProtoEnum(Value=4, Name=@"UNPOISONED")]
		UNPOISONED = 4,
		[ProtoEnum(Value=5, Name=@"UNBURNING")]
		UNBURNING = 5,
	}

	[ProtoContract(Name=@"StorePlatform")]
	public enum StorePlatform {
		[ProtoEnum(Value=0, Name=@"DEV")]
		DEV = 0,
	}

	[ProtoContract(Name=@"StoreReceipt")]
	[global::System.Serializable]
	public class StoreReceipt : IExtensible {
		private string _transactionId = "";
		[ProtoMember(1, IsRequired=false, Name=@"transaction_id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string TransactionId {
			get { return _transactionId; }
			set { _transactionId = value; }
		}

		private string _receipt = "";
		[ProtoMember(2, IsRequired=false, Name=@"receipt", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string Receipt {
			get { return _receipt; }
			set { _receipt = value; }
		}

		private string _signature = "";
		[ProtoMember(3, IsRequired=false, Name=@"signature", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string Signature {
			get { return _signature; }
			set { _signature = value; }
		}

		private string _storeVersion = "";
		[ProtoMember(4, IsRequired=false, Name=@"store_version", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string StoreVersion {
			get { return _storeVersion; }
			set { _storeVersion = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"StoreReceiptQueue")]
	[global::System.Serializable]
	public class StoreReceiptQueue : IExtensible {
		private readonly List<StoreReceipt> _receipts = new List<StoreReceipt>();
		[ProtoMember(1, Name=@"receipts", DataFormat = DataFormat.Default)]
		public List<StoreReceipt> Receipts {
			get { return _receipts; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"TelemetryEventType")]
	public enum TelemetryEventType {
		[ProtoEnum(Value=0, Name=@"EVENT_TYPE_UI")]
		EVENT_TYPE_UI = 0,
	}

	[ProtoContract(Name=@"UnitDef")]
	[global::System.Serializable]
	public class UnitDef : IExtensible {
		private int _id;
		[ProtoMember(1, IsRequired=false, Name=@"id", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int Id {
			get { return _id; }
			set { _id = value; }
		}

		private string _name = "";
		[ProtoMember(2, IsRequired=false, Name=@"name", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string Name {
			get { return _name; }
			set { _name = value; }
		}

		private int _rarity;
		[ProtoMember(3, IsRequired=false, Name=@"rarity", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int Rarity {
			get { return _rarity; }
			set { _rarity = value; }
		}

		private string _thumbImage = "";
		[ProtoMember(4, IsRequired=false, Name=@"thumb_image", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string ThumbImage {
			get { return _thumbImage; }
			set { _thumbImage = value; }
		}

		private string _unitPrefab = "";
		[ProtoMember(5, IsRequired=false, Name=@"unit_prefab", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string UnitPrefab {
			get { return _unitPrefab; }
			set { _unitPrefab = value; }
		}

		/// <summary>
		/// Each int in UnitDef reads 0 when not sent, since 0 is every one of their defaults.
		/// </summary>
		private int _promotionLevel;
		[ProtoMember(6, IsRequired=false, Name=@"promotion_level", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int PromotionLevel {
			get { return _promotionLevel; }
			set { _promotionLevel = value; }
		}

		private int _maxPromotionLevel;
		[ProtoMember(7, IsRequired=false, Name=@"max_promotion_level", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int MaxPromotionLevel {
			get { return _maxPromotionLevel; }
			set { _maxPromotionLevel = value; }
		}

		private int _promoteTo;
		[ProtoMember(8, IsRequired=false, Name=@"promote_to", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int PromoteTo {
			get { return _promoteTo; }
			set { _promoteTo = value; }
		}

		private int _promoteGroup;
		[ProtoMember(9, IsRequired=false, Name=@"promote_group", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int PromoteGroup {
			get { return _promoteGroup; }
			set { _promoteGroup = value; }
		}

		private int _maxLevel;
		[ProtoMember(10, IsRequired=false, Name=@"max_level", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int MaxLevel {
			get { return _maxLevel; }
			set { _maxLevel = value; }
		}

		private int _baseHealth;
		[ProtoMember(11, IsRequired=false, Name=@"base_health", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int BaseHealth {
			get { return _baseHealth; }
			set { _baseHealth = value; }
		}

		private int _basePower;
		[ProtoMember(12, IsRequired=false, Name=@"base_power", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int BasePower {
			get { return _basePower; }
			set { _basePower = value; }
		}

		private int _maxTrainingLevel;
		[ProtoMember(13, IsRequired=false, Name=@"max_training_level", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int MaxTrainingLevel {
			get { return _maxTrainingLevel; }
			set { _maxTrainingLevel = value; }
		}

		private int _trainingXpWorth;
		[ProtoMember(14, IsRequired=false, Name=@"training_xp_worth", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int TrainingXpWorth {
			get { return _trainingXpWorth; }
			set { _trainingXpWorth = value; }
		}

		private string _abilityDescription = "";
		[ProtoMember(15, IsRequired=false, Name=@"ability_description", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string AbilityDescription {
			get { return _abilityDescription; }
			set { _abilityDescription = value; }
		}

		private bool _giant;
		[ProtoMember(16, IsRequired=false, Name=@"giant", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(default(bool))]
		public bool Giant {
			get { return _giant; }
			set { _giant = value; }
		}

		private int _role;
		[ProtoMember(17, IsRequired=false, Name=@"role", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int Role {
			get { return _role; }
			set { _role = value; }
		}

		/// <summary>
		/// SLOW is 0 and the default, so a SLOW unit sends no initiative field.
		/// </summary>
		private Initiative _initiative;
		[ProtoMember(18, IsRequired=false, Name=@"initiative", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(Initiative.SLOW)]
		public Initiative Initiative {
			get { return _initiative; }
			set { _initiative = value; }
		}

		private int _faction;
		[ProtoMember(19, IsRequired=false, Name=@"faction", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int Faction {
			get { return _faction; }
			set { _faction = value; }
		}

		private float _factionFormationBonus;
		[ProtoMember(20, IsRequired=false, Name=@"faction_formation_bonus", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(default(float))]
		public float FactionFormationBonus {
			get { return _factionFormationBonus; }
			set { _factionFormationBonus = value; }
		}

		private string _factionPrefab = "";
		[ProtoMember(21, IsRequired=false, Name=@"faction_prefab", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string FactionPrefab {
			get { return _factionPrefab; }
			set { _factionPrefab = value; }
		}

		private string _basePrefab = "";
		[ProtoMember(22, IsRequired=false, Name=@"base_prefab", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string BasePrefab {
			get { return _basePrefab; }
			set { _basePrefab = value; }
		}

		// How many gear slots a unit of this type has (UnitDefinitionDO.NumGearSlots): no other reply carries it.
		private int _numGearSlots;
		[ProtoMember(23, IsRequired=false, Name=@"num_gear_slots", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int NumGearSlots {
			get { return _numGearSlots; }
			set { _numGearSlots = value; }
		}

		// The id of the unit definition a unit of this type evolves into with a tome (UnitDefinitionDO.EvoUpgradeId): no other reply carries it.
		private string _evoUpgradeId = "";
		[ProtoMember(24, IsRequired=false, Name=@"evo_upgrade_id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string EvoUpgradeId {
			get { return _evoUpgradeId; }
			set { _evoUpgradeId = value; }
		}

		// Whether a unit of this type has a prestige gear slot, bought with gems (UnitDefinitionDO.HasPrestigeSlot): no other reply carries it.
		private bool _hasPrestigeSlot;
		[ProtoMember(25, IsRequired=false, Name=@"has_prestige_slot", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(default(bool))]
		public bool HasPrestigeSlot {
			get { return _hasPrestigeSlot; }
			set { _hasPrestigeSlot = value; }
		}

		// The groups and specialties of the unit (UnitDefinitionDO.Groups, Specialties), by which the gallery, filters and gear limits go: no other reply carries them.
		private readonly List<string> _groups = new List<string>();
		[ProtoMember(26, Name=@"groups", DataFormat = DataFormat.Default)]
		public List<string> Groups {
			get { return _groups; }
		}

		private readonly List<string> _specialties = new List<string>();
		[ProtoMember(27, Name=@"specialties", DataFormat = DataFormat.Default)]
		public List<string> Specialties {
			get { return _specialties; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"UnitEquippedRune")]
	[global::System.Serializable]
	public class UnitEquippedRune : IExtensible {
		private string _unitId = "";
		[ProtoMember(1, IsRequired=false, Name=@"unit_id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string UnitId {
			get { return _unitId; }
			set { _unitId = value; }
		}

		private string _buffType = "";
		[ProtoMember(2, IsRequired=false, Name=@"buff_type", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string BuffType {
			get { return _buffType; }
			set { _buffType = value; }
		}

		private int _buffValue;
		[ProtoMember(3, IsRequired=false, Name=@"buff_value", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int BuffValue {
			get { return _buffValue; }
			set { _buffValue = value; }
		}

		private string _icon = "";
		[ProtoMember(4, IsRequired=false, Name=@"icon", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string Icon {
			get { return _icon; }
			set { _icon = value; }
		}

		private string _buffTypeIcon = "";
		[ProtoMember(5, IsRequired=false, Name=@"buff_type_icon", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string BuffTypeIcon {
			get { return _buffTypeIcon; }
			set { _buffTypeIcon = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"UnlockFullCodexRequest")]
	[global::System.Serializable]
	public class UnlockFullCodexRequest : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"UnlockFullCodexResponse")]
	[global::System.Serializable]
	public class UnlockFullCodexResponse : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"UnlockNexusEventRequest")]
	[global::System.Serializable]
	public class UnlockNexusEventRequest : IExtensible {
		private string _nexusEventId = "";
		[ProtoMember(1, IsRequired=false, Name=@"nexus_event_id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string NexusEventId {
			get { return _nexusEventId; }
			set { _nexusEventId = value; }
		}

		private int _invItemId;
		[ProtoMember(2, IsRequired=false, Name=@"inv_item_id", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int InvItemId {
			get { return _invItemId; }
			set { _invItemId = value; }
		}

		private int _invItemQty;
		[ProtoMember(3, IsRequired=false, Name=@"inv_item_qty", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int InvItemQty {
			get { return _invItemQty; }
			set { _invItemQty = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"UnlockNexusEventResponse")]
	[global::System.Serializable]
	public class UnlockNexusEventResponse : IExtensible {
		private string _nexusEventId = "";
		[ProtoMember(1, IsRequired=false, Name=@"nexus_event_id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string NexusEventId {
			get { return _nexusEventId; }
			set { _nexusEventId = value; }
		}

		private long _timeUnlockedUnixTime;
		[ProtoMember(2, IsRequired=false, Name=@"time_unlocked_unix_time", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(long))]
		public long TimeUnlockedUnixTime {
			get { return _timeUnlockedUnixTime; }
			set { _timeUnlockedUnixTime = value; }
		}

		private int _invItemId;
		[ProtoMember(3, IsRequired=false, Name=@"inv_item_id", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int InvItemId {
			get { return _invItemId; }
			set { _invItemId = value; }
		}

		private int _invItemQty;
		[ProtoMember(4, IsRequired=false, Name=@"inv_item_qty", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int InvItemQty {
			get { return _invItemQty; }
			set { _invItemQty = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	/// <summary>
	/// false is the default and is not written. Sending a flag as false is the same on the wire as
	/// not sending it, so this request can only report a step as complete.
	/// </summary>
	[ProtoContract(Name=@"UpdateFtueStateRequest")]
	[global::System.Serializable]
	public class UpdateFtueStateRequest : IExtensible {
		private bool _ftueCompleteFortify;
		[ProtoMember(1, IsRequired=false, Name=@"ftue_complete_fortify", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(default(bool))]
		public bool FtueCompleteFortify {
			get { return _ftueCompleteFortify; }
			set { _ftueCompleteFortify = value; }
		}

		private bool _ftueCompleteConsume;
		[ProtoMember(2, IsRequired=false, Name=@"ftue_complete_consume", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(default(bool))]
		public bool FtueCompleteConsume {
			get { return _ftueCompleteConsume; }
			set { _ftueCompleteConsume = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"UpdateFtueStateResponse")]
	[global::System.Serializable]
	public class UpdateFtueStateResponse : IExtensible {
		private readonly List<Achievement> _achievement = new List<Achievement>();
		[ProtoMember(1, Name=@"achievement", DataFormat = DataFormat.Default)]
		public List<Achievement> Achievement {
			get { return _achievement; }
		}

		private InventoryDelta _ftueCompleteReward = null;
		[ProtoMember(2, IsRequired=false, Name=@"ftue_complete_reward", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute(null)]
		public InventoryDelta FtueCompleteReward {
			get { return _ftueCompleteReward; }
			set { _ftueCompleteReward = value; }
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

	[ProtoContract(Name=@"UpdateSquadRequest")]
	[global::System.Serializable]
	public class UpdateSquadRequest : IExtensible {
		private readonly List<Squad> _squad = new List<Squad>();
		[ProtoMember(1, Name=@"squad", DataFormat = DataFormat.Default)]
		public List<Squad> Squad {
			get { return _squad; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"UpdateSquadResponse")]
	[global::System.Serializable]
	public class UpdateSquadResponse : IExtensible {
		private readonly List<Achievement> _achievement = new List<Achievement>();
		[ProtoMember(1, Name=@"achievement", DataFormat = DataFormat.Default)]
		public List<Achievement> Achievement {
			get { return _achievement; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	// A pack voucher definition as the game data carries it (PackVoucherDefinitionDO's fields).
	[ProtoContract(Name=@"Voucher")]
	[global::System.Serializable]
	public class Voucher : IExtensible {
		private string _inventoryName = "";
		[ProtoMember(1, IsRequired=false, Name=@"inventory_name", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string InventoryName {
			get { return _inventoryName; }
			set { _inventoryName = value; }
		}

		private int _inventoryId;
		[ProtoMember(2, IsRequired=false, Name=@"inventory_id", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int InventoryId {
			get { return _inventoryId; }
			set { _inventoryId = value; }
		}

		private string _smallIcon = "";
		[ProtoMember(3, IsRequired=false, Name=@"small_icon", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string SmallIcon {
			get { return _smallIcon; }
			set { _smallIcon = value; }
		}

		private string _largeIcon = "";
		[ProtoMember(4, IsRequired=false, Name=@"large_icon", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string LargeIcon {
			get { return _largeIcon; }
			set { _largeIcon = value; }
		}

		private string _insufficientFundsTitleLocKey = "";
		[ProtoMember(5, IsRequired=false, Name=@"insufficient_funds_title_loc_key", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string InsufficientFundsTitleLocKey {
			get { return _insufficientFundsTitleLocKey; }
			set { _insufficientFundsTitleLocKey = value; }
		}

		private string _insufficientFundsMessageLocKey = "";
		[ProtoMember(6, IsRequired=false, Name=@"insufficient_funds_message_loc_key", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string InsufficientFundsMessageLocKey {
			get { return _insufficientFundsMessageLocKey; }
			set { _insufficientFundsMessageLocKey = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"XpTable")]
	[global::System.Serializable]
	public class XpTable : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"XpTableRow")]
	[global::System.Serializable]
	public class XpTableRow : IExtensible {
		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"PlayerStats")]
	[global::System.Serializable]
	public class PlayerStats : IExtensible {
		private int _ascendancyRank;
		[ProtoMember(1, IsRequired=false, Name=@"ascendancy_rank", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int AscendancyRank {
			get { return _ascendancyRank; }
			set { _ascendancyRank = value; }
		}

		private int _bestTrophyCount;
		[ProtoMember(2, IsRequired=false, Name=@"best_trophy_count", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int BestTrophyCount {
			get { return _bestTrophyCount; }
			set { _bestTrophyCount = value; }
		}

		private int _currentPvpStreak;
		[ProtoMember(3, IsRequired=false, Name=@"current_pvp_streak", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int CurrentPvpStreak {
			get { return _currentPvpStreak; }
			set { _currentPvpStreak = value; }
		}

		private int _pvpWins;
		[ProtoMember(4, IsRequired=false, Name=@"pvp_wins", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int PvpWins {
			get { return _pvpWins; }
			set { _pvpWins = value; }
		}

		private int _pvpLosses;
		[ProtoMember(5, IsRequired=false, Name=@"pvp_losses", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int PvpLosses {
			get { return _pvpLosses; }
			set { _pvpLosses = value; }
		}

		private int _pvpEventWins;
		[ProtoMember(6, IsRequired=false, Name=@"pvp_event_wins", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int PvpEventWins {
			get { return _pvpEventWins; }
			set { _pvpEventWins = value; }
		}

		private int _pvpEventLosses;
		[ProtoMember(7, IsRequired=false, Name=@"pvp_event_losses", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int PvpEventLosses {
			get { return _pvpEventLosses; }
			set { _pvpEventLosses = value; }
		}

		private int _bestBannerCount;
		[ProtoMember(8, IsRequired=false, Name=@"best_banner_count", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int BestBannerCount {
			get { return _bestBannerCount; }
			set { _bestBannerCount = value; }
		}

		/// <summary>
		/// 0 is the default and is not written, so a missing join date reads as 0.
		/// </summary>
		private long _joinDate;
		[ProtoMember(9, IsRequired=false, Name=@"join_date", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(long))]
		public long JoinDate {
			get { return _joinDate; }
			set { _joinDate = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"PackCounter")]
	[global::System.Serializable]
	public class PackCounter : IExtensible {
		private string _id = "";
		[ProtoMember(1, IsRequired=false, Name=@"id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string Id {
			get { return _id; }
			set { _id = value; }
		}

		private int _value;
		[ProtoMember(2, IsRequired=false, Name=@"value", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int Value {
			get { return _value; }
			set { _value = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"SellGearRequest")]
	[global::System.Serializable]
	public class SellGearRequest : IExtensible {
		private string _gearId = "";
		[ProtoMember(1, IsRequired=false, Name=@"gear_id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string GearId {
			get { return _gearId; }
			set { _gearId = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"SellGearResponse")]
	[global::System.Serializable]
	public class SellGearResponse : IExtensible {
		/// <summary>
		/// As in AssignGearResponse, an absent response_code reads as the zero value of
		/// GearResponseCode. A value equal to RESPONSE_SUCCESS is not put on the wire.
		/// </summary>
		private global::GearResponseCode _responseCode;
		[ProtoMember(1, IsRequired=false, Name=@"response_code", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(global::GearResponseCode.RESPONSE_SUCCESS)]
		public global::GearResponseCode ResponseCode {
			get { return _responseCode; }
			set { _responseCode = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"RemoveFortifyRequest")]
	[global::System.Serializable]
	public class RemoveFortifyRequest : IExtensible {
		private string _unitId = "";
		[ProtoMember(1, IsRequired=false, Name=@"unit_id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string UnitId {
			get { return _unitId; }
			set { _unitId = value; }
		}

		private int _fortifyIndex;
		[ProtoMember(2, IsRequired=false, Name=@"fortify_index", DataFormat = DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValueAttribute(default(int))]
		public int FortifyIndex {
			get { return _fortifyIndex; }
			set { _fortifyIndex = value; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[ProtoContract(Name=@"RemoveFortifyResponse")]
	[global::System.Serializable]
	public class RemoveFortifyResponse : IExtensible {
		private string _parentUnitId = "";
		[ProtoMember(1, IsRequired=false, Name=@"parent_unit_id", DataFormat = DataFormat.Default)]
		[global::System.ComponentModel.DefaultValueAttribute("")]
		public string ParentUnitId {
			get { return _parentUnitId; }
			set { _parentUnitId = value; }
		}

		private readonly List<FortifySlot> _fortifySlot = new List<FortifySlot>();
		[ProtoMember(2, Name=@"fortify_slot", DataFormat = DataFormat.Default)]
		public List<FortifySlot> FortifySlot {
			get { return _fortifySlot; }
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
			{ return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
}
