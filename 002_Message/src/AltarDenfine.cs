/*
 * Describes an altar for protobuf-net, with its enemy, drop and strength settings kept as strings
 * rather than typed fields. Reordering fields is harmless, but renumbering a ProtoMember breaks
 * data written earlier.
 */
using System;
using ProtoBuf;
using SkillBridge.Message;
[Serializable]
[ProtoContract]
public class AltarDenfine
{
    [ProtoMember(1)]
    public int ID;
    [ProtoMember(2)]
    public int Level;
    [ProtoMember(3)]
    public string Name;
    [ProtoMember(4)]
    public string Icon;
    [ProtoMember(5)]
   /// <summary>
   /// 祭坛标识数
   /// </summary>
    public int Number;
    [ProtoMember(6)]
    public string EnemyNumber;
    [ProtoMember(7)]
    public string EquipmentDrop;

    [ProtoMember(8)]
    public string Enemy;
    [ProtoMember(9)]
    public string EnemyPerfixName;
    [ProtoMember(10)]
    public string AltarDropOut;
    [ProtoMember(11)]
    public string EnemyStrength;
}
