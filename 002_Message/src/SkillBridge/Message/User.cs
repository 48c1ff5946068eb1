// SkillBridge protocol: account, character, ping and status-push messages.
using System.ComponentModel;
using ProtoBuf;
using System.Collections.Generic;
namespace SkillBridge.Message
{
    /// <summary>
    /// Defines protobuf-net contracts for login and registration, character creation and selection,
    /// level-break actions, ping and pong, batched status pushes and the NCharacterInfo character
    /// snapshot. The login response returns NUserInfo, selection returns one NCharacterInfo and
    /// creation returns a list of them. StatusNotify bundles NStatue entries, each with Type,
    /// Action, scalar values and optional nested payloads from other contracts. NCharacterInfo
    /// aggregates the profile with lists of items, equips, tasks, skills, achievements, mails,
    /// auctions, monsters and friends, and is itself nested by chat, friend and team messages.
    /// </summary>
    [ProtoContract]
    public class UserLoginRequest : IExtensible
    {
        /// <summary>
        /// Extension store for fields this class does not declare, created only when
        /// GetExtensionObject is called with createIfMissing true.
        /// </summary>
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1), DefaultValue("")]
        public string Username { get; set; } = "";

        /// <summary>
        /// Password is an ordinary string field at tag 2; an empty one is omitted on the wire and
        /// decodes as "".
        /// </summary>
        [ProtoMember(2), DefaultValue("")]
        public string Password { get; set; } = "";
    }

    [ProtoContract]
    public class UserLoginResponse : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1)]
        public Result Result { get; set; }

        [ProtoMember(2), DefaultValue("")]
        public string Errormsg { get; set; } = "";

        /// <summary>
        /// NUserInfo has no initializer and is null when the sender did not fill it, so a reader
        /// must check it before use.
        /// </summary>
        [ProtoMember(3)]
        public NUserInfo NUserInfo { get; set; }
    }

    [ProtoContract]
    public class UserRegisterRequest : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1), DefaultValue("")]
        public string Username { get; set; } = "";

        [ProtoMember(2), DefaultValue("")]
        public string Password { get; set; } = "";
    }

    [ProtoContract]
    public class UserRegisterResponse : IExtensible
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
    public class UserCreateCharacterRequest : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1), DefaultValue("")]
        public string Name { get; set; } = "";

        [ProtoMember(2)]
        public CharacterClass Class { get; set; }

        [ProtoMember(3)]
        public Gender Gender { get; set; }
    }

    [ProtoContract]
    public class UserCreateCharacterResponse : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1)]
        public Result Result { get; set; }

        [ProtoMember(2), DefaultValue("")]
        public string Errormsg { get; set; } = "";

        /// <summary>
        /// Get-only list, never null; decoded characters are appended to it in the order received.
        /// </summary>
        [ProtoMember(3)]
        public List<NCharacterInfo> nCharacterInfos { get; } = new List<NCharacterInfo>();
    }

    [ProtoContract]
    public class SelectCharacterEnterGameRequest : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1), DefaultValue("")]
        public string CharacterDfId { get; set; } = "";
    }

    [ProtoContract]
    public class SelectCharacterEnterGameResponse : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1)]
        public Result Result { get; set; }

        [ProtoMember(2), DefaultValue("")]
        public string Errormsg { get; set; } = "";

        /// <summary>
        /// Null when the response does not carry a character.
        /// </summary>
        [ProtoMember(3)]
        public NCharacterInfo nCharacterInfo { get; set; }
    }

    [ProtoContract]
    public class LevelBreakRequest : IExtensible
    {
        private IExtension __pbn__extensionData;
        /// <summary>
        /// Level-break requests declare no members and serialize to an empty payload apart from any
        /// extension data.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    [ProtoContract]
    public class LevelBreakResponse : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1)]
        public Result Result { get; set; }
    }

    [ProtoContract]
    public class ADAwardLevelBreakRequest : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    [ProtoContract]
    public class ADAwardLevelBreakResponse : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1)]
        public Result Result { get; set; }

        /// <summary>
        /// AwardBreakPoint is an int returned next to Result and reads 0 when absent.
        /// </summary>
        [ProtoMember(2)]
        public int AwardBreakPoint { get; set; }
    }

    [ProtoContract]
    public class Ping : IExtensible
    {
        /// <summary>
        /// Ping and Pong declare no members, so only extension data, if any, is ever written for
        /// them.
        /// </summary>
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    [ProtoContract]
    public class Pong : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    [ProtoContract]
    public class StatusNotify : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// One push can carry many status entries; the list is never null and is empty when none
        /// arrive.
        /// </summary>
        [ProtoMember(1)]
        public List<NStatue> Status { get; } = new List<NStatue>();
    }

    [ProtoContract]
    public class NStatue : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// Each entry carries Type and Action plus scalar fields; nothing here ties a Type to one
        /// of the payload fields at tags 6 to 11, and each of those is null unless sent.
        /// </summary>
        [ProtoMember(1)]
        public StatusType Type { get; set; }

        [ProtoMember(2)]
        public StatusAction Action { get; set; }

        [ProtoMember(3)]
        public int Value { get; set; }

        [ProtoMember(4), DefaultValue("")]
        public string Dfid { get; set; } = "";

        [ProtoMember(5)]
        public int defineId { get; set; }

        [ProtoMember(6)]
        public NItemInfo NItemInfo { get; set; }

        [ProtoMember(7)]
        public NEmailInfo NEmailInfo { get; set; }

        [ProtoMember(8)]
        public NAuctionInfo NAuctionInfo { get; set; }

        [ProtoMember(9)]
        public NSkillInfo NSkillInfo { get; set; }

        [ProtoMember(10)]
        public NTaskInfo NTaskInfo { get; set; }

        [ProtoMember(11)]
        public NMapMonsterInfo NMapMonsterInfo { get; set; }

        /// <summary>
        /// Arrays have no initializer, so Properties stays null when no values are sent, unlike the
        /// get-only lists, and readers must null-check it.
        /// </summary>
        [ProtoMember(12)]
        public float[] Properties { get; set; }

        /// <summary>
        /// Metadata is a free-form string, "" when unset.
        /// </summary>
        [ProtoMember(13), DefaultValue("")]
        public string Metadata { get; set; } = "";
    }

    [ProtoContract]
    public class NCharacterInfo : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// Tags 1 to 26 fix the wire layout; a new field needs a new tag rather than renumbering,
        /// or peers using the old numbers would read values into the wrong properties.
        /// </summary>
        [ProtoMember(1), DefaultValue("")]
        public string characterId { get; set; } = "";

        [ProtoMember(2), DefaultValue("")]
        public string UserDfid { get; set; } = "";

        [ProtoMember(3), DefaultValue("")]
        public string Name { get; set; } = "";

        [ProtoMember(4)]
        public CharacterClass Class { get; set; }

        [ProtoMember(5)]
        public Gender Gender { get; set; }

        [ProtoMember(6)]
        public int Level { get; set; }

        /// <summary>
        /// Exp and Gold are 64-bit longs, while Level, achivementPoint and BagCapacity are 32-bit
        /// ints; each reads 0 when absent.
        /// </summary>
        [ProtoMember(7)]
        public long Exp { get; set; }

        [ProtoMember(8)]
        public long Gold { get; set; }

        /// <summary>
        /// Properties and passMapIds are arrays that stay null when nothing is sent, whereas the
        /// lists from tag 15 onward are get-only and start empty.
        /// </summary>
        [ProtoMember(9)]
        public float[] Properties { get; set; }

        [ProtoMember(10)]
        public int achivementPoint { get; set; }

        [ProtoMember(11)]
        public int BagCapacity { get; set; }

        [ProtoMember(12)]
        public int mapId { get; set; }

        [ProtoMember(13)]
        public int mapBlockId { get; set; }

        [ProtoMember(14)]
        public int[] passMapIds { get; set; }

        /// <summary>
        /// Each list from here to tag 26 is appended to on decode, so a fully filled character is a
        /// large message wherever it is nested.
        /// </summary>
        [ProtoMember(15)]
        public List<NMapItemInfo> MapItems { get; } = new List<NMapItemInfo>();

        [ProtoMember(16)]
        public List<NItemInfo> Items { get; } = new List<NItemInfo>();

        [ProtoMember(17)]
        public List<NCharacterEquip> Equips { get; } = new List<NCharacterEquip>();

        [ProtoMember(18)]
        public List<NCharacterTalent> Talents { get; } = new List<NCharacterTalent>();

        [ProtoMember(19)]
        public List<NCharacterPrescription> Prescriptions { get; } = new List<NCharacterPrescription>();

        [ProtoMember(20)]
        public List<NTaskInfo> Tasks { get; } = new List<NTaskInfo>();

        [ProtoMember(21)]
        public List<NSkillInfo> Skills { get; } = new List<NSkillInfo>();

        [ProtoMember(22)]
        public List<NAchivementInfo> Achivements { get; } = new List<NAchivementInfo>();

        [ProtoMember(23)]
        public List<NEmailInfo> Emails { get; } = new List<NEmailInfo>();

        [ProtoMember(24)]
        public List<NAuctionInfo> Auctions { get; } = new List<NAuctionInfo>();

        [ProtoMember(25)]
        public List<NMapMonsterInfo> MapMonsters { get; } = new List<NMapMonsterInfo>();

        /// <summary>
        /// Friends nests NFriendInfo, which in turn nests an NCharacterInfo; a friend snapshot that
        /// fills its own Friends list repeats that nesting one level deeper.
        /// </summary>
        [ProtoMember(26)]
        public List<NFriendInfo> Friends { get; } = new List<NFriendInfo>();
    }
}
