/*
 * Describes a buff for protobuf-net: display text and icon, an Overlay count, the affix it
 * changes, a base Number with a per-level bonus, a percentage flag, and period and duration
 * timing.
 */
using System;
using ProtoBuf;
using SkillBridge.Message;

[Serializable]
[ProtoContract]
public class BuffDefine
{
    [ProtoMember(1)]
    public int ID;

    [ProtoMember(2)]
    public string Name;

    [ProtoMember(3)]
    public string Icon;

    [ProtoMember(4)]
    public string Description;

    [ProtoMember(5)]
    public int Overlay;

    [ProtoMember(6)]
    public string AffixType;

    [ProtoMember(7)]
    public bool IsPercent;

    [ProtoMember(8)]
    public double Number;

    [ProtoMember(9)]
    public double LevelBonusNumber;

    [ProtoMember(10)]
    public BuffPeriodType PeriodType;

    [ProtoMember(11)]
    public double Period;

    [ProtoMember(12)]
    public double Duration;
}
