/*
 * Handles mailbox actions. SendEmailActionRequest sends a DELETE or READ action with an optional
 * mail id, and the one subscribed handler applies the server's answer. The handler shows any error
 * text, then removes mails through EMailManager on DELETE, or refreshes mails and the changed
 * items on READ. The subscription is made in the constructor, and Init only logs.
 */
using HotFix_Project.Manager;
using HotFix_Project.UI;
using Network;
using SkillBridge.Message;
using System;
using UnityEngine;

namespace HotFix_Project.Services
{
    public class EmailService : Singleton<EmailService>
    {
        public EmailService()
        {
            MessageDistributer<object>.Instance.Subscribe(typeof(EmailActionResponse).Name, OnEmailActionResponse);
        }

        public void Init()
        {
            Debug.Log("EmailService.Init()");
        }

        private void OnEmailActionResponse(object sender, NetMessage message)
        {
            if (message.Response.emailAction == null)
                return;

            Debug.LogFormat("OnEmailActionResponse");
            EmailActionResponse response = message.Response.emailAction;
            // Showing an error message does not stop processing, so the action branches below
            // still run with whatever lists the reply carries.
            if (!string.IsNullOrEmpty(response.Errormsg))
            {
                UIManager.Instance.Show<UITips>().SetContent(response.Errormsg, 1.2f);
            }
            if (response.Action == EmailAction.DELETE)//清空/删除邮箱
            {
                EMailManager.Instance.DeleteEmails(response.NEmailInfos);
            }else if (response.Action == EmailAction.READ)//阅读/领取附件
            {
                // A READ reply updates two stores from one message: the mails in EMailManager and
                // the items from UpdateNItemInfos in ItemManager.
                EMailManager.Instance.UpdateAllEmails(response.NEmailInfos);
                ItemManager.Instance.UpdateItems(response.UpdateNItemInfos);
            }
        }

        /// <summary>
        /// 发送邮件操作请求
        /// </summary>
        /// <param name="emailDfid">定义ID 为空的时候则是清空邮箱包括所有附件 不为空则是阅读此邮件</param>
        public void SendEmailActionRequest(EmailAction action, string emailDfid = null)
        {
            Debug.LogFormat("EmailService::SendEmailActionRequest  action:{0} emailDfid:{1}",action,emailDfid); 
            NetMessage message = new NetMessage();
            message.Request = new NetMessageRequest();
            message.Request.emailAction = new EmailActionRequest();
            message.Request.emailAction.Action = action;
            message.Request.emailAction.EmailDfid = emailDfid;
            NetClient.Instance.SendMessage(message);
        }
    }
}
