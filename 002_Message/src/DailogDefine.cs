/*
 * Describes one dialog line for protobuf-net: the speaker name and text, plus an IsFrontAside flag
 * with its own icon and content fields.
 */
using ProtoBuf;
using System;

[Serializable]
[ProtoContract]
public class DailogDefine
{
    [ProtoMember(1)]
    public int ID;

    [ProtoMember(2)]
    public string NcpName;

    [ProtoMember(3)]
    public string Content;

    [ProtoMember(4)]
    public bool IsFrontAside;

    [ProtoMember(5)]
    public string FrontAsideIcon;

    [ProtoMember(6)]
    public string FrontAsideContent;
}
