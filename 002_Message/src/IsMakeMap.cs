/// <summary>
/// 是否制作地图 (MapMng's Inspector setting; nothing reads a member of it)
/// </summary>
public enum IsMakeMap
{
}
