/*
 * Runs an auction search window. The user first filters tradeable item definitions locally by name
 * and level, then asks AuctionService for one page of matching auctions, six per page. Init points
 * AuctionManager's OnQueryAuctionInfoUpdate at the method that rebuilds the rows from
 * AuctionManager.QueryAuctionInfos. That method also re-enables the query and paging buttons,
 * which every outgoing request disables. The last sent search's item ids and qualities are kept so
 * the paging buttons can repeat it with another page number, using the manager's CurrentPage and
 * TotalPageNumber. The ShangJiaForm panel is handled by a separate UIAuctionShangJiaForm object,
 * refreshed through the manager's OnNAuctionInfosUpdate callback.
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
    public  class UIAuction:UIWindow
    {
        public GameObject UIGameObject;
        //find
        InputField QueryItemNameInputField;//搜索的名称
        InputField QueryMinLevelFindInputField;//搜索的最小等级
        InputField QueryMaxLevelFindInputField;//搜索的最大等级
        Dropdown QueryQualityDropdown;//搜索的品质
        Button QueryButton;//搜索按钮
        Button DefaultButton;//重置按钮

        //上架按钮
        Button ShangJiaBtn;//上架按钮

        //item
        ScrollRect AuctionListScrollView;//拍卖列表滚动组件
        Transform AuctionListContent;//拍卖列表的Content
        GameObject AuctionListItemPrefab;//拍卖列表的Prefab
        //下面是翻页：pageNumText | last ... next
        Text PageNumberText;//页码数
        Button LastPageButton;//上一页
        Button NextPageButton;//下一页

        //上架
        GameObject ShangJiaForm;//上架表单
        UIAuctionShangJiaForm UIAuctionShangJiaForm;//上架表单UI管理



        /// <summary>
        /// Item ids of the last search that was actually sent. While the list is empty, the paging
        /// buttons reset the results to an empty page instead of sending a request.
        /// </summary>
        List<int> QueryItemDefineIds = new List<int>();//搜索的物品Id列表
        List<int> QueryQualityList = new List<int>();//搜索的品质列表
        /// <summary>
        /// Lets OnQueryAuctionInfoUpdate destroy every spawned row, and lets a buy click find the
        /// AuctionDfid of the row it came from.
        /// </summary>
        Dictionary<GameObject, NAuctionInfo> UIAuctionItems=new Dictionary<GameObject, NAuctionInfo>();//UI物品列表，用字典管理GO对应的info
        public override void Init(GameObject uiGameObject)
        {
            // A repeated Init returns here, so listeners are not stacked on the same buttons.
            if (UIGameObject != null) return;
            UIGameObject = uiGameObject;
            MyHelpClass.GetChildComponent<Button>(UIGameObject, "ExitBtn").onClick.AddListener(() => Close());

            QueryItemNameInputField = MyHelpClass.GetChildComponent<InputField>(UIGameObject, "QueryItemNameInputField");
            QueryMinLevelFindInputField = MyHelpClass.GetChildComponent<InputField>(UIGameObject, "QueryMinLevelFindInputField");
            QueryMaxLevelFindInputField = MyHelpClass.GetChildComponent<InputField>(UIGameObject, "QueryMaxLevelFindInputField");
            QueryQualityDropdown = MyHelpClass.GetChildComponent<Dropdown>(UIGameObject, "QueryQualityDropdown");
            QueryButton = MyHelpClass.GetChildComponent<Button>(UIGameObject, "QueryButton"); QueryButton.onClick.AddListener(OnQueryButtonClick);//如果功能太多，把封装成函数，涵数的首字母为On
            DefaultButton = MyHelpClass.GetChildComponent<Button>(UIGameObject, "DefaultButton"); DefaultButton.onClick.AddListener(OnResetButtonClick);  

            ShangJiaBtn = MyHelpClass.GetChildComponent<Button>(UIGameObject, "ShangJiaBtn"); ShangJiaBtn.onClick.AddListener(OnShangJiaButtonClick);

            AuctionListScrollView = MyHelpClass.GetChildComponent<ScrollRect>(UIGameObject, "AuctionListScrollView");
            AuctionListContent = MyHelpClass.GetChildGameObject(UIGameObject, "AuctionListContent").transform;
            AuctionListItemPrefab = MyHelpClass.GetChildGameObject(UIGameObject, "AuctionListItemPrefab");
            // The template is hidden; each clone is switched on only after its fields are filled.
            AuctionListItemPrefab.SetActive(false);
            PageNumberText = MyHelpClass.GetChildComponent<Text>(UIGameObject, "PageNumberText");
            LastPageButton = MyHelpClass.GetChildComponent<Button>(UIGameObject, "LastPageButton"); LastPageButton.onClick.AddListener(OnLastPageButtonClick);
            NextPageButton = MyHelpClass.GetChildComponent<Button>(UIGameObject, "NextPageButton"); NextPageButton.onClick.AddListener(OnNextPageButtonClick);

            ShangJiaForm = MyHelpClass.GetChildGameObject(UIGameObject, "ShangJiaForm");
            ShangJiaForm.SetActive(false);
            UIAuctionShangJiaForm = new UIAuctionShangJiaForm(ShangJiaForm);

            //热更时候赋新值
            AuctionManager.Instance.OnQueryAuctionInfoUpdate = OnQueryAuctionInfoUpdate;
            AuctionManager.Instance.OnNAuctionInfosUpdate = RefreshShangJiaForm;
        }
        //重置输入框和下来框
        private void OnResetButtonClick()
        {
            QueryItemNameInputField.text = "";
            QueryMinLevelFindInputField.text = "";
            QueryMaxLevelFindInputField.text = "";
            // Index 0 is treated by OnQueryButtonClick as all qualities.
            QueryQualityDropdown.value = 0;
        }
        private void OnShangJiaButtonClick()
        {
            UIAuctionShangJiaForm.Open();
        }
        private void OnQueryButtonClick()
        {
            // Empty level boxes leave the range open from 0 to int.MaxValue. For example, min "10"
            // with an empty max matches level 10 and above. Non-empty text must be a whole number,
            // because int.Parse is used.
            int queryMaxLevel = int.MaxValue;
            int queryMinLevel = 0;
            if(!string.IsNullOrEmpty(QueryMaxLevelFindInputField.text))queryMaxLevel = int.Parse(QueryMaxLevelFindInputField.text);
            if (!string.IsNullOrEmpty(QueryMinLevelFindInputField.text)) queryMinLevel = int.Parse(QueryMinLevelFindInputField.text);
        List<int> qualities = new List<int>();
            // A selected index above 0 is sent unchanged as the quality number, so the option
            // order has to line up with ItemQuality's numeric values. Index 0 sends every
            // ItemQuality value instead.
            if (QueryQualityDropdown.value > 0)
            {
                qualities.Add(QueryQualityDropdown.value);
            }
            else
            {
                foreach (ItemQuality item in System.Enum.GetValues(typeof(ItemQuality)))//说明全选
                {
                    qualities.Add((int)item);
                }
            }
            // Keeps only definitions with IsDeal set whose Name contains the trimmed search text
            // and whose Level lies within the range. Empty text matches every name. For example, "
            // Sword " with min 5 and max 10 keeps tradeable definitions whose name contains
            // "Sword" at levels 5 to 10.
            var itemDefineIds = DataManager.Instance.ItemDefines.Values.Where(e => e.IsDeal && e.Name.Contains(QueryItemNameInputField.text.Trim())).Where(e => e.Level >= queryMinLevel && e.Level <= queryMaxLevel).Select(e => e.ID).ToList();//where里面的条件相当于“&&”
            if (itemDefineIds.Count==0)
            {
                 // With no matching definitions, no request is sent and the results become an
                 // empty page 1 of 1. QueryItemDefineIds keeps the previous search, so paging
                 // still repeats that one.
                 AuctionManager.Instance.SetQueryAuctionInfos(new List<NAuctionInfo>(), 1, 1);
            }
            else
            {   
                // Saved only when a request is sent, so the paging buttons repeat exactly this
                // search.
                QueryItemDefineIds = itemDefineIds;
                QueryQualityList = qualities;
                QueryButton.interactable = false;//先关闭按钮，避免重复请求
                LastPageButton.interactable = false;
                NextPageButton.interactable = false;
                // Always requests page 1 with a page size of 6; the paging handlers reuse the same
                // size.
                AuctionService.Instance.SendQueryAuctionsRequest(itemDefineIds, 1, 6, qualities);
            }
        }
        //上一页的具体事件
        private void OnLastPageButtonClick()
        {
            if (QueryItemDefineIds.Count == 0)
            {
                AuctionManager.Instance.SetQueryAuctionInfos(new List<NAuctionInfo>(), 1, 1);
            }
            else
            {
                int currentPage = AuctionManager.Instance.CurrentPage;
                int page = currentPage - 1;
                // Clamped at 1. On page 1 the new page equals currentPage, so nothing is sent and
                // the buttons stay enabled.
                if (page <= 0) page = 1;
                if (page != currentPage)
                {
                    QueryButton.interactable = false;//先关闭按钮，避免重复请求
                    LastPageButton.interactable = false;
                    NextPageButton.interactable = false;
                    AuctionService.Instance.SendQueryAuctionsRequest(QueryItemDefineIds, page, 6, QueryQualityList);
                }
            }
        }
        //下一页的具体事件
        private void OnNextPageButtonClick()
        {
            if (QueryItemDefineIds.Count == 0)
            {
                AuctionManager.Instance.SetQueryAuctionInfos(new List<NAuctionInfo>(), 1, 1);
            }
            else
            {
                int currentPage = AuctionManager.Instance.CurrentPage;
                int totalPages=AuctionManager.Instance.TotalPageNumber;
                int page = currentPage + 1;
                // Clamped to TotalPageNumber. For example, on page 3 of 3 the page stays 3, equals
                // currentPage, and no request goes out.
                if (page >= totalPages) page = totalPages;
                if (page != currentPage)
                {
                    QueryButton.interactable = false;//先关闭按钮，避免重复请求
                    LastPageButton.interactable = false;
                    NextPageButton.interactable = false;
                    AuctionService.Instance.SendQueryAuctionsRequest(QueryItemDefineIds, page, 6, QueryQualityList);
                }
            }
        }
        //刷新uI主要这个
        private void OnQueryAuctionInfoUpdate()
        {
            // The dictionary is cleared after the loop, since it cannot change while its keys are
            // being enumerated.
            foreach (var item in UIAuctionItems.Keys) GameObject.Destroy(item);
            UIAuctionItems.Clear();
            PageNumberText.text = string.Format("{0}/{1}",AuctionManager.Instance.CurrentPage, AuctionManager.Instance.TotalPageNumber);
            foreach(var info in AuctionManager.Instance.QueryAuctionInfos)//NAuctionInfo
            {
                ItemDefine itemDefine;
                // A row is skipped when either the auctioned item's definition or the currency's
                // definition is not found in DataManager.
                if (!DataManager.Instance.ItemDefines.TryGetValue(info.NItemInfo.itemDefineId, out itemDefine)) continue;
                ItemDefine moneyItemDefine;
                if (!DataManager.Instance.ItemDefines.TryGetValue(info.MoneyDefineId, out moneyItemDefine)) continue;
                // Creating the clone under the content with worldPositionStays false keeps the
                // template's local layout.
                GameObject go = GameObject.Instantiate(AuctionListItemPrefab, AuctionListContent.transform,false);//放在content里面

                MyHelpClass.GetChildComponent<Image>(go, "AuctionItemIcon").sprite = CommonUtiles.GetSprite(itemDefine.Icon);
                MyHelpClass.GetChildComponent<Text>(go, "AuctionItemCountText").text = "x" + info.NItemInfo.Count.ToString();
                GameObject itemObj= MyHelpClass.GetChildComponent<Image>(go, "AuctionItemBg").gameObject;//背景上挂载脚本

                //按下显示物品信息，松开关闭
                var trigger = EventTriggerListener.Get(itemObj);
                // The press and release handlers capture this iteration's info, because C# foreach
                // variables are new on each pass.
                trigger.onPress = (obj)=>
                {
                    Singleton<UIManager>.Instance.Show<UIItemInfo>().SetItemData(new Item(info.NItemInfo));
                };
                trigger.onRelease = (obj) =>
                {
                    Singleton<UIManager>.Instance.Close<UIItemInfo>();
                };


                MyHelpClass.GetChildComponent<Text>(go, "ItemNameText").text = itemDefine.Name;
                MyHelpClass.GetChildComponent<Text>(go, "LevelNameText").text = itemDefine.LevelName;
                // Hours from the local clock to ExpireDatetime, rounded half away from zero: 2.5
                // shows 3 and 2.4 shows 2. An expiry in the past gives a negative number.
                double time = (info.ExpireDatetime.Value-DateTime.Now).TotalHours;//拍卖到期的剩余时间
                MyHelpClass.GetChildComponent<Text>(go, "TimeText").text=Math.Round(time, MidpointRounding.AwayFromZero).ToString()+"小时";

                //money div
                GameObject moneyItem = MyHelpClass.GetChildGameObject(go, "MoneyItem");
                // SumPrice is shown as is, next to the icon of the MoneyDefineId definition.
                MyHelpClass.GetChildComponent<Text>(moneyItem, "MoneyCountText").text = info.SumPrice.ToString();
                MyHelpClass.GetChildComponent<Image>(moneyItem, "MoneyItemIcon").sprite = CommonUtiles.GetSprite(moneyItemDefine.Icon);

                //按下显示货币信息，松开关闭
                var moneyTrigger = EventTriggerListener.Get(moneyItem);
                moneyTrigger.onPress = (obj) =>
                {
                    Singleton<UIManager>.Instance.Show<UIItemInfo>().SetItemData(new Item("",moneyItemDefine.ID,1,null));
                };
                moneyTrigger.onRelease = (obj) =>
                {
                    Singleton<UIManager>.Instance.Close<UIItemInfo>();
                };

                Button buyButton = MyHelpClass.GetChildComponent<Button>(go, "BuyButton");
                //判断该拍卖是否在自己的拍卖列表中（对应dfid），是则隐藏购买按钮
                bool isOwnAuction=Singleton<AuctionManager>.Instance.NAuctionInfos.Where(e => e.AuctionDfid == info.AuctionDfid).FirstOrDefault()!=null;
                if (isOwnAuction)
                {
                    buyButton.gameObject.SetActive(false);
                }
                else
                {
                    buyButton.gameObject.SetActive(true);
                    // Passes the row object rather than info, so the click looks up the auction in
                    // UIAuctionItems.
                    buyButton.onClick.AddListener(() => OnAuctionItemClick(go));
                }

                UIAuctionItems[go] = info;
                go.SetActive(true);//不在创建前激活，创建后再手动激活
            }
            //最后恢复搜索和翻页按钮
            QueryButton.interactable = true;
            LastPageButton.interactable = true;
            NextPageButton.interactable = true;

        }
        //购买拍卖物品的具体事件
        private void OnAuctionItemClick(GameObject go)//UIAuctionItems
        {
            AuctionService.Instance.SendBuyAuctionItemRequest(UIAuctionItems[go].AuctionDfid);//AuctionDfid是物品在拍卖系统中的唯一标志
        }
        private void RefreshShangJiaForm()
        {
            // AuctionManager calls this through the OnNAuctionInfosUpdate callback set in Init.
            UIAuctionShangJiaForm.RefreshUI();
        }
        //关闭上架界面并清空搜索结果
        public void RefreshUI()
        {
            UIAuctionShangJiaForm.Close();
            AuctionManager.Instance.SetQueryAuctionInfos(new List<NAuctionInfo>(), 1, 1);
        }
    }
}
