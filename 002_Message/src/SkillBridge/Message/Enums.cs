// SkillBridge protocol: enums; members sharing a number are aliases of one value.
using ProtoBuf;
namespace SkillBridge.Message
{
    /// <summary>
    /// Success is 0, which is the value every enum field starts at. So a response whose Result is
    /// never assigned, or that arrives without that field, reads as Success rather than Failed.
    /// </summary>
    [ProtoContract]
    public enum Result
    {
        Success = 0,
        Failed = 1,
    }

    /// <summary>
    /// Each Chinese-named member shares its number (4, 5, 6, 9, 10) with the English-named member
    /// after it, so each pair is one value. The numbers leave gaps: a number such as 7 still casts
    /// to CharacterClass without error but matches no name.
    /// </summary>
    [ProtoContract]
    public enum CharacterClass
    {
        None = 0,
        道仙 = 4,
        God = 4,
        邪魔 = 5,
        Gargon = 5,
        鬼灵 = 6,
        Saiman = 6,
        妖兽 = 9,
        Peri = 9,
        佛禅 = 10,
        Engineering = 10,
    }

    /// <summary>
    /// Woman, Girl and Female are all 1, so they compare equal and a reader cannot tell which name
    /// was used. Enum.ToString on such a value may return any of the names sharing it.
    /// </summary>
    [ProtoContract]
    public enum Gender
    {
        Man = 0,
        Woman = 1,
        Girl = 1,
        Female = 1,
    }

    /// <summary>
    /// Each Chinese name repeats the number of the English name above it. Pill at 5 is the only
    /// member without a partner.
    /// </summary>
    [ProtoContract]
    public enum ItemType
    {
        Equip = 0,
        武器 = 0,
        Material = 1,
        材料 = 1,
        Book = 2,
        书卷 = 2,
        Map = 3,
        地图 = 3,
        Drug = 4,
        消耗品 = 4,
        Pill = 5,
    }

    /// <summary>
    /// FuZhou and AI share 18, and LingShi and 灵石 share 19. Every other member has its own number,
    /// running from 0 to 43.
    /// </summary>
    [ProtoContract]
    public enum ItemSecondType
    {
        UnKnown = 0,
        Hat = 1,
        Clothe = 2,
        UnLock_Skill = 3,
        Make_Pill = 4,
        Colour = 5,
        Cei = 6,
        Luo = 7,
        Wei = 8,
        Fan = 9,
        Wu = 10,
        Yu = 11,
        Hai = 12,
        Make_Equip = 13,
        Make_FuMo = 14,
        Make_ZiDong = 15,
        ChuanSong = 16,
        Prescription = 17,
        FuZhou = 18,
        AI = 18,
        LingShi = 19,
        灵石 = 19,
        ChaiFen = 20,
        FengYin = 21,
        ShenZhuShuang = 22,
        GuDingShi = 23,
        ShenZhuShi = 24,
        GuQiangJing = 25,
        ZiXiangShi = 26,
        YuanYeShi = 27,
        ZuoMuShi = 28,
        BianYiZhu = 29,
        YouFeiHong = 30,
        ChengZhangGuo = 31,
        TaiGuShi = 32,
        铜钱 = 33,
        银两 = 34,
        金子 = 35,
        千年灵芝 = 36,
        淬体丹 = 37,
        突破丹 = 38,
        初级装备强化石 = 39,
        中级装备强化石 = 40,
        初级突破石 = 41,
        中级突破石 = 42,
        高级突破石 = 43,
    }

    /// <summary>
    /// There are two names per number from 0 to 6. The zero pair None/Unknown is what
    /// NItemMetadata.ItemQuality holds when its field is absent from the wire.
    /// </summary>
    [ProtoContract]
    public enum ItemQuality
    {
        None = 0,
        Unknown = 0,
        下品 = 1,
        White = 1,
        下品玄器 = 2,
        Green = 2,
        极品 = 3,
        Blue = 3,
        下品传说 = 4,
        Purple = 4,
        天品传说 = 5,
        Orange = 5,
        天品至尊 = 6,
        Gold = 6,
    }

    /// <summary>
    /// Each channel is a distinct power of two from 1 to 32, so Local | World gives 3 and each bit
    /// stays testable. There is no [Flags] attribute and no 0 member, so such a combination, or the
    /// default value, prints as a bare number.
    /// </summary>
    [ProtoContract]
    public enum ChatChannel
    {
        Local = 1,
        World = 2,
        System = 4,
        Private = 8,
        Team = 16,
        Guild = 32,
    }

    /// <summary>
    /// There are eight slots, numbered 0 through 7 with no gaps.
    /// </summary>
    [ProtoContract]
    public enum EquipPart
    {
        EquipPartHead = 0,
        EquipPartNecklace = 1,
        EquipPartArmor = 2,
        EquipPartWeapon = 3,
        EquipPartBelts = 4,
        EquipPartShoulder = 5,
        EquipPartShoes = 6,
        EquipPartRings = 7,
    }

    [ProtoContract]
    public enum TaskType
    {
    }

    /// <summary>
    /// Unfinished, InProgress and Progress are all 0, so these three names cannot be told apart
    /// once a value is set. Only Completed/Finished at 1 and Submited at 2 are separate from them.
    /// </summary>
    [ProtoContract]
    public enum TaskStatus
    {
        Unfinished = 0,
        InProgress = 0,
        Progress = 0,
        Completed = 1,
        Finished = 1,
        Submited = 2,
    }

    [ProtoContract]
    public enum TaskGroup
    {
        Main = 0,
        Daily = 1,
        Other = 2,
    }

    [ProtoContract]
    public enum TaskTargetType
    {
        KillMonster = 0,
        FindNpc = 1,
    }

    [ProtoContract]
    public enum TaskConditionType
    {
        DialogNpc = 0,
        Talk = 0,
        DealNpc = 1,
        Collect = 1,
        Kill = 2,
    }

    [ProtoContract]
    public enum StatusType
    {
        Money = 0,
        Properties = 1,
        Level = 2,
        Item = 3,
        Equip = 4,
        Talent = 5,
        Skill = 6,
        Task = 7,
        Email = 8,
        Auction = 9,
        AchivementPoint = 10,
        MapObjectMonster = 11,
        MapMonster = 12,
        Prescription = 13,
    }

    [ProtoContract]
    public enum StatusAction
    {
        Add = 0,
        Update = 1,
        Delete = 2,
    }

    /// <summary>
    /// The values 15–17 and 38–40 are what goes on the wire, with gaps between them. Renumbering
    /// any member changes what is sent and read.
    /// </summary>
    [ProtoContract]
    public enum PropType
    {
        MAXHP = 15,
        MAXMP = 16,
        HD = 17,
        HP = 38,
        MP = 39,
        CURHD = 40,
    }

    /// <summary>
    /// Altar and Arena are both 1, and no member is 0, so a default BattleType matches no name.
    /// </summary>
    [ProtoContract]
    public enum BattleType
    {
        Altar = 1,
        Arena = 1,
    }

    [ProtoContract]
    public enum SkillType
    {
        Default = 0,
        Magic = 1,
        ATK = 2,
        HP = 3,
        Buff = 4,
    }

    /// <summary>
    /// PHYSIC and Physic share 4, and FIRE and Fire share 5. Case is not what separates them; the
    /// number is.
    /// </summary>
    [ProtoContract]
    public enum HurtType
    {
        NONE = 0,
        ALL = 1,
        LIGHT = 2,
        DARKNESS = 3,
        PHYSIC = 4,
        Physic = 4,
        FIRE = 5,
        Fire = 5,
        Magic = 6,
        Ice = 7,
        Thunder = 8,
        Poison = 9,
    }

    [ProtoContract]
    public enum SkillTarget
    {
    }

    [ProtoContract]
    public enum NpcType
    {
        NpcTypeMonster = 1,
        NpcTypeScoreShop = 2,
        UniqueMonster = 3,
    }

    [ProtoContract]
    public enum Race
    {
    }

    /// <summary>
    /// No member is 0, so a MonsterStrengthType that was never set matches no name. Elite is the
    /// same value as MonsterStrengthTypeStrong at 2.
    /// </summary>
    [ProtoContract]
    public enum MonsterStrengthType
    {
        MonsterStrengthTypeSlat = 1,
        MonsterStrengthTypeStrong = 2,
        Elite = 2,
        MonsterStrengthTypeBoss = 3,
        MonsterStrengthTypeSpecialBoss = 4,
        Tujian = 5,
        Zhizunbao = 6,
    }

    /// <summary>
    /// READ and DELETE repeat Read and Delete in upper case on the same numbers.
    /// </summary>
    [ProtoContract]
    public enum EmailAction
    {
        Read = 0,
        READ = 0,
        Delete = 1,
        DELETE = 1,
        DeleteAll = 2,
        Gain = 3,
        GetAttachment = 4,
    }

    /// <summary>
    /// Unread and NotReadedAndNotGained are both 0, so the default EmailStatus is that shared
    /// value.
    /// </summary>
    [ProtoContract]
    public enum EmailStatus
    {
        Unread = 0,
        NotReadedAndNotGained = 0,
        ReadedAndNotGained = 1,
        Readed = 2,
    }

    [ProtoContract]
    public enum AchiveType
    {
        Item = 0,
        Attack = 1,
        Plot = 2,
        GameMethod = 3,
        SocialContact = 4,
    }

    [ProtoContract]
    public enum AchiveTargetType
    {
    }

    [ProtoContract]
    public enum AchivementStatus
    {
        Unfinished = 0,
        Finished = 1,
    }

    /// <summary>
    /// FuZhouType has no member at 1; it jumps from None at 0 to Type2 at 2.
    /// </summary>
    [ProtoContract]
    public enum FuZhouType
    {
        None = 0,
        Type2 = 2,
        Type3 = 3,
        Type4 = 4,
        Type5 = 5,
        Type6 = 6,
    }

    [ProtoContract]
    public enum LevelType
    {
        FuZhou1 = 1,
        FuZhou2 = 2,
        FuZhou3 = 3,
    }

    [ProtoContract]
    public enum MapType
    {
    }

    [ProtoContract]
    public enum BuffPeriodType
    {
    }

    [ProtoContract]
    public enum AffixType
    {
        Percent = 1,
    }
}
