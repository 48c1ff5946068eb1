using UnityEngine;

/// <summary>
/// Shared constants. SYS_PATH_CANVAS is a path under a Resources folder.
/// </summary>
public class SysDeFien : MonoBehaviour
{
	/// <summary>
	/// 标签名称
	/// </summary>
	public const string SYS_TAG_CANVAS = "gen";
	/// <summary>
	/// Resources路径文件夹
	/// </summary>
	public const string SYS_PATH_CANVAS = "Prefabs/UIFormPrefabs/Canvas";
	/// <summary>
	/// 脚本加载
	/// </summary>
	public const string SYS_PATH_Script = "_Script";
}
