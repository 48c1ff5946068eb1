/*
 * Drives the task window: a left list of visible tasks filtered by group, a right panel with the
 * selected task's description, objective tip, rewards and hand-in button, and a reward popup. Init
 * looks up widgets by child name, hides the templates that entries are cloned from, and subscribes
 * RefreshUI to TaskManager.OnRefreshTaskUI; OnDestroy removes that subscription. RefreshUI
 * rebuilds the list and picks a task, and OnTaskSelected rebuilds the right panel. SubmitTask
 * sends the hand-in request, and ShowAwardItems fills the popup with received items. Definitions
 * and names come from DataManager tables, and task progress comes from TaskManager.
 */
using HotFix_Project.Manager;
using HotFix_Project.Services;
using SkillBridge.Message;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace HotFix_Project.UI
{
    public class UITask : UIWindow
    {
        public GameObject UIGameObject;

        public GameObject Mask;
        public Button CloseButton;

        public Toggle MainTaskTog;
        public Toggle DailyTaskTog;
        public Toggle OtherTaskTog;

        public ScrollRect LeftAllTaskItemScrollView;
        public Transform LeftAllTaskItemContent;
        public GameObject TaskItemPrefab;

        public GameObject RightTaskInfo;
        public Text TaskDescriptionText;
        public Text TipsContent;
        public Transform AllTaskAwardContent;
        public GameObject TaskAwardPrefab;
        public Button FinishBtn;
        public GameObject AwardPanel;
        public GameObject AwardPanelMask;
        public Transform AwardPanelContent;
        public GameObject AwardPanelItemPrefab;

        /// <summary>
        /// Clones created by RefreshUI, OnTaskSelected and ShowAwardItems; each method destroys its
        /// own list before building, so repeated calls do not stack entries.
        /// </summary>
        public List<GameObject> UITaskListItems = new List<GameObject>();
        public List<GameObject> UITaskAwardItems = new List<GameObject>();
        public List<GameObject> UIAwardPanelAwardItems = new List<GameObject>();

        /// <summary>
        /// Last task shown on the right; RefreshUI falls back to it when the shown group has no
        /// unfinished task, and SubmitTask reads it.
        /// </summary>
        public NewTaskDenfine SelectedTaskDefine;

        public TaskGroup ShowTaskGroup = TaskGroup.Main;

        public override void Init(GameObject uiObj)
        {
            // Guards against a second Init on the same controller, which would add every listener
            // again.
            if (UIGameObject != null) return;
            UIGameObject = uiObj;
            Mask = MyHelpClass.GetChildGameObject(UIGameObject, "Mask");
            EventTriggerListener.Get(Mask).onClick = (GameObject obj) => { Close(); };
            CloseButton = MyHelpClass.GetChildComponent<Button>(UIGameObject, "CloseButton");
            CloseButton.onClick.AddListener(() => { Close(); });
            MainTaskTog = MyHelpClass.GetChildComponent<Toggle>(UIGameObject, "MainTaskTog");
            DailyTaskTog = MyHelpClass.GetChildComponent<Toggle>(UIGameObject, "DailyTaskTog");
            OtherTaskTog = MyHelpClass.GetChildComponent<Toggle>(UIGameObject, "OtherTaskTog");
            // isOn is ignored, so the handler also runs when a toggle turns off. Each event sets
            // the group and rebuilds the list, and the last one to fire decides what is shown.
            MainTaskTog.onValueChanged.AddListener((isOn) =>
            {
                ShowTaskGroup = TaskGroup.Main;
                RefreshUI();
            });
            DailyTaskTog.onValueChanged.AddListener((isOn) =>
            {
                ShowTaskGroup = TaskGroup.Daily;
                RefreshUI();
            });
            OtherTaskTog.onValueChanged.AddListener((isOn) =>
            {
                ShowTaskGroup = TaskGroup.Other;
                RefreshUI();
            });
            LeftAllTaskItemScrollView = MyHelpClass.GetChildComponent<ScrollRect>(UIGameObject, "LeftAllTaskItemScrollView");
            LeftAllTaskItemContent = MyHelpClass.GetChildComponent<Transform>(UIGameObject, "LeftAllTaskItemContent");
            // Templates are disabled once here; clones are enabled one by one after being filled.
            TaskItemPrefab = MyHelpClass.GetChildComponent<Transform>(UIGameObject, "TaskItemPrefab").gameObject;
            TaskItemPrefab.SetActive(false);

            RightTaskInfo = MyHelpClass.GetChildGameObject(UIGameObject, "RightTaskInfo");
            RightTaskInfo.gameObject.SetActive(false);
            TaskDescriptionText = MyHelpClass.GetChildComponent<Text>(UIGameObject, "TaskDescriptiponText");
            TipsContent = MyHelpClass.GetChildComponent<Text>(UIGameObject, "TipsContent");
            AllTaskAwardContent = MyHelpClass.GetChildComponent<Transform>(UIGameObject, "AllTaskAwardContent");
            TaskAwardPrefab = MyHelpClass.GetChildGameObject(UIGameObject, "TaskAwardPrefab");
            TaskAwardPrefab.SetActive(false);
            FinishBtn = MyHelpClass.GetChildComponent<Button>(UIGameObject, "FinishBtn");
            // OnTaskSelected later clears this listener and re-adds it only for finished tasks,
            // keeping at most one SubmitTask handler on the button.
            FinishBtn.onClick.AddListener(SubmitTask);

            AwardPanel = MyHelpClass.GetChildGameObject(UIGameObject, "AwardPanel");
            AwardPanelMask = MyHelpClass.GetChildGameObject(UIGameObject, "AwardPanelMask");
            // Clicking the popup's mask hides only the award popup, not the whole window.
            EventTriggerListener.Get(AwardPanelMask).onClick = (GameObject obj) =>
            {
                AwardPanel.SetActive(false);
            };
            AwardPanelContent = MyHelpClass.GetChildGameObject(UIGameObject, "AwardPanelContent").transform;
            AwardPanelItemPrefab = MyHelpClass.GetChildGameObject(UIGameObject, "AwardPanelItemPrefab");
            AwardPanelItemPrefab.SetActive(false);
            // The subscription lasts until OnDestroy, which UIManager calls only when the window
            // is destroyed, so a cached and hidden window still refreshes on each event.
            TaskManager.Instance.OnRefreshTaskUI += RefreshUI;
        }


        /// <summary>
        /// Unsubscribing here stops TaskManager from calling RefreshUI on a controller whose
        /// widgets are gone.
        /// </summary>
        public override void OnDestroy()
        {
            TaskManager.Instance.OnRefreshTaskUI -= RefreshUI;
        }
        public void RefreshUI()
        {
            foreach (var item in UITaskListItems)
            {
                GameObject.Destroy(item);
            }
            UITaskListItems.Clear();
            // Keeps only IDs that have a define and belong to ShowTaskGroup, preserving
            // TaskManager's order.
            List<int> allTask = TaskManager.Instance.GetVisibleTaskDefineIds();
            List<int> showVisibleTaskDefine = new List<int>();
            foreach (int id in allTask)
            {
                if (DataManager.Instance.NewTaskDenfine.ContainsKey(id) && DataManager.Instance.NewTaskDenfine[id].TaskGroup == ShowTaskGroup)
                {
                    showVisibleTaskDefine.Add(id);
                }
            }

            foreach (int id in showVisibleTaskDefine)
            {
                NewTaskDenfine newTaskDefine = null;
                if (!DataManager.Instance.NewTaskDenfine.TryGetValue(id, out newTaskDefine))
                {
                    continue;
                }
                GameObject taskObj = GameObject.Instantiate(TaskItemPrefab, LeftAllTaskItemContent, false);
                Text taskName = MyHelpClass.GetChildComponent<Text>(taskObj, "TaskName");
                taskName.text = newTaskDefine.TaskName;
                // newTaskDefine is declared inside the loop, so each button's closure selects its
                // own define.
                taskObj.GetComponent<Button>().onClick.AddListener(() =>
                {
                    OnTaskSelected(newTaskDefine);
                });
                // Submitted tasks keep the template's sprite; every other status, or no task info,
                // gets the unselected icon.
                if (TaskManager.Instance.GetNTaskInfoByDefineId(newTaskDefine.ID) != null &&
                    TaskManager.Instance.GetNTaskInfoByDefineId(newTaskDefine.ID).Status == TaskStatus.Submited)
                {
                }
                else
                {
                    taskObj.GetComponent<Image>().sprite = CommonUtiles.GetSprite("TaskItemUnSelectIcon");
                }
                taskObj.SetActive(true);
                UITaskListItems.Add(taskObj);
            }

            NewTaskDenfine defaultSelected = null;

            // The default pick is drawn from the group shown, and the last unfinished quest in the
            // list wins.
            foreach (var item in showVisibleTaskDefine)
            {
                if (TaskManager.Instance.GetNTaskInfoByDefineId(item) != null && TaskManager.Instance.GetNTaskInfoByDefineId(item).Status == TaskStatus.Unfinished)
                {
                    DataManager.Instance.NewTaskDenfine.TryGetValue(item, out defaultSelected);
                }
            }

            // Fallback order: the last unfinished task of the group, then the previous selection
            // even if it belongs to another group, then the last task in the list.
            if (defaultSelected != null)
            {
                OnTaskSelected(defaultSelected);
            }
            else
            {
                if (SelectedTaskDefine != null)
                {
                    OnTaskSelected(SelectedTaskDefine);
                }
                else
                {
                    NewTaskDenfine lastTaskDefine = null;
                    // LastOrDefault gives 0 for an empty list, and the right panel is hidden when
                    // no define has that ID.
                    if (DataManager.Instance.NewTaskDenfine.TryGetValue(showVisibleTaskDefine.LastOrDefault(), out lastTaskDefine))
                    {
                        OnTaskSelected(lastTaskDefine);
                    }
                    else
                    {
                        RightTaskInfo.gameObject.SetActive(false);
                    }
                }
            }

            // 0 is the bottom of a ScrollRect, so the list scrolls to its last entries.
            LeftAllTaskItemScrollView.verticalNormalizedPosition = 0;
        }


        /// <summary>
        /// Rebuilds the right side for one define. A define with no task info yet shows no hand-in
        /// button, as an unfinished one does.
        /// </summary>
        private void OnTaskSelected(NewTaskDenfine define)
        {
            foreach (var item in UITaskAwardItems)
            {
                GameObject.Destroy(item);
            }
            UITaskAwardItems.Clear();
            SelectedTaskDefine = define;
            // The description comes from the dialogue-and-content table through TaskContentID, not
            // from the define itself.
            TaskDescriptionText.text = DataManager.Instance.NewDailogAndTaskContentDefine[define.TaskContentID].Content;
            string tipText = "";
            // Talk and Kill tips name only the target NPC; other condition types leave the tip
            // empty.
            if (define.TaskConditionType == TaskConditionType.Talk)
            {
                tipText += "与" + DataManager.Instance.NpcDefine[define.TaskTargetID].Name + "交谈";
            }
            else if (define.TaskConditionType == TaskConditionType.Collect)
            {
                // TaskTargetNumber holds item ID and count pairs, and empty entries are dropped so
                // a trailing comma is harmless. For example "1001,3,1002,5," gives
                // [1001,3,1002,5], producing a count of 3 for item 1001 and 5 for item 1002,
                // followed by the NPC to hand them to.
                List<int> taskTargetNumber = define.TaskTargetNumber.Split(',').Where(e => !string.IsNullOrEmpty(e)).Select(e => int.Parse(e)).ToList();
                tipText += "找到";
                for (int i = 0; i < taskTargetNumber.Count; i += 2)
                {
                    tipText += string.Format("{0}个{1},", taskTargetNumber[i + 1], DataManager.Instance.ItemDefines[taskTargetNumber[i]].Name);
                }
                tipText += "交给" + DataManager.Instance.NpcDefine[define.TaskTargetID].Name;
            }
            else if (define.TaskConditionType == TaskConditionType.Kill)
            {
                tipText += "击败" + DataManager.Instance.NpcDefine[define.TaskTargetID].Name;
            }
            TipsContent.text = tipText;

            //经验
            if (define.TaskRewardEXP > 0)
            {
                // Experience appears as a reward tile only when positive, using the EXP sprite
                // with the amount as its count.
                GameObject expItem = GameObject.Instantiate(TaskAwardPrefab, AllTaskAwardContent, false);
                MyHelpClass.GetChildComponent<Image>(expItem, "ItemIcon").sprite = CommonUtiles.GetSprite("EXP");
                MyHelpClass.GetChildComponent<Text>(expItem, "ItemCount").text = define.TaskRewardEXP.ToString();
                expItem.SetActive(true);
                UITaskAwardItems.Add(expItem);
            }

            //物品
            if (!string.IsNullOrEmpty(define.TaskRewardItems))
            {
                // Reward items use the same ID,count pair format and are read two entries per
                // step.
                List<int> TaskAwardItems = define.TaskRewardItems.Split(',').Where(e => !string.IsNullOrEmpty(e)).Select(e => int.Parse(e)).ToList();
                for (int i = 0; i < TaskAwardItems.Count; i += 2)
                {

                    var awardDefine = DataManager.Instance.ItemDefines[TaskAwardItems[i]];
                    GameObject wujianItem = GameObject.Instantiate(TaskAwardPrefab, AllTaskAwardContent, false);
                    MyHelpClass.GetChildComponent<Image>(wujianItem, "ItemIcon").sprite = CommonUtiles.GetSprite(DataManager.Instance.ItemDefines[TaskAwardItems[i]].Icon);
                    MyHelpClass.GetChildComponent<Text>(wujianItem, "ItemCount").text = TaskAwardItems[i + 1].ToString();
                    // Press shows an item preview built from the reward's define ID and release
                    // closes it, giving a press-and-hold tooltip. awardDefine is declared per
                    // iteration, so each tile previews its own item.
                    EventTriggerListener.Get(wujianItem).onPress = (GameObject obj) =>
                    {
                        Singleton<UIManager>.Instance.Show<UIItemInfo>().SetItemData(new Model.Item("",awardDefine.ID));
                    };
                    EventTriggerListener.Get(wujianItem).onRelease = (GameObject obj) =>
                    {
                        Singleton<UIManager>.Instance.Close<UIItemInfo>();
                    };
                    wujianItem.SetActive(true);
                    UITaskAwardItems.Add(wujianItem);
                }
            }

            // Null task info compares unequal to Finished here, and the next branch treats it as
            // Unfinished through ??.
            if (TaskManager.Instance.GetNTaskInfoByDefineId(define.ID)?.Status == TaskStatus.Finished)
            {
                FinishBtn.gameObject.SetActive(true);
                FinishBtn.interactable = true;
                // Listeners are cleared before re-adding, so a task selected repeatedly still
                // submits only once per click.
                FinishBtn.onClick.RemoveAllListeners();
                FinishBtn.onClick.AddListener(SubmitTask);
                MyHelpClass.GetChildComponent<Text>(FinishBtn.gameObject, "Text").text = "完成";
            }
            else if ((TaskManager.Instance.GetNTaskInfoByDefineId(define.ID)?.Status ?? TaskStatus.Unfinished) == TaskStatus.Unfinished)
            {
                FinishBtn.gameObject.SetActive(false);
                FinishBtn.onClick.RemoveAllListeners();
            }
            else if (TaskManager.Instance.GetNTaskInfoByDefineId(define.ID)?.Status == TaskStatus.Submited)
            {
                // Submitted tasks show the button disabled with its label changed; statuses
                // matching no branch leave the button as it was.
                FinishBtn.gameObject.SetActive(true);
                FinishBtn.interactable = false;
                MyHelpClass.GetChildComponent<Text>(FinishBtn.gameObject, "Text").text = "已完成";

                FinishBtn.onClick.RemoveAllListeners();
            }
            // The panel is shown last, after every part has been filled.
            RightTaskInfo.gameObject.SetActive(true);
        }

        private void SubmitTask()
        {
            if (SelectedTaskDefine != null)
            {
                // Submits by the task info's TaskDfid, looked up from the selected define, not by
                // the define ID.
                NTaskInfo task = TaskManager.Instance.GetNTaskInfoByDefineId(SelectedTaskDefine.ID);
                TaskService.Instance.SendQuestSubmit(task.TaskDfid);
            }
        }

        /// <summary>
        /// Rebuilds the award popup from item infos, one tile per entry wrapped in a Model.Item for
        /// its icon and preview, then shows the popup.
        /// </summary>
        internal void ShowAwardItems(List<NItemInfo> awardItemInfos)
        {
            foreach (var item in UIAwardPanelAwardItems)
            {
                GameObject.Destroy(item);
            }
            UIAwardPanelAwardItems.Clear();
            foreach (var item in awardItemInfos)
            {
                HotFix_Project.Model.Item awardItem = new Model.Item(item);
                GameObject awardObj = GameObject.Instantiate(AwardPanelItemPrefab, AwardPanelContent, false);
                MyHelpClass.GetChildComponent<Image>(awardObj, "ItemIcon").sprite = CommonUtiles.GetSprite(awardItem.ItemDefine.Icon);
                EventTriggerListener.Get(awardObj).onPress = (GameObject obj) =>
                {
                    // awardItem is declared inside the loop, so each tile previews the item it was
                    // built from.
                    Singleton<UIManager>.Instance.Show<UIItemInfo>().SetItemData(awardItem);
                };
                EventTriggerListener.Get(awardObj).onRelease = (GameObject obj) =>
                {
                    Singleton<UIManager>.Instance.Close<UIItemInfo>();
                };
                awardObj.SetActive(true);
                UIAwardPanelAwardItems.Add(awardObj);
            }
            AwardPanel.SetActive(true);

        }
    }
}
