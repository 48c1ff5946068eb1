/*
 * Sends battle requests to the server through NetClient and handles the battle replies and pushes
 * that the constructor subscribes to by response type name. Each Send method builds a new
 * NetMessage whose Request carries one filled sub-request. Each handler reads the matching field
 * of message.Response. Battle start, info refresh and speed changes go to BattleManager, while
 * skill discharge, buff damage, the battle result and the altar ad offer go to the open UIBattle
 * window. The subscriptions exist once the singleton instance exists, and Init also initializes
 * BattleManager. OnBattleFinished lets other code react after the finish reply has been handed to
 * the UI.
 */
using DG.Tweening;
using HotFix_Project.Manager;
using HotFix_Project.Model;
using HotFix_Project.UI;
using Network;
using SkillBridge.Message;
using System;
using UnityEngine;

namespace HotFix_Project.Services
{
    public class BattleService : Singleton<BattleService>
    {
        /// <summary>
        /// Raised at the end of OnBattleFinishResponse after UIBattle, if one is open, has received
        /// the result. It is raised even when no battle window is found.
        /// </summary>
        public Action OnBattleFinished;
        public void Init()
        {
            Debug.Log("BattleService.Init()");
            // BattleManager setup happens only through Init, since the constructor deals only with
            // message subscriptions.
            BattleManager.Instance.Init();
        }

        public BattleService()
        {
            // Handlers are keyed by the short type name of each response class, e.g.
            // "BattleStartResponse", so renaming a message class changes the key used for
            // subscribing.
            MessageDistributer<object>.Instance.Subscribe(typeof(BattleCreateResponse).Name, OnBattleCreateResponse);
            MessageDistributer<object>.Instance.Subscribe(typeof(BattleStartResponse).Name, OnBattleStartResponse);
            MessageDistributer<object>.Instance.Subscribe(typeof(BattleFinishResponse).Name, OnBattleFinishResponse);
            MessageDistributer<object>.Instance.Subscribe(typeof(BattleInfoResponse).Name, OnBattleInfoResponse);
            MessageDistributer<object>.Instance.Subscribe(typeof(DischargeSkillResponse).Name, OnDischargeSkillResponse);
            MessageDistributer<object>.Instance.Subscribe(typeof(BattlePlayerSpeedResponse).Name, OnBattlePlayerSpeedResponse);
            MessageDistributer<object>.Instance.Subscribe(typeof(BuffDamageInfoResponse).Name, OnBuffDamageInfoResponse);
            MessageDistributer<object>.Instance.Subscribe(typeof(BattleAltarFialedADResponse).Name, OnBattleAltarFialedADResponse);
            MessageDistributer<object>.Instance.Subscribe(typeof(AutoAttackMonsterResponse).Name, OnAutoAttackMonsterResponse);
        }

        #region 战斗创建 BattleCreate
        /// <summary>
        /// Ids that are not given go out as -1. For example, SendBattleCreateRequest(mapMonsterId:
        /// 7) sends NpcDefineId -1, MapMonsterId 7 and MapAltarDefineId -1.
        /// </summary>
        public void SendBattleCreateRequest(int npcDefineId = -1, int mapMonsterId = -1, int mapAltarDefineId = -1)
        {
            Debug.LogFormat("SendBattleCreateRequest {0}", npcDefineId);
            NetMessage message = new NetMessage();
            message.Request = new NetMessageRequest();
            message.Request.battleCreate = new BattleCreateRequest();
            message.Request.battleCreate.NpcDefineId = npcDefineId;
            message.Request.battleCreate.MapMonsterId = mapMonsterId;
            message.Request.battleCreate.MapAltarDefineId = mapAltarDefineId;

            NetClient.Instance.SendMessage(message);
        }

        /// <summary>
        /// The create reply is only logged. Battle state is built from BattleStartResponse instead,
        /// through BattleManager.StartBattle.
        /// </summary>
        private void OnBattleCreateResponse(object sender, NetMessage message)
        {
            Debug.LogFormat("OnBattleCreateResponse");
        }
#endregion
#region 战斗开始 BattleStart
        private void OnBattleStartResponse(object sender, NetMessage message)
        {
            // A message routed here without a battleStart part is ignored, so StartBattle only
            // receives data taken from a battle-start reply.
            if (message.Response.battleStart == null)
                return;

            Debug.LogFormat("OnBattleStartResponse");
            BattleStartResponse response = message.Response.battleStart;
            BattleInfo battleInfo = response.BattleInfo;
            BattleManager.Instance.StartBattle(battleInfo);
        }

        /// <summary>
        /// Refreshes the battle from a BattleInfo snapshot through UpdateBattleInfo, while
        /// OnBattleStartResponse hands the same type to StartBattle.
        /// </summary>
        private void OnBattleInfoResponse(object sender, NetMessage message)
        {
            if (message.Response.battleInfo == null)
                return;

            Debug.LogFormat("OnBattleInfoResponse");
            BattleInfoResponse battleInfoResponse = message.Response.battleInfo;
            BattleInfo battleInfo = battleInfoResponse.BattleInfo;
            BattleManager.Instance.UpdateBattleInfo(battleInfo);
        }
        #endregion

        #region 摄妖香技能
        /// <summary>
        /// isRed and targetPlayerId are sent as given. The outcome arrives in
        /// OnDischargeSkillResponse, which either shows the server's error or passes the result to
        /// UIBattle.
        /// </summary>
        public void SendDischargeSkillRequest(string skillDfid, bool isRed, string targetPlayerId)
        {
            Debug.LogFormat("SendDischargeSkillRequest");
            NetMessage message = new NetMessage();
            message.Request = new NetMessageRequest();
            message.Request.dischargeSkill = new DischargeSkillRequest();
            message.Request.dischargeSkill.IsRed = isRed;
            message.Request.dischargeSkill.SkillDfid = skillDfid;
            message.Request.dischargeSkill.TargetPlayerId = targetPlayerId;
            NetClient.Instance.SendMessage(message);
        }

        private void OnDischargeSkillResponse(object sender, NetMessage message)
        {
            if (message.Response.dischargeSkill == null)
                return;
            DischargeSkillResponse resp = message.Response.dischargeSkill;
            Debug.LogFormat("OnDischargeSkillResponse");
            // On failure the server's Errormsg is both logged and shown in a UITips popup, and the
            // battle window is not touched.
            if (resp.Result == Result.Failed)
            {
                Debug.Log(resp.Errormsg);
                UIManager.Instance.Show<UITips>().SetContent(resp.Errormsg, 1.2f);
                return;
            }

            // When GetUI yields null, no battle window receives the reply and it is dropped.
            UIBattle uIBattle = UIManager.Instance.GetUI<UIBattle>();
            if (uIBattle != null)
                uIBattle.DischargeSkill(resp);
        }
        #endregion

        #region 战斗结算 BattleFinish

        /// <summary>
        /// The finish part is passed to UIBattle as it is. OnBattleFinished fires whether or not a
        /// battle window was found, so its subscribers run even if no UI showed the result.
        /// </summary>
        private void OnBattleFinishResponse(object sender, NetMessage message)
        {
            Debug.LogFormat("OnBattleFinishResponse");
            UIBattle uIBattle = UIManager.Instance.GetUI<UIBattle>();
            if (uIBattle != null)
            {
                uIBattle.FinishBattle(message.Response.battleFinish);
            }

            OnBattleFinished?.Invoke();
        }

        #endregion

        #region 玩家变速信息推送

        /// <summary>
        /// Speed changes arrive as a list of BattlePlayerSpeedInfos, which is passed in one call to
        /// BattleManager.UpdateBattleSpeedInfo.
        /// </summary>
        private void OnBattlePlayerSpeedResponse(object sender, NetMessage message)
        {
            BattlePlayerSpeedResponse battlePlayerSpeedRes = message.Response.battlePlayerSpeed;
            BattleManager.Instance.UpdateBattleSpeedInfo(battlePlayerSpeedRes.BattlePlayerSpeedInfos);
        }

        #endregion

        #region Buff内减伤推送

        /// <summary>
        /// Buff damage pushes go straight to the open UIBattle and nothing is stored in
        /// BattleManager, so a push received with no battle window open has no effect.
        /// </summary>
        private void OnBuffDamageInfoResponse(object sender, NetMessage message)
        {
            if (message.Response.buffDamageInfo == null)
                return;
            BuffDamageInfoResponse resp = message.Response.buffDamageInfo;
            Debug.LogFormat("BuffDamageInfoResponse");
            UIBattle uIBattle = UIManager.Instance.GetUI<UIBattle>();
            if(uIBattle != null)
                uIBattle.BuffDamage(resp);
        }

        #endregion

        #region 祭坛战斗操作

        /// <summary>
        /// Sends only the IsStart flag. This class subscribes no handler for an altar-start reply.
        /// </summary>
        public void SendBattleAltarStartRequest(bool isStart)
        {
            Debug.LogFormat("SendBattleAltarStartRequest");
            NetMessage message = new NetMessage();
            message.Request = new NetMessageRequest();
            message.Request.battleAltarStart = new BattleAltarStartRequest();
            message.Request.battleAltarStart.IsStart = isStart;
            NetClient.Instance.SendMessage(message);
        }

        #endregion
        #region 祭坛冲锋失败广告奖励
        /// <summary>
        /// Passes adSuccess unchanged. A reply that carries battleAltarFialedAD is shown through
        /// UIBattle.ShowAltarAdQuest.
        /// </summary>
        public void SendBattleAltarFialedADRequest(bool adSuccess)
        {
            Debug.LogFormat("SendBattleAltarFialedADRequest " + adSuccess);
            NetMessage message = new NetMessage();
            message.Request = new NetMessageRequest();
            message.Request.battleAltarFialedAD = new BattleAltarFialedADRequest();
            message.Request.battleAltarFialedAD.AdSuccess = adSuccess;
            NetClient.Instance.SendMessage(message);
        }

        private void OnBattleAltarFialedADResponse(object sender, NetMessage message)
        {
            if (message.Response.battleAltarFialedAD == null)
                return;
            Debug.LogFormat("OnBattleAltarFialedADResponse");
            UIBattle uIBattle = UIManager.Instance.GetUI<UIBattle>();
            if (uIBattle != null)
                uIBattle.ShowAltarAdQuest(message.Response.battleAltarFialedAD);
        }

        #endregion
        #region 自动摄妖
        /// <summary>
        /// The client flag MapManager.AutoAttackMonster is set in OnAutoAttackMonsterResponse, so
        /// it changes only when a successful reply arrives, not when this request is sent.
        /// </summary>
        internal void SendAutoAttackMonsterRequest(bool isStart)
        {
            Debug.LogFormat("SendAutoAttackMonsterRequest " + isStart);
            NetMessage message = new NetMessage();
            message.Request = new NetMessageRequest();
            message.Request.autoAttackMonsterRequest = new AutoAttackMonsterRequest();
            message.Request.autoAttackMonsterRequest.IsStart = isStart;
            NetClient.Instance.SendMessage(message);
        }

        private void OnAutoAttackMonsterResponse(object sender, NetMessage message)
        {
            AutoAttackMonsterResponse response = message.Response.autoAttackMonsterResponse;
            // On success, the server's IsStart, not the value the client asked for, sets the flag
            // and picks the tip text. On failure a tip appears only when Errormsg is non-empty;
            // otherwise nothing is shown.
            if (response.Result == Result.Success)
            {
                // The tip text reports the current character's AttackMonsterLeftTime as the
                // remaining seconds, in both the on and off branches.
                Singleton<MapManager>.Instance.AutoAttackMonster = response.IsStart;
                if (response.IsStart)
                    UIManager.Instance.Show<UITips>().SetContent(string.Format("开启自动摄妖，摄妖香剩余时间{0}秒",
                        User.Instance.currentNCharacterInfo.Properties[(int)NumbericTypes.AttackMonsterLeftTime]),1.2f);
                else
                    UIManager.Instance.Show<UITips>().SetContent(string.Format("关闭自动摄妖，摄妖香剩余时间{0}秒",
                        User.Instance.currentNCharacterInfo.Properties[(int)NumbericTypes.AttackMonsterLeftTime]), 1.2f);
            }
            else if(!string.IsNullOrEmpty(response.Errormsg))
            {
                UIManager.Instance.Show<UITips>().SetContent(response.Errormsg, 1.2f);
            }
        }
        #endregion
    }
}
