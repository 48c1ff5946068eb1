/*
 * Plain data for one map block: IDs, a position string, icon, depth, NPC and item ID lists, and
 * transfer fields.
 */
using System.Collections.Generic;

public class MapBlockInfo
{
    public int ID;
    public string Pos;
    
    public string Icon;

    public int Depth;
    public List<int> Npcs = new List<int>();
    public List<int> Items = new List<int>();
    public bool IsTransfer;//是否是传送阵
    public int TransferMapDefineId;//传送阵地图的DefineID
    public int TransferMapBlockId;//传送阵地图的blockID
    public bool IsGlobalTransfer;//是否是上下陆地传送阵
}
