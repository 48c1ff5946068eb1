/*
 * Holds every inventory item keyed by ItemDfid and keeps BagManager's slots in step with it. Init
 * loads the server list, registers OnItemNotify for Item status changes and hooks Update onto
 * Main.OnFixedUpdate. Each update compares the incoming count with the stored one and passes only
 * the difference to BagManager.AddItem or RemoveItem before storing the new count. OnItemChange
 * listeners are throttled to one call per half second through a flag, in the same way as in
 * BagManager.
 */
namespace HotFix_Project.Manager
{
    using HotFix_Project.Model;
    using HotFix_Project.Services;
    using SkillBridge.Message;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    internal class ItemManager : Singleton<ItemManager>
    {
        public Dictionary<string, Item> Items = new Dictionary<string, Item>();
        private bool NeedNotifyRefreshUI = false;
        public Action OnItemChange;
        private float LastRefreshUITime = 0;

        internal void Init(List<NItemInfo> items)
        {
            Debug.LogFormat("ItemManager:Init()");
            this.Items.Clear();
            foreach (var item in items)
            {
                Item newItem = new Item(item);
                // Add throws on a duplicate ItemDfid, unlike the indexer used in UpdateItem.
                this.Items.Add(newItem.ItemDfid, newItem);
            }
            // 向status中注册承接消息的回调方法
            StatusService.Instance.RegisterStatusNotify(StatusType.Item, OnItemNotify);

            Main.OnFixedUpdate -= Update; // 防止重复注册问题
            Main.OnFixedUpdate += Update;
        }

        private bool OnItemNotify(NStatue status)
        {
            UpdateItem(status.NItemInfo);
            return true;
        }

        public void Update()
        {
            //如果需要刷新并且距离上次真正刷新已经过去0.5秒了，这么做是因为背包可能会一直传值（订阅），导致卡顿
            if (NeedNotifyRefreshUI && Time.realtimeSinceStartup - LastRefreshUITime > 0.5f)
            {
                LastRefreshUITime = Time.realtimeSinceStartup;
                //执行真正的更新
                NeedNotifyRefreshUI = false;
                if (OnItemChange != null)
                {
                    OnItemChange();
                }
            }
        }
        /// <summary>
        /// 添加物品信息
        /// </summary>
        /// <param name="nItemInfo"></param>
        public void UpdateItem(NItemInfo nItemInfo)
        {
            // Example: a stored count of 5 with an incoming 8 adds 3 to the bag, and an incoming 2
            // removes 3. Equal counts reach RemoveItem with 0, which changes no slot count.
            Item item = null;
            //字典取值，如果是存在的就是返回true，不存在就返回false
            if (Items.TryGetValue(nItemInfo.ItemDfid, out item))
            {
                //添加物品到背包
                if (nItemInfo.Count > item.Count)
                    BagManager.Instance.AddItem(nItemInfo.ItemDfid, nItemInfo.itemDefineId, nItemInfo.Count - item.Count);
                else//从背包取出物品
                    BagManager.Instance.RemoveItem(nItemInfo.ItemDfid,nItemInfo.itemDefineId,item.Count- nItemInfo.Count);
                // The bag is adjusted before the stored count changes, because the difference is
                // taken from the old item.Count.
                item.UpdateItem(nItemInfo.Count, nItemInfo.nItemMetadata);
            }
            else
            {
                // An unknown id gets a new Item, and its full count is added to the bag.
                Items[nItemInfo.ItemDfid] = new Item(nItemInfo);
                BagManager.Instance.AddItem(nItemInfo.ItemDfid, nItemInfo.itemDefineId, nItemInfo.Count);
            }
            NeedNotifyRefreshUI = true; //添加成功后，UI需要刷新，让UI可以实时显示物品添加情况
        }

        public void UpdateItems(List<NItemInfo> nItemInfos)
        {
            foreach (var item in nItemInfos)
            {
                this.UpdateItem(item);
            }
        }

        public int GetItemDefineCount(int itemDefineId)
        {
            // Sums the counts of all items with this define id across their different ItemDfids,
            // and gives 0 if there are none.
            int itemCount = 0;
            foreach (var item in Items.Values)
            {
                if (item.ItemDefineId == itemDefineId)
                {
                    itemCount += item.Count;
                }
            }
            return itemCount;
        }
    }
}
