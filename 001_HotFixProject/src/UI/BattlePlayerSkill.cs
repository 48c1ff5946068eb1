/*
 * Binds one skill button in the battle window. Init wires press and release to show and close the
 * skill info panel and a click to OnClick, SetSkill loads a Skill, and Update counts the cooldown
 * down. OnClick only sends a cast request through BattleService. The cooldown begins when
 * DischargeSkill runs, and while coolTime is above 0, clicks are ignored and the mask stays up.
 */
namespace HotFix_Project.UI
{
    using HotFix_Project.Model;
    using HotFix_Project.Services;
    using UnityEngine;
    using UnityEngine.UI;

    public class BattlePlayerSkill
    {
        public GameObject form;

        public UIBattle UIBattle;
        public Button SkillButton;

        public Slider CoolSlider;

        /// <summary>
        /// 技能图标
        /// </summary>
        public Image SkillIcon;

        public Image Mask;

        public Skill skill;
        //CDTime
        private float coolTime;
        /// <summary>
        /// coolTime holds the seconds left. Update clamps it at 0, and only 0 allows a cast.
        /// </summary>
        private bool CanDischargeSkill
        {
            get { return coolTime <= 0; }
        }
        public void Init(GameObject form, UIBattle uiBattle)
        {

            // Only the first Init binds. Later calls keep the first form and its listeners.
            if (this.form != null)
                return;
            this.form = form;
            this.UIBattle = uiBattle;
            CoolSlider = MyHelpClass.GetChildComponent<Slider>(this.form, "CoolSlider");
            SkillIcon = MyHelpClass.GetChildComponent<Image>(this.form, "SkillIcon");
            Mask = MyHelpClass.GetChildComponent<Image>(this.form, "Mask");


            // The button stays hidden until SetSkill gives it a skill.
            CoolSlider.value = 0;
            this.form.SetActive(false);
            Mask.gameObject.SetActive(false);

            EventTriggerListener.Get(this.form).onPress = (go) =>
            {
                Singleton<UIManager>.Instance.Show<UIBattleSkillInfo>().SetSkillInfo(skill);
            };
            EventTriggerListener.Get(this.form).onRelease = (go) =>
            {
                Singleton<UIManager>.Instance.Close<UIBattleSkillInfo>();
            };

            EventTriggerListener.Get(this.form).onClick = (go) =>
            {
                OnClick();
            };
            EventTriggerListener.Get(this.form).interval = 0.1f;
        }

        public void SetSkill(Skill skill)
        {
            this.skill = skill;
            // The slider range runs from 0 to CoolingTime, so Update can show the remaining
            // seconds directly.
            CoolSlider.maxValue = (float)(this.skill.SkillDefine.CoolingTime);
            CoolSlider.minValue = 0f;
            CoolSlider.value = 0f;

            SkillIcon.sprite = CommonUtiles.GetSprite(this.skill.SkillDefine.Icon);
            form.SetActive(true);
        }

        public void OnClick()
        {
            if (skill == null || !CanDischargeSkill)
                return;
            if (UIBattle.SelectedBattlePlayer == null)
            {
                Singleton<UIManager>.Instance.Show<UITips>().SetContent("请选择一个目标", 1.2f);
                return;
            }
            var curPlayer = UIBattle.GetCurrentCharacterBattlePlayer().BattlePlayerInfo;
            var selectPlayer = UIBattle.SelectedBattlePlayer.BattlePlayerInfo;
            // A request is sent only when a target is selected and the local character's path
            // length has reached the same full mark that fills its speed bar.
            if (curPlayer.CurrentPathLength >= 100f * DataManager.Instance.CommonDefines[1005].Number)
            {
                BattleService.Instance.SendDischargeSkillRequest(skill.NSkillInfo.SkillDfid, selectPlayer.IsRed, selectPlayer.PlayerId);
            }
            else
            {
                Singleton<UIManager>.Instance.Show<UITips>().SetContent("无法行动", 1.2f);
            }
            // Runs whether or not the request was sent, for every click that gets past the target
            // check.
            this.UIBattle.SetLastDischargeSkill(this);
        }

        /// <summary>
        /// Starts the full cooldown and shows the mask. OnClick does not call this, so the cooldown
        /// begins only when DischargeSkill runs.
        /// </summary>
        public void DischargeSkill()
        {
            coolTime = (float)skill.SkillDefine.CoolingTime;
            Mask.gameObject.SetActive(true);
        }

        public void Update()
        {
            // The slider shows the value from before this call's subtraction. A CoolingTime of 3
            // with fixedDeltaTime 0.02 takes 150 calls to reach 0.
            if (coolTime > 0)
            {
                CoolSlider.value = coolTime;
                coolTime -= Time.fixedDeltaTime;
                if (coolTime <= 0)
                {
                    coolTime = 0;
                }
            }
            if (coolTime <= 0)
                Mask.gameObject.SetActive(false);
        }

        /// <summary>
        /// coolTime is kept, so a later SetSkill inherits any cooldown still running.
        /// </summary>
        public void Clear()
        {
            form.SetActive(false);

            Mask.gameObject.SetActive(false);

            skill = null;
        }
    }
}
