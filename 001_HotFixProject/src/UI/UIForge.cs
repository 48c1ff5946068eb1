/*
 * Builds a reforge-style screen with bag equipment on the left and the bag items of eleven listed
 * second types on the right. Each side has one selection slot, and XiLianButton sends both
 * selected item ids to ItemService.SendEquipAffixRecast. Init must run first: it finds the named
 * children, hides the row templates and the empty slot icons, and hooks RefreshUI to
 * ItemManager.OnItemChange. RefreshUI rebuilds both lists from BagManager. RefreshAvailableEquip
 * and RefreshAvailableItem then grey out and unhook the rows that the other side's selection
 * cannot pair with. Selecting equipment also fills EquipInfoPanel with its name, level, quality
 * and affix lines.
 */
using HotFix_Project.Manager;
using HotFix_Project.Model;
using HotFix_Project.Services;
using SkillBridge.Message;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace HotFix_Project.UI
{
    public class UIForge : Singleton<UIForge>
    {
        /// <summary>
        /// Root object passed to Init. RefreshUI returns early while it is null or inactive, so no
        /// rows are built before Init or while the screen is hidden.
        /// </summary>
        private GameObject UIGameObject;
        /// <summary>
        /// Init assigns these public references from named children of the root, replacing whatever
        /// was assigned before.
        /// </summary>
        public GameObject LeftEquipContent;
        /// <summary>
        /// Template row, kept inactive so it never shows as an entry itself; each clone is
        /// activated after it is filled.
        /// </summary>
        public GameObject EquipItemPrefab;
        public GameObject RightShiTouContent;
        public GameObject ShiTouItemPrefab;
        /// <summary>
        /// Slot object whose ItemIcon child shows the chosen equipment. Don't confuse it with
        /// SelectedEquipItem, which holds the chosen Item.
        /// </summary>
        public GameObject SelectEquipItem;
        public GameObject SelectShiTouItem;
        public Button XiLianButton;
        public GameObject EquipInfoPanel;

        /// <summary>
        /// Maps each cloned row object to the Item it shows. RefreshUI destroys the keys and clears
        /// both maps on every rebuild, and the two filter methods walk these maps to reset or grey
        /// rows.
        /// </summary>
        private Dictionary<GameObject, Item> EquipItemList = new Dictionary<GameObject, Item>();
        private Dictionary<GameObject, Item> ShiTouItemList = new Dictionary<GameObject, Item>();

        /// <summary>
        /// Current selections, which RefreshUI keeps across rebuilds. The button is interactable
        /// only while both are non-null.
        /// </summary>
        private Item SelectedEquipItem;
        private Item SelectedShiTouItem;
        public void Init(GameObject uiGameObject)
        {
            UIGameObject = uiGameObject;

            // 找到基础元素
            LeftEquipContent = MyHelpClass.GetChildGameObject(UIGameObject, "LeftEquipContent");
            EquipItemPrefab = MyHelpClass.GetChildGameObject(UIGameObject, "EquipItemPrefab");
            // The template is hidden so only the activated clones appear in LeftEquipContent.
            EquipItemPrefab.SetActive(false); 
            RightShiTouContent = MyHelpClass.GetChildGameObject(UIGameObject, "RightShiTouContent");
            ShiTouItemPrefab = MyHelpClass.GetChildGameObject(UIGameObject, "ShiTouItemPrefab");
            ShiTouItemPrefab.SetActive(false);
            SelectEquipItem = MyHelpClass.GetChildGameObject(UIGameObject, "SelectEquipItem");
            // The slot icon stays hidden until something is selected into the slot.
            MyHelpClass.GetChildComponent<Image>(SelectEquipItem, "ItemIcon").gameObject.SetActive(false);
            SelectShiTouItem = MyHelpClass.GetChildGameObject(UIGameObject, "SelectShiTouItem");
            MyHelpClass.GetChildComponent<Image>(SelectShiTouItem, "ItemIcon").gameObject.SetActive(false);
            XiLianButton = MyHelpClass.GetChildComponent<Button>(UIGameObject, "XiLianButton");
            XiLianButton.onClick.AddListener(OnXiLianClick);
            EquipInfoPanel = MyHelpClass.GetChildGameObject(UIGameObject, "EquipInfoPanel");
            EquipInfoPanel.SetActive(false);

            // 添加监听
            Singleton<ItemManager>.Instance.OnItemChange -= RefreshUI;
            // Removing the handler before adding it leaves a single subscription when Init runs
            // more than once, so one item change never triggers two rebuilds.
            Singleton<ItemManager>.Instance.OnItemChange += RefreshUI;
        }
        private void OnXiLianClick()
        {
            // Guards the send when one side is empty, even though the button is normally
            // non-interactable in that state.
            if(SelectedEquipItem == null || SelectedShiTouItem == null)
            {
                return;
            }
            // Only the ItemDfid of each selection is sent. Nothing on screen changes here; the
            // lists change only when RefreshUI runs again.
            Singleton<ItemService>.Instance.SendEquipAffixRecast(SelectedEquipItem.ItemDfid, SelectedShiTouItem.ItemDfid);
            
        }
        // 刷新UI
        public void RefreshUI()
        {
            if (UIGameObject == null || !UIGameObject.activeSelf) return;

            // 清空数据
            foreach (GameObject obj in EquipItemList.Keys) GameObject.Destroy(obj);
            foreach (GameObject obj in ShiTouItemList.Keys) GameObject.Destroy(obj);
            // The maps are cleared right after their keys are destroyed, so the filter methods
            // never walk rows from the previous build.
            EquipItemList.Clear();
            ShiTouItemList.Clear();

            // 细化列表
            List<BagItem> equipItems = Singleton<BagManager>.Instance.bagItems.Where(e => {
                // Every bag entry's ItemDfid must be a key in ItemManager.Items, because the
                // indexer throws on a missing key.
                Item item = Singleton<ItemManager>.Instance.Items[e.ItemDfid];
                return item.ItemDefine.Type == ItemType.Equip;
            }).ToList();

            foreach (BagItem bagItem in equipItems)
            {
                Item item = Singleton<ItemManager>.Instance.Items[bagItem.ItemDfid];
                // Each clone is parented under LeftEquipContent, so the list layout positions it.
                GameObject itemEquipObj = GameObject.Instantiate(EquipItemPrefab, LeftEquipContent.transform);
                MyHelpClass.GetChildComponent<Image>(itemEquipObj, "ItemIcon").sprite = CommonUtiles.GetSprite(item.ItemDefine.Icon);
                // 事件
                EventTriggerListener itemEquipObjEventTriggerListener = EventTriggerListener.Get(itemEquipObj);
                // This click handler is provisional: RefreshAvailableEquip, called later in this
                // method, rebinds or clears onClick for every row according to the current ShiTou
                // selection.
                itemEquipObjEventTriggerListener.onClick = (obj) => OnEquipSelect(item);
                // Press-and-hold opens UIItemInfo for this item, and release closes it again.
                itemEquipObjEventTriggerListener.onPress = (obj) => Singleton<UIManager>.Instance.Show<UIItemInfo>().SetItemData(item);
                itemEquipObjEventTriggerListener.onRelease = (obj) => Singleton<UIManager>.Instance.Close<UIItemInfo>();
                // 显示
                itemEquipObj.SetActive(true);
                // 添加
                EquipItemList[itemEquipObj] = item;
            }

            // 细化列表
            List<ItemSecondType> itemSecondTypes = new List<ItemSecondType> { ItemSecondType.ShenZhuShuang, 
                ItemSecondType.GuDingShi, 
                ItemSecondType.ShenZhuShi, 
                ItemSecondType.GuQiangJing,
                ItemSecondType.ZiXiangShi,
                ItemSecondType.YuanYeShi,
                ItemSecondType.ZuoMuShi,
                ItemSecondType.BianYiZhu,
                ItemSecondType.YouFeiHong,
                ItemSecondType.ChengZhangGuo,
                ItemSecondType.TaiGuShi
            };
            // Keeps only bag entries whose SecondType is in the list above. Any other item type
            // never appears on the right side, and later filters therefore only see these eleven
            // types.
            List<BagItem> availableItems = Singleton<BagManager>.Instance.bagItems.Where(e => {
                Item item = Singleton<ItemManager>.Instance.Items[e.ItemDfid];
                return itemSecondTypes.Contains(item.ItemDefine.SecondType);
            }).ToList();

            foreach (BagItem bagItem in availableItems)
            {
                Item item = Singleton<ItemManager>.Instance.Items[bagItem.ItemDfid];
                GameObject itemObj = GameObject.Instantiate(ShiTouItemPrefab, RightShiTouContent.transform);
                MyHelpClass.GetChildComponent<Image>(itemObj, "ItemIcon").sprite=CommonUtiles.GetSprite(item.ItemDefine.Icon);
                // The count shown comes from the bag entry, not from the Item.
                MyHelpClass.GetChildComponent<Text>(itemObj, "CountText").text = bagItem.Count.ToString();
                // 事件
                EventTriggerListener itemObjEventTriggerListener = EventTriggerListener.Get(itemObj);
                itemObjEventTriggerListener.onClick = (obj) => OnShiTouItemSelect(item);
                itemObjEventTriggerListener.onPress = (obj) => Singleton<UIManager>.Instance.Show<UIItemInfo>().SetItemData(item);
                itemObjEventTriggerListener.onRelease = (obj) => Singleton<UIManager>.Instance.Close<UIItemInfo>();
                // 显示
                itemObj.SetActive(true);
                // 添加
                ShiTouItemList[itemObj] = item;
            }

            // 交互按钮
            XiLianButton.interactable = (SelectedEquipItem != null && SelectedShiTouItem != null) ;

            // The order matters. RefreshAvailableItem filters the right list against the selected
            // equipment and may drop a ShiTou selection that no longer fits. RefreshAvailableEquip
            // then filters the left list against whatever selection remains.
            RefreshAvailableItem();
            RefreshAvailableEquip();

            if (SelectedShiTouItem != null)
            {
                // A selected item whose Count has reached zero is dropped from the slot.
                if (SelectedShiTouItem.Count == 0) OnUnShiTouItemSelect();
            }
            if(SelectedEquipItem!=null)
            {
                // Re-runs the selection with the stored Item to redraw the slot icon, refill
                // EquipInfoPanel and reapply the right-side filter over the freshly built rows.
                OnEquipSelect(SelectedEquipItem);
            }    
        }
        /// <summary>
        /// Only the right list is refiltered here, since the left list's rules depend only on the
        /// ShiTou selection.
        /// </summary>
        public void OnEquipSelect(Item item)
        {
            SelectedEquipItem = item;
            EventTriggerListener.Get(SelectEquipItem).onPress = (obj) => Singleton<UIManager>.Instance.Show<UIItemInfo>().SetItemData(item);
            EventTriggerListener.Get(SelectEquipItem).onRelease = (obj) => Singleton<UIManager>.Instance.Close<UIItemInfo>();
            // Clicking the filled slot clears the selection.
            EventTriggerListener.Get(SelectEquipItem).onClick = (obj) => OnUnEquipItemSelect();
            Image selectEquipImage = MyHelpClass.GetChildComponent<Image>(SelectEquipItem, "ItemIcon");
            selectEquipImage.sprite = CommonUtiles.GetSprite(item.ItemDefine.Icon);
            selectEquipImage.gameObject.SetActive(true);
            SetSelectEquipUIItemInfoData(item);
            XiLianButton.interactable = (SelectedEquipItem != null && SelectedShiTouItem != null);

            RefreshAvailableItem();
        }
        /// <summary>
        /// The selection is cleared before RefreshAvailableItem runs, so that call takes its early
        /// return and only restores every right-side row to white and clickable.
        /// </summary>
        public void OnUnEquipItemSelect()
        {
            SelectedEquipItem = null;
            EquipInfoPanel.SetActive(false);
            // Get is called on the slot object SelectEquipItem, not on the Item field that was
            // just set to null.
            EventTriggerListener.Get(SelectEquipItem).onPress = null;
            EventTriggerListener.Get(SelectEquipItem).onRelease = null;
            MyHelpClass.GetChildComponent<Image>(SelectEquipItem, "ItemIcon").gameObject.SetActive(false);
            XiLianButton.interactable = (SelectedEquipItem != null && SelectedShiTouItem != null);

            RefreshAvailableItem();
        }
        /// <summary>
        /// Mirrors OnEquipSelect for the right slot, without an info panel, and then refilters only
        /// the left list.
        /// </summary>
        public void OnShiTouItemSelect(Item item)
        {
            SelectedShiTouItem = item;
            EventTriggerListener.Get(SelectShiTouItem).onPress = (obj) => Singleton<UIManager>.Instance.Show<UIItemInfo>().SetItemData(item);
            EventTriggerListener.Get(SelectShiTouItem).onRelease = (obj) => Singleton<UIManager>.Instance.Close<UIItemInfo>();
            EventTriggerListener.Get(SelectShiTouItem).onClick = (obj) => OnUnShiTouItemSelect();
            Image selectedShiTouImage = MyHelpClass.GetChildComponent<Image>(SelectShiTouItem, "ItemIcon");
            selectedShiTouImage.sprite = CommonUtiles.GetSprite(item.ItemDefine.Icon); 
            selectedShiTouImage.gameObject.SetActive(true);
            XiLianButton.interactable = (SelectedEquipItem != null && SelectedShiTouItem != null);

            RefreshAvailableEquip();
        }
        /// <summary>
        /// Clears the right slot and its press handlers. RefreshAvailableEquip, called with no
        /// selection, then makes every equipment row selectable again.
        /// </summary>
        public void OnUnShiTouItemSelect()
        {
            SelectedShiTouItem = null;
            EventTriggerListener.Get(SelectShiTouItem).onPress = null;
            EventTriggerListener.Get(SelectShiTouItem).onRelease = null;
            MyHelpClass.GetChildComponent<Image>(SelectShiTouItem, "ItemIcon").gameObject.SetActive(false);
            XiLianButton.interactable = (SelectedEquipItem != null && SelectedShiTouItem != null);

            RefreshAvailableEquip();
        }
        /// <summary>
        /// Works in two passes. It first resets every row to full colour with a click handler for
        /// its own Item, then greys the rows that fail the selected ShiTou's quality rule. For
        /// example, with GuDingShi selected, White and Blue equipment stay clickable and a Purple
        /// row gets a 0.4 tint and no onClick.
        /// </summary>
        public void RefreshAvailableEquip()
        {
            // 恢复显示
            foreach (var item in EquipItemList)
            {
                // Each foreach iteration has its own variable in C# 5 and later, so each lambda
                // binds its own row's Item.
                EventTriggerListener.Get(item.Key).onClick = (obj) => OnEquipSelect(item.Value);
                item.Key.GetComponent<Image>().color = new Color(1, 1, 1);
                MyHelpClass.GetChildComponent<Image>(item.Key, "ItemIcon").color = new Color(1, 1, 1);
            }

            // 没有选中
            if (SelectedShiTouItem == null) return;

            // 灰色处理
            List<GameObject> unavailableItems = new List<GameObject>();
            // The switch covers all eleven listed second types. An unmatched type leaves
            // unavailableItems empty, so nothing is greyed.
            switch (SelectedShiTouItem.ItemDefine.SecondType)
            {
                case ItemSecondType.ShenZhuShuang:
                    // The first five cases keep White plus one paired quality; ShenZhuShuang pairs
                    // with Green.
                    unavailableItems = EquipItemList.Where(e => e.Value.NItemMetadata.ItemQuality != ItemQuality.White && e.Value.NItemMetadata.ItemQuality != ItemQuality.Green).Select(e => e.Key).ToList();
                    break;
                case ItemSecondType.GuDingShi:
                    unavailableItems = EquipItemList.Where(e => e.Value.NItemMetadata.ItemQuality != ItemQuality.White && e.Value.NItemMetadata.ItemQuality != ItemQuality.Blue).Select(e => e.Key).ToList();
                    break;
                case ItemSecondType.ShenZhuShi:
                    unavailableItems = EquipItemList.Where(e => e.Value.NItemMetadata.ItemQuality != ItemQuality.White && e.Value.NItemMetadata.ItemQuality != ItemQuality.Purple).Select(e => e.Key).ToList();
                    break;
                case ItemSecondType.GuQiangJing:
                    unavailableItems = EquipItemList.Where(e => e.Value.NItemMetadata.ItemQuality != ItemQuality.White && e.Value.NItemMetadata.ItemQuality != ItemQuality.Orange).Select(e => e.Key).ToList();
                    break;
                case ItemSecondType.TaiGuShi:
                    unavailableItems = EquipItemList.Where(e => e.Value.NItemMetadata.ItemQuality != ItemQuality.White && e.Value.NItemMetadata.ItemQuality != ItemQuality.Gold).Select(e => e.Key).ToList();
                    break;
                case ItemSecondType.ChengZhangGuo:
                    // ChengZhangGuo keeps only White equipment.
                    unavailableItems = EquipItemList.Where(e => e.Value.NItemMetadata.ItemQuality != ItemQuality.White).Select(e => e.Key).ToList();
                    break;
                case ItemSecondType.ZiXiangShi:
                    // ZiXiangShi is the inverse: it greys only White and keeps every other
                    // quality.
                    unavailableItems = EquipItemList.Where(e => e.Value.NItemMetadata.ItemQuality == ItemQuality.White).Select(e => e.Key).ToList();
                    break;
                case ItemSecondType.YouFeiHong:
                    // These last four cases keep exactly one quality and grey even White.
                    unavailableItems = EquipItemList.Where(e => e.Value.NItemMetadata.ItemQuality != ItemQuality.Green).Select(e => e.Key).ToList();
                    break;
                case ItemSecondType.YuanYeShi:
                    unavailableItems = EquipItemList.Where(e => e.Value.NItemMetadata.ItemQuality != ItemQuality.Blue).Select(e => e.Key).ToList();
                    break;
                case ItemSecondType.ZuoMuShi:
                    unavailableItems = EquipItemList.Where(e => e.Value.NItemMetadata.ItemQuality != ItemQuality.Purple).Select(e => e.Key).ToList();
                    break;
                case ItemSecondType.BianYiZhu:
                    unavailableItems = EquipItemList.Where(e => e.Value.NItemMetadata.ItemQuality != ItemQuality.Gold).Select(e => e.Key).ToList();
                    break;
            }

            foreach (var item in unavailableItems)
            {
                EventTriggerListener.Get(item).onClick = null;
                // The grey tint goes on both the row background and its icon, and the cleared
                // onClick makes the row unselectable.
                item.GetComponent<Image>().color = new Color(0.4f, 0.4f, 0.4f);
                MyHelpClass.GetChildComponent<Image>(item, "ItemIcon").color = new Color(0.4f, 0.4f, 0.4f);

            }
        }
        /// <summary>
        /// Mirror of RefreshAvailableEquip, keyed on the selected equipment's quality. For example,
        /// Blue equipment leaves only GuDingShi, YuanYeShi and ZiXiangShi rows clickable. The rule
        /// tables here and in RefreshAvailableEquip must be kept consistent by hand when either one
        /// changes.
        /// </summary>
        public void RefreshAvailableItem()
        {
            // 恢复显示
            foreach (var item in ShiTouItemList)
            {
                EventTriggerListener.Get(item.Key).onClick = (obj) => OnShiTouItemSelect(item.Value);
                item.Key.GetComponent<Image>().color = new Color(1, 1, 1);
                MyHelpClass.GetChildComponent<Image>(item.Key, "ItemIcon").color = new Color(1, 1, 1);
            }

            // 没有选中
            if (SelectedEquipItem == null) return;

            // 灰色处理
            List<GameObject> unavailableItems = new List<GameObject>();
            // Reads NItemMetadata.ItemQuality directly, so the selected equipment must carry
            // metadata. SetSelectEquipUIItemInfoData, by contrast, checks for null and falls back
            // to ItemDefine.Quality.
            switch (SelectedEquipItem.NItemMetadata.ItemQuality)
            {
                case ItemQuality.Unknown:
                // Unknown quality gets the same allowed set as White.
                case ItemQuality.White:
                    unavailableItems = ShiTouItemList.Where(e => e.Value.ItemDefine.SecondType != ItemSecondType.ShenZhuShuang &&
                    e.Value.ItemDefine.SecondType != ItemSecondType.GuDingShi &&
                    e.Value.ItemDefine.SecondType != ItemSecondType.ShenZhuShi &&
                    e.Value.ItemDefine.SecondType != ItemSecondType.GuQiangJing &&
                    e.Value.ItemDefine.SecondType != ItemSecondType.TaiGuShi &&
                    e.Value.ItemDefine.SecondType != ItemSecondType.ChengZhangGuo).Select(e => e.Key).ToList();
                    break;
                case ItemQuality.Green:
                    unavailableItems = ShiTouItemList.Where(e => e.Value.ItemDefine.SecondType != ItemSecondType.ShenZhuShuang &&
                        e.Value.ItemDefine.SecondType != ItemSecondType.YouFeiHong &&
                        e.Value.ItemDefine.SecondType != ItemSecondType.ZiXiangShi).Select(e => e.Key).ToList();
                    break;
                case ItemQuality.Blue:
                    unavailableItems = ShiTouItemList.Where(e => e.Value.ItemDefine.SecondType != ItemSecondType.GuDingShi &&
                        e.Value.ItemDefine.SecondType != ItemSecondType.YuanYeShi &&
                        e.Value.ItemDefine.SecondType != ItemSecondType.ZiXiangShi).Select(e => e.Key).ToList();
                    break;
                case ItemQuality.Purple:
                    unavailableItems = ShiTouItemList.Where(e => e.Value.ItemDefine.SecondType != ItemSecondType.ShenZhuShi &&
                        e.Value.ItemDefine.SecondType != ItemSecondType.ZuoMuShi &&
                        e.Value.ItemDefine.SecondType != ItemSecondType.ZiXiangShi).Select(e => e.Key).ToList();
                    break;
                case ItemQuality.Orange:
                    unavailableItems = ShiTouItemList.Where(e => e.Value.ItemDefine.SecondType != ItemSecondType.GuQiangJing &&
                        e.Value.ItemDefine.SecondType != ItemSecondType.ZiXiangShi).Select(e => e.Key).ToList();
                    break;
                case ItemQuality.Gold:
                    unavailableItems = ShiTouItemList.Where(e => e.Value.ItemDefine.SecondType != ItemSecondType.BianYiZhu &&
                        e.Value.ItemDefine.SecondType != ItemSecondType.TaiGuShi &&
                        e.Value.ItemDefine.SecondType != ItemSecondType.ZiXiangShi).Select(e => e.Key).ToList();
                    break;
            }

            // Greyed rows also lose the current ShiTou selection if it is one of them. That call
            // runs OnUnShiTouItemSelect, which in turn refilters the left list.
            foreach (var item in unavailableItems)
            {
                EventTriggerListener.Get(item).onClick = null;
                item.GetComponent<Image>().color = new Color(0.4f, 0.4f, 0.4f);
                MyHelpClass.GetChildComponent<Image>(item, "ItemIcon").color = new Color(0.4f, 0.4f, 0.4f);

                //判断当前被选中的物品是否已经无法作用于当前装备
                if (SelectedShiTouItem == ShiTouItemList[item]) OnUnShiTouItemSelect();
            }
        }

        /// <summary>
        /// Looks up the panel's named children, blanks all six affix lines, then fills lines in
        /// affix order, so any unused lines stay empty.
        /// </summary>
        public void SetSelectEquipUIItemInfoData(Item item)
        {
            Image EquipIcon = MyHelpClass.GetChildComponent<Image>(EquipInfoPanel, "EquipIcon");
            Text EquipName = MyHelpClass.GetChildComponent<Text>(EquipInfoPanel, "EquipName");
            Text EquipLevelName = MyHelpClass.GetChildComponent<Text>(EquipInfoPanel, "EquipLevelName");
            Text EquipQualityName = MyHelpClass.GetChildComponent<Text>(EquipInfoPanel, "EquipQualityName");
            List<Text> EquipAffixNames = new List<Text>();
            // The panel has exactly six affix lines, EquipAffix0 to EquipAffix5. The fill loop
            // indexes this list by affix position, so an item must have at most six affixes.
            for (int i = 0; i < 6; i++)
            {
                EquipAffixNames.Add(MyHelpClass.GetChildComponent<Text>(EquipInfoPanel, $"EquipAffix{i}"));
            }

            EquipIcon.sprite = CommonUtiles.GetSprite(item.ItemDefine.Icon);
            // A non-empty LevelName is shown in place of the numeric Level.
            if (!string.IsNullOrEmpty(item.ItemDefine.LevelName))
                EquipLevelName.text = ("境界：" + item.ItemDefine.LevelName);
            else
                EquipLevelName.text = $"等级：{item.ItemDefine.Level}";
            ItemQuality itemQuality = ItemQuality.Unknown;
            
            // Metadata quality wins unless the metadata is missing or Unknown. In that case the
            // defined quality of the item type is used for the name colour and the quality label.
            if (item.NItemMetadata != null && item.NItemMetadata.ItemQuality != ItemQuality.Unknown)
                itemQuality = item.NItemMetadata.ItemQuality;
            else
                itemQuality = item.ItemDefine.Quality;
            
            EquipName.text = $"{RichText.GetColorText(CommonUtiles.GetItemQualityColor(itemQuality), item.ItemDefine.Name)}";
            EquipQualityName.text = "品质:"+RichText.GetColorText(CommonUtiles.GetItemQualityColor(itemQuality), CommonUtiles.GetItemQualityName(itemQuality)) ;
            // 词条
            foreach (var affixText in EquipAffixNames) affixText.text = "";
            // Null or empty Affixs leaves all six lines blank.
            if (item.NItemMetadata!=null && item.NItemMetadata.Affixs !=null && item.NItemMetadata.Affixs.Count()>0)
            {
                for (int i = 0; i < item.NItemMetadata.Affixs.Count(); i++)
                {
                    NAffixMetadata affix = item.NItemMetadata.Affixs[i];
                    // Every affix Id must exist in DataManager.AffixDefines, because the
                    // dictionary indexer throws on a missing key.
                    AffixDefine affixDefine = Singleton<DataManager>.Instance.AffixDefines[affix.Id];
                    // Base text is the affix level, a middle dot, the name, a space and the
                    // description; the number is merged in below.
                    String affixContext = $"{affixDefine.AffixLevel}·{affixDefine.Name} {affixDefine.Description}";
                    // For percent affixes the value is inserted before each "%" in the text. For
                    // example, "…+%" with Number 12 becomes "…+12%". Other types append the number
                    // at the end, so "…+" with 30 becomes "…+30".
                    if (affixDefine.Type == (int)AffixType.Percent)
                    {
                        affixContext = affixContext.Replace("%", affix.Number.ToString() + "%");
                    }
                    else
                    {
                        affixContext += affix.Number.ToString();
                    }

                    // Line i of the panel shows affix i.
                    EquipAffixNames[i].text = affixContext;
                }
            }
            // 装备词条信息
            EquipInfoPanel.SetActive(true);
        }
    }
}
