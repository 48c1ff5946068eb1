/*
 * Represents a task either from server data, with its define looked up by TaskDefineId, or from a
 * define alone with NTaskInfo left null.
 */
using SkillBridge.Message;

namespace HotFix_Project.Model
{
    public class Task
    {
        public TaskDefine TaskDefine;
        public NTaskInfo NTaskInfo;  //服务器端传来的任务数据，没有任务为null
        public Task() { }
        public Task(NTaskInfo NTaskInfo)
        {
            this.NTaskInfo = NTaskInfo;
            TaskDefine = DataManager.Instance.TaskDefine[NTaskInfo.TaskDefineId];

        }
        public Task(TaskDefine TaskDefine)
        {
            this.NTaskInfo = null;
            this.TaskDefine = TaskDefine;            

        }
    }
}
