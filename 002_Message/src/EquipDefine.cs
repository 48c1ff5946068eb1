using System;
using ProtoBuf;
using SkillBridge.Message;
/// <summary>
/// Tags 1 to 3 must match the stored table data.
/// </summary>
[Serializable]
[ProtoContract]
public class EquipDefine
{
    /// <summary>
    /// 装备Id
    /// </summary>
    [ProtoMember(1)]
    public int ID;
    /// <summary>
    /// 穿戴位置
    /// </summary>
    [ProtoMember(2)]
    public EquipPart Part;
    /// <summary>
    /// 装备词缀
    /// </summary>
    [ProtoMember(3)]
    public string CiZhuiID;
}
