/*
 * Shows the map-type items in the player's bag, lets the player pick one, and enters it as the
 * alien map. Init binds the child objects once and wires the mask and the enter button. RefreshUI
 * rebuilds the list from BagManager's bag items, looking each one up in ItemManager, and shows
 * MapManager's active alien map and its remaining enter count. Clicking an entry stores it in
 * SelectedMapItem and shows it in the selected slot. EnterAlienMap either enters with that item
 * or, when nothing is selected but an alien map is active, calls MapManager with null. The
 * selection is cleared before the window closes.
 */
using HotFix_Project.Manager;
using HotFix_Project.Model;
using HotFix_Project.Services;
using SkillBridge.Message;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace HotFix_Project.UI
{
    public class UIAlienTransfer : UIWindow
    {
        public GameObject UIGameObject;
        public GameObject Mask;
        public Transform AlienMapItemPrefabContent;
        public GameObject AlienMapItemPrefab;
        public TextMeshProUGUI CurrentAlienMapTextPro;
        public GameObject SelectedAlienMapItem;
        public Image SelectedAlienMapItemIcon;
        public TextMeshProUGUI SelectedAlienMapName;
        public Button EnterAlienMapButton;

        private Item SelectedMapItem;


        public override void Init(GameObject uiObj)
        {
            // A second call is ignored once UIGameObject is set, so listeners are never added
            // twice.
            if (UIGameObject != null) return;
            UIGameObject = uiObj;
            Mask = MyHelpClass.GetChildGameObject(UIGameObject, "Mask");
            // A click anywhere on the mask closes the window.
            Mask.AddComponent<EventTriggerListener>().onClick = (GameObject obj) => Close();
            AlienMapItemPrefabContent = MyHelpClass.GetChildComponent<Transform>(UIGameObject, "AlienMapItemPrefabContent");
            AlienMapItemPrefab = MyHelpClass.GetChildGameObject(UIGameObject, "AlienMapItemPrefab");
            // The template stays hidden. RefreshUI clones it under AlienMapItemPrefabContent and
            // activates each copy.
            AlienMapItemPrefab.SetActive(false);
            CurrentAlienMapTextPro = MyHelpClass.GetChildComponent<TextMeshProUGUI>(UIGameObject, "CurrentAlienMapTextPro");
            SelectedAlienMapItem = MyHelpClass.GetChildGameObject(UIGameObject, "SelectedAlienMapItem");
            SelectedAlienMapItemIcon = MyHelpClass.GetChildComponent<Image>(UIGameObject, "SelectedAlienMapItemIcon");
            // The selected slot stays empty until OnMapItemClick fills it.
            SelectedAlienMapItemIcon.gameObject.SetActive(false);
            SelectedAlienMapName = MyHelpClass.GetChildComponent<TextMeshProUGUI>(UIGameObject, "SelectedAlienMapName");
            SelectedAlienMapName.text = "";
            EnterAlienMapButton = MyHelpClass.GetChildComponent<Button>(UIGameObject, "EnterAlienMapButton");

            EnterAlienMapButton.onClick.AddListener(EnterAlienMap);
        }

        /// <summary>
        /// There are three outcomes. With no selection and no active alien map, only a tip is shown
        /// and the window stays open. With no selection but an active map, MapManager is called
        /// with null and no item is used. With a selection, the map is entered first and then one
        /// of that item is used through ItemService by its ItemDfid.
        /// </summary>
        private void EnterAlienMap()
        {
            if(SelectedMapItem == null)
            {
                if(Singleton<MapManager>.Instance.ActiveAlienMapDefine == null)
                {
                    Singleton<UIManager>.Instance.Show<UITips>().SetContent("请选择一个地图", 1.2f);
                }
                else
                {
                    // The selection is cleared before closing, so a reopened window starts with an
                    // empty slot.
                    UnSelectMapItem();
                    Close();
                    Singleton<MapManager>.Instance.EnterAlienMap(null);
                }
            }
            else
            {
                // The map is entered with the selected item before UseItem runs.
                Singleton<MapManager>.Instance.EnterAlienMap(SelectedMapItem);
                Singleton<ItemService>.Instance.UseItem(SelectedMapItem.ItemDfid);
                UnSelectMapItem();
                Close();
            }
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
        }

        /// <summary>
        /// Maps each spawned list entry to its item, so the next RefreshUI can find and destroy the
        /// old clones.
        /// </summary>
        Dictionary<GameObject, Item> MapItems=new Dictionary<GameObject, Item>();  
        public void RefreshUI()
        {
            // Old clones are destroyed before the dictionary is cleared. Otherwise they would stay
            // in the scene with nothing referencing them.
            foreach (var go in MapItems.Keys)
            {
                GameObject.Destroy(go);
            }
            MapItems.Clear();

            List<Item> mapItems = new List<Item>();
            foreach (var item in Singleton<BagManager>.Instance.bagItems)
            {
                Item mapItem = Singleton<ItemManager>.Instance.Items[item.ItemDfid];
                // Only bag items whose define type is the map type are listed.
                if (mapItem.ItemDefine.Type == ItemType.地图)
                {
                    mapItems.Add(mapItem);
                }
            }
            foreach (var mapItem in mapItems)
            {
                GameObject go = GameObject.Instantiate(AlienMapItemPrefab, AlienMapItemPrefabContent, false);
                Image mapItemIcon = MyHelpClass.GetChildComponent<Image>(go, "ItemIcon");
                mapItemIcon.sprite = CommonUtiles.GetSprite(mapItem.ItemDefine.Icon);
                EventTriggerListener listener = EventTriggerListener.Get(go);
                // Pressing shows item info and releasing closes it. Each lambda captures its own
                // mapItem, because a foreach variable is fresh on every iteration.
                listener.onPress = (GameObject obj) => Singleton<UIManager>.Instance.Show<UIItemInfo>().SetItemData(mapItem);
                listener.onRelease = (GameObject obj) => Singleton<UIManager>.Instance.Close<UIItemInfo>();
                listener.onClick = (GameObject obj) => OnMapItemClick(mapItem);
                go.SetActive(true);
                MapItems[go] = mapItem;
            }
            // With no active alien map the header shows "none". Otherwise it shows the active map
            // item's name and MapManager's EnterAlienMapTime.
            if (Singleton<MapManager>.Instance.ActiveAlienMapDefine == null)
            {
                CurrentAlienMapTextPro.text = "当前地图:无";
            }
            else
            {
                CurrentAlienMapTextPro.text = string.Format("当前地图:{0}\n剩余进入次数:{1}", Singleton<MapManager>.Instance.ActiveAlienMapItem.ItemDefine.Name, Singleton<MapManager>.Instance.EnterAlienMapTime);
            }
        }

        /// <summary>
        /// Replaces any earlier selection. The icon listeners are assigned again on every click.
        /// The press handler reads SelectedMapItem when the press happens, and clicking the icon
        /// clears the selection.
        /// </summary>
        private void OnMapItemClick(Item mapItem)
        {
            SelectedMapItem = mapItem;
            SelectedAlienMapItemIcon.sprite = CommonUtiles.GetSprite(SelectedMapItem.ItemDefine.Icon);
            SelectedAlienMapItemIcon.gameObject.SetActive(true);
            SelectedAlienMapName.text=SelectedMapItem.ItemDefine.Name;
            EventTriggerListener iconListener = EventTriggerListener.Get(SelectedAlienMapItemIcon.gameObject);
            iconListener.onPress = (GameObject obj) => Singleton<UIManager>.Instance.Show<UIItemInfo>().SetItemData(SelectedMapItem);
            iconListener.onRelease = (GameObject obj) => Singleton<UIManager>.Instance.Close<UIItemInfo>();
            iconListener.onClick = (GameObject obj) => UnSelectMapItem();
        }

        /// <summary>
        /// Clears the selected slot and removes its icon listeners, so the hidden icon no longer
        /// opens info or reacts to clicks.
        /// </summary>
        private void UnSelectMapItem()
        {
            SelectedMapItem = null;
            SelectedAlienMapItemIcon.gameObject.SetActive(false);
            SelectedAlienMapName.text = "";
            EventTriggerListener iconListener = EventTriggerListener.Get(SelectedAlienMapItemIcon.gameObject);
            iconListener.onPress = null;
            iconListener.onRelease = null;
            iconListener.onClick = null;
        }
    }
}
