/*
 * Keeps the player's skills in a dictionary keyed by skill id. It is filled from the initial list
 * and then kept current by skill status notifications, and each change raises OnSkillUpdate so
 * listeners can redraw. Init must run first, since it clears the table and registers the
 * notification handler.
 */
using HotFix_Project.Model;
using HotFix_Project.Services;
using SkillBridge.Message;
using System;
using System.Collections.Generic;

namespace HotFix_Project.Manager
{
    public class SkillManager:Singleton<SkillManager>
    {
        public Action OnSkillUpdate;
        /// <summary>
        /// Keyed by SkillDfid; a later entry with the same id replaces the earlier one.
        /// </summary>
        public Dictionary<string, Skill> Skills = new Dictionary<string, Skill>();

        internal void Init(List<NSkillInfo> skills)
        {
            UnityEngine.Debug.LogFormat("SkillManager:Init()");
            Skills.Clear();
            foreach(var item in skills)
            {
                Skill skill=new Skill(item);
                Skills[skill.NSkillInfo.SkillDfid] = skill;
            }

            StatusService.Instance.RegisterStatusNotify(StatusType.Skill, OnSkillNotify);
        }

        /// <summary>
        /// Add inserts or replaces the whole skill. Update copies only proficiency onto an existing
        /// entry, or inserts the skill if absent. Other actions change nothing but still raise
        /// OnSkillUpdate.
        /// </summary>
        bool OnSkillNotify(NStatue status)
        {
            if (status.Action == StatusAction.Add)
            {
                //添加技能
                Skill skill = new Skill(status.NSkillInfo);
                Skills[skill.NSkillInfo.SkillDfid] = skill;
            }else if(status.Action == StatusAction.Update)
            {
                Skill skill = null;
                //升级技能
                if (Skills.TryGetValue(status.NSkillInfo.SkillDfid, out skill))//存在
                {
                    skill.NSkillInfo.skillProficiency = status.NSkillInfo.skillProficiency;
                }//不存在
                else
                {
                    skill = new Skill(status.NSkillInfo);
                    Skills[skill.NSkillInfo.SkillDfid] = skill;
                }

            }
            if(OnSkillUpdate != null)
            {
                OnSkillUpdate();
            }
            return true;
        }

        public void UpdateSkill(NSkillInfo skillInfo)
        {
            // The id must already be present, as the dictionary indexer throws on an unknown key.
            Skills[skillInfo.SkillDfid].NSkillInfo = skillInfo;
            if (OnSkillUpdate != null)
            {
                OnSkillUpdate();
            }
        }
    }
}
