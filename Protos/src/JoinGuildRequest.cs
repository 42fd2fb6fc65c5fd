/*
 * Defines the protobuf-net message for asking to join a guild: a required guild id in field 1,
 * optional application text in field 2, and an extension object that keeps unrecognized fields.
 */
using System;
using System.ComponentModel;
using ProtoBuf;

namespace Protos
{
    [Serializable]
    [ProtoContract(Name = @"JoinGuildRequest")]
    public class JoinGuildRequest : IExtensible
    {
        private string _guildId;
        [ProtoMember(1, IsRequired = true, Name = @"guild_id", DataFormat = DataFormat.Default)]
        public string GuildId
        {
            get { return _guildId; }
            set { _guildId = value; }
        }

        /// <summary>
        /// It starts as "" to match the declared default, so empty text is not written and an
        /// absent field decodes as empty, not null.
        /// </summary>
        private string _applicationText = "";
        [DefaultValue("")]
        [ProtoMember(2, IsRequired = false, Name = @"application_text", DataFormat = DataFormat.Default)]
        public string ApplicationText
        {
            get { return _applicationText; }
            set { _applicationText = value; }
        }

        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
