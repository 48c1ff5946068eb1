/*
 * Sends chat and private-chat requests to the server and routes the server's answers into
 * ChatManager. Outgoing messages are built as NetMessage requests stamped with the current
 * character as sender and handed to NetClient. Incoming ChatResponse and StartPrivateChatResponse
 * messages reach the two handlers through MessageDistributer subscriptions. Those subscriptions
 * are made when the object is constructed, so they do not depend on Init having been called.
 */
using HotFix_Project.Manager;
using HotFix_Project.Model;
using Network;
using SkillBridge.Message;
using System;
using System.Linq;
using UnityEngine;

namespace HotFix_Project.Services
{
    class ChatService : Singleton<ChatService>
    {
        public void Init()
        {
            Debug.Log("ChatService.Init()");
            // Init only logs and initializes ChatManager; it does no subscribing of its own.
            ChatManager.Instance.Init();
        }
        public ChatService()
        {
            // Handlers are keyed by the response type's class name, so the same name is the key
            // the distributer uses to find OnChat.
            MessageDistributer<object>.Instance.Subscribe(typeof(ChatResponse).Name, OnChat);
            MessageDistributer<object>.Instance.Subscribe(typeof(StartPrivateChatResponse).Name, OnStartPrivateChatResponse);

        }

        internal void SendChat(ChatChannel channel, string content, string toId, string toName)
        {
            Debug.LogFormat("ChatService::SendChat {0} {1} {2} {3}", channel,  content, toId, toName);
            NetMessage message = new NetMessage();
            message.Request = new NetMessageRequest();
            message.Request.Chat = new ChatRequest();
            message.Request.Chat.Message = new ChatMessage();
            message.Request.Chat.Message.Channel = channel;
            // Sender id and name come from User.Instance.currentNCharacterInfo, so a current
            // character has to be set before any chat is sent.
            message.Request.Chat.Message.FromId = User.Instance.currentNCharacterInfo.characterId;
            message.Request.Chat.Message.FromName = User.Instance.currentNCharacterInfo.Name;
            // toId and toName are copied as given; for non-private channels they are passed
            // through unchanged.
            message.Request.Chat.Message.ToId = toId;
            message.Request.Chat.Message.ToName = toName;
            message.Request.Chat.Message.Message = content;
            NetClient.Instance.SendMessage(message);
        }

        private void OnChat(object sender, NetMessage message)
        {
            ChatResponse response = message?.Response?.Chat;
            if (response == null)
            {
                return;
            }

            // A failed response adds only the error note and skips every message list in it.
            if (response.Result == Result.Failed)
            {
                // On failure the system note is tied to the first private message's recipient, or
                // to no one when the failed message was not private.
                ChatManager.Instance.AddSystemMessage(response.Errormsg, response.privateMessages.FirstOrDefault()?.ToId);
            }
            else
            {
                // One response can carry messages for several channels; each list is handed to
                // ChatManager under its own channel, in the fixed order local, world, system,
                // private, team, guild.
                ChatManager.Instance.AddMessage(ChatChannel.Local, response.localMessages);
                ChatManager.Instance.AddMessage(ChatChannel.World, response.worldMessages);
                ChatManager.Instance.AddMessage(ChatChannel.System, response.systemMessages);
                ChatManager.Instance.AddMessage(ChatChannel.Private, response.privateMessages);
                ChatManager.Instance.AddMessage(ChatChannel.Team, response.teamMessages);
                ChatManager.Instance.AddMessage(ChatChannel.Guild, response.guildMessages);
            }
            
        }

        public void StartPrivateChat(string targetUserId)
        {
            Debug.LogFormat("ChatService::StartPrivateChat {0} ", targetUserId);
            NetMessage message = new NetMessage();
            message.Request = new NetMessageRequest();
            message.Request.StartPrivateChat = new StartPrivateChatRequest();
            message.Request.StartPrivateChat.chatTargetUserId = targetUserId;
            NetClient.Instance.SendMessage(message);
        }

        private void OnStartPrivateChatResponse(object sender, NetMessage message)
        {
            // The reply names the chat target by user id and character name, and ChatManager
            // stores both as the current private chat target.
            var response = message.Response.StartPrivateChat;
            ChatManager.Instance.SetPrivateChatTarget(response.chatTargetUserId, response.chatTargetCharacterName);
        }


    }
}
