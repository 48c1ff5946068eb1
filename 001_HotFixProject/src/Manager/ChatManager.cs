/*
 * Keeps chat history in seven lists, one for each LocalChannel, and tracks which channel is
 * displayed and which one is used for sending. Incoming batches go through AddMessage, which
 * copies each batch into every list whose ChannelFilter entry covers the message's channel, trims
 * full lists at 200 and raises the UI events. Sending maps the local send channel to a ChatChannel
 * and passes the private target only when both its id and its name are set. LocalChannel values
 * are used directly as indexes, so the enum order, ChannelFilter and Messages must line up index
 * for index.
 */
using SkillBridge.Message;
using System;
using System.Collections.Generic;
using HotFix_Project.Services;
using HotFix_Project.Utils;
using UnityEngine;

namespace HotFix_Project.Manager
{
    public class ChatManager:Singleton<ChatManager>
    {
        //本地发送消息颜色使用
        public enum LocalChannel
        {
            /// <summary>
            /// These values index both ChannelFilter and Messages, so reordering or inserting
            /// entries changes which list each channel reads.
            /// </summary>
            All,
            Local,
            World,
            Team,
            Guild,
            Private,
            System,
        }

        //对应服务器设置的不同颜色的枚举
        ChatChannel[] ChannelFilter = new ChatChannel[]
        {
            ChatChannel.World | ChatChannel.Local | ChatChannel.Team | ChatChannel.Private | ChatChannel.System | ChatChannel.Guild ,
            ChatChannel.Local | ChatChannel.System                                                                                  ,
            ChatChannel.World | ChatChannel.System                                                                                  ,
            ChatChannel.Team | ChatChannel.System                                                                      ,
            ChatChannel.Guild | ChatChannel.System                                                                     ,
            ChatChannel.Private | ChatChannel.System                                                                       ,
            ChatChannel.System
        };
        /// <summary>
        /// 各个本地频道的消息
        /// </summary>
        public List<ChatMessage>[] Messages = new List<ChatMessage>[]
        {
            new List<ChatMessage>(), new List<ChatMessage>(), new List<ChatMessage>(), new List<ChatMessage>(), new List<ChatMessage>(), new List<ChatMessage>(), new List<ChatMessage>()
        };
        /// <summary>
        /// Selects the Messages list that GetCurrentChatMessages reads.
        /// </summary>
        public LocalChannel displayChannel = LocalChannel.All;
        public LocalChannel sendChannel;

        public Action OnHaveNewPrivateChatMessage;
        public Action OnPrivateChat;
        public Action UnPrivateChat;
        public Action OnHaveNewMessage;

        /// <summary>
        /// 监听的人Id 这两个是本地私聊时存储的
        /// </summary>
        public string PrivateID;
        public string PrivateName = "";

        /// <summary>
        /// 发送消息管道 方法枚举类型
        /// </summary>
        public ChatChannel SendChannel
        {
            get
            {
                // All and System have no send channel of their own, and both end up as Local.
                switch (sendChannel)
                {
                    case LocalChannel.All:
                    case LocalChannel.Local:
                        return ChatChannel.Local;
                    case LocalChannel.World:
                        return ChatChannel.World;
                    case LocalChannel.Team:
                        return ChatChannel.Team;
                    case LocalChannel.Guild:
                        return ChatChannel.Guild;
                    case LocalChannel.Private:
                        return ChatChannel.Private;
                }
                return ChatChannel.Local;
            }
        }

        //本地：打开或收起聊天窗口时，更新聊天窗口
        public Action OnChat { get; internal set; }

        public void Init()
        {
            Debug.Log("ChatManager.Init()");
            // The lists are cleared, not replaced, so references handed out earlier still point at
            // the same lists.
            foreach (var messages in Messages) messages.Clear();        //在给出情况下清楚消息
        }
        /// <summary>
        /// 发送消息
        /// </summary>
        /// <param name="content"></param>
        internal void SendChat(string content)
        {
            //当聊天频道设置为私聊且私聊条件完备时 调用不同消息发送方式（就简单判断了一下这样子）
            if (SendChannel == ChatChannel.Private && !String.IsNullOrEmpty(PrivateID) && !String.IsNullOrEmpty(PrivateName))
                ChatService.Instance.SendChat(SendChannel, content, PrivateID, PrivateName);
            else
                ChatService.Instance.SendChat(SendChannel, content, null, null);
        }
        /// <summary>
        /// 设置显示消息的频道
        /// </summary>
        /// <param name="channel"></param>
        public void SetDisplayChannel(LocalChannel channel)
        {
            displayChannel = channel;
        }

        /// <summary>
        /// 设置发送消息的频道
        /// </summary>
        public bool SetSendChannel(LocalChannel channel)
        {
            // The private-chat events fire before sendChannel changes, and the method returns true
            // for every channel.
            if (channel == LocalChannel.Private)
            {
                OnPrivateChat?.Invoke();
            }
            else
            {
                UnPrivateChat?.Invoke();
            }
            sendChannel = channel;
            Debug.LogFormat("设置聊天通道 Channel:{0}", sendChannel);
            return true;
        }
        /// <summary>
        /// 以指定对象开始私聊，切换到私聊频道
        /// </summary>
        /// <param name="targetUserId"></param>
        /// <param name="targetCharacterName"></param>
        internal void StartPrivateChat(string targetUserId, string targetCharacterName)
        {
            // Sets the target and the send channel directly without raising OnPrivateChat;
            // listeners hear of the change only through OnChat.
            PrivateID = targetUserId;
            PrivateName = targetCharacterName;
            sendChannel = LocalChannel.Private;
            OnChat?.Invoke();
        }
        /// <summary>
        /// 开始私聊
        /// </summary>
        /// <param name="targetUserId"></param>
        public void StartPrivateChat(string targetUserId)
        {
            // Only the id is sent to ChatService. The local target is set only when the
            // two-argument overload or SetPrivateChatTarget is called.
            ChatService.Instance.StartPrivateChat(targetUserId);
        }

        /// <summary>
        /// Changes the private target without changing sendChannel.
        /// </summary>
        public void SetPrivateChatTarget(string targetUserId, string targetCharacterName)
        {
            PrivateID = targetUserId;
            PrivateName = targetCharacterName;
            OnPrivateChat?.Invoke();
        }

        public void AddMessage(ChatChannel channel, List<ChatMessage> messages)
        {
            // A batch goes into every list whose filter contains all the bits of its channel.
            // Example: a Team message goes into the All and Team lists, and a System message goes
            // into all seven, because each filter includes System.
            for (int i = 0; i < ChannelFilter.Length; i++)
            {
                if ((ChannelFilter[i] & channel) == channel)//判断是否为对应范围的消息，符合的话就加上200条的限制
                {
                    // Once a list holds 200 or more, as many of the oldest messages as the batch
                    // brings are dropped first. A list at 200 that receives 3 stays at 200.
                    if (Messages[i].Count >= 200)
                    {
                        Messages[i].RemoveRange(0, messages.Count);
                    }
                    Messages[i].AddRange(messages);
                }
            }
            // Events fire only for a non-empty batch. The private-message notice also fires for
            // System messages.
            if (messages.Count > 0)
            {
                OnChat?.Invoke();
                OnHaveNewMessage?.Invoke();
                if (OnHaveNewPrivateChatMessage != null && (channel == ChatChannel.Private || channel == ChatChannel.System))
                    OnHaveNewPrivateChatMessage();
            }
        }


        public void AddSystemMessage(string message, string toId)
        {
            List<ChatMessage> messages = new List<ChatMessage>();
            // Builds one message with channel System, sender name 系统, the given recipient and the
            // current TimeUtil.timestamp cast to long.
            messages.Add(new ChatMessage() { Channel = ChatChannel.System,
                Message = message, FromName = "系统",ToId=toId, Time=(long)TimeUtil.timestamp});
            AddMessage(ChatChannel.System, messages);
        }
        /// <summary>
    /// 获取聊天信息
    /// </summary>
    /// <param name="takeCount"></param>
    /// <returns></returns>
        public List<ChatMessage> GetCurrentChatMessages(int takeCount = 20)
        {
            // Example: 30 messages and takeCount 20 give beginpos 10, so the last 20 are returned.
            int beginpos = Messages[(int)displayChannel].Count - takeCount;
            beginpos = beginpos < 0 ? 0 : beginpos;
            // The count always reaches the last message.
            int count = Messages[(int)displayChannel].Count - beginpos;
            return Messages[(int)displayChannel].GetRange(beginpos, count);
        }
        /// <summary>
        /// 获取私聊消息
        /// </summary>
        /// <returns></returns>
        public List<ChatMessage> GetPrivateChatMessages()
        {
            // Returns the live list, not a copy, so later AddMessage calls show up in it.
            return Messages[(int)LocalChannel.Private];
        }
        /// <summary>
        /// 获取系统信息
        /// </summary>
        /// <returns></returns>
        public List<ChatMessage> GetSystemChatMessages()
        {
            return Messages[(int)LocalChannel.System];
        }
    }
}
