/*
 * Describes one affix for protobuf-net: a string affix type, name and text, a level string, an
 * integer category, and a value with its allowed range.
 */
using ProtoBuf;
using System;

[Serializable]
[ProtoContract]
public class AffixDefine
{
    [ProtoMember(1)]
    public int ID;

    [ProtoMember(2)]
    public string AffixType;

    [ProtoMember(3)]
    public string Name;

    [ProtoMember(4)]
    public string Description;

    [ProtoMember(5)]
    public string AffixLevel;

    [ProtoMember(6)]
    /// <summary>
    ///(0 / 1 / 2 / 3)掉落掉落相关/经验相关/金币相关/魂语相关词缀
    /// </summary>
    public int Type;

    [ProtoMember(7)]
    ///<summary>
    /// 如果属性为未鉴定时，值为0
    ///</summary>
    public double Number;

    [ProtoMember(8)]
    ///<summary>
    /// 取值范围最小值
    ///</summary>
    public double ScopeMin;

    [ProtoMember(9)]
    ///<summary>
    /// 取值范围最大值
    ///</summary>
    public double ScopeMax;
}
