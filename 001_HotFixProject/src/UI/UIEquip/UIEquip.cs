/*
 * Drives a character equipment panel with eight slots. Init finds a child for each key of
 * uiObjNameMapEquipParts and wraps it in a UIEquipItem keyed by equip part. Init also subscribes
 * RefreshUI to EquipManager's refresh event. RefreshUI empties every slot, then fills one slot per
 * equipped item by the item's part, so a slot left empty means nothing is worn there.
 */
using HotFix_Project.Manager;
using HotFix_Project.Model;
using SkillBridge.Message;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace HotFix_Project.UI.UIEquip
{
    public class UIEquip : Singleton<UIEquip>
    {
        public GameObject UIGameObject;
        public Text PlayerNameText;

        /// <summary>
        /// Each key must name a child object under the panel, and each part must appear once,
        /// because a part also serves as a key in partMapUIEquipItem.
        /// </summary>
        public Dictionary<string, EquipPart> uiObjNameMapEquipParts = new Dictionary<string, EquipPart>()
        {
            {"tou", EquipPart.EquipPartHead },
            {"xianglian", EquipPart.EquipPartNecklace},
            {"yifu", EquipPart.EquipPartArmor},
            {"wuqi", EquipPart.EquipPartWeapon},
            {"yaodai", EquipPart.EquipPartBelts},
            {"hushou", EquipPart.EquipPartShoulder},
            {"xie", EquipPart.EquipPartShoes},
            {"jiezhi", EquipPart.EquipPartRings},
        };

        public Dictionary<EquipPart,UIEquipItem> partMapUIEquipItem = new Dictionary<EquipPart,UIEquipItem>();

        public void Init(GameObject uiGameObject)
        {
            UIGameObject = uiGameObject;
            PlayerNameText = UIGameObject.GetChildComponent<Text>("PlayerNameText");

            // Clearing first lets a repeated Init replace the slot wrappers instead of mixing old
            // and new ones.
            partMapUIEquipItem.Clear();
            foreach (var kv in uiObjNameMapEquipParts)
            {
                var objName = kv.Key;
                var part = kv.Value;
                var itemGo = UIGameObject.GetChildComponent<Transform>(objName).gameObject;
                UIEquipItem uiEquipItem = new UIEquipItem();
                uiEquipItem.Init(itemGo);
                

                partMapUIEquipItem[part] = uiEquipItem;
            }

            // Removing before adding keeps exactly one subscription, however many times Init runs
            // on this singleton.
            EquipManager.Instance.UIEquipRefresh -= RefreshUI;
            EquipManager.Instance.UIEquipRefresh += RefreshUI;
        }

        public void RefreshUI()
        {
            // Before Init, a refresh does nothing instead of touching unbound widgets.
            if (UIGameObject == null) return;
            PlayerNameText.text = User.Instance.currentNCharacterInfo.Name;

            // Every slot is emptied first so that parts no longer equipped end up blank.
            foreach (var item in partMapUIEquipItem.Values)
                item.Remove();

            var equipItems = EquipManager.Instance.equippedItems;
            foreach (var EquipItem in equipItems)
            {
                // The indexer throws if an equipped item's part is not one of the eight mapped
                // parts.
                UIEquipItem uIEquipItem = partMapUIEquipItem[EquipItem.EquipDefine.Part];
                uIEquipItem.SetEquipData(EquipItem);
            }
        }
    }

}
