/*
 * A protobuf-net record holding a notice's ID and its content text.
 */
using System;
using ProtoBuf;
[Serializable]
[ProtoContract]
public class NoticeDefine
{
    [ProtoMember(1)]
    public int ID;
    [ProtoMember(2)]
    public string Content;
}
