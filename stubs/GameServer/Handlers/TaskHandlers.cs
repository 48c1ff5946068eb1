// Plain stand-in for the game server, written for this project: quests (accept, abandon, talk to an
// NPC, hand items to an NPC, submit with the award) and achievements (claim, progress push), read
// from NewTaskDenfine and AchievementDefine.
using System.Collections.Generic;
using System.Linq;
using SkillBridge.Message;

namespace GameServer
{
    static partial class Handlers
    {
        static int nextTaskId = 70001, nextAchivementId = 71001;

        /// <summary>A new character holds every quest with no prerequisite (the client lists them all),
        /// the items the deal asks for and every achievement, the first already reached.</summary>
        static void StartingTasks(NCharacterInfo c)
        {
            foreach (var row in Tables.Load("NewTaskDenfine").Values.Where(r => Tables.Int(r, "AllPreTaskId") == 0))
                c.Tasks.Add(new NTaskInfo { TaskDfid = (nextTaskId++).ToString(), TaskDefineId = Tables.Int(row, "ID"), Status = TaskStatus.InProgress });
            Own(c, 701, 3); Own(c, 702, 1);
            foreach (int id in Tables.Load("AchievementDefine").Keys)
                c.Achivements.Add(new NAchivementInfo { AchivementDfid = (nextAchivementId++).ToString(), AchivementDefineId = id, AchivementTargetNumber = id == 701 ? 1 : 0 });
        }

        /// <summary>The character's task with that id, and its define row when the task is in progress
        /// with the given condition (null otherwise).</summary>
        static Dictionary<string, object> OpenTask(Session s, string dfid, TaskConditionType type, out NTaskInfo task)
        {
            task = s.Character.Tasks.FirstOrDefault(t => t.TaskDfid == dfid);
            var row = task == null ? null : Tables.Row("NewTaskDenfine", task.TaskDefineId);
            return row != null && task.Status == TaskStatus.InProgress && Tables.Int(row, "TaskConditionType") == (int)type ? row : null;
        }

        static void SetTask(Session s, NTaskInfo task, TaskStatus status, StatusAction action = StatusAction.Update)
        {
            task.Status = status;
            Push(s, new NStatue { Type = StatusType.Task, Action = action, Dfid = task.TaskDfid, defineId = task.TaskDefineId, NTaskInfo = task });
        }

        static void TaskAccept(Session s, TaskAcceptRequest req, NetMessageResponse res)
        {
            var answer = res.taskAccept = new TaskAcceptResponse { Result = Result.Failed };
            if (Tables.Row("NewTaskDenfine", req.TaskDefineId) == null) answer.Errormsg = "任务不存在";
            else if (s.Character.Tasks.Any(t => t.TaskDefineId == req.TaskDefineId)) answer.Errormsg = "已接受该任务";
            else
            {
                var task = new NTaskInfo { TaskDfid = (nextTaskId++).ToString(), TaskDefineId = req.TaskDefineId };
                s.Character.Tasks.Add(task);
                SetTask(s, task, TaskStatus.InProgress, StatusAction.Add);
                answer.Result = Result.Success;
            }
        }

        static void TaskAbandon(Session s, TaskAbandonRequest req, NetMessageResponse res)
        {
            var task = s.Character.Tasks.FirstOrDefault(t => t.TaskDfid == req.TaskDfid);
            res.taskAbandon = new TaskAbandonResponse { Result = task == null ? Result.Failed : Result.Success, Errormsg = task == null ? "任务不存在" : "" };
            if (task == null) return;
            s.Character.Tasks.Remove(task);
            SetTask(s, task, task.Status, StatusAction.Delete);
        }

        static void TaskTalkNPC(Session s, TaskTalkNPCRequest req, NetMessageResponse res)
        {
            var row = OpenTask(s, req.TaskDfid, TaskConditionType.Talk, out NTaskInfo task);
            bool ok = row != null && Tables.Int(row, "TaskTargetID") == req.NpcDefineId;
            res.TaskTalkNPC = new TaskTalkNPCResponse { Result = ok ? Result.Success : Result.Failed, Errormsg = ok ? "" : "没有与此人交谈的任务" };
            if (ok) SetTask(s, task, TaskStatus.Finished);
        }

        /// <summary>Takes the items the quest asks for (each from one stack, as the client checks) and
        /// finishes it.</summary>
        static void TaskDeal(Session s, TaskDealRequest req, NetMessageResponse res)
        {
            var answer = res.taskDeal = new TaskDealResponse { Result = Result.Failed };
            var row = OpenTask(s, req.TaskDfid, TaskConditionType.DealNpc, out NTaskInfo task);
            if (row == null) { answer.Errormsg = "没有可交付的任务"; return; }
            var need = Tables.Ints(row, "TaskTargetNumber");
            var stacks = new List<NItemInfo>();
            for (int i = 0; i < need.Count; i += 2)
                stacks.Add(s.Character.Items.FirstOrDefault(e => e.itemDefineId == need[i] && e.Count >= need[i + 1]));
            if (stacks.Contains(null)) { answer.Errormsg = "所需物品不足"; return; }
            for (int i = 0; i < stacks.Count; i++) TakeItem(s, stacks[i].ItemDfid, need[2 * i + 1]);
            SetTask(s, task, TaskStatus.Finished);
            answer.Result = Result.Success;
        }

        /// <summary>Hands in a finished quest: its EXP (Level status) and items, and one more step for
        /// each unfinished Plot achievement (the updateAchivement push).</summary>
        static void TaskSubmit(Session s, TaskSubmitRequest req, NetMessageResponse res)
        {
            var answer = res.taskSubmit = new TaskSubmitResponse { Result = Result.Failed };
            var c = s.Character;
            var task = c.Tasks.FirstOrDefault(t => t.TaskDfid == req.TaskDfid);
            var row = task == null ? null : Tables.Row("NewTaskDenfine", task.TaskDefineId);
            if (row == null || task.Status != TaskStatus.Finished) { answer.Errormsg = "任务未完成"; return; }
            SetTask(s, task, TaskStatus.Submited);
            int exp = Tables.Int(row, "TaskRewardEXP");
            AddExp(s, exp);
            var items = Tables.Ints(row, "TaskRewardItems");
            for (int i = 0; i < items.Count; i += 2)
                answer.AwardItemInfos.Add(new NItemInfo { ItemDfid = GiveItem(s, items[i], items[i + 1]).ItemDfid, itemDefineId = items[i], Count = items[i + 1] });
            answer.Result = Result.Success;
            answer.Errormsg = "获得经验" + exp;

            var update = new UpdateAchivementResponse { Result = Result.Success };
            foreach (var a in c.Achivements.Where(a => a.AchivementStatus == AchivementStatus.Unfinished))
            {
                var define = Tables.Row("AchievementDefine", a.AchivementDefineId);
                if (Tables.Int(define, "AchiveType") != (int)AchiveType.Plot || a.AchivementTargetNumber >= Tables.Int(define, "TargetNumber")) continue;
                a.AchivementTargetNumber++;
                update.NAchivementInfoes.Add(a);
            }
            if (update.NAchivementInfoes.Count > 0) s.Push(new NetMessageResponse { updateAchivement = update });
        }

        /// <summary>Claims a reached achievement: marks it Finished and adds its points (AchivementPoint status).</summary>
        static void FinishAchivement(Session s, FinishAchivementRequest req, NetMessageResponse res)
        {
            var answer = res.finishAchivement = new FinishAchivementResponse { Result = Result.Failed };
            var c = s.Character;
            var a = c.Achivements.FirstOrDefault(e => e.AchivementDfid == req.AchivementDfid);
            var define = a == null ? null : Tables.Row("AchievementDefine", a.AchivementDefineId);
            if (define == null) answer.Errormsg = "成就不存在";
            else if (a.AchivementStatus == AchivementStatus.Finished) answer.Errormsg = "成就已领取";
            else if (a.AchivementTargetNumber < Tables.Int(define, "TargetNumber")) answer.Errormsg = "成就未达成";
            else
            {
                a.AchivementStatus = AchivementStatus.Finished;
                c.achivementPoint += Tables.Int(define, "AwardPoint");
                Push(s, new NStatue { Type = StatusType.AchivementPoint, Action = StatusAction.Update, Value = c.achivementPoint });
                answer.Result = Result.Success;
                answer.NAchivementInfo = a;
            }
        }
    }
}
