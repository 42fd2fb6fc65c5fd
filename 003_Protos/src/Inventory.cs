using System;
using System.Collections.Generic;
using ProtoBuf;

namespace Protos
{
    [Serializable]
    [ProtoContract(Name = @"Inventory")]
    public class Inventory : IExtensible
    {
        /// <summary>
        /// Getter-only and created up front, so the list is never null; protobuf-net adds decoded
        /// items into it, and an absent field leaves it empty.
        /// </summary>
        private readonly List<InventoryItem> _item = new List<InventoryItem>();
        [ProtoMember(1, Name = @"item", DataFormat = DataFormat.Default)]
        public List<InventoryItem> Item
        {
            get { return _item; }
        }

        private readonly List<PurchasedItem> _purchased = new List<PurchasedItem>();
        [ProtoMember(2, Name = @"purchased", DataFormat = DataFormat.Default)]
        public List<PurchasedItem> Purchased
        {
            get { return _purchased; }
        }

        /// <summary>
        /// Keeps fields this contract does not know, so they survive a decode and re-encode.
        /// </summary>
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
