/*
 * Carries the result of a store transaction as a protobuf-net message: the updated inventory, the
 * purchased delta, any achievements and gallery entries, the amount spent, the store state and
 * three server-supplied timestamps. Each property maps to the field number in its ProtoMember
 * attribute, so those numbers, not the property order, decide wire compatibility, and changing one
 * breaks reading of messages written with the old number.
 */
namespace Protos {
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"StoreTransactionResponse")]
  public class StoreTransactionResponse : global::ProtoBuf.IExtensible {
    /// <summary>
    /// Reference-typed fields stay null unless the message carried them, and because their declared
    /// default is null, a null value is simply left out when writing.
    /// </summary>
    private Inventory _inventory;
    private InventoryDelta _purchasedResult;
    /// <summary>
    /// The lists are created once and exposed without setters, so protobuf-net fills them in place
    /// while reading by appending each repeated field 3 or 4 element, and a message with none
    /// leaves them empty rather than null.
    /// </summary>
    private readonly global::System.Collections.Generic.List<Achievement> _achievement =
      new global::System.Collections.Generic.List<Achievement>();

    private readonly global::System.Collections.Generic.List<GalleryEntry> _galleryEntry =
      new global::System.Collections.Generic.List<GalleryEntry>();

    private int _amountSpent;
    private Store _store;
    private long _currentServerTime;
    private long _staminaFullTime;
    private long _energyFullTime;
    private global::ProtoBuf.IExtension extensionObject;

    [global::ProtoBuf.ProtoMember(1, IsRequired = false,
      Name = @"inventory", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(Inventory))]
    public Inventory Inventory {
      get { return _inventory; }
      set { _inventory = value; }
    }

    [global::ProtoBuf.ProtoMember(2, IsRequired = false,
      Name = @"purchased_result", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(InventoryDelta))]
    public InventoryDelta PurchasedResult {
      get { return _purchasedResult; }
      set { _purchasedResult = value; }
    }

    [global::ProtoBuf.ProtoMember(3, Name = @"achievement",
      DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<Achievement> Achievement {
      get { return _achievement; }
    }

    [global::ProtoBuf.ProtoMember(4, Name = @"gallery_entry",
      DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<GalleryEntry> GalleryEntry {
      get { return _galleryEntry; }
    }

    /// <summary>
    /// Encoded as a varint of the two's-complement value, so a negative amount such as -1 takes ten
    /// bytes, while zero matches the declared default and is not written at all.
    /// </summary>
    [global::ProtoBuf.ProtoMember(5, IsRequired = false,
      Name = @"amount_spent", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int AmountSpent {
      get { return _amountSpent; }
      set { _amountSpent = value; }
    }

    [global::ProtoBuf.ProtoMember(6, IsRequired = false,
      Name = @"store", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(Store))]
    public Store Store {
      get { return _store; }
      set { _store = value; }
    }

    /// <summary>
    /// The three long timestamps use the same encoding, so a value of 0 cannot be told apart on the
    /// wire from an absent field.
    /// </summary>
    [global::ProtoBuf.ProtoMember(7, IsRequired = false,
      Name = @"current_server_time", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(long))]
    public long CurrentServerTime {
      get { return _currentServerTime; }
      set { _currentServerTime = value; }
    }

    [global::ProtoBuf.ProtoMember(8, IsRequired = false,
      Name = @"stamina_full_time", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(long))]
    public long StaminaFullTime {
      get { return _staminaFullTime; }
      set { _staminaFullTime = value; }
    }

    [global::ProtoBuf.ProtoMember(9, IsRequired = false,
      Name = @"energy_full_time", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(long))]
    public long EnergyFullTime {
      get { return _energyFullTime; }
      set { _energyFullTime = value; }
    }

    /// <summary>
    /// Holds fields whose numbers this class does not declare, so they survive a read and rewrite,
    /// and the backing object is created only when createIfMissing is true.
    /// </summary>
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) {
      return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
  }

}
