/*
 * Sends quest requests to the server and handles its answers. The requests cover accepting,
 * submitting, abandoning, talking to an NPC for a quest and the request the summary calls
 * refreshing daily or weekly tasks. Each Send method builds a NetMessage with a single request
 * field and hands it to NetClient. Each answer is delivered to its handler through a
 * MessageDistributer subscription made in the constructor. The handlers return early when their
 * response field is absent. Only the submit and deal handlers show UI. The accept, abandon and
 * NPC-talk handlers only log, writing an error-level log on failure.
 */
using HotFix_Project.Manager;
using HotFix_Project.Model;
using HotFix_Project.UI;
using Network;
using SkillBridge.Message;
using UnityEngine;

namespace HotFix_Project.Services
{
    public class TaskService : Singleton<TaskService>
    {
        /// <summary>
        /// Subscriptions are made at construction, so the five handlers exist whether or not Init
        /// is called.
        /// </summary>
        public TaskService()
        {
            MessageDistributer<object>.Instance.Subscribe(typeof(TaskAcceptResponse).Name, OnTaskAcceptResponse);
            MessageDistributer<object>.Instance.Subscribe(typeof(TaskSubmitResponse).Name, OnTaskSubmitResponse);
            MessageDistributer<object>.Instance.Subscribe(typeof(TaskAbandonResponse).Name, OnTaskAbandonResponse);
            MessageDistributer<object>.Instance.Subscribe(typeof(TaskTalkNPCResponse).Name, OnTaskTalkNPCResponse);
            MessageDistributer<object>.Instance.Subscribe(typeof(TaskDealResponse).Name, OnTaskDealResponse);
        }

        public void Init()
        {
            // Init only logs; it sets up no state.
            Debug.Log("TaskService.Init()");
        }

        /// <summary>
        /// 发送 刷新日常/周常 请求
        /// </summary>
        public void SendDealTaskRequest(string taskDfid)
        {
            NetMessage message = new NetMessage();
            message.Request = new NetMessageRequest();
            message.Request.taskDeal = new TaskDealRequest();
            message.Request.taskDeal.TaskDfid = taskDfid;
            
            NetClient.Instance.SendMessage(message);
        }

        private void OnTaskDealResponse(object sender,NetMessage message)
        {
            if(message.Response.taskDeal == null)return;
            var response = message.Response.taskDeal;
            // A successful deal triggers nothing extra here, so any task list change must arrive
            // through other messages.
            if(response.Result ==Result.Success)
            {
            }

            // Any non-empty error text is shown as a tip whatever the result, so a success that
            // carries text is also displayed.
            if (string.IsNullOrEmpty(response.Errormsg) == false)
            {
                UIManager.Instance.Show<UITips>().SetContent(response.Errormsg);
            }
        }


        /// <summary>
        /// 发送提交任务的网络消息
        /// </summary>
        /// <param name="taskDfid"></param>
        public void SendQuestSubmit(string taskDfid)
        {
            Debug.LogFormat("TaskService.SendQuestSubmit() {0}",  taskDfid);
            NetMessage message = new NetMessage();
            message.Request = new NetMessageRequest();
            message.Request.taskSubmit = new TaskSubmitRequest();
            message.Request.taskSubmit.TaskDfid = taskDfid;
            NetClient.Instance.SendMessage(message);
        }

        private void OnTaskSubmitResponse(object sender, NetMessage message)
        {
            if (message.Response.taskSubmit == null)
            {
                return;
            }
            var response = message.Response.taskSubmit;
            Debug.LogFormat("OnTaskSubmitResponse:{0},ERR:{1}", response.Result, response.Errormsg);
            if (response.Result == Result.Success)
            {
                // On success with award items, those items go to the UITask window obtained with
                // GetUI rather than Show, so that window is expected to be open already.
                if (response.AwardItemInfos.Count > 0)
                {
                    UIManager.Instance.GetUI<UITask>().ShowAwardItems(response.AwardItemInfos);
                }
                else
                {
                    // On success without award items, the server's Errormsg text is shown as the
                    // tip.
                    UIManager.Instance.Show<UITips>().SetContent(response.Errormsg);
                }
               
            }
            else
            {
                Debug.LogErrorFormat("任务提交失败 {0}", response.Errormsg);
            }
        }


        /// <summary>
        /// 发送接受任务的网络消息
        /// </summary>
        /// <param name="task"></param>
        public void SendQuestAccept(Task task)
        {
            Debug.LogFormat("TaskService.SendQuestAccept() {0}", task.TaskDefine.ID);
            NetMessage message = new NetMessage();
            message.Request = new NetMessageRequest();
            message.Request.taskAccept = new TaskAcceptRequest();
            // Accepting sends the task's define ID. Abandoning and submitting send the instance
            // TaskDfid instead.
            message.Request.taskAccept.TaskDefineId = task.TaskDefine.ID;
            NetClient.Instance.SendMessage(message);
        }

        private void OnTaskAcceptResponse(object sender, NetMessage message)
        {
            if (message.Response.taskAccept == null)
            {
                return;
            }
            var response = message.Response.taskAccept;
            Debug.LogFormat("OnTaskAcceptResponse:{0},ERR:{1}", response.Result, response.Errormsg);
            // A successful accept causes no client-side change here; only failures are reported,
            // and only to the log.
            if (response.Result == Result.Success)
            {

            }
            else
            {
                Debug.LogErrorFormat("任务接受失败 {0}", response.Errormsg);
            }
        }



        /// <summary>
        /// 发送放弃任务的网络消息
        /// </summary>
        /// <param name="task"></param>
        public void SendQuestAbandon(Task task)
        {
            Debug.LogFormat("TaskService.SendQuestAbandon() {0}", task.TaskDefine.ID);
            NetMessage message = new NetMessage();
            message.Request = new NetMessageRequest();
            message.Request.taskAbandon = new TaskAbandonRequest();
            // The abandon request uses NTaskInfo.TaskDfid, so it needs a task that already has
            // instance info from the server.
            message.Request.taskAbandon.TaskDfid = task.NTaskInfo.TaskDfid;
            NetClient.Instance.SendMessage(message);
        }

        private void OnTaskAbandonResponse(object sender, NetMessage message)
        {
            if (message.Response.taskAbandon == null)
            {
                return;
            }
            var response = message.Response.taskAbandon;
            Debug.LogFormat("OnTaskAbandonResponse:{0},ERR:{1}", response.Result, response.Errormsg);
            if (response.Result == Result.Success)
            {

            }
            else
            {
                Debug.LogErrorFormat("任务放弃失败 {0}", response.Errormsg);
            }
        }



        /// <summary>
        /// 发送任务对话npc的网络消息
        /// </summary>

        public void SendTaskTalkNpc(string taskDfid,int npcDefineId)
        {
            Debug.LogFormat("TaskService.SendTaskTalkNpc() taskId:{0} npcDefineId:{1} ", taskDfid, npcDefineId);
            NetMessage message = new NetMessage();
            message.Request = new NetMessageRequest();
            message.Request.TaskTalkNPC = new TaskTalkNPCRequest();
            message.Request.TaskTalkNPC.TaskDfid = taskDfid;
            message.Request.TaskTalkNPC.NpcDefineId = npcDefineId;
            NetClient.Instance.SendMessage(message);
        }

        private void OnTaskTalkNPCResponse(object sender, NetMessage message)
        {
            if (message.Response.TaskTalkNPC == null)
            {
                return;
            }
            var response = message.Response.TaskTalkNPC;
            Debug.LogFormat("OnTaskTalkNPCResponse:{0},ERR:{1}", response.Result, response.Errormsg);
            // NPC-talk results are only logged; success and failure show nothing to the player.
            if (response.Result == Result.Success)
            {

            }
            else
            {
                Debug.LogErrorFormat("任务对话失败 {0}", response.Errormsg);
            }
        }
    }
}
