/*
 * Plain data holder for one bag entry: its instance id, its define id and the stacked count, with
 * no lookups or checks.
 */
namespace HotFix_Project.Model
{
    public class BagItem
    {
        public string ItemDfid;  
        public int ItemDefineId;

        public int Count;

        public BagItem()
        {
        }

        public BagItem(string itemDfid, int itemDefineId, int count)
        {
            ItemDfid = itemDfid;
            ItemDefineId = itemDefineId;
            Count = count;
        }
    }
}
