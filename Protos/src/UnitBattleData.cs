/*
 * Carries one unit's state for a battle as a protobuf-net contract: an id, an enemy flag, a squad
 * number and power, current and maximum health. As in the other messages, each value equal to its
 * DefaultValue is left off the wire and reads back as that default, so a missing squad comes back
 * as 0 and a missing enemy flag as false.
 */
#pragma warning disable CS1591, CS0612, CS8981
namespace Protos
{

    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"UnitBattleData")]
    public class UnitBattleData : global::ProtoBuf.IExtensible
    {
        private string _id = "";
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"id")]
        [global::System.ComponentModel.DefaultValue("")]
        public string Id
        {
            get => _id;
            set => _id = value;
        }

        /// <summary>
        /// False is the default and is not written, so a unit with Enemy set to false and one with
        /// the field absent cannot be told apart.
        /// </summary>
        private bool _enemy;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"enemy")]
        [global::System.ComponentModel.DefaultValue(default(bool))]
        public bool Enemy
        {
            get => _enemy;
            set => _enemy = value;
        }

        private int _squad;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"squad")]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int Squad
        {
            get => _squad;
            set => _squad = value;
        }

        private int _power;
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"power")]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int Power
        {
            get => _power;
            set => _power = value;
        }

        /// <summary>
        /// Setters accept any int; nothing here keeps Health between 0 and MaxHealth, so callers
        /// must clamp it before storing.
        /// </summary>
        private int _health;
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"health")]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int Health
        {
            get => _health;
            set => _health = value;
        }

        private int _maxHealth;
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"max_health")]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int MaxHealth
        {
            get => _maxHealth;
            set => _maxHealth = value;
        }

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

}

#pragma warning restore CS1591, CS0612, CS8981
