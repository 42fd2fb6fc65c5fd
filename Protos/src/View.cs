/*
 * Declares protobuf-net wire contracts: an enum of interstitial link targets whose older aliases
 * reuse the values 0 to 2, and a message carrying one optional player level that can also hold
 * extension data.
 */
using System;
using System.ComponentModel;
using ProtoBuf;

namespace Protos
{
    [ProtoContract(Name = @"InterstitialLink")]
    public enum InterstitialLink
    {
        [ProtoEnum(Name = @"GEM_STORE", Value = 0)]
        GEMSTORE = 0,
        [ProtoEnum(Name = @"UNIT_STORE", Value = 1)]
        UNITSTORE = 1,
        [ProtoEnum(Name = @"MAIN_SCREEN", Value = 2)]
        MAINSCREEN = 2,
        /// <summary>
        /// Older names of the same three links; they travel as the same wire values.
        /// </summary>
        [ProtoEnum(Name = @"GEMS", Value = 0)]
        GEMS = 0,
        [ProtoEnum(Name = @"HEROES", Value = 1)]
        HEROES = 1,
        [ProtoEnum(Name = @"RUNES", Value = 2)]
        RUNES = 2
    }
    [Serializable, ProtoContract(Name = @"ViewRequirement")]
    public class ViewRequirement : IExtensible
    {
        private int _playerLevel;
        private IExtension extensionObject;
        public ViewRequirement()
        {
            // Starts the level at 0 so it matches the DefaultValue attribute below.
            PlayerLevel = default(int);
        }

        /// <summary>
        /// Field 1 is written as a plain varint, so a negative level takes ten bytes on the wire.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name = @"player_level", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int PlayerLevel
        {
            get { return _playerLevel; }
            set { _playerLevel = value; }
        }

        /// <summary>
        /// Extensible creates the extension store in the field only when createIfMissing is true.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        { return Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
