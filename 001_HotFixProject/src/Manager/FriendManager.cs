/*
 * Holds the friend list received from the server and tells the UI when it changes. Init and
 * UpdateNFriendInfos both keep the passed list object itself rather than a copy, and only
 * UpdateNFriendInfos raises OnFriendRefresh. GetNewestNFriendInfos only sends a request through
 * FriendService.
 */
using SkillBridge.Message;
using System;
using System.Collections.Generic;
using HotFix_Project.Services;

namespace HotFix_Project.Manager
{
    public class FriendManager : Singleton<FriendManager>
    {
        /// <summary>
        /// 存放获取到的好友信息
        /// </summary>
        public List<NFriendInfo> NFriendInfos=new List<NFriendInfo>();
        /// <summary>
        /// 刷新好友消息的委托
        /// </summary>
        public Action OnFriendRefresh;

        public void Init(List<NFriendInfo> nFriendInfos)
        {
            NFriendInfos = nFriendInfos;
        }
        /// <summary>
        /// 请求获取最新的好友列表
        /// </summary>
        public void GetNewestNFriendInfos()
        {
            // The stored list changes only once UpdateNFriendInfos is called.
            FriendService.Instance.SendFriendListRequest();
        }

        /// <summary>
        /// 更新好友申请信息,在服务端接收返回信息
        /// </summary>
        /// <param name="nFriendInfos"></param>
        public void UpdateNFriendInfos(List<NFriendInfo> nFriendInfos)
        {
            NFriendInfos = nFriendInfos;
            if (OnFriendRefresh != null)
            {
                OnFriendRefresh();
            }
        }
    }
}
