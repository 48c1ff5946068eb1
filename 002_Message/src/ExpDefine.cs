using System;
using ProtoBuf;
using SkillBridge.Message;

/// <summary>
/// Tags 1 to 8 fix the stored layout.
/// </summary>
[Serializable]
[ProtoContract]
public class ExpDefine
{
    [ProtoMember(1)]
    public int ID;
    /// <summary>
    /// 等级
    /// </summary>
    [ProtoMember(2)]
    public int Level;

    /// <summary>
    /// 类型
    /// </summary>
    [ProtoMember(3)]
    public LevelType LevelType;
    /// <summary>
    /// 名称
    /// </summary>
    [ProtoMember(4)]
    public string LevelName;
    /// <summary>
    /// 升级所需经验
    /// </summary>
    [ProtoMember(5)]
    public long Exp;

    /// <summary>
    /// 是否需要突破
    /// </summary>
    [ProtoMember(6)]
    public bool IsBreach;

    /// <summary>
    /// 等级百分比类型（1-他人可见，2-角色属性展示）
    /// </summary>
    [ProtoMember(7)]
    public int LevelPercent;

    /// <summary>
    /// 组合等级和境界
    /// </summary>
    [ProtoMember(8)]
    public int LevelAndDower;
}
