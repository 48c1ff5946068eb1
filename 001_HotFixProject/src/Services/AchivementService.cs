/*
 * Sends achievement finish requests and applies the server's achievement replies on the client.
 * The constructor subscribes both reply handlers by response type name, so they are live as soon
 * as the singleton exists. Each handler ignores messages that lack its own response part. On
 * failure it shows the server's error text in a tip; otherwise it passes the achievement records
 * to AchivementManager.UpdateNAchivementInfos.
 */
using System;
using System.Collections.Generic;
using SkillBridge.Message;
using UnityEngine;
using Network;
using HotFix_Project.Manager;
using HotFix_Project.UI;


namespace HotFix_Project.Services
{
    public class AchivementService : Singleton<AchivementService>
    {
        public AchivementService()
        {
            MessageDistributer<object>.Instance.Subscribe(typeof(FinishAchivementResponse).Name, OnFinishAchivementResponse);
            MessageDistributer<object>.Instance.Subscribe(typeof(UpdateAchivementResponse).Name, OnUpdateAchivementResponse);

        }

        /// <summary>
        /// Only logs. The handlers are registered in the constructor, not here.
        /// </summary>
        public void Init()
        {
            Debug.Log("AchivmentService.Init()");
        }

        /// <summary>
        /// Fire and forget: the result comes back later through OnFinishAchivementResponse.
        /// </summary>
        public void SendFinishAchivementRequest(string achivementDfid)
        {
            Debug.LogFormat("SendFinishAchivementRequest::achivmentDfid :{0} ", achivementDfid);
            NetMessage message = new NetMessage();
            message.Request = new NetMessageRequest();
            message.Request.finishAchivement = new FinishAchivementRequest();
            message.Request.finishAchivement.AchivementDfid = achivementDfid;
            NetClient.Instance.SendMessage(message);
        }

        private void OnFinishAchivementResponse(object sender, NetMessage message)
        {
            if (message.Response.finishAchivement == null)
                return;
            if (message.Response.finishAchivement.Result == Result.Failed)
                UIManager.Instance.Show<UITips>().SetContent(message.Response.finishAchivement.Errormsg);
            else
            {
                // The finish reply carries a single record, so it is wrapped in a one-element list
                // to reuse the same list-based update as the update reply.
                List<NAchivementInfo> nAchivementInfos = new List<NAchivementInfo>();
                nAchivementInfos.Add(message.Response.finishAchivement.NAchivementInfo);
                AchivementManager.Instance.UpdateNAchivementInfos(nAchivementInfos);
            }
        }


        private void OnUpdateAchivementResponse(object sender, NetMessage message)
        {
            if (message.Response.updateAchivement == null)
                return;
            if (message.Response.updateAchivement.Result == Result.Failed)
                UIManager.Instance.Show<UITips>().SetContent(message.Response.updateAchivement.Errormsg);
            else
            {

                AchivementManager.Instance.UpdateNAchivementInfos(message.Response.updateAchivement.NAchivementInfoes);
            }
        }
    }
}
