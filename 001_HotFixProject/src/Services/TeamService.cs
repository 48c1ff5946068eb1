/*
 * Sends team requests to the server and handles its answers: sending invites, answering received
 * invites, leaving a team, and receiving team info. Received invites arrive in the response part
 * of a message. They are shown as a confirm box whose buttons send back the original invite
 * together with an accept or refuse result. Team state is handed to TeamManager through
 * UpdateTeamInfo, either from a team info answer or cleared with null when the current character
 * leaves.
 */
using HotFix_Project.Manager;
using HotFix_Project.Model;
using HotFix_Project.UI;
using Network;
using SkillBridge.Message;
using UnityEngine;

namespace HotFix_Project.Services
{
    public class TeamService : Singleton<TeamService>
    {
        public TeamService()
        {
            // TeamInviteRequest is subscribed alongside the responses because a received invite is
            // delivered as an incoming message.
            MessageDistributer<object>.Instance.Subscribe(typeof(TeamInviteRequest).Name, OnTeamInviteRequest);
            MessageDistributer<object>.Instance.Subscribe(typeof(TeamInviteResponse).Name, OnTeamInviteResponse);
            MessageDistributer<object>.Instance.Subscribe(typeof(TeamInfoResponse).Name, OnTeamInfoResponse);
            MessageDistributer<object>.Instance.Subscribe(typeof(TeamLeaveResponse).Name, OnTeamLeaveResponse);
        }

        public void Init()
        {
            Debug.Log("TeamService::Init()");
            TeamManager.Instance.Init();
        }

        public void SendTeamInviteRequest(string targetUserId)
        {
            Debug.Log("SendTeamInviteRequest");
            NetMessage message = new NetMessage();
            message.Request = new NetMessageRequest();
            message.Request.teamInviteReq = new TeamInviteRequest();
            // The sender is identified by user id, while the shown name is the current character's
            // name.
            message.Request.teamInviteReq.FromUserId = User.Instance.userId;
            message.Request.teamInviteReq.FromName = User.Instance.currentNCharacterInfo.Name;
            message.Request.teamInviteReq.ToUserId = targetUserId;
            NetClient.Instance.SendMessage(message);
        }

        public void SendTeamInviteResponse(bool accept,TeamInviteRequest request)
        {
            
            Debug.Log("SendTeamInviteResponse");
            NetMessage message = new NetMessage();
            message.Request = new NetMessageRequest();
            message.Request.teamInviteRes = new TeamInviteResponse();
            // The reply reuses the response type as a request. Accept maps to Success with empty
            // text; refuse maps to Failed with a refusal message that the inviter sees.
            message.Request.teamInviteRes.Result = accept?Result.Success:Result.Failed;
            message.Request.teamInviteRes.Errormsg = accept ? "" : "对方拒绝了组队请求";
            // The original invite is sent back whole, so the server can match the reply to the
            // inviter and target.
            message.Request.teamInviteRes.Request = request;
            NetClient.Instance.SendMessage(message);
        }

        private void OnTeamInviteRequest(object sender, NetMessage message)
        {
            if (message.Response.teamInviteReq == null)
            {
                return ;
            }

            var request = message.Response.teamInviteReq;
            
            // Each button closure captures this invite, so several open boxes each answer their
            // own invite.
            UIManager.Instance.Show<UIMessageBox>().SetMessageBox($"[{request.FromName}]邀请你加入队伍", "组队邀请",
                MessageBoxType.Confirm, "接受", delegate
                {
                    SendTeamInviteResponse(true,request);
                }, "拒绝",delegate
                {
                    SendTeamInviteResponse(false,request);
                });
        }



        private void OnTeamInviteResponse(object sender, NetMessage message)
        {
            if (message.Response.teamInviteRes == null)
            {
                return ;
            }
            var response = message.Response.teamInviteRes;
            // On success the tip names the invite's ToName from the echoed request; on failure it
            // shows the server's text, such as the refusal sent by the invited player.
            if(response.Result == Result.Success)
                UIManager.Instance.Show<UITips>().SetContent($"[{response.Request.ToName}]加入了队伍");
            else
                UIManager.Instance.Show<UITips>().SetContent(response.Errormsg);
        }


        public void SendTeamLeaveRequest(int teamId,string leaveMemberCharacterId)
        {
            Debug.Log("SendTeamLeaveRequest");
            NetMessage message = new NetMessage();
            message.Request = new NetMessageRequest();
            message.Request.teamLeave = new TeamLeaveRequest();
            message.Request.teamLeave.TeamId = teamId;
            message.Request.teamLeave.characterId = leaveMemberCharacterId;
            NetClient.Instance.SendMessage(message);
        }

        private void OnTeamLeaveResponse(object sender, NetMessage message)
        {
            if (message.Response.teamLeave == null)
            {
                return ;
            }

            // A failed leave shows the error and changes no team state.
            if (message.Response.teamLeave.Result == Result.Failed)
            {
                UIManager.Instance.Show<UITips>().SetContent(message.Response.teamLeave.Errormsg);
            }
            else if (message.Response.teamLeave.characterId == User.Instance.currentNCharacterInfo.characterId)
            {
                UIManager.Instance.Show<UITips>().SetContent("你离开了队伍");
                TeamManager.Instance.UpdateTeamInfo(null);
            }
            else
                UIManager.Instance.Show<UITips>().SetContent($"[{message.Response.teamLeave.leaveCharacterName}]离开了队伍");
        }

        private void OnTeamInfoResponse(object sender, NetMessage message)
        {
            if (message.Response.teamInfo == null)
            {
                return ;
            }
            // The team object from the answer replaces TeamManager's state.
            TeamManager.Instance.UpdateTeamInfo(message.Response.teamInfo.Team);
            
        }
    }
}
