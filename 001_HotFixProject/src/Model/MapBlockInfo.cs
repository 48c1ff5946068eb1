/*
 * Data for one block of a map: its id, position and icon strings, the NPC and item ids placed on
 * it, and a depth. The transfer targets apply when IsTransfer or IsGlobalTransfer is set.
 */
using System.Collections.Generic;

namespace HotFix_Project.Model
{
    public class MapBlockInfo
    {
        public int ID;

        public string Pos;

        public string Icon;

        public List<int> Npcs = new List<int>();

        public List<int> Items = new List<int>();

        public int Depth;

        //是否为传送点
        public bool IsTransfer = false;

        //若为传送点,下一地图的id
        public int TransferMapDefineId;

        //是否为全局小地图的传送点
        public bool IsGlobalTransfer = false;

        //传送点，传到对应地域id
        public int TransferMapBlockId;

        public MapBlockInfo()
        {
        }
    }
}
