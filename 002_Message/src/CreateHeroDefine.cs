using System;
using ProtoBuf;

/// <summary>
/// Properties rather than fields, but tags still fix the stored layout; Sex and Profession are
/// plain ints using the codes listed.
/// </summary>
[Serializable]
[ProtoContract]

public class CreateHeroDefine
{
    /// <summary>
    /// ID 
    /// </summary>
    [ProtoMember(1)]
    public int ID { get; set; }

    /// <summary>
    /// 性别（0-男，1-女）
    /// </summary>
    [ProtoMember(2)]
    public int Sex { get; set; }

    /// <summary>
    /// 职业（4-战士，5-法师，6-射击手，9-刺客）
    /// </summary>
    [ProtoMember(3)]
    public int Profession { get; set; }

    /// <summary>
    /// 角色立绘
    /// </summary>
    [ProtoMember(4)]
    public string Icon { get; set; }

    /// <summary>
    /// 描述
    /// </summary>
    [ProtoMember(5)]
    public string Describe { get; set; }
}
