/*
 * Equips and removes skills and manages the FuZhou slots of skills over the network. Each Send
 * method names a skill by SkillDfid. Slot actions also send a slot index and an item's ItemDfid.
 * The slot handlers show the server's Errormsg on Failed and otherwise pass the returned skill
 * info to SkillManager.UpdateSkill. OnEquipSkillResponse updates only on Success and otherwise
 * just logs. Local skill state therefore changes only from server replies, and the subscriptions
 * are made in the constructor, while Init only logs.
 */
using HotFix_Project.Manager;
using HotFix_Project.Model;
using HotFix_Project.UI;
using Network;
using SkillBridge.Message;
using System;
using UnityEngine;

namespace HotFix_Project.Services
{
    public class SkillService : Singleton<SkillService>
    {
        public SkillService()
        {
            MessageDistributer<object>.Instance.Subscribe(typeof(EquipSkillResponse).Name, OnEquipSkillResponse);
            MessageDistributer<object>.Instance.Subscribe(typeof(EquipFuZhouResponse).Name, OnEquipFuZhouResponse);
            MessageDistributer<object>.Instance.Subscribe(typeof(SkillFuZhouSlotUnLockResponse).Name, OnSkillFuZhouSlotUnLockResponse);
            MessageDistributer<object>.Instance.Subscribe(typeof(SkillFuZhouSlotRefreshResponse).Name, OnSkillFuZhouSlotRefreshResponse);
            MessageDistributer<object>.Instance.Subscribe(typeof(SkillFuZhouSlotConnectResponse).Name, OnSkillFuZhouSlotConnectResponse);
        }

        public void Init()
        {
            Debug.Log("SkillService.Init()");
        }

        #region 技能装备解除

        /// <summary>
        /// Reads skill.NSkillInfo.SkillDfid both for the log and for the request, so the skill and
        /// its NSkillInfo have to be set. isEquip is sent as given.
        /// </summary>
        public void SendEquipSkill(Skill skill, bool isEquip)
        {
            Debug.LogFormat("SkillService.SendEquipSkill() {0}", skill.NSkillInfo.SkillDfid);
            NetMessage message = new NetMessage();
            message.Request = new NetMessageRequest();
            message.Request.equipSkill = new EquipSkillRequest();
            message.Request.equipSkill.SkillDfid = skill.NSkillInfo.SkillDfid;
            message.Request.equipSkill.isEquip = isEquip;
            NetClient.Instance.SendMessage(message);
        }

        private void OnEquipSkillResponse(object sender, NetMessage message)
        {
            if (message.Response.equipSkill == null)
                return;
            EquipSkillResponse resp = message.Response.equipSkill;
            Debug.LogFormat("OnEquipSkillResponse::{0},ERR:{1}",resp.Result,resp.Errormsg);

            // Only Success updates SkillManager. Any other result leaves the local skill unchanged
            // and shows up only in the log line above.
            if (resp.Result == Result.Success)
            {
                SkillManager.Instance.UpdateSkill(resp.skillInfo);
            }
        }
        #endregion

        #region 斩魂护盾技能符咒孔位装备解除
        /// <summary>
        /// The item is optional. When it is null, ItemDfid stays unset, so a call with isEquip
        /// false and no item sends only SkillDfid, IsEquip and SlotIndex.
        /// </summary>
        internal void SendEquipFuZhouRequest(string skillDfid, int fuZhouSlotIndex, bool isEquip, Item fuZhouItem = null)
        {
            NetMessage message = new NetMessage();
            message.Request = new NetMessageRequest();
            message.Request.equipFuZhouRequest = new EquipFuZhouRequest();
            message.Request.equipFuZhouRequest.SkillDfid = skillDfid;
            message.Request.equipFuZhouRequest.IsEquip = isEquip;
            message.Request.equipFuZhouRequest.SlotIndex = fuZhouSlotIndex;
            if (fuZhouItem != null)
            {
                message.Request.equipFuZhouRequest.ItemDfid = fuZhouItem.ItemDfid;
            }
            NetClient.Instance.SendMessage(message);
        }

        private void OnEquipFuZhouResponse(object sender, NetMessage message)
        {
            EquipFuZhouResponse response = message.Response.equipFuZhouResponse;
            // Only Result.Failed counts as an error here. Any other value falls through to
            // UpdateSkill with the returned NSkillInfo.
            if (response.Result == Result.Failed)
            {
                UIManager.Instance.Show<UITips>().SetContent(response.Errormsg, 1.2f);
                return;
            }
            SkillManager.Instance.UpdateSkill(response.NSkillInfo);
        }
        #endregion

        #region 符咒孔位技能灵石解封
        /// <summary>
        /// Unlike SendEquipFuZhouRequest, the item here is not optional, and its ItemDfid is always
        /// read.
        /// </summary>
        internal void SendSkillFuZhouSlotUnLockRequest(string skillDfid, int fuZhouSlotIndex, Item lingShiItem)
        {
            NetMessage message = new NetMessage();
            message.Request = new NetMessageRequest();
            message.Request.skillFuZhouSlotUnLockRequest = new SkillFuZhouSlotUnLockRequest();
            message.Request.skillFuZhouSlotUnLockRequest.SkillDfid = skillDfid;
            message.Request.skillFuZhouSlotUnLockRequest.SlotIndex = fuZhouSlotIndex;
            message.Request.skillFuZhouSlotUnLockRequest.ItemDfid = lingShiItem.ItemDfid;
            NetClient.Instance.SendMessage(message);
        }

        /// <summary>
        /// A failure shows Errormsg in a tip and returns early. Otherwise the skill info from the
        /// reply is handed to UpdateSkill.
        /// </summary>
        private void OnSkillFuZhouSlotUnLockResponse(object sender, NetMessage message)
        {
            SkillFuZhouSlotUnLockResponse response = message.Response.skillFuZhouSlotUnLockResponse;
            if (response.Result == Result.Failed)
            {
                UIManager.Instance.Show<UITips>().SetContent(response.Errormsg, 1.2f);
                return;
            }
            SkillManager.Instance.UpdateSkill(response.NSkillInfo);
        }
        #endregion

        #region 符咒孔位技能灵石刷新
        /// <summary>
        /// Uses the same three fields as the unlock and connect requests. Only the request type,
        /// and so the action asked of the server, differs.
        /// </summary>
        internal void SendSkillFuZhouSlotRefreshRequest(string skillDfid, int fuZhouSlotIndex, Item lingShiItem)
        {
            NetMessage message = new NetMessage();
            message.Request = new NetMessageRequest();
            message.Request.skillFuZhouSlotRefreshRequest = new SkillFuZhouSlotRefreshRequest();
            message.Request.skillFuZhouSlotRefreshRequest.SkillDfid = skillDfid;
            message.Request.skillFuZhouSlotRefreshRequest.SlotIndex = fuZhouSlotIndex;
            message.Request.skillFuZhouSlotRefreshRequest.ItemDfid = lingShiItem.ItemDfid;
            NetClient.Instance.SendMessage(message);
        }

        private void OnSkillFuZhouSlotRefreshResponse(object sender, NetMessage message)
        {
            SkillFuZhouSlotRefreshResponse response = message.Response.skillFuZhouSlotRefreshResponse;
            if (response.Result == Result.Failed)
            {
                UIManager.Instance.Show<UITips>().SetContent(response.Errormsg, 1.2f);
                return;
            }
            SkillManager.Instance.UpdateSkill(response.NSkillInfo);
        }
        #endregion

        #region 符咒孔位技能灵石结契
        /// <summary>
        /// Built the same way as the unlock and refresh requests, but placed under
        /// skillFuZhouSlotConnectRequest.
        /// </summary>
        internal void SendSkillFuZhouSlotConnectRequest(string skillDfid, int fuZhouSlotIndex, Item lingShiItem)
        {
            NetMessage message = new NetMessage();
            message.Request = new NetMessageRequest();
            message.Request.skillFuZhouSlotConnectRequest = new SkillFuZhouSlotConnectRequest();
            message.Request.skillFuZhouSlotConnectRequest.SkillDfid = skillDfid;
            message.Request.skillFuZhouSlotConnectRequest.SlotIndex = fuZhouSlotIndex;
            message.Request.skillFuZhouSlotConnectRequest.ItemDfid = lingShiItem.ItemDfid;
            NetClient.Instance.SendMessage(message);
        }

        /// <summary>
        /// Handles failure the same way as the unlock and refresh replies. All three update the
        /// skill through the NSkillInfo the server returns.
        /// </summary>
        private void OnSkillFuZhouSlotConnectResponse(object sender, NetMessage message)
        {
            SkillFuZhouSlotConnectResponse response = message.Response.skillFuZhouSlotConnectResponse;
            if (response.Result == Result.Failed)
            {
                UIManager.Instance.Show<UITips>().SetContent(response.Errormsg, 1.2f);
                return;
            }
            SkillManager.Instance.UpdateSkill(response.NSkillInfo);
        }
        #endregion
    }
}
