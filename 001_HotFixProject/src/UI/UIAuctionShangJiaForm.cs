/*
 * A panel for putting bag items up for auction and taking listed ones down; it is driven by Open
 * and Close rather than by a window base class. The constructor binds the children and wires the
 * category toggles, the currency dropdown and the confirm button. Open calls RefreshUI, which
 * destroys and rebuilds two lists: the entries in AuctionManager.NAuctionInfos, and the tradable
 * (IsDeal) bag items filtered by the current category toggle. Clicking a bag item selects it and
 * fills in the count and price fields. Confirm validates them and sends an add request through
 * AuctionService. Clicking a listed entry offers a remove button that sends a remove request.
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
    public class UIAuctionShangJiaForm
    {
        public GameObject UIGameObject;
        ScrollRect WeiShangJiaScrollView;
        Transform WeiShangJiaContent;
        GameObject WeiShangJiaItemPrefab;
        public Transform YiShangJiaContent;
        public GameObject YiShangJiaItemPrefab;
        public GameObject SelectedItem;
        public GameObject SelectedMoneyItem;
        public InputField ItemCountInputField;
        public InputField MoneyCountInputField;
        public Dropdown MoneySelectDropdown;
        public Button ConfirmShangJiaButton;
        public Item SelectItem;

        //上方类型toggle
        Dictionary<string, Toggle> toggleDic = new Dictionary<string, Toggle>();
        /// <summary>
        /// Each name must match a child Toggle. "suoyouToggle" has no entry in
        /// toggleNameMapItemType, so RefreshUI applies no type filter for it and lists every
        /// tradable item.
        /// </summary>
        List<string> toggleNames = new List<string>() { "suoyouToggle", "zhuangbeiToggle", "cailiaoToggle", "shujuanToggle", "dituToggle", "xiaohaopinToggle" };
        /// <summary>
        /// Starts on the unfiltered toggle, so the first RefreshUI lists all tradable items.
        /// </summary>
        string currentToggleName = "suoyouToggle";
        /// <summary>
        /// Maps each filtering toggle to the ItemType that RefreshUI compares against the item
        /// define's Type.
        /// </summary>
        Dictionary<string, ItemType> toggleNameMapItemType = new Dictionary<string, ItemType>()
        {
            { "zhuangbeiToggle",ItemType.武器},
            { "cailiaoToggle",ItemType.材料},
            { "shujuanToggle",ItemType.书卷},
            { "dituToggle",ItemType.地图},
            { "xiaohaopinToggle",ItemType.消耗品},
        };


        //修仙钱币下拉菜单
        Dictionary<int, ItemSecondType> DropdownMap = new Dictionary<int, ItemSecondType>()
        {
            { 0,ItemSecondType.灵石 },
            { 1,ItemSecondType.铜钱 },
            { 2,ItemSecondType.银两 },
            { 3,ItemSecondType.金子 },
            { 4,ItemSecondType.千年灵芝 },
            { 5,ItemSecondType.淬体丹 },
            { 6,ItemSecondType.突破丹 },
            { 7,ItemSecondType.初级装备强化石 },
            { 8,ItemSecondType.中级装备强化石 },
            { 9,ItemSecondType.初级突破石 },
            { 10,ItemSecondType.中级突破石 },
            { 11,ItemSecondType.高级突破石 }
        };

        //已上架的拍卖行信息对应GO
        public Dictionary<GameObject, NAuctionInfo> YiShangJiaItems = new Dictionary<GameObject, NAuctionInfo>();
        //未上架的背包信息对应GO
        public Dictionary<GameObject, Model.Item> WeiShangJiaItems = new Dictionary<GameObject, Model.Item>();

        /// <summary>
        /// Order matters only for reads made during construction. The toggle listeners read
        /// WeiShangJiaScrollView only when they fire, and it is assigned further down.
        /// OnMoneyItemChange is called directly after SelectedMoneyItem has been bound.
        /// </summary>
        public UIAuctionShangJiaForm(GameObject uiGameObject)
        {
            UIGameObject = uiGameObject;
            //初始化关闭按钮
            MyHelpClass.GetChildComponent<Button>(UIGameObject, "ExittBtn").onClick.AddListener(() => Close());
            foreach (var toggleName in toggleNames)
            {
                toggleDic[toggleName] = MyHelpClass.GetChildComponent<Toggle>(uiGameObject, toggleName);
                // The red-tassel marker mirrors the toggle's state, starting from its current
                // isOn.
                GameObject hongYin = MyHelpClass.GetChildGameObject(toggleDic[toggleName].gameObject, "红缨");
                hongYin.SetActive(toggleDic[toggleName].isOn);
                // When a toggle turns on, the list scrolls to the top, the toggle's MinText is
                // scaled to 1.3, that toggle becomes the current filter and the lists are rebuilt.
                // When it turns off, the scale goes back to 1. The lambda captures this
                // iteration's toggleName and hongYin.
                toggleDic[toggleName].onValueChanged.AddListener((bool isOn) =>
                {
                    hongYin.SetActive(isOn);
                    GameObject minText = MyHelpClass.GetChildGameObject(toggleDic[toggleName].gameObject, "MinText");
                    if (isOn)
                    {
                        // A normalized vertical position of 1 is the top of the ScrollRect.
                        WeiShangJiaScrollView.verticalNormalizedPosition = 1;
                        minText.transform.localScale = new Vector3(1.3f, 1.3f, 1f);
                        currentToggleName = toggleName;
                        RefreshUI();
                    }
                    else
                    {
                        minText.transform.localScale = new Vector3(1f, 1f, 1f);
                    }
                });
            }

            WeiShangJiaScrollView = MyHelpClass.GetChildComponent<ScrollRect>(UIGameObject, "WeiShangJiaScrollView");
            WeiShangJiaContent = MyHelpClass.GetChildComponent<Transform>(UIGameObject, "WeiShangJiaContent");
            WeiShangJiaItemPrefab = MyHelpClass.GetChildGameObject(UIGameObject, "WeiShangJiaItemPrefab");
            WeiShangJiaItemPrefab.SetActive(false);
            // The grid has six square cells per row, with 70 units of the scroll width left over.
            // For example, a width of 670 gives (670 - 70) / 6 = 100, so cells are 100 by 100.
            float scrollWidth = WeiShangJiaScrollView.GetComponent<RectTransform>().rect.width;
            float cellSize = (scrollWidth - 70) / 6;
            WeiShangJiaContent.GetComponent<GridLayoutGroup>().cellSize = new Vector2(cellSize, cellSize);

            YiShangJiaContent = MyHelpClass.GetChildComponent<Transform>(UIGameObject, "YiShangJiaContent");
            YiShangJiaItemPrefab = MyHelpClass.GetChildGameObject(UIGameObject, "YiShangJiaItemPrefab");
            // Both templates stay hidden. RefreshUI clones them and activates only the copies.
            YiShangJiaItemPrefab.SetActive(false);

            SelectedItem = MyHelpClass.GetChildGameObject(UIGameObject, "SelectedItem");
            SelectedMoneyItem = MyHelpClass.GetChildGameObject(UIGameObject, "SelectedMoneyItem");
            MoneySelectDropdown = MyHelpClass.GetChildComponent<Dropdown>(UIGameObject, "MoneySelectDropdown");
            MoneySelectDropdown.onValueChanged.AddListener(OnMoneyItemChange);
            // Called once by hand so the slot matches the dropdown's starting value;
            // onValueChanged fires only on later changes.
            OnMoneyItemChange(MoneySelectDropdown.value);

            ItemCountInputField = MyHelpClass.GetChildComponent<InputField>(UIGameObject, "ItemCountInputField");
            MoneyCountInputField = MyHelpClass.GetChildComponent<InputField>(UIGameObject, "MoneyCountInputField");
            ConfirmShangJiaButton = MyHelpClass.GetChildComponent<Button>(UIGameObject, "ConfirmShangJiaButton");
            ConfirmShangJiaButton.onClick.AddListener(OnConfirmShangJiaButtonClick);
        }

        /// <summary>
        /// Rebuilds both lists from scratch. Previous clones are destroyed, the dictionaries are
        /// cleared and the selection is reset. The selected item may no longer be in the bag or may
        /// be filtered out.
        /// </summary>
        public void RefreshUI()
        {
            foreach (var go in YiShangJiaItems.Keys)
            {
                GameObject.Destroy(go);
            }
            foreach (var go in WeiShangJiaItems.Keys)
            {
                GameObject.Destroy(go);
            }
            YiShangJiaItems.Clear();
            WeiShangJiaItems.Clear();
            SetSelectItemData(null);

            foreach (var nauctionInfo in Singleton<AuctionManager>.Instance.NAuctionInfos)
            {
                GameObject go = GameObject.Instantiate(YiShangJiaItemPrefab, YiShangJiaContent, false);
                SetYiShangJiaItemData(go, nauctionInfo);
                YiShangJiaItems[go] = nauctionInfo;
                go.SetActive(true);
            }

            List<Model.Item> items = new List<Model.Item>();
            // The all toggle has no mapped type, so it falls to the else branch. The filtered
            // branch requires both IsDeal and a matching Type.
            if (toggleNameMapItemType.ContainsKey(currentToggleName))
            {
                ItemType itemType = toggleNameMapItemType[currentToggleName];
                foreach (var item in Singleton<BagManager>.Instance.bagItems)
                {
                    Model.Item bagItem = Singleton<ItemManager>.Instance.Items[item.ItemDfid];
                    if (bagItem.ItemDefine.IsDeal && bagItem.ItemDefine.Type == itemType)
                        items.Add(bagItem);
                }
            }
            else
            {
                foreach (var item in Singleton<BagManager>.Instance.bagItems)
                {
                    Model.Item bagItem = Singleton<ItemManager>.Instance.Items[item.ItemDfid];
                    if (bagItem.ItemDefine.IsDeal) items.Add(bagItem);
                }
            }
            // Sorts bag items by ItemDefineId in ascending order. List.Sort is unstable, so
            // several stacks with the same define id may swap places between refreshes.
            items.Sort((Model.Item a, Model.Item b) =>
            {
                return a.ItemDefineId.CompareTo(b.ItemDefineId);
            });
            foreach (var item in items)
            {
                GameObject go = GameObject.Instantiate(WeiShangJiaItemPrefab, WeiShangJiaContent, false);
                SetWeiShangJiaItemData(go, item);
                WeiShangJiaItems[go] = item;
                go.SetActive(true);
            }
        }

        /// <summary>
        /// Checks run in a fixed order: selection, then price, then count. Each failure shows a tip
        /// and stops. TryParse leaves 0 on empty or non-numeric text, so such input is rejected
        /// like 0, and negative numbers are rejected as well.
        /// </summary>
        private void OnConfirmShangJiaButtonClick()
        {
            if (SelectItem == null)
            {
                Singleton<UIManager>.Instance.Show<UITips>().SetContent("请选择一个需要上架的物品", 1.2f);
                return;
            }
            int moneyCount = 0;
            int.TryParse(MoneyCountInputField.text, out moneyCount);
            if (moneyCount <= 0)
            {
                Singleton<UIManager>.Instance.Show<UITips>().SetContent("价格必须大于0", 1.2f);
                return;
            }
            int itemCount = 0;
            int.TryParse(ItemCountInputField.text, out itemCount);
            if (itemCount <= 0)
            {
                Singleton<UIManager>.Instance.Show<UITips>().SetContent("数量必须大于0", 1.2f);
                return;
            }
            // The currency define is the first ItemDefine whose Name equals the dropdown option's
            // text. If none matches, the method returns with no tip and no request.
            string name = MoneySelectDropdown.options[MoneySelectDropdown.value].text;
            ItemDefine moneyDefine = Singleton<DataManager>.Instance.ItemDefines.Values.Where(e => e.Name.Equals(name)).FirstOrDefault();
            if (moneyDefine == null)
            {
                return;
            }
            // After sending, only the selection is cleared; the count and price fields keep their
            // text.
            Singleton<AuctionService>.Instance.SendAddAuctionRequest(SelectItem.ItemDfid, itemCount, moneyDefine.ID, moneyCount);
            SetSelectItemData(null);
        }

        //已上架的背包物品信息
        private void SetYiShangJiaItemData(GameObject go, NAuctionInfo nAuctionInfo)
        {
            // If either the item define or the currency define is missing, the method returns
            // early. The caller still activates the clone, which then shows the template's
            // contents.
            ItemDefine itemDefine = null;
            ItemDefine moneyItemDefine = null;
            if (!Singleton<DataManager>.Instance.ItemDefines.TryGetValue(nAuctionInfo.NItemInfo.itemDefineId, out itemDefine)) return;
            if (!Singleton<DataManager>.Instance.ItemDefines.TryGetValue(nAuctionInfo.MoneyDefineId, out moneyItemDefine)) return;
            string quality = "";
            // Per-item metadata quality takes precedence over the define's quality. The quality
            // name picks the "背包_" background sprite.
            if (nAuctionInfo.NItemInfo.nItemMetadata != null) quality = CommonUtiles.GetItemQualityName(nAuctionInfo.NItemInfo.nItemMetadata.ItemQuality);
            else quality = CommonUtiles.GetItemQualityName(Singleton<DataManager>.Instance.ItemDefines[nAuctionInfo.NItemInfo.itemDefineId].Quality);
            MyHelpClass.GetChildComponent<Image>(go, "ItemBg").sprite = CommonUtiles.GetSprite("背包_" + quality);
            MyHelpClass.GetChildComponent<Image>(go, "ItemIcon").sprite = CommonUtiles.GetSprite(itemDefine.Icon);
            MyHelpClass.GetChildComponent<Text>(go, "ItemCount").text = nAuctionInfo.NItemInfo.Count.ToString();

            MyHelpClass.GetChildComponent<Text>(go, "ItemNameText").text = itemDefine.Name;
            MyHelpClass.GetChildComponent<Text>(go, "JingJieText").text = itemDefine.LevelName;

            // The press handler builds a fresh Model.Item from the auction's NItemInfo to show its
            // details.
            EventTriggerListener.Get(MyHelpClass.GetChildGameObject(go, "ItemBg")).onPress = (GameObject obj) => Singleton<UIManager>.Instance.Show<UIItemInfo>().SetItemData(new Model.Item(nAuctionInfo.NItemInfo));
            EventTriggerListener.Get(MyHelpClass.GetChildGameObject(go, "ItemBg")).onRelease = (GameObject obj) => Singleton<UIManager>.Instance.Close<UIItemInfo>();

            // Hours left are measured against local DateTime.Now and rounded away from zero. For
            // example, 2.5 h shows as 3 and -0.5 h as -1. ExpireDatetime must have a value, or
            // .Value throws.
            double time = (nAuctionInfo.ExpireDatetime.Value - DateTime.Now).TotalHours;
            MyHelpClass.GetChildComponent<Text>(go, "TimeText").text = Math.Round(time, MidpointRounding.AwayFromZero).ToString() + "小时";
            MyHelpClass.GetChildComponent<Text>(go, "MoneyNumberText").text = nAuctionInfo.SumPrice.ToString();
            MyHelpClass.GetChildComponent<Image>(go, "MoneyItemIcon").sprite = CommonUtiles.GetSprite(moneyItemDefine.Icon);
            quality = CommonUtiles.GetItemQualityName(moneyItemDefine.Quality);
            MyHelpClass.GetChildComponent<Image>(go, "MoneyItemBg").sprite = CommonUtiles.GetSprite("背包_" + quality);

            // The currency info is shown through a temporary Item with an empty id string, the
            // currency define ID, a count of 1 and no metadata.
            EventTriggerListener.Get(MyHelpClass.GetChildGameObject(go, "MoneyItemBg")).onPress = (GameObject obj) => Singleton<UIManager>.Instance.Show<UIItemInfo>().SetItemData(new Model.Item("", moneyItemDefine.ID, 1, null));
            EventTriggerListener.Get(MyHelpClass.GetChildGameObject(go, "MoneyItemBg")).onRelease = (GameObject obj) => Singleton<UIManager>.Instance.Close<UIItemInfo>();

            EventTriggerListener listener = EventTriggerListener.Get(go);
            // A click opens UISelectButton with a "下架" action that sends a remove request for this
            // AuctionDfid. Nothing is removed from the list here.
            listener.onClick = (GameObject obj) =>
            {
                Singleton<UIManager>.Instance.Show<UISelectButton>().SetShowBtn("下架", () => Singleton<AuctionService>.Instance.SendRemoveAuctionRequest(nAuctionInfo.AuctionDfid), ShowBtnType.Bag);
            };
        }

        //未上架的背包物品信息
        private void SetWeiShangJiaItemData(GameObject go, Model.Item item)
        {
            // The quality background goes on the clone's own Image rather than on a child.
            string quality = "";
            if (item.NItemMetadata != null) quality = CommonUtiles.GetItemQualityName(item.NItemMetadata.ItemQuality);
            else quality = CommonUtiles.GetItemQualityName(item.ItemDefine.Quality);
            go.GetComponent<Image>().sprite = CommonUtiles.GetSprite("背包_" + quality);
            MyHelpClass.GetChildComponent<Image>(go, "ItemIcon").sprite = CommonUtiles.GetSprite(item.ItemDefine.Icon);
            MyHelpClass.GetChildComponent<Text>(go, "ItemCount").text = item.Count.ToString();
            EventTriggerListener listener = EventTriggerListener.Get(go);
            listener.onPress = (GameObject obj) => Singleton<UIManager>.Instance.Show<UIItemInfo>().SetItemData(item);
            listener.onRelease = (GameObject obj) => Singleton<UIManager>.Instance.Close<UIItemInfo>();

            // A click makes this item the selection, and the count field is prefilled with its
            // full stack.
            listener.onClick = (GameObject obj) => SetSelectItemData(item);
        }

        //设置选中的物品
        private void SetSelectItemData(Model.Item item)
        {
            //重置选中的物品
            if (item == null)
            {
                // Resetting hides the quality background, removes the slot's info listeners and
                // clears SelectItem. The confirm handler relies on that null check.
                MyHelpClass.GetChildGameObject(SelectedItem, "ItemQualityBg").SetActive(false);
                EventTriggerListener.Get(SelectedItem).onPress = null;
                EventTriggerListener.Get(SelectedItem).onRelease = null;
                SelectItem = null;
            }
            else
            {
                SelectItem = item;
                Image itemQualityBg = MyHelpClass.GetChildComponent<Image>(SelectedItem, "ItemQualityBg");
                string quality = "";
                if (item.NItemMetadata != null) quality = CommonUtiles.GetItemQualityName(item.NItemMetadata.ItemQuality);
                else quality = CommonUtiles.GetItemQualityName(item.ItemDefine.Quality);
                itemQualityBg.sprite = CommonUtiles.GetSprite("背包_" + quality);
                itemQualityBg.gameObject.SetActive(true);
                MyHelpClass.GetChildComponent<Image>(SelectedItem, "ItemIcon").sprite = CommonUtiles.GetSprite(item.ItemDefine.Icon);
                EventTriggerListener.Get(SelectedItem).onPress = (GameObject obj) => Singleton<UIManager>.Instance.Show<UIItemInfo>().SetItemData(item);
                EventTriggerListener.Get(SelectedItem).onRelease = (GameObject obj) => Singleton<UIManager>.Instance.Close<UIItemInfo>();
                // Count defaults to the whole stack and price defaults to 1.
                ItemCountInputField.text = item.Count.ToString();
                MoneyCountInputField.text = "1";
            }
        }

        private void OnMoneyItemChange(int value)
        {
            // DropdownMap maps dropdown indexes 0 to 11 to a currency second type, and any other
            // index throws. The slot uses the first define with that SecondType, so at least one
            // must exist. Confirm instead finds the currency by option text, so the two agree only
            // when the option text matches that define's Name.
            ItemSecondType itemSecondType = DropdownMap[value];
            ItemDefine itemDefine = Singleton<DataManager>.Instance.ItemDefines.Values.Where(e => e.SecondType == itemSecondType).FirstOrDefault();
            string quality = CommonUtiles.GetItemQualityName(itemDefine.Quality);
            MyHelpClass.GetChildComponent<Image>(SelectedMoneyItem, "ItemQualityBg").sprite = CommonUtiles.GetSprite("背包_" + quality);
            MyHelpClass.GetChildComponent<Image>(SelectedMoneyItem, "ItemIcon").sprite = CommonUtiles.GetSprite(itemDefine.Icon);
            EventTriggerListener.Get(SelectedMoneyItem).onPress = (GameObject obj) => Singleton<UIManager>.Instance.Show<UIItemInfo>().SetItemData(new Model.Item("", itemDefine.ID, 1, null));
            EventTriggerListener.Get(SelectedMoneyItem).onRelease = (GameObject obj) => Singleton<UIManager>.Instance.Close<UIItemInfo>();
        }

        /// <summary>
        /// Rebuilds first, so the panel never shows stale lists when it becomes visible.
        /// </summary>
        public void Open()
        {
            RefreshUI();
            UIGameObject.SetActive(true);
        }

        /// <summary>
        /// Only hides the panel. Clones and the selection stay in place until the next RefreshUI.
        /// </summary>
        public void Close()
        {
            UIGameObject.SetActive(false);
        }
    }
}
