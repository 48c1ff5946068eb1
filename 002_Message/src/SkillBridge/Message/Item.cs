// SkillBridge protocol: item, equipment and auction messages.
using System;
using System.ComponentModel;
using ProtoBuf;
using System.Collections.Generic;
namespace SkillBridge.Message
{
    /// <summary>
    /// ItemEquipRequest has the same tags and member types as TalentEquipRequest, so their encoded
    /// bytes are identical. Only the NetMessageRequest slot they sit in, 8 or 9, tells them apart.
    /// </summary>
    [ProtoContract]
    public class ItemEquipRequest : IExtensible
    {
        /// <summary>
        /// This field stores fields read from the wire that the class does not declare, so they
        /// survive a later re-serialization. protobuf-net reaches it through the explicit interface
        /// method below, which creates the store only when createIfMissing is true. Every message
        /// class in these files repeats this pair.
        /// </summary>
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// false is the default, so a request built without setting isEquip and one set to false
        /// encode the same.
        /// </summary>
        [ProtoMember(1)]
        public bool isEquip { get; set; }

        /// <summary>
        /// DefaultValue("") together with the "" initializer makes protobuf-net skip writing an
        /// empty string. A reader also sees "" rather than null when the field is absent. Every
        /// string member below follows this pattern.
        /// </summary>
        [ProtoMember(2), DefaultValue("")]
        public string ItemDfid { get; set; } = "";
    }

    [ProtoContract]
    public class ItemEquipResponse : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// The property shares its type's name, which C# permits. Because Success is 0, an unset
        /// Result reads as success.
        /// </summary>
        [ProtoMember(1)]
        public Result Result { get; set; }

        /// <summary>
        /// Errormsg stays "" unless set, so an empty message carries no information about whether
        /// Result failed.
        /// </summary>
        [ProtoMember(2), DefaultValue("")]
        public string Errormsg { get; set; } = "";
    }

    [ProtoContract]
    public class TalentEquipRequest : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1)]
        public bool isEquip { get; set; }

        [ProtoMember(2), DefaultValue("")]
        public string ItemDfid { get; set; } = "";
    }

    [ProtoContract]
    public class TalentEquipResponse : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1)]
        public Result Result { get; set; }

        [ProtoMember(2), DefaultValue("")]
        public string Errormsg { get; set; } = "";
    }

    /// <summary>
    /// ItemUseRequest sends only the item id and has no count field, unlike ItemDiscardRequest.
    /// </summary>
    [ProtoContract]
    public class ItemUseRequest : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1), DefaultValue("")]
        public string ItemDfid { get; set; } = "";
    }

    [ProtoContract]
    public class ItemUseResponse : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1)]
        public Result Result { get; set; }

        [ProtoMember(2), DefaultValue("")]
        public string Errormsg { get; set; } = "";
    }

    [ProtoContract]
    public class ItemCompoundRequest : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1), DefaultValue("")]
        public string PrescriptionItemDfid { get; set; } = "";
    }

    [ProtoContract]
    public class ItemCompoundResponse : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1)]
        public Result Result { get; set; }

        [ProtoMember(2), DefaultValue("")]
        public string Errormsg { get; set; } = "";

        /// <summary>
        /// AddItems and DeleteItems are get-only lists created with the object, and protobuf-net
        /// appends decoded entries into them. Callers therefore add to them rather than assign a
        /// new list. An empty list writes nothing and reads back as an empty list, not null.
        /// </summary>
        [ProtoMember(3)]
        public List<NItemInfo> AddItems { get; } = new List<NItemInfo>();

        [ProtoMember(4)]
        public List<NItemInfo> DeleteItems { get; } = new List<NItemInfo>();
    }

    [ProtoContract]
    public class MapItemGatherRequest : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// These three ints are all that identify what is gathered. Any field left out reads back
        /// as 0.
        /// </summary>
        [ProtoMember(1)]
        public int MapDefineId { get; set; }

        [ProtoMember(2)]
        public int MapBlockId { get; set; }

        [ProtoMember(3)]
        public int ItemDefineId { get; set; }
    }

    [ProtoContract]
    public class MapItemGatherResponse : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1)]
        public Result Result { get; set; }

        [ProtoMember(2), DefaultValue("")]
        public string Errormsg { get; set; } = "";

        /// <summary>
        /// These repeat the request's MapDefineId and MapBlockId, but under tags 3 and 4, because 1
        /// and 2 already hold Result and Errormsg. Only tag numbers decide how bytes map to
        /// members, so the two messages cannot be decoded as each other.
        /// </summary>
        [ProtoMember(3)]
        public int MapDefineId { get; set; }

        [ProtoMember(4)]
        public int MapBlockId { get; set; }
    }

    [ProtoContract]
    public class ItemDiscardRequest : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1), DefaultValue("")]
        public string ItemDfid { get; set; } = "";

        /// <summary>
        /// Count is a signed int and the class places no bounds on it, so 0 or a negative number is
        /// carried as given.
        /// </summary>
        [ProtoMember(2)]
        public int Count { get; set; }
    }

    [ProtoContract]
    public class ItemDiscardResponse : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1)]
        public Result Result { get; set; }

        [ProtoMember(2), DefaultValue("")]
        public string Errormsg { get; set; } = "";
    }

    [ProtoContract]
    public class EquipAffixRecastRequest : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// Two separate item ids are sent, and each defaults to "". Leaving one out is
        /// indistinguishable on the wire from sending it empty.
        /// </summary>
        [ProtoMember(1), DefaultValue("")]
        public string EquipItemDfid { get; set; } = "";

        [ProtoMember(2), DefaultValue("")]
        public string RecastItemDfid { get; set; } = "";
    }

    [ProtoContract]
    public class EquipAffixRecastResponse : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1)]
        public Result Result { get; set; }

        [ProtoMember(2), DefaultValue("")]
        public string Errormsg { get; set; } = "";
    }

    [ProtoContract]
    public class ItemEquipDecomposeRequest : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// ItemDfids is a get-only repeated field, so one request can name many items. If nothing
        /// is added, no field is written and the reader gets an empty list.
        /// </summary>
        [ProtoMember(1)]
        public List<string> ItemDfids { get; } = new List<string>();
    }

    [ProtoContract]
    public class ItemEquipDecomposeResponse : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1)]
        public Result Result { get; set; }

        [ProtoMember(2), DefaultValue("")]
        public string Errormsg { get; set; } = "";

        /// <summary>
        /// The three lists sit at tags 3, 4 and 5. Renaming a list is harmless on the wire, but
        /// changing its tag breaks every reader built on the old number.
        /// </summary>
        [ProtoMember(3)]
        public List<NItemInfo> DeleteNItemInfos { get; } = new List<NItemInfo>();

        [ProtoMember(4)]
        public List<NItemInfo> AddNItemInfos { get; } = new List<NItemInfo>();

        [ProtoMember(5)]
        public List<NItemInfo> NItemInfos { get; } = new List<NItemInfo>();
    }

    [ProtoContract]
    public class AddAuctionRequest : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1), DefaultValue("")]
        public string ItemDfid { get; set; } = "";

        [ProtoMember(2)]
        public int ItemCount { get; set; }

        [ProtoMember(3)]
        public int MoneyDefineId { get; set; }

        /// <summary>
        /// SumPrice is a 32-bit int, so totals above 2,147,483,647 cannot be expressed; ItemCount
        /// has the same limit.
        /// </summary>
        [ProtoMember(4)]
        public int SumPrice { get; set; }
    }

    [ProtoContract]
    public class AddAuctionResponse : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1)]
        public Result Result { get; set; }

        [ProtoMember(2), DefaultValue("")]
        public string Errormsg { get; set; } = "";
    }

    [ProtoContract]
    public class RemoveAuctionRequest : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// RemoveAuctionRequest and BuyAuctionItemRequest each carry only AuctionDfid at tag 1.
        /// They differ only by their NetMessageRequest slot, 18 or 19.
        /// </summary>
        [ProtoMember(1), DefaultValue("")]
        public string AuctionDfid { get; set; } = "";
    }

    [ProtoContract]
    public class RemoveAuctionResponse : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1)]
        public Result Result { get; set; }

        [ProtoMember(2), DefaultValue("")]
        public string Errormsg { get; set; } = "";
    }

    [ProtoContract]
    public class BuyAuctionItemRequest : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1), DefaultValue("")]
        public string AuctionDfid { get; set; } = "";
    }

    [ProtoContract]
    public class BuyAuctionItemResponse : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1)]
        public Result Result { get; set; }

        [ProtoMember(2), DefaultValue("")]
        public string Errormsg { get; set; } = "";
    }

    [ProtoContract]
    public class QueryAuctionsRequest : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// ItemDefineIds and ItemQualitys are settable arrays with no initializer, unlike the lists
        /// elsewhere. When their field is absent they stay null rather than empty, so code
        /// iterating them has to check for null. ItemQualitys holds plain ints, not ItemQuality
        /// values.
        /// </summary>
        [ProtoMember(1)]
        public int[] ItemDefineIds { get; set; }

        [ProtoMember(2)]
        public int[] ItemQualitys { get; set; }

        /// <summary>
        /// Page and PageSize read as 0 when not sent.
        /// </summary>
        [ProtoMember(3)]
        public int Page { get; set; }

        [ProtoMember(4)]
        public int PageSize { get; set; }
    }

    [ProtoContract]
    public class QueryAuctionsResponse : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1)]
        public Result Result { get; set; }

        [ProtoMember(2), DefaultValue("")]
        public string Errormsg { get; set; } = "";

        [ProtoMember(3)]
        public List<NAuctionInfo> NAuctionInfos { get; } = new List<NAuctionInfo>();

        /// <summary>
        /// CurrentPage and PageTotalNumber travel beside NAuctionInfos, so a caller can work out
        /// further pages from one response.
        /// </summary>
        [ProtoMember(4)]
        public int CurrentPage { get; set; }

        [ProtoMember(5)]
        public int PageTotalNumber { get; set; }
    }

    [ProtoContract]
    public class NAuctionInfo : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1), DefaultValue("")]
        public string AuctionDfid { get; set; } = "";

        /// <summary>
        /// The nested item is null when its field is absent.
        /// </summary>
        [ProtoMember(2)]
        public NItemInfo NItemInfo { get; set; }

        [ProtoMember(3)]
        public int MoneyDefineId { get; set; }

        [ProtoMember(4)]
        public int SumPrice { get; set; }

        /// <summary>
        /// DataFormat.WellKnown writes the DateTime as a google.protobuf.Timestamp. Because the
        /// property is nullable, null writes nothing and an absent field reads back as null.
        /// </summary>
        [ProtoMember(5, DataFormat = DataFormat.WellKnown)]
        public DateTime? ExpireDatetime { get; set; }
    }

    /// <summary>
    /// NItemInfo is the item description shared by the compound, decompose, auction and map-item
    /// messages.
    /// </summary>
    [ProtoContract]
    public class NItemInfo : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1), DefaultValue("")]
        public string ItemDfid { get; set; } = "";

        /// <summary>
        /// itemDefineId is lower-case here while NCharacterEquip uses ItemDefineId. Property names
        /// are never sent, so only tag 2 matters.
        /// </summary>
        [ProtoMember(2)]
        public int itemDefineId { get; set; }

        [ProtoMember(3)]
        public int Count { get; set; }

        /// <summary>
        /// nItemMetadata stays null when the field is absent, so quality, affixes and FuZhou data
        /// are all unavailable in that case.
        /// </summary>
        [ProtoMember(4)]
        public NItemMetadata nItemMetadata { get; set; }
    }

    [ProtoContract]
    public class NItemMetadata : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1)]
        public ItemQuality ItemQuality { get; set; }

        /// <summary>
        /// Affixs is a get-only list; each entry pairs an int Id with a double Number.
        /// </summary>
        [ProtoMember(2)]
        public List<NAffixMetadata> Affixs { get; } = new List<NAffixMetadata>();

        /// <summary>
        /// This nested message is null unless sent.
        /// </summary>
        [ProtoMember(3)]
        public ItemFuZhouMetadata ItemFuZhouMetadata { get; set; }
    }

    [ProtoContract]
    public class ItemFuZhouMetadata : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1)]
        public int Level { get; set; }

        /// <summary>
        /// Exp is a 64-bit long while Level is a 32-bit int.
        /// </summary>
        [ProtoMember(2)]
        public long Exp { get; set; }
    }

    [ProtoContract]
    public class NAffixMetadata : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1)]
        public int Id { get; set; }

        [ProtoMember(2)]
        public double Number { get; set; }
    }

    /// <summary>
    /// NCharacterEquip and NCharacterTalent have the same members and tags, so their encoded bytes
    /// are interchangeable.
    /// </summary>
    [ProtoContract]
    public class NCharacterEquip : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1), DefaultValue("")]
        public string ItemDfid { get; set; } = "";

        [ProtoMember(2)]
        public int ItemDefineId { get; set; }
    }

    [ProtoContract]
    public class NCharacterTalent : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1), DefaultValue("")]
        public string ItemDfid { get; set; } = "";

        [ProtoMember(2)]
        public int ItemDefineId { get; set; }
    }

    [ProtoContract]
    public class NCharacterPrescription : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// NCharacterPrescription uses lower-case names on the same two tags. Because names are not
        /// sent, it encodes exactly like NCharacterEquip and NCharacterTalent.
        /// </summary>
        [ProtoMember(1), DefaultValue("")]
        public string itemDfid { get; set; } = "";

        [ProtoMember(2)]
        public int itemDefineId { get; set; }
    }
}
