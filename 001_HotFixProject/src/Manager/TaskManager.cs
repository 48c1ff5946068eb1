/*
 * Holds the character's task records and answers task queries for the UI and NPC interactions.
 * Task status notifications append new tasks or replace existing records, then raise
 * OnRefreshTaskUI followed by OnTaskUpdate. Visibility walks every task definition in DataManager
 * and checks each prerequisite against these records, while the NPC lookups map each held record
 * back to its definition.
 */
using HotFix_Project.Model;
using HotFix_Project.Services;
using HotFix_Project.UI;
using SkillBridge.Message;
using System;
using System.Collections.Generic;
using System.Linq;

namespace HotFix_Project.Manager
{
    public class TaskManager:Singleton<TaskManager>
    {
        public List<NTaskInfo> NTaskInfos;
        public Action OnRefreshTaskUI;
        public Action OnTaskUpdate;

        public void Init(List<NTaskInfo> nTaskInfos)
        {
            // The list reference is stored, not copied, so later additions also show in the
            // caller's list.
            NTaskInfos = nTaskInfos;

            StatusService.Instance.RegisterStatusNotify(StatusType.Task, OnTaskNotify);
        }

        bool OnTaskNotify(NStatue status)
        {
            //新任务
            if(status.Action==StatusAction.Add)
            {
                NTaskInfos.Add(status.NTaskInfo);
            }else if(status.Action==StatusAction.Update)
            {
                // Replaces the whole record at the position of the matching TaskDfid; the task is
                // expected to be in the list already.
                var info = NTaskInfos.Where(e => e.TaskDfid == status.NTaskInfo.TaskDfid).FirstOrDefault();
                var index= NTaskInfos.IndexOf(info);
                NTaskInfos[index] = status.NTaskInfo;
                // A Completed status tells the main UI to react through OnTaskCompleted.
                if (NTaskInfos[index].Status == TaskStatus.Completed)
                {
                    //任务完成通知跳转
                    HotFix_Project.UI.UIManager.Instance.GetUI<UIMain>().OnTaskCompleted();
                }
            }
            //刷新UI
            if (OnRefreshTaskUI != null)
            {
                OnRefreshTaskUI();
            }

            if (OnTaskUpdate != null) 
            {
                OnTaskUpdate();
            }
            return true;
        }

        /// <summary>
        /// 获取已完成的任务列表
        /// </summary>
        /// <returns></returns>
        public List<NTaskInfo> GetFinishTasks()
        {
            return NTaskInfos.Where(e => e.Status == TaskStatus.Finished).ToList();
        }

        public NTaskInfo GetNTaskInfoByDefineId(int taskDefineId)
        {
            return NTaskInfos.Where(e => e.TaskDefineId == taskDefineId).FirstOrDefault();
        }

        public List<int> GetVisibleTaskDefineIds()
        {
            List<int> visibleTaskDefineIds = new List<int>();
            // A definition with AllPreTaskId 0 has no prerequisite and is always visible.
            // Otherwise it shows only once a record of that prerequisite has status Finished; for
            // example, a definition with prerequisite 5 appears only after task 5's record reads
            // Finished.
            foreach(var taskDefine in DataManager.Instance.NewTaskDenfine.Values)
            {
                //看有没有上置任务
                if(taskDefine.AllPreTaskId == 0)
                {
                    visibleTaskDefineIds.Add(taskDefine.ID);
                    continue;
                }

                var preTaskInfo = NTaskInfos.Where(e =>
                      e.TaskDefineId == taskDefine.AllPreTaskId && e.Status == TaskStatus.Finished
                    ).FirstOrDefault();
                if (preTaskInfo != null)
                {
                    visibleTaskDefineIds.Add(taskDefine.ID);
                }
            }
            return visibleTaskDefineIds;
        }

        internal NewTaskDenfine GetNpcDialogTask(int npcId)
        {
            foreach(var taskInfo in NTaskInfos)
            {
                // Every held record needs a definition in DataManager, as the dictionary indexer
                // throws otherwise. The first in-progress dialog task targeting this NPC wins, or
                // null if none matches.
                NewTaskDenfine taskDenfine=DataManager.Instance.NewTaskDenfine[taskInfo.TaskDefineId];
                if(taskDenfine.TaskConditionType== TaskConditionType.DialogNpc &&
                    taskDenfine.TaskTargetID==npcId &&
                    taskInfo.Status==TaskStatus.InProgress)
                {
                    return taskDenfine;
                }
            }
            return null;
        }

        /// <summary>
        /// Same search as GetNpcDialogTask, but for DealNpc tasks.
        /// </summary>
        internal NewTaskDenfine GetNpcDealTask(int npcId)
        {
            foreach (var taskInfo in NTaskInfos)
            {
                NewTaskDenfine taskDenfine = DataManager.Instance.NewTaskDenfine[taskInfo.TaskDefineId];
                if (taskDenfine.TaskConditionType == TaskConditionType.DealNpc &&
                    taskDenfine.TaskTargetID == npcId &&
                    taskInfo.Status == TaskStatus.InProgress)
                {
                    return taskDenfine;
                }
            }
            return null;
        }
    }
}
