/*
 * Defines the protobuf-net reply to a join-guild request: a required response code in field 1 and,
 * optionally, the guild's data in field 2.
 */
using System;
using System.ComponentModel;
using ProtoBuf;

namespace Protos
{
    [Serializable]
    [ProtoContract(Name = @"JoinGuildResponse")]
    public class JoinGuildResponse : IExtensible
    {
        /// <summary>
        /// The code is required, so it is written even when it holds the enum's zero value.
        /// TwosComplement encodes it as a varint.
        /// </summary>
        private GuildResponseCode _responseCode;
        [ProtoMember(1, IsRequired = true, Name = @"response_code", DataFormat = DataFormat.TwosComplement)]
        public GuildResponseCode ResponseCode
        {
            get { return _responseCode; }
            set { _responseCode = value; }
        }

        /// <summary>
        /// It defaults to null and is skipped when null, so a reply may carry only the code.
        /// </summary>
        private GuildData _guildData = null;
        [DefaultValue(null)]
        [ProtoMember(2, IsRequired = false, Name = @"guild_data", DataFormat = DataFormat.Default)]
        public GuildData GuildData
        {
            get { return _guildData; }
            set { _guildData = value; }
        }

        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
