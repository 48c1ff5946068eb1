/*
 * A protobuf-net transfer record listing its map ids in AllMapID, plus a point and map name as
 * strings.
 */
using ProtoBuf;
using SkillBridge.Message;
using System;
[Serializable]
[ProtoContract]
public class MapTransferDefine
{
    [ProtoMember(1)]
    public int ID;
    [ProtoMember(2)]
    public string Name;
    [ProtoMember(3)]
    public string AllMapID;
    [ProtoMember(4)]
    public string Point;
    [ProtoMember(5)]
    public string MapName;
}
