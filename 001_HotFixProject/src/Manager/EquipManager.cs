/*
 * Tracks the character's equipped items as Item objects. Init builds the list from the server's
 * equipment and registers OnEquipNotify for Equip status changes. In those updates, a Value of 1
 * equips and any other value unequips. UIEquipRefresh fires after each change that alters the
 * list.
 */
using HotFix_Project.Model;
using SkillBridge.Message;
using System;
using System.Linq;
using System.Collections.Generic;
using HotFix_Project.Services;

namespace HotFix_Project.Manager
{
    public class EquipManager : Singleton<EquipManager>
    {
        public List<Item> equippedItems = new List<Item>();
        public Action UIEquipRefresh;

        public void Init(List<NCharacterEquip> nCharacterEquips)
        {
            equippedItems.Clear();
            foreach (var ne in nCharacterEquips)
            {
                Item item = new Item(ne);
                equippedItems.Add(item);
            }
            //  放在负责装备物品的Manager 
            StatusService.Instance.RegisterStatusNotify(StatusType.Equip, OnEquipNotify);
        }

        private bool OnEquipNotify(NStatue status)
        { 
            if (status.Action == StatusAction.Update)
            {
                if (status.Value == 1)
                    EquipItem(status.Dfid, status.defineId);
                else
                    UnEquipItem(status.Dfid, status.defineId);
            }
            return true;
        }

        public void EquipItem(string itemDfid,int itemDefineId)
        {
            // The part is read from the item's EquipDefine in ItemManager.Items, so itemDfid must
            // already be stored there, because the dictionary indexer throws otherwise. The first
            // equipped item found on that part is replaced by a new Item with count 1.
            var equipped = equippedItems.Where(e => e.EquipDefine.Part == ItemManager.Instance.Items[itemDfid].EquipDefine.Part).FirstOrDefault();//获取已装备的装备 (Item)
            if (equipped != null)
                equippedItems.Remove(equipped);
            Item item = new Item(itemDfid, itemDefineId, 1, null);
            equippedItems.Add(item);
            if (UIEquipRefresh != null)
                UIEquipRefresh();
        }

        public void UnEquipItem(string itemDfid, int itemDefineId)
        {
            // Matches on ItemDfid only. An unknown id returns without raising UIEquipRefresh.
            var equipped = equippedItems.Where(equippedItem => equippedItem.ItemDfid == itemDfid).FirstOrDefault();
            if (equipped == null)
                return;
            equippedItems.Remove(equipped);
            if (UIEquipRefresh != null)
                UIEquipRefresh();
        }
    }
}
