/*
 * Builds a two-level travel picker. The first level has one button per MapTransferDefine entry;
 * the second has, for the selected entry, one button per map the character has passed. RefreshUI
 * stores an optional item id, rebuilds the first-level buttons from DataManager, and selects the
 * first entry. OnZhangJieClick pairs each map id in AllMapID with the block id at the same
 * position in Point. OnMapClick closes the window and asks MapManager to move the player. It uses
 * the stored item through ItemService only when that call returns true.
 */
using HotFix_Project.Manager;
using HotFix_Project.Model;
using HotFix_Project.Services;
using SkillBridge.Message;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace HotFix_Project.UI
{
    public class UIChuanSong:UIWindow
    {
        public GameObject UIGameObject;
        public Transform ZhangJieGroup;
        public Transform MapGroup;
        public Transform ButtonGroup;//没啥用

        //两个item间跳转Prefab
        public GameObject ZhangJieGroupButtonPrefab;//章节组按钮
        public GameObject MapGroupButtonPrefab;//地图组按钮
        public GameObject ButtonGroupButtonPrefab;//按钮组按钮：写死的，不用动态创建和获取信息


        List<GameObject> ZhangJieButtons=new List<GameObject>();//章节组按钮
        List<GameObject> MapButtons = new List<GameObject>();//地图组按钮

        /// <summary>
        /// Stays empty when RefreshUI is called without an argument; in that case a transfer uses
        /// no item.
        /// </summary>
        string ItemDfid;//传个参数吧（通过传送卷轴物品UI动态绑定）
        public override void Init(GameObject uiObj)
        {
            // Guarding here means the Mask listener component is added only once.
            if (UIGameObject != null) return;
            UIGameObject = uiObj;


            //点击遮罩关闭界面
            MyHelpClass.GetChildGameObject(UIGameObject, "Mask").AddComponent<EventTriggerListener>().onClick = (obj)=>Close();


            ZhangJieGroup = MyHelpClass.GetChildComponent<Transform>(UIGameObject, "ZhangJieGroup");
            MapGroup = MyHelpClass.GetChildComponent<Transform>(UIGameObject, "MapGroup");
            ButtonGroup = MyHelpClass.GetChildComponent<Transform>(UIGameObject, "ButtonGroup");

            ZhangJieGroupButtonPrefab = MyHelpClass.GetChildGameObject(UIGameObject, "ZhangJieGroupButtonPrefab");
            MapGroupButtonPrefab = MyHelpClass.GetChildGameObject(UIGameObject, "MapGroupButtonPrefab");
            ButtonGroupButtonPrefab = MyHelpClass.GetChildGameObject(UIGameObject, "ButtonGroupButtonPrefab");

            ZhangJieGroupButtonPrefab.SetActive(false);
            MapGroupButtonPrefab.SetActive(false);
            ButtonGroupButtonPrefab.SetActive(false);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
        }
        public void RefreshUI(string itemDfid="")//itemDfid为使用的传送卷轴物品，可为空
        {
            // Overwritten on every refresh, so each opening uses the item id passed in that call.
            ItemDfid = itemDfid;
            foreach (var item in ZhangJieButtons)
            {
                GameObject.Destroy(item);
            }
            ZhangJieButtons.Clear();

            foreach(var define in DataManager.Instance.MapTransferDefine.Values)//遍历章节define（绑定gameObject）
            {
                GameObject go = GameObject.Instantiate(ZhangJieGroupButtonPrefab, ZhangJieGroup,false);
                // Each button captures its own define, since foreach variables are new on every
                // pass.
                go.GetComponent<Button>().onClick.AddListener(() => OnZhangJieClick(define));
                MyHelpClass.GetChildComponent<Text>(go, "Text").text = define.Name;//子物体改名
                go.SetActive(true);
                ZhangJieButtons.Add(go);
            }

            // Fills the map buttons for the first entry right away, so the second level is not
            // left empty.
            OnZhangJieClick(DataManager.Instance.MapTransferDefine.Values.FirstOrDefault());//默认选择第一个章节

        }
        private void OnZhangJieClick(MapTransferDefine define)
        {
            foreach (var item in MapButtons) GameObject.Destroy(item);//为了重置状态，删除之前建的东西
            MapButtons.Clear();
            //第二个界面，对章节的地图进行分解，注意map、block用“,”分割

            var mapIds = define.AllMapID.Split(',').Where(e=>!string.IsNullOrEmpty(e)).Select(e => int.Parse(e)).ToList();
            // Empty pieces are dropped from both lists, so a trailing comma does no harm. For
            // example, AllMapID "3,5," with Point "10,20" gives maps [3,5] and blocks [10,20], so
            // map 5 transfers to block 20.
            var blockIds = define.Point.Split(',').Where(e => !string.IsNullOrEmpty(e)).Select(e => int.Parse(e)).ToList();

            foreach (var mapId in mapIds)//只显示已通过的地图
            {
                // Maps missing from passMapIds, or any map when passMapIds is null, get no button.
                if (User.Instance.currentNCharacterInfo.passMapIds == null || !User.Instance.currentNCharacterInfo.passMapIds.Contains(mapId)) continue;
                // IndexOf finds the first position, so a map id listed twice uses the first block
                // both times.
                int index = mapIds.IndexOf(mapId);//返回第一次出现的下标(mapId)
                // A map with no block at the same position in Point gets no button.
                if (index >= blockIds.Count) continue;
                int blockId = blockIds[index];
                GameObject go = GameObject.Instantiate(MapGroupButtonPrefab, MapGroup, false);
                go.GetComponent<Button>().onClick.AddListener(() => OnMapClick(mapId,blockId));
                //这样获取更加灵活
                MyHelpClass.GetChildComponent<Text>(go, "Text").text = DataManager.Instance.MapDefine[mapId].Name;
                go.SetActive(true);
                MapButtons.Add(go);
               
            }
        }
        private void OnMapClick(int mapId,int blockId)//真正执行传送与否，并删除物品
        {
            // The window closes before the transfer is tried, whether or not it succeeds.
            Close();//先关闭所有界面
            if(Singleton<MapManager>.Instance.PlayerTransferMap(mapId,blockId))
            {
                // The item is used only when a transfer succeeded and an item id was given.
                if (!string.IsNullOrEmpty(ItemDfid))
                {
                    ItemService.Instance.UseItem(ItemDfid, null);
                }
            }
           
        }
    }
}
