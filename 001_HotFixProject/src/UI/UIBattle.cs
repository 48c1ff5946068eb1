/*
 * Runs the battle screen. Init binds the window's child objects once: ten player slots, ten enemy
 * slots, four skill buttons and two award panels. StartBattle fills the slots from the current
 * BattleInfo, putting the local character's side on the player row. It also indexes each slot by
 * PlayerId in RedPlayers or BluePlayers, and the speed, skill and damage handlers route server
 * messages through those two maps. Update forwards frame ticks only while BattleInfo is set.
 * FinishBattle clears BattleInfo, so pending result dialogs can tell whether a new battle has
 * started.
 */
using DG.Tweening;
using HotFix_Project.Manager;
using HotFix_Project.Services;
using SkillBridge.Message;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace HotFix_Project.UI
{
    public class UIBattle : UIWindow
    {
        #region 组件
        public GameObject UIGameObject;
        public GameObject FinishMask;
        public Transform SpeedScrollbarRoot;
        public GameObject PlayerSpeedBarPrefab;
        public GameObject DamageTextPro;
        public AltarCurrentWaveAwardPanel AltarCurrentWaveAwardPanel;
        public AltarFinalAwardPanel AltarFinalAwardPanel;
        public Button GuaJiButton;
        public Button SheYaoButton;
        #endregion
        /// <summary>
        /// PlayerPos[i] and EnemyPos[i] both wrap the child named posNames[i] under their own
        /// parent, and a team member's index in its list decides which slot it takes.
        /// </summary>
        public List<BattlePlayer> PlayerPos = new List<BattlePlayer>();
        public List<BattlePlayer> EnemyPos = new List<BattlePlayer>();
        public List<BattlePlayer> AllPos = new List<BattlePlayer>();
        public List<BattlePlayerSkill> PlayerSkills = new List<BattlePlayerSkill>();
        /// <summary>
        /// Both maps are rebuilt in StartBattle from the two teams and keyed by PlayerId, so one id
        /// may appear on both sides without clashing.
        /// </summary>
        public Dictionary<string, BattlePlayer> RedPlayers = new Dictionary<string, BattlePlayer>();
        public Dictionary<string, BattlePlayer> BluePlayers = new Dictionary<string, BattlePlayer>();
        public BattleInfo BattleInfo;
        public BattlePlayer SelectedBattlePlayer;
        /// <summary>
        /// Toggled only by GuaJi; StartBattle does not reset it, so auto-attack stays on across
        /// battles until the button is pressed again.
        /// </summary>
        private bool IsGuaJiIng = false;
        public override void Init(GameObject uiGameObject)
        {
            // Makes Init bind once; a later call keeps the existing slots, listeners and
            // subscription.
            if (UIGameObject != null)
                return;
            UIGameObject = uiGameObject;
            this.FinishMask = MyHelpClass.GetChildGameObject(UIGameObject, "FinishMask");
            EventTriggerListener.Get(FinishMask).onClick = (GameObject obj) => Close();
            PlayerSpeedBarPrefab = MyHelpClass.GetChildComponent<Transform>(UIGameObject, "PlayerSpeedBarPrefab").gameObject;
            // Both template objects stay hidden; DamageTextPro is cloned by GetDamageTextObj
            // rather than shown itself.
            PlayerSpeedBarPrefab.SetActive(false);
            DamageTextPro = MyHelpClass.GetChildComponent<Transform>(UIGameObject, "DamageTextPro").gameObject;
            DamageTextPro.SetActive(false);
            SpeedScrollbarRoot = MyHelpClass.GetChildComponent<Transform>(UIGameObject, "SpeedScrollbarRoot");
            // Every name is looked up under both parents, so each parent needs all ten children;
            // "Pos3" is index 2 in both PlayerPos and EnemyPos.
            List<string> posNames = new List<string>() { "Pos1", "Pos2", "Pos3", "Pos4", "Pos5", "Pos1-2", "Pos2-2", "Pos3-2", "Pos4-2", "Pos5-2" };
            var playerPosParent = MyHelpClass.GetChildComponent<Transform>(UIGameObject, "PlayerPosPanrent");
            var enemyPosParent = MyHelpClass.GetChildComponent<Transform>(UIGameObject, "EnemyPosPanrent");
            foreach (var pos in posNames)
            {
                GameObject go = MyHelpClass.GetChildComponent<Transform>(playerPosParent.gameObject, pos).gameObject;
                BattlePlayer playerSlot = new BattlePlayer();
                playerSlot.Init(go, this);
                this.PlayerPos.Add(playerSlot);

                GameObject enemyGo = MyHelpClass.GetChildComponent<Transform>(enemyPosParent.gameObject, pos).gameObject;
                BattlePlayer enemySlot = new BattlePlayer();
                enemySlot.Init(enemyGo, this);
                this.EnemyPos.Add(enemySlot);

            }
            // AllPos holds the ten player slots followed by the ten enemy slots, in that order,
            // for loops that touch every slot.
            AllPos.AddRange(this.PlayerPos);
            AllPos.AddRange(this.EnemyPos);

            // Builds buttons SkillButton1 to SkillButton4; PlayerSkills[0] wraps SkillButton1.
            for (int i = 1; i <= 4; i++)
            {
                GameObject skillButtonGo = MyHelpClass.GetChildComponent<Transform>(this.UIGameObject, string.Format("SkillButton{0}", i)).gameObject;
                BattlePlayerSkill battlePlayerSkill = new BattlePlayerSkill();
                battlePlayerSkill.Init(skillButtonGo, this);
                this.PlayerSkills.Add(battlePlayerSkill);
            }
            AltarCurrentWaveAwardPanel = new AltarCurrentWaveAwardPanel();
            AltarCurrentWaveAwardPanel.Init(MyHelpClass.GetChildGameObject(UIGameObject, "AltarCurrentWaveAwardPanel"));
            AltarFinalAwardPanel = new AltarFinalAwardPanel();
            AltarFinalAwardPanel.Init(MyHelpClass.GetChildGameObject(UIGameObject, "AltarFinalAwardPanel"));
            GuaJiButton = MyHelpClass.GetChildComponent<Button>(UIGameObject, "GuaJiButton");
            GuaJiButton.onClick.AddListener(GuaJi);
            SheYaoButton = MyHelpClass.GetChildComponent<Button>(UIGameObject, "SheYaoButton");
            // Sends the auto-attack-monster request with false and hides the button, so it can be
            // used once per showing; StartBattle shows it again when MapManager's flag is set.
            SheYaoButton.onClick.AddListener(() => { Singleton<BattleService>.Instance.SendAutoAttackMonsterRequest(false); SheYaoButton.gameObject.SetActive(false); });
            // Removing the handler before adding it keeps a single subscription even if this runs
            // again.
            Singleton<BattleManager>.Instance.OnUpdateBattleInfo -= UpdateBattleInfo;
            Singleton<BattleManager>.Instance.OnUpdateBattleInfo += UpdateBattleInfo;
        }
        public override void OnClose()
        {
            Singleton<HotFix_Project.Model.User>.Instance.OnUIBattleClose();
        }
        public void StartBattle()
        {
            this.FinishMask.SetActive(false);
            SheYaoButton.gameObject.SetActive(Singleton<MapManager>.Instance.AutoAttackMonster);
            this.BattleInfo = Singleton<BattleManager>.Instance.battleInfo;
            // Every slot and both maps are cleared first, so a smaller team does not leave members
            // of the previous battle in unused slots.
            foreach (var slot in this.PlayerPos)
                slot.Clear();
            foreach (var slot in this.EnemyPos)
                slot.Clear();
            RedPlayers.Clear();
            BluePlayers.Clear();
            var playerTeam = GetCurrentPlayerTeam();
            foreach (var pi in playerTeam)
            {
                // IndexOf gives the first matching position, which equals the loop position for
                // distinct entries; the third team member goes to PlayerPos[2].
                int index = playerTeam.IndexOf(pi);
                this.PlayerPos[index].InitPlayerInfo(pi);
                if (pi.IsRed)
                    this.RedPlayers[pi.PlayerId] = this.PlayerPos[index];
                else
                    this.BluePlayers[pi.PlayerId] = this.PlayerPos[index];
            }
            var enemyTeam = GetCurrentPlayerEnemyTeam();
            foreach (var ei in enemyTeam)
            {
                int index = enemyTeam.IndexOf(ei);
                this.EnemyPos[index].InitPlayerInfo(ei);
                if (ei.IsRed)
                    this.RedPlayers[ei.PlayerId] = this.EnemyPos[index];
                else
                    this.BluePlayers[ei.PlayerId] = this.EnemyPos[index];
            }
            foreach (var skill in this.PlayerSkills)
            {
                skill.Clear();
            }
            // Only skills with skillEquiped equal to 1 are placed, in the order the manager's
            // dictionary yields them; the i-th equipped skill goes on button i.
            var skills = Singleton<SkillManager>.Instance.Skills.Values.Where(e => e.NSkillInfo.skillEquiped == 1).ToList();
            for (int i = 0; i < skills.Count; i++)
            {
                int index = skills.IndexOf(skills[i]);
                this.PlayerSkills[index].SetSkill(skills[i]);
            }
            // Runs after the slots are filled, because selecting a target reads the new players'
            // HP.
            AfterStartBattle();
            // Only arena battles show the per-wave award panel.
            if (this.BattleInfo.BattleType == BattleType.Arena)
            {
                AltarCurrentWaveAwardPanel.Show(this.BattleInfo);
            }
            Singleton<UIManager>.Instance.Close<UIMessageBox>();
            Singleton<UIManager>.Instance.Close<UISelectButton>();
            Singleton<UIManager>.Instance.Close<UIItemInfo>();
        }

        private void AfterStartBattle()
        {
            // Starts each battle with the first living enemy selected.
            SelectNextEnemyTarget();
            if (IsGuaJiIng)
            {
                MyHelpClass.GetChildComponent<Text>(GuaJiButton.gameObject, "GuaJiButtonText").text = "停止";
            }
            else
            {
                MyHelpClass.GetChildComponent<Text>(GuaJiButton.gameObject, "GuaJiButtonText").text = "自动攻击";
                // When auto-attack is off, the remembered skill is kept across battles; only when
                // none is set does it default to the first button that holds a skill.
                if (LastDischargeSkill == null)
                    LastDischargeSkill = this.PlayerSkills.Where(e => e.skill != null).FirstOrDefault();
                if (LastDischargeSkill == null)
                    MyHelpClass.GetChildComponent<Text>(GuaJiButton.gameObject, "GuaJiInfoText").text = "自动使用 无技能";
                else
                    MyHelpClass.GetChildComponent<Text>(GuaJiButton.gameObject, "GuaJiInfoText").text = "自动使用 " + LastDischargeSkill.skill.SkillDefine.Name;
            }
        }

        public void SelectNextEnemyTarget()
        {
            // Picks the first enemy slot in posNames order that has a player with CurrentHp above
            // zero; if all are dead or empty, the selection is left as it was.
            var battlePlayer = this.EnemyPos.Where(e => e.BattlePlayerInfo != null).Where(e => e.BattlePlayerInfo.Properties[(int)PropertiesEnum.CurrentHp] > 0).FirstOrDefault();
            if (battlePlayer != null)
                OnBattlePlayerSelected(battlePlayer);
        }

        public void SelectNextPlayerTarget()
        {
            // Same scan as SelectNextEnemyTarget but over the player row, used to aim HP-type
            // skills at a living ally.
            var battlePlayer = this.PlayerPos.Where(e => e.BattlePlayerInfo != null).Where(e => e.BattlePlayerInfo.Properties[(int)PropertiesEnum.CurrentHp] > 0).FirstOrDefault();
            if (battlePlayer != null)
                OnBattlePlayerSelected(battlePlayer);
        }
        /// <summary>
        /// 获取当前用户的敌人队伍
        /// </summary>
        /// <returns></returns>
        private List<BattlePlayerInfo> GetCurrentPlayerEnemyTeam()
        {
            // The local character is looked for only among blue characters; if it is absent, blue
            // is taken as the enemy side.
            var battlePlayerInfo = this.BattleInfo.BlueBattlePlayerInfos.Where(e => e.IsCharacter).Where(e => e.PlayerId == Singleton<HotFix_Project.Model.User>.Instance.currentNCharacterInfo.characterId).FirstOrDefault();
            if (battlePlayerInfo == null)
                return this.BattleInfo.BlueBattlePlayerInfos;
            else
                return this.BattleInfo.RedBattlePlayerInfos;
        }
        /// <summary>
        /// 获取当前用户队伍
        /// </summary>
        /// <returns></returns>
        private List<BattlePlayerInfo> GetCurrentPlayerTeam()
        {
            // This mirrors GetCurrentPlayerEnemyTeam, so the two always return opposite lists.
            var battlePlayerInfo = this.BattleInfo.BlueBattlePlayerInfos.Where(e => e.IsCharacter).Where(e => e.PlayerId == Singleton<HotFix_Project.Model.User>.Instance.currentNCharacterInfo.characterId).FirstOrDefault();
            if (battlePlayerInfo == null)
                return this.BattleInfo.RedBattlePlayerInfos;
            else
                return this.BattleInfo.BlueBattlePlayerInfos;
        }
        /// <summary>
        /// 祭坛广告补偿怪物奖励
        /// </summary>
        /// <param name="battleAltarFialedAD"></param>
        public void ShowAltarAdQuest(BattleAltarFialedADResponse battleAltarFialedAD)
        {
            // With nothing on offer, the compensation is declined at once without showing the
            // dialog.
            if (battleAltarFialedAD.NItemInfos.Count == 0)
            {
                Singleton<BattleService>.Instance.SendBattleAltarFialedADRequest(false);
                return;
            }
            Singleton<UIManager>.Instance.Show<UIMessageBox>().SetItemsMessage(battleAltarFialedAD.NItemInfos, "是否观看广告获取以下奖励", MessageBoxType.Confirm, "观看", () =>
            {
                // On Android the request is sent only from the ad reward callback, which clears
                // itself so a later reward does not send it again; other platforms confirm
                // immediately.
                if (Application.platform == RuntimePlatform.Android)
                {
                    MonoSingleton<ADManager>.Instance.OnRewardAction = () =>
                    {
                        Singleton<BattleService>.Instance.SendBattleAltarFialedADRequest(true);
                        MonoSingleton<ADManager>.Instance.OnRewardAction = null;
                    };
                    MonoSingleton<ADManager>.Instance.ShowAD();
                }
                else
                {
                    Singleton<BattleService>.Instance.SendBattleAltarFialedADRequest(true);
                }
            }, "取消", () => {
                // Cancelling sends the same request with false, so the server gets an answer
                // either way.
                Singleton<BattleService>.Instance.SendBattleAltarFialedADRequest(false);
            });
        }
        public void FinishBattle(BattleFinishResponse battleFinish)
        {
            if (battleFinish == null)
                return;
            // Clearing BattleInfo stops Update, UpdateBattleInfo and DischargeSkill; the dialog
            // callbacks below check it again so the window closes only if no new battle has set it
            // meanwhile.
            this.BattleInfo = null;
            this.SelectedBattlePlayer = null;
            if (battleFinish.IsWin)
            {
                if (battleFinish.BattleType == BattleType.Arena)
                {
                    // An arena win shows the final award panel; when that panel calls back, every
                    // slot is cleared and the window closed, unless another battle has started.
                    AltarFinalAwardPanel.Show(battleFinish, () => {
                        if (BattleInfo == null)
                        {
                            foreach (var slot in this.AllPos)
                            {
                                slot.Clear();
                            }
                            Close();
                        }
                    });
                }
                else
                {
                    // A non-arena win shows the shared result box; the finish mask also lets a
                    // click close the window.
                    this.FinishMask.SetActive(true);
                    Singleton<UIManager>.Instance.Show<UIMessageBox>().SetBattleFinishAwardMessageBox(battleFinish.IsWin ? "胜利" : "失败", battleFinish, MessageBoxType.Information, "确定", () =>
                    {
                        if (BattleInfo == null)
                            Close();
                    }, "取消", null);
                }
            }
            else
            {
                this.FinishMask.SetActive(true);
                Singleton<UIManager>.Instance.Show<UIMessageBox>().SetBattleFinishAwardMessageBox(battleFinish.IsWin ? "胜利" : "失败", battleFinish, MessageBoxType.Information, "确定", () =>
                {
                    if (BattleInfo == null)
                        Close();
                }, "取消", null);
            }
            
        }
        public void UpdateBattleInfo()
        {
            // Refreshes only during an active battle, so updates arriving after FinishBattle do
            // not bring back a finished battle's data.
            if (this.BattleInfo == null)
                return;
            this.BattleInfo = Singleton<BattleManager>.Instance.battleInfo;
        }
        public void Update()
        {
            // Called from outside every frame; it does nothing until Init has run and a battle is
            // active.
            if (this.UIGameObject == null || this.BattleInfo == null)
                return;
            foreach (var slot in this.AllPos)
            {
                slot.Update();
            }
            foreach (var skill in this.PlayerSkills)
            {
                skill.Update();
            }
        }

        /// <summary>
        /// Speed updates are routed by side and id; an id not placed in StartBattle is ignored.
        /// </summary>
        public void UpdatePlayerSpeed(BattlePlayerSpeedInfo speedInfo)
        {
            BattlePlayer battlePlayer = null;
            if (speedInfo.IsRed)
            {
                RedPlayers.TryGetValue(speedInfo.PlayerId, out battlePlayer);
            }
            else
            {
                BluePlayers.TryGetValue(speedInfo.PlayerId, out battlePlayer);
            }
            if (battlePlayer == null)
                return;
            battlePlayer.BattlePlayerInfo.CurrentPathLength = speedInfo.CurrentPathLength;
            // Auto-attack is driven from here: only the local character's own speed updates can
            // fire the remembered skill.
            if (battlePlayer.BattlePlayerInfo.IsCharacter && battlePlayer.BattlePlayerInfo.PlayerId == Singleton<HotFix_Project.Model.User>.Instance.currentNCharacterInfo.characterId)
            {
                // At most one auto-fire per 0.5 seconds of real time. The action gauge must reach
                // 100 times CommonDefines[1005].Number; with a Number of 2, CurrentPathLength must
                // be at least 200.
                if (IsGuaJiIng && LastDischargeSkill != null && Time.realtimeSinceStartup - LastDischargeSkillTime > 0.5f)
                {
                    if (battlePlayer != null && battlePlayer.BattlePlayerInfo.CurrentPathLength >= 100 * (float)Singleton<DataManager>.Instance.CommonDefines[1005].Number)
                    {
                        // ATK skills retarget the first living enemy and HP skills the first
                        // living ally; other types keep the current selection.
                        if (LastDischargeSkill.skill.SkillDefine.SkillType == SkillBridge.Message.SkillType.ATK)
                        {
                            SelectNextEnemyTarget();
                        }
                        else if (LastDischargeSkill.skill.SkillDefine.SkillType == SkillBridge.Message.SkillType.HP)
                        {
                            SelectNextPlayerTarget();
                        }
                        
                        LastDischargeSkill.OnClick();
                        // The timestamp sets the throttle window for the next check here or in
                        // GuaJi.
                        LastDischargeSkillTime = Time.realtimeSinceStartup;
                    }
                }

            }
        }
        /// <summary>
        /// Shared by GuaJi, UpdatePlayerSpeed, AfterStartBattle and SetLastDischargeSkill; the
        /// skill persists across battles.
        /// </summary>
        float LastDischargeSkillTime = 0;
        BattlePlayerSkill LastDischargeSkill = null;
        /// <summary>
        /// Every slot is unselected first, so exactly one slot shows as selected afterwards.
        /// </summary>
        public void OnBattlePlayerSelected(BattlePlayer battlePlayer)
        {
            this.SelectedBattlePlayer = battlePlayer;
            foreach (var item in AllPos)
                item.UnSelect();
            this.SelectedBattlePlayer.Select();
        }
        public bool IsRed(BattlePlayer battlePlayer)
        {
            var slot = this.AllPos.Where(e => e == battlePlayer).FirstOrDefault();
            return slot.BattlePlayerInfo.IsRed;
        }
        public void DischargeSkill(DischargeSkillResponse response)
        {
            if (this.BattleInfo == null)
                return;
            var skillDefine = Singleton<DataManager>.Instance.SkillDefine[response.SkillDefineId];
            var animationTime = skillDefine.AnimationTime;
            // When the owner is the local character, the matching skill button plays its own
            // discharge handling before damage is applied.
            if (response.IsCharacter)
            {
                if (Singleton<HotFix_Project.Model.User>.Instance.currentNCharacterInfo.characterId == response.SkillOwnerId)
                {
                    var skill = this.PlayerSkills.Where(e => e.skill.NSkillInfo.SkillDfid == response.SkillDfid).FirstOrDefault();
                    skill.DischargeSkill();
                }
            }
            BattlePlayer battlePlayer = null;
            if (response.IsRed)
            {
                RedPlayers.TryGetValue(response.SkillOwnerId, out battlePlayer);
            }
            else
            {
                BluePlayers.TryGetValue(response.SkillOwnerId, out battlePlayer);
            }
            if (battlePlayer != null)
            {
                // Only Anger is copied from the response onto the owner; other properties change
                // through the damage path.
                battlePlayer.BattlePlayerInfo.Properties[(int)PropertiesEnum.Anger] = response.Properties[(int)PropertiesEnum.Anger];
                // Damage waits AnimationTime seconds through a UniRx timer so numbers appear after
                // the animation; with zero it applies at once. An owner missing from the maps
                // means no damage is shown.
                if (animationTime > 0)
                {
                    MyHelpClass.UniRxTimer(animationTime, _ => this.PlayerBeDamage(response.DamageInfos));
                }
                else
                {
                    this.PlayerBeDamage(response.DamageInfos);
                }
            }
        }

        /// <summary>
        /// Each damage entry is routed to its target by side and id; entries for unknown targets
        /// are skipped and the rest still apply.
        /// </summary>
        public void PlayerBeDamage(List<DamageInfo> damageInfos)
        {
            if (damageInfos == null || damageInfos.Count == 0)
                return;
            foreach (var item in damageInfos)
            {
                BattlePlayer damagePlayer = null;
                if (item.IsRed)
                {
                    RedPlayers.TryGetValue(item.TargetPlayerId, out damagePlayer);
                }
                else
                {
                    BluePlayers.TryGetValue(item.TargetPlayerId, out damagePlayer);
                }
                if (damagePlayer != null)
                    damagePlayer.BeDamage(item);
            }
        }

        private BattlePlayer GetBattlePlayer(bool isRed, string playerId)
        {
            // Linear search over all twenty slots by side and id, giving the same result as the
            // maps when ids are unique per side.
            return this.AllPos.Where(e => e.BattlePlayerInfo != null).Where(e => e.BattlePlayerInfo.IsRed == isRed).Where(e => e.BattlePlayerInfo.PlayerId == playerId).FirstOrDefault();
        }

        public BattlePlayer GetCurrentCharacterBattlePlayer()
        {
            // Returns the first slot holding the local character, or null if it is not in this
            // battle.
            return this.AllPos.Where(e => e.BattlePlayerInfo != null).Where(e => e.BattlePlayerInfo.IsCharacter && e.BattlePlayerInfo.PlayerId == Singleton<HotFix_Project.Model.User>.Instance.currentNCharacterInfo.characterId).FirstOrDefault();
        }

        internal void BuffDamage(BuffDamageInfoResponse response)
        {
            // Buff damage reuses the same routing as skill damage.
            PlayerBeDamage(response.DamageInfoes);
        }

        /// <summary>
        /// Toggles auto-attack. Turning it on picks a default skill if none is remembered and may
        /// fire once at once under the same gauge and throttle rules as UpdatePlayerSpeed, always
        /// aiming at an enemy; later firing comes from speed updates.
        /// </summary>
        private void GuaJi()
        {
            IsGuaJiIng = !IsGuaJiIng;
            if (IsGuaJiIng)
            {
                MyHelpClass.GetChildComponent<Text>(GuaJiButton.gameObject, "GuaJiButtonText").text = "停止";
                if (LastDischargeSkill == null)
                {
                    LastDischargeSkill = this.PlayerSkills.Where(e => e.skill != null).FirstOrDefault();
                }
                if (LastDischargeSkill == null)
                    MyHelpClass.GetChildComponent<Text>(GuaJiButton.gameObject, "GuaJiInfoText").text = "自动使用 无技能";
                else
                {
                    var bp = GetCurrentCharacterBattlePlayer();
                    if (IsGuaJiIng && LastDischargeSkill != null && Time.realtimeSinceStartup - LastDischargeSkillTime > 0.5f)
                    {
                        if (bp != null && bp.BattlePlayerInfo.CurrentPathLength >= 100 * (float)Singleton<DataManager>.Instance.CommonDefines[1005].Number)
                        {
                            SelectNextEnemyTarget();
                            LastDischargeSkill.OnClick();
                            LastDischargeSkillTime = Time.realtimeSinceStartup;
                        }
                    }
                }
            }
            else
            {
                MyHelpClass.GetChildComponent<Text>(GuaJiButton.gameObject, "GuaJiButtonText").text = "自动攻击";
            }
        }
        /// <summary>
        /// Makes the given skill the one auto-attack uses and updates the label to match.
        /// </summary>
        internal void SetLastDischargeSkill(BattlePlayerSkill battlePlayerSkill)
        {
            this.LastDischargeSkill = battlePlayerSkill;
            MyHelpClass.GetChildComponent<Text>(GuaJiButton.gameObject, "GuaJiInfoText").text = "自动使用 " + LastDischargeSkill.skill.SkillDefine.Name;
        }
        /// <summary>
        /// 伤害数字
        /// </summary>
        List<GameObject> DamageTextPool = new List<GameObject>();

        public GameObject GetDamageTextObj()
        {
            // An empty pool creates a new clone under the window root, inactive so the caller can
            // place it before showing; otherwise the first pooled object is reused.
            if (DamageTextPool.Count == 0)
            {
                var go = GameObject.Instantiate(DamageTextPro);
                go.transform.SetParent(this.UIGameObject.transform, false);
                go.SetActive(false);
                return go;
            }
            else
            {
                var go = DamageTextPool.First();
                DamageTextPool.Remove(go);
                return go;
            }
        }
        /// <summary>
        /// Returned objects are hidden and pooled for GetDamageTextObj to hand out again.
        /// </summary>
        public void BackDamageTextObj(GameObject go)
        {
            go.SetActive(false);
            DamageTextPool.Add(go);
        }
    }
}
