/*
 * Holds one quest record for protobuf-net. It names the NPCs that give and take the quest and
 * links the chain through PreTaskId and NextTaskId. It also sets the target and required count,
 * the dialog references, and the experience, money and item rewards.
 */
using ProtoBuf;
using SkillBridge.Message;

using System;
[Serializable]
[ProtoContract]
public class TaskDefine
{
    [ProtoMember(1)]
    public int ID;
    [ProtoMember(2)]
    public string Name;
    [ProtoMember(3)]
    public string Discription;
    [ProtoMember(4)]
    public int LevelLimit;
    [ProtoMember(5)]
    public int AcceptNpc;
    [ProtoMember(6)]
    public int SubmitNpc;
    [ProtoMember(7)]
    public int PreTaskId;
    [ProtoMember(8)]
    public int NextTaskId;
    [ProtoMember(9)]
    public TaskGroup TaskGroup;
    [ProtoMember(10)]
    public TaskType TaskType;
    [ProtoMember(11)]
    public string SubTasks;
    [ProtoMember(12)]
    public TaskTargetType TaskTargetType;
    [ProtoMember(13)]
    public int TaskTargetID;
    /// <summary>
    /// An int here but a string in NewTaskDenfine, so the two task formats do not match field for
    /// field.
    /// </summary>
    [ProtoMember(14)]
    public int TaskTargetNumber;
    [ProtoMember(15)]
    public bool IsTaskItemInCureentMap;
    [ProtoMember(16)]
    public int AcceptTaskDialog;
    /// <summary>
    /// A string, while AcceptTaskDialog above is an int, so the two dialog fields are not read the
    /// same way.
    /// </summary>
    [ProtoMember(17)]
    public string SubmitTaskDialog;
    [ProtoMember(18)]
    public string DialogTaskStart;
    [ProtoMember(19)]
    public string DialogTaskRefuse;
    [ProtoMember(20)]
    public int TaskRewardEXP;
    [ProtoMember(21)]
    public int TaskRewardMoney;
    [ProtoMember(22)]
    public string TaskRewardItems;
    [ProtoMember(23)]
    public bool SubmitNeedFindNpc;
}
