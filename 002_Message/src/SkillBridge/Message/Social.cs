// SkillBridge protocol: chat, mail, friend and team messages.
using System.ComponentModel;
using ProtoBuf;
using System.Collections.Generic;
namespace SkillBridge.Message
{
    /// <summary>
    /// Defines protobuf-net contracts for chat, private-chat setup, mail actions, friend requests
    /// and lists, and team invite, leave and info traffic. Requests pair with responses, and
    /// several responses nest shared payloads such as ChatMessage, NEmailInfo, NFriendInfo or
    /// NTeamInfo, so one change to a payload changes every message that embeds it. Each class keeps
    /// its own extension field, so fields with tags it does not declare survive a decode and
    /// re-encode. The numbers in the ProtoMember attributes, not property names or their order,
    /// define the wire layout, so they must stay fixed once peers exchange these messages.
    /// </summary>
    [ProtoContract]
    public class ChatRequest : IExtensible
    {
        /// <summary>
        /// Holds fields whose tags this class does not declare, gathered while deserializing;
        /// protobuf-net writes them back out when the object is serialized again, so data from a
        /// peer with a larger contract is kept when the message is passed along.
        /// </summary>
        private IExtension __pbn__extensionData;
        /// <summary>
        /// Creates the extension store only when createIfMissing is true; with false it returns the
        /// current store, which stays null until an undeclared field arrives.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// Nested message with no initializer: it is null after decoding a request that left it
        /// out, so a handler must check it before reading Message.Message.
        /// </summary>
        [ProtoMember(1)]
        public ChatMessage Message { get; set; }
    }

    [ProtoContract]
    public class ChatResponse : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1)]
        public Result Result { get; set; }

        /// <summary>
        /// DefaultValue matches the initializer, so an empty Errormsg is not written to the wire
        /// and the receiver still reads "" rather than null; changing one without the other would
        /// make an empty value decode differently from how it was sent.
        /// </summary>
        [ProtoMember(2), DefaultValue("")]
        public string Errormsg { get; set; } = "";

        /// <summary>
        /// Get-only lists are filled by protobuf-net adding to the instance created here, so they
        /// are never null; an empty list sends no elements and arrives empty. Messages are split
        /// across six lists at tags 3 to 8, while each ChatMessage also carries its own Channel.
        /// </summary>
        [ProtoMember(3)]
        public List<ChatMessage> localMessages { get; } = new List<ChatMessage>();

        [ProtoMember(4)]
        public List<ChatMessage> worldMessages { get; } = new List<ChatMessage>();

        [ProtoMember(5)]
        public List<ChatMessage> systemMessages { get; } = new List<ChatMessage>();

        [ProtoMember(6)]
        public List<ChatMessage> privateMessages { get; } = new List<ChatMessage>();

        [ProtoMember(7)]
        public List<ChatMessage> teamMessages { get; } = new List<ChatMessage>();

        [ProtoMember(8)]
        public List<ChatMessage> guildMessages { get; } = new List<ChatMessage>();
    }

    [ProtoContract]
    public class ChatMessage : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// Channel travels with each message, so a single ChatMessage can be routed without knowing
        /// which ChatResponse list held it.
        /// </summary>
        [ProtoMember(1)]
        public ChatChannel Channel { get; set; }

        /// <summary>
        /// Sender and target each travel as a string id plus a display name; any of the four left
        /// empty is not written and reads back as "".
        /// </summary>
        [ProtoMember(2), DefaultValue("")]
        public string FromId { get; set; } = "";

        [ProtoMember(3), DefaultValue("")]
        public string FromName { get; set; } = "";

        [ProtoMember(4), DefaultValue("")]
        public string ToId { get; set; } = "";

        [ProtoMember(5), DefaultValue("")]
        public string ToName { get; set; } = "";

        [ProtoMember(6), DefaultValue("")]
        public string Message { get; set; } = "";

        /// <summary>
        /// Time is a 64-bit value that decodes as 0 when absent.
        /// </summary>
        [ProtoMember(7)]
        public long Time { get; set; }

        /// <summary>
        /// Optional sender snapshot, null when not sent; because NCharacterInfo carries many lists,
        /// filling them makes every such chat message larger.
        /// </summary>
        [ProtoMember(8)]
        public NCharacterInfo FromNCharacterInfo { get; set; }
    }

    [ProtoContract]
    public class StartPrivateChatRequest : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// Only the target user id travels in the request; the response repeats it at tag 1 and
        /// adds the target's character name at tag 2.
        /// </summary>
        [ProtoMember(1), DefaultValue("")]
        public string chatTargetUserId { get; set; } = "";
    }

    [ProtoContract]
    public class StartPrivateChatResponse : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1), DefaultValue("")]
        public string chatTargetUserId { get; set; } = "";

        [ProtoMember(2), DefaultValue("")]
        public string chatTargetCharacterName { get; set; } = "";
    }

    [ProtoContract]
    public class EmailActionRequest : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// Action says what to do with the mail named by EmailDfid; the response repeats Action at
        /// tag 2 alongside the resulting mail and item lists.
        /// </summary>
        [ProtoMember(1)]
        public EmailAction Action { get; set; }

        [ProtoMember(2), DefaultValue("")]
        public string EmailDfid { get; set; } = "";
    }

    [ProtoContract]
    public class EmailActionResponse : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1), DefaultValue("")]
        public string Errormsg { get; set; } = "";

        [ProtoMember(2)]
        public EmailAction Action { get; set; }

        /// <summary>
        /// Both lists start empty and are appended to on decode, so a reply that changes no items
        /// carries an empty UpdateNItemInfos, never null.
        /// </summary>
        [ProtoMember(3)]
        public List<NEmailInfo> NEmailInfos { get; } = new List<NEmailInfo>();

        [ProtoMember(4)]
        public List<NItemInfo> UpdateNItemInfos { get; } = new List<NItemInfo>();
    }

    [ProtoContract]
    public class NEmailInfo : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1), DefaultValue("")]
        public string EmailDfid { get; set; } = "";

        [ProtoMember(2)]
        public EmailStatus EmailStatus { get; set; }

        [ProtoMember(3), DefaultValue("")]
        public string Title { get; set; } = "";

        /// <summary>
        /// Content nests the description and attachments; it is null when left out, so a mail sent
        /// with only a title decodes with Content == null rather than an empty NEmailContent.
        /// </summary>
        [ProtoMember(4)]
        public NEmailContent Content { get; set; }
    }

    [ProtoContract]
    public class NEmailContent : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1), DefaultValue("")]
        public string Description { get; set; } = "";

        /// <summary>
        /// One NEmailItemInfo per attachment: a mail with three attached item kinds carries three
        /// entries here.
        /// </summary>
        [ProtoMember(2)]
        public List<NEmailItemInfo> EmailItemInfos { get; } = new List<NEmailItemInfo>();
    }

    [ProtoContract]
    public class NEmailItemInfo : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1)]
        public int ItemDefineId { get; set; }

        [ProtoMember(2)]
        public int Count { get; set; }

        /// <summary>
        /// Optional per-attachment metadata, null when not sent; ItemDefineId and Count decode as 0
        /// when absent.
        /// </summary>
        [ProtoMember(3)]
        public NItemMetadata nItemMetadata { get; set; }
    }

    [ProtoContract]
    public class FriendAddRequest : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// The request carries the target id and both names but no sender id; FriendAddResponse
        /// nests a full copy of it at tag 3.
        /// </summary>
        [ProtoMember(1), DefaultValue("")]
        public string ToId { get; set; } = "";

        [ProtoMember(2), DefaultValue("")]
        public string FromName { get; set; } = "";

        [ProtoMember(3), DefaultValue("")]
        public string ToName { get; set; } = "";
    }

    [ProtoContract]
    public class FriendAddResponse : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1)]
        public Result Result { get; set; }

        [ProtoMember(2), DefaultValue("")]
        public string Errormsg { get; set; } = "";

        /// <summary>
        /// Null after decoding if the responder did not attach the request.
        /// </summary>
        [ProtoMember(3)]
        public FriendAddRequest Request { get; set; }
    }

    [ProtoContract]
    public class FriendListRequest : IExtensible
    {
        /// <summary>
        /// FriendListRequest declares no members, so it serializes to an empty payload apart from
        /// any extension data.
        /// </summary>
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
    }

    [ProtoContract]
    public class FriendListResponse : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1)]
        public List<NFriendInfo> Friends { get; } = new List<NFriendInfo>();
    }

    [ProtoContract]
    public class NFriendInfo : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1)]
        public NCharacterInfo NCharacterInfo { get; set; }

        /// <summary>
        /// Status is a plain int, so the meaning of its values is not defined in this contract; it
        /// decodes as 0 when absent.
        /// </summary>
        [ProtoMember(2)]
        public int Status { get; set; }
    }

    [ProtoContract]
    public class TeamInviteRequest : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// Both sides are named by user id and display name; TeamInviteResponse nests the whole
        /// request at tag 3, null when not sent.
        /// </summary>
        [ProtoMember(1), DefaultValue("")]
        public string FromUserId { get; set; } = "";

        [ProtoMember(2), DefaultValue("")]
        public string FromName { get; set; } = "";

        [ProtoMember(3), DefaultValue("")]
        public string ToUserId { get; set; } = "";

        [ProtoMember(4), DefaultValue("")]
        public string ToName { get; set; } = "";
    }

    [ProtoContract]
    public class TeamInviteResponse : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1)]
        public Result Result { get; set; }

        [ProtoMember(2), DefaultValue("")]
        public string Errormsg { get; set; } = "";

        [ProtoMember(3)]
        public TeamInviteRequest Request { get; set; }
    }

    [ProtoContract]
    public class TeamLeaveRequest : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// TeamId is an int that decodes as 0 when absent, while the character is named by a string
        /// id.
        /// </summary>
        [ProtoMember(1)]
        public int TeamId { get; set; }

        [ProtoMember(2), DefaultValue("")]
        public string characterId { get; set; } = "";
    }

    [ProtoContract]
    public class TeamLeaveResponse : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1)]
        public Result Result { get; set; }

        [ProtoMember(2), DefaultValue("")]
        public string Errormsg { get; set; } = "";

        /// <summary>
        /// The leaving character is reported by string id and name, each "" when unset.
        /// </summary>
        [ProtoMember(3), DefaultValue("")]
        public string characterId { get; set; } = "";

        [ProtoMember(4), DefaultValue("")]
        public string leaveCharacterName { get; set; } = "";
    }

    [ProtoContract]
    public class TeamInfoResponse : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// Team is null when not sent, so a receiver must check it before reading Members.
        /// </summary>
        [ProtoMember(1)]
        public NTeamInfo Team { get; set; }
    }

    [ProtoContract]
    public class NTeamInfo : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1)]
        public int Id { get; set; }

        [ProtoMember(2), DefaultValue("")]
        public string LeaderCharacterId { get; set; } = "";

        /// <summary>
        /// Members holds full NCharacterInfo snapshots; LeaderCharacterId is a separate string, and
        /// nothing here checks that it matches any member's characterId.
        /// </summary>
        [ProtoMember(3)]
        public List<NCharacterInfo> Members { get; } = new List<NCharacterInfo>();
    }
}
