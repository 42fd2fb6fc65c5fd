/*
 * Defines two protobuf-net message contracts: a batch carries repeated field 1 of events, and each
 * event carries repeated field 1 of strings. Both keep fields they don't recognise in an extension
 * object, so those fields survive a read and write round trip.
 */
namespace Protos {
    using System;
    using System.Collections.Generic;

    [Serializable]
    [global::ProtoBuf.ProtoContractAttribute(Name="TelemetryEvent")]
    public class TelemetryEvent : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension extensionObject;
        
        /// <summary>
        /// Readonly and exposed only by a getter, so the serializer appends decoded strings to this
        /// existing list; it is never null, and an empty list writes nothing for field 1.
        /// </summary>
        private readonly System.Collections.Generic.List<string> _datam = new System.Collections.Generic.List<string>();
        [global::ProtoBuf.ProtoMemberAttribute(1, Name=@"datam", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public System.Collections.Generic.List<string> Datam
        {
            get { return _datam; }
        }

        /// <summary>
        /// Calls protobuf-net's helper, which creates the extension store on first need when
        /// createIfMissing is true.
        /// </summary>
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    [Serializable]
    [global::ProtoBuf.ProtoContractAttribute(Name="TelemetryBatch")]
    public class TelemetryBatch : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension extensionObject;
        
        /// <summary>
        /// Works like the event's string list: decoded events are appended, and the list is never
        /// null.
        /// </summary>
        private readonly System.Collections.Generic.List<Protos.TelemetryEvent> _events = new System.Collections.Generic.List<Protos.TelemetryEvent>();
        [global::ProtoBuf.ProtoMemberAttribute(1, Name=@"events", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public System.Collections.Generic.List<Protos.TelemetryEvent> Events
        {
            get { return _events; }
        }

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }
}
