// SkillBridge protocol: map movement, map monsters and map items.
using ProtoBuf;
using System.Collections.Generic;
namespace SkillBridge.Message
{
    [ProtoContract]
    public class CharacterMapMoveRequest : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// This map/block pair of ints also appears at tags 1 and 2 in NMapMonsterInfo,
        /// NMapItemInfo and MapItemGatherRequest.
        /// </summary>
        [ProtoMember(1)]
        public int MapDefineId { get; set; }

        [ProtoMember(2)]
        public int MapBlockId { get; set; }
    }

    [ProtoContract]
    public class AlienMonsterRefreshRequest : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1)]
        public int ItemDefineId { get; set; }
    }

    [ProtoContract]
    public class AlienMonsterRefreshResponse : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// NMapMonsterInfos is a get-only list filled by appending. An empty list encodes nothing
        /// and decodes as empty, never null.
        /// </summary>
        [ProtoMember(1)]
        public List<NMapMonsterInfo> NMapMonsterInfos { get; } = new List<NMapMonsterInfo>();
    }

    [ProtoContract]
    public class NMapMonsterInfo : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1)]
        public int MapDefineId { get; set; }

        [ProtoMember(2)]
        public int MapBlockId { get; set; }

        [ProtoMember(3)]
        public int MonsterId { get; set; }

        [ProtoMember(4)]
        public int NpcDefineId { get; set; }

        /// <summary>
        /// MonsterStrengthType has no 0 member. When field 5 is absent this property reads as 0, a
        /// value with no name.
        /// </summary>
        [ProtoMember(5)]
        public MonsterStrengthType MonsterStrengthType { get; set; }
    }

    [ProtoContract]
    public class NMapItemInfo : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1)]
        public int MapDefineId { get; set; }

        [ProtoMember(2)]
        public int MapBlockId { get; set; }

        /// <summary>
        /// ItemInfo is null when absent; the item count lives inside that nested NItemInfo.
        /// </summary>
        [ProtoMember(3)]
        public NItemInfo ItemInfo { get; set; }
    }
}
