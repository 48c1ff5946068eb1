/*
 * Builds the main screen from one root object. Init collects named parts into a lookup, starts the
 * NPC, chat and team sub-panels, and wires each function button to open its window. It also
 * subscribes to the fixed-update, status, map, chat and mail events that OnDestroy removes again.
 * Window buttons show their "NO" child while the window is open and hide it through the window's
 * OnCloseAction. Chat and mail each use a pair of buttons shown one at a time, swapped by new-item
 * events and clicks. PlayerEnterGame fills in name, icon and bars after entering the map, and
 * Update starts automatic battles from a timer.
 */
using DG.Tweening;
using HotFix_Project.Model;
using HotFix_Project.UI;
using SkillBridge.Message;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
namespace HotFix_Project
{
    /// <summary>
    /// UIGameObject doubles as the "already initialised" flag. AllComponents stays null until Init
    /// runs, so GetComponent and every event handler here need Init to have run first.
    /// </summary>
    class UIMain : UI.UIWindow
    {
        #region 成员变量

        public GameObject UIGameObject;
        /// <summary>
        /// Name-to-object map filled once by Init from ComponentsName; every lookup in this class
        /// goes through GetComponent on it.
        /// </summary>
        Dictionary<string, UnityEngine.Object> AllComponents;
        #endregion
        #region 字符串查找法

        //存储所有需要组件的名称
        private Dictionary<string, IsClass> ComponentsName = new Dictionary<string, IsClass>
        {
            {"MapNameText", IsClass.Text },
            {"dongfuBtn",IsClass.Button },
            {"miaowufangBtn",IsClass.Button },
            {"TaskBtn", IsClass.Button },
            {"KnapsackBtn", IsClass.Button },
            {"AchivementBtn", IsClass.Button },
            {"HeroIconButton", IsClass.Button },
            {"NameText",IsClass.Text },
            {"SMSlider",IsClass.Slider },
            {"ZQSlider",IsClass.Slider },
            {"TiliSlider", IsClass.Slider },
            {"ExpSlider",IsClass.Slider },
            {"ChatView", IsClass.ScrollRect },
            {"LeftChatPanel",IsClass.GameObject },
            {"TeamPanel",IsClass.GameObject },
            { "MailBtn",IsClass.Button },
            { "MiddleItemNpc",IsClass.GameObject },
            {"AMailBtn", IsClass.Button },
            {"ChatPanelButton", IsClass.Button },
            { "AMChuanYinBtn", IsClass.Button },
            {"HaoYouBtn",IsClass.Button }
        };

        /// <summary>
        /// 获得主界面GameObject上的所需组件
        /// </summary>
        /// <typeparam name="T"></typeparam>
        T GetComponent<T>(string Name) where T : class
        {
            // A name not in the map gives null, and so does a stored object that is not a T,
            // because of the as cast. Since T is constrained to a class, default(T) is null as
            // well.
            if (AllComponents.Keys.Contains(Name))
                return AllComponents[Name] as T;
            else return default(T);
        }
        #endregion

        #region 初始化方法

        public override void Init(GameObject uiGameObject)
        {
            // Second and later calls return here, which keeps the lambda listeners below from
            // being added to the same buttons twice.
            if (UIGameObject != null)
                return;
            UIGameObject = uiGameObject;
            // Every later GetComponent call looks things up in this map. A name missing from
            // ComponentsName or from the hierarchy comes back null, and the caller then throws.
            AllComponents = GameObjectClass.Instance.GetAllComponents(UIGameObject, ComponentsName);
            //左侧面板默认为关
            GetComponent<GameObject>("LeftChatPanel").SetActive(false);

            //NPC按钮面板初始化
            UI.UIMainFormDown.UIMainFormDown.Instance.Init(GetComponent<GameObject>("MiddleItemNpc"));

            //聊天面板初始化
            UI.UIChat.UIChat.Instance.Init(GetComponent<GameObject>("LeftChatPanel"), GetComponent<Button>("AMChuanYinBtn"), GetComponent<Button>("ChatPanelButton"));

            //组队面板初始化
            //全局组队窗口
            UI.UITeam.UITeam.Instance.Init(GetComponent<GameObject>("TeamPanel"));
            //功能面板事件

            //洞府按钮
            GetComponent<Button>("dongfuBtn").onClick.AddListener
                (
                    () =>
                    {
                        Manager.MapManager.Instance.PlayerTransferMap(300,1);
                    }
                );
            //背包按钮
            GetComponent<Button>("KnapsackBtn").onClick.AddListener
                (
                    () =>
                    {
                        // Each window button follows the same pattern: show the button's NO child,
                        // refresh the opened window, and set OnCloseAction to hide the child
                        // again. Assigning with = replaces any earlier close action, so reopening
                        // does not stack handlers.
                        var btn = GetComponent<Button>("KnapsackBtn");
                        btn.GetChildGameObject("NO").SetActive(true);
                        var ui = UIManager.Instance.Show<UIPacksack>();
                        ui.RefreshUIData();
                        ui.OnCloseAction = () => btn.GetChildGameObject("NO").SetActive(false);
                    }
                );

            //成就按钮
            GetComponent<Button>("AchivementBtn").onClick.AddListener
                (
                     () =>
                     {
                         var btn = GetComponent<Button>("AchivementBtn");
                         btn.GetChildGameObject("NO").SetActive(true);
                         UIAchivement ui = UIManager.Instance.Show<UIAchivement>();
                         ui.RefreshUI();
                         ui.OnCloseAction = () => btn.GetChildGameObject("NO").SetActive(false);
                     }
                );
            //任务按钮
            GetComponent<Button>("TaskBtn").onClick.AddListener
              (
                () =>
                {
                    var btn = GetComponent<Button>("TaskBtn");
                    btn.GetChildGameObject("NO").SetActive(true);
                    // Killing the tweens on the NO image stops the endless fade started by
                    // OnTaskCompleted. That tween's onKill callback then puts alpha back to 1
                    // before the window opens.
                    btn.GetChildGameObject("NO").GetComponent<Image>().DOKill();
                    UITask ui = UIManager.Instance.Show<UITask>();
                    ui.RefreshUI();
                    ui.OnCloseAction = () => btn.GetChildGameObject("NO").SetActive(false);

                }
              );
            //拍卖行按钮
            GetComponent<Button>("miaowufangBtn").onClick.AddListener
                (
                    () =>
                    {
                        var btn = GetComponent<Button>("miaowufangBtn");
                        btn.GetChildGameObject("NO").SetActive(true);
                        UIAuction ui = UIManager.Instance.Show<UIAuction>();
                        ui.RefreshUI();
                        ui.OnCloseAction = () => btn.GetChildGameObject("NO").SetActive(false);

                    }
                );
            //聊天按钮
            GetComponent<Button>("ChatPanelButton").onClick.AddListener
                (
                    () =>
                    {
                        // Both chat buttons do the same thing: open the chat panel and put the
                        // plain chat button back in place of the new-message one, clearing the
                        // unread signal.
                        GetComponent<GameObject>("LeftChatPanel").SetActive(true);
                        GetComponent<Button>("AMChuanYinBtn").gameObject.SetActive(false);
                        GetComponent<Button>("ChatPanelButton").gameObject.SetActive(true);

                    }
                );
            //有新消息按钮
            GetComponent<Button>("AMChuanYinBtn").onClick.AddListener
                (
                    () =>
                    {
                        GetComponent<GameObject>("LeftChatPanel").SetActive(true);
                        GetComponent<Button>("AMChuanYinBtn").gameObject.SetActive(false);
                        GetComponent<Button>("ChatPanelButton").gameObject.SetActive(true);
                    }
                );
            //聊天按钮
            GetComponent<Button>("ChatPanelButton").gameObject.SetActive(true);
            //有新消息按钮
            GetComponent<Button>("AMChuanYinBtn").gameObject.SetActive(false);
            //邮件按钮
            var HaveUnReadMail = Manager.EMailManager.Instance.HaveUnReadEMail();

            // Exactly one mail button is visible: AMailBtn when unread mail exists, MailBtn
            // otherwise. OnHaveNewEMail and the AMailBtn click swap them later.
            GetComponent<Button>("AMailBtn").gameObject.SetActive(HaveUnReadMail);
            GetComponent<Button>("MailBtn").gameObject.SetActive(!HaveUnReadMail);

            GetComponent<Button>("MailBtn").onClick.AddListener
            (
             () =>
                  {
                      UIMail ui = UIManager.Instance.Show<UIMail>();
                      ui.RefreshUI();
                  }
            );

            //有新邮件按钮
            GetComponent<Button>("AMailBtn").onClick.AddListener
                (
                    () =>
                    {
                        UIMail ui = UIManager.Instance.Show<UIMail>();
                        ui.RefreshUI();
                        // Opening mail through the alert button clears the alert by swapping back
                        // to the plain mail button.
                        GetComponent<Button>("AMailBtn").gameObject.SetActive(false);
                        GetComponent<Button>("MailBtn").gameObject.SetActive(true);
                    }
                );

            //好友按钮
            GetComponent<Button>("HaoYouBtn").onClick.AddListener
                (
                   () =>
                   {
                       UIManager.Instance.Show<UIFriend>();
                       Manager.FriendManager.Instance.GetNewestNFriendInfos();
                       var HaoYouButton = GetComponent<Button>("HaoYouBtn");
                       // Unlike the window buttons above, this one hides its NO child on click and
                       // sets no OnCloseAction.
                       HaoYouButton.GetChildGameObject("NO").SetActive(false);
                   }
                  );

            //头像按钮
            GetComponent<Button>("HeroIconButton").onClick.RemoveAllListeners();
            // Listeners were cleared on the line above, so only this handler runs on the icon
            // button.
            GetComponent<Button>("HeroIconButton").onClick.AddListener
                (
                    () =>
                    {
                        UI.UISelectButton ui = UIManager.Instance.Show<UI.UISelectButton>();

                        // The selection window gets one button whose callback asks the battle
                        // service for the opposite of the current AutoAttackMonster flag. This
                        // handler does not change the flag itself.
                        ui.SetShowBtn("自动摄妖",
                           () =>
                            {
                                if (Manager.MapManager.Instance.AutoAttackMonster)
                                    Services.BattleService.Instance.SendAutoAttackMonsterRequest(false);
                                else
                                    Services.BattleService.Instance.SendAutoAttackMonsterRequest(true);
                            }, ShowBtnType.Task);
                    }
                );
            // Each subscription here has a matching removal in OnDestroy. Adding one without the
            // other would leave this window's handlers attached to the singletons after it is
            // destroyed.
            Main.OnFixedUpdate += Update;
            User.Instance.OnStatusChange += RefreshPropertiesUI;
            Manager.MapManager.Instance.OnMapChange += OnMapChange;
            Manager.ChatManager.Instance.OnHaveNewMessage += OnHaveNewMessage;
            Manager.EMailManager.Instance.OnHaveNewEmail += OnHaveNewEMail;
        }
        /// <summary>
        /// 主界面销毁事件
        /// </summary>
        public override void OnDestroy()
        {
            base.OnDestroy();
            Main.OnFixedUpdate -= Update;
            User.Instance.OnStatusChange -= RefreshPropertiesUI;
            Manager.MapManager.Instance.OnMapChange -= OnMapChange;
            Manager.ChatManager.Instance.OnHaveNewMessage -= OnHaveNewMessage;
            Manager.EMailManager.Instance.OnHaveNewEmail -= OnHaveNewEMail;
        }
        #endregion

        #region 销毁先关方法

        /// <summary>
        /// 初始化过门方法
        /// </summary>
        public void PlayerEnterGame()
        {
            // currentNCharacterInfo is read here before the null check below, so that check does
            // not guard this line.
            Manager.MapManager.Instance.PlayerEnterMap(User.Instance.currentNCharacterInfo.mapBlockId);
            if (User.Instance.currentNCharacterInfo != null)
            {
                //名字
                GetComponent<Text>("NameText").text = User.Instance.currentNCharacterInfo.Name;
                //头像
                var str = CommonUtiles.GetClassStr(User.Instance.currentNCharacterInfo.Class);
                // The icon sprite name is the class string plus a gender suffix; any gender other
                // than Female gets the male suffix.
                if (User.Instance.currentNCharacterInfo.Gender == Gender.Female)
                    str = str + "女头像Icon";
                else str = str + "男头像Icon";
                GetComponent<Button>("HeroIconButton").GetComponent<Image>().sprite = CommonUtiles.GetSprite(str);
                //刷新属性UI
                RefreshPropertiesUI();
                //新手引导
                if (User.Instance.currentNCharacterInfo.Level <= 1)
                {
                    
                    // At level 1 or below the task window is opened by invoking the button's
                    // click. The same listener therefore runs as for a real click: NO marker,
                    // refresh and close action.
                    GetComponent<Button>("TaskBtn").onClick.Invoke();
                }
            }
        }
        /// <summary>
        //  自动摄妖更新
        /// </summary>
        private void Update()
        {
            // Runs on each fixed-update event while subscribed. Any exception, such as missing
            // character info or map define, is logged and the rest of that call is skipped instead
            // of reaching the event's caller.
            try
            {
                // Order matters here. When the remaining-time property is 0 or less, the flag is
                // cleared first, so the block below sees it off and no battle is requested in the
                // same call.
                if (Manager.MapManager.Instance.AutoAttackMonster && User.Instance.currentNCharacterInfo.Properties[(int)NumbericTypes.AttackMonsterLeftTime] <= 0)
                {
                    //停自动摄妖
                    Manager.MapManager.Instance.AutoAttackMonster = false;
                    UI.UIMessageBox ui = UI.UIManager.Instance.Show<UI.UIMessageBox>();
                    ui.SetMessageBox("提示", "您的摄妖香时间已耗尽，请使用摄妖香增加时间。", UI.MessageBoxType.Information, "确定", null, "取消", null);
                }

                if (Manager.MapManager.Instance.AutoAttackMonster)
                {
                    var battleUI = UI.UIManager.Instance.GetUI<UI.UIBattle>();
                    // The timer only advances while no battle is running, meaning there is no
                    // battle window or it has no BattleInfo.
                    if (battleUI == null || (battleUI != null && battleUI.BattleInfo == null))
                    {
                        // Example: if each call adds 0.02 seconds, the 100th call reaches 2 and a
                        // request can go out.
                        Manager.MapManager.Instance.AutoAttackMonsterTimeCountDown += Time.deltaTime;
                        // If the current map has no monster entry, the countdown is not reset and
                        // keeps growing. A request then goes out on the first call after a monster
                        // appears.
                        if (Manager.MapManager.Instance.AutoAttackMonsterTimeCountDown >= 2)
                        {
                            //自动摄妖，随机摄一只妖
                            if (Manager.MapManager.Instance.MapMonsters.ContainsKey(Manager.MapManager.Instance.CurrentMapDefine.ID))
                            {
                                var list = Manager.MapManager.Instance.MapMonsters[Manager.MapManager.Instance.CurrentMapDefine.ID];
                                // The first entry of the current map's list is taken each time.
                                var monsterinfo = list.FirstOrDefault();
                                if (monsterinfo != null)
                                {
                                    // The countdown is reset only when a request is actually sent.
                                    Manager.MapManager.Instance.AutoAttackMonsterTimeCountDown = 0;
                                    Services.BattleService.Instance.SendBattleCreateRequest(-1, monsterinfo.MonsterId, -1);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                return;
            }

        }
        #endregion

        #region 其他方法

        /// <summary>
        /// 修改地图UI显示
        /// </summary>
        private void OnMapChange()
        {
            // The alien map item's name replaces the map name only when the active alien map is
            // the map the player is in; otherwise the current map define's name is shown.
            if (Manager.MapManager.Instance.ActiveAlienMapDefine != null && Manager.MapManager.Instance.ActiveAlienMapDefine.ID == Manager.MapManager.Instance.CurrentMapDefine.ID)
                GetComponent<Text>("MapNameText").text = Manager.MapManager.Instance.ActiveAlienMapItem.ItemDefine.Name;
            else
                GetComponent<Text>("MapNameText").text = Manager.MapManager.Instance.CurrentMapDefine.Name;
        }

        /// <summary>
        /// 刷新属性UI
        /// </summary>
        void RefreshPropertiesUI()
        {
            // Does nothing until character info exists. It is called from PlayerEnterGame and from
            // the status-change event.
            if (User.Instance.currentNCharacterInfo != null)
            {
                var properties = User.Instance.currentNCharacterInfo.Properties;
                // maxValue is set before value because a Slider clamps value to its range. Under
                // an older, smaller maximum a new higher value would be cut.
                GetComponent<Slider>("SMSlider").maxValue = properties[(int)NumbericTypes.MaxHP];
                GetComponent<Slider>("SMSlider").minValue = 0;
                GetComponent<Slider>("SMSlider").value = properties[(int)NumbericTypes.HP];
                GetComponent<Slider>("ZQSlider").maxValue = properties[(int)NumbericTypes.MaxMP];
                GetComponent<Slider>("ZQSlider").minValue = 0;
                GetComponent<Slider>("ZQSlider").value = properties[(int)NumbericTypes.MP];
                // The stamina bar is fixed at full: range 0 to 1 with value 1.
                GetComponent<Slider>("TiliSlider").maxValue = 1;
                GetComponent<Slider>("TiliSlider").minValue = 0;
                GetComponent<Slider>("TiliSlider").value = 1;
                //经验槽
                var curLevelExp = DataManager.Instance.ExpDefine[User.Instance.currentNCharacterInfo.Level].Exp;
                GetComponent<Slider>("ExpSlider").maxValue = curLevelExp;
                GetComponent<Slider>("ExpSlider").minValue = 0;
                GetComponent<Slider>("ExpSlider").value = User.Instance.currentNCharacterInfo.Exp;
            }
        }
        /// <summary>
        /// 有新消息方法
        /// </summary>
        private void OnHaveNewMessage()
        {
            // Swaps the chat pair so the new-message button shows; a click on either chat button
            // swaps it back.
            GetComponent<Button>("AMChuanYinBtn").gameObject.SetActive(true);
            GetComponent<Button>("ChatPanelButton").gameObject.SetActive(false);
        }
        /// <summary>
        /// Same swap for mail; the alert stays until AMailBtn is clicked.
        /// </summary>
        private void OnHaveNewEMail()
        {
            GetComponent<Button>("AMailBtn").gameObject.SetActive(true);
            GetComponent<Button>("MailBtn").gameObject.SetActive(false);
        }

        /// <summary>
        /// 任务提交成功时发送特效
        /// </summary>
        public void OnTaskCompleted()
        {
            // Makes the task button's NO image pulse. Alpha fades linearly to 0 over 1 second and
            // back, and -1 loops with Yoyo repeat without end.
            Button btn = GetComponent<Button>("TaskBtn");
            btn.GetChildGameObject("NO").SetActive(true);

            // The onKill callback restores full alpha at once when the task button's DOKill stops
            // the loop, so the image is not left half-faded.
            btn.GetChildGameObject("NO").GetComponent<Image>().DOFade(0, 1).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo).onKill = () => btn.GetChildGameObject("NO").GetComponent<Image>().DOFade(1, 0);
        }
        #endregion
    }
}
