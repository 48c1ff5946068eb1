/*
 * Holds the logged-in account, its characters and the character in play, and applies server status
 * pushes for money, properties and level to that character. SetupUserInfo registers the three
 * handlers, and they write to currentNCharacterInfo, which is set later by
 * SetupCurrentNCharacterInfo. A level-up notice is shown at once, shown after a delay for a
 * breakthrough, or held in OnLevelUpAction while a battle is open until OnUIBattleClose runs.
 */
using HotFix_Project.Manager;
using HotFix_Project.UI;
using Network;
using SkillBridge.Message;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace HotFix_Project.Model
{
    public class User : Singleton<User>
    {
        public string userId;
        public NUserInfo nUserInfo;
        public List<NCharacterInfo> nCharacterInfos;

        public NCharacterInfo currentNCharacterInfo;

        public NTeamInfo nTeamInfo;

        public Action OnStatusChange;

        public Action OnLevelUpAction;
        public void SetupUserInfo(NUserInfo nUserInfo)
        {
            this.userId = nUserInfo.userId;
            this.nUserInfo = nUserInfo;
            this.nCharacterInfos = nUserInfo.nCharacterInfos;

            //角色属于玩家，真正的数值是玩家身上的，角色附加后才会变化
            //玩家属性面板提升
            Services.StatusService.Instance.RegisterStatusNotify(StatusType.Money, OnMoneyNotify);

            //角色属性提升
            Services.StatusService.Instance.RegisterStatusNotify(StatusType.Properties, OnPropertiesNotify);


            //境界提升
            Services.StatusService.Instance.RegisterStatusNotify(StatusType.Level, OnExpNotify);


        }

        private bool OnExpNotify(NStatue status)
        {
            if (status.Action == StatusAction.Update)
            {
                // The old level name is read before Level is overwritten below. For example,
                // moving from level 9 to 10 compares ExpDefine[9] with ExpDefine[10], and only a
                // change of name counts as reaching a new realm.
                var currentLevelName = DataManager.Instance.ExpDefine[currentNCharacterInfo.Level].LevelName;
                var nextLevelName = DataManager.Instance.ExpDefine[status.defineId].LevelName;

                //如果是突破(突破是提升到下一重境界才算突破，确实奇怪，应该在前一个境界就算突破) //状态定义改变,得加1
                if (!currentLevelName.Equals(nextLevelName))
                {
                    // With defineId 10 this checks ExpDefine[9], so the breakthrough flag is read
                    // from the level just left.
                    if (DataManager.Instance.ExpDefine[status.defineId - 1].IsBreach) //观察到突破的是下下重境界? ->状态定义改变,得减1
                    {

                        // The breakthrough notice is scheduled through UniRxTimer with 3 rather
                        // than shown at once.
                        MyHelpClass.UniRxTimer(3, (l) =>
                        {
                            UIManager.Instance.Show<UIMessageBox>().SetMessageBox("境界突破", $"恭喜境界突破至{nextLevelName}", MessageBoxType.Information);
                        });
                    }

                    else
                    {

                        //如果在战斗中
                        var uIBattle = UIManager.Instance.GetUI<UIBattle>();
                        if (uIBattle != null && uIBattle.BattleInfo != null)
                        {
                            // Only the latest notice is kept, so a second level-up in the same
                            // battle replaces the first.
                            OnLevelUpAction = ()=> 
                            {
                                UIManager.Instance.Show<UIMessageBox>().SetMessageBox("境界提升", $"恭喜境界提升至{nextLevelName}", MessageBoxType.Information);
                            };
                        }
                        else
                        {
                            UIManager.Instance.Show<UIMessageBox>().SetMessageBox("境界提升", $"恭喜境界提升至{nextLevelName}", MessageBoxType.Information);
                        }
                    }
                }
                // Exp and Level change on every Update, but Properties and OnStatusChange only
                // when the push carries properties.
                currentNCharacterInfo.Exp = status.Value;
                currentNCharacterInfo.Level = status.defineId;
                if (status.Properties != null)
                {
                    this.currentNCharacterInfo.Properties = status.Properties;
                    if (OnStatusChange != null)
                        OnStatusChange();
                }
            }

            return true;
        }

        public void OnUIBattleClose()
        {
                // Cleared after running so the held notice shows once.
                if (OnLevelUpAction != null)
                {
                    OnLevelUpAction();
                    OnLevelUpAction = null;
                }
        }



        public void SetupCurrentNCharacterInfo(NCharacterInfo nCharacterInfo)
        {
            this.currentNCharacterInfo = nCharacterInfo;
        }
        internal void AddGold(int value)
        {
            currentNCharacterInfo.Gold += value;
        }
        private bool OnMoneyNotify(NStatue status)
        {
            // For example, gold 100 with a Delete of 30 gives 70. Other actions leave gold as it
            // is, yet OnStatusChange still fires.
            if (status.Action == StatusAction.Add)
                AddGold(status.Value);
            else if (status.Action == StatusAction.Delete)
                AddGold(-status.Value);
            if (OnStatusChange != null)
                OnStatusChange();
            return true;
        }

        private bool OnPropertiesNotify(NStatue status)
        {
            if (status.Action == StatusAction.Update)
            {
                // Metadata holds a JSON array of numbers, which is parsed as doubles and then
                // narrowed to float for the character.
                var properties = LitJson.JsonMapper.ToObject<double[]>(status.Metadata);
                currentNCharacterInfo.Properties = properties.Select(e => (float)e).ToArray();
                if (OnStatusChange != null)
                    OnStatusChange();
            }

            return true;
        }


    }
}
