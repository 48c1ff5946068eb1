/*
 * Describes one achievement for protobuf-net: its type, icon and text, a target kind, target id
 * and count to reach, and the points awarded.
 */
using ProtoBuf;
using SkillBridge.Message;
using System;

[Serializable]
[ProtoContract]
public class AchievementDefine
{
    [ProtoMember(1)]
    public int ID;

    [ProtoMember(2)]
    public AchiveType AchiveType;

    [ProtoMember(3)]
    public string Icon;

    [ProtoMember(4)]
    public string Name;

    [ProtoMember(5)]
    public string Description;

    [ProtoMember(6)]
    public AchiveTargetType TargetType;

    [ProtoMember(7)]
    public int TargetId;

    [ProtoMember(8)]
    public int TargetNumber;

    [ProtoMember(9)]
    public int AwardPoint;
}
