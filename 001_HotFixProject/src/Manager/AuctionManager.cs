/*
 * Holds two auction lists for the UI. One is the player's own listings, changed by Add and Delete
 * status pushes. The other is the latest page of query results, stored with its page numbers. Each
 * list has its own update callback, raised after every change to it.
 */
using HotFix_Project.Services;
using System;
using System.Collections.Generic;
using SkillBridge.Message;
using System.Linq;

namespace HotFix_Project.Manager
{
    public class AuctionManager : Singleton<AuctionManager>
    {
        public int CurrentPage { get; private set; }

        public int TotalPageNumber { get; private set; }

        //玩家自己发布的拍卖信息
        public List<NAuctionInfo> NAuctionInfos = new List<NAuctionInfo>();
        //查询出的拍卖信息
        public List<NAuctionInfo> QueryAuctionInfos = new List<NAuctionInfo>();

        //查询的拍卖信息更新
        public Action OnQueryAuctionInfoUpdate;
        //玩家自己发布的拍卖信息更新
        public Action OnNAuctionInfosUpdate;

        public void Init(List<NAuctionInfo> nAuctionInfos)
        {
            // Stores the caller's list itself, so later Add and Delete changes happen in that same
            // list.
            this.NAuctionInfos = nAuctionInfos;


            StatusService.Instance.RegisterStatusNotify(StatusType.Auction, OnAuctionChange);
        }





        /// <summary>
        /// 监控拍卖行变化
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        private bool OnAuctionChange(NStatue status)
        {

            // Any action other than Add and Delete changes nothing, yet the own-listings callback
            // below still fires.
            switch (status.Action)
            {
                case StatusAction.Add:
                    NAuctionInfos.Add(status.NAuctionInfo);
                    break;

                case StatusAction.Delete:
                    // Matches by AuctionDfid, not by reference, because the pushed info is a
                    // separate object; an unknown id leaves the list unchanged.
                    NAuctionInfo nAuctionInfo = NAuctionInfos.Where(e => e.AuctionDfid == status.NAuctionInfo.AuctionDfid).FirstOrDefault();
                    if (nAuctionInfo != null)
                        NAuctionInfos.Remove(nAuctionInfo);
                    break;

            }
            //刷新自己拍卖项
            if (OnNAuctionInfosUpdate != null)
                OnNAuctionInfosUpdate();

            return true;
        }

        /// <summary>
        /// 更新查询出的拍卖信息
        /// </summary>
        /// <param name="nAuctionInfos"></param>
        /// <param name="currentPage"></param>
        /// <param name="totalPageNumber"></param>
        public void SetQueryAuctionInfos(List<NAuctionInfo> nAuctionInfos, int currentPage, int totalPageNumber)
        {
            // The previous results are replaced whole, not merged; CurrentPage and TotalPageNumber
            // are set before the callback so listeners read matching values.
            this.QueryAuctionInfos = nAuctionInfos;
            this.CurrentPage = currentPage;
            this.TotalPageNumber = totalPageNumber;
            if (OnQueryAuctionInfoUpdate != null)
                OnQueryAuctionInfoUpdate();
        }
    }
}
