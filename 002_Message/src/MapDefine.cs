/*
 * Describes a map for protobuf-net: name and level, altar settings, a string Percent field,
 * minimum and maximum monster counts, a MapType and content text.
 */
using System;
using ProtoBuf;
using SkillBridge.Message;
[Serializable]
[ProtoContract]
public class MapDefine
{
    [ProtoMember(1)]
    public int ID;
    [ProtoMember(2)]
    public string Name;
    [ProtoMember(3)]
    public int Level;
    [ProtoMember(4)]
    public int AltarPercent;
    [ProtoMember(5)]
    public int Altar;
    [ProtoMember(6)]
    public string Percent;
    [ProtoMember(7)]
    public int MinMonsterNumber;
    [ProtoMember(8)]
    public int MaxMonsterNumber;
    [ProtoMember(9)]
    public MapType MapType;
    [ProtoMember(10)]
    public string Content;
}
