/*
 * Loads the game's JSON configuration tables through Addressables into dictionaries keyed by
 * integer row id, held on a singleton. Init starts one asynchronous load per table and returns at
 * once. Each completion callback parses its text asset, fills the matching dictionary and counts
 * down a shared counter under a lock. The dictionaries stay empty until their callbacks run, so
 * callers must wait for loadFinish to become true before reading them.
 */
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace HotFix_Project
{
    public class DataManager : Singleton<DataManager>
    {
        /// <summary>
        /// Number of table loads still outstanding. It is set in Init and decremented once for each
        /// table that parses without an exception.
        /// </summary>
        private int defineCount;
        public void Init()
        {
            Debug.Log("DataManager.Init()");
            // Must equal the number of LoadOneTable calls below, which is 21. If a table is added
            // without raising this, loadFinish turns true before the last table arrives; if it is
            // raised without adding a table, loadFinish never turns true.
            defineCount = 21;
            this.LoadOneTable(this.CreateHeros, "CreateHero_Table");
            this.LoadOneTable(this.ItemDefines, "ItemDefine");//物品
            this.LoadOneTable(this.EquipDefines, "EquipDefine");//装备
            this.LoadOneTable(this.AffixDefines, "AffixDefine");//词条
            this.LoadOneTable(this.TalentDefines, "TalentDefine");//天赋
            this.LoadOneTable(this.CommonDefines, "CommonDefine");//功能文本
            this.LoadOneTable(this.PrescriptionDefines, "PrescriptionDefine");//配方
            this.LoadOneTable(this.ExpDefine, "ExpDefine");
            this.LoadOneTable(this.NpcDefine, "NpcDefine");
            this.LoadOneTable(this.MapDefine, "MapDefine");
            this.LoadOneTable(this.TaskDefine, "TaskDefine");
            this.LoadOneTable(this.DailogDefine, "DailogDefine");
            this.LoadOneTable(this.SkillDefine, "SkillDefine");
            this.LoadOneTable(this.AchievementDefine, "AchievementDefine");
            this.LoadOneTable(this.BuffDefine, "BuffDefine");
            this.LoadOneTable(this.MapTransferDefine, "MapTransferDefine");
            this.LoadOneTable(this.NewTaskDenfine, "NewTaskDenfine");
            this.LoadOneTable(this.NewDailogAndTaskContentDefine, "NewDailogAndTaskContentDefine");
            this.LoadOneTable(this.AltarDenfine, "AltarDenfine");
            this.LoadOneTable(this.NoticeDefine, "NoticeDefine");
            this.LoadOneTable(this.FuZhouDefine, "FuZhouDefine");
        }
        //新人角色表数据
        public Dictionary<int, CreateHeroDefine> CreateHeros = new Dictionary<int, CreateHeroDefine>();
        //物品表
        public Dictionary<int, ItemDefine> ItemDefines = new Dictionary<int, ItemDefine>();
        //装备表
        public Dictionary<int, EquipDefine> EquipDefines = new Dictionary<int, EquipDefine>();
        //词条表
        public Dictionary<int, AffixDefine> AffixDefines = new Dictionary<int, AffixDefine>();
        //天赋表
        public Dictionary<int, TalentDefine> TalentDefines = new Dictionary<int, TalentDefine>();
        //功能文本表
        public Dictionary<int, CommonDefine> CommonDefines = new Dictionary<int, CommonDefine>();
        //配方表
        public Dictionary<int, PrescriptionDefine> PrescriptionDefines = new Dictionary<int, PrescriptionDefine>();

        //等级表
        public Dictionary<int, ExpDefine> ExpDefine = new Dictionary<int, ExpDefine>();
        //NPC表
        public Dictionary<int, NpcDefine> NpcDefine = new Dictionary<int, NpcDefine>();
        //地图表
        public Dictionary<int, MapDefine> MapDefine = new Dictionary<int, MapDefine>();
        //任务表
        public Dictionary<int, TaskDefine> TaskDefine = new Dictionary<int, TaskDefine>();
        //对话表
        public Dictionary<int, DailogDefine> DailogDefine = new Dictionary<int, DailogDefine>();
        //技能表
        public Dictionary<int, SkillDefine> SkillDefine = new Dictionary<int, SkillDefine>();
        //成就表
        public Dictionary<int, AchievementDefine> AchievementDefine = new Dictionary<int, AchievementDefine>();
        //buff表
        public Dictionary<int, BuffDefine> BuffDefine = new Dictionary<int, BuffDefine>();
        //传送门表
        public Dictionary<int, MapTransferDefine> MapTransferDefine = new Dictionary<int, MapTransferDefine>();
        //新人任务表
        public Dictionary<int, NewTaskDenfine> NewTaskDenfine = new Dictionary<int, NewTaskDenfine>();
        //新人 主线 支线 怪物成就 任务 对话  内容表
        public Dictionary<int, NewDailogAndTaskContentDefine> NewDailogAndTaskContentDefine = new Dictionary<int, NewDailogAndTaskContentDefine>();
        //祭坛
        public Dictionary<int, AltarDenfine> AltarDenfine = new Dictionary<int, AltarDenfine>();
        //公告
        public Dictionary<int, NoticeDefine> NoticeDefine = new Dictionary<int, NoticeDefine>();
        //副本
        public Dictionary<int, FuZhouDefine> FuZhouDefine = new Dictionary<int, FuZhouDefine>();

        /// <summary>
        /// Turns true only after every table counted by defineCount has parsed. It stays false if
        /// any table throws while parsing, because the catch path skips the countdown.
        /// </summary>
        public bool loadFinish = false;//加载标志
        /// <summary>
        /// Serialises the countdown so that completions finishing at the same time cannot lose a
        /// decrement.
        /// </summary>
        object LockObj = new object();
        /// <summary>
        /// Starts an asynchronous Addressables load of the TextAsset whose address is tableName,
        /// and fills defines when that load completes. The method returns before any rows are
        /// added.
        /// </summary>
        private void LoadOneTable<T>(Dictionary<int,T> defines, string tableName)
        {
            
            Addressables.LoadAssetAsync<TextAsset>(tableName).Completed += (handle) =>
            {
                Debug.LogFormat("LoadOneTable:{0}", tableName);
                try
                {
                    // The asset's top-level JSON object maps each row id to that row's object; for
                    // example, {"1": {...}, "2": {...}} yields keys 1 and 2.
                    Dictionary<int, JsonData> rows = JsonMapper.ToObject<Dictionary<int, JsonData>>(handle.Result.text);
                    foreach (int id in rows.Keys)
                    {
                        // Each row is re-serialised and mapped onto T, so LitJson fills the
                        // members of T that match. Assigning through the indexer means that if
                        // Init runs again, existing ids are overwritten rather than throwing.
                        defines[id] = JsonMapper.ToObject<T>(rows[id].ToJson());
                    }

                    //用于当所有表数据加载完成后，将加载完成标志位置为true
                    lock (LockObj)
                    {
                        // Example: with 21 tables, the twentieth completion leaves the counter at
                        // 1, and the twenty-first brings it to 0 and sets loadFinish.
                        defineCount--;
                        if (defineCount <= 0)
                        {
                            loadFinish = true;
                        }
                    }
                }catch(Exception e)
                {
                    // A missing asset or malformed JSON ends up here. Rows already added before
                    // the exception stay in the dictionary, and the counter is not decremented.
                    Debug.LogErrorFormat("LoadOneTableError:{0} {1} {2}", tableName, e.ToString(), e.StackTrace);
                }
            };
        }
    }
}
