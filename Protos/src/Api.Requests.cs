/*
 * Defines protobuf-net request and response message contracts for push-notification and
 * early-access settings, share incentives, squads, squad max-level-up, and the store catalogue and
 * purchases. Each class is a plain property bag. protobuf-net reads and writes members by the
 * numbers in their ProtoMember attributes, so the wire format depends on those numbers, not on the
 * C# names. Optional scalars are skipped on write when they equal their DefaultValue, so to a
 * reader an unset field and a default one look the same. Repeated members are read-only lists
 * created with the object and filled in place, and every class keeps unrecognised fields in a
 * private extension object so they survive a read-then-write round trip.
 */
using Protos;
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace Protos
{
	#region Messages

	/// <summary>
	/// Carries a single flag, the only field of this request.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"SetAllowPushNotificationsRequest")]
	public class SetAllowPushNotificationsRequest : global::ProtoBuf.IExtensible
	{
		private bool _allowPushNotifications;
		/// <summary>
		/// IsRequired with no DefaultValue makes protobuf-net write this field even when it is
		/// false. A false value is therefore sent explicitly, unlike EarlyFeatureAccess, which is
		/// dropped when false.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"allow_push_notifications", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public bool AllowPushNotifications
		{
			get { return _allowPushNotifications; }
			set { _allowPushNotifications = value; }
		}

		/// <summary>
		/// Backing store for wire fields the contract does not declare. It stays null until
		/// protobuf-net meets such a field while reading, or until GetExtensionObject is called
		/// with createIfMissing true.
		/// </summary>
		private global::ProtoBuf.IExtension extensionObject;
		/// <summary>
		/// Explicit interface implementation, reachable only through IExtensible.
		/// Extensible.GetExtensionObject creates the store on demand through the ref argument, so
		/// the lazy allocation lands in this instance's field.
		/// </summary>
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	/// <summary>
	/// Declares no fields, so it serializes to zero bytes unless it holds unknown fields kept in
	/// its extension object.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"SetAllowPushNotificationsResponse")]
	public class SetAllowPushNotificationsResponse : global::ProtoBuf.IExtensible
	{
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"SetEarlyFeatureAccessRequest")]
	public class SetEarlyFeatureAccessRequest : global::ProtoBuf.IExtensible
	{
		private bool _earlyFeatureAccess;
		/// <summary>
		/// Optional with DefaultValue false, so protobuf-net omits it when false. A reader that
		/// finds no field 1 keeps the initial false, which means setting false and never setting it
		/// produce identical bytes.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"early_feature_access", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(default(bool))]
		public bool EarlyFeatureAccess
		{
			get { return _earlyFeatureAccess; }
			set { _earlyFeatureAccess = value; }
		}

		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	/// <summary>
	/// Empty reply message; like the other empty responses it still round-trips any unknown fields
	/// it receives.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"SetEarlyFeatureAccessResponse")]
	public class SetEarlyFeatureAccessResponse : global::ProtoBuf.IExtensible
	{
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ShareIncentiveRequest")]
	public class ShareIncentiveRequest : global::ProtoBuf.IExtensible
	{
		/// <summary>
		/// Initialised to ShareType.NULL to match the DefaultValue below, and the two must agree.
		/// protobuf-net omits NULL on write, and a reader that gets no field 1 keeps whatever this
		/// initialiser set.
		/// </summary>
		private Protos.ShareType _shareType = Protos.ShareType.NULL;
		/// <summary>
		/// TwosComplement writes the enum's underlying integer as a plain varint. A negative value
		/// would take ten bytes on the wire.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"share_type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(Protos.ShareType.NULL)]
		public Protos.ShareType ShareType
		{
			get { return _shareType; }
			set { _shareType = value; }
		}

		/// <summary>
		/// Starts as an empty string rather than null, so the getter returns empty for a message
		/// that lacked field 2. An empty destination is not written.
		/// </summary>
		private string _shareDestination = string.Empty;
		[global::System.ComponentModel.DefaultValue("")]
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"share_destination", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string ShareDestination
		{
			get { return _shareDestination; }
			set { _shareDestination = value; }
		}

		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ShareIncentiveResponse")]
	public class ShareIncentiveResponse : global::ProtoBuf.IExtensible
	{
		/// <summary>
		/// Stays null when the reply carries no share_incentive, because protobuf-net writes
		/// nothing for a null nested message. Callers must check for null before reading it.
		/// </summary>
		private Protos.InventoryDelta _shareIncentive = null;
		[global::ProtoBuf.ProtoMember(20, IsRequired = false, Name=@"share_incentive", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public Protos.InventoryDelta ShareIncentive
		{
			get { return _shareIncentive; }
			set { _shareIncentive = value; }
		}
		/// <summary>
		/// Repeated field 21. The list is created with the object and never replaced, so it is
		/// never null. protobuf-net appends each achievement as it reads one, and an empty list
		/// writes nothing.
		/// </summary>
		private readonly global::System.Collections.Generic.List<Protos.Achievement> _achievement = new global::System.Collections.Generic.List<Protos.Achievement>();
		[global::ProtoBuf.ProtoMember(21, Name=@"achievement", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public global::System.Collections.Generic.List<Protos.Achievement> Achievement
		{
			get { return _achievement; }
		}

		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	/// <summary>
	/// Holds only an id string, which defaults to empty and is left off the wire when empty.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ShowroomItem")]
	public class ShowroomItem : global::ProtoBuf.IExtensible
	{
		private string _id = string.Empty;
		[global::System.ComponentModel.DefaultValue("")]
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"id", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string Id
		{
			get { return _id; }
			set { _id = value; }
		}

		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"Squad")]
	public class Squad : global::ProtoBuf.IExtensible
	{
		/// <summary>
		/// protobuf-net adds cells in the order they arrive and writes them in list order, so each
		/// cell's position survives a round trip.
		/// </summary>
		private readonly global::System.Collections.Generic.List<Protos.SquadCell> _cell = new global::System.Collections.Generic.List<Protos.SquadCell>();
		[global::ProtoBuf.ProtoMember(1, Name=@"cell", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public global::System.Collections.Generic.List<Protos.SquadCell> Cell
		{
			get { return _cell; }
		}

		/// <summary>
		/// An empty id is the default and is not written; a message without field 2 reads back as
		/// empty, never null.
		/// </summary>
		private string _giantUnitId = string.Empty;
		[global::System.ComponentModel.DefaultValue("")]
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"giant_unit_id", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string GiantUnitId
		{
			get { return _giantUnitId; }
			set { _giantUnitId = value; }
		}
		/// <summary>
		/// Zero is the default and is omitted, so squad index 0 and a missing index cannot be told
		/// apart on the wire; both read back as 0.
		/// </summary>
		private int _squadIndex = default(int);
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"squad_index", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int SquadIndex
		{
			get { return _squadIndex; }
			set { _squadIndex = value; }
		}
		/// <summary>
		/// Each id is sent as its own field-4 entry in list order; reading appends to this list
		/// rather than replacing it.
		/// </summary>
		private readonly global::System.Collections.Generic.List<string> _runeId = new global::System.Collections.Generic.List<string>();
		[global::ProtoBuf.ProtoMember(4, Name=@"rune_id", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public global::System.Collections.Generic.List<string> RuneId
		{
			get { return _runeId; }
		}
		/// <summary>
		/// Omitted when false and read back as false when absent.
		/// </summary>
		private bool _prestigeRuneUnlocked = default(bool);
		[global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"prestige_rune_unlocked", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(default(bool))]
		public bool PrestigeRuneUnlocked
		{
			get { return _prestigeRuneUnlocked; }
			set { _prestigeRuneUnlocked = value; }
		}
		/// <summary>
		/// A matched opponent's squad: how hard it is for each of the player's squads, by squad
		/// index (SquadDO.RelativeDifficulty, which the matchmaking screen reads); no other message
		/// carries it.
		/// </summary>
		private readonly global::System.Collections.Generic.List<Protos.Difficulty> _relativeDifficulty = new global::System.Collections.Generic.List<Protos.Difficulty>();
		/// <summary>
		/// Not marked packed, so each Difficulty goes out as its own field-6 varint in list order.
		/// The element at list position 2 is the third value written, and reading appends in the
		/// same order.
		/// </summary>
		[global::ProtoBuf.ProtoMember(6, Name=@"relative_difficulty", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public global::System.Collections.Generic.List<Protos.Difficulty> RelativeDifficulty
		{
			get { return _relativeDifficulty; }
		}

		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	/// <summary>
	/// Identifies the squad by index alone. An index of 0 is not written and is read back as 0
	/// through the field initialiser.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"SquadMaxLevelUpRequest")]
	public class SquadMaxLevelUpRequest : global::ProtoBuf.IExtensible
	{
		private int _squadIndex = default(int);
		[global::System.ComponentModel.DefaultValue(default(int))]
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"squad_index", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int SquadIndex
		{
			get { return _squadIndex; }
			set { _squadIndex = value; }
		}

		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"SquadMaxLevelUpResponse")]
	public class SquadMaxLevelUpResponse : global::ProtoBuf.IExtensible
	{
		/// <summary>
		/// Embeds a whole GetRosterResponse as a nested message under field 1. It is null when the
		/// reply has none, and protobuf-net leaves a null value unwritten.
		/// </summary>
		private Protos.GetRosterResponse _roster = null;
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"roster", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public Protos.GetRosterResponse Roster
		{
			get { return _roster; }
			set { _roster = value; }
		}

		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	/// <summary>
	/// Uses the same field numbers and types as StoreResponse (store_item at 1, store_version at
	/// 2), so bytes written from one of the two parse as the other.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"Store")]
	public class Store : global::ProtoBuf.IExtensible
	{
		/// <summary>
		/// Never null and filled in wire order, so item order in the list follows the order the
		/// items were sent.
		/// </summary>
		private readonly global::System.Collections.Generic.List<Protos.StoreItem> _storeItem = new global::System.Collections.Generic.List<Protos.StoreItem>();
		[global::ProtoBuf.ProtoMember(1, Name=@"store_item", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public global::System.Collections.Generic.List<Protos.StoreItem> StoreItem
		{
			get { return _storeItem; }
		}

		/// <summary>
		/// Empty by default and omitted when empty, so a message with no version reads back as an
		/// empty string.
		/// </summary>
		private string _storeVersion = string.Empty;
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"store_version", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string StoreVersion
		{
			get { return _storeVersion; }
			set { _storeVersion = value; }
		}

		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	/// <summary>
	/// No member uses field number 6, so a field 6 arriving on the wire lands in the extension
	/// object rather than in a property.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"StoreItem")]
	public class StoreItem : global::ProtoBuf.IExtensible
	{
		/// <summary>
		/// Unlike the other strings in this file, this field has no initialiser, so it is null
		/// until it is set or read. IsRequired makes protobuf-net write it even when it is empty.
		/// </summary>
		private string _id;
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"id", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string Id
		{
			get { return _id; }
			set { _id = value; }
		}
		/// <summary>
		/// The offers for this item, appended in wire order on read; the list is never null.
		/// </summary>
		private readonly global::System.Collections.Generic.List<Protos.Offer> _offer = new global::System.Collections.Generic.List<Protos.Offer>();
		[global::ProtoBuf.ProtoMember(2, Name=@"offer", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public global::System.Collections.Generic.List<Protos.Offer> Offer
		{
			get { return _offer; }
		}

		/// <summary>
		/// Plain int with no range checks here. Zero is the default and is not written; negative
		/// values cost ten bytes under TwosComplement.
		/// </summary>
		private int _order = default(int);
		[global::System.ComponentModel.DefaultValue(default(int))]
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"order", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int Order
		{
			get { return _order; }
			set { _order = value; }
		}
		/// <summary>
		/// Held as a raw int rather than an enum, so any number read from the wire is kept as is
		/// with no mapping or validation.
		/// </summary>
		private int _itemType = default(int);
		[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"item_type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int ItemType
		{
			get { return _itemType; }
			set { _itemType = value; }
		}
		/// <summary>
		/// Zero is omitted on write, so an item sent without field 5 reads back as quantity 0.
		/// </summary>
		private int _quantity = default(int);
		[global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"quantity", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int Quantity
		{
			get { return _quantity; }
			set { _quantity = value; }
		}
		/// <summary>
		/// Zero is the default and is omitted; nothing in this class gives 0 a special meaning.
		/// </summary>
		private int _purchaseLimit = default(int);
		[global::System.ComponentModel.DefaultValue(default(int))]
		[global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"purchase_limit", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int PurchaseLimit
		{
			get { return _purchaseLimit; }
			set { _purchaseLimit = value; }
		}
		/// <summary>
		/// UI strings such as this one default to empty and are omitted when empty, so a missing
		/// value reads back as an empty string.
		/// </summary>
		private string _uiHeaderbg = string.Empty;
		[global::System.ComponentModel.DefaultValue("")]
		[global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"ui_headerbg", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string UiHeaderbg
		{
			get { return _uiHeaderbg; }
			set { _uiHeaderbg = value; }
		}
		private string _uiIcon = string.Empty;
		[global::System.ComponentModel.DefaultValue("")]
		[global::ProtoBuf.ProtoMember(9, IsRequired = false, Name=@"ui_icon", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string UiIcon
		{
			get { return _uiIcon; }
			set { _uiIcon = value; }
		}
		/// <summary>
		/// Omitted when 0 and read back as 0 when absent, like MinGearSpace at field 24.
		/// </summary>
		private int _minRosterSpace = default(int);
		[global::System.ComponentModel.DefaultValue(default(int))]
		[global::ProtoBuf.ProtoMember(10, IsRequired = false, Name=@"min_roster_space", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int MinRosterSpace
		{
			get { return _minRosterSpace; }
			set { _minRosterSpace = value; }
		}
		/// <summary>
		/// Nested message that stays null when field 11 is absent; callers must check for null
		/// before using it.
		/// </summary>
		private Protos.Filter _filter = null;
		[global::ProtoBuf.ProtoMember(11, IsRequired = false, Name=@"filter", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue(null)]
		public Protos.Filter Filter
		{
			get { return _filter; }
			set { _filter = value; }
		}
		/// <summary>
		/// A 64-bit varint whose default 0 is omitted, so an item with no start_time reads back as
		/// 0. EndTime below behaves the same way.
		/// </summary>
		private long _startTime = default(long);
		[global::ProtoBuf.ProtoMember(12, IsRequired = false, Name=@"start_time", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(long))]
		public long StartTime
		{
			get { return _startTime; }
			set { _startTime = value; }
		}
		private long _endTime = default(long);
		[global::ProtoBuf.ProtoMember(13, IsRequired = false, Name=@"end_time", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(long))]
		public long EndTime
		{
			get { return _endTime; }
			set { _endTime = value; }
		}
		/// <summary>
		/// Repeated nested messages under field 14, appended in wire order; the list exists from
		/// construction.
		/// </summary>
		private readonly global::System.Collections.Generic.List<Protos.BulletPoint> _bulletPoint = new global::System.Collections.Generic.List<Protos.BulletPoint>();
		[global::ProtoBuf.ProtoMember(14, Name=@"bullet_point", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public global::System.Collections.Generic.List<Protos.BulletPoint> BulletPoint
		{
			get { return _bulletPoint; }
		}

		/// <summary>
		/// Omitted when false. Hidden, ShowBanner and HideUnaffordable below follow the same rule.
		/// </summary>
		private bool _featured = default(bool);
		[global::System.ComponentModel.DefaultValue(default(bool))]
		[global::ProtoBuf.ProtoMember(15, IsRequired = false, Name=@"featured", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public bool Featured
		{
			get { return _featured; }
			set { _featured = value; }
		}
		private bool _hidden = default(bool);
		[global::System.ComponentModel.DefaultValue(default(bool))]
		[global::ProtoBuf.ProtoMember(16, IsRequired = false, Name=@"hidden", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public bool Hidden
		{
			get { return _hidden; }
			set { _hidden = value; }
		}
		/// <summary>
		/// Empty by default and not written when empty.
		/// </summary>
		private string _category = string.Empty;
		[global::System.ComponentModel.DefaultValue("")]
		[global::ProtoBuf.ProtoMember(17, IsRequired = false, Name=@"category", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string Category
		{
			get { return _category; }
			set { _category = value; }
		}
		private bool _showBanner = default(bool);
		[global::System.ComponentModel.DefaultValue(default(bool))]
		[global::ProtoBuf.ProtoMember(18, IsRequired = false, Name=@"show_banner", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public bool ShowBanner
		{
			get { return _showBanner; }
			set { _showBanner = value; }
		}
		/// <summary>
		/// Defaults to empty and is omitted when empty, independently of ShowBanner; neither value
		/// is checked against the other here.
		/// </summary>
		private string _bannerTextLocKey = string.Empty;
		[global::System.ComponentModel.DefaultValue("")]
		[global::ProtoBuf.ProtoMember(19, IsRequired = false, Name=@"banner_text_loc_key", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string BannerTextLocKey
		{
			get { return _bannerTextLocKey; }
			set { _bannerTextLocKey = value; }
		}
		private bool _hideUnaffordable = default(bool);
		[global::System.ComponentModel.DefaultValue(default(bool))]
		[global::ProtoBuf.ProtoMember(20, IsRequired = false, Name=@"hide_unaffordable", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public bool HideUnaffordable
		{
			get { return _hideUnaffordable; }
			set { _hideUnaffordable = value; }
		}
		private string _uiMainbg = string.Empty;
		[global::System.ComponentModel.DefaultValue("")]
		[global::ProtoBuf.ProtoMember(21, IsRequired = false, Name=@"ui_mainbg", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string UiMainbg
		{
			get { return _uiMainbg; }
			set { _uiMainbg = value; }
		}
		/// <summary>
		/// Repeated field 22, appended on read and never null.
		/// </summary>
		private readonly global::System.Collections.Generic.List<Protos.PackCounter> _packCounter = new global::System.Collections.Generic.List<Protos.PackCounter>();
		[global::ProtoBuf.ProtoMember(22, Name=@"pack_counter", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public global::System.Collections.Generic.List<Protos.PackCounter> PackCounter
		{
			get { return _packCounter; }
		}
		/// <summary>
		/// Empty by default and left off the wire when empty.
		/// </summary>
		private string _featuredImage = string.Empty;
		[global::System.ComponentModel.DefaultValue("")]
		[global::ProtoBuf.ProtoMember(23, IsRequired = false, Name=@"featured_image", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string FeaturedImage
		{
			get { return _featuredImage; }
			set { _featuredImage = value; }
		}
		private int _minGearSpace = default(int);
		[global::ProtoBuf.ProtoMember(24, IsRequired = false, Name=@"min_gear_space", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(default(int))]
		public int MinGearSpace
		{
			get { return _minGearSpace; }
			set { _minGearSpace = value; }
		}
		/// <summary>
		/// Plain string under field 25, empty by default and not written when empty.
		/// </summary>
		private string _lootBoxInfo = string.Empty;
		[global::System.ComponentModel.DefaultValue("")]
		[global::ProtoBuf.ProtoMember(25, IsRequired = false, Name=@"loot_box_info", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string LootBoxInfo
		{
			get { return _lootBoxInfo; }
			set { _lootBoxInfo = value; }
		}

		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"StoreRequest")]
	public class StoreRequest : global::ProtoBuf.IExtensible
	{
		/// <summary>
		/// DEV is both the initialiser and the DefaultValue, so a request left at DEV writes zero
		/// bytes, and an empty message reads back as DEV.
		/// </summary>
		private Protos.StorePlatform _storePlatform = Protos.StorePlatform.DEV;
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"store_platform", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(Protos.StorePlatform.DEV)]
		public Protos.StorePlatform StorePlatform
		{
			get { return _storePlatform; }
			set { _storePlatform = value; }
		}

		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	/// <summary>
	/// Same layout as Store: store_item at 1 and store_version at 2.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"StoreResponse")]
	public class StoreResponse : global::ProtoBuf.IExtensible
	{
		private readonly global::System.Collections.Generic.List<Protos.StoreItem> _storeItem = new global::System.Collections.Generic.List<Protos.StoreItem>();
		[global::ProtoBuf.ProtoMember(1, Name=@"store_item", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public global::System.Collections.Generic.List<Protos.StoreItem> StoreItem
		{
			get { return _storeItem; }
		}

		private string _storeVersion = string.Empty;
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"store_version", DataFormat = global::ProtoBuf.DataFormat.Default)]
		[global::System.ComponentModel.DefaultValue("")]
		public string StoreVersion
		{
			get { return _storeVersion; }
			set { _storeVersion = value; }
		}

		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	/// <summary>
	/// No member uses field numbers 3 or 6. StorePlatform sits at 7 and StoreVersion at 8, whereas
	/// Store and StoreResponse put store_version at 2.
	/// </summary>
	[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"StoreTransactionRequest")]
	public class StoreTransactionRequest : global::ProtoBuf.IExtensible
	{
		/// <summary>
		/// Empty by default and omitted when empty, so a request with no item id reads back as an
		/// empty string.
		/// </summary>
		private string _itemId = string.Empty;
		[global::System.ComponentModel.DefaultValue("")]
		[global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"item_id", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string ItemId
		{
			get { return _itemId; }
			set { _itemId = value; }
		}
		/// <summary>
		/// Raw int, not an enum. Zero is the default and is not sent, so currency 0 and an absent
		/// currency look the same to a reader.
		/// </summary>
		private int _paymentCurrency = default(int);
		[global::System.ComponentModel.DefaultValue(default(int))]
		[global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"payment_currency", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int PaymentCurrency
		{
			get { return _paymentCurrency; }
			set { _paymentCurrency = value; }
		}
		/// <summary>
		/// Receipt and Signature both default to empty and are left unwritten when empty.
		/// </summary>
		private string _receipt = string.Empty;
		[global::System.ComponentModel.DefaultValue("")]
		[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"receipt", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string Receipt
		{
			get { return _receipt; }
			set { _receipt = value; }
		}
		private string _signature = string.Empty;
		[global::System.ComponentModel.DefaultValue("")]
		[global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"signature", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string Signature
		{
			get { return _signature; }
			set { _signature = value; }
		}
		/// <summary>
		/// Same DEV default rule as StoreRequest: leaving it at DEV omits field 7 entirely.
		/// </summary>
		private Protos.StorePlatform _storePlatform = Protos.StorePlatform.DEV;
		[global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"store_platform", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		[global::System.ComponentModel.DefaultValue(Protos.StorePlatform.DEV)]
		public Protos.StorePlatform StorePlatform
		{
			get { return _storePlatform; }
			set { _storePlatform = value; }
		}
		/// <summary>
		/// Field 8 here, unlike field 2 in Store and StoreResponse. A value copied between these
		/// messages must be assigned through the property; it cannot be carried over as raw bytes.
		/// </summary>
		private string _storeVersion = string.Empty;
		[global::System.ComponentModel.DefaultValue("")]
		[global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"store_version", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string StoreVersion
		{
			get { return _storeVersion; }
			set { _storeVersion = value; }
		}

		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}

	#endregion
}
