/*
 * Stores incoming team info on the User singleton and raises RefreshTeamUI so the team view can
 * redraw; Init only logs.
 */
using HotFix_Project.Model;
using SkillBridge.Message;
using System;
using UnityEngine;

namespace HotFix_Project.Manager
{
    public class TeamManager:Singleton<TeamManager>
    {
        public Action RefreshTeamUI;

        public void Init()
        {
            Debug.Log("TeamManager::Init()");
        }

        public void UpdateTeamInfo(NTeamInfo nTeamInfo)
        {
            User.Instance.nTeamInfo = nTeamInfo;
            if (RefreshTeamUI != null) RefreshTeamUI();
        }
    }
}
