/*
 * Drives a reusable modal box with a title, YES/NO buttons and one of three bodies: plain text, an
 * item grid, or a battle-result grid with an experience line. Init binds the child widgets and
 * plays a 0.3 second scale-and-fade intro. One of the three Set methods then fills the box, stores
 * the YES/NO callbacks and picks which body widgets are visible. Item rows are clones of a hidden
 * template, kept in AwardItems and destroyed at the start of the next grid fill. A button click
 * closes the box and then runs the stored callback.
 */
using DG.Tweening;
using HotFix_Project.Manager;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace HotFix_Project.UI
{
    public class UIMessageBox : UIWindow
    {
        public GameObject UIGameObject = null;
        public Action OnYes = null;
        public Action OnNo = null;
        /// <summary>
        /// Clones created by the last grid fill. Both grid setters destroy and clear them before
        /// adding new ones, so rows never pile up across calls.
        /// </summary>
        private List<GameObject> AwardItems = new List<GameObject>();
        private Text Title;
        private Text Content;
        private Text YESButtonText;
        private Text NOButtonText;
        private Button YESButton;
        private Button NOButton;
        private Text AwardExpText;
        private GameObject AwardItemContent;
        private GameObject AwardItemPrefab;
        public override void Init(GameObject uiGameObject)
        {
            // UIGameObject is set right after this check, so the body runs only on the first call
            // for this instance. Later calls skip the lookups, so listeners are added once, but
            // the intro tweens also play only that first time.
            if (UIGameObject != null) return;
            UIGameObject = uiGameObject;
            UIGameObject.transform.position = new Vector2(0f, 0f);
            Title = MyHelpClass.GetChildComponent<Text>(UIGameObject, "Title");
            Content = MyHelpClass.GetChildComponent<Text>(UIGameObject, "Content");
            YESButtonText = MyHelpClass.GetChildComponent<Text>(UIGameObject, "YESButtonText");
            NOButtonText = MyHelpClass.GetChildComponent<Text>(UIGameObject, "NOButtonText");
            YESButton = MyHelpClass.GetChildComponent<Button>(UIGameObject, "YESButton");
            NOButton = MyHelpClass.GetChildComponent<Button>(UIGameObject, "NOButton");
            AwardExpText = MyHelpClass.GetChildComponent<Text>(UIGameObject, "AwardExpText");
            AwardItemContent = MyHelpClass.GetChildGameObject(UIGameObject, "AwardItemContent");
            AwardItemPrefab = MyHelpClass.GetChildGameObject(UIGameObject, "AwardItemPrefab");

            // The template stays hidden so only its clones appear; each clone is switched on after
            // it has been filled.
            AwardItemPrefab.SetActive(false);
            YESButton.onClick.AddListener(OnYesClick);
            NOButton.onClick.AddListener(OnNoClick);
            var UIGoRectTransform = UIGameObject.GetComponent<RectTransform>();
            var UIGoCanvasGroup = UIGameObject.GetComponent<CanvasGroup>();
            // Scale goes from 0.3 to 1 and alpha from 0 to 1, both linear over 0.3 seconds,
            // through setter lambdas. The root object must therefore carry both a RectTransform
            // and a CanvasGroup.
            DOTween.To(value => { UIGoRectTransform.localScale = new Vector3(value, value, value); }, 0.3f, 1, 0.3f).SetEase(Ease.Linear);
            DOTween.To(value => UIGoCanvasGroup.alpha = value, 0f, 1, 0.3f).SetEase(Ease.Linear).SetEase(Ease.Linear);
        }

        public void SetBattleFinishAwardMessageBox(string title, SkillBridge.Message.BattleFinishResponse battleFinishResponse, MessageBoxType messageBoxType = MessageBoxType.Information, string yesButtonTitle = "确定", Action onYes = null, string noButtonTitle = "取消", Action onNo = null)
        {
            Title.text = title;
            // Destroy removes the old clones later in the frame, and clearing the list drops them
            // so the new rows start from an empty set.
            foreach (GameObject awardItem in AwardItems)
                GameObject.Destroy(awardItem);
            AwardItems.Clear();

            // A non-null award block means there are rewards to show; null is handled below as the
            // case where experience is lost.
            if (battleFinishResponse.BattleFinishAwardInfo != null)
            {               
                AwardExpText.text = string.Format("获得{0}点经验", battleFinishResponse.BattleFinishAwardInfo.AwardExp);
                foreach (var item in battleFinishResponse.BattleFinishAwardInfo.AwardItems)
                {
                    // Passing false keeps the template's local layout under the container instead
                    // of its world position.
                    GameObject go = GameObject.Instantiate(AwardItemPrefab, AwardItemContent.transform, false);
                    string iconName = Singleton<DataManager>.Instance.ItemDefines[item.itemDefineId].Icon;
                    MyHelpClass.GetChildComponent<Image>(go, "Image").sprite = CommonUtiles.GetSprite(iconName);
                    MyHelpClass.GetChildComponent<Text>(go, "Count").text = item.Count.ToString();
                    var triggerListener = go.AddComponent<EventTriggerListener>();
                    triggerListener.interval = 0.1f;
                    // The foreach variable is a fresh copy on each pass, so each clone's press
                    // shows its own item. Release closes the info window.
                    triggerListener.onPress = obj => { Singleton<UIManager>.Instance.Show<UIItemInfo>().SetItemData(new Model.Item(item)); };
                    triggerListener.onRelease = obj => { Singleton<UIManager>.Instance.Close<UIItemInfo>(); };
                    AwardItems.Add(go);
                    go.SetActive(true);
                }

                // Past five rows the box is widened to 70 units per row and keeps its height, so 8
                // items give a width of 560. With five or fewer rows the width is left as it is.
                if (battleFinishResponse.BattleFinishAwardInfo.AwardItems.Count > 5)
                {
                    UIGameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(70 * battleFinishResponse.BattleFinishAwardInfo.AwardItems.Count, UIGameObject.GetComponent<RectTransform>().sizeDelta.y);
                }
            }
            else
            {
                // The lost amount is 1% of the Exp entry for the character's current level, capped
                // at the character's current Exp. For example, an entry of 5000 with current Exp
                // 30 gives 50, which is capped to 30 and shown. An entry of 50 gives 0.5, which
                // truncates to 0 and selects the message without a number.
                double lostExp = Singleton<DataManager>.Instance.ExpDefine[Singleton<Model.User>.Instance.currentNCharacterInfo.Level].Exp * 0.01f;
                if (lostExp >= Singleton<Model.User>.Instance.currentNCharacterInfo.Exp)
                    lostExp = Singleton<Model.User>.Instance.currentNCharacterInfo.Exp;
                if ((int)lostExp > 0)
                    AwardExpText.text = string.Format("死亡丢失{0}经验，请提升实力再来挑战吧", (int)lostExp);
                else
                    AwardExpText.text = "请提升实力再来挑战吧";
            }

            YESButtonText.text = yesButtonTitle;
            NOButtonText.text = noButtonTitle;
            OnYes = onYes;
            OnNo = onNo;

            // Both buttons are switched on first because the box is reused and a previous call may
            // have hidden NO. Information and Error then hide NO again, while every other type
            // keeps both buttons.
            YESButton.gameObject.SetActive(true);
            NOButton.gameObject.SetActive(true);

            if (messageBoxType == MessageBoxType.Information ||
               messageBoxType == MessageBoxType.Error)
                NOButton.gameObject.SetActive(false);

            // Battle results show the grid and the experience line and hide the text body.
            Content.gameObject.SetActive(false);
            AwardItemContent.SetActive(true);
            AwardExpText.gameObject.SetActive(true);
        }

        /// <summary>
        /// Fills the grid the same way as the battle version, but sets no listener interval, hides
        /// the experience line and takes an optional title.
        /// </summary>
        public void SetItemsMessage(List<SkillBridge.Message.NItemInfo> nItemInfos, string title = "", MessageBoxType messageBoxType = MessageBoxType.Information, string yesButtonTitle = "确定", Action onYes = null, string noButtonTitle = "取消", Action onNo = null)
        {
            Title.text = title;
            foreach (GameObject awardItem in AwardItems)
                GameObject.Destroy(awardItem);
            AwardItems.Clear();

            foreach (var item in nItemInfos)
            {
                GameObject go = GameObject.Instantiate(AwardItemPrefab, AwardItemContent.transform, false);
                string iconName = Singleton<DataManager>.Instance.ItemDefines[item.itemDefineId].Icon;
                MyHelpClass.GetChildComponent<Image>(go, "Image").sprite = CommonUtiles.GetSprite(iconName);
                MyHelpClass.GetChildComponent<Text>(go, "Count").text = item.Count.ToString();
                var triggerListener = go.AddComponent<EventTriggerListener>();
                triggerListener.onPress = obj => { Singleton<UIManager>.Instance.Show<UIItemInfo>().SetItemData(new Model.Item(item)); };
                triggerListener.onRelease = obj => { Singleton<UIManager>.Instance.Close<UIItemInfo>(); };
                AwardItems.Add(go);
                go.SetActive(true);
            }
            if (nItemInfos.Count > 5)
            {
                UIGameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(70 * nItemInfos.Count, UIGameObject.GetComponent<RectTransform>().sizeDelta.y);
            }

            YESButtonText.text = yesButtonTitle;
            NOButtonText.text = noButtonTitle;
            OnYes = onYes;
            OnNo = onNo;

            YESButton.gameObject.SetActive(true);
            NOButton.gameObject.SetActive(true);

            if (messageBoxType == MessageBoxType.Information ||
               messageBoxType == MessageBoxType.Error)
                NOButton.gameObject.SetActive(false);

            Content.gameObject.SetActive(false);
            AwardItemContent.SetActive(true);
            // Item lists show only the grid; the experience line is hidden.
            AwardExpText.gameObject.SetActive(false);
        }
        /// <summary>
        /// Shows only the text body. Clones from an earlier grid fill are left in place, but their
        /// container is hidden.
        /// </summary>
        public void SetMessageBox(string title = "", string content = "", MessageBoxType messageBoxType = MessageBoxType.Information, string yesButtonTitle = "确定", Action onYes = null, string noButtonTitle = "取消", Action onNo = null)
        {
            Title.text = title;
            Content.text = content;
            YESButtonText.text = yesButtonTitle;
            NOButtonText.text = noButtonTitle;
            OnYes = onYes;
            OnNo = onNo;

            YESButton.gameObject.SetActive(true);
            NOButton.gameObject.SetActive(true);

            if (messageBoxType == MessageBoxType.Information ||
               messageBoxType == MessageBoxType.Error)
                NOButton.gameObject.SetActive(false);

            Content.gameObject.SetActive(true);
            AwardItemContent.SetActive(false);
            AwardExpText.gameObject.SetActive(false);
        }
        private void OnYesClick()
        {
            // The box closes before the callback runs, and a null callback makes the button only
            // close the box.
            Close();
            if (OnYes != null)
                OnYes();
        }

        private void OnNoClick()
        {
            Close();
            if (OnNo != null)
                OnNo();
        }

    }
}
