/*
 * Drives the character-selection window: it binds its child widgets once, shows up to five of the
 * user's characters in slot toggles, and sends the chosen character's enter-game request to
 * UserService. RefreshUI rebuilds the slot listeners from User.Instance.nCharacterInfos and
 * preselects the first character. OnCharacterSelect fills the detail panel and enables the enter
 * button. The server's answer arrives through the OnSelectCharacterEnterGameResult event, which is
 * subscribed in Init and removed in OnDestroy, so Init must run before RefreshUI and before any
 * result can be handled.
 */
using HotFix_Project.Model;
using HotFix_Project.Services;
using HotFix_Project.UI;
using SkillBridge.Message;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace HotFix_Project
{
    public class UICharacterSelect : UIWindow
    {
        public GameObject UIGameObject;
        public Button EnterGameButton;
        public GameObject GenderToggle;
        public Toggle ManToggle;
        public Toggle GirlToggle;
        public Image ClassNameImage;
        public Image ClassDescriptionImage;
        public Text PlayerLevel;
        public Text PlayerName;
        public Image HeroBigBg;
        public List<Toggle> CharacterSelects = new List<Toggle>();
        /// <summary>
        /// Character that the enter button will submit. It is null until a slot holding a character
        /// has been selected.
        /// </summary>
        public NCharacterInfo SelectedCharacterInfo;
        public override void Init(GameObject uiGameObject)
        {
            // Returns early on repeat calls, so the listeners, the event subscription and the five
            // slot toggles are added only once.
            if (UIGameObject != null) return;
            UIGameObject = uiGameObject;
            EnterGameButton = MyHelpClass.GetChildComponent<Button>(UIGameObject, "EnterGameButton");
            EnterGameButton.onClick.AddListener(OnEnterGame);
            GenderToggle = MyHelpClass.GetChildGameObject(UIGameObject, "GenderToggle");
            ManToggle = MyHelpClass.GetChildComponent<Toggle>(UIGameObject, "ManToggle");
            GirlToggle = MyHelpClass.GetChildComponent<Toggle>(UIGameObject, "GirlToggle");
            ClassNameImage = MyHelpClass.GetChildComponent<Image>(UIGameObject, "ClassNameImage");
            ClassDescriptionImage = MyHelpClass.GetChildComponent<Image>(UIGameObject, "ClassDescriptionImage");
            PlayerLevel = MyHelpClass.GetChildComponent<Text>(UIGameObject, "PlayerLevel");
            PlayerName = MyHelpClass.GetChildComponent<Text>(UIGameObject, "PlayerName");
            HeroBigBg = MyHelpClass.GetChildComponent<Image>(UIGameObject, "HeroBigBg");
            for (int i = 0; i < 5; i++)
            {
                // Slots are looked up by the names SeleteToggle1 to SeleteToggle5. List index i
                // maps to character i in RefreshUI.
                Toggle toggle = MyHelpClass.GetChildComponent<Toggle>(UIGameObject, string.Format("SeleteToggle{0}", i + 1));
                CharacterSelects.Add(toggle);
            }
            //注册角色面板事件
            UserService.Instance.OnSelectCharacterEnterGameResult += OnSelectCharacterEnterGameResult;
        }
        /// <summary>
        /// Detaches the handler added in Init so the service no longer calls into this window after
        /// it is destroyed.
        /// </summary>
        public override void OnDestroy()
        {
            UserService.Instance.OnSelectCharacterEnterGameResult -= OnSelectCharacterEnterGameResult;
        }
        /// <summary>
        /// Resets the panel to its empty state and then rebinds each slot. It needs the widget
        /// references from Init and should be called again whenever nCharacterInfos changes.
        /// </summary>
        public void RefreshUI()
        {
            HeroBigBg.sprite = CommonUtiles.GetSprite("未知男");
            ClassNameImage.gameObject.SetActive(false);
            ClassDescriptionImage.gameObject.SetActive(false);
            GenderToggle.SetActive(false);
            EnterGameButton.interactable = false;
            PlayerLevel.gameObject.SetActive(false);
            PlayerName.gameObject.SetActive(false);
            //默认5个人物都未登录，
            for (int i = 0; i < CharacterSelects.Count; i++)
            {
                Toggle selectToggle = CharacterSelects[i];
                GameObject go_PlusObj = MyHelpClass.GetChildGameObject(selectToggle.gameObject, "加号");
                // Clearing first keeps repeated refreshes from stacking handlers on the same
                // toggle.
                selectToggle.onValueChanged.RemoveAllListeners();
                Image heroImage = MyHelpClass.GetChildComponent<Image>(selectToggle.gameObject, "HeroImage");
                heroImage.gameObject.SetActive(true);
                //接下来判断当前这个人物图标处是否有人物，有就显示其职业图标，没有就显示加号的图标默认
                if (User.Instance.nCharacterInfos.Count > i)
                {
                    // info is declared inside the loop, so each slot's lambda captures its own
                    // character rather than the last one.
                    NCharacterInfo info = User.Instance.nCharacterInfos[i];
                    string s = CommonUtiles.GetClassStr(info.Class);
                    //判断性别，小图标
                    if (info.Gender == Gender.Girl)
                    {
                        s += "女Icon";
                    }
                    else s += "男Icon";
                    heroImage.sprite = CommonUtiles.GetSprite(s);
                    //为这个切换单选按钮添加事件 传入菜单界面人物信息界面显示引用
                    selectToggle.onValueChanged.AddListener((bool isOn) =>
                    {
                        // Only switching the toggle on selects the character; switching it off
                        // does nothing.
                        if (isOn) OnCharacterSelect(info);
                    });
                    go_PlusObj.SetActive(false);
                }
                else
                {
                    // Empty slots hide the class icon and open a creation path when clicked.
                    heroImage.gameObject.SetActive(false);
                    selectToggle.onValueChanged.AddListener((bool isOn) =>
                    {
                        // The character count is read when the toggle is clicked, not when the
                        // listener is added. With at least one existing character the create
                        // window opens; with none the intro movie plays instead.
                        if (isOn && User.Instance.nCharacterInfos.Count > 0)
                        {
                            //创建角色
                            UIManager.Instance.Show<UICreateCharacter>().RefreshUI();
                        }
                        else if (isOn && User.Instance.nCharacterInfos.Count == 0)
                        {
                            UIManager.Instance.Show<UIMovie>().ShowMovie();
                        }
                    });
                }
            }
            //角色默认选择为第一个角色
            if (User.Instance.nCharacterInfos.Count > 0)
            {
                // Setting isOn fires onValueChanged only when the value actually changes, so the
                // explicit call below fills the panel even if this toggle was already on.
                CharacterSelects[0].isOn = true;
                OnCharacterSelect(User.Instance.nCharacterInfos.FirstOrDefault());
            }
        }
        /// <summary>
        /// Fills the detail panel from one character. The level label comes from
        /// DataManager.Instance.ExpDefine keyed by the character's Level, so the tables must have
        /// finished loading, and a level missing from that table throws KeyNotFoundException.
        /// </summary>
        private void OnCharacterSelect(NCharacterInfo nCharacterInfo)
        {
            //选择人物之后将人物的信息填入UI
            SelectedCharacterInfo = nCharacterInfo;
            //设置等级，名称，职业，性别，以及背景图片
            PlayerLevel.text = DataManager.Instance.ExpDefine[nCharacterInfo.Level].LevelName;
            PlayerName.text = nCharacterInfo.Name;
            ManToggle.isOn = nCharacterInfo.Gender == Gender.Man;
            GirlToggle.isOn = nCharacterInfo.Gender == Gender.Girl;
            // Sprite names derive from the class string: the bare string for the class name, plus
            // 诗 for the description, and plus 女 or 男 for the large background. The slot icons in
            // RefreshUI append 女Icon or 男Icon instead.
            string s = CommonUtiles.GetClassStr(nCharacterInfo.Class);
            ClassNameImage.sprite = CommonUtiles.GetSprite(s);
            ClassDescriptionImage.sprite = CommonUtiles.GetSprite(s + "诗");
            string heroBigBgStr = s;
            if (nCharacterInfo.Gender == Gender.Girl)
            {
                heroBigBgStr += "女";
            }
            else heroBigBgStr += "男";
            HeroBigBg.sprite = CommonUtiles.GetSprite(heroBigBgStr);
            //呈现信息图标
            ClassNameImage.gameObject.SetActive(true);
            ClassDescriptionImage.gameObject.SetActive(true);
            GenderToggle.SetActive(true);
            // The button becomes usable only here, after SelectedCharacterInfo has been assigned.
            EnterGameButton.interactable = true;
            PlayerLevel.gameObject.SetActive(true);
            PlayerName.gameObject.SetActive(true);
        }
        /// <summary>
        /// If there is no selection, a tip is shown. Otherwise the request is sent by characterId,
        /// and the reply comes back later through OnSelectCharacterEnterGameResult rather than as a
        /// return value.
        /// </summary>
        private void OnEnterGame()
        {
            if (SelectedCharacterInfo == null)
            {
                UIManager.Instance.Show<UITips>().SetContent("请选择一个角色进入游戏!", 1.2f, null);
            }
            else UserService.Instance.SelectCharacterEnterGame(SelectedCharacterInfo.characterId);
        }
        /// <summary>
        /// On success, this window closes before the main UI is shown and told the player entered.
        /// On failure, the window stays open and the server's message is shown in a tip.
        /// </summary>
        private void OnSelectCharacterEnterGameResult(Result result, string msg)
        {
            if (result == Result.Success)
            {
                this.Close();
                UIManager.Instance.Show<UIMain>().PlayerEnterGame();
            }
            else UIManager.Instance.Show<UITips>().SetContent(msg, 1.2f, null);
        }
    }
}
