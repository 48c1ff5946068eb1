/*
 * Holds one text record for protobuf-net: the content plus the submit-task dialog text.
 */
using ProtoBuf;

using System;
[Serializable]
[ProtoContract]
public class NewDailogAndTaskContentDefine
{
    [ProtoMember(1)]
    public int ID;
    [ProtoMember(2)]
    public string Content;
    [ProtoMember(3)]
    public string SubmitTaskDialogContent;
}
