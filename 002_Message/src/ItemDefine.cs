using System;
using ProtoBuf;
using SkillBridge.Message;
//１文件使用效果说明：
//概率类（Probability）
//系数类（Coefficient）
//数量类（Quantity）
//添加buff 后缀带有 _Buff  BUFF_MAXMP_ZXS_Buff
//直接加数值属性 直接写属性名 ZYZJ 

[Serializable]
[ProtoContract]
public class ItemDefine
{
    /// <summary>
    /// 是否为处理后的道具
    /// </summary>
    public bool IsDeal;
    /// <summary>
    /// 物品ID
    /// </summary>
    [ProtoMember(1)]
    public int ID { get; set; }

    /// <summary>
    /// 兼容旧版本的物品ID 1.0.0 -> 1.1.0
    /// </summary>
    [ProtoMember(2)]
    public int OldID { get; set; }

    /// <summary>
    /// 名字
    /// </summary>
    [ProtoMember(3)]
    public string Name { get; set; }

    /// <summary>
    /// 类型
    /// </summary>
    [ProtoMember(4)]
    public ItemType Type { get; set; }
    /// <summary>
    /// 二级分类
    /// </summary>
    [ProtoMember(5)]
    public ItemSecondType SecondType { get; set; }

    /// <summary>
    /// 图标
    /// </summary>
    [ProtoMember(6)]
    public string Icon { get; set; }

    /// <summary>
    /// 等级
    /// </summary>
    [ProtoMember(7)]
    public int Level { get; set; }

    /// <summary>
    /// 等级名称
    /// </summary>
    [ProtoMember(8)]
    public string LevelName { get; set; }
    /// <summary>
    /// 描述
    /// </summary>
    [ProtoMember(9)]
    public string Description { get; set; }

    /// <summary>
    /// 职业限制
    /// </summary>
    [ProtoMember(10)]
    public CharacterClass LimitClass { get; set; }

    /// <summary>
    /// 品质
    /// </summary>
    [ProtoMember(11)]
    public ItemQuality Quality { get; set; }
    /// <summary>
    /// 是否可用
    /// </summary>
    [ProtoMember(12)]
    public bool CanUse { get; set; }
    /// <summary>
    /// 是否可合成
    /// </summary>
    [ProtoMember(13)]
    public bool IsCompound { get; set; }

    /// <summary>
    /// 配方ID (-1 则无法合成)
    /// </summary>
    [ProtoMember(14)]
    public int CompoundID { get; set; }

    /// <summary>
    /// 叠加上限
    /// </summary>
    [ProtoMember(15)]
    public int StackLimit { get; set; }

    /// <summary>
    /// 使用CD
    /// </summary>
    [ProtoMember(16)]
    public double UseCD { get; set; }
    /// <summary>
    /// 影响属性
    /// </summary>
    [ProtoMember(17)]
    public string Property { get; set; }

    /// <summary>
    /// 数值增益类型
    /// </summary>
    [ProtoMember(18)]
    public string NumberType { get; set; }

    /// <summary>
    /// 增益数值
    /// </summary>
    [ProtoMember(19)]
    public int AddNumber { get; set; }

    /// <summary>
    /// 价格
    /// </summary>
    [ProtoMember(20)]
    public int Price { get; set; }

    /// <summary>
    /// 出售价格
    /// </summary>
    [ProtoMember(21)]
    public int SellPrice { get; set; }
    /// <summary>
    /// 使用效果
    /// </summary>
    [ProtoMember(22)]
    public string Function { get; set; }
    /// <summary>
    /// 使用效果参数
    /// </summary>
    [ProtoMember(23)]
    public int Param { get; set; }
    /// <summary>
    /// 参数数组(逗号分割)
    /// </summary>
    [ProtoMember(24)]
    public string ParamArray { get; set; }
    /// <summary>
    /// 使用效果
    /// </summary>
    [ProtoMember(25)]
    public string Function1 { get; set; }
    /// <summary>
    /// 使用效果参数
    /// </summary>
    [ProtoMember(26)]
    public int Param1 { get; set; }
    /// <summary>
    /// 参数数组(逗号分割)
    /// </summary>
    [ProtoMember(27)]
    public string Param1Array { get; set; }
}
