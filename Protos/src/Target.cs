/*
 * Defines a protobuf-net message with a target unit id, four signed int deltas and a repeated Rune
 * list. Each scalar property wraps a private field whose initializer equals its DefaultValue.
 * Values at their default are left out when written and read back as that default. The deltas use
 * ZigZag so negative changes stay short on the wire. Fields this class does not map are kept in
 * the extension object and written back out.
 */
#pragma warning disable CS1591, CS0612, CS8981
namespace Protos
{

    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"Target")]
    public class Target : global::ProtoBuf.IExtensible
    {
        private int _healthDelta;
        private int _powerDelta;
        private int _initiativeDelta;
        private int _healthFactionDelta;
        private string _targetUnitId = "";

        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"target_unit_id")]
        [global::System.ComponentModel.DefaultValue("")]
        public string TargetUnitId
        {
            get => _targetUnitId;
            set => _targetUnitId = value;
        }

        /// <summary>
        /// ZigZag maps -1 to 1, 1 to 2 and -2 to 3, so any value from -64 to 63 fits in one byte,
        /// while a plain varint spends ten bytes on -1.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"health_delta", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int HealthDelta
        {
            get => _healthDelta;
            set => _healthDelta = value;
        }

        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"power_delta", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int PowerDelta
        {
            get => _powerDelta;
            set => _powerDelta = value;
        }

        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"initiative_delta", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int InitiativeDelta
        {
            get => _initiativeDelta;
            set => _initiativeDelta = value;
        }

        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"health_faction_delta", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int HealthFactionDelta
        {
            get => _healthFactionDelta;
            set => _healthFactionDelta = value;
        }

        /// <summary>
        /// Get-only over a readonly list, so deserialization appends each incoming element to this
        /// same instance; merging into an existing Target adds to its entries rather than replacing
        /// them.
        /// </summary>
        private readonly global::System.Collections.Generic.List<Rune> _rune = new global::System.Collections.Generic.List<Rune>();
        [global::ProtoBuf.ProtoMember(6, Name=@"rune")]
        public global::System.Collections.Generic.List<Rune> Rune => _rune;

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

}

#pragma warning restore CS1591, CS0612, CS8981
