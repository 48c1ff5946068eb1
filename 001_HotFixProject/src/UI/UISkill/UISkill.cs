/*
 * Builds and drives a skill screen with three tabbed lists (skills, FuZhou items, LingShi items),
 * a bar of four equipped-skill slots, and five FuZhou slot widgets for the selected skill. Init
 * must run first: it finds child objects under the form by name, wires the three toggles, sizes
 * the grid cells and subscribes RefreshUI to SkillManager.OnSkillUpdate. RefreshUI restarts a
 * coroutine that redraws the detail panel and equipped bar at once, then adds one list row per
 * fixed step for whichever toggle is on. Clicking a row or slot records the selection in shared
 * fields and opens a UISelectButton. That button's action checks SelectedSkill and
 * SelectedNFuZhouSlotInfo before sending a request through SkillService, and
 * GetSkillLevelDescription fills the placeholders in a skill's description text.
 */
using SkillBridge.Message;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using HotFix_Project;
using HotFix_Project.Manager;
using HotFix_Project.Model;
using HotFix_Project.Services;
using UnityEngine;
using UnityEngine.UI;

namespace HotFix_Project.UI.UISkill
{
    /// <summary>
    /// All state lives in fields of the single instance; Init must be called with the form before
    /// RefreshUI or any selection handler, because those read the objects Init looks up.
    /// </summary>
    public class UISkill : Singleton<UISkill>
    {
        /// <summary>
        /// Root of the screen; RefreshUI does nothing while this is null or its own active flag is
        /// off.
        /// </summary>
        public GameObject UIGameObject;

        //技能类型按钮
        public Toggle SkillToggle;
        /// <summary>
        /// AsyncRefreshUI tests the three toggles in the order Skill, FuZhou, LingShi and builds
        /// the list only for the first one that is on.
        /// </summary>
        public Toggle FuZhouToggle;
        public Toggle LingShiToggle;

        //技能列表
        public ScrollRect SkillItemScrollView;
        /// <summary>
        /// Parent for the cloned rows; its GridLayoutGroup cell size is set once in Init.
        /// </summary>
        public Transform SkillItemContent;
        /// <summary>
        /// Template for every row; Init hides it, and each clone is activated after it has been
        /// filled in.
        /// </summary>
        public GameObject SkillItemPrefab;

        /// <summary>
        /// Its CanvasGroup alpha is tweened from 0 to 1 each time the detail panel is redrawn for a
        /// selected skill.
        /// </summary>
        public GameObject SkillInfoScrollView;
        /// <summary>
        /// Hidden while no skill is selected, shown once one is.
        /// </summary>
        public GameObject SkillInfoPanel;
        /// <summary>
        /// Its CanvasGroup fades in along with the FuZhou slot redraw.
        /// </summary>
        public GameObject FuZhouPanel;
        /// <summary>
        /// 已经装备的技能4个，不同技能大小不一样
        /// </summary>
        public List<GameObject> EquipSkillGos = new List<GameObject>();

        /// <summary>
        /// 符咒栏
        /// </summary>
        public List<GameObject> FuZhouGos = new List<GameObject>();

        /// <summary>
        /// Each map ties a spawned row to its model object; AsyncRefreshUI destroys the keys and
        /// clears all three before refilling, so only the active tab's map holds entries.
        /// </summary>
        private Dictionary<GameObject, Skill> UISkillList = new Dictionary<GameObject, Skill>();
        private Dictionary<GameObject, Item> UIFuZhouList = new Dictionary<GameObject, Item>();
        private Dictionary<GameObject, Item> UILingShiList = new Dictionary<GameObject, Item>();
        /// <summary>
        /// Survives list rebuilds; set only by OnSkillSelected, it drives the detail panel and must
        /// be set before any FuZhou or LingShi action can send a request.
        /// </summary>
        private Skill SelectedSkill;
        /// <summary>
        /// Read in the MutexID comparison inside the equip action.
        /// </summary>
        private Item SelectedFuZhouItem;
        private Item SelectedLingShiItem;
        /// <summary>
        /// Set by OnFuZhouSlotClick and reset to null every time the detail panel is redrawn, so
        /// after selecting a skill the player must click a slot again before the FuZhou or LingShi
        /// actions go through.
        /// </summary>
        private NFuZhouSlotInfo SelectedNFuZhouSlotInfo;
        /// <summary>
        /// Parallel to FuZhouGos by index: entry i is the 锁链 object for slot i, shown while that
        /// slot is not connected.
        /// </summary>
        public List<GameObject> SuoLianGos = new List<GameObject>();


        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="form"></param>
        public void Init(GameObject form)
        {
            // Stored first because every lookup below searches beneath this object.
            UIGameObject = form;
            // Toggles are found by child name under the form, so those object names must stay as
            // written.
            SkillToggle = MyHelpClass.GetChildComponent<Toggle>(UIGameObject, "SkillToggle");
            FuZhouToggle = MyHelpClass.GetChildComponent<Toggle>(UIGameObject, "FuZhouToggle");
            LingShiToggle = MyHelpClass.GetChildComponent<Toggle>(UIGameObject, "LingShiToggle");
            //SkillToggle , FuZhouToggle , LingShiToggle动画
            #region
            var SkillToggleHongYin = MyHelpClass.GetChildGameObject(SkillToggle.gameObject, "红缨");
            // Sets the 红缨 marker to match the toggle's current state before any change event has
            // fired.
            SkillToggleHongYin.SetActive(SkillToggle.isOn);
            //使用匿名方法处理UI界面中的符咒、法术、灵石等按钮被点击后的逻辑，
            SkillToggle.onValueChanged.AddListener((isOn) =>
            {
                // MinText is looked up again on each change rather than cached.
                GameObject minText = MyHelpClass.GetChildGameObject(SkillToggle.gameObject, "MinText");
                SkillToggleHongYin.SetActive(SkillToggle.isOn);
                if (isOn)
                {
                    // SkillItemScrollView is assigned further down in Init, but the lambda reads
                    // the field only when it fires, so it is set by then; 1 is the top of the
                    // scroll range.
                    SkillItemScrollView.verticalNormalizedPosition = 1;
                    // Scales the label of the active tab to 1.3 times normal size.
                    minText.transform.localScale = new Vector3(1.3f, 1.3f, 1);
                    // Only the toggle being switched on rebuilds, so one switch between tabs
                    // causes a single refresh from this side.
                    RefreshUI();
                }
                else
                {
                    // Returns the label to normal size when this tab is left.
                    minText.transform.localScale = new Vector3(1, 1, 1);
                }
            }

            );

            var FuZhouToggleHongYin = MyHelpClass.GetChildGameObject(FuZhouToggle.gameObject, "红缨");
            FuZhouToggleHongYin.SetActive(FuZhouToggle.isOn);
            //使用匿名方法处理UI界面中的符咒、法术、灵石等按钮被点击后的逻辑，
            FuZhouToggle.onValueChanged.AddListener((isOn) =>
            {
                GameObject minText = MyHelpClass.GetChildGameObject(FuZhouToggle.gameObject, "MinText");
                FuZhouToggleHongYin.SetActive(FuZhouToggle.isOn);
                if (isOn)
                {
                    SkillItemScrollView.verticalNormalizedPosition = 1;
                    minText.transform.localScale = new Vector3(1.3f, 1.3f, 1);
                    RefreshUI();
                }
                else
                {
                    minText.transform.localScale = new Vector3(1, 1, 1);
                }
            }

            );

            var LingShiToggleHongYin = MyHelpClass.GetChildGameObject(LingShiToggle.gameObject, "红缨");
            LingShiToggleHongYin.SetActive(LingShiToggle.isOn);
            //使用匿名方法处理UI界面中的符咒、法术、灵石等按钮被点击后的逻辑，
            LingShiToggle.onValueChanged.AddListener((isOn) =>
            {
                GameObject minText = MyHelpClass.GetChildGameObject(LingShiToggle.gameObject, "MinText");
                LingShiToggleHongYin.SetActive(LingShiToggle.isOn);
                if (isOn)
                {
                    SkillItemScrollView.verticalNormalizedPosition = 1;
                    minText.transform.localScale = new Vector3(1.3f, 1.3f, 1);
                    RefreshUI();
                }
                else
                {
                    minText.transform.localScale = new Vector3(1, 1, 1);
                }
            }

            );
            #endregion

            //技能列表滑动窗口处理
            #region 
            SkillItemScrollView = MyHelpClass.GetChildComponent<ScrollRect>(UIGameObject, "SkillItemScrollView");
            SkillItemContent = MyHelpClass.GetChildComponent<Transform>(UIGameObject, "SkillItemContent");
            // Width of the scroll view as it is at the moment Init runs; later resizing does not
            // recompute the cells.
            float width = SkillItemScrollView.GetComponent<RectTransform>().rect.width;
            // Five square columns share what is left after subtracting 80 units; for a width of
            // 580, (580 - 80) / 5 = 100, so each cell is 100 by 100.
            float cellWidth = (width - 80) / 5.0f;
            SkillItemContent.GetComponent<GridLayoutGroup>().cellSize = new Vector2(cellWidth, cellWidth);
            SkillItemPrefab = MyHelpClass.GetChildComponent<Transform>(UIGameObject, "SkillItemPrefab").gameObject;
            // Hiding the template keeps it out of the visible grid; clones are switched on once
            // filled.
            SkillItemPrefab.SetActive(false);
            #endregion

            //已装备技能处理
            EquipSkillGos.Clear();
            // Slots EquipSkill1 to EquipSkill4 go into list indices 0 to 3, which
            // RefreshEquippedSkill fills in order.
            for (int i = 1; i <= 4; i++)
            {
                var goName = $"EquipSkill{i}";
                var go = MyHelpClass.GetChildGameObject(UIGameObject, goName);
                EquipSkillGos.Add(go);
            }

            //已装备符咒
            FuZhouGos.Clear();
            SuoLianGos.Clear();
            // Slots FuZhouBg1 to FuZhouBg5 and 锁链1 to 锁链5 are collected in step, so index i in
            // FuZhouGos and SuoLianGos refers to the same slot; slot Index values from the skill
            // data are used directly as these indices.
            for (int i = 1; i <= 5; i++)
            {
                var goName = $"FuZhouBg{i}";
                GameObject fuZhouItemGo = MyHelpClass.GetChildGameObject(UIGameObject, goName);
                var lianSuoGo = MyHelpClass.GetChildGameObject(UIGameObject, $"锁链{i}");
                var selectedImage = MyHelpClass.GetChildGameObject(fuZhouItemGo, "SelectedImage");
                // Slots start with no highlight and no item icon until a skill is shown.
                selectedImage.SetActive(false);
                var fuZhouItemIcon = MyHelpClass.GetChildGameObject(fuZhouItemGo, "FuZhouItemIcon");
                fuZhouItemIcon.SetActive(false);
                FuZhouGos.Add(fuZhouItemGo);
                SuoLianGos.Add(lianSuoGo);
            }


            SkillInfoScrollView = MyHelpClass.GetChildComponent<Transform>(UIGameObject, "SkillInfoScrollView").gameObject;
            SkillInfoPanel = MyHelpClass.GetChildComponent<Transform>(UIGameObject, "SkillInfoPanel").gameObject;
            FuZhouPanel = MyHelpClass.GetChildComponent<Transform>(UIGameObject, "FuZhouPanel").gameObject;

            //当人物的技能发生变化的时候，需要刷新这个界面
            SkillManager.Instance.OnSkillUpdate -= RefreshUI;
            SkillManager.Instance.OnSkillUpdate += RefreshUI;
        }

        /// <summary>
        /// 刷新UI界面
        /// </summary>
        public void RefreshUI()
        {
            // Events from OnSkillUpdate arriving while the screen is missing or hidden are
            // ignored; activeSelf checks only the form's own flag, not its parents.
            if (UIGameObject == null)
                return;
            if (!UIGameObject.activeSelf)
                return;
            // Stopping the running rebuild first keeps two rebuilds from interleaving, for example
            // when tabs are switched quickly.
            if (coroutine != null)
            {
                StartGame.Instance.StopCoroutine(coroutine);
                coroutine = null;
            }
            // The coroutine runs on StartGame.Instance, and its handle is kept so the next call
            // can stop it.
            coroutine = StartGame.Instance.StartCoroutine(AsyncRefreshUI());//启动异步任务
        }

        /// <summary>
        /// Null until the first refresh and after a stop.
        /// </summary>
        private Coroutine coroutine;//用于存储异步任务

        /// <summary>
        /// 异步方式刷新UI界面
        /// </summary>
        /// <returns></returns>
        private IEnumerator AsyncRefreshUI()
        {
            // The detail panel and equipped bar are redrawn synchronously before the first yield;
            // only the list is spread over frames.
            RefreshSelectedSkillUI();
            RefreshEquippedSkill();
            //清除UI界面之前的信息
            #region
            foreach (var go in UISkillList.Keys)
            {
                // Old rows are destroyed and the maps cleared before refilling, so
                // UnSelectAllUIItems never walks rows from a previous tab.
                GameObject.Destroy(go);
            }
            foreach (var go in UIFuZhouList.Keys)
            {
                GameObject.Destroy(go);
            }
            foreach (var go in UILingShiList.Keys)
            {
                GameObject.Destroy(go);
            }
            UISkillList.Clear();
            UIFuZhouList.Clear();
            UILingShiList.Clear();
            #endregion

            //填充UI信息 SkillItemContent
            #region
            //SkillToggle 按钮被按下的逻辑处理
            if (SkillToggle.isOn)
            {
                //根据人物技能的数量来生成描述技能的Item
                var items = SkillManager.Instance.Skills.Values.ToList();
                // One skill row is added per step; a later yield lets the rest of the game keep
                // running while the list builds.
                for (int i = 0; i < items.Count; i++)
                {
                    Skill skill = items[i];

                    // Passing false keeps the prefab's local layout under the grid parent.
                    GameObject skillItemGoGameObject = GameObject.Instantiate(SkillItemPrefab, SkillItemContent, false);
                    CanvasGroup canvasGroup = skillItemGoGameObject.GetComponent<CanvasGroup>();
                    // Fades the new row in from alpha 0 to 1 over 0.3 seconds.
                    DOTween.To(v => canvasGroup.alpha = v, 0f, 1f, 0.3f);
                    //找到亮条（判断是否选择）
                    Image SelectedImage = MyHelpClass.GetChildComponent<Image>(skillItemGoGameObject, "SelectedImage");
                    SelectedImage.gameObject.SetActive(false);
                    //找到图标
                    Image skillIconImage = MyHelpClass.GetChildComponent<Image>(skillItemGoGameObject, "SkillItemIcon");
                    skillIconImage.sprite = CommonUtiles.GetSprite(skill.SkillDefine.Icon);
                    //为prefab添加点击功能
                    EventTriggerListener.Get(skillItemGoGameObject).onClick = (obj) =>
                    {
                        UnSelectAllUIItems();
                        OnSkillSelected(skill);
                        SelectedImage.gameObject.SetActive(true);
                    };
                    //获取实例化的件数
                    Text CountText = MyHelpClass.GetChildComponent<Text>(skillItemGoGameObject, "CountText");
                    // Skills have no count, so the count text is blanked.
                    CountText.text = "";
                    skillItemGoGameObject.SetActive(true);
                    //装入数组
                    UISkillList[skillItemGoGameObject] = skill;
                    // If the tab was switched off mid-build, the rest of the rows are not created.
                    if (!SkillToggle.isOn)
                        yield break;//当SkillToggle关闭时结束异步任务
                                    //每帧添加一个，不会造成卡顿
                    yield return new WaitForFixedUpdate();//在固定帧数执行
                }
            }
            else if (FuZhouToggle.isOn)
            {
                //根据符咒的数量来生成描述符咒的Item
                var items = ItemManager.Instance.Items.Values.Where(e => e.ItemDefine.SecondType == ItemSecondType.FuZhou && e.Count > 0).ToList();
                for (int i = 0; i < items.Count; i++)
                {
                    Item fuZhouItem = items[i];

                    GameObject skillItemGoGameObject = GameObject.Instantiate(SkillItemPrefab, SkillItemContent, false);
                    // The row background reflects the item's FuZhouType, while the icon child
                    // shows the item itself.
                    skillItemGoGameObject.GetComponent<Image>().sprite = CommonUtiles.GetSprite(CommonUtiles.GetFuZhouTypeImageName(fuZhouItem.FuZhouDefine.FuZhouType));
                    CanvasGroup canvasGroup = skillItemGoGameObject.GetComponent<CanvasGroup>();
                    DOTween.To(v => canvasGroup.alpha = v, 0f, 1f, 0.3f);
                    //找到亮条（判断是否选择）
                    Image SelectedImage = MyHelpClass.GetChildComponent<Image>(skillItemGoGameObject, "SelectedImage");
                    SelectedImage.gameObject.SetActive(false);
                    //找到图标
                    Image skillIconImage = MyHelpClass.GetChildComponent<Image>(skillItemGoGameObject, "SkillItemIcon");
                    skillIconImage.sprite = CommonUtiles.GetSprite(fuZhouItem.ItemDefine.Icon);
                    //为prefab添加点击功能
                    EventTriggerListener.Get(skillItemGoGameObject).onClick = (obj) =>
                    {
                        UnSelectAllUIItems();
                        OnFuZhouSelected(fuZhouItem);
                        SelectedImage.gameObject.SetActive(true);
                    };
                    // Pressing and holding opens the item info panel, and releasing closes it,
                    // separate from the click that selects.
                    EventTriggerListener.Get(skillItemGoGameObject).onPress = (obj) =>
                    {
                        UIManager.Instance.Show<UIItemInfo>().SetItemData(fuZhouItem);
                    };
                    EventTriggerListener.Get(skillItemGoGameObject).onRelease = (GameObject obj) =>
                    {
                        UIManager.Instance.GetUI<UIItemInfo>().Close();
                    };
                    //获取实例化的件数
                    Text CountText = MyHelpClass.GetChildComponent<Text>(skillItemGoGameObject, "CountText");
                    // Shows how many of this item the player holds.
                    CountText.text = $"{fuZhouItem.Count}";
                    skillItemGoGameObject.SetActive(true);
                    //装入数组
                    UIFuZhouList[skillItemGoGameObject] = fuZhouItem;
                    if (!FuZhouToggle.isOn)
                        yield break;//当FuZhouToggle关闭时结束异步任务
                                    //每帧添加一个，不会造成卡顿
                    yield return new WaitForFixedUpdate();//在固定帧数执行
                }
            }

            //按灵石方式进行分类
            else if (LingShiToggle.isOn)
            {
                //根据灵石的数量来生成描述灵石的Item
                var items = ItemManager.Instance.Items.Values.Where(e =>
                (e.ItemDefine.SecondType == ItemSecondType.LingShi || e.ItemDefine.SecondType == ItemSecondType.ChaiFen || e.ItemDefine.SecondType == ItemSecondType.FengYin)
                && e.Count > 0).ToList();
                for (int i = 0; i < items.Count; i++)
                {
                    Item lingShiItem = items[i];

                    GameObject skillItemGoGameObject = GameObject.Instantiate(SkillItemPrefab, SkillItemContent, false);

                    CanvasGroup canvasGroup = skillItemGoGameObject.GetComponent<CanvasGroup>();
                    DOTween.To(v => canvasGroup.alpha = v, 0f, 1f, 0.3f);
                    //找到亮条（判断是否选择）
                    Image SelectedImage = MyHelpClass.GetChildComponent<Image>(skillItemGoGameObject, "SelectedImage");
                    SelectedImage.gameObject.SetActive(false);
                    //找到图标
                    Image lingShiIconImage = MyHelpClass.GetChildComponent<Image>(skillItemGoGameObject, "SkillItemIcon");
                    lingShiIconImage.sprite = CommonUtiles.GetSprite(lingShiItem.ItemDefine.Icon);
                    //为prefab添加点击功能
                    EventTriggerListener.Get(skillItemGoGameObject).onClick = (obj) =>
                    {
                        UnSelectAllUIItems();
                        OnLingShiSelected(lingShiItem);
                        SelectedImage.gameObject.SetActive(true);
                    };
                    EventTriggerListener.Get(skillItemGoGameObject).onPress = (obj) =>
                    {
                        UIManager.Instance.Show<UIItemInfo>().SetItemData(lingShiItem);
                    };
                    EventTriggerListener.Get(skillItemGoGameObject).onRelease = (GameObject obj) =>
                    {
                        UIManager.Instance.GetUI<UIItemInfo>().Close();
                    };//添加功能
                      //获取实例化的件数
                    Text CountText = MyHelpClass.GetChildComponent<Text>(skillItemGoGameObject, "CountText");
                    CountText.text = $"{lingShiItem.Count}";
                    skillItemGoGameObject.SetActive(true);
                    //装入数组
                    UILingShiList[skillItemGoGameObject] = lingShiItem;
                    // Ends the build if the LingShi tab was switched off meanwhile.
                    if (!LingShiToggle.isOn)
                        yield break;//当LingShiToggle关闭时结束异步任务
                                    //每帧添加一个，不会造成卡顿
                    yield return new WaitForFixedUpdate();//在固定帧数执行
                }
            }
            #endregion 
            // A final step wait before the coroutine ends.
            yield return new WaitForFixedUpdate();
        }
        /// <summary>
        /// 刷新已装备技能列表
        /// </summary>
        public void RefreshEquippedSkill()
        {
            // Take(4) runs before the sort, so if more than four skills are marked equipped, the
            // four shown are chosen in Skills enumeration order and only then ordered.
            var EquipSkills = SkillManager.Instance.Skills.Values.Where(e => e.NSkillInfo.skillEquiped == 1).Take(4).ToList();
            // Ascending by SkillDfid, so the slot order does not depend on dictionary order.
            EquipSkills.Sort((v1, v2) => v1.NSkillInfo.SkillDfid.CompareTo(v2.NSkillInfo.SkillDfid));
            for (int i = 0; i < EquipSkills.Count; i++)
            {
                Skill skill = EquipSkills[i];
                // The i-th sorted skill fills slot i.
                GameObject skillItemGo = EquipSkillGos[i];
                CanvasGroup canvasGroup = skillItemGo.GetComponent<CanvasGroup>();
                DOTween.To(v => canvasGroup.alpha = v, 0f, 1f, 0.3f);
                //找到图标
                Image skillIconImage = MyHelpClass.GetChildComponent<Image>(skillItemGo, "SkillIcon");
                skillIconImage.sprite = CommonUtiles.GetSprite(skill.SkillDefine.Icon);
                skillIconImage.gameObject.SetActive(true);
                //事件处理 点击事件
                EventTriggerListener.Get(skillIconImage.gameObject).onClick = (obj) =>
                {
                    OnSkillSelected(skill);
                };
            }
            // Empties the unused slots; with two equipped skills, slots three and four lose their
            // icon and click handler.
            for (int i = EquipSkills.Count; i < EquipSkillGos.Count; i++)
            {
                GameObject skillItemGo = EquipSkillGos[i];
                Image skillIconImage = MyHelpClass.GetChildComponent<Image>(skillItemGo, "SkillIcon");
                skillIconImage.gameObject.SetActive(false);
                EventTriggerListener.Get(skillIconImage.gameObject).onClick = null;
            }
        }

        /// <summary>
        /// 技能被选中
        /// </summary>
        /// <param name="skill"></param>
        internal void OnSkillSelected(Skill skill)
        {
            // A skillEquiped value of 0 offers 放入; any other value offers 卸下.
            if (skill.NSkillInfo.skillEquiped == 0)
            {
                var ui = UIManager.Instance.Show<UISelectButton>();
                ui.SetShowBtn("放入", () =>
                {
                    // The equipped count is checked again when the button is pressed, not when the
                    // skill was selected; at four or more the press does nothing.
                    var items = SkillManager.Instance.Skills.Values.Where(e => e.NSkillInfo.skillEquiped == 1).Take(4).ToList();
                    if (items.Count >= 4)
                    {
                        return;
                    }
                    // Only the request is sent here; nothing on screen is changed directly.
                    SkillService.Instance.SendEquipSkill(skill, true);
                },
                ShowBtnType.Task
                );
            }
            else
            {
                var ui = UIManager.Instance.Show<UISelectButton>();
                ui.SetShowBtn("卸下", () =>
                {
                    SkillService.Instance.SendEquipSkill(skill, false);
                }, ShowBtnType.Task
                );
            }


            // The selection is recorded whatever button was offered, and the redraw below also
            // resets the selected slot.
            SelectedSkill = skill;
            RefreshSelectedSkillUI();//当有技能被选中时候刷新UI界面
        }

        /// <summary>
        /// Records the item and offers 放入, whose action reads SelectedSkill and
        /// SelectedNFuZhouSlotInfo at the moment it is pressed.
        /// </summary>
        internal void OnFuZhouSelected(Item fuZhouItem)
        {
            SelectedFuZhouItem = fuZhouItem;
            var ui = UIManager.Instance.Show<UISelectButton>();
            ui.SetShowBtn("放入", () =>
            {
                // Both a skill and one of its slots must be selected; since a redraw clears the
                // slot, the slot has to be clicked after the skill.
                if (SelectedSkill == null || SelectedNFuZhouSlotInfo == null)
                {
                    UIManager.Instance.Show<UITips>().SetContent("请选择一个符咒栏", 1.2f);
                    return;
                }
                if (!SelectedNFuZhouSlotInfo.IsOpen)
                {
                    UIManager.Instance.Show<UITips>().SetContent("请先解除封印", 1.2f);
                    return;
                }
                // Every open, filled slot of the skill is checked, including the target slot; if
                // slot 0 holds an item with MutexID 3 and the new item also has MutexID 3, the
                // request is refused whichever slot was chosen.
                foreach (NFuZhouSlotInfo nFuZhouSlotInfo in SelectedSkill.NSkillInfo.NSkillMetadata.NFuZhouSlotInfos)
                {
                    if (!nFuZhouSlotInfo.IsOpen)
                        continue;
                    if (string.IsNullOrEmpty(nFuZhouSlotInfo.FuZhouItemDfid))
                        continue;
                    Item slotItem = ItemManager.Instance.Items[nFuZhouSlotInfo.FuZhouItemDfid];
                    if (slotItem != null && slotItem.FuZhouDefine.MutexID == SelectedFuZhouItem.FuZhouDefine.MutexID)
                    {
                        UIManager.Instance.Show<UITips>().SetContent("技能已有该类型符咒", 1.2f);
                        return;
                    }
                }

                // The item's FuZhouType must equal the slot's FuZhouType.
                if (fuZhouItem.FuZhouDefine.FuZhouType != SelectedNFuZhouSlotInfo.FuZhouType)
                {
                    UIManager.Instance.Show<UITips>().SetContent("五行不符", 1.2f);
                    return;
                }
                // Sends the skill, the slot Index, true for equipping, and the item.
                SkillService.Instance.SendEquipFuZhouRequest(SelectedSkill.NSkillInfo.SkillDfid, SelectedNFuZhouSlotInfo.Index, true, fuZhouItem);
            },
            ShowBtnType.Task
            );
        }

        private void OnLingShiSelected(Item lingShiItem)
        {
            SelectedLingShiItem = lingShiItem;
            var ui = UIManager.Instance.Show<UISelectButton>();
            // One 使用 button covers all three LingShi kinds; which request is sent depends on the
            // item's SecondType.
            ui.SetShowBtn("使用", () =>
            {
                if (SelectedSkill == null || SelectedNFuZhouSlotInfo == null)
                {
                    UIManager.Instance.Show<UITips>().SetContent("请选择一个符咒栏", 1.2f);
                    return;
                }

                // A FengYin item works only on a closed slot and asks for it to be unlocked; on an
                // open slot a tip is shown instead.
                if (lingShiItem.ItemDefine.SecondType == ItemSecondType.FengYin)
                {
                    //封印灵石
                    if (SelectedNFuZhouSlotInfo.IsOpen)
                    {
                        UIManager.Instance.Show<UITips>().SetContent("已解除封印", 1.2f);
                        return;
                    }
                    SkillService.Instance.SendSkillFuZhouSlotUnLockRequest(SelectedSkill.NSkillInfo.SkillDfid, SelectedNFuZhouSlotInfo.Index, lingShiItem);
                }
                else
                {
                    // ChaiFen and LingShi items both need an open slot.
                    if (!SelectedNFuZhouSlotInfo.IsOpen)
                    {
                        UIManager.Instance.Show<UITips>().SetContent("请先解除封印", 1.2f);
                        return;
                    }
                    if (lingShiItem.ItemDefine.SecondType == ItemSecondType.ChaiFen)//拆分灵石
                    {
                        // A ChaiFen item sends a refresh request for the selected slot.
                        SkillService.Instance.SendSkillFuZhouSlotRefreshRequest(SelectedSkill.NSkillInfo.SkillDfid, SelectedNFuZhouSlotInfo.Index, lingShiItem);
                    }
                    else if (lingShiItem.ItemDefine.SecondType == ItemSecondType.LingShi)
                    {
                        // A LingShi item works only on a slot not yet connected and sends a
                        // connect request.
                        if (SelectedNFuZhouSlotInfo.IsConnect)
                        {
                            UIManager.Instance.Show<UITips>().SetContent("已连接", 1.2f);
                            return;
                        }
                        SkillService.Instance.SendSkillFuZhouSlotConnectRequest(SelectedSkill.NSkillInfo.SkillDfid, SelectedNFuZhouSlotInfo.Index, lingShiItem);
                    }
                }
            },
            ShowBtnType.Task
            );
        }

        /// <summary>
        /// 关闭所有勾
        /// </summary>
        internal void UnSelectAllUIItems()
        {
            // Clears the highlight on every row of all three maps; after a rebuild only the active
            // tab's map has rows.
            foreach (GameObject go in UISkillList.Keys)
            {
                //找到亮条
                Image SelectedImage = MyHelpClass.GetChildComponent<Image>(go, "SelectedImage");
                SelectedImage.gameObject.SetActive(false);
            }
            foreach (GameObject go in UIFuZhouList.Keys)
            {
                //找到亮条
                Image SelectedImage = MyHelpClass.GetChildComponent<Image>(go, "SelectedImage");
                SelectedImage.gameObject.SetActive(false);
            }
            foreach (GameObject go in UILingShiList.Keys)
            {
                //找到亮条
                Image SelectedImage = MyHelpClass.GetChildComponent<Image>(go, "SelectedImage");
                SelectedImage.gameObject.SetActive(false);
            }
        }

        private void RefreshSelectedSkillUI()
        {
            // With no skill selected, only the panel is hidden, and the FuZhou slot widgets keep
            // whatever they showed before.
            if (SelectedSkill == null)
            {
                SkillInfoPanel.SetActive(false);
            }
            else
            {
                SkillInfoPanel.SetActive(true);
                var SkillInfoScrollViewCanvasGroup = SkillInfoScrollView.GetComponent<CanvasGroup>();
                DOTween.To(v => SkillInfoScrollViewCanvasGroup.alpha = v, 0f, 1f, 0.3f);
                //找技能相关
                //显示技能icon
                Image skillIconImage = MyHelpClass.GetChildComponent<Image>(SkillInfoPanel, "SkillIcon");
                //显示技能名称
                Text skillNameText = MyHelpClass.GetChildComponent<Text>(SkillInfoPanel, "SkillNameText");
                //显示技能五行
                Text skillWuXingText = MyHelpClass.GetChildComponent<Text>(SkillInfoPanel, "SkillWuXing");
                //显示技能类型
                Text skillTypeText = MyHelpClass.GetChildComponent<Text>(SkillInfoPanel, "SkillType");
                //显示技能等级
                Text skillLevel = MyHelpClass.GetChildComponent<Text>(SkillInfoPanel, "SkillLevel");
                //显示技能描述
                Text skillDescriptionText = MyHelpClass.GetChildComponent<Text>(SkillInfoPanel, "SkillDescriptionText");
                //显示技能描述
                Text nextLevelskillDescriptionText = MyHelpClass.GetChildComponent<Text>(SkillInfoPanel, "NextLevelSkillDescriptionText");

                var skill = SelectedSkill;
                skillIconImage.sprite = CommonUtiles.GetSprite(skill.SkillDefine.Icon);
                skillNameText.text = skill.SkillDefine.Name;
                // Physic and Magic get an empty line; any other value leaves the text from the
                // previous skill in place.
                switch (skill.SkillDefine.HurtType)
                {
                    case HurtType.Physic: skillWuXingText.text = ""; break;
                    case HurtType.Magic: skillWuXingText.text = ""; break;
                    case HurtType.Fire: skillWuXingText.text = $"五行：火"; break;
                    case HurtType.Ice: skillWuXingText.text = $"五行：冰"; break;
                    case HurtType.Thunder: skillWuXingText.text = $"五行：雷"; break;
                    case HurtType.Poison: skillWuXingText.text = $"五行：毒"; break;
                    default: break;
                }
                // Passive is tested first, so a passive skill is labelled passive whatever its
                // SkillType; every active skill that is not Buff gets the same active label.
                if (!skill.SkillDefine.IsActive)
                {
                    skillTypeText.text = $"类型：被动技能";
                }
                else if (skill.SkillDefine.SkillType == SkillType.Buff)
                {
                    skillTypeText.text = $"类型：增益技能";
                }
                else if (skill.SkillDefine.SkillType == SkillType.Default)
                {
                    skillTypeText.text = $"类型：主动技能";
                }
                else
                {
                    skillTypeText.text = $"类型：主动技能";
                }
                //显示技能等级

                int skillProficiencyN = skill.NSkillInfo.skillProficiency;
                // Bonus added from character properties on top of the skill's own proficiency.
                int skillProficiencyLexical = 0;
                int skillProficiencyN1;
                // Active Default skills add one property, and the HurtType adds another; with
                // proficiency 3, Properties[55] = 2 and a Fire skill with Properties[51] = 1, the
                // bonus is 3 and the total is 6.
                if (skill.SkillDefine.IsActive && skill.SkillDefine.SkillType == SkillType.Default)
                {
                    // The cast to int drops any fractional part of the property value.
                    skillProficiencyLexical = skillProficiencyLexical + (int)User.Instance.currentNCharacterInfo.Properties[55];
                }
                switch (skill.SkillDefine.HurtType)
                {
                    case HurtType.Physic:
                        break;
                    case HurtType.Magic:
                        skillProficiencyLexical = skillProficiencyLexical + (int)User.Instance.currentNCharacterInfo.Properties[52];
                        break;
                    case HurtType.Fire:
                        skillProficiencyLexical = skillProficiencyLexical + (int)User.Instance.currentNCharacterInfo.Properties[51];
                        break;
                    case HurtType.Ice:
                        skillProficiencyLexical = skillProficiencyLexical + (int)User.Instance.currentNCharacterInfo.Properties[50];
                        break;
                    case HurtType.Thunder:
                        skillProficiencyLexical = skillProficiencyLexical + (int)User.Instance.currentNCharacterInfo.Properties[48];
                        break;
                    case HurtType.Poison:
                        skillProficiencyLexical = skillProficiencyLexical + (int)User.Instance.currentNCharacterInfo.Properties[49];
                        break;
                    default:
                        break;
                }
                // Effective proficiency used for both the shown total and the description.
                skillProficiencyN1 = skillProficiencyN + skillProficiencyLexical;
                // A limit of 0 or less marks a skill that cannot level, and its raw Description is
                // shown instead.
                if (skill.SkillDefine.ProficiencyLimit > 0)
                {
                    if (skillProficiencyLexical == 0)
                    {
                        // With no bonus the text reads total/limit; with the example above it
                        // reads (3+3)6/limit.
                        skillLevel.text = $"技能熟练度：{skillProficiencyN1}/{skill.SkillDefine.ProficiencyLimit}";
                    }
                    else
                    {
                        skillLevel.text = $"技能熟练度：({skillProficiencyN}+{skillProficiencyLexical}){skillProficiencyN1}/{skill.SkillDefine.ProficiencyLimit}";
                    }
                    //显示技能描述
                    skillDescriptionText.text = GetSkillLevelDescription(skill, skillProficiencyN1);
                    //显示下一等级的技能描述
                    if (skillProficiencyN < skill.SkillDefine.ProficiencyLimit)
                    {
                        nextLevelskillDescriptionText.text = GetSkillLevelDescription(skill, skillProficiencyN1 + 1);
                    }
                    else
                        nextLevelskillDescriptionText.text = "无";
                }
                else   //技能熟练度为0，不可以升级的技能
                {
                    skillLevel.text = $"技能熟练度：-/-";
                    skillDescriptionText.text = skill.SkillDefine.Description;
                    nextLevelskillDescriptionText.text = $"无";
                }

                //以下为显示被选中技能的符咒
                //找符咒相关
                List<NFuZhouSlotInfo> nFuZhouSlotInfos = skill.NSkillInfo.NSkillMetadata.NFuZhouSlotInfos;
                // Clears all slot highlights before drawing the selected skill's slots.
                foreach (GameObject go in FuZhouGos)
                {
                    Image SelectedImage = MyHelpClass.GetChildComponent<Image>(go, "SelectedImage");
                    //找到亮条
                    SelectedImage.gameObject.SetActive(false);
                }
                // Forgets any previously selected slot, so actions need a fresh slot click.
                SelectedNFuZhouSlotInfo = null;
                var canvasGroup = FuZhouPanel.GetComponent<CanvasGroup>();
                DOTween.To(v => canvasGroup.alpha = v, 0f, 1f, 0.3f);
                // Only slots listed for the skill are updated; a widget whose Index is not listed
                // keeps its earlier look and handler.
                foreach (var nFuZhouSlotInfo in nFuZhouSlotInfos)//级联
                {
                    // Index is used directly as a list position, so it must lie in 0 to 4.
                    var fuZhouGo = FuZhouGos[nFuZhouSlotInfo.Index];
                    var suoLianGo = SuoLianGos[nFuZhouSlotInfo.Index];
                    //增加按钮
                    Button onClickBtn = fuZhouGo.GetComponent<Button>();
                    // Clearing first stops handlers from stacking up across redraws; each closure
                    // captures this iteration's slot object.
                    onClickBtn.onClick.RemoveAllListeners();
                    onClickBtn.onClick.AddListener(() => OnFuZhouSlotClick(fuZhouGo, nFuZhouSlotInfo));
                    SelectedNFuZhouSlotInfo = null;

                    // An open slot shows the sprite for its FuZhouType; a closed slot shows the
                    // 天赋封 sprite.
                    if (nFuZhouSlotInfo.IsOpen)
                    {
                        //添加图标
                        string iconName = CommonUtiles.GetFuZhouTypeImageName(nFuZhouSlotInfo.FuZhouType);
                        fuZhouGo.GetComponent<Image>().sprite = CommonUtiles.GetSprite(iconName);
                    }
                    else
                    {
                        fuZhouGo.GetComponent<Image>().sprite = CommonUtiles.GetSprite("天赋封");
                    }
                    // The chain object is hidden once the slot is connected and shown otherwise.
                    if (nFuZhouSlotInfo.IsConnect)
                    {
                        suoLianGo.SetActive(false);
                    }
                    else
                    {
                        suoLianGo.SetActive(true);
                    }
                    //添加图标
                    Image itemIcon = MyHelpClass.GetChildComponent<Image>(fuZhouGo, "FuZhouItemIcon");
                    // An item icon appears only when the slot holds an item id; the item is taken
                    // from ItemManager by that id.
                    if (!string.IsNullOrEmpty(nFuZhouSlotInfo.FuZhouItemDfid))//如果符咒栏中已经装入了符咒
                    {
                        Item fuzhouItem = ItemManager.Instance.Items[nFuZhouSlotInfo.FuZhouItemDfid];
                        itemIcon.gameObject.SetActive(true);
                        itemIcon.sprite = CommonUtiles.GetSprite(fuzhouItem.ItemDefine.Icon);
                    }
                    else//未装入符咒的话直接关闭
                    {
                        itemIcon.gameObject.SetActive(false);
                    }
                }
            }
        }
        /// <summary>
        /// 符咒栏被点击的逻辑处理
        /// </summary>
        /// <param name="fuZhouGo"></param>
        /// <param name="nFuZhouSlotInfo"></param>
        private void OnFuZhouSlotClick(GameObject fuZhouGo, NFuZhouSlotInfo nFuZhouSlotInfo)
        {
            // Recorded first so the FuZhou and LingShi actions can target this slot even when no
            // button is opened below.
            SelectedNFuZhouSlotInfo = nFuZhouSlotInfo;
            // Exactly one slot stays highlighted: all are cleared, then this one is lit.
            foreach (GameObject go in FuZhouGos)
            {
                Image SelectedImage = MyHelpClass.GetChildComponent<Image>(go, "SelectedImage");
                SelectedImage.gameObject.SetActive(false);
            }
            //找到亮条
            Image selectedImage = MyHelpClass.GetChildComponent<Image>(fuZhouGo, "SelectedImage");
            selectedImage.gameObject.SetActive(true);

            // Only an open slot holding an item offers 卸下 and its item info; an empty or sealed
            // slot is just selected.
            if (nFuZhouSlotInfo.IsOpen)
            {
                if (!string.IsNullOrEmpty(nFuZhouSlotInfo.FuZhouItemDfid))
                {
                    //卸下
                    var uib = UIManager.Instance.Show<UISelectButton>();
                    uib.SetShowBtn("卸下", () =>
                    {
                        if (SelectedSkill != null && nFuZhouSlotInfo != null)
                        {
                            // Unequipping sends false and no item for the slot's Index.
                            SkillService.Instance.SendEquipFuZhouRequest(SelectedSkill.NSkillInfo.SkillDfid, nFuZhouSlotInfo.Index, false, null);
                        }
                    },
                    ShowBtnType.Task
                    );
                    var fuZhouUi = UIManager.Instance.Show<UIItemInfo>();
                    fuZhouUi.SetItemData(ItemManager.Instance.Items[nFuZhouSlotInfo.FuZhouItemDfid]);
                    // Closing the select button also closes the item info opened beside it.
                    uib.OnCloseAction = fuZhouUi.Close;
                }

            }
        }



        /// <summary>
        /// 获取技能等级，最终伤害加成的描述
        /// </summary>
        /// <param name="skill"></param>
        /// <param name="proficiencyNumber"></param>
        /// <returns></returns>
        public string GetSkillLevelDescription(Skill skill, int proficiencyNumber)
        {
            // Base number plus proficiency times the per-level step; with Number 100, step 12.5
            // and proficiency 6 this gives 175.
            double SkillNumber = skill.SkillDefine.Number + proficiencyNumber * skill.SkillDefine.ProficiencyNumber;
            int TargetNumber = skill.SkillDefine.TargetNumber;
            List<double> BuffNumbers = new List<double>();
            List<double> BuffPercents = new List<double>();
            // SkillBuffs holds entries separated by '|', each "id,percent,levelBonus" separated by
            // ','; empty pieces are skipped.
            if (!string.IsNullOrEmpty(skill.SkillDefine.SkillBuffs))
            {
                string[] buffArray = skill.SkillDefine.SkillBuffs.Split('|').Where(e => !string.IsNullOrEmpty(e)).ToArray();
                foreach (string buff in buffArray)
                {
                    // Parsed with the invariant culture, so decimals use '.'; a piece that is not
                    // a number makes double.Parse throw.
                    double[] buffValues = buff.Split(',').Where(e => !string.IsNullOrEmpty(e)).Select(e => double.Parse(e, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
                    // An entry with fewer than three values is logged and skipped, so the entries
                    // after it move up one placeholder number.
                    if (buffValues.Length < 3)
                    {
                        Debug.LogErrorFormat("技能Buff有问题 SkillId={0}", skill.SkillDefine.ID);
                        continue;
                    }
                    // The buff id is the first value, cast to int.
                    int BuffID = (int)buffValues[0];
                    double BuffPercent = buffValues[1];
                    double LevelBonusPercentValue = buffValues[2];
                    // Percent grows by the bonus per proficiency point; 10 + 6 × 0.5 gives 13.
                    BuffPercent = BuffPercent + proficiencyNumber * LevelBonusPercentValue;
                    BuffDefine BuffDefine = DataManager.Instance.BuffDefine[BuffID];
                    // The buff's own number also grows per point, using the values from its
                    // BuffDefine.
                    double BuffNumber = BuffDefine.Number + proficiencyNumber * BuffDefine.LevelBonusNumber;

                    BuffNumbers.Add(BuffNumber);
                    BuffPercents.Add(BuffPercent);
                }
            }
            string description = skill.SkillDefine.Description;

            // Rounds halves away from zero, so 174.5 becomes 175 rather than the even neighbour.
            description = description.Replace("{SkillNumber}", System.Math.Round(SkillNumber, 0, System.MidpointRounding.AwayFromZero).ToString());//四舍五入
            description = description.Replace("{SkillTargetNumber}", TargetNumber.ToString());
            // {BuffNumber1}, {BuffNumber2} and onwards follow the order of the parsed buffs,
            // counting from 1, and are written unrounded with the default ToString.
            for (int i = 0; i < BuffNumbers.Count; i++)
            {
                string BuffNumberFlag = "{BuffNumber" + (i + 1).ToString() + "}";
                description = description.Replace(BuffNumberFlag, BuffNumbers[i].ToString());
            }
            // {BuffPercent1} and onwards are numbered the same way; a placeholder with no matching
            // buff stays in the text.
            for (int i = 0; i < BuffPercents.Count; i++)
            {
                string BuffPercentFlag = "{BuffPercent" + (i + 1).ToString() + "}";
                description = description.Replace(BuffPercentFlag, BuffPercents[i].ToString());
            }
            return description;
        }
    }
}
