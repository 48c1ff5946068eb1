/*
 * A protobuf-net talent record: the affix it affects, a display name, icon and text, an integer
 * Type and an integer Number.
 */
using System;
using ProtoBuf;

//类型 0/1/2/3 HP ATK DEF Level
[Serializable]
[ProtoContract]
public class TalentDefine
{
    [ProtoMember(1)]
    public int ID;
    [ProtoMember(2)]
    public string AffixType;
    [ProtoMember(3)]
    public string Name;
    [ProtoMember(4)]
    public string Icon;
    [ProtoMember(5)]
    public string Description;
    [ProtoMember(6)]
    public int Type;
    [ProtoMember(7)]
    public int Number;
}
