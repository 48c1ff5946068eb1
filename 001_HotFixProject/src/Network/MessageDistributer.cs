using System;
using System.Collections.Generic;
using HotFix_Project;
using SkillBridge.Message;
using UnityEngine;

namespace Network
{
    /// <summary>
    /// 消息事件处理器
    /// 按消息类型名订阅网络消息
    /// 
    /// Handlers are kept per type name in subscription order; every handler receives the whole
    /// package and checks for its own property itself.
    /// </summary>
    public class MessageDistributer<T> : Singleton<MessageDistributer<T>>
    {
        public delegate void MessageHandler(T sender, NetMessage message);

        private readonly Dictionary<string, List<MessageHandler>> handlers = new Dictionary<string, List<MessageHandler>>();

        /// <summary>
        /// 订阅消息，messageName 为消息类型名（typeof(X).Name）
        /// </summary>
        public void Subscribe(string messageName, MessageHandler handler)
        {
            if (!handlers.TryGetValue(messageName, out var list))
                handlers[messageName] = list = new List<MessageHandler>();
            list.Add(handler);
        }

        /// <summary>
        /// 触发事件
        /// A handler that throws is logged and the next subscriber still runs.
        /// </summary>
        public void RaiseEvent(T sender, NetMessage package, string typeName)
        {
            if (!handlers.TryGetValue(typeName, out var list))
                return;
            //复制一份，处理函数里订阅也不影响本次遍历
            foreach (var handler in list.ToArray())
            {
                try
                {
                    handler(sender, package);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
