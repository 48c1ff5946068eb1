/*
 * Decomposes equipment by quality. The player ticks quality toggles, and pressing the button
 * collects the instance ids of every equip-type bag item whose quality toggle is on, then sends
 * them to ItemService in one request. If nothing matches, it shows a tip instead. The window
 * closes either way.
 */
using HotFix_Project.Manager;
using HotFix_Project.Model;
using HotFix_Project.Services;
using SkillBridge.Message;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace HotFix_Project.UI
{
    public class UIFenJie : UIWindow
    {
        public GameObject UIGameObject;
        /// <summary>
        /// The list is filled in Init in a fixed order, so index quality-1 maps quality 1 to Bai up
        /// to quality 6 to Hong. ItemQuality values must lie in 1..6.
        /// </summary>
        public List<Toggle> Toggles = new List<Toggle>();
        public override void Init(GameObject uiObj)
        {
            // Returning early keeps Toggles at exactly six entries, as the quality indexing
            // expects.
            if (UIGameObject != null) return;
            UIGameObject = uiObj;
            EventTriggerListener.Get(MyHelpClass.GetChildGameObject(uiObj, "Mask")).onClick = delegate (GameObject obj) { Close(); };
            EventTriggerListener.Get(MyHelpClass.GetChildGameObject(uiObj, "ExitBtn")).onClick = delegate (GameObject obj) { Close(); };
            Toggles.Add(MyHelpClass.GetChildComponent<Toggle>(uiObj, "Bai"));
            Toggles.Add(MyHelpClass.GetChildComponent<Toggle>(uiObj, "Lan"));
            Toggles.Add(MyHelpClass.GetChildComponent<Toggle>(uiObj, "Zi"));
            Toggles.Add(MyHelpClass.GetChildComponent<Toggle>(uiObj, "Fen"));
            Toggles.Add(MyHelpClass.GetChildComponent<Toggle>(uiObj, "Cheng"));
            Toggles.Add(MyHelpClass.GetChildComponent<Toggle>(uiObj, "Hong"));

            MyHelpClass.GetChildComponent<Button>(uiObj, "FenJieBtn").onClick.AddListener(OnFenJieClick);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
        }
        private void OnFenJieClick()
        {
            List<string> itemDfidList = new List<string>();
            //分解物品
            foreach (BagItem item in Singleton<BagManager>.Instance.bagItems)
            {
                Item bagItem = Singleton<ItemManager>.Instance.Items[item.ItemDfid];
                // Only ItemType.Equip items are considered; other items are skipped before their
                // quality is read.
                if (bagItem.ItemDefine.Type != ItemType.Equip)
                    continue;
                int quality = (int)bagItem.NItemMetadata.ItemQuality;
                // For example, an item of quality 3 is picked when the third toggle, Zi, is on.
                if (Toggles[quality - 1].isOn)
                {
                    itemDfidList.Add(bagItem.ItemDfid);
                }
            }
            // An empty list is never sent; the player gets a 1.2-second tip instead.
            if (itemDfidList.Count > 0)
            {
                Singleton<ItemService>.Instance.SendItemEquipDecomposeRequest(itemDfidList);
            }
            else
            {
                Singleton<UIManager>.Instance.Show<UITips>().SetContent("没有可以分解的物品",1.2f);
            }
            // Close runs after either branch, so the window shuts whether or not a request was
            // sent.
            Close();
        }
    }
}
