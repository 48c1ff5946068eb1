/*
 * Routes server status pushes to handlers by status type. The constructor subscribes to
 * StatusNotify messages, and each message may carry several statuses. Each status goes to the
 * handlers registered for its type, and a type with no handler is dropped.
 */
using SkillBridge.Message;
using System.Collections.Generic;
using UnityEngine;

namespace HotFix_Project.Services
{
    public class StatusService : Singleton<StatusService>
    {
        public delegate bool StatusNotifyHandler(NStatue status);

        Dictionary<StatusType, StatusNotifyHandler> eventMap = new Dictionary<StatusType, StatusNotifyHandler>();

        /// <summary>
        /// One set covers all types, so a handler already registered for one type is skipped when
        /// registered for another.
        /// </summary>
        HashSet<StatusNotifyHandler> handlers = new HashSet<StatusNotifyHandler>();

        public StatusService()
        {
            Network.MessageDistributer<object>.Instance.Subscribe(typeof(StatusNotify).Name, OnStatusNotify);
        }
        public void Init()
        {
            Debug.Log("StatusService.Init()");
        }
        public void RegisterStatusNotify(StatusType function,StatusNotifyHandler action )
        {
            if (handlers.Contains(action))
                return;

            if(!eventMap.ContainsKey(function))
                eventMap[function] = action;
            else
                eventMap[function] +=action;
            handlers.Add(action);
        }
        private void OnStatusNotify(object sender, NetMessage message)
        {
            if (message.Response.statusNotify == null)
                return;
            foreach (var status in message.Response.statusNotify.Status)
            {
                Notify(status);
            }
        }
        private void Notify(NStatue status)
        {
            Debug.LogFormat("StatusService::Notify()");
            if (eventMap.TryGetValue(status.Type, out StatusNotifyHandler handler))
            {
                // A multicast call returns only the last handler's bool, and it is ignored here.
                handler(status);
            }
        }
    }
}
