/*
 * Runs friend requests and the friend list through the server. SendFriendAddRequest sends a
 * request that names the target's id. An incoming FriendAddRequest is handled in
 * OnFriendAddRequest, which shows a confirm box and sends back a FriendAddResponse wrapping the
 * original request with Success or Failed. The requesting side gets OnFriendAddResponse and shows
 * a tip for the outcome. SendFriendListRequest asks for the list, and OnFriendListResponse hands
 * it to FriendManager.
 */
using HotFix_Project.Manager;
using HotFix_Project.UI;
using Network;
using SkillBridge.Message;
using System;
using UnityEngine;

namespace HotFix_Project.Services
{
    public class FriendService : Singleton<FriendService>
    {
        public FriendService()
        {
            // An incoming friend request is subscribed under the FriendAddRequest type name but
            // read from message.Response.friendAddReq, so it is handled like a server push rather
            // than as an answer to a request from this client.
            MessageDistributer<object>.Instance.Subscribe(typeof(FriendAddRequest).Name, OnFriendAddRequest);
            MessageDistributer<object>.Instance.Subscribe(typeof(FriendAddResponse).Name, OnFriendAddResponse);
            MessageDistributer<object>.Instance.Subscribe(typeof(FriendListResponse).Name, OnFriendListResponse);
        }

        public void Init()
        {
            Debug.Log("FriendService.Init()");
        }

        #region 添加好友 FriendAddRequest
        /// <summary>
        /// 发送添加好友请求
        /// </summary>
        /// <param name="targetUserDfid"></param>
        public void SendFriendAddRequest(string targetUserDfid)
        {
            NetMessage message = new NetMessage();
            message.Request = new NetMessageRequest();
            message.Request.friendAddReq = new FriendAddRequest();
            message.Request.friendAddReq.ToId = targetUserDfid;
            NetClient.Instance.SendMessage(message);
        }

        /// <summary>
        /// 收到好友请求
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="message"></param>
        private void OnFriendAddRequest(object sender, NetMessage message)
        {
            // Both button callbacks capture the request object and echo it back unchanged in the
            // reply's Request field.
            FriendAddRequest request = message.Response.friendAddReq;
            UIManager.Instance.Show<UIMessageBox>().SetMessageBox("好友申请", request.FromName + "想与您成为好友", MessageBoxType.Confirm, "同意", () =>
            {
                NetMessage reply = new NetMessage();
                // The answer is built as a Response, not a Request. Both buttons send the same
                // shape and differ only in Result.
                reply.Response = new NetMessageResponse();
                reply.Response.friendAddRes = new FriendAddResponse();
                reply.Response.friendAddRes.Request = request;
                reply.Response.friendAddRes.Result = Result.Success;
                NetClient.Instance.SendMessage(reply);
            }, "拒绝", () =>
            {
                NetMessage reply = new NetMessage();
                reply.Response = new NetMessageResponse();
                reply.Response.friendAddRes = new FriendAddResponse();
                reply.Response.friendAddRes.Request = request;
                reply.Response.friendAddRes.Result = Result.Failed;
                NetClient.Instance.SendMessage(reply);
            });
        }

        /// <summary>
        /// 收到添加成功结果
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="message"></param>
        private void OnFriendAddResponse(object sender, NetMessage message)
        {
            FriendAddResponse response = message.Response.friendAddRes;
            // There are three outcomes. Success names the new friend from Request.ToName, a
            // failure with an empty Errormsg is shown as the target declining, and a failure with
            // text shows that text instead.
            if (response.Result == Result.Success)
            {
                UIManager.Instance.Show<UITips>().SetContent(response.Request.ToName + "与您成为好友", 1.2f);
            }
            else if(string.IsNullOrEmpty(response.Errormsg))
            {
                UIManager.Instance.Show<UITips>().SetContent(response.Request.ToName + "拒绝与您成为好友", 1.2f);
            }
            else
            {
                UIManager.Instance.Show<UITips>().SetContent(response.Errormsg, 1.2f);
            }
        }
        #endregion

        #region 好友列表 FriendList

        /// <summary>
        /// 发送获取好友列表请求
        /// </summary>
        public void SendFriendListRequest()
        {
            NetMessage message = new NetMessage();
            message.Request = new NetMessageRequest();
            message.Request.friendList = new FriendListRequest();
            NetClient.Instance.SendMessage(message);
        }

        /// <summary>
        /// 接受好友信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="message"></param>
        private void OnFriendListResponse(object sender, NetMessage message)
        {
            // The whole Friends list is passed to FriendManager in one call.
            FriendManager.Instance.UpdateNFriendInfos(message.Response.friendList.Friends);
        }
        #endregion
    }
}
