/*
 * Runs a trade window that hands over the items a task asks for. SetTaskData must be called before
 * confirming. It clears clones from any earlier trade, stores the task definition, fills in both
 * parties and clones one slot per bag item. Clicking a bag slot hides it and adds a clone to the
 * player's offer, recorded in MyDealItemObjs; clicking that clone undoes the move. The lock button
 * freezes both kinds of click, and confirm works only while locked. Confirm checks the offer
 * against the task's target list and, if every entry is covered, sends the task id to TaskService
 * and closes.
 */
using HotFix_Project.Manager;
using HotFix_Project.Model;
using HotFix_Project.Services;
using SkillBridge.Message;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace HotFix_Project.UI
{
    public class UIDeal : UIWindow
    {
        public GameObject UIGameObject;
        public Image MyIcon;
        public Text MyNameText;
        public Image OthersIcon;
        public Text OthersNameText;
        public Transform MyDealContent;
        public GameObject MyDealItemPrefab;
        public Transform OthersDealContent;
        public GameObject OthersDealItemPrefab;
        public Transform BagItemContent;
        public GameObject BagItemPrefab;
        public Image MyDealBg;
        public Image OthersDealBg;
        public Image BagItemBg;
        public Button SuodingBtn;
        public Button QuedingBtn;
        public Button ExitBtn;

        //背包中可选择的物品对象
        private List<GameObject> BagItemObjs = new List<GameObject>();
        //自己交易物品对应物品对象
        private Dictionary<GameObject, Item> MyDealItemObjs = new Dictionary<GameObject, Item>();
        //界面是否锁定
        private bool IsLock = false;

        /// <summary>
        /// Holds the task being traded for. It is set in SetTaskData and read by Queding for both
        /// the target list and the ID.
        /// </summary>
        private NewTaskDenfine NewTaskDenfine;

        public override void Init(GameObject uiObj)
        {
            // Widgets are bound only once per window; SetTaskData is what resets the window for
            // each new trade.
            if (UIGameObject != null) return;
            UIGameObject = uiObj;

            ExitBtn = MyHelpClass.GetChildComponent<Button>(UIGameObject, "ExitBtn");
            ExitBtn.onClick.AddListener(()=> { Close(); });
            MyIcon = MyHelpClass.GetChildComponent<Image>(UIGameObject, "MyIcon");
            MyNameText=MyHelpClass.GetChildComponent<Text>(UIGameObject, "MyNameText");
            OthersIcon = MyHelpClass.GetChildComponent<Image>(UIGameObject, "OthersIcon");
            OthersNameText = MyHelpClass.GetChildComponent<Text>(UIGameObject, "OthersNameText");
            MyDealContent = MyHelpClass.GetChildComponent<Transform>(UIGameObject, "MyDealContent");
            // The three prefabs are template children inside the window. They are hidden here, and
            // only their clones are ever shown.
            MyDealItemPrefab = MyHelpClass.GetChildComponent<Transform>(UIGameObject, "MyDealItemPrefab").gameObject;
            MyDealItemPrefab.SetActive(false);
            OthersDealContent = MyHelpClass.GetChildComponent<Transform>(UIGameObject, "OthersDealContent");
            OthersDealItemPrefab = MyHelpClass.GetChildComponent<Transform>(UIGameObject, "OthersDealItemPrefab").gameObject;
            OthersDealItemPrefab.SetActive(false);
            BagItemContent = MyHelpClass.GetChildComponent<Transform>(UIGameObject, "BagItemContent");
            BagItemPrefab = MyHelpClass.GetChildComponent<Transform>(UIGameObject, "BagItemPrefab").gameObject;
            BagItemPrefab.SetActive(false);
            MyDealBg = MyHelpClass.GetChildComponent<Image>(UIGameObject, "MyDealBg");
            OthersDealBg = MyHelpClass.GetChildComponent<Image>(UIGameObject, "OthersDealBg");
            BagItemBg = MyHelpClass.GetChildComponent<Image>(UIGameObject, "BagItemBg");
            SuodingBtn = MyHelpClass.GetChildComponent<Button>(UIGameObject, "SuodingBtn");
            SuodingBtn.onClick.AddListener(Suoding);
            QuedingBtn = MyHelpClass.GetChildComponent<Button>(UIGameObject, "QuedingBtn");
            QuedingBtn.onClick.AddListener(Queding);
        }

        //确定
        private void Queding()
        {
            // Confirm does nothing unless the window is locked, matching QuedingBtn being
            // interactable only in that state.
            if (!IsLock)
                return;
            
            //判断物品是否足够
            bool isPanduan = true;
            // TaskTargetNumber is read as a flat comma list of id,count pairs, with empty entries
            // dropped. For example, "3001,2,3002,1," gives [3001,2,3002,1], which is checked as
            // item 3001 needing 2 and item 3002 needing 1.
            List<int> taskTargetNumbers = NewTaskDenfine.TaskTargetNumber.Split(',')
                .Where(s => !string.IsNullOrEmpty(s)).Select(e=>int.Parse(e)).ToList();
            
            for(int i=0;i< taskTargetNumbers.Count;i=i+2)
            {
                int itemDefineId = taskTargetNumbers[i];
                int count = taskTargetNumbers[i+1];
                // Each pair needs one single offered item whose define ID matches and whose own
                // Count is at least the required count. Counts from several offered stacks of the
                // same item are not added together. Offered items that are not in the list are
                // allowed.
                if (MyDealItemObjs.Values.Where(e=>e.ItemDefine.ID== itemDefineId&&e.Count>=count).FirstOrDefault()==null)
                {
                    isPanduan = false;
                    break;
                }
            }


            if(!isPanduan)
            {
                // On a shortfall the window stays open and locked, so the player can unlock it and
                // change the offer.
                Singleton<UIManager>.Instance.Show<UIMessageBox>()
                    .SetMessageBox("提示", "所需物品不足", MessageBoxType.Information, "确定", null, "取消");
                return;
            }
            // Only the task's Dfid is sent, looked up through TaskManager from the definition ID.
            // The offered items are used only for the local check above.
            Singleton<TaskService>.Instance.SendDealTaskRequest(Singleton<TaskManager>.Instance.GetNTaskInfoByDefineId(NewTaskDenfine.ID).TaskDfid);

            Close();

        }

        //锁定
        private void Suoding()
        {
            // Each press flips the lock. Unlocking restores white panels, locking tints all three
            // panels dark grey, and confirm is enabled only in the locked state.
            if(IsLock)
            {
                //解锁
                MyDealBg.color = new Color(1, 1, 1, 1);
                OthersDealBg.color = new Color(1, 1, 1, 1);
                BagItemBg.color = new Color(1, 1, 1, 1);
            }
            else
            {
                MyDealBg.color = new Color(0.19607843137254901960784313725490f, 0.19607843137254901960784313725490f, 0.19607843137254901960784313725490f, 1);
                OthersDealBg.color = new Color(0.19607843137254901960784313725490f, 0.19607843137254901960784313725490f, 0.19607843137254901960784313725490f, 1);
                BagItemBg.color = new Color(0.19607843137254901960784313725490f, 0.19607843137254901960784313725490f, 0.19607843137254901960784313725490f, 1);
            }
            IsLock = !IsLock;
            QuedingBtn.interactable = IsLock;
        }

        //初始化数据
        public void SetTaskData(NewTaskDenfine newTaskDenfine)
        {
            //初始化数据
            foreach (var obj in BagItemObjs)
                UnityEngine.Object.Destroy(obj);
            // Clones from the previous trade are destroyed and their lists cleared before new ones
            // are built, so reopening the window does not stack duplicate slots.
            BagItemObjs.Clear();
            foreach (GameObject item in MyDealItemObjs.Keys)
                UnityEngine.Object.Destroy(item);
            MyDealItemObjs.Clear();
            NewTaskDenfine = newTaskDenfine;

            //初始化界面数据
            MyIcon.sprite = CommonUtiles.GetSprite("道仙女Icon");
            // The player's side uses a fixed icon key and the current character's name. The other
            // side shows the NPC given by the task's target ID.
            MyNameText.text = Singleton<User>.Instance.currentNCharacterInfo.Name;
            OthersIcon.sprite = CommonUtiles.GetSprite(Singleton<DataManager>.Instance.NpcDefine[newTaskDenfine.TaskTargetID].Icon);
            OthersNameText.text = Singleton<DataManager>.Instance.NpcDefine[newTaskDenfine.TaskTargetID].Name;

            foreach (var bagItem in Singleton<BagManager>.Instance.bagItems)
            {
                // One clone is made per bag entry, in bag order. Each lambda captures its own item
                // and go, because both are declared inside the loop body.
                GameObject go = UnityEngine.Object.Instantiate(BagItemPrefab, BagItemContent, false);

                ItemDefine itemDefine = Singleton<DataManager>.Instance.ItemDefines[bagItem.ItemDefineId];
                // The item is looked up by its instance id, so the offer holds the concrete item
                // with its Count, not just the definition.
                Item item = Singleton<ItemManager>.Instance.Items[bagItem.ItemDfid];

                // A click moves the item into the offer. Press and release show and hide the item
                // details, so holding a slot previews it.
                EventTriggerListener.Get(go).onClick = (GameObject obj)=> OnBagItemClick(item, go);
                EventTriggerListener.Get(go).onPress = (GameObject obj) => Singleton<UIManager>.Instance.Show<UIItemInfo>().SetItemData(item);
                EventTriggerListener.Get(go).onRelease = (GameObject obj) => Singleton<UIManager>.Instance.Close<UIItemInfo>();

                MyHelpClass.GetChildComponent<Image>(go, "ItemIcon").sprite = CommonUtiles.GetSprite(itemDefine.Icon);
                BagItemObjs.Add(go);
                go.SetActive(true);
            }

            //锁定
            IsLock = false;
            // Every new trade starts unlocked, with white panels and confirm disabled.
            MyDealBg.color = new Color(1, 1, 1, 1);
            OthersDealBg.color = new Color(1, 1, 1, 1);
            BagItemBg.color = new Color(1, 1, 1, 1);
            QuedingBtn.interactable= false;

        }

        //交易物品时，点击背包里的物品
        private void OnBagItemClick(Item item, GameObject bagItemGo)
        {
            if (IsLock)
                return;
            // The bag slot is hidden rather than destroyed, so RemoveMyDealItem can show it again.
            // While hidden it receives no clicks, so the same item cannot be offered twice.
            bagItemGo.SetActive(false);
            GameObject go = UnityEngine.Object.Instantiate(MyDealItemPrefab, MyDealContent, false);

            EventTriggerListener.Get(go).onClick = (GameObject obj) => RemoveMyDealItem(go, bagItemGo);
            EventTriggerListener.Get(go).onPress = (GameObject obj) => Singleton<UIManager>.Instance.Show<UIItemInfo>().SetItemData(item);
            EventTriggerListener.Get(go).onRelease = (GameObject obj) => Singleton<UIManager>.Instance.Close<UIItemInfo>();

            MyHelpClass.GetChildComponent<Image>(go, "ItemIcon").sprite = CommonUtiles.GetSprite(item.ItemDefine.Icon);
            // The map is keyed by the offer clone, which is the object RemoveMyDealItem receives
            // when the clone is clicked.
            MyDealItemObjs[go] = item;
            go.SetActive(true);
        }

        //移除自己交易物品
        private void RemoveMyDealItem(GameObject go,GameObject bagItemGo)
        {
            // A locked offer cannot be changed; unlocking with the lock button re-enables removal.
            if (IsLock)
                return;
            MyDealItemObjs.Remove(go);
            UnityEngine.Object.Destroy(go);
            bagItemGo.SetActive(true);
        }
    }
}
