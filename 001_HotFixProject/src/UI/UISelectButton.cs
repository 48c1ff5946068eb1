/*
 * Shows a small list of action buttons during battle, in either a task group or a bag group.
 * SetShowBtn destroys the old buttons, creates the first one in the chosen group and makes only
 * that group visible. SetNextBtn then appends to whichever group is active, so it depends on
 * SetShowBtn having run first. Every button runs its action and then closes the window, and every
 * clone is tracked so ClearAllButton can destroy it.
 */
namespace HotFix_Project.UI
{
    using System.Collections.Generic;
    using UnityEngine;

    using UnityEngine.UI;

    using System.Text;

    /// <summary>
    /// 战斗中的UI提示选择
    /// </summary>
    public class UISelectButton : UIWindow
    {
        /// <summary>
        /// 对话窗口
        /// </summary>
        public GameObject UIGameObject;

        GameObject TaskGroup;

        GameObject BagGroup;

        GameObject TaskButtonPrefab;

        GameObject BagButtonPrefab;

        /// <summary>
        /// Holds every clone made by SetShowBtn and SetNextBtn. The prefabs themselves are never
        /// added.
        /// </summary>
        List<GameObject> Buttons = new List<GameObject>();

        public override void Init(GameObject uiGameObject)
        {
            if (UIGameObject != null)
                return;
            UIGameObject = uiGameObject;
            // A click anywhere on the window's root layer (outside a button) closes it; a button
            // click runs its own action first. Either close raises OnCloseAction.
            UIGameObject.AddComponent<EventTriggerListener>().onClick += OnSelectButtonLayerClick;
            TaskGroup = MyHelpClass.GetChildGameObject(UIGameObject, "TaskGroup");
            TaskGroup.AddComponent<UI2DanchoredPosition>();
            BagGroup = MyHelpClass.GetChildGameObject(UIGameObject, "BagGroup");
            BagGroup.AddComponent<UI2DanchoredPosition>();
            TaskButtonPrefab = MyHelpClass.GetChildGameObject(UIGameObject, "TaskButtonPrefab");
            BagButtonPrefab = MyHelpClass.GetChildGameObject(UIGameObject, "BagButtonPrefab");
            // The prefabs are children of the window and stay inactive as templates, while each
            // clone is activated after its label and listener are set.
            TaskButtonPrefab.SetActive(false);
            BagButtonPrefab.SetActive(false);

            TaskGroup.SetActive(false);
            BagGroup.SetActive(false);
        }

        public void ClearAllButton()
        {
            foreach (var obj in Buttons)
            {
                // Unity destroys objects at the end of the frame, so the old buttons stay in the
                // hierarchy until then.
                GameObject.Destroy(obj);
            }
            Buttons.Clear();
        }

        public void SetShowBtn(string btnName, System.Action action, ShowBtnType showBtnType = ShowBtnType.Task)
        {
            ClearAllButton();

            // A ShowBtnType other than Bag or Task creates no button and leaves both groups
            // hidden.
            if (showBtnType == ShowBtnType.Bag)
            {

                var curGroupBtn = GameObject.Instantiate(BagButtonPrefab, BagGroup.transform, false);
                curGroupBtn.GetChildComponent<Text>("Text").text = btnName;
                curGroupBtn.GetComponent<Button>().onClick.AddListener(() =>
                {
                    action?.Invoke();
                    this.Close();
                });
                curGroupBtn.SetActive(true);
                BagGroup.GetComponent<UI2DanchoredPosition>().FollowMouseMove();
                Buttons.Add(curGroupBtn);
            }
            else if (showBtnType == ShowBtnType.Task)
            {
                var curGroupBtn = GameObject.Instantiate(TaskButtonPrefab, TaskGroup.transform, false);
                // Task labels are stacked one character per line.
                curGroupBtn.GetChildComponent<Text>("Text").text = GetSpliteStr(btnName);
                curGroupBtn.transform.GetComponent<Button>().onClick.AddListener(() =>
                {
                    action?.Invoke();
                    this.Close();
                });
                curGroupBtn.SetActive(true);
                TaskGroup.GetComponent<UI2DanchoredPosition>().FollowMouseMove();
                Buttons.Add(curGroupBtn);
            }
            TaskGroup.SetActive(showBtnType == ShowBtnType.Task);
            BagGroup.SetActive(showBtnType == ShowBtnType.Bag);
        }


        /// <summary>
        /// Appends to the task group if it is active, otherwise to the bag group, and adds nothing
        /// if neither is active. Unlike SetShowBtn, it does not call FollowMouseMove.
        /// </summary>
        public void SetNextBtn(string btnName, System.Action action)
        {
            GameObject obj = null;
            if (TaskGroup.activeSelf)
            {
                obj = GameObject.Instantiate(TaskButtonPrefab, TaskGroup.transform, false);
                if (obj == null)
                    return;
                obj.GetChildComponent<Text>("Text").text = GetSpliteStr(btnName);

                obj.transform.GetComponent<Button>().onClick.RemoveAllListeners();
                obj.transform.GetComponent<Button>().onClick.AddListener(() =>
                {
                    action?.Invoke();
                    this.Close();
                });
                obj.SetActive(true);
                Buttons.Add(obj);
            }
            else if (BagGroup.activeSelf)
            {
                obj = GameObject.Instantiate(BagButtonPrefab, BagGroup.transform, false);
                if (obj == null)
                    return;
                obj.GetChildComponent<Text>("Text").text = btnName;
                obj.GetComponent<Button>().onClick.RemoveAllListeners();
                obj.GetComponent<Button>().onClick.AddListener(() =>
                {
                    action?.Invoke();
                    this.Close();
                });
                obj.SetActive(true);
                Buttons.Add(obj);
            }


        }

        /// <summary>
        /// Puts a newline between characters, so ABC becomes A, B and C on three lines, and an
        /// empty name gives an empty string.
        /// </summary>
        private string GetSpliteStr(string btnName)
        {
            StringBuilder sb = new StringBuilder();
            char[] charStr = btnName.ToCharArray();
            for (int i = 0; i < charStr.Length; i++)
            {
                sb.Append(charStr[i]);
                if (i != charStr.Length - 1)
                {
                    sb.Append("\n");
                }
            }
            return sb.ToString();
        }

        void OnSelectButtonLayerClick(GameObject gameObject)
        {
            Close();
        }
    }
}
