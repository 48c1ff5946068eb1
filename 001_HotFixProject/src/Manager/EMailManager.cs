/*
 * Mirrors the player's mail as a dictionary keyed by EmailDfid. Init loads the first list and
 * registers OnEmailStatusNotify with StatusService for Email status changes. Bulk updates and
 * deletes come through UpdateAllEmails and DeleteEmails. Writes use the indexer, so a repeated id
 * replaces the stored mail. OnEMailUpdate fires after each non-empty change, and OnHaveNewEmail
 * fires only for added mail.
 */
using SkillBridge.Message;
using System;
using System.Collections.Generic;
using HotFix_Project.Services;

namespace HotFix_Project.Manager
{
    public class EMailManager : Singleton<EMailManager>
    {
        public Dictionary<string, NEmailInfo> EMails = new Dictionary<string, NEmailInfo>();

        public delegate void VoidDelegate();

        public event VoidDelegate OnEMailUpdate;
        public event VoidDelegate OnHaveNewEmail;

        public void Init(List<NEmailInfo> nEmailInfos)
        {
            EMails.Clear();

            foreach (var info in nEmailInfos)
                EMails[info.EmailDfid] = info;
            StatusService.Instance.RegisterStatusNotify(StatusType.Email, OnEmailStatusNotify);
        }

        public void UpdateAllEmails(List<NEmailInfo> nEmailInfos)
        {
            // An empty list returns early without raising OnEMailUpdate.
            if (nEmailInfos.Count <= 0)
                return;
            foreach (var e in nEmailInfos)
                EMails[e.EmailDfid] = e;
            if (OnEMailUpdate != null)
                OnEMailUpdate();
        }

        public void DeleteEmails(List<NEmailInfo> nEmailInfos)
        {
            if (nEmailInfos.Count <= 0)
                return;
            foreach (var e in nEmailInfos)
            {
                EMails.Remove(e.EmailDfid);
            }
            if (OnEMailUpdate != null)
                OnEMailUpdate();
        }

        private bool OnEmailStatusNotify(NStatue status)
        {
            // Add also raises OnHaveNewEmail before the shared OnEMailUpdate. Every status,
            // including one with some other action, ends by raising OnEMailUpdate and returning
            // true.
            if (status.Action == StatusAction.Add)
            {
                EMails[status.NEmailInfo.EmailDfid] = status.NEmailInfo;
                if (OnHaveNewEmail != null)
                    OnHaveNewEmail();
            }

            if (status.Action == StatusAction.Update)
            {
                EMails[status.NEmailInfo.EmailDfid] = status.NEmailInfo;
            }
            else if (status.Action == StatusAction.Delete)
            {
                EMails.Remove(status.NEmailInfo.EmailDfid);
            }

            if (OnEMailUpdate != null)
                OnEMailUpdate();
            return true;
        }
        public bool HaveUnReadEMail()
        {
            // Returns true if any mail is unread, or has been read but still lists attached items.
            // An empty mailbox gives false.
            foreach (var email in EMails.Values)
            {
                //存在未读邮件
                if (email.EmailStatus == EmailStatus.Unread)
                    return true;
                //存在物品且未领取
                if (email.Content.EmailItemInfos != null && email.Content.EmailItemInfos.Count > 0 && email.EmailStatus == EmailStatus.Readed)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
