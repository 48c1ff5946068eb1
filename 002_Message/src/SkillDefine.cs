using ProtoBuf;
using System;
using SkillBridge.Message;

/// <summary>
/// SkillType 主动技能和被动技能的类型
/// PreSkillID 前置技能ID
/// ProficiencyLimit 熟练度上限
/// ProficiencyNumber 熟练度获得数量
/// HurtType 伤害类型
/// Number 伤害
/// IsActive 是否主动技能
/// ActiveState 被动技能状态
/// SkillTarget 可作用目标
/// TargetNumber 目标数量
/// CoolingTime 冷却时间
/// AnimationTime 动画时间
/// CostAffixType 消耗词缀属性类型(空则是消耗蓝量)
/// CostAffixNumber 消耗词缀数值
/// ProficiencyCostAffixNumber 提升熟练度所需魂语
/// </summary>
[Serializable]
[ProtoContract]
public class SkillDefine
{
    /// <summary>
    /// Tags 1 to 22 fix the stored layout of the skill table. Renumbering or reusing a tag misreads
    /// existing rows, so any new field takes 23 or above.
    /// </summary>
    [ProtoMember(1)]
    public int ID;
    [ProtoMember(2)]
    public int Level;
    [ProtoMember(3)]
    public string Name;
    [ProtoMember(4)]
    public string Icon;
    [ProtoMember(5)]
    public string Description;
    [ProtoMember(6)]
    public int PreSkillID;
    [ProtoMember(7)]
    public int NextSkillID;
    [ProtoMember(8)]
    public int ProficiencyLimit;
    [ProtoMember(9)]
    public double ProficiencyNumber;
    [ProtoMember(10)]
    public SkillType SkillType;
    [ProtoMember(11)]
    public HurtType HurtType;
    [ProtoMember(12)]
    public double Number;
    [ProtoMember(13)]
    public bool IsActive;
    [ProtoMember(14)]
    public int ActiveState;
    [ProtoMember(15)]
    public SkillTarget SkillTarget;
    [ProtoMember(16)]
    public int TargetNumber;
    [ProtoMember(17)]
    public double CoolingTime;
    [ProtoMember(18)]
    public double AnimationTime;
    [ProtoMember(19)]
    public string CostAffixType;
    [ProtoMember(20)]
    public int CostAffixNumber;
    [ProtoMember(21)]
    public int ProficiencyCostAffixNumber;
    [ProtoMember(22)]
    public string SkillBuffs;
}
