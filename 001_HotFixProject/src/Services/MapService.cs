/*
 * Sends map-move and alien-monster refresh requests, and adds the monsters from refresh replies to
 * MapManager. Only the refresh reply is subscribed here, so map-move requests have no handler in
 * this class.
 */
using HotFix_Project.Manager;
using HotFix_Project.Model;
using Network;
using SkillBridge.Message;
using System;
using UnityEngine;

namespace HotFix_Project.Services
{
    public class MapService : Singleton<MapService>
    {
        public MapService()
        {
            MessageDistributer<object>.Instance.Subscribe(typeof(AlienMonsterRefreshResponse).Name, OnAlienMonsterRefreshResponse);
        }

        public void Init()
        {
            Debug.Log("MapService.Init()");
        }

        /// <summary>
        /// 发送人物地图切换请求
        /// </summary>
        /// <param name="mapDefineId">mapDefineId为默认值是则为地图内切换</param>
        /// <param name="mapBlockId"></param>
        public void SendCharacterMapMoveRequest(int mapDefineId,int mapBlockId)
        {
            // Neither id is checked here; both reach the server unchanged in
            // CharacterMapMoveRequest.
            Debug.LogFormat("MapService.SendCharacterMapMoveRequest() {0} {1}", mapDefineId, mapBlockId);
            NetMessage message = new NetMessage();
            message.Request = new NetMessageRequest();
            message.Request.characterMapMove = new CharacterMapMoveRequest();
            message.Request.characterMapMove.MapDefineId = mapDefineId;
            message.Request.characterMapMove.MapBlockId = mapBlockId;
            NetClient.Instance.SendMessage(message);
        }
        #region 妖灵丹使用刷新
        /// <summary>
        /// 发送妖灵丹使用刷新请求
        /// </summary>
        public void SendAlienMonsterRefreshRequest(int itemDefineId)
        {
            Debug.LogFormat("MapService.SendAlienMonsterRefreshRequest() {0}  ", itemDefineId);
            NetMessage message = new NetMessage();
            message.Request = new NetMessageRequest();
            message.Request.alienMonsterRefresh = new AlienMonsterRefreshRequest();
            // The request carries only ItemDefineId, so no particular item instance is named.
            message.Request.alienMonsterRefresh.ItemDefineId = itemDefineId;
            NetClient.Instance.SendMessage(message);
        }

        private void OnAlienMonsterRefreshResponse(object sender, NetMessage message)
        {
            Debug.LogFormat("MapService.OnAlienMonsterRefreshResponse()    ");
            AlienMonsterRefreshResponse response = message.Response.alienMonsterRefresh;
            // A message without the alienMonsterRefresh part stops here, after the log line above
            // has already been written.
            if (response == null) return;
            // The monster infos from the reply are passed to MapManager.AddAlienMonsters.
            MapManager.Instance.AddAlienMonsters(response.NMapMonsterInfos);
        }
        #endregion
    }
}
