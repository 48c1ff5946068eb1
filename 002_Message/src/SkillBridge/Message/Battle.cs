// SkillBridge protocol: battle, skill and talisman (FuZhou) messages.
using System.ComponentModel;
using ProtoBuf;
using System.Collections.Generic;
namespace SkillBridge.Message
{
    /// <summary>
    /// Request body with three int ids at tags 1 to 3; a field the sender leaves unset reads back
    /// as 0. Every class here must keep its ProtoMember numbers in step with the server's schema:
    /// property names can change freely, but a renumbered tag is read as a different field or
    /// skipped.
    /// </summary>
    [ProtoContract]
    public class BattleCreateRequest : IExtensible
    {
        /// <summary>
        /// protobuf-net keeps fields whose tags this class does not declare here, so they survive
        /// re-serialization instead of being dropped; the same pattern repeats in every class
        /// below.
        /// </summary>
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1)]
        public int NpcDefineId { get; set; }

        [ProtoMember(2)]
        public int MapMonsterId { get; set; }

        [ProtoMember(3)]
        public int MapAltarDefineId { get; set; }
    }

    /// <summary>
    /// No members, so its body is empty on the wire; its arrival is all it says.
    /// </summary>
    [ProtoContract]
    public class BattleCreateResponse : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    /// <summary>
    /// Same shape as BattleInfoResponse below, a single BattleInfo at tag 1; the bytes alone cannot
    /// tell the two apart, only the field of the enclosing message that holds them can.
    /// </summary>
    [ProtoContract]
    public class BattleStartResponse : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// A nested message property has no initializer, so it is null when the sender left it out;
        /// readers should check before use, here and in every message-typed property below.
        /// </summary>
        [ProtoMember(1)]
        public BattleInfo BattleInfo { get; set; }
    }

    [ProtoContract]
    public class BattleInfoResponse : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1)]
        public BattleInfo BattleInfo { get; set; }
    }

    /// <summary>
    /// Skill use request naming the skill by its string id and the target by player id.
    /// </summary>
    [ProtoContract]
    public class DischargeSkillRequest : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// A bool reads as false when absent, so false and missing cannot be told apart; the same
        /// holds for every bool in this file.
        /// </summary>
        [ProtoMember(1)]
        public bool IsRed { get; set; }

        /// <summary>
        /// DefaultValue("") together with the initializer means an empty string need not be written
        /// and a missing field reads back as "" rather than null.
        /// </summary>
        [ProtoMember(2), DefaultValue("")]
        public string SkillDfid { get; set; } = "";

        [ProtoMember(3), DefaultValue("")]
        public string TargetPlayerId { get; set; } = "";
    }

    /// <summary>
    /// Reply to DischargeSkillRequest that names the skill both as int SkillDefineId and string
    /// SkillDfid, and the caster as SkillOwnerId with IsCharacter and IsRed.
    /// </summary>
    [ProtoContract]
    public class DischargeSkillResponse : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1)]
        public Result Result { get; set; }

        [ProtoMember(2), DefaultValue("")]
        public string Errormsg { get; set; } = "";

        [ProtoMember(3)]
        public int SkillDefineId { get; set; }

        [ProtoMember(4)]
        public bool IsCharacter { get; set; }

        [ProtoMember(5), DefaultValue("")]
        public string SkillOwnerId { get; set; } = "";

        [ProtoMember(6), DefaultValue("")]
        public string SkillDfid { get; set; } = "";

        [ProtoMember(7)]
        public bool IsRed { get; set; }

        /// <summary>
        /// Get-only list: protobuf-net fills it by adding to the list created by the initializer,
        /// so it is empty, never null, when nothing was sent; the same holds for every List
        /// property in this file.
        /// </summary>
        [ProtoMember(8)]
        public List<float> Properties { get; } = new List<float>();

        /// <summary>
        /// One DamageInfo per entry, each carrying the IsNotHit, IsElude, IsParry and
        /// CriticalStrike flags described under DamageInfo.
        /// </summary>
        [ProtoMember(9)]
        public List<DamageInfo> DamageInfos { get; } = new List<DamageInfo>();
    }

    [ProtoContract]
    public class BattleFinishResponse : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// IsWin and BattleType describe the finished battle; BattleFinishAwardInfo may be null
        /// when the sender omits it.
        /// </summary>
        [ProtoMember(1)]
        public bool IsWin { get; set; }

        [ProtoMember(2)]
        public BattleType BattleType { get; set; }

        [ProtoMember(3)]
        public BattleFinishAwardInfo BattleFinishAwardInfo { get; set; }
    }

    [ProtoContract]
    public class BattleFinishAwardInfo : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// long, so an exp total beyond the int range travels intact as a 64-bit varint.
        /// </summary>
        [ProtoMember(1)]
        public long AwardExp { get; set; }

        [ProtoMember(2)]
        public List<NItemInfo> AwardItems { get; } = new List<NItemInfo>();
    }

    [ProtoContract]
    public class BattlePlayerSpeedResponse : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// Per player only PlayerId, IsRed and CurrentPathLength, at tags 1, 2 and 3;
        /// BattlePlayerInfo holds the same values at tags 1, 3 and 8, so one message cannot be
        /// parsed as the other.
        /// </summary>
        [ProtoMember(1)]
        public List<BattlePlayerSpeedInfo> BattlePlayerSpeedInfos { get; } = new List<BattlePlayerSpeedInfo>();
    }

    [ProtoContract]
    public class BuffDamageInfoResponse : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// The property is named DamageInfoes, unlike DamageInfos in DischargeSkillResponse; both
        /// hold the same DamageInfo type, so code reading either must use the name as written.
        /// </summary>
        [ProtoMember(1)]
        public List<DamageInfo> DamageInfoes { get; } = new List<DamageInfo>();
    }

    [ProtoContract]
    public class BattleAltarStartRequest : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// With IsStart false the body carries nothing, and the receiver sees false exactly as if
        /// the field were absent.
        /// </summary>
        [ProtoMember(1)]
        public bool IsStart { get; set; }
    }

    [ProtoContract]
    public class BattleAltarFialedADRequest : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// A single bool; as with IsStart above, false and absent read the same.
        /// </summary>
        [ProtoMember(1)]
        public bool AdSuccess { get; set; }
    }

    [ProtoContract]
    public class BattleAltarFialedADResponse : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// Items returned in reply to the request above; an empty list means none were sent.
        /// </summary>
        [ProtoMember(1)]
        public List<NItemInfo> NItemInfos { get; } = new List<NItemInfo>();
    }

    [ProtoContract]
    public class AutoAttackMonsterRequest : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1)]
        public bool IsStart { get; set; }
    }

    [ProtoContract]
    public class AutoAttackMonsterResponse : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// Echoes IsStart beside Result and Errormsg, so the receiver learns which of start or stop
        /// the result belongs to.
        /// </summary>
        [ProtoMember(1)]
        public Result Result { get; set; }

        [ProtoMember(2), DefaultValue("")]
        public string Errormsg { get; set; } = "";

        [ProtoMember(3)]
        public bool IsStart { get; set; }
    }

    /// <summary>
    /// Battle snapshot: its type, the altar wave count and that wave's award items, then the two
    /// player lists.
    /// </summary>
    [ProtoContract]
    public class BattleInfo : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1)]
        public BattleType BattleType { get; set; }

        [ProtoMember(2)]
        public int AltarWaveCount { get; set; }

        [ProtoMember(3)]
        public List<NItemInfo> AltarCurrentWaveAwardInfos { get; } = new List<NItemInfo>();

        /// <summary>
        /// Players are split into these two lists; other messages carry IsRed beside each PlayerId,
        /// so a lookup matching on both stays unambiguous even if the same id appears in both
        /// lists.
        /// </summary>
        [ProtoMember(4)]
        public List<BattlePlayerInfo> RedBattlePlayerInfos { get; } = new List<BattlePlayerInfo>();

        [ProtoMember(5)]
        public List<BattlePlayerInfo> BlueBattlePlayerInfos { get; } = new List<BattlePlayerInfo>();
    }

    [ProtoContract]
    public class BattlePlayerInfo : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1), DefaultValue("")]
        public string PlayerId { get; set; } = "";

        [ProtoMember(2)]
        public bool IsCharacter { get; set; }

        [ProtoMember(3)]
        public bool IsRed { get; set; }

        [ProtoMember(4)]
        public CharacterClass Class { get; set; }

        [ProtoMember(5)]
        public Gender Gender { get; set; }

        [ProtoMember(6), DefaultValue("")]
        public string CharacterName { get; set; } = "";

        [ProtoMember(7)]
        public int NpcDefineId { get; set; }

        /// <summary>
        /// The same value is also sent alone in BattlePlayerSpeedInfo, at a different tag.
        /// </summary>
        [ProtoMember(8)]
        public float CurrentPathLength { get; set; }

        /// <summary>
        /// Indexed by HotFix_Project.Enum.AffixType numbers through
        /// HotFix_Project.UI.PropertiesEnum: CurrentHp reads index 38 and Anger index 39, so the
        /// list needs at least 40 entries before either is read.
        /// </summary>
        [ProtoMember(9)]
        public List<float> Properties { get; } = new List<float>();
    }

    [ProtoContract]
    public class BattlePlayerSpeedInfo : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1), DefaultValue("")]
        public string PlayerId { get; set; } = "";

        [ProtoMember(2)]
        public bool IsRed { get; set; }

        [ProtoMember(3)]
        public float CurrentPathLength { get; set; }
    }

    /// <summary>
    /// TargetPlayerId with IsRed names the target; Damage, AddZq and AddHd are floats, and the four
    /// bools flag the outcome of the hit.
    /// </summary>
    [ProtoContract]
    public class DamageInfo : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1), DefaultValue("")]
        public string TargetPlayerId { get; set; } = "";

        [ProtoMember(2)]
        public bool IsRed { get; set; }

        [ProtoMember(3)]
        public float Damage { get; set; }

        [ProtoMember(4)]
        public float AddZq { get; set; }

        [ProtoMember(5)]
        public float AddHd { get; set; }

        [ProtoMember(6)]
        public bool IsNotHit { get; set; }

        [ProtoMember(7)]
        public bool IsElude { get; set; }

        [ProtoMember(8)]
        public bool IsParry { get; set; }

        [ProtoMember(9)]
        public bool CriticalStrike { get; set; }
    }

    [ProtoContract]
    public class EquipSkillRequest : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1), DefaultValue("")]
        public string SkillDfid { get; set; } = "";

        /// <summary>
        /// Lower-case isEquip is the property name as it stands; only tag 2 matters on the wire.
        /// </summary>
        [ProtoMember(2)]
        public bool isEquip { get; set; }
    }

    [ProtoContract]
    public class EquipSkillResponse : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1)]
        public Result Result { get; set; }

        [ProtoMember(2), DefaultValue("")]
        public string Errormsg { get; set; } = "";

        /// <summary>
        /// Lower-case skillInfo as named; null if omitted, like the other nested messages.
        /// </summary>
        [ProtoMember(3)]
        public NSkillInfo skillInfo { get; set; }
    }

    [ProtoContract]
    public class EquipFuZhouRequest : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1), DefaultValue("")]
        public string SkillDfid { get; set; } = "";

        [ProtoMember(2)]
        public bool IsEquip { get; set; }

        /// <summary>
        /// SlotIndex 0 reads the same as a missing field; compare it with NFuZhouSlotInfo.Index,
        /// which numbers slots explicitly.
        /// </summary>
        [ProtoMember(3)]
        public int SlotIndex { get; set; }

        [ProtoMember(4), DefaultValue("")]
        public string ItemDfid { get; set; } = "";
    }

    [ProtoContract]
    public class EquipFuZhouResponse : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1)]
        public Result Result { get; set; }

        [ProtoMember(2), DefaultValue("")]
        public string Errormsg { get; set; } = "";

        [ProtoMember(3)]
        public NSkillInfo NSkillInfo { get; set; }
    }

    /// <summary>
    /// The UnLock, Refresh and Connect requests share the same three fields at the same tags, so
    /// only the enclosing field that holds them tells which operation is asked for.
    /// </summary>
    [ProtoContract]
    public class SkillFuZhouSlotUnLockRequest : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1), DefaultValue("")]
        public string SkillDfid { get; set; } = "";

        [ProtoMember(2)]
        public int SlotIndex { get; set; }

        [ProtoMember(3), DefaultValue("")]
        public string ItemDfid { get; set; } = "";
    }

    /// <summary>
    /// Each of these slot replies returns a whole NSkillInfo rather than only the changed slot.
    /// </summary>
    [ProtoContract]
    public class SkillFuZhouSlotUnLockResponse : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1)]
        public Result Result { get; set; }

        [ProtoMember(2), DefaultValue("")]
        public string Errormsg { get; set; } = "";

        [ProtoMember(3)]
        public NSkillInfo NSkillInfo { get; set; }
    }

    [ProtoContract]
    public class SkillFuZhouSlotRefreshRequest : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1), DefaultValue("")]
        public string SkillDfid { get; set; } = "";

        [ProtoMember(2)]
        public int SlotIndex { get; set; }

        [ProtoMember(3), DefaultValue("")]
        public string ItemDfid { get; set; } = "";
    }

    [ProtoContract]
    public class SkillFuZhouSlotRefreshResponse : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1)]
        public Result Result { get; set; }

        [ProtoMember(2), DefaultValue("")]
        public string Errormsg { get; set; } = "";

        [ProtoMember(3)]
        public NSkillInfo NSkillInfo { get; set; }
    }

    [ProtoContract]
    public class SkillFuZhouSlotConnectRequest : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1), DefaultValue("")]
        public string SkillDfid { get; set; } = "";

        [ProtoMember(2)]
        public int SlotIndex { get; set; }

        [ProtoMember(3), DefaultValue("")]
        public string ItemDfid { get; set; } = "";
    }

    [ProtoContract]
    public class SkillFuZhouSlotConnectResponse : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1)]
        public Result Result { get; set; }

        [ProtoMember(2), DefaultValue("")]
        public string Errormsg { get; set; } = "";

        [ProtoMember(3)]
        public NSkillInfo NSkillInfo { get; set; }
    }

    [ProtoContract]
    public class NSkillInfo : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1), DefaultValue("")]
        public string SkillDfid { get; set; } = "";

        /// <summary>
        /// The skill is known both by string SkillDfid and by int skillDefineId, as in
        /// DischargeSkillResponse.
        /// </summary>
        [ProtoMember(2)]
        public int skillDefineId { get; set; }

        [ProtoMember(3)]
        public int skillProficiency { get; set; }

        /// <summary>
        /// An int, not a bool; this message fixes no set of allowed values.
        /// </summary>
        [ProtoMember(4)]
        public int skillEquiped { get; set; }

        /// <summary>
        /// Null when omitted; when present, its NFuZhouSlotInfos list is empty rather than null if
        /// no slots were sent.
        /// </summary>
        [ProtoMember(5)]
        public NSkillMetadata NSkillMetadata { get; set; }
    }

    [ProtoContract]
    public class NSkillMetadata : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1)]
        public List<NFuZhouSlotInfo> NFuZhouSlotInfos { get; } = new List<NFuZhouSlotInfo>();
    }

    [ProtoContract]
    public class NFuZhouSlotInfo : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// Index is carried explicitly, so a slot is found by matching Index rather than by its
        /// position in NFuZhouSlotInfos.
        /// </summary>
        [ProtoMember(1)]
        public int Index { get; set; }

        [ProtoMember(2)]
        public bool IsOpen { get; set; }

        [ProtoMember(3)]
        public bool IsConnect { get; set; }

        [ProtoMember(4)]
        public FuZhouType FuZhouType { get; set; }

        /// <summary>
        /// Reads as "" when not sent, never null.
        /// </summary>
        [ProtoMember(5), DefaultValue("")]
        public string FuZhouItemDfid { get; set; } = "";
    }
}
