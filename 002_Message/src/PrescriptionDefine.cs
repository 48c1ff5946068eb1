/*
 * Describes a recipe for protobuf-net: five ingredient slots held as strings, the item define id
 * it produces, and a Percentage string.
 */
using ProtoBuf;
using System;

[Serializable]
[ProtoContract]
public class PrescriptionDefine
{
    [ProtoMember(1)]
    public int ID;

    [ProtoMember(2)]
    public string Name;

    [ProtoMember(3)]
    public string ItemIDAndNumber1;

    [ProtoMember(4)]
    public string ItemIDAndNumber2;

    [ProtoMember(5)]
    public string ItemIDAndNumber3;

    [ProtoMember(6)]
    public string ItemIDAndNumber4;

    [ProtoMember(7)]
    public string ItemIDAndNumber5;

    [ProtoMember(8)]
    public int GetItemDefineID;
    [ProtoMember(9)]
    public string Percentage;
}
