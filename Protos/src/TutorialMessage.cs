/*
 * Describes a tutorial message as five protobuf string fields, each initialized to the empty
 * string so that a message missing a field reads back as empty rather than null. Because each
 * DefaultValue is also empty, an empty string is never written, so an empty value and an absent
 * one look the same to a reader.
 */
#pragma warning disable CS1591, CS0612, CS8981
namespace Protos
{

    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"TutorialMessage")]
    public class TutorialMessage : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// The initializer and the DefaultValue attribute must stay equal: if only the initializer
        /// changed to some other text, a property set to empty would not be written and a reader
        /// would get that other text back.
        /// </summary>
        private string _id = "";
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"id")]
        [global::System.ComponentModel.DefaultValue("")]
        public string Id
        {
            get => _id;
            set => _id = value;
        }

        private string _title = "";
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"title")]
        [global::System.ComponentModel.DefaultValue("")]
        public string Title
        {
            get => _title;
            set => _title = value;
        }

        private string _message = "";
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"message")]
        [global::System.ComponentModel.DefaultValue("")]
        public string Message
        {
            get => _message;
            set => _message = value;
        }

        private string _submessage = "";
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"submessage")]
        [global::System.ComponentModel.DefaultValue("")]
        public string Submessage
        {
            get => _submessage;
            set => _submessage = value;
        }

        private string _icon = "";
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"icon")]
        [global::System.ComponentModel.DefaultValue("")]
        public string Icon
        {
            get => _icon;
            set => _icon = value;
        }

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

}

#pragma warning restore CS1591, CS0612, CS8981
