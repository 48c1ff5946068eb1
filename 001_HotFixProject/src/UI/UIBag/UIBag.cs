/*
 * Drives the bag panel. Init finds the slot template, grid and scroll view, builds one slot per
 * unit of bag capacity and hooks six filter toggles. A toggle turning on, or BagManager's
 * UIBagRefresh event, calls RefreshUI, which restarts a coroutine on StartGame. The coroutine
 * filters and sorts BagManager's items, grows the slot list to the current capacity, fills slots
 * in order and clears the rest. It yields between stages, so the work is spread over several fixed
 * updates.
 */
using DG.Tweening;
using HotFix_Project.Manager;
using HotFix_Project.Model;
using HotFix_Project.Services;
using SkillBridge.Message;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace HotFix_Project.UI.UIBag
{
    

    public class UIBag : Singleton<UIBag>
    {
        


        /// <summary>
        /// 属性面板
        /// </summary>
        public GameObject UIGameObject;

        /// <summary>
        /// Item
        /// </summary>
        private GameObject ItemPrefab;
        private GameObject ItemContent;
        private ScrollRect ItemScrollView;

        /// <summary>
        /// 格子集合
        /// </summary>
        private List<UIBagItem> uiBagItems = new List<UIBagItem>();

        /// <summary>
        /// Lets a new refresh stop the one still running, so at most one refresh coroutine fills
        /// the slots at a time.
        /// </summary>
        private Coroutine refreshCoroutine;


        public void Init(GameObject uiGameObject)
        {
            //界面物体赋值
            UIGameObject = uiGameObject;

            //获取滚动区域
            ItemPrefab = MyHelpClass.GetChildComponent<Transform>(uiGameObject, "ItemPrefab").gameObject;
            ItemPrefab.SetActive(false);
            ItemContent = MyHelpClass.GetChildComponent<Transform>(uiGameObject, "ItemContent").gameObject;
            ItemScrollView = MyHelpClass.GetChildComponent<ScrollRect>(uiGameObject, "ItemScrollView");
            // The cell edge is the view width less 50, split five ways; a 550-wide view gives
            // cells of 100 by 100.
            float ScrollViewWidth = ItemScrollView.GetComponent<RectTransform>().rect.width;
            float itemSize = (ScrollViewWidth - 50) / 5;
            ItemContent.GetComponent<GridLayoutGroup>().cellSize = new Vector2(itemSize, itemSize);
            

            // Each toggle's "红缨" child follows its on state. Turning a toggle on also scales its
            // "MinText" child to 1.3, scrolls the list to the top (normalized position 1) and
            // refreshes with that toggle as the filter. Turning it off only resets the scale and
            // hides the child.
            foreach (string toggleName in toggleNames)
            {
                toggleDic[toggleName] = MyHelpClass.GetChildComponent<Toggle>(uiGameObject, toggleName);



                GameObject hongYin = MyHelpClass.GetChildGameObject(toggleDic[toggleName].gameObject, "红缨");
                hongYin.SetActive(toggleDic[toggleName].isOn);
                toggleDic[toggleName].onValueChanged.AddListener((bool isOn) =>
                {
                    hongYin.SetActive(isOn);
                    GameObject MinText = MyHelpClass.GetChildGameObject(toggleDic[toggleName].gameObject, "MinText");
                    if (isOn)
                    {
                        ItemScrollView.verticalNormalizedPosition = 1f;
                        MinText.transform.localScale = new Vector3(1.3f, 1.3f, 1);
                        currentToggleName = toggleName;
                        RefreshUI();
                    }
                    else
                    {
                        MinText.transform.localScale = new Vector3(1, 1, 1);
                    }
                });
            }


            // Slots made here match the capacity at Init; the refresh coroutine adds more if the
            // capacity grows later.
            uiBagItems.Clear();
            for (int index = 0; index < BagManager.Instance.BagCapacity; index++)
            {
                CreateOneSlot();
            }


            // Removing before adding keeps a single subscription if Init runs more than once.
            BagManager.Instance.UIBagRefresh -= RefreshUI;
            BagManager.Instance.UIBagRefresh += RefreshUI;

            ItemService.Instance.OnItemUseResult -= OnItemUseResult;
            ItemService.Instance.OnItemUseResult += OnItemUseResult;
        }

        /// <summary>
        /// Only failures are shown, as a tip with 1.2f passed to SetContent; successes are ignored
        /// here.
        /// </summary>
        private void OnItemUseResult(Result result, string msg)
        {
            if (result== Result.Failed)
            UIManager.Instance.Show<UITips>().SetContent(msg,1.2f);
        }

        /// <summary>
        /// 刷新界面
        /// </summary>
        public void RefreshUI()
        {
            // Refreshing is skipped until Init has set the panel and while the panel is inactive,
            // so changes to a hidden bag do no work until a later call.
            if (UIGameObject == null)
                return;

            if (!UIGameObject.activeSelf)
                return;


            // Stopping the previous coroutine means a burst of refresh calls ends with only the
            // newest one filling slots.
            if (refreshCoroutine != null)
                StartGame.Instance.StopCoroutine(refreshCoroutine);
            refreshCoroutine = StartGame.Instance.StartCoroutine(AsyncRefreshUI());
        }

        /// <summary>
        /// 异步刷新界面
        /// </summary>
        /// <returns></returns>
        private IEnumerator AsyncRefreshUI()
        {
            //1.0 获取指定的类型背包id,如果没有，获取全部的
            List<BagItem> allBagItems = BagManager.Instance.bagItems;
            List<BagItem> currentBagItems = new List<BagItem>();
            // "suoyouToggle" has no entry in the map, so it shows every bag item without
            // filtering.
            if (toggleNameMapItemType.ContainsKey(currentToggleName))
            {
                ItemType currentType = toggleNameMapItemType[currentToggleName];
                currentBagItems = allBagItems.Where(bagItem =>
                {
                    // Under a type filter, items whose define id is missing from DataManager are
                    // left out.
                    if (!Singleton<DataManager>.Instance.ItemDefines.ContainsKey(bagItem.ItemDefineId))
                        return false;
                    return Singleton<DataManager>.Instance.ItemDefines[bagItem.ItemDefineId].Type == currentType;
                }).ToList();
            }
            else
                currentBagItems.AddRange(allBagItems);


            //2.0 将物品ID进行排序以便查询
            currentBagItems.Sort((a, b) =>
            {
                return a.ItemDefineId.CompareTo(b.ItemDefineId);
            });


            yield return new WaitForFixedUpdate();

            //3.0先创建格子
            int needAddCapacity = BagManager.Instance.BagCapacity - uiBagItems.Count;
            // Slots are only ever added, never removed. A smaller capacity leaves the extra slots
            // in place, and they are cleared below.
            if (needAddCapacity > 0)
            {
                for (int i = 0; i < needAddCapacity; i++)
                {
                    CreateOneSlot();
                }
            }


            yield return new WaitForFixedUpdate();



            //1 将可以存放的物品数量赋值给BagItem
            //2 在将所有格子数据清空
            int index = 0;
            for (; index < currentBagItems.Count; index++)
            {
                BagItem currentBagItem = currentBagItems[index];
                // Items beyond the slot count are not shown.
                if (index >= uiBagItems.Count)
                {
                    break;
                }
                uiBagItems[index].SetItemData(currentBagItem);
                // This yields after filling indexes 10, 15, 20 and so on, so eleven slots fill
                // before the first pause and later ones fill in batches of five.
                if (index + 1 >= 10 && index % 5 == 0)
                {
                    yield return new WaitForFixedUpdate();
                }
            }


            yield return new WaitForFixedUpdate();
            // index carries on from the filling loop, so every slot after the last shown item is
            // cleared.
            for (; index < uiBagItems.Count; index++)
            {
                uiBagItems[index].ClearItemData();
            }
            yield return new WaitForFixedUpdate();
        }


        /// <summary>
        /// 创建物品格子
        /// </summary>
        private void CreateOneSlot()
        {
            //创建物品格子
            GameObject itemGo = GameObject.Instantiate(ItemPrefab);
            //设置父亲为物体
            itemGo.transform.SetParent(ItemContent.transform, false);

            UIBagItem uiBagItem = new UIBagItem();
            uiBagItem.Init(itemGo);
            uiBagItems.Add(uiBagItem);
        }








        /// <summary>
        /// 切换按钮
        /// </summary>

        Dictionary<string, Toggle> toggleDic = new Dictionary<string, Toggle>();
        List<string> toggleNames = new List<string>()
        {
            "suoyouToggle",
            "zhuangbeiToggle",
            "cailiaoToggle",
            "shujuanToggle",
            "dituToggle",
            "xiaohaopinToggle"
        };

        string currentToggleName = "suoyouToggle";
        Dictionary<string, ItemType> toggleNameMapItemType = new Dictionary<string, ItemType>()
        {
            { "zhuangbeiToggle",ItemType.Equip},
            { "cailiaoToggle",ItemType.Material},
            { "shujuanToggle",ItemType.Book},
            { "dituToggle",ItemType.Map},
            { "xiaohaopinToggle",ItemType.Drug},
        };
        
        
    }
}
