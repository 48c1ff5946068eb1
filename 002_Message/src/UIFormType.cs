/// <summary>
/// UI窗体类型: 决定窗体放在画布的哪一层
/// </summary>
public enum UIFormType
{
	//普通窗体
	Normal,
	//固定窗体
	Fixed,
	//弹出窗体
	PopUp
}

/// <summary>
/// UI窗体显示方式
/// </summary>
public enum UIFormShowMode
{
	//普通
	Normal
}

/// <summary>
/// UI窗体透明度类型
/// </summary>
public enum UIFormLucencyType
{
	//完全透明，不能穿透
	Lucency,
	//半透明，不能穿透
	Translucency,
	//低透明，不能穿透
	ImPenetrable,
	//可以穿透
	Penetrable
}
