/*
 * Builds a client item from bag, warehouse, equipped, talent or prescription data and attaches
 * whichever static defines match its define id. Every constructor funnels into the main one, and
 * the non-bag ones fix the count at 1 and pass no metadata. When metadata is missing it is
 * borrowed from the entry with the same ItemDfid in ItemManager.Instance.Items. That manager
 * therefore needs to be filled before such items are built.
 */
using SkillBridge.Message;

namespace HotFix_Project.Model
{
    public class Item
    {
        public NItemMetadata NItemMetadata;//物品元数据
        public string ItemDfid;   
        public int ItemDefineId;
        public int Count;



        /// <summary>
        /// Each define below stays null when its table has no entry, so callers test for null to
        /// learn which kinds the item belongs to.
        /// </summary>
        public ItemDefine ItemDefine;
        public EquipDefine EquipDefine;
        public TalentDefine TalentDefine;
        public PrescriptionDefine PrescriptionDefine;
        public FuZhouDefine FuZhouDefine;


        //从背包和仓库中拿到物品
        public Item(NItemInfo item) : this(item.ItemDfid, item.itemDefineId, item.Count, item.nItemMetadata)
        {

        }
        //装备中
        public Item(NCharacterEquip equip) : this(equip.ItemDfid, equip.ItemDefineId, 1, null)
        {
        }
        //功法
        public Item(NCharacterTalent talent) : this(talent.ItemDfid, talent.ItemDefineId, 1, null)
        {

        }
        //丹方
        public Item(NCharacterPrescription prescription) : this(prescription.itemDfid, prescription.itemDefineId, 1, null)
        {

        }

        //NItemMetadata为空的情况 1.服务器发来的核心数据中没有包含（堆叠的物品） 2.直接用dfId实例化（NPC买卖,副本掉落,服务器数据传来为空的时候实例化）->只用于显示，无法被使用
        public Item(string itemDfid, int itemDefineId, int count = 1,NItemMetadata nItemMetadata = null)
        {
            ItemDfid = itemDfid;
            ItemDefineId = itemDefineId;
            Count = count;

            if (nItemMetadata == null)
            {
                //如果服务器发来的不是数据中不包含NItemMetadata 就从ItemDfid中取得
                //可能没背包有这个Id的装备，核心数据包里包含这个id的数据就拿出来
                //备用措施，没有就从核心列表里拿数据
                Item backupItem = null;
                // An id absent from ItemManager, or present without metadata, leaves NItemMetadata
                // null here.
                Manager.ItemManager.Instance.Items.TryGetValue(itemDfid, out backupItem);
                if (backupItem != null && backupItem.NItemMetadata != null)
                {
                    NItemMetadata = backupItem.NItemMetadata;
                }
            }
            else
            {
                NItemMetadata = nItemMetadata;
            }
            //静态配置表中的id等于EquipDfId
            DataManager.Instance.ItemDefines.TryGetValue(ItemDefineId, out ItemDefine);
            // Equip and talent tables are keyed by the same define id as ItemDefines, so one item
            // can match several tables.
            DataManager.Instance.EquipDefines.TryGetValue(ItemDefineId, out this.EquipDefine);
            DataManager.Instance.TalentDefines.TryGetValue(ItemDefineId, out this.TalentDefine);
            if (ItemDefine != null && ItemDefine.SecondType == ItemSecondType.Prescription)
            {
                // Prescription defines are keyed by the item's CompoundID, not its own id, and are
                // looked up only for second type Prescription; the FuZhou lookup below runs only
                // for type AI and uses ItemDefine.ID.
                DataManager.Instance.PrescriptionDefines.TryGetValue(ItemDefine.CompoundID, out this.PrescriptionDefine);
            }
            if (ItemDefine != null && ItemDefine.SecondType == ItemSecondType.AI)
            {
                DataManager.Instance.FuZhouDefine.TryGetValue(ItemDefine.ID, out this.FuZhouDefine);
            }

        }
        /// <summary>
        /// 用于刷新公式中的物品id，用于挂载点中id没有改变，就不需要刷新
        /// </summary>
        /// <param name="count"></param>
        /// <param name="nItemMetadata"></param>
        public void UpdateItem(int count, NItemMetadata nItemMetadata = null)
        {
            // Unlike the constructor, a failed fallback here keeps the metadata the item already
            // had, and the defines are not looked up again.
            Count = count;
            if (nItemMetadata == null)
            {
                //如果服务器发来的不是数据中不包含NItemMetadata 就从ItemDfid中取得
                //可能没背包有这个Id的装备，核心数据包里包含这个id的数据就拿出来
                //备用措施，没有就从核心列表里拿数据
                Item backupItem = null;
                Manager.ItemManager.Instance.Items.TryGetValue(ItemDfid, out backupItem);
                if (backupItem != null && backupItem.NItemMetadata != null)
                {
                    NItemMetadata = backupItem.NItemMetadata;
                }
            }
            else
            {
                NItemMetadata = nItemMetadata;
            }

        }
    }

}
