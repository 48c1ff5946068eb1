/*
 * Describes one chapter task for protobuf-net: name and chapter, predecessor and successor task
 * ids, a content id, target and condition kinds, and reward experience and items.
 */
using System;
using ProtoBuf;
using SkillBridge.Message;
[Serializable]
[ProtoContract]
public class NewTaskDenfine
{
    [ProtoMember(1)]
    public int ID;
    [ProtoMember(2)]
    public string Chapter;
    [ProtoMember(3)]
    public string TaskName;
    [ProtoMember(4)]
    public int AllPreTaskId;
    [ProtoMember(5)]
    public int AllPostTaskId;
    [ProtoMember(6)]
    public int TaskContentID;
    [ProtoMember(7)]
    public TaskGroup TaskGroup;
    [ProtoMember(8)]
    public TaskTargetType TaskTargetType;
    [ProtoMember(9)]
    public int TaskTargetID;
    [ProtoMember(10)]
    public TaskConditionType TaskConditionType;
    [ProtoMember(11)]
    public bool IsTaskItemInCureentMap;
    /// <summary>
    /// Stored as a string, unlike the integer TaskTargetNumber in TaskDefine.
    /// </summary>
    [ProtoMember(12)]
    public string TaskTargetNumber;
    [ProtoMember(13)]
    public int SubmitTaskDialogID;
    [ProtoMember(14)]
    public int TaskRewardEXP;
    [ProtoMember(15)]
    public string TaskRewardItems;
}
