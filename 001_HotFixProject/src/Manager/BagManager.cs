/*
 * Keeps the bag as a list of slots built from ItemManager's item counts, split so that no slot
 * built by Reset holds more than the item's StackLimit. Init sizes the list from the character's
 * bag capacity, rebuilds the slots with Reset and hooks Update onto Main.OnFixedUpdate.
 * ItemManager.UpdateItem calls AddItem and RemoveItem with count differences; they edit slots in
 * place and set a flag. Update turns that flag into at most one UIBagRefresh call per half second.
 * Slots for an item are matched on both ItemDfid and ItemDefineId.
 */
using HotFix_Project.Model;
using SkillBridge.Message;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HotFix_Project.Manager
{
    // 负责背包业务
    public class BagManager : Singleton<BagManager>
    {
        /// <summary>
        /// 背包容量
        /// </summary>
        public int BagCapacity;
        /// <summary>
        /// 背包物品
        /// </summary>
        public List<BagItem> bagItems;

        /// <summary>
        /// 通知ui刷新
        /// </summary>
        public Action UIBagRefresh;
        /// <summary>
        /// 通知真刷新标志位
        /// </summary>
        bool NeedNotifyRefreshUI = false;
        /// <summary>
        /// 上次真正刷新Ui的时间
        /// </summary>
        float LastRefreshUITime = 0;

        public void Init(NCharacterInfo nCharacterInfo)
        {
            Debug.Log("BagManager::Init()");
            BagCapacity = nCharacterInfo.BagCapacity;
            // The capacity only sets the list's starting size; Reset and AddItem add slots without
            // checking it.
            bagItems = new List<BagItem>(BagCapacity);
            Reset();
            Main.OnFixedUpdate -= Update;   // 防止重复注册问题
            Main.OnFixedUpdate += Update;
        }
        /// <summary>
        /// 每帧刷新
        /// </summary>
        private void Update()
        {
            //如果需要刷新并且距离上次真正刷新已经过去0.5秒了，这么做是因为背包可能会一直传值（订阅），导致卡顿
            if (NeedNotifyRefreshUI && Time.realtimeSinceStartup - LastRefreshUITime > 0.5f)
            {
                // Example: if the last refresh was at 9.8 and a change arrives at 10.0, the UI
                // refreshes on the first tick after 10.3, and any changes in between share that
                // one call.
                LastRefreshUITime = Time.realtimeSinceStartup;
                NeedNotifyRefreshUI = false;
                if (UIBagRefresh != null)
                {
                    UIBagRefresh();
                }
            }
        }
        /// <summary>
        /// 背包初始化
        /// </summary>
        private void Reset()
        {
            // Reads ItemManager.Instance.Items, so the bag reflects whatever ItemManager holds
            // when Init runs.
            bagItems.Clear();
            foreach (var item in ItemManager.Instance.Items)
            {
                if (item.Value.Count == 0) continue;
                if (item.Value.Count <= item.Value.ItemDefine.StackLimit)   //如果数量小于堆叠限制
                {
                    BagItem bagItem = new BagItem(item.Value.ItemDfid, item.Value.ItemDefineId, item.Value.Count);
                    bagItems.Add(bagItem);
                    continue;
                }
                else //对物品进行堆叠，超出就另外创建一个物品格子
                {
                    int count = item.Value.Count;
                    // Example: Count 25 with StackLimit 10 gives slots 10, 10 and 5. Count 20
                    // gives 10 and 10, because the loop stops once count is no longer above the
                    // limit.
                    while (count > item.Value.ItemDefine.StackLimit)    //循环创建完整堆叠物品格子
                    {
                        BagItem StackitemInfo = new BagItem(item.Value.ItemDfid, item.Value.ItemDefineId, item.Value.ItemDefine.StackLimit);
                        bagItems.Add(StackitemInfo);
                        count -= item.Value.ItemDefine.StackLimit;
                    }
                    BagItem FewitemInfo = new BagItem(item.Value.ItemDfid, item.Value.ItemDefineId, count);
                    bagItems.Add(FewitemInfo);
                }
            }
        }
        /// <summary>
        /// 增加物品
        /// </summary>
        /// <param name="itemDfid"></param>
        /// <param name="itemDefineId"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public bool AddItem(string itemDfid, int itemDefineId, int count)
        {
            // An unknown define id returns false without touching any slot or the refresh flag.
            ItemDefine itemDefine = null;
            DataManager.Instance.ItemDefines.TryGetValue(itemDefineId, out itemDefine);
            if (itemDefine == null)
                return false;
            int addCount = count;
            // The first pass tops up existing matching slots in list order. Example: with
            // StackLimit 10 and slots of 10 and 7, adding 5 leaves the first slot as it is, fills
            // the second with 3, and leaves 2 to place.
            foreach (var iteminfo in bagItems)
            {
                if (iteminfo.ItemDfid == itemDfid && iteminfo.ItemDefineId == itemDefineId)
                {
                    int restStackablecount=itemDefine.StackLimit-iteminfo.Count;        //计算出一格多少空余空间，最多叠加的数量 = 定义的初始化数量 - 当前物品详细框数量
                    if (restStackablecount >= addCount)     //如果要添加的数量小于最大堆积数量，就添加对应物品数量
                    {
                        iteminfo.Count += addCount;
                        addCount = 0;       //添加完成后，也就不用再去添加了
                    }
                    else        //否则就相当于将物品放到物品框里面，如果剩余最大可添加的堆积数量不是0的话就会进入循环继续循环
                    {
                        iteminfo.Count += restStackablecount;
                        addCount -= restStackablecount;
                    }
                }
            }
            // The empty slot is appended after the foreach ends, so the list isn't changed while
            // it is enumerated. The recursive call then fills it, so in the example the new slot
            // takes the remaining 2, and larger overflows add one slot per call.
            if (addCount > 0)       //如果要添加物品的数量还大于0的话，就进入创建新的物品框里面去
            {
                BagItem bagItem = new BagItem(itemDfid, itemDefineId, 0);
                bagItems.Add(bagItem);
                AddItem(itemDfid, itemDefineId, addCount);      //递归添加物品到新的物品框里面去
            }
            NeedNotifyRefreshUI = true;     //开始通知ui更新
            return true;
        }
        /// <summary>
        /// 删除物品
        /// </summary>
        /// <param name="itemDfid"></param>
        /// <param name="itemDefineId"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public bool RemoveItem(string itemDfid, int itemDefineId, int count)
        {
            ItemDefine itemDefine = null;
            DataManager.Instance.ItemDefines.TryGetValue(itemDefineId, out itemDefine);
            if (itemDefine == null)
                return false;
            // Matching slots are drained in list order until removeCount reaches 0, and later
            // matching slots lose 0. Example: slots of 10 and 4, removing 12, leaves the first at
            // 0 with 2 still to remove and the second at 2. If more is removed than the slots
            // hold, they are all emptied and true is still returned.
            int removeCount = count;
            List<BagItem> needremove=new List<BagItem> { };     //用来储存物品框里面的物品，用来处理为0的格子
            foreach (var iteminfo in bagItems)
            {
                if (iteminfo.ItemDfid== itemDfid&& iteminfo.ItemDefineId== itemDefineId)
                {
                    if (iteminfo.Count>= removeCount) //如果物品框里面的物品大于要删除的物品的时候就会进入
                    {
                        iteminfo.Count -=removeCount;
                        removeCount = 0;
                    }
                    else//否则的话，就继续循环物品框对物品进行删除
                    {
                        removeCount -= iteminfo.Count;
                        iteminfo.Count = 0;
                    }
                    // Emptied slots are collected here and removed after the loop, because
                    // removing from bagItems inside its own foreach would throw.
                    if (!(iteminfo.Count>0))
                    {
                        needremove.Add(iteminfo);
                    }
                }
            }
            foreach (var item in needremove)//遍历要处理的物品框，移除数量为0的格子
            {
              bagItems.Remove(item);
            }
            NeedNotifyRefreshUI = true;     //开始通知ui更新
            return true;
        }
    }
}
