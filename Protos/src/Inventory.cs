/*
 * Defines a protobuf-net message contract that holds two repeated item lists and, for each of
 * three tiers, a 64-bit end value and a 32-bit days-to-claim count, using field numbers 1 through
 * 8. The class has no logic of its own. A protobuf-net serializer reads and writes it through the
 * attributed properties. Unknown fields found while reading are kept in an extension object, so
 * they survive a round trip.
 */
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
        /// The list is created here and has no setter, so protobuf-net fills it in place by adding
        /// each decoded entry. Callers must likewise change its contents rather than replace it,
        /// and it is never null.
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
        /// The field is optional with a default of 0, so protobuf-net leaves it out of the output
        /// when it is 0, and a missing field reads back as 0. TwosComplement writes a plain varint,
        /// so a negative value takes ten bytes.
        /// </summary>
        private long _vipBronzeEnd;
        [ProtoMember(3, IsRequired = false, Name = @"vip_bronze_end", DataFormat = DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(default(long))]
        public long VipBronzeEnd
        {
            get { return _vipBronzeEnd; }
            set { _vipBronzeEnd = value; }
        }

        private long _vipSilverEnd;
        [ProtoMember(4, IsRequired = false, Name = @"vip_silver_end", DataFormat = DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(default(long))]
        public long VipSilverEnd
        {
            get { return _vipSilverEnd; }
            set { _vipSilverEnd = value; }
        }

        private long _vipGoldEnd;
        [ProtoMember(5, IsRequired = false, Name = @"vip_gold_end", DataFormat = DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(default(long))]
        public long VipGoldEnd
        {
            get { return _vipGoldEnd; }
            set { _vipGoldEnd = value; }
        }

        private int _vipBronzeDaysToClaim;
        [ProtoMember(6, IsRequired = false, Name = @"vip_bronze_days_to_claim", DataFormat = DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(default(int))]
        public int VipBronzeDaysToClaim
        {
            get { return _vipBronzeDaysToClaim; }
            set { _vipBronzeDaysToClaim = value; }
        }

        private int _vipSilverDaysToClaim;
        [ProtoMember(7, IsRequired = false, Name = @"vip_silver_days_to_claim", DataFormat = DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(default(int))]
        public int VipSilverDaysToClaim
        {
            get { return _vipSilverDaysToClaim; }
            set { _vipSilverDaysToClaim = value; }
        }

        private int _vipGoldDaysToClaim;
        [ProtoMember(8, IsRequired = false, Name = @"vip_gold_days_to_claim", DataFormat = DataFormat.TwosComplement)]
        [System.ComponentModel.DefaultValue(default(int))]
        public int VipGoldDaysToClaim
        {
            get { return _vipGoldDaysToClaim; }
            set { _vipGoldDaysToClaim = value; }
        }

        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
