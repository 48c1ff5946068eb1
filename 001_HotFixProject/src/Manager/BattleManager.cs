/*
 * Holds the latest BattleInfo from the server and forwards battle events to the UIBattle window.
 * StartBattle opens that window. UpdateBattleInfo replaces the stored info and raises
 * OnUpdateBattleInfo. UpdateBattleSpeedInfo passes per-player speed entries to the window while it
 * is open.
 */
using SkillBridge.Message;
using System;
using System.Collections.Generic;
using HotFix_Project.UI;
using HotFix_Project.Utils;
using UnityEngine;

namespace HotFix_Project.Manager
{
    public class BattleManager:Singleton<BattleManager>
    {
        /// <summary>
        /// 更新战斗信息
        /// </summary>
        public Action OnUpdateBattleInfo;
        //拿到战斗信息
        public BattleInfo battleInfo;
        public void Init()
        {
            Debug.Log("BattleManager::Init()");
        }
        /// <summary>
        /// 开始战斗
        /// </summary>
        /// <param name="battleInfo"></param>
        public void StartBattle(BattleInfo battleInfo)
        {
            this.battleInfo = battleInfo;
            // Altar battles with more than one wave defer opening the battle window through
            // MyHelpClass.UniRxTimer with argument 1; every other battle opens it at once. The
            // info is stored before either branch runs.
            if (battleInfo.BattleType == SkillBridge.Message.BattleType.Altar && battleInfo.AltarWaveCount > 1)
            {
                MyHelpClass.UniRxTimer(1, (l) => {
                    UIManager.Instance.Show<UIBattle>().StartBattle();
                });
            }
            else
            {
                UIManager.Instance.Show<UIBattle>().StartBattle();
            }
        }
        /// <summary>
        /// 更新战斗信息
        /// </summary>
        /// <param name="battleInfo"></param>
        public void UpdateBattleInfo(BattleInfo battleInfo)
        {
            this.battleInfo = battleInfo;
            if (OnUpdateBattleInfo != null)
                OnUpdateBattleInfo();
        }
        /// <summary>
        /// 更新战斗速度信息
        /// </summary>
        public void UpdateBattleSpeedInfo(List<BattlePlayerSpeedInfo> battlePlayerSpeedInfos)
        {
            // Each entry is applied only if GetUI returns a UIBattle. Otherwise the speed update
            // is dropped, not queued.
            foreach (var item in battlePlayerSpeedInfos)
            {
                var uibattle = UIManager.Instance.GetUI<UIBattle>();
                if (uibattle != null)
                {
                    uibattle.UpdatePlayerSpeed(item);
                }
            }
        }
    }
}
