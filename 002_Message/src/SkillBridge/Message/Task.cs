// SkillBridge protocol: task and achievement messages.
using System.ComponentModel;
using ProtoBuf;
using System.Collections.Generic;
namespace SkillBridge.Message
{
    /// <summary>
    /// Defines protobuf-net contracts for task operations (deal, submit, accept, abandon, talking
    /// to an NPC), achievement completion and updates, and the NTaskInfo and NAchivementInfo
    /// records. Accept names a task only by the int TaskDefineId, while the other task requests use
    /// the string TaskDfid; NTaskInfo carries both, linking the two keys. Every response reports
    /// Result with an Errormsg that reads "" when not sent, and the submit and achievement
    /// responses also return item or achievement records.
    /// </summary>
    [ProtoContract]
    public class TaskDealRequest : IExtensible
    {
        /// <summary>
        /// Stores fields whose tags this class does not declare, created lazily through
        /// GetExtensionObject, so they survive a decode and re-encode.
        /// </summary>
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// An empty TaskDfid equals its DefaultValue and is not written, then decodes back to "",
        /// so a missing id and an empty one look the same to the handler.
        /// </summary>
        [ProtoMember(1), DefaultValue("")]
        public string TaskDfid { get; set; } = "";
    }

    [ProtoContract]
    public class TaskDealResponse : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1)]
        public Result Result { get; set; }

        /// <summary>
        /// DefaultValue and initializer must stay equal so an empty Errormsg round-trips as "" and
        /// never as null.
        /// </summary>
        [ProtoMember(2), DefaultValue("")]
        public string Errormsg { get; set; } = "";
    }

    [ProtoContract]
    public class TaskSubmitRequest : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1), DefaultValue("")]
        public string TaskDfid { get; set; } = "";
    }

    [ProtoContract]
    public class TaskSubmitResponse : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1)]
        public Result Result { get; set; }

        [ProtoMember(2), DefaultValue("")]
        public string Errormsg { get; set; } = "";

        /// <summary>
        /// Get-only list filled by appending on decode; a submit with no award decodes as an empty
        /// list, never null.
        /// </summary>
        [ProtoMember(3)]
        public List<NItemInfo> AwardItemInfos { get; } = new List<NItemInfo>();
    }

    [ProtoContract]
    public class TaskAcceptRequest : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// TaskDefineId decodes as 0 when absent, so a request carrying 0 cannot be told apart from
        /// one that left the field out.
        /// </summary>
        [ProtoMember(1)]
        public int TaskDefineId { get; set; }
    }

    [ProtoContract]
    public class TaskAcceptResponse : IExtensible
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
    public class TaskAbandonRequest : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1), DefaultValue("")]
        public string TaskDfid { get; set; } = "";
    }

    [ProtoContract]
    public class TaskAbandonResponse : IExtensible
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
    public class TaskTalkNPCRequest : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1), DefaultValue("")]
        public string TaskDfid { get; set; } = "";

        /// <summary>
        /// Pairs the task's string id with an int NPC id; NpcDefineId reads 0 when absent.
        /// </summary>
        [ProtoMember(2)]
        public int NpcDefineId { get; set; }
    }

    [ProtoContract]
    public class TaskTalkNPCResponse : IExtensible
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
    public class NTaskInfo : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// NTaskInfo holds the string TaskDfid and the int TaskDefineId together, the same two keys
        /// the requests above use separately.
        /// </summary>
        [ProtoMember(1), DefaultValue("")]
        public string TaskDfid { get; set; } = "";

        [ProtoMember(2)]
        public int TaskDefineId { get; set; }

        [ProtoMember(3)]
        public TaskStatus Status { get; set; }
    }

    [ProtoContract]
    public class FinishAchivementRequest : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1), DefaultValue("")]
        public string AchivementDfid { get; set; } = "";
    }

    [ProtoContract]
    public class FinishAchivementResponse : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1)]
        public Result Result { get; set; }

        [ProtoMember(2), DefaultValue("")]
        public string Errormsg { get; set; } = "";

        /// <summary>
        /// A single achievement record, null when left out; UpdateAchivementResponse instead
        /// carries a list of them at tag 3.
        /// </summary>
        [ProtoMember(3)]
        public NAchivementInfo NAchivementInfo { get; set; }
    }

    [ProtoContract]
    public class UpdateAchivementResponse : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1)]
        public Result Result { get; set; }

        [ProtoMember(2), DefaultValue("")]
        public string Errormsg { get; set; } = "";

        /// <summary>
        /// Starts empty and gains one entry per NAchivementInfo decoded, so a reply with no updates
        /// reads as an empty list.
        /// </summary>
        [ProtoMember(3)]
        public List<NAchivementInfo> NAchivementInfoes { get; } = new List<NAchivementInfo>();
    }

    [ProtoContract]
    public class NAchivementInfo : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1), DefaultValue("")]
        public string AchivementDfid { get; set; } = "";

        [ProtoMember(2)]
        public int AchivementDefineId { get; set; }

        [ProtoMember(3)]
        public AchivementStatus AchivementStatus { get; set; }

        /// <summary>
        /// AchivementTargetNumber is an int that decodes as 0 when absent, like AchivementDefineId.
        /// </summary>
        [ProtoMember(4)]
        public int AchivementTargetNumber { get; set; }
    }
}
