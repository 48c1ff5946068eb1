/*
 * Drives one combatant's slot on the battle screen. Init binds the portrait, the bars and a
 * speed-bar marker spawned under the battle window. InitPlayerInfo fills them from a
 * BattlePlayerInfo, and Update redraws HP, MP, HD and action progress from that info on every
 * call. BeDamage applies a hit or heal to the same Properties array that Update reads, shows
 * floating texts borrowed from the UIBattle pool and returned to it, and fades the portrait on
 * death. Clear detaches the info, so Update, OnClick and BeDamage do nothing until InitPlayerInfo
 * runs again.
 */
using DG.Tweening;
using HotFix_Project.Model;
using SkillBridge.Message;
using System;
using UnityEngine;

using UnityEngine.UI;


namespace HotFix_Project.UI
{
    /// <summary>
    /// One instance per slot. Init binds the GameObject once, and it is kept across uses while
    /// InitPlayerInfo and Clear swap the combatant data in and out.
    /// </summary>
    public class BattlePlayer
    {
        public GameObject UIGameObject;

        public UIBattle UIBattle;

        public Button Button;
        /// <summary>
        /// 角色头像
        /// </summary>
        public Image PlayerIcon;
        /// <summary>
        /// 角色名字
        /// </summary>
        public Text PlayerName;
        /// <summary>
        /// 角色生命值
        /// </summary>
        public Scrollbar HPScrollbar;
        /// <summary>
        ///角色魔法值
        /// </summary>
        public Scrollbar MPScrollbar;
        /// <summary>
        ///角色后盾值
        /// </summary>
        public Scrollbar HDScrollbar;
        /// <summary>
        /// 角色行动进度
        /// </summary>
        public BattlePlayerSpeedBar BattlePlayerSpeedBar;

        /// <summary>
        /// Null marks an empty slot, and Update, OnClick and BeDamage return at once while it is
        /// null. UpdatePlayerInfo replaces this reference without refreshing the name, icon or
        /// marker.
        /// </summary>
        public BattlePlayerInfo BattlePlayerInfo;

        /// <summary>One generator for every text's drift, so texts made in the same moment drift apart.</summary>
        static readonly System.Random random = new System.Random();

        #region UI
        public void Init(GameObject form, UIBattle uiBattle)
        {
            // This guard makes Init bind only once per instance, so the click listener is never
            // added twice and a later form passed in is ignored.
            if (UIGameObject != null)
                return;
            UIGameObject = form;
            this.UIBattle = uiBattle;
            Button = this.UIGameObject.GetComponent<Button>();
            Button.onClick.AddListener(OnClick);
            PlayerIcon = UIGameObject.GetComponent<Image>();
            HPScrollbar = MyHelpClass.GetChildComponent<Scrollbar>(UIGameObject, "HPScrollbar");
            MPScrollbar = MyHelpClass.GetChildComponent<Scrollbar>(UIGameObject, "MPScrollbar");
            HDScrollbar = MyHelpClass.GetChildComponent<Scrollbar>(UIGameObject, "HDScrollbar");
            PlayerName = MyHelpClass.GetChildComponent<Text>(UIGameObject, "PlayerName");

            // Copies the material so the Fade tweens here and in BeDamage change only this
            // portrait and not every image sharing the original material.
            PlayerIcon.material = new Material(PlayerIcon.material);

            // The marker is parented under the battle window's shared speed track, not under this
            // slot, so it is shown and hidden on its own.
            GameObject speedBarGameObject = GameObject.Instantiate(UIBattle.PlayerSpeedBarPrefab);
            speedBarGameObject.transform.SetParent(UIBattle.SpeedScrollbarRoot, false);
            BattlePlayerSpeedBar battlePlayerSpeedBar = new BattlePlayerSpeedBar();
            battlePlayerSpeedBar.Init(speedBarGameObject);
            BattlePlayerSpeedBar = battlePlayerSpeedBar;
        }


        public void InitPlayerInfo(BattlePlayerInfo battlePlayerInfo)
        {
            BattlePlayerInfo = battlePlayerInfo;
            BattlePlayerSpeedBar.Show();
            // The marker's me-indicator appears only for a character whose PlayerId equals the
            // user's current character id. An NPC never gets it.
            if (BattlePlayerInfo.IsCharacter && BattlePlayerInfo.PlayerId == Singleton<User>.Instance.currentNCharacterInfo.characterId)
            {
                BattlePlayerSpeedBar.ShowImageShowMe();
            }
            else
            {
                BattlePlayerSpeedBar.HiddenImageShowMe();
            }

            string IconName = "";
            if (BattlePlayerInfo.IsCharacter)
            {
                IconName = CommonUtiles.GetHeadImageName(BattlePlayerInfo.Class, BattlePlayerInfo.Gender);
                PlayerName.text = BattlePlayerInfo.CharacterName;
            }
            else
            {
                IconName = DataManager.Instance.NpcDefine[BattlePlayerInfo.NpcDefineId].Icon;
                PlayerName.text = DataManager.Instance.NpcDefine[BattlePlayerInfo.NpcDefineId].Name;
            }
            // An empty icon name leaves the portrait and the marker with whatever sprites they
            // already had.
            if (!string.IsNullOrEmpty(IconName))
            {
                PlayerIcon.sprite = CommonUtiles.GetSprite(IconName);
                BattlePlayerSpeedBar.playerIcon.sprite = CommonUtiles.GetSprite(IconName);
            }

            // Stops any death fade still running on this material and sets Fade back to 1, so a
            // reused slot starts fully visible.
            PlayerIcon.material.DOKill();
            PlayerIcon.material.SetFloat("Fade", 1f);
            UIGameObject.SetActive(true);
        }


        public void UpdatePlayerInfo(BattlePlayerInfo battlePlayerInfo)
        {
            BattlePlayerInfo = battlePlayerInfo;
        }

        public void Update()
        {
            if (BattlePlayerInfo == null)
                return;
            // Progress is CurrentPathLength divided by 100 times the configured number under key
            // 1005. For example, with that number at 1, a path length of 50 gives 0.5 and 100
            // fills the bar.
            float value = (float)(BattlePlayerInfo.CurrentPathLength / (100f * DataManager.Instance.CommonDefines[1005].Number));
            // A value below the one shown is treated as a reset, so the bar snaps to 0 instead of
            // easing back.
            if (value < this.BattlePlayerSpeedBar.scrollbar.value)
            {
                this.BattlePlayerSpeedBar.SetScrollBarValue(0);
            }
            else
            {
                // Otherwise the bar closes 8 * fixedDeltaTime of the remaining gap per call. With
                // fixedDeltaTime 0.02 that is 16 percent, so moving from 0.2 toward 0.7 the next
                // value is 0.28.
                this.BattlePlayerSpeedBar.SetScrollBarValue(Mathf.Lerp(this.BattlePlayerSpeedBar.scrollbar.value
                , value, 8 * Time.fixedDeltaTime));
            }

            // Bar sizes are plain ratios of current to maximum. For example, HP 30 with MAXHP 120
            // gives a size of 0.25.
            float hp = BattlePlayerInfo.Properties[(int)SkillBridge.Message.PropType.HP] / BattlePlayerInfo.Properties[(int)SkillBridge.Message.PropType.MAXHP];
            HPScrollbar.size = hp;

            float mp = BattlePlayerInfo.Properties[(int)SkillBridge.Message.PropType.MP] / BattlePlayerInfo.Properties[(int)SkillBridge.Message.PropType.MAXMP];

            MPScrollbar.size = mp;

            // An HD of 0 or less empties the bar instead of dividing CURHD by HD.
            if (BattlePlayerInfo.Properties[(int)SkillBridge.Message.PropType.HD] <= 0)
            {
                HDScrollbar.size = 0;
            }
            else
            {
                float hdValue = BattlePlayerInfo.Properties[(int)SkillBridge.Message.PropType.CURHD] / BattlePlayerInfo.Properties[(int)SkillBridge.Message.PropType.HD];
                HDScrollbar.size = hdValue;
            }
        }


        /// <summary>
        /// Hides the marker and the slot and drops the info. The Init bindings and the copied
        /// material stay for reuse.
        /// </summary>
        public void Clear()
        {
            if (BattlePlayerSpeedBar != null) BattlePlayerSpeedBar.Hidden();
            BattlePlayerInfo = null;
            if (UIGameObject != null) UIGameObject.SetActive(false);
        }

        /// <summary>
        /// Clicks on an empty slot are ignored, and selection is otherwise left to UIBattle.
        /// </summary>
        void OnClick()
        {
            if (BattlePlayerInfo == null)
                return;
            this.UIBattle.OnBattlePlayerSelected(this);
        }

        public void Select()
        {
            // Tints the portrait red while it is the chosen target. UnSelect restores white.
            PlayerIcon.color = new Color(1, 0.3f, 0.3f, 1);

        }

        public void UnSelect()
        {
            PlayerIcon.color = new Color(1, 1, 1, 1);

        }

        #endregion

        /// <summary>
        /// 受到伤害或承受治疗
        /// </summary>
        /// <param name="damageInfo"></param>
        public void BeDamage(DamageInfo damageInfo)
        {
            if (BattlePlayerInfo == null)
                return;

            // A positive Damage is a hit and a negative one is a heal. A hit drains CURHD first
            // and only the rest reaches HP. With CURHD 30 and Damage 50, CURHD becomes 0 and HP
            // loses 20.
            float RealDamage = damageInfo.Damage;
            //是否扣后猖值
            if (RealDamage > 0)
            {

                if (BattlePlayerInfo.Properties[(int)SkillBridge.Message.PropType.CURHD] > RealDamage)
                {
                    BattlePlayerInfo.Properties[(int)SkillBridge.Message.PropType.CURHD] -= RealDamage;
                    RealDamage = 0;
                }
                else
                {
                    RealDamage -= BattlePlayerInfo.Properties[(int)SkillBridge.Message.PropType.CURHD];
                    BattlePlayerInfo.Properties[(int)SkillBridge.Message.PropType.CURHD] = 0;
                }
            }

            // A hit floors HP at 0. A heal subtracts the negative amount and caps HP at MAXHP, so
            // HP 90 with MAXHP 100 and Damage -25 ends at 100.
            if (RealDamage > 0)
            {
                if (BattlePlayerInfo.Properties[(int)SkillBridge.Message.PropType.HP] > RealDamage)
                    BattlePlayerInfo.Properties[(int)SkillBridge.Message.PropType.HP] -= RealDamage;
                else
                    BattlePlayerInfo.Properties[(int)SkillBridge.Message.PropType.HP] = 0;
            }
            else if (RealDamage < 0)
            {
                BattlePlayerInfo.Properties[(int)SkillBridge.Message.PropType.HP] -= RealDamage;
                if (BattlePlayerInfo.Properties[(int)SkillBridge.Message.PropType.HP] >= BattlePlayerInfo.Properties[(int)SkillBridge.Message.PropType.MAXHP])
                {
                    BattlePlayerInfo.Properties[(int)SkillBridge.Message.PropType.HP] = BattlePlayerInfo.Properties[(int)SkillBridge.Message.PropType.MAXHP];
                }
            }


            // AddZq moves MP, clamped to the range 0 to MAXMP, and only for units whose MAXMP is
            // above 0.
            float AddZq = damageInfo.AddZq;
            if (AddZq != 0 && BattlePlayerInfo.Properties[(int)SkillBridge.Message.PropType.MAXMP] > 0)
            {
                BattlePlayerInfo.Properties[(int)SkillBridge.Message.PropType.MP] += AddZq;
                if (BattlePlayerInfo.Properties[(int)SkillBridge.Message.PropType.MP] > BattlePlayerInfo.Properties[(int)SkillBridge.Message.PropType.MAXMP])
                    BattlePlayerInfo.Properties[(int)SkillBridge.Message.PropType.MP] = BattlePlayerInfo.Properties[(int)SkillBridge.Message.PropType.MAXMP];
                if (BattlePlayerInfo.Properties[(int)SkillBridge.Message.PropType.MP] < 0)
                    BattlePlayerInfo.Properties[(int)SkillBridge.Message.PropType.MP] = 0;
            }

            // AddHd moves CURHD in the same way, clamped to the range 0 to HD, and only when HD is
            // above 0.
            float AddHd = damageInfo.AddHd;
            if (AddHd != 0 && BattlePlayerInfo.Properties[(int)SkillBridge.Message.PropType.HD] > 0)
            {
                BattlePlayerInfo.Properties[(int)SkillBridge.Message.PropType.CURHD] += AddHd;
                if (BattlePlayerInfo.Properties[(int)SkillBridge.Message.PropType.CURHD] > BattlePlayerInfo.Properties[(int)SkillBridge.Message.PropType.HD])
                    BattlePlayerInfo.Properties[(int)SkillBridge.Message.PropType.CURHD] = BattlePlayerInfo.Properties[(int)SkillBridge.Message.PropType.HD];
                if (BattlePlayerInfo.Properties[(int)SkillBridge.Message.PropType.CURHD] < 0)
                    BattlePlayerInfo.Properties[(int)SkillBridge.Message.PropType.CURHD] = 0;
            }
            //未命中
            if (damageInfo.IsNotHit)
            {
                // Only one outcome is shown, checked in this order: miss, dodge, parry, then the
                // damage number. The AddZq and AddHd gain texts appear only for a landed result,
                // although both values were already applied above.
                DoDamagePiaoZi("未命中", new Color(1, 0.81960785f, 0.23137255f));
            }
            else if (damageInfo.IsElude)
            {
                DoDamagePiaoZi("闪避", new Color(0.7254902f, 1, 0));
            }
            else if (damageInfo.IsParry)
            {
                DoDamagePiaoZi("格挡", new Color(0.3372549f, 0.3764706f, 1));
            }
            else
            {
                //如果大于0证明是受伤，如果小于0证明是增加血量
                if (damageInfo.Damage >= 0)
                {
                    // The text shows the raw Damage, not the part left after CURHD absorbed some.
                    if (damageInfo.CriticalStrike)
                        DoDamagePiaoZi($"暴击 -{Mathf.Abs(damageInfo.Damage)}", new Color(1, 0.27450982f, 0.27450982f));
                    else
                        DoDamagePiaoZi($"-{Mathf.Abs(damageInfo.Damage)}", new Color(1, 0.27450982f, 0.27450982f));
                }
                else
                {
                    DoDamagePiaoZi($"+{Mathf.Abs(damageInfo.Damage)}", new Color(0.4f, 0.8f, 0.6f));
                }

                if (AddZq > 0)
                {
                    DoDamagePiaoZi($"+{Mathf.Abs(AddZq)}", new Color(0.0f, 0.6862745f, 1f));
                }
                if (AddHd > 0)
                {
                    DoDamagePiaoZi($"+{Mathf.Abs(AddHd)}", new Color(0.78431374f, 0.78431374f, 0.78431374f));
                }
            }
            // On death the marker is hidden and the portrait fades out over 0.5 s. The object is
            // hidden only if HP is still 0 when the fade ends (or the slot was cleared meanwhile),
            // so a heal during the fade shows the portrait and its marker again.
            if (BattlePlayerInfo.Properties[(int)SkillBridge.Message.PropType.HP] <= 0)
            {
                // Pins HP to exactly 0 so the fade callback's comparison with 0 treats the unit as
                // dead.
                BattlePlayerInfo.Properties[(int)SkillBridge.Message.PropType.HP] = 0;
                this.BattlePlayerSpeedBar.Hidden();
                PlayerIcon.material.DOFloat(0, "Fade", 0.5f).SetEase(Ease.OutCirc).onComplete = () =>
            {
                UIGameObject.SetActive(BattlePlayerInfo != null && BattlePlayerInfo.Properties[(int)SkillBridge.Message.PropType.HP] != 0);
                if (UIGameObject.activeSelf) { PlayerIcon.material.SetFloat("Fade", 1f); BattlePlayerSpeedBar.Show(); }
            };
                // If nothing is selected, or this unit was the selection, UIBattle is asked to
                // select the next enemy target.
                if (this.UIBattle.SelectedBattlePlayer == null || this.UIBattle.SelectedBattlePlayer.BattlePlayerInfo == BattlePlayerInfo)
                {
                    UIBattle.SelectNextEnemyTarget();
                }
            }
        }

        /// <summary>
        /// Borrows a text object from UIBattle and places it 0.5 units above this slot. It pops to
        /// scale 1.5 and back over 0.3 s, then fades its alpha over 0.4 s. Meanwhile it rises 1
        /// unit and drifts right by 0 to 1 unit over 0.5 s. The rise's completion returns the text
        /// to the pool at 0.5 s, while the fade runs until 0.7 s.
        /// </summary>
        private void DoDamagePiaoZi(string text, Color textColor)
        {
            var DamageGameObject = this.UIBattle.GetDamageTextObj();
            // A pooled text may come back while its last fade still runs; that tween is stopped.
            DamageGameObject.transform.DOKill();
            DamageGameObject.GetComponent<Text>().DOKill();
            DamageGameObject.SetActive(true);
            DamageGameObject.transform.position = new Vector2(UIGameObject.transform.position.x, UIGameObject.transform.position.y + 0.5f);
            var damageText = DamageGameObject.GetComponent<Text>();
            damageText.text = text;
            damageText.color = textColor;
            DamageGameObject.transform.DOScale(new Vector3(1.5f, 1.5f, 0f), 0.1f).onComplete = () =>
            {
                DamageGameObject.transform.DOScale(new Vector3(1.0f, 1.0f, 0f), 0.2f).onComplete = () =>
                    {
                        damageText.DOColor(new Color(damageText.color.r, damageText.color.g, damageText.color.b, 0), 0.4f);
                    };

            };
            // Blendable moves add together, so the sideways drift and the upward rise run at once
            // instead of one tween overriding the other.
            DamageGameObject.transform.DOBlendableMoveBy(new Vector2((float)random.NextDouble(), 0), 0.5f);
            DamageGameObject.transform.DOBlendableMoveBy(new Vector2(0f, 1), 0.5f).SetEase(Ease.OutCirc).OnComplete(() =>
            {
                this.UIBattle.BackDamageTextObj(DamageGameObject);
            });
        }
    }
}
