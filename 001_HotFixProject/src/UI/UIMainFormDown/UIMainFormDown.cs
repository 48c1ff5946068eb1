using SkillBridge.Message;
using System.Collections.Generic;
using UnityEngine;

namespace HotFix_Project.UI.UIMainFormDown
{
    /// <summary>
    /// Lower panel of the main window: one entry per NPC, item, monster and altar of the selected
    /// map block, each a clone of the hidden "ItemPrefab" child placed beside it.
    /// </summary>
    public class UIMainFormDown : Singleton<UIMainFormDown>
    {
        public GameObject UIGameObject;

        private GameObject ItemPrefab;

        private List<UIMainFormDownItem> uiMainFormDownItems = new List<UIMainFormDownItem>();

        public void Init(GameObject uiGameObject)
        {
            UIGameObject = uiGameObject;
            ItemPrefab = MyHelpClass.GetChildGameObject(UIGameObject, "ItemPrefab");
            ItemPrefab.SetActive(false);
        }

        /// <summary>
        /// 清除所有条目
        /// </summary>
        public void Clear()
        {
            foreach (var item in uiMainFormDownItems)
                item.Clear();
            uiMainFormDownItems.Clear();
        }

        /// <summary>
        /// Adds entries in the order NPCs, items, monsters, then the altar if there is one; call
        /// Clear first to drop the previous block's entries.
        /// </summary>
        public void SetData(List<NpcDefine> npcDefines, List<ItemDefine> itemDefines, List<NMapMonsterInfo> monsterInfos, AltarDenfine altarDenfine)
        {
            foreach (var npcDefine in npcDefines)
                CreateItem().SetNpc(npcDefine);
            foreach (var itemDefine in itemDefines)
                CreateItem().SetItem(itemDefine);
            foreach (var monsterInfo in monsterInfos)
                CreateItem().SetMonster(monsterInfo);
            if (altarDenfine != null)
                CreateItem().SetAltar(altarDenfine);
        }

        private UIMainFormDownItem CreateItem()
        {
            GameObject go = GameObject.Instantiate(ItemPrefab, ItemPrefab.transform.parent, false);
            UIMainFormDownItem item = new UIMainFormDownItem();
            item.Init(go);
            uiMainFormDownItems.Add(item);
            return item;
        }
    }
}
