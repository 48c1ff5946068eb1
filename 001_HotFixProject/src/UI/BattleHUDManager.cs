/*
 * Drives three battle-screen UI pieces: a skill detail window, a per-wave altar reward prompt and
 * a final altar reward list. Each class binds its child components by name in Init, so Init must
 * run before Show or SetSkillInfo touches those fields. The skill window shows a level built from
 * base proficiency plus character property bonuses, capped at the skill's limit. The wave prompt
 * sends a continue-or-retreat request to BattleService and hides itself. The final list rebuilds
 * its entries from a prefab on each Show and runs an optional callback on close.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using HotFix_Project.Model;
using HotFix_Project.Battle;
using TMPro;
using HotFix_Project.UI.UISkill;
using SkillBridge.Message;
using DG.Tweening;
using HotFix_Project.Services;

namespace HotFix_Project.UI
{
    /// <summary>
    /// Window that shows one skill's icon, name, effective level and the description for that
    /// level.
    /// </summary>
    public class UIBattleSkillInfo : UIWindow
    {
        public GameObject UIGameObject;                   //UI对象
        public Image SkillIcon;                          //技能的图标
        public TextMeshProUGUI SkillNameTextPro;                  //技能名
        public TextMeshProUGUI SkillLvTextPro;                  //技能等级
        public TextMeshProUGUI SkillDescriptionTextPro;           //技能描述

        public override void Init(GameObject uiObj)
        {
            // Binding happens once; a later Init with a different object is ignored and the first
            // object stays in use.
            if (UIGameObject != null)
                return;
            UIGameObject = uiObj;
            SkillIcon = MyHelpClass.GetChildComponent<Image>(UIGameObject, "SkillIcon");
            SkillNameTextPro = MyHelpClass.GetChildComponent<TextMeshProUGUI>(UIGameObject, "SkillNameTextPro");
            SkillLvTextPro = MyHelpClass.GetChildComponent<TextMeshProUGUI>(UIGameObject, "SkillLvTextPro");
            SkillDescriptionTextPro = MyHelpClass.GetChildComponent<TextMeshProUGUI>(UIGameObject, "SkillDescriptionTextPro");
        }

        public override void OnDestroy()
        {
        }

        public void SetSkillInfo(Skill skill)
        {
            #region 技能通用信息为技能单位设置
            SkillIcon.sprite = CommonUtiles.GetSprite(skill.SkillDefine.Icon);

            SkillNameTextPro.text = skill.SkillDefine.Name;
            #endregion

            // The base proficiency comes from the server-side skill info; the bonus comes from the
            // current character's properties, each cast to int.
            int _SkillProficiency = skill.NSkillInfo.skillProficiency;
            int _bonusSkillProficiency = 0;
            int _currentSkilllel = 0;

            // Only active magic skills get the special bonus, and it stacks with the hurt-type
            // bonus from the switch below.
            if(skill.SkillDefine.IsActive && skill.SkillDefine.SkillType == SkillType.Magic)
            {
                _bonusSkillProficiency += (int)Singleton<User>.Instance.currentNCharacterInfo.Properties[(int)PropertyType.SpecialIncreaseExp];
            }
            switch (skill.SkillDefine.HurtType)
            {
                // NONE, and any hurt type not listed here, adds no bonus.
                case HurtType.NONE:

                    break;
                case HurtType.ALL:
                    _bonusSkillProficiency += (int)Singleton<User>.Instance.currentNCharacterInfo.Properties[(int)PropertyType.ExtraIncreaseExpForAll];
                    break;
                case HurtType.LIGHT:
                    _bonusSkillProficiency += (int)Singleton<User>.Instance.currentNCharacterInfo.Properties[(int)PropertyType.ExtraIncreaseExpForHoly];
                    break;
                case HurtType.DARKNESS:
                    _bonusSkillProficiency += (int)Singleton<User>.Instance.currentNCharacterInfo.Properties[(int)PropertyType.ExtraIncreaseExpForDarkness];
                    break;
                case HurtType.PHYSIC:
                    _bonusSkillProficiency += (int)Singleton<User>.Instance.currentNCharacterInfo.Properties[(int)PropertyType.ExtraIncreaseExpForPhysic];
                    break;
                case HurtType.FIRE:
                    _bonusSkillProficiency += (int)Singleton<User>.Instance.currentNCharacterInfo.Properties[(int)PropertyType.ExtraIncreaseExpForFire];
                    break;

            }

            // For example, base 3 plus bonus 2 gives 5; with a limit of 4 the clamp below lowers
            // it to 4, and the text reads "(3+2)4/4".
            _currentSkilllel = _SkillProficiency + _bonusSkillProficiency;//自己的+属性加成的

            if (_currentSkilllel > skill.SkillDefine.ProficiencyLimit)
            {
                _currentSkilllel = skill.SkillDefine.ProficiencyLimit;
            }

            // A limit of zero or less means the skill cannot be learned, so no level or
            // description is shown.
            if (skill.SkillDefine.ProficiencyLimit > 0)//可以学习该技能，等级正常显示
            {
                //设置等级
                if (_bonusSkillProficiency == 0)

                    SkillLvTextPro.text = string.Format("{0}/{1}", _currentSkilllel, skill.SkillDefine.ProficiencyLimit);
                else
                    SkillLvTextPro.text = string.Format("({0}+{1}){2}/{3}", _SkillProficiency, _bonusSkillProficiency, _currentSkilllel, skill.SkillDefine.ProficiencyLimit);
                // The description is looked up for the capped level, not the raw sum.
                SkillDescriptionTextPro.text = Singleton<UISkill.UISkill>.Instance.GetSkillLevelDescription(skill, _currentSkilllel);
            }
            else
            {
                SkillLvTextPro.text = "-/-";

                SkillDescriptionTextPro.text = "无";
            }
        }
    }

    /// <summary>
    /// Prompt shown after an altar wave that displays the wave's reward and lets the player
    /// continue or leave.
    /// </summary>
    public class AltarCurrentWaveAwardPanel
    {
        public GameObject UIGameObject;           
        public Button CloseButton;         
        public Button ContinueButton;           
        public Button RetreatButton;         
        public Text AltarCurrentWaveAwardItemCountText;  
        public Text WaveText;  

        public Image ItemIcon;         //道具图片


        public void Init(GameObject uiObj)
        {
            UIGameObject = uiObj;
            WaveText = MyHelpClass.GetChildComponent<Text>(uiObj, "WaveText");
            CloseButton = MyHelpClass.GetChildComponent<Button>(uiObj, "CloseButton");
            // Closing the prompt counts as a retreat, so the server always gets an answer.
            CloseButton.onClick.AddListener(OnRetreat);
            ContinueButton = MyHelpClass.GetChildComponent<Button>(uiObj, "ContinueButton");
            ContinueButton.onClick.AddListener(OnContinue);
            RetreatButton = MyHelpClass.GetChildComponent<Button>(uiObj, "RretreatButton");
            RetreatButton.onClick.AddListener(OnRetreat);

            AltarCurrentWaveAwardItemCountText = MyHelpClass.GetChildComponent<Text>(uiObj, "AltarCurrentWaveAwardItemCountText");
            ItemIcon = MyHelpClass.GetChildComponent<Image>(uiObj, "ItemIcon");

            // The panel starts hidden until Show is called.
            UIGameObject.SetActive(false);
        }

        private void OnContinue()//选择继续闯关
        {
            // True asks the server to start the next altar wave.
            Singleton<BattleService>.Instance.SendBattleAltarStartRequest(true);

            Close();
        }
        private void OnRetreat()//选择退出祭坛战斗
        {
            // False ends the altar run.
            Singleton<BattleService>.Instance.SendBattleAltarStartRequest(false);
            Close();
        }

        public void Show(BattleInfo battleInfo)
        {
            // Only the first reward entry is displayed, even if the wave grants several.
            NItemInfo nItemInfo = battleInfo.AltarCurrentWaveAwardInfos.FirstOrDefault();
            Item Item = new Item(nItemInfo);

            // Holding the icon opens the item info window for this wave's item, and releasing it
            // closes that window.
            EventTriggerListener.Get(ItemIcon.gameObject).onPress = delegate (GameObject obj)
            {
                Singleton<UIManager>.Instance.Show<UIItemInfo>().SetItemData(Item);
            };

            EventTriggerListener.Get(ItemIcon.gameObject).onRelease = delegate (GameObject obj)
            {
                Singleton<UIManager>.Instance.Close<UIItemInfo>();

            };

            // The wave count is shown in Chinese numerals inside the "第…波" frame.
            WaveText.text = "第" + CommonUtiles.NumberToChinese(battleInfo.AltarWaveCount) + "波";

            ItemIcon.sprite = CommonUtiles.GetSprite(Item.ItemDefine.Icon);

            AltarCurrentWaveAwardItemCountText.text = string.Format("X{0}", Item.Count);

            UIGameObject.SetActive(true);
        }
        public void Close()
        {
            UIGameObject.SetActive(false);
        }
    }

    /// <summary>
    /// End-of-battle list of all altar rewards, with an optional callback that runs when it closes.
    /// </summary>
    public class AltarFinalAwardPanel
    {
        public GameObject UIGameObject;
        public Button CloseButton;
        public Transform AltarFinalAwardContent;
        public GameObject AltarFinalAwardItemPrefab;
        private Action CloseAction;
        List<GameObject> ItemObjs = new List<GameObject>();

        public void Init(GameObject uiObj)
        {
            UIGameObject = uiObj;
            CloseButton = MyHelpClass.GetChildComponent<Button>(uiObj, "CloseButton");
            CloseButton.onClick.AddListener(Close);

            AltarFinalAwardContent = MyHelpClass.GetChildComponent<Transform>(uiObj, "AltarFinalAwardContent");
            AltarFinalAwardItemPrefab = MyHelpClass.GetChildGameObject(uiObj, "AltarFinalAwardItemPrefab");

            AltarFinalAwardItemPrefab.SetActive(false);

            UIGameObject.SetActive(false);
        }

        public void Show(BattleFinishResponse battleFinish, Action closeAction = null)
        {
            // Entries from the last Show are destroyed first so repeated calls do not pile up
            // items.
            foreach (GameObject itemObj in ItemObjs)
                GameObject.Destroy(itemObj);
            ItemObjs.Clear();

            foreach (NItemInfo nItemInfo in battleFinish.BattleFinishAwardInfo.AwardItems)
            {
                Item item = new Item(nItemInfo);

                // Passing false keeps the clone's local layout under the content parent instead of
                // its world position.
                GameObject AltarFinalAwardItemGameObj = GameObject.Instantiate(AltarFinalAwardItemPrefab, AltarFinalAwardContent, false);
                MyHelpClass.GetChildComponent<Image>(AltarFinalAwardItemGameObj, "ItemIcon").sprite = CommonUtiles.GetSprite(item.ItemDefine.Icon);

                // Each handler captures its own loop-local item, so pressing any entry shows that
                // entry's data.
                EventTriggerListener.Get(AltarFinalAwardItemGameObj).onPress = delegate (GameObject obj)
                {
                    Singleton<UIManager>.Instance.Show<UIItemInfo>().SetItemData(item);
                };

                EventTriggerListener.Get(AltarFinalAwardItemGameObj).onRelease = delegate (GameObject obj)
                {
                    Singleton<UIManager>.Instance.Close<UIItemInfo>();

                };
                AltarFinalAwardItemGameObj.SetActive(true);
                ItemObjs.Add(AltarFinalAwardItemGameObj);
            }


            UIGameObject.SetActive(true);
            // The callback is stored after the panel is shown, so the Close call below can already
            // use it.
            CloseAction = closeAction;
            // With no rewards the panel closes at once, but the callback still runs, so the
            // caller's flow goes on.
            if (ItemObjs.Count == 0)
                Close();

        }
        public void Close()
        {
            UIGameObject.SetActive(false);
            // The callback is not cleared and runs on every Close until the next Show replaces it.
            if (CloseAction != null)
                CloseAction();
        }
    }
}
