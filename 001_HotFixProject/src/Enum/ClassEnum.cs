using System;

namespace HotFix_Project.Enum
{
    /// <summary>
    /// Item attribute kinds. Values are explicit and have gaps, such as no 2, with NONE at 999, so
    /// stored numbers must not be renumbered.
    /// </summary>
    public enum AffixType
    {
        /// <summary>
        /// 攻击
        /// </summary>
        GJ = 0,
        /// <summary>
        /// 魔法
        /// </summary>
        MZ = 1,
        /// <summary>
        /// 暴击
        /// </summary>
        BJ = 3,
        /// <summary>
        /// 爆souting
        /// </summary>
        BS = 4,
        /// <summary>
        /// 物穿
        /// </summary>
        WC = 5,
        /// <summary>
        /// 火穿
        /// </summary>
        HC = 6,
        /// <summary>
        /// 雷穿
        /// </summary>
        LC = 7,
        /// <summary>
        /// 冰穿
        /// </summary>
        BC = 8,
        /// <summary>
        /// 毒穿
        /// </summary>
        DC = 9,
        /// <summary>
        /// 攻击加成
        /// </summary>
        GJJC = 10,
        /// <summary>
        /// 火伤加成
        /// </summary>
        HSJC = 11,
        /// <summary>
        /// 雷伤加成
        /// </summary>
        LSJC = 12,
        /// <summary>
        /// 冰伤加成
        /// </summary>
        BSJC = 13,
        /// <summary>
        /// 毒伤加成
        /// </summary>
        DSJC = 14,
        /// <summary>
        /// 生命
        /// </summary>
        SM = 15,
        /// <summary>
        /// 早期
        /// </summary>
        ZQ = 16,
        /// <summary>
        /// 耗蓝
        /// </summary>
        HD = 17,
        /// <summary>
        /// 生命加成
        /// </summary>
        SMJC = 18,
        /// <summary>
        /// 早期加成
        /// </summary>
        ZQJC = 19,
        /// <summary>
        /// 耗蓝加成
        /// </summary>
        HDJC = 20,
        /// <summary>
        /// 回击
        /// </summary>
        HJ = 21,
        /// <summary>
        /// 点卡率
        /// </summary>
        DBL = 22,
        /// <summary>
        /// 格挡率
        /// </summary>
        GDL = 23,
        /// <summary>
        /// 火伤减免
        /// </summary>
        HSJM = 24,
        /// <summary>
        /// 雷伤减免
        /// </summary>
        LSJM = 25,
        /// <summary>
        /// 冰伤减免
        /// </summary>
        BSJM = 26,
        /// <summary>
        /// 毒伤减免
        /// </summary>
        DSJM = 27,
        /// <summary>
        /// 物伤减免
        /// </summary>
        WSJM = 28,
        /// <summary>
        /// 控制减免
        /// </summary>
        KZJM = 29,
        /// <summary>
        /// 闪房加成
        /// </summary>
        SFJC = 30,
        /// <summary>
        /// 小队IRL加成
        /// </summary>
        XDSLJC = 31,
        /// <summary>
        /// 破格
        /// </summary>
        PG = 32,
        /// <summary>
        /// 速度
        /// </summary>
        Speed = 33,
        /// <summary>
        /// 技能速度
        /// </summary>
        SkillSpeed = 34,
        /// <summary>
        /// 冷却成功率
        /// </summary>
        LDCGL = 35,
        /// <summary>
        /// 蓝敲成功率
        /// </summary>
        LQCGL = 36,
        /// <summary>
        /// Members 37 to 40 carry no description; the CURRENT_ entries sit next to the SM, ZQ and
        /// HD attributes.
        /// </summary>
        YCJM = 37,
        CURRENT_SM = 38,
        CURRENT_ZQ = 39,
        CURRENT_HD = 40,
        /// <summary>
        /// 全技能加成
        /// </summary>
        SXGJJC=41,
        /// <summary>
        /// 圆伤害
        /// </summary>
        YSSH=42,
        /// <summary>
        /// 狼伤害
        /// </summary>
        LTSH=43,
        /// <summary>
        /// 马伤害
        /// </summary>
        MWSH=44,
        /// <summary>
        /// 转换伤害减免
        /// </summary>
        ZZSHJM=45,
        /// <summary>
        /// 无效率
        /// </summary>
        WXKX=46,
        /// <summary>
        /// 吐牌成功率
        /// </summary>
        TPCGL=47,
        /// <summary>
        /// 绿阻
        /// </summary>
        LZ = 48,
        /// <summary>
        /// 蓝阻
        /// </summary>
        DZ = 49,
        /// <summary>
        /// 白阻
        /// </summary>
        BZ = 50,
        /// <summary>
        /// 红阻
        /// </summary>
        HZ = 51,
        /// <summary>
        /// 早期阻
        /// </summary>
        ZZ = 52,
        /// <summary>
        /// 落牌成功率
        /// </summary>
        LSTPCGL = 53,
        /// <summary>
        /// 羽度
        /// </summary>
        YD = 54,
        /// <summary>
        /// 全属性
        /// </summary>
        QSX = 55,
        /// <summary>
        /// 转换伤害
        /// </summary>
        ZZSH = 56,
        /// <summary>
        /// 转换伤害白
        /// </summary>
        ZZSH_W = 57,
        /// <summary>
        /// 转换伤害绿
        /// </summary>
        ZZSH_L = 58,
        /// <summary>
        /// 转换伤害红
        /// </summary>
        ZZSH_H = 59,
        /// <summary>
        /// 转换伤害篮
        /// </summary>
        ZZSH_B = 60,
        /// <summary>
        /// 转换伤害黑
        /// </summary>
        ZZSH_D = 61,
        /// <summary>
        /// 基因伤害加成
        /// </summary>
        JNSHJC = 62,
        /// <summary>
        /// 基因伤害加成白阴影
        /// </summary>
        JNSHJC_W = 63,
        /// <summary>
        /// 基因伤害加成绿萝莉
        /// </summary>
        JNSHJC_L = 64,
        /// <summary>
        /// 基因伤害加成红红狐
        /// </summary>
        JNSHJC_H = 65,
        /// <summary>
        /// 基因伤害加成篮篮鱼
        /// </summary>
        JNSHJC_B = 66,
        /// <summary>
        /// 基因伤害加成黑蛋蛋
        /// </summary>
        JNSHJC_D = 67,
        /// <summary>
        /// 基因伤害加成爆手
        /// </summary>
        JNSHJC_BS = 68,
        /// <summary>
        /// 基因伤害加成暴击
        /// </summary>
        JNSHJC_BJ = 69,
        /// <summary>
        /// 基因伤害加成生命转非
        /// </summary>
        JNSHJC_SM_P = 70,
        /// <summary>
        /// 基因伤害加成早期转非
        /// </summary>
        JNSHJC_ZQ_P = 71,
        /// <summary>
        /// 基因伤害加成耗蓝转非
        /// </summary>
        JNSHJC_HD_P = 72,
        /// <summary>
        /// 基因加速减益百分比
        /// </summary>
        JNSJYC_P = 73,
        /// <summary>
        /// 基因加速减益值
        /// </summary>
        JNSJYC_V = 74,
        /// <summary>
        /// x 转 z 早期
        /// </summary>
        SH_Z_ZQ=75,
        /// <summary>
        /// x 转 z 生命
        /// </summary>
        SH_Z_SM = 76,
        /// <summary>
        /// x 转 z 耗蓝
        /// </summary>
        SH_Z_HD = 77,
        /// <summary>
        /// 技能
        /// </summary>
        JNCF = 78,
        /// <summary>
        /// 武神减抗
        /// </summary>
        WSJC = 79,
        /// <summary>
        /// 武神减抗生命
        /// </summary>
        SM_C = 80,
        /// <summary>
        /// 武神减抗早期
        /// </summary>
        ZQ_C = 81,
        /// <summary>
        /// 攻击伤病
        /// </summary>
        GJ_SJ = 82,
        /// <summary>
        /// Sentinel for an absent attribute, set well away from the real range.
        /// </summary>
        NONE = 999
    }

    /// <summary>
    /// 物品功能类型
    /// </summary>
    public enum ItemFunction
    {
        None,
        RecoverHP,
        RecoverMP,
        AddBuff,
        AddExp,
        AddMoney,
        AddItem,
        AddSkillPoint,
    }
}
