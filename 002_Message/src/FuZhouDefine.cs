using ProtoBuf;
using System;
using SkillBridge.Message;
/// <summary>
/// Three condition/effect groups share one pattern of seven fields, with tags 8 to 14, 15 to 21 and
/// 22 to 28. A fourth group would continue at 29, and existing tags must not move.
/// </summary>
[Serializable]
[ProtoContract]
public class FuZhouDefine
{
    /// <summary>
    /// 符咒ID
    /// </summary>
    [ProtoMember(1)]
    public int ID;
    /// <summary>
    /// 名称
    /// </summary>
    [ProtoMember(2)]
    public string Name;
    /// <summary>
    /// 符咒互斥项ID
    /// </summary>
    [ProtoMember(3)]
    public int MutexID;
    /// <summary>
    /// 符咒类别
    /// </summary>
    [ProtoMember(4)]
    public FuZhouType FuZhouType;

    /// <summary>
    /// 等级限制
    /// </summary>
    [ProtoMember(5)]
    public int LevelLimit;
    /// <summary>
    /// 描述
    /// </summary>
    [ProtoMember(6)]
    public string Description;
    /// <summary>
    /// 洗炼所需紫契
    /// </summary>
    [ProtoMember(7)]
    public double ZQExpend;

    /// <summary>
    /// 条件1
    /// </summary>
    [ProtoMember(8)]
    public string Condition1Type;
    /// <summary>
    /// 数值
    /// </summary>
    [ProtoMember(9)]
    public double Condition1Value;
    /// <summary>
    /// 洗练叠加
    /// </summary>
    [ProtoMember(10)]
    public double Condition1ValueAddtion;
    /// <summary>
    /// 效果1
    /// </summary>
    [ProtoMember(11)]
    public string Effect1Type;
    /// <summary>
    /// 数值
    /// </summary>
    [ProtoMember(12)]
    public double Effect1Value;
    /// <summary>
    /// 洗练叠加
    /// </summary>
    [ProtoMember(13)]
    public double Effect1ValueAddtion;
    /// <summary>
    /// 洗练给定
    /// </summary>
    [ProtoMember(14)]
    public double Effect1BuffValue;

    /// <summary>
    /// 条件2
    /// </summary>
    [ProtoMember(15)]
    public string Condition2Type;
    /// <summary>
    /// 数值
    /// </summary>
    [ProtoMember(16)]
    public double Condition2Value;
    /// <summary>
    /// 洗练叠加
    /// </summary>
    [ProtoMember(17)]
    public double Condition2ValueAddtion;
    /// <summary>
    /// 效果2
    /// </summary>
    [ProtoMember(18)]
    public string Effect2Type;
    /// <summary>
    /// 数值
    /// </summary>
    [ProtoMember(19)]
    public double Effect2Value;
    /// <summary>
    /// 洗练叠加
    /// </summary>
    [ProtoMember(20)]
    public double Effect2ValueAddtion;
    /// <summary>
    /// 洗练给定
    /// </summary>
    [ProtoMember(21)]
    public double Effect2BuffValue;

    /// <summary>
    /// 条件3
    /// </summary>
    [ProtoMember(22)]
    public string Condition3Type;
    /// <summary>
    /// 数值
    /// </summary>
    [ProtoMember(23)]
    public double Condition3Value;
    /// <summary>
    /// 洗练叠加
    /// </summary>
    [ProtoMember(24)]
    public double Condition3ValueAddtion;
    /// <summary>
    /// 效果3
    /// </summary>
    [ProtoMember(25)]
    public string Effect3Type;
    /// <summary>
    /// 数值
    /// </summary>
    [ProtoMember(26)]
    public double Effect3Value;
    /// <summary>
    /// 洗练叠加
    /// </summary>
    [ProtoMember(27)]
    public double Effect3ValueAddtion;
    /// <summary>
    /// 洗练给定
    /// </summary>
    [ProtoMember(28)]
    public double Effect3BuffValue;
}
