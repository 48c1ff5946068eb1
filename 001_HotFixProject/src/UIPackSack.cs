/*
 * Drives a tabbed character window with item, properties, talent, skill, alchemy and forge tabs.
 * Init finds the tab toggles and panels by child name and initialises each sub-panel singleton
 * with its panel. It then hooks RefreshUIData to toggle changes and to character status changes.
 * RefreshUIData shows the selected tab's panels, resizes the tabs, sets a vertical title and
 * refreshes only the visible sub-panels.
 */
using HotFix_Project.Model;
using HotFix_Project.UI;
using HotFix_Project.UI.UIBag;
using HotFix_Project.UI.UIEquip;
using HotFix_Project.UI.UIProperties;
using HotFix_Project.UI.UIPrescription;
using HotFix_Project.UI.UISkill;
using HotFix_Project.UI.UITalent;
using UnityEngine;
using UnityEngine.UI;
namespace HotFix_Project
{
    /// <summary>
    /// UIGameObject marks whether Init has already run; the panel fields stay null until then.
    /// </summary>
    class UIPacksack : UI.UIWindow
    {
        #region 成员变量

        public GameObject UIGameObject;
        public Text TitleText;
        public Button ExitBtn;
        public Toggle ItemFormTog;
        public Toggle PropertiesFormTog;
        public Toggle TianFuFormTog;
        public Toggle SkillFormTog;
        public Toggle LianDanFormTog;
        public Toggle DuanZaoFormTog;

        //左侧
        public GameObject LeftEquipForm;
        //右侧
        public GameObject RightItemForm;
        //属性面板
        public GameObject PropertiesForm;
        //天赋面板
        public GameObject LeftTalentForm;
        //技能面板
        public GameObject SkillForm;
        //炼丹面板
        public GameObject LianDanForm;
        //锻造面板
        public GameObject DuanZhaoForm;
        #endregion

        #region 初始化与销毁方法

        public override void Init(GameObject uiGameObject)
        {
            // Repeated Init calls return here, so toggle and close listeners are not added twice.
            if (UIGameObject != null)
                return;
            UIGameObject = uiGameObject;

            TitleText = UIGameObject.GetChildComponent<Text>("TitelText");
            ExitBtn = UIGameObject.GetChildComponent<Button>("ExitBtn");
            ExitBtn.onClick.AddListener(() => Close());
            ItemFormTog = UIGameObject.GetChildComponent<Toggle>("ItemFormTog");
            PropertiesFormTog = UIGameObject.GetChildComponent<Toggle>("PropertiesFormTog");
            TianFuFormTog = UIGameObject.GetChildComponent<Toggle>("TianFuFormTog");
            SkillFormTog = UIGameObject.GetChildComponent<Toggle>("SkillFormTog");
            LianDanFormTog = UIGameObject.GetChildComponent<Toggle>("LianDanFormTog");
            DuanZaoFormTog = UIGameObject.GetChildComponent<Toggle>("DuanZaoFormTog");

            // Each toggle refreshes only when it turns on, so the off change of the tab being left
            // does not trigger a second refresh.
            ItemFormTog.onValueChanged.AddListener((bool isOn) => { if (isOn) RefreshUIData(); });
            PropertiesFormTog.onValueChanged.AddListener((bool isOn) => { if (isOn) RefreshUIData(); });
            TianFuFormTog.onValueChanged.AddListener((bool isOn) => { if (isOn) RefreshUIData(); });
            SkillFormTog.onValueChanged.AddListener((bool isOn) => { if (isOn) RefreshUIData(); });
            LianDanFormTog.onValueChanged.AddListener((bool isOn) => { if (isOn) RefreshUIData(); });
            DuanZaoFormTog.onValueChanged.AddListener((bool isOn) => { if (isOn) RefreshUIData(); });

            // Panels are looked up through their Transform component and then converted to their
            // GameObject.
            LeftEquipForm = UIGameObject.GetChildComponent<Transform>("LeftEquipForm").gameObject;
            RightItemForm = UIGameObject.GetChildComponent<Transform>("RightItemForm").gameObject;
            PropertiesForm = UIGameObject.GetChildComponent<Transform>("PropertiesForm").gameObject;
            LeftTalentForm = UIGameObject.GetChildComponent<Transform>("LeftTalentForm").gameObject;
            SkillForm = UIGameObject.GetChildComponent<Transform>("SkillForm").gameObject;
            LianDanForm = UIGameObject.GetChildComponent<Transform>("LianDanForm").gameObject;
            DuanZhaoForm = UIGameObject.GetChildComponent<Transform>("DuanZhaoForm").gameObject;

            //背包面板初始化
            UIBag.Instance.Init(RightItemForm);
            //装备面板初始化
            UIEquip.Instance.Init(LeftEquipForm);
            //属性面板初始化
            UIProperties.Instance.Init(PropertiesForm);
            //天赋面板初始化
            UITalent.Instance.Init(LeftTalentForm);
            // Sub-panels are initialised before the status hook below, so a status-driven refresh
            // never reaches a panel whose Init has not run.
            UIPrescription.Instance.Init(LianDanForm);
            UIForge.Instance.Init(DuanZhaoForm);
            UISkill.Instance.Init(SkillForm);
            //角色信息有了变话之后就能监听到
            User.Instance.OnStatusChange -= RefreshUIData;
            // Removing before adding keeps a single RefreshUIData handler on the User event even
            // if this line runs again.
            User.Instance.OnStatusChange += RefreshUIData;
        }

        public override void OnDestroy()
        {
            User.Instance.OnStatusChange -= RefreshUIData;
        }
        #endregion

        #region 更新UI

        public void RefreshUIData()
        {
            // RightItemForm is shown for both the item and talent tabs, and UIBag is refreshed for
            // both further down.
            LeftEquipForm.SetActive(this.ItemFormTog.isOn);
            RightItemForm.SetActive(this.ItemFormTog.isOn || this.TianFuFormTog.isOn);
            PropertiesForm.SetActive(this.PropertiesFormTog.isOn);
            LeftTalentForm.SetActive(TianFuFormTog.isOn);
            SkillForm.SetActive(this.SkillFormTog.isOn);
            LianDanForm.SetActive(LianDanFormTog.isOn);
            DuanZhaoForm.SetActive(DuanZaoFormTog.isOn);
            //刷新标签的进入和退出动画，和名字
            SetTogSize(ItemFormTog);
            SetTogSize(PropertiesFormTog);
            SetTogSize(TianFuFormTog);
            SetTogSize(SkillFormTog);
            SetTogSize(LianDanFormTog);
            SetTogSize(DuanZaoFormTog);
            // The first toggle found on sets a two-character title split by a newline so it reads
            // vertically. If no toggle is on, the title keeps its previous text.
            if (ItemFormTog.isOn)
            {
                TitleText.text = "物\n品";
            }
            else if (PropertiesFormTog.isOn)
            {
                TitleText.text = "属\n性";
            }
            else if (TianFuFormTog.isOn)
            {
                TitleText.text = "天\n赋";
            }
            else if (SkillFormTog.isOn)
            {
                TitleText.text = "技\n能";
            }
            else if (LianDanFormTog.isOn)
            {
                TitleText.text = "炼\n丹";
            }
            else if (DuanZaoFormTog.isOn)
            {
                TitleText.text = "锻\n造";
            }
            // Only the sub-panels of the visible tab are refreshed, so hidden tabs do no work on
            // status changes.
            if (ItemFormTog.isOn || TianFuFormTog.isOn) UIBag.Instance.RefreshUI();
            if (ItemFormTog.isOn) UIEquip.Instance.RefreshUI();
            if (PropertiesFormTog.isOn) UIProperties.Instance.RefreshUI();
            if (TianFuFormTog.isOn) UITalent.Instance.RefreshUI();
            if (LianDanFormTog.isOn) UI.UIPrescription.UIPrescription.Instance.RefreshUI();
            if (DuanZaoFormTog.isOn) UIForge.Instance.RefreshUI();
            if (SkillFormTog.isOn) UISkill.Instance.RefreshUI();
        }
        /// <summary>
        /// 配置标签移入移出动画
        /// </summary>
        /// <param name="tog"></param>
        private void SetTogSize(Toggle tog)
        {
            // The selected tab is stretched through its offsets: 10 units down and up, and 25 to
            // the right. Unselected tabs get zero offsets, so a tab going from on to off returns
            // to its anchored size.
            if (tog.isOn)
            {
                tog.GetComponent<RectTransform>().offsetMin = new Vector2(0, -10);
                tog.GetComponent<RectTransform>().offsetMax = new Vector2(25, 10);
            }
            else
            {
                tog.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
                tog.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
            }
        }

        #endregion
    }
}
