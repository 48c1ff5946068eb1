/*
 * Describes one NPC for protobuf-net: its type, name, race, class and gender, level and level
 * name, icon and dialog. It also holds a run of integer fields named by short codes, with ZZSHJM a
 * double, followed by experience, two bag values and its skill ids as one string.
 */
using System;
using ProtoBuf;
using SkillBridge.Message;

[Serializable]
[ProtoContract]
public  class NpcDefine
{
    /// <summary>
    /// ProtoMember numbers are the wire tags; renumbering one makes data written under the old
    /// numbers land in the wrong field.
    /// </summary>
    [ProtoMember(1)]
    public int ID;
    /// <summary>
    /// Npc类型
    /// </summary>
    [ProtoMember(2)]
    public NpcType NpcType;
    [ProtoMember(3)]
    public string Name;
    [ProtoMember(4)]
    public Race Race;
    [ProtoMember(5)]
    public CharacterClass CharacterClass;
    [ProtoMember(6)]
    public Gender Gender;
    [ProtoMember(7)]
    public int Level;
    [ProtoMember(8)]
    public string LevelName;
    [ProtoMember(9)]
    public string Icon;
    [ProtoMember(10)]
    public string Dialog;
    [ProtoMember(11)]
    public int SM;
    [ProtoMember(12)]
    public int ZQ;
    [ProtoMember(13)]
    public int GJ;
    [ProtoMember(14)]
    public int HJ;
    [ProtoMember(15)]
    public int BJ;
    [ProtoMember(16)]
    public int DBL;
    [ProtoMember(17)]
    public int MZ;
    [ProtoMember(18)]
    public int Speed;
    [ProtoMember(19)]
    public int WXKX;
    [ProtoMember(20)]
    public double ZZSHJM;
    [ProtoMember(21)]
    public int Exp;
    [ProtoMember(22)]
    public int TaskBag;
    [ProtoMember(23)]
    public int Bag;
    [ProtoMember(24)]
    public string SkillIDs;
}
