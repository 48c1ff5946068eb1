/*
 * Tracks which talents the character has equipped. The list is built from the initial talent list
 * and then changed by talent status notifications, each of which adds or removes an Item and
 * raises UITalentRefresh for the UI. Init must run before notifications, as it resets the list and
 * registers the handler.
 */
using HotFix_Project.Model;
using HotFix_Project.Services;
using SkillBridge.Message;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace HotFix_Project.Manager
{
    public class TalentManager:Singleton<TalentManager>
    {
        public List<Item> equippedTalents=new List<Item>();
        public Action UITalentRefresh;

        public void Init(List<NCharacterTalent> nCharacterTalents)
        {
            equippedTalents.Clear();

            foreach (var item in nCharacterTalents)
            {
                Item talent = new Item(item);
                equippedTalents.Add(talent);
            }

            StatusService.Instance.RegisterStatusNotify(StatusType.Talent, OnTalentNotify);
        }

        bool OnTalentNotify(NStatue status)
        {
            //只处理穿脱
            if (status.Action == StatusAction.Update)
            {
                // A Value of 1 means equip; any other value means unequip.
                if (status.Value == 1)
                    EquipTalent(status.Dfid, status.defineId);
                else 
                    UnEquipTalent(status.Dfid, status.defineId);
            }
            return true;
        }

        private void UnEquipTalent(string itemDfid,int defineId)
        {
            // Matches on both dfid and define id. Only the first match is removed, and the refresh
            // is raised even if nothing matched.
            var talent=equippedTalents.Where(e=>e.ItemDfid==itemDfid && e.ItemDefineId==defineId).FirstOrDefault();
            if(talent!=null)
            {
                equippedTalents.Remove(talent);
            }

            if (UITalentRefresh != null)
                UITalentRefresh();
        }

        private void EquipTalent(string itemDfid, int defineId)
        {
            //检测是否已经装备了
            var talent = equippedTalents.Where(e => e.ItemDfid == itemDfid && e.ItemDefineId== defineId).FirstOrDefault();
            // An already equipped talent returns early, so no duplicate is added and no refresh
            // fires.
            if (talent != null)
            {
                return;
            }

            //添加装备
            var item = new Item(itemDfid, defineId, 1, null);
            equippedTalents.Add(item);
            if (UITalentRefresh != null)
                UITalentRefresh();
        }
    }
}
