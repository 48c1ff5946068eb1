/*
 * Sends item requests to the server and handles their answers: equipping items and talents, using
 * items, compounding, gathering from map blocks, discarding, recasting affixes and decomposing
 * equipment. Each Send method builds a NetMessage with one request field set and hands it to
 * NetClient. Each answer comes back through a MessageDistributer subscription made in the
 * constructor. The matching handler returns early when its response field is absent. Results go
 * out in one of three ways: through the OnResponseDelegate events, as a UITips or UIMessageBox, or
 * as item updates in ItemManager. Two kinds of caller callbacks are held between request and
 * answer. One is a single pending use-item callback. The others are gather actions keyed by map
 * and block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HotFix_Project.Manager;
using HotFix_Project.Model;
using HotFix_Project.UI;
using LitJson;
using Network;
using SkillBridge.Message;
using UnityEngine;

namespace HotFix_Project.Services
{
	class ItemService : Singleton<ItemService>
	{
		#region 装备物品
		/// <summary>
		/// Signature shared by the equip, use and compound result events: the server's Result and
		/// its error text.
		/// </summary>
		public delegate void OnResponseDelegate(Result result, string msg);
		public event OnResponseDelegate OnEquipItemResult;//装备穿上脱下
        public event OnResponseDelegate OnItemUseResult;//使用物品
        public event OnResponseDelegate OnItemCompoundResult;//炼制丹药
        /// <summary>
        /// Pending gather callbacks keyed as "mapId-mapBlockId". An entry is added when a request
        /// carries an action and removed when a successful answer for the same key arrives.
        /// </summary>
        public Dictionary<string, Action> MapItemGatherDic = new Dictionary<string, Action>();
        /// <summary>The callback of the last UseItem, run when its answer is a success.</summary>
        Action itemUseCallBack;

        /// <summary>
        /// All eight response handlers are registered here. They exist as soon as the object is
        /// constructed, whether or not Init is called.
        /// </summary>
        public ItemService()
		{
            MessageDistributer<object>.Instance.Subscribe(typeof(ItemEquipResponse).Name, OnItemEquipResponse);
            MessageDistributer<object>.Instance.Subscribe(typeof(TalentEquipResponse).Name, OnTalentEquipResponse);
            MessageDistributer<object>.Instance.Subscribe(typeof(ItemUseResponse).Name, OnUseItemResponse);
            MessageDistributer<object>.Instance.Subscribe(typeof(ItemCompoundResponse).Name, OnItemCompoundResponse);
            MessageDistributer<object>.Instance.Subscribe(typeof(MapItemGatherResponse).Name, OnMapItemGatherResponse);
            MessageDistributer<object>.Instance.Subscribe(typeof(ItemDiscardResponse).Name, OnItemDiscardResponse);
            MessageDistributer<object>.Instance.Subscribe(typeof(EquipAffixRecastResponse).Name, OnEquipAffixRecastResponse);
            MessageDistributer<object>.Instance.Subscribe(typeof(ItemEquipDecomposeResponse).Name, OnItemEquipDecomposeResponse);
        }

		public void Init()
		{
			Debug.Log("ItemService.Init()");

		}

		private void OnItemEquipResponse(object sender, NetMessage message)
		{
			if (message.Response.itemEquip == null)
			{
				return;
			}
			var response = message.Response.itemEquip;
			Debug.LogFormat("ItemService::OnItemEquipResponse() result:{0}", response.Result);
			// Equip answers are only forwarded to OnEquipItemResult subscribers; this handler
			// shows nothing and updates no items itself.
			if (OnEquipItemResult != null)
				OnEquipItemResult.Invoke(response.Result, response.Errormsg);
		}

		/// <summary>
		/// 发送装备物品的网络消息
		/// </summary>
		/// <param name="itemDfid"></param>
		/// <param name="isEquip"></param>
		public void EquipItem(string itemDfid,bool isEquip)
		{
			Debug.LogFormat("ItemService::EquipItem() itemDfid:{0}", itemDfid);
			NetMessage message = new NetMessage();
			message.Request = new NetMessageRequest();
			message.Request.itemEquip = new ItemEquipRequest();
            // The same request type covers both putting on and taking off, chosen by isEquip.
            message.Request.itemEquip.isEquip = isEquip;
			message.Request.itemEquip.ItemDfid = itemDfid;
			NetClient.Instance.SendMessage(message);
		}
		/// <summary>
		/// 发送装备天赋的网络消息
		/// </summary>
		/// <param name="itemDfid"></param>
		/// <param name="isEquip"></param>
		public void EquipTalent(string itemDfid, bool isEquip)
		{
			Debug.LogFormat("ItemService::EquipTalent() itemDfid:{0}", itemDfid);
			NetMessage message = new NetMessage();
			message.Request = new NetMessageRequest();
			message.Request.talentEquip = new TalentEquipRequest();
			message.Request.talentEquip.isEquip = isEquip;
			message.Request.talentEquip.ItemDfid = itemDfid;
			NetClient.Instance.SendMessage(message);
		}

		private void OnTalentEquipResponse(object sender, NetMessage message)
		{
			if (message.Response.talentEquip == null)
			{
				return;
			}
			var response = message.Response.talentEquip;
			Debug.LogFormat("ItemService::OnTalentEquipResponse() result:{0}", response.Result);
			// A talent answer produces UI only when it failed and carries a non-empty error
			// message; successes and silent failures show nothing.
			if(response.Result == Result.Failed&&string.IsNullOrEmpty(response.Errormsg)==false)
                UIManager.Instance.Show<UITips>().SetContent(response.Errormsg);
		}
		/// <summary>
		/// 发送使用物品的网络消息
		/// </summary>
		/// <param name="itemDfid"></param>
		/// <param name="callBack"></param>
		public void UseItem(string itemDfid, Action callBack = null)
		{
			Debug.LogFormat("ItemService::UseItem() itemDfid:{0}", itemDfid);
			NetMessage message = new NetMessage();
			message.Request = new NetMessageRequest();
			message.Request.itemUse = new  ItemUseRequest();
			message.Request.itemUse.ItemDfid = itemDfid;
			// Only one callback is held at a time. A second UseItem before the first answer
			// arrives replaces it, and the first answer to come back then runs the second caller's
			// callback.
			itemUseCallBack = callBack;
			NetClient.Instance.SendMessage(message);
		}

		private void OnUseItemResponse(object sender, NetMessage message)
		{
			if (message.Response.itemUse == null)
			{
				return;
			}
			var response = message.Response.itemUse;
			Debug.LogFormat("ItemService::OnUseItemResponse() result:{0}", response.Result);
			// The callback runs only on success, but it is cleared on every answer, so a failed
			// use drops it for good. It runs before the OnItemUseResult event fires.
			if (response.Result == Result.Success && itemUseCallBack != null)
				itemUseCallBack();
			itemUseCallBack = null;
			if (OnItemUseResult != null)
				OnItemUseResult.Invoke(response.Result, response.Errormsg);
		}

		/// <summary>
		/// 发送炼制丹药网络消息
		/// </summary>
		/// <param name="itemDfid"></param>
		public void ItemCompound(string itemDfid)
        {
			Debug.LogFormat("ItemService::ItemCompound() itemDfid:{0}", itemDfid);
			NetMessage message = new NetMessage();
			message.Request = new NetMessageRequest();
			message.Request.itemCompound = new ItemCompoundRequest();
			message.Request.itemCompound.PrescriptionItemDfid = itemDfid;
			NetClient.Instance.SendMessage(message);
        }
		private void OnItemCompoundResponse(object sender, NetMessage message)
		{
			if (message.Response.itemCompound == null)
			{
				return;
			}
			var response = message.Response.itemCompound;
			Debug.LogFormat("ItemService::OnItemCompoundResponse()  {0}", JsonMapper.ToJson(message.Response.itemCompound));
            // Added and deleted items are both passed to UpdateItem one by one. This happens
            // before the result is checked, so the item lists are applied even on a failed result.
            foreach (var item in message.Response.itemCompound.AddItems)
            {
                ItemManager.Instance.UpdateItem(item);
            }
            foreach (var item in message.Response.itemCompound.DeleteItems)
            {
                ItemManager.Instance.UpdateItem(item);
            }
            // Subscribers learn the result only after ItemManager has been updated, so they
            // already see the new inventory.
            if (OnItemCompoundResult != null)
				OnItemCompoundResult.Invoke(response.Result, response.Errormsg);
				
		}

		#endregion
		#region 地图采集相关


		/// <summary>
		/// 地图采集请求
		/// </summary>
		/// <param name="mapId"></param>
		/// <param name="mapBlockId"></param>
		/// <param name="itemDefineId"></param>
		public void SendMapItemGatherRequest(int mapId, int mapBlockId, int itemDefineId, Action action = null)
        {
			Debug.LogFormat("ItemService::SendMapItemGatherRequest {0} {1} {2}", mapId, mapBlockId, itemDefineId);

			NetMessage message = new NetMessage();
			message.Request = new NetMessageRequest();
			message.Request.mapItemGather = new MapItemGatherRequest();
			message.Request.mapItemGather.MapDefineId = mapId;
			message.Request.mapItemGather.MapBlockId = mapBlockId;
			message.Request.mapItemGather.ItemDefineId = itemDefineId;

			if (action != null)
			{
				// For example, mapId 3 and mapBlockId 12 give the key "3-12". A later request for
				// the same block with an action overwrites the stored one, and a request without
				// an action leaves it in place.
				string key = $"{mapId}-{mapBlockId}";
				MapItemGatherDic[key] = action;

			}


			NetClient.Instance.SendMessage(message);
		}

		private void OnMapItemGatherResponse(object sender, NetMessage message)
		{
			if (message.Response.mapItemGather == null)
			{
				return;
			}
			var response = message.Response.mapItemGather;
			// On failure the stored action for this block is neither run nor removed.
			if (response.Result == Result.Failed)
			{
				UIManager.Instance.Show<UITips>().SetContent(response.Errormsg);
			}
			else
			{
				Action action = null;
				// The key is rebuilt from the map and block ids echoed in the response, so the
				// server has to return the same ids that were sent for the lookup to match.
				string key = $"{message.Response.mapItemGather.MapDefineId}-{message.Response.mapItemGather.MapBlockId}";
				if (MapItemGatherDic.TryGetValue(key, out action) && action != null)
				{
					action();
				}
				// The entry is removed after a success even when no action was found or the action
				// was null.
				MapItemGatherDic.Remove(key);
			}
			
		}

		/// <summary>
		/// 发送丢弃物品请求
		/// </summary>
		/// <param name="itemDfid"></param>
		/// <param name="count"></param>
		public void SendItemDiscardRequest(string itemDfid , int count = 1)
		{
			Debug.LogFormat("ItemService::SendItemDiscardRequest itemDfid:{0} count:{1}", itemDfid,count);


			NetMessage message = new NetMessage();
			message.Request = new NetMessageRequest();
			message.Request.itemDiscard = new ItemDiscardRequest();
			// count defaults to 1, so callers that omit it discard a single item.
			message.Request.itemDiscard.Count = count;
			message.Request.itemDiscard.ItemDfid = itemDfid;


			NetClient.Instance.SendMessage(message);
		}

		private void OnItemDiscardResponse(object sender, NetMessage message)
		{
			if (message.Response.itemDiscard == null)
			{
				return;
			}
			
			var response = message.Response.itemDiscard;
			// Discard answers show a tip only on failure with a message. Any item changes are left
			// to other messages.
			if (response.Result == Result.Failed && string.IsNullOrEmpty(response.Errormsg) == false)
			{
				UIManager.Instance.Show<UITips>().SetContent(response.Errormsg);
			}
		}


        public void SendEquipAffixRecast(string equipItemId, string recastItemId)
        {
            Debug.LogFormat("ItemService::SendEquipAffixRecast equipItemId:{0} recastItemId:{1}", equipItemId,recastItemId);


            NetMessage message = new NetMessage();
            message.Request = new NetMessageRequest();
            message.Request.equipAffixRecast = new EquipAffixRecastRequest();
            message.Request.equipAffixRecast.EquipItemDfid = equipItemId;
            message.Request.equipAffixRecast.RecastItemDfid = recastItemId;


            NetClient.Instance.SendMessage(message);
        }

        private void OnEquipAffixRecastResponse(object sender, NetMessage message)
        {
            if (message.Response.equipAffixRecast == null)
            {
                return;
            }

            var response = message.Response.equipAffixRecast;
            // Recast answers follow the same pattern: a tip on a failure with text, and nothing
            // else.
            if (response.Result == Result.Failed && string.IsNullOrEmpty(response.Errormsg) == false)
            {
                UIManager.Instance.Show<UITips>().SetContent(response.Errormsg);
            }
        }

        /// <summary>
        /// 分解物品请求
        /// </summary>
        /// <param name="itemDfids"></param>
        internal void SendItemEquipDecomposeRequest(List<string> itemDfids)
        {
            // An empty list sends nothing, and no answer or UI follows.
            if (itemDfids.Count <= 0)
                return;
            Debug.LogFormat("ItemService::SendItemEquipDecomposeRequest itemId:{0} ", itemDfids);


            NetMessage message = new NetMessage();
            message.Request = new NetMessageRequest();
            message.Request.itemEquipDecompose = new ItemEquipDecomposeRequest();
            message.Request.itemEquipDecompose.ItemDfids.AddRange(itemDfids);


            NetClient.Instance.SendMessage(message);
        }

        private void OnItemEquipDecomposeResponse(object sender, NetMessage message)
        {
            if (message.Response.itemEquipDecompose == null)
            {
                return;
            }

            var response = message.Response.itemEquipDecompose;

            // Deleted items are applied before added ones, so an id present in both lists ends
            // with its added state.
            ItemManager.Instance.UpdateItems(response.DeleteNItemInfos);
            ItemManager.Instance.UpdateItems(response.AddNItemInfos);

            // Gained items are merged by ItemDfid, summing Count. Two entries for id A with counts
            // 2 and 3 become one entry with count 5. The first entry's object is stored by
            // reference, so its Count is raised in place.
            Dictionary<string, NItemInfo> gainDic = new Dictionary<string, NItemInfo>();
            foreach (var item in response.NItemInfos)
            {
                if (gainDic.ContainsKey(item.ItemDfid))
                {
                    gainDic[item.ItemDfid].Count += item.Count;
                }
                else
                {
                    gainDic[item.ItemDfid] = item;
                }

            }

            // Inventory updates and merging run whatever the result. Only the choice between the
            // gain message box and the error tip depends on it.
            if (response.Result == Result.Success )
            {

                UI.UIManager.Instance.Show<UIMessageBox>().SetItemsMessage(gainDic.Values.ToList(), "分解获得", MessageBoxType.Information, "确定", null, "取消", null);


            }
            else
            {
                UIManager.Instance.Show<UITips>().SetContent(response.Errormsg);


            }

        }

        #endregion
    }
}
