/*
 * A generic protobuf-net record pairing an ID and description with a number and a format string.
 */
using System;
using ProtoBuf;

[Serializable]
[ProtoContract]
public class CommonDefine
{
    [ProtoMember(1)]
    public int ID;             
    [ProtoMember(2)]
    public string Description;
    [ProtoMember(3)]
    public double Number;
    [ProtoMember(4)]
    public string OtherFormats;
}
