using UnityEngine;

/// <summary>
/// UI类型
/// </summary>
public class UItype 
{
	/// <summary>
	/// 是否清空堆栈
	/// </summary>
	public bool IsClearStake = false;
	/// <summary>
	/// UI窗体
	/// </summary>
	public UIFormType UIForm_Types;
	/// <summary>
	/// UI窗体打开方式
	/// </summary>
	public UIFormShowMode UIForm_ShowModes;
	/// <summary>
	/// UI窗体显示类型
	/// </summary>
	public UIFormLucencyType UIForm_LucencyTypes;
}
