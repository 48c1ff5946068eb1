/*
 * Client side of the auction house. Four send methods each build a NetMessage holding one request
 * and pass it to NetClient. Four handlers, subscribed by response type name in the constructor,
 * handle the matching replies. Add and buy replies only produce a tip, and the query reply hands a
 * page of auction records with its page numbers to AuctionManager. The remove reply runs the
 * caller's callback on success; that callback lives in a single field between a remove request and
 * the next remove reply.
 */
using System;
using System.Collections.Generic;
using SkillBridge.Message;
using UnityEngine;
using Network;
using HotFix_Project.Manager;
using HotFix_Project.UI;


namespace HotFix_Project.Services
{
    public class AuctionService : Singleton<AuctionService>
    {
        /// <summary>The callback of the last SendRemoveAuctionRequest, run when its answer is a success.</summary>
        System.Action removeAuctionCallBack;

        public void Init()
        {
            Debug.Log("AuctionService.Init()");
        }

        /// <summary>
        /// Subscriptions are made once per instance, when the singleton is built.
        /// </summary>
        public AuctionService()
        {
            MessageDistributer<object>.Instance.Subscribe(typeof(AddAuctionResponse).Name, OnAddAuctionResponse);
            MessageDistributer<object>.Instance.Subscribe(typeof(RemoveAuctionResponse).Name, OnRemoveAuctionResponse);
            MessageDistributer<object>.Instance.Subscribe(typeof(BuyAuctionItemResponse).Name, OnBuyAuctionItemResponse);
            MessageDistributer<object>.Instance.Subscribe(typeof(QueryAuctionsResponse).Name, OnQueryAuctionsResponse);


        }

        public void SendAddAuctionRequest(string itemDfid, int itemCount, int moneyDefineId, int sumPrice)
        {
            Debug.LogFormat("SendAddAuctionRequest {0}", itemDfid);
            NetMessage message = new NetMessage();
            message.Request = new NetMessageRequest();
            message.Request.addAuction = new AddAuctionRequest();
            message.Request.addAuction.ItemDfid = itemDfid;
            message.Request.addAuction.ItemCount = itemCount;
            message.Request.addAuction.MoneyDefineId = moneyDefineId;
            message.Request.addAuction.SumPrice = sumPrice;
            NetClient.Instance.SendMessage(message);
        }

        private void OnAddAuctionResponse(object sender, NetMessage message)
        {
            if (message.Response.addAuction == null) return;
            AddAuctionResponse addAuctionResponse = message.Response.addAuction;
            // A failure with an empty error text matches neither branch and shows nothing.
            if (addAuctionResponse.Result == Result.Failed && !string.IsNullOrEmpty(addAuctionResponse.Errormsg))
            {
                UIManager.Instance.Show<UITips>().SetContent(addAuctionResponse.Errormsg);
            }
            else if (addAuctionResponse.Result == Result.Success)
            {
                UIManager.Instance.Show<UITips>().SetContent("上架成功");
            }
        }

        /// <summary>
        /// 发送下架请求
        /// </summary>
        /// <param name="auctionDfid"></param>
        public void SendRemoveAuctionRequest(string auctionDfid, System.Action successAction = null)
        {
            Debug.LogFormat("SendRemoveAuctionRequest {0}", auctionDfid);
            NetMessage message = new NetMessage();
            message.Request = new NetMessageRequest();
            message.Request.removeAuction = new RemoveAuctionRequest();
            message.Request.removeAuction.AuctionDfid = auctionDfid;
            // Only one callback is held. A second remove sent before the first reply overwrites
            // the first callback, and the next reply runs whichever one is stored.
            removeAuctionCallBack = successAction;
            NetClient.Instance.SendMessage(message);
        }

        private void OnRemoveAuctionResponse(object sender, NetMessage message)
        {
            if (message.Response.removeAuction == null) return;
            RemoveAuctionResponse removeAuctionResponse = message.Response.removeAuction;
            // The error tip and the callback are separate checks, and a failed reply never runs
            // the callback.
            if (removeAuctionResponse.Result == Result.Failed && !string.IsNullOrEmpty(removeAuctionResponse.Errormsg))
            {
                UIManager.Instance.Show<UITips>().SetContent(removeAuctionResponse.Errormsg);
            }
            if (removeAuctionResponse.Result == Result.Success && removeAuctionCallBack != null)
                removeAuctionCallBack();
            // Cleared after every remove reply, success or failure, so each stored callback runs
            // at most once.
            removeAuctionCallBack = null;
        }

        /// <summary>
        /// 发送购买请求
        /// </summary>
        /// <param name="auctionDfid"></param>
        public void SendBuyAuctionItemRequest(string auctionDfid)
        {
            Debug.LogFormat("SendBuyAuctionItemRequest {0}", auctionDfid);
            NetMessage message = new NetMessage();
            message.Request = new NetMessageRequest();
            message.Request.buyAuctionItem = new BuyAuctionItemRequest();
            message.Request.buyAuctionItem.AuctionDfid = auctionDfid;
            NetClient.Instance.SendMessage(message);
        }

        private void OnBuyAuctionItemResponse(object sender, NetMessage message)
        {
            if (message.Response.buyAuctionItem == null) return;
            BuyAuctionItemResponse buyAuctionItemResponse = message.Response.buyAuctionItem;
            // Same pattern as the add reply: a failure without text is silent.
            if (buyAuctionItemResponse.Result == Result.Failed && !string.IsNullOrEmpty(buyAuctionItemResponse.Errormsg))
            {
                UIManager.Instance.Show<UITips>().SetContent(buyAuctionItemResponse.Errormsg);
            }
            else if (buyAuctionItemResponse.Result == Result.Success)
            {
                UIManager.Instance.Show<UITips>().SetContent("购买成功");
            }
        }


        /// <summary>
        /// 发送查询请求 四个参数的意义分别为：查询指定物品Id标识集合、查询指定物品品质枚举集合、指定页码，每页显示数量
        /// </summary>
        /// <param name="queryItemDefineIds"></param>
        /// <param name="queryQualityList"></param>
        /// <param name="page"></param>
        /// <param name="pageSize"></param>
        public void SendQueryAuctionsRequest(List<int> queryItemDefineIds, int page, int pageSize, List<int> queryQualityList)
        {
            Debug.LogFormat("SendQueryAuctionsRequest {0}", page);
            NetMessage message = new NetMessage();
            message.Request = new NetMessageRequest();
            message.Request.queryAuctions = new QueryAuctionsRequest();
            // Both lists must be non-null because ToArray is called on them; an empty list is sent
            // as an empty array. Note the argument order: page and pageSize sit between the id
            // list and the quality list.
            message.Request.queryAuctions.ItemDefineIds = queryItemDefineIds.ToArray();
            message.Request.queryAuctions.ItemQualitys = queryQualityList.ToArray();
            message.Request.queryAuctions.Page = page;
            message.Request.queryAuctions.PageSize = pageSize;
            NetClient.Instance.SendMessage(message);
        }

        private void OnQueryAuctionsResponse(object sender, NetMessage message)
        {
            // Each handler first checks its own response part, so a reply carrying a different
            // part is ignored here.
            if (message.Response.queryAuctions == null) return;
            QueryAuctionsResponse queryAuctionsResponse = message.Response.queryAuctions;
            // Only a failure with error text stops here. A failure with empty text falls into the
            // else branch and still passes the reply's records and page numbers on.
            if (queryAuctionsResponse.Result == Result.Failed && !string.IsNullOrEmpty(queryAuctionsResponse.Errormsg))
            {
                UIManager.Instance.Show<UITips>().SetContent(queryAuctionsResponse.Errormsg);
            }
            else
            {
                // AuctionManager receives the reply's own CurrentPage and PageTotalNumber.
                AuctionManager.Instance.SetQueryAuctionInfos(queryAuctionsResponse.NAuctionInfos, queryAuctionsResponse.CurrentPage, queryAuctionsResponse.PageTotalNumber);
            }
        }
    }
}
