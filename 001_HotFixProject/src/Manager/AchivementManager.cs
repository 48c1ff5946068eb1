/*
 * Keeps the current character's achievements from the server, both by id and grouped by the type
 * in their define. It also keeps the character's achievement points in step with status pushes.
 * Init rebuilds both collections and registers for point updates. UpdateNAchivementInfos swaps in
 * newer server info for achievements already loaded, and both that path and a point update raise
 * OnAchivementUpdate so listeners can redraw.
 */
using HotFix_Project.Model;
using HotFix_Project.Services;
using SkillBridge.Message;
using System;
using System.Collections.Generic;


namespace HotFix_Project.Manager
{
    public class AchivementManager : Singleton<AchivementManager>
    {
        //所有成就字典
        public Dictionary<string, Achivement> AllAchivement = new Dictionary<string, Achivement>();

        //成就类型字典
        public Dictionary<AchiveType, List<Achivement>> AchivementDic = new Dictionary<AchiveType, List<Achivement>>();

        public Action OnAchivementUpdate;

        /// <summary>
        /// Both collections are cleared first, so calling Init again for another character leaves
        /// no stale entries. Registering the same handler again is skipped by StatusService,
        /// because delegates built from the same method and instance compare equal.
        /// </summary>
        public void Init(List<NAchivementInfo> achivementInfos)
        {
            AllAchivement.Clear();
            AchivementDic.Clear();
            foreach (NAchivementInfo NAchivementInfo in achivementInfos)
            {
                Achivement achivement = new Achivement(NAchivementInfo);
                // An info repeated with the same AchivementDfid overwrites the map entry but is
                // added to its type list a second time.
                AllAchivement[NAchivementInfo.AchivementDfid] = achivement;

                
                if (!AchivementDic.ContainsKey(achivement.Define.AchiveType))
                    AchivementDic[achivement.Define.AchiveType] = new List<Achivement>();
                AchivementDic[achivement.Define.AchiveType].Add(achivement);



            }
            //注册查看成就点数变化
            StatusService.Instance.RegisterStatusNotify(StatusType.AchivementPoint, OnAchivementStatusNotify);
        }

        /// <summary>
        /// 监控成就点变化
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        private bool OnAchivementStatusNotify(NStatue status)
        {
            // Only Update is handled; other actions change nothing but still return true.
            // currentNCharacterInfo must already be set when a push arrives.
            switch (status.Action)
            {
                case StatusAction.Update:
                    User.Instance.currentNCharacterInfo.achivementPoint = status.Value;
                    if (OnAchivementUpdate != null)
                        OnAchivementUpdate();
                    break;
            }
            return true;
        }

        public void UpdateNAchivementInfos(List<NAchivementInfo> nAchivementInfos)
        {
            foreach (NAchivementInfo NAchivementInfo in nAchivementInfos)
            {
                // The indexer throws for an id not loaded by Init; only the server info is
                // replaced, and Define stays as it was built.
                AllAchivement[NAchivementInfo.AchivementDfid].NAchivementInfo = NAchivementInfo;

            }
            if(OnAchivementUpdate != null)
                OnAchivementUpdate();
        }
    }
}
