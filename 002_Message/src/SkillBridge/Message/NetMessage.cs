// SkillBridge protocol: the message envelope and its request and response slots.
using ProtoBuf;
namespace SkillBridge.Message
{
    /// <summary>
    /// Request and Response are separate optional fields, so either may be null after decoding.
    /// Nothing in the class stops both from being set, and readers check each before use.
    /// </summary>
    [ProtoContract]
    public class NetMessage : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1)]
        public NetMessageRequest Request { get; set; }

        [ProtoMember(2)]
        public NetMessageResponse Response { get; set; }
    }

    /// <summary>
    /// Each operation has its own field rather than one shared choice, so several slots could be
    /// non-null in one message, and a handler cannot assume only one is set. A new slot needs a tag
    /// number not already taken here. An older reader keeps unknown tags in the extension data
    /// instead of failing.
    /// </summary>
    [ProtoContract]
    public class NetMessageRequest : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        [ProtoMember(1)]
        public UserLoginRequest userLogin { get; set; }

        [ProtoMember(2)]
        public UserRegisterRequest userRegister { get; set; }

        [ProtoMember(3)]
        public UserCreateCharacterRequest userCreateCharacter { get; set; }

        [ProtoMember(4)]
        public SelectCharacterEnterGameRequest selectCharacterEnterGame { get; set; }

        [ProtoMember(5)]
        public LevelBreakRequest levelBreak { get; set; }

        [ProtoMember(6)]
        public ADAwardLevelBreakRequest ADAwardLevelBreakRequest { get; set; }

        /// <summary>
        /// Ping sits at tag 7 here, and Pong sits at tag 7 in NetMessageResponse.
        /// </summary>
        [ProtoMember(7)]
        public Ping Ping { get; set; }

        /// <summary>
        /// From here on, request and response numbers diverge. itemEquip is 8 here but 9 in
        /// NetMessageResponse, because response tag 8 holds statusNotify. Matching names across the
        /// two envelopes do not imply matching tags.
        /// </summary>
        [ProtoMember(8)]
        public ItemEquipRequest itemEquip { get; set; }

        /// <summary>
        /// Since TalentEquipRequest encodes like ItemEquipRequest, tag 9 versus tag 8 is the only
        /// thing that separates a talent request from an item one.
        /// </summary>
        [ProtoMember(9)]
        public TalentEquipRequest talentEquip { get; set; }

        [ProtoMember(10)]
        public ItemUseRequest itemUse { get; set; }

        [ProtoMember(11)]
        public ItemCompoundRequest itemCompound { get; set; }

        [ProtoMember(12)]
        public MapItemGatherRequest mapItemGather { get; set; }

        [ProtoMember(13)]
        public ItemDiscardRequest itemDiscard { get; set; }

        [ProtoMember(14)]
        public EquipAffixRecastRequest equipAffixRecast { get; set; }

        [ProtoMember(15)]
        public ItemEquipDecomposeRequest itemEquipDecompose { get; set; }

        [ProtoMember(16)]
        public FinishAchivementRequest finishAchivement { get; set; }

        [ProtoMember(17)]
        public AddAuctionRequest addAuction { get; set; }

        [ProtoMember(18)]
        public RemoveAuctionRequest removeAuction { get; set; }

        [ProtoMember(19)]
        public BuyAuctionItemRequest buyAuctionItem { get; set; }

        /// <summary>
        /// queryAuctions at 20 pairs with NetMessageResponse tag 22; every auction slot is two
        /// numbers higher on the response side.
        /// </summary>
        [ProtoMember(20)]
        public QueryAuctionsRequest queryAuctions { get; set; }

        [ProtoMember(21)]
        public BattleCreateRequest battleCreate { get; set; }

        [ProtoMember(22)]
        public DischargeSkillRequest dischargeSkill { get; set; }

        /// <summary>
        /// BattleAltarStartRequest at 23 has no same-named response slot; the response envelope
        /// carries BattleStartResponse at 24 instead.
        /// </summary>
        [ProtoMember(23)]
        public BattleAltarStartRequest battleAltarStart { get; set; }

        [ProtoMember(24)]
        public BattleAltarFialedADRequest battleAltarFialedAD { get; set; }

        [ProtoMember(25)]
        public AutoAttackMonsterRequest autoAttackMonsterRequest { get; set; }

        [ProtoMember(26)]
        public ChatRequest Chat { get; set; }

        [ProtoMember(27)]
        public StartPrivateChatRequest StartPrivateChat { get; set; }

        [ProtoMember(28)]
        public EmailActionRequest emailAction { get; set; }

        [ProtoMember(29)]
        public FriendAddRequest friendAddReq { get; set; }

        [ProtoMember(30)]
        public FriendListRequest friendList { get; set; }

        /// <summary>
        /// characterMapMove at 31 and alienMonsterRefresh at 32 are adjacent here. The refresh
        /// result sits at tag 38 in the response envelope.
        /// </summary>
        [ProtoMember(31)]
        public CharacterMapMoveRequest characterMapMove { get; set; }

        [ProtoMember(32)]
        public AlienMonsterRefreshRequest alienMonsterRefresh { get; set; }

        [ProtoMember(33)]
        public EquipSkillRequest equipSkill { get; set; }

        [ProtoMember(34)]
        public EquipFuZhouRequest equipFuZhouRequest { get; set; }

        [ProtoMember(35)]
        public SkillFuZhouSlotUnLockRequest skillFuZhouSlotUnLockRequest { get; set; }

        [ProtoMember(36)]
        public SkillFuZhouSlotRefreshRequest skillFuZhouSlotRefreshRequest { get; set; }

        [ProtoMember(37)]
        public SkillFuZhouSlotConnectRequest skillFuZhouSlotConnectRequest { get; set; }

        [ProtoMember(38)]
        public TaskDealRequest taskDeal { get; set; }

        [ProtoMember(39)]
        public TaskSubmitRequest taskSubmit { get; set; }

        [ProtoMember(40)]
        public TaskAcceptRequest taskAccept { get; set; }

        [ProtoMember(41)]
        public TaskAbandonRequest taskAbandon { get; set; }

        [ProtoMember(42)]
        public TaskTalkNPCRequest TaskTalkNPC { get; set; }

        [ProtoMember(43)]
        public TeamInviteRequest teamInviteReq { get; set; }

        /// <summary>
        /// teamInviteRes carries TeamInviteResponse, a response type, inside the request envelope.
        /// The same type also appears in NetMessageResponse at tag 50.
        /// </summary>
        [ProtoMember(44)]
        public TeamInviteResponse teamInviteRes { get; set; }

        [ProtoMember(45)]
        public TeamLeaveRequest teamLeave { get; set; }
    }

    [ProtoContract]
    public class NetMessageResponse : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// These slots follow the same pattern as NetMessageRequest. Some have no request
        /// counterpart: statusNotify, updateAchivement, battleStart, battleInfo, battleFinish,
        /// battlePlayerSpeed, buffDamageInfo and teamInfo.
        /// </summary>
        [ProtoMember(1)]
        public UserLoginResponse userLogin { get; set; }

        [ProtoMember(2)]
        public UserRegisterResponse userRegister { get; set; }

        [ProtoMember(3)]
        public UserCreateCharacterResponse userCreateCharacter { get; set; }

        [ProtoMember(4)]
        public SelectCharacterEnterGameResponse selectCharacterEnterGame { get; set; }

        [ProtoMember(5)]
        public LevelBreakResponse levelBreak { get; set; }

        [ProtoMember(6)]
        public ADAwardLevelBreakResponse ADAwardLevelBreakResponse { get; set; }

        [ProtoMember(7)]
        public Pong Pong { get; set; }

        /// <summary>
        /// statusNotify takes tag 8, which is why each item response from here sits one number
        /// above its request slot.
        /// </summary>
        [ProtoMember(8)]
        public StatusNotify statusNotify { get; set; }

        [ProtoMember(9)]
        public ItemEquipResponse itemEquip { get; set; }

        [ProtoMember(10)]
        public TalentEquipResponse talentEquip { get; set; }

        [ProtoMember(11)]
        public ItemUseResponse itemUse { get; set; }

        [ProtoMember(12)]
        public ItemCompoundResponse itemCompound { get; set; }

        [ProtoMember(13)]
        public MapItemGatherResponse mapItemGather { get; set; }

        [ProtoMember(14)]
        public ItemDiscardResponse itemDiscard { get; set; }

        [ProtoMember(15)]
        public EquipAffixRecastResponse equipAffixRecast { get; set; }

        [ProtoMember(16)]
        public ItemEquipDecomposeResponse itemEquipDecompose { get; set; }

        [ProtoMember(17)]
        public FinishAchivementResponse finishAchivement { get; set; }

        [ProtoMember(18)]
        public UpdateAchivementResponse updateAchivement { get; set; }

        [ProtoMember(19)]
        public AddAuctionResponse addAuction { get; set; }

        [ProtoMember(20)]
        public RemoveAuctionResponse removeAuction { get; set; }

        [ProtoMember(21)]
        public BuyAuctionItemResponse buyAuctionItem { get; set; }

        [ProtoMember(22)]
        public QueryAuctionsResponse queryAuctions { get; set; }

        [ProtoMember(23)]
        public BattleCreateResponse battleCreate { get; set; }

        [ProtoMember(24)]
        public BattleStartResponse battleStart { get; set; }

        [ProtoMember(25)]
        public BattleInfoResponse battleInfo { get; set; }

        [ProtoMember(26)]
        public DischargeSkillResponse dischargeSkill { get; set; }

        [ProtoMember(27)]
        public BattleFinishResponse battleFinish { get; set; }

        [ProtoMember(28)]
        public BattlePlayerSpeedResponse battlePlayerSpeed { get; set; }

        [ProtoMember(29)]
        public BuffDamageInfoResponse buffDamageInfo { get; set; }

        [ProtoMember(30)]
        public BattleAltarFialedADResponse battleAltarFialedAD { get; set; }

        [ProtoMember(31)]
        public AutoAttackMonsterResponse autoAttackMonsterResponse { get; set; }

        [ProtoMember(32)]
        public ChatResponse Chat { get; set; }

        [ProtoMember(33)]
        public StartPrivateChatResponse StartPrivateChat { get; set; }

        [ProtoMember(34)]
        public EmailActionResponse emailAction { get; set; }

        /// <summary>
        /// friendAddReq carries FriendAddRequest, the request type, at tag 35, next to friendAddRes
        /// at 36. In NetMessageRequest the same type sits at tag 29, so the same bytes appear under
        /// different tags in each envelope.
        /// </summary>
        [ProtoMember(35)]
        public FriendAddRequest friendAddReq { get; set; }

        [ProtoMember(36)]
        public FriendAddResponse friendAddRes { get; set; }

        [ProtoMember(37)]
        public FriendListResponse friendList { get; set; }

        [ProtoMember(38)]
        public AlienMonsterRefreshResponse alienMonsterRefresh { get; set; }

        [ProtoMember(39)]
        public EquipSkillResponse equipSkill { get; set; }

        [ProtoMember(40)]
        public EquipFuZhouResponse equipFuZhouResponse { get; set; }

        [ProtoMember(41)]
        public SkillFuZhouSlotUnLockResponse skillFuZhouSlotUnLockResponse { get; set; }

        [ProtoMember(42)]
        public SkillFuZhouSlotRefreshResponse skillFuZhouSlotRefreshResponse { get; set; }

        [ProtoMember(43)]
        public SkillFuZhouSlotConnectResponse skillFuZhouSlotConnectResponse { get; set; }

        [ProtoMember(44)]
        public TaskDealResponse taskDeal { get; set; }

        [ProtoMember(45)]
        public TaskSubmitResponse taskSubmit { get; set; }

        [ProtoMember(46)]
        public TaskAcceptResponse taskAccept { get; set; }

        [ProtoMember(47)]
        public TaskAbandonResponse taskAbandon { get; set; }

        [ProtoMember(48)]
        public TaskTalkNPCResponse TaskTalkNPC { get; set; }

        /// <summary>
        /// teamInviteReq and teamInviteRes repeat the request envelope's pair at tags 43 and 44,
        /// but here they use 49 and 50.
        /// </summary>
        [ProtoMember(49)]
        public TeamInviteRequest teamInviteReq { get; set; }

        [ProtoMember(50)]
        public TeamInviteResponse teamInviteRes { get; set; }

        [ProtoMember(51)]
        public TeamLeaveResponse teamLeave { get; set; }

        /// <summary>
        /// teamInfo holds the highest tag, 52, so a new response slot needs 53 or another number
        /// not already taken.
        /// </summary>
        [ProtoMember(52)]
        public TeamInfoResponse teamInfo { get; set; }
    }
}
