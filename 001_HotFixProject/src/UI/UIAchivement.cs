/*
 * Shows one category of achievements as a list of rows and rebuilds the whole list on every
 * redraw. Init connects the five category buttons to OnButtonClick. It also subscribes RefreshUI
 * to AchivementManager's OnAchivementUpdate event, so an update from the manager redraws whichever
 * category is selected. showAchivements holds the selected category's list, read from
 * AchivementManager.AchivementDic. RefreshUI destroys the previous rows and creates one row per
 * achievement, putting unfinished ones first. It does nothing while the window object is missing
 * or inactive, and OnDestroy removes the event subscription.
 */
using HotFix_Project.Manager;
using HotFix_Project.Model;
using SkillBridge.Message;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
namespace HotFix_Project.UI
{
    public class UIAchivement : UIWindow
    {
        public GameObject UIGameObject;
        public GameObject Mask;
        public Button ExitBtn;
        public Button ItemBtn;
        public Button AttackBtn;
        public Button PlotBtn;
        public Button GameMethodBtn;
        public Button SocialContactBtn;
        public Text AllAchivementPoint;
        public GameObject AchivementItemContent;
        public GameObject AchivementItemPrefab;

        /// <summary>
        /// Holds the list reference taken from AchivementDic, not a copy made here. It is null
        /// until a category button is pressed or the first redraw runs.
        /// </summary>
        private List<Achivement> showAchivements;
        /// <summary>
        /// Keys are the spawned row objects, so RefreshUI can destroy every one of them before
        /// rebuilding. Values are the item views filled from each achievement.
        /// </summary>
        private Dictionary<GameObject, UIAchivementItem> UIAchivementItems = new Dictionary<GameObject, UIAchivementItem>();
        bool isFirstRefresh = true;
        public override void Init(GameObject uiGameObject)
        {
            // A second Init call returns here, so button listeners are not added twice.
            if (UIGameObject != null) return;
            UIGameObject = uiGameObject;

            Mask = MyHelpClass.GetChildComponent<Transform>(UIGameObject, "Mask").gameObject;

            ExitBtn = MyHelpClass.GetChildComponent<Button>(UIGameObject, "ExitBtn");
            ExitBtn.onClick.AddListener(() => { Close(); });
            ItemBtn = MyHelpClass.GetChildComponent<Button>(UIGameObject, "ItemBtn");
            AttackBtn = MyHelpClass.GetChildComponent<Button>(UIGameObject, "AttackBtn");
            PlotBtn = MyHelpClass.GetChildComponent<Button>(UIGameObject, "PlotBtn");
            GameMethodBtn = MyHelpClass.GetChildComponent<Button>(UIGameObject, "GameMethodBtn");
            SocialContactBtn = MyHelpClass.GetChildComponent<Button>(UIGameObject, "SocialContactBtn");

            ItemBtn.onClick.AddListener(() => { OnButtonClick(AchiveType.Item); });
            AttackBtn.onClick.AddListener(() => { OnButtonClick(AchiveType.Attack); });
            PlotBtn.onClick.AddListener(() => { OnButtonClick(AchiveType.Plot); });
            GameMethodBtn.onClick.AddListener(() => { OnButtonClick(AchiveType.GameMethod); });
            SocialContactBtn.onClick.AddListener(() => { OnButtonClick(AchiveType.SocialContact); });



            AllAchivementPoint = MyHelpClass.GetChildComponent<Text>(UIGameObject, "AllAchivmentPoint");
            AchivementItemContent = MyHelpClass.GetChildGameObject(UIGameObject, "AchivementItemContent");
            AchivementItemPrefab = MyHelpClass.GetChildGameObject(UIGameObject, "AchivementItemPrefab");
            // The template row stays hidden; every visible row is a clone of it.
            AchivementItemPrefab.SetActive(false);
            //先移除再添加，避免重复注册
            AchivementManager.Instance.OnAchivementUpdate -= RefreshUI;
            AchivementManager.Instance.OnAchivementUpdate += RefreshUI;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // After the window is destroyed, the manager no longer calls RefreshUI on it.
            AchivementManager.Instance.OnAchivementUpdate -= RefreshUI;
        }


        public void OnButtonClick(AchiveType achiveType)
        {
            showAchivements = AchivementManager.Instance.AchivementDic[achiveType];
            // Cleared here so that the first-redraw branch in RefreshUI does not replace the
            // chosen category with Item.
            isFirstRefresh = false;
            RefreshUI();
        }

        public void RefreshUI()
        {
            // Updates that arrive while the window is hidden are ignored. showAchivements keeps
            // its value until the next redraw.
            if (UIGameObject == null || !UIGameObject.activeSelf) return;
            // The first redraw shows the Item category when no category button has been pressed
            // yet.
            if (isFirstRefresh)
            {
                showAchivements = AchivementManager.Instance.AchivementDic[AchiveType.Item];
                isFirstRefresh = false;
            }

            foreach (var item in UIAchivementItems.Keys)
            {
                // The dictionary is cleared only after this loop, because changing it while
                // enumerating its keys would throw.
                GameObject.Destroy(item);
            }
            UIAchivementItems.Clear();
            AllAchivementPoint.text = User.Instance.currentNCharacterInfo.achivementPoint.ToString();

            //先显示未完成的成就，再显示已完成的
            var unAchivements = new List<Achivement>();
            // Order is kept within each group. For example, statuses [Finished, Unfinished,
            // Finished, Unfinished] produce rows 2, 4, 1, 3. Achievements with any other status
            // get no row.
            unAchivements.AddRange(showAchivements.Where(e => e.NAchivementInfo.AchivementStatus == AchivementStatus.Unfinished));
            unAchivements.AddRange(showAchivements.Where(e => e.NAchivementInfo.AchivementStatus == AchivementStatus.Finished));

            foreach (var unAchivement in unAchivements)
            {
                var go = GameObject.Instantiate(AchivementItemPrefab);
                // Passing false keeps the prefab's local position and scale under the content
                // container.
                go.transform.SetParent(AchivementItemContent.transform,false);
                UIAchivementItem uiAchivementItem = new UIAchivementItem();
                uiAchivementItem.Init(go);
                uiAchivementItem.SetItemData(unAchivement);
                UIAchivementItems[go] = uiAchivementItem;
            }
        }

    }
}
