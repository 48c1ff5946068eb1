/*
 * Keeps the world map for the current character. It builds clickable block objects from a map
 * definition's JSON, places the player piece, and on each tick turns clicks or touches into block
 * selections. A selected block opens a transfer prompt or fills the lower UI panel with its NPCs,
 * items, monsters and altar. MapMonsters, MapAltars and MapAltarsBlockId are keyed by map define
 * id and are changed by server status notifications, battle results and task updates. The
 * parameterless Init must run before PlayerEnterMap, because it fetches the camera and starts the
 * async prefab loads. The small PrescriptionManager keeps a list of prescription items and signals
 * the UI when it changes.
 */
using DG.Tweening;
using HotFix_Project.Model;
using HotFix_Project.Services;
using HotFix_Project.UI;
using HotFix_Project.UI.UIMainFormDown;
using LitJson;
using SkillBridge.Message;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.EventSystems;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace HotFix_Project.Manager
{
    public class MapManager : Singleton<MapManager>
    {
        /// <summary>
        /// Root object that parents every block and the player. A non-null value marks Init as
        /// done, so a second Init call returns at once.
        /// </summary>
        public GameObject MapManagerObj;
        Camera Camera;
        /// <summary>
        /// Filled only when the Addressables load completes. Until then it is null, so
        /// PlayerEnterMap cannot instantiate blocks yet.
        /// </summary>
        GameObject MapBlockPrefab;
        GameObject PlayerPrefab;

        public Player Player;
        public MapDefine CurrentMapDefine;
        public GameObject CurrentSelectMapBlock;
        /// <summary>
        /// Links each instantiated block object to its parsed info, so a raycast hit object can be
        /// resolved to block data. PlayerEnterMap rebuilds it and ClearMap empties it.
        /// </summary>
        public Dictionary<GameObject,MapBlockInfo> MapBlocks = new Dictionary<GameObject, MapBlockInfo>();

        public Item ActiveAlienMapItem;
        public MapDefine ActiveAlienMapDefine;
        /// <summary>
        /// Entries left for the active alien map. Choosing a new item sets it to 6, and each later
        /// entry without an item uses one.
        /// </summary>
        public int EnterAlienMapTime;

        /// <summary>
        /// Monster entries grouped by map define id. Each entry's MapBlockId places it on a block
        /// of that map.
        /// </summary>
        public Dictionary<int,List<NMapMonsterInfo>> MapMonsters=new Dictionary<int, List<NMapMonsterInfo>>();
        /// <summary>
        /// Shares its keys with MapAltarsBlockId. Both are set together in Init(list) and removed
        /// together in OnBattleFinished, so code checks this one and then indexes the other.
        /// </summary>
        public Dictionary<int,AltarDenfine> MapAltars=new Dictionary<int, AltarDenfine>();
        public Dictionary<int,int> MapAltarsBlockId=new Dictionary<int, int>();

        public Action OnMapChange;

        public int CurrentBattleNpc;
        /// <summary>
        /// When non-zero after a battle, OnBattleFinished removes the current map's altar and
        /// resets this to 0.
        /// </summary>
        public int CurrentMapAltarId;

        //上一次发送坐标到服务器需要10秒
        float SyncCharacterMapTimer=10;
        /// <summary>
        /// Last map and block sent to the server. They start at -1, so the first sync goes out for
        /// any map or block whose id is not -1.
        /// </summary>
        float LastSyncMapId=-1;
        float LastSyncBlockId=-1;

        public bool AutoAttackMonster = false;
        /// <summary>
        /// Reset to 0 whenever a battle finishes.
        /// </summary>
        public float AutoAttackMonsterTimeCountDown = 0;


        /// <summary>
        /// 初始化地图 加载两个预制体
        /// 加敌人状态改变监听
        /// 加物品状态改变监听
        /// </summary>
        public void Init()
        {
            if (MapManagerObj != null)
                return;
            MapManagerObj = new GameObject("MapManager");
            // Keeps the root, and with it every block and the player, alive across scene loads.
            GameObject.DontDestroyOnLoad(MapManagerObj);
            // Found by the object name "Camera". It is used for click raycasts and is moved by a
            // tween on each new selection.
            Camera=GameObject.Find("Camera").GetComponent<Camera>(); 
            // The load completes asynchronously, so this method returns before the prefab is set.
            Addressables.LoadAssetAsync<GameObject>("MapBlock").Completed += (handle) =>
            {
                MapBlockPrefab = handle.Result;
            };
            Addressables.LoadAssetAsync<GameObject>("Player").Completed += (handle) =>
            {
                PlayerPrefab = handle.Result;
            };

            // Removing the handler before adding it keeps Update subscribed exactly once.
            Main.OnFixedUpdate -= Update; 
            Main.OnFixedUpdate += Update;

            // Status notifications for map items and monsters are routed to the two handlers
            // below, which edit the shared dictionaries and refresh the selected block.
            StatusService.Instance.RegisterStatusNotify(StatusType.MapObjectMonster, OnMapItemChange);
            StatusService.Instance.RegisterStatusNotify(StatusType.MapMonster, OnMapMonsterChange);

            BattleService.Instance.OnBattleFinished += OnBattleFinished;
            //监听任务改变刷新世界
            TaskManager.Instance.OnTaskUpdate += RefreshCurrentBlock;
        }
        //给外域地图使用的初始化
        internal void AddAlienMonsters(List<NMapMonsterInfo> nMapMonsterInfos)
        {
            // Appends to the existing lists without clearing them, unlike Init(list). Each entry
            // goes to the list of its own MapDefineId, which is created on first use.
            foreach (var mapMonster in nMapMonsterInfos)
            {
                if (!MapMonsters.ContainsKey(mapMonster.MapDefineId))
                    MapMonsters[mapMonster.MapDefineId] = new List<NMapMonsterInfo>();
                MapMonsters[mapMonster.MapDefineId].Add(mapMonster);
            }
        }
        /// <summary>
        /// 人物登录前的初始化
        /// 加载怪物数据
        /// 创建祭坛数据
        /// </summary>
        /// <param name="NMapMonsterInfos"></param>
        public void Init(List<NMapMonsterInfo> NMapMonsterInfos)
        {
            // Only the monster data is cleared. Altar entries from an earlier call stay in place
            // for maps whose roll fails this time.
            MapMonsters.Clear();
            foreach (var mapMonster in NMapMonsterInfos)
            {
                if (!MapMonsters.ContainsKey(mapMonster.MapDefineId))
                    MapMonsters[mapMonster.MapDefineId]=new List<NMapMonsterInfo>();
                MapMonsters[mapMonster.MapDefineId].Add(mapMonster);
            }
            var random = new System.Random();
            foreach (var mapDefine in DataManager.Instance.MapDefine.Values)
            {
                // random.Next(100) returns 0 to 99. An AltarPercent of 30 passes for draws 0 to
                // 29, which is a 30 in 100 chance; 0 never passes and 100 always does.
                if (mapDefine.Altar > 0 && random.Next(100)<mapDefine.AltarPercent)
                {
                    MapAltars[mapDefine.ID] = DataManager.Instance.AltarDenfine[mapDefine.Altar];
                    List<MapBlockInfo> mapBlockInfos = LitJson.JsonMapper.ToObject<List<MapBlockInfo>>(mapDefine.Content);
                    // Draws blocks at random, repeats allowed, until it finds one that is neither
                    // kind of transfer block. That block's id becomes the altar block for this
                    // map.
                    while (true)
                    {
                        //随机抽一个地图块当祭坛
                        var blockInfo = mapBlockInfos[random.Next(mapBlockInfos.Count)];
                        //不能生成在转送门上
                        if(!blockInfo.IsTransfer && !blockInfo.IsGlobalTransfer)
                        {
                            MapAltarsBlockId[mapDefine.ID] = blockInfo.ID;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For items, Dfid holds the map id as a string, defineId the block id, and Value the item
        /// define id. Delete removes the first matching entry; Add appends a new entry with Count
        /// 1.
        /// </summary>
        private bool OnMapItemChange(NStatue status)
        {
            if (status.Action == StatusAction.Delete)
            {
                // int.Parse throws FormatException when Dfid is not an integer string.
                var statusItem = Singleton<User>.Instance.currentNCharacterInfo.MapItems.Where(e=>
                    e.MapDefineId==int.Parse(status.Dfid) && e.MapBlockId==status.defineId && e.ItemInfo.itemDefineId == status.Value
                ).FirstOrDefault();
                if(statusItem!=null)
                {
                    Singleton<User>.Instance.currentNCharacterInfo.MapItems.Remove(statusItem);
                    // The view is refreshed only when an entry was actually removed.
                    RefreshCurrentBlock();
                }
                
            }
            else if (status.Action == StatusAction.Add)
            {
                Singleton<User>.Instance.currentNCharacterInfo.MapItems.Add(new NMapItemInfo
                {
                    MapDefineId = int.Parse(status.Dfid),
                    MapBlockId = status.defineId,
                    ItemInfo=new NItemInfo
                    {
                        itemDefineId = status.Value,
                        Count=1
                    }
                });
                RefreshCurrentBlock();
            }
            
            return true;
        }
        /// <summary>
        /// 某个怪物状态改变(增减)的处理
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        private bool OnMapMonsterChange(NStatue status)
        {
            //删除怪物
            if (status.Action == StatusAction.Delete)
            {
                // For monsters, the roles are reversed: defineId is the map key and Dfid is the
                // monster id. MapMonsters[key] throws KeyNotFoundException when that map has no
                // list.
                int key = status.defineId;
                var statusMapMonster=MapMonsters[key].Where(e=>e.MonsterId==int.Parse(status.Dfid)).FirstOrDefault();
                if(statusMapMonster != null)
                {
                    MapMonsters[key].Remove(statusMapMonster);
                    RefreshCurrentBlock();
                }
            }
            else if (status.Action == StatusAction.Add)
            {
                //这里只有极品怪会用到，只需添加
                if (!MapMonsters.ContainsKey(status.NMapMonsterInfo.MapDefineId))
                    MapMonsters[status.NMapMonsterInfo.MapDefineId] = new List<NMapMonsterInfo>();
                // An added monster does not refresh the selected block, unlike a deleted one.
                MapMonsters[status.NMapMonsterInfo.MapDefineId].Add(status.NMapMonsterInfo);
            }
            return true;
        }
        /// <summary>
        /// 进入外域地图
        /// </summary>
        /// <param name="selectedMapItem">选中的物品</param>
        public void EnterAlienMap(Item selectedMapItem = null)
        {
            // 没有选中则直接进入地图
            if (selectedMapItem == null)
            {
                // Called without an item and no alien map chosen earlier, it does nothing.
                if (ActiveAlienMapItem == null)
                    return;
                // Choosing an item sets the count to 6 and enters without using one. Later calls
                // use one each, so after a choice there are 6 re-entries; the seventh call shows
                // the tip and returns.
                if(EnterAlienMapTime <=0)
                {
                    UIManager.Instance.Show<UITips>().SetContent("进入次数不足",1.2f,null);
                    return;
                }
                EnterAlienMapTime--;
                PlayerTransferMap(ActiveAlienMapDefine.ID, 1);
            }
            else
            {
                ActiveAlienMapItem = selectedMapItem;
                EnterAlienMapTime = 6;
                // Splits ParamArray on commas, drops empty parts and parses the rest. For example,
                // "3,,5,12" gives [3,5,12], and index 2 gives map 12. A non-numeric part makes
                // int.Parse throw.
                var dynamicMapInfo=selectedMapItem.ItemDefine.ParamArray.Split(',').Where(e=>!string.IsNullOrEmpty(e)).Select<string,int>(e=>int.Parse(e)).ToArray();
                int mapId=dynamicMapInfo[2];
                ActiveAlienMapDefine=DataManager.Instance.MapDefine[mapId];
                // Asks the server to refresh the alien monsters for this item's define id before
                // moving the player to block 1.
                MapService.Instance.SendAlienMonsterRefreshRequest(ActiveAlienMapItem.ItemDefine.ID);
                PlayerTransferMap(ActiveAlienMapDefine.ID, 1);
            }
        }
        /// <summary>
        /// 角色进入地图
        /// </summary>
        public void PlayerEnterMap(int mapBlockId=0)
        {
            
            //清除上一张地图的地图块
            ClearMap();
            //实例化新地图
            int mapId = Singleton<User>.Instance.currentNCharacterInfo.mapId;
            // The map id is read from the character info, so callers set mapId before calling this
            // method.
            MapDefine mapDefine = DataManager.Instance.MapDefine[mapId];
            //记录当前地图数据
            CurrentMapDefine = mapDefine;
            // 判断是不是要追杀怪物
            var taskInfo = Singleton<TaskManager>.Instance.NTaskInfos.Where(e=>e.Status==TaskStatus.Progress &&
                                                     DataManager.Instance.NewTaskDenfine[e.TaskDefineId].TaskTargetType==TaskTargetType.KillMonster).FirstOrDefault();
            if (taskInfo!=null)
            {
                var taskDefine= DataManager.Instance.NewTaskDenfine[taskInfo.TaskDefineId];
                if (MapMonsters.ContainsKey(CurrentMapDefine.ID))
                {
                    // Drops the UniqueMonster entries from this map's list, then adds the task
                    // target as a monster on block 5, using TaskTargetID as both monster id and
                    // NPC define id.
                    MapMonsters[CurrentMapDefine.ID] = MapMonsters[CurrentMapDefine.ID].Where(e => 
                    DataManager.Instance.NpcDefine[e.NpcDefineId].NpcType !=NpcType.UniqueMonster).ToList();
                }
                else
                {
                    MapMonsters[CurrentMapDefine.ID] = new List<NMapMonsterInfo>();
                }
                MapMonsters[CurrentMapDefine.ID].Add(new NMapMonsterInfo
                {
                    MapBlockId = 5,
                    MapDefineId = CurrentMapDefine.ID,
                    MonsterId = taskDefine.TaskTargetID,
                    NpcDefineId = taskDefine.TaskTargetID,
                    MonsterStrengthType = MonsterStrengthType.Tujian
                });
            }

            //实例化所有地图块
            List<MapBlockInfo> mapBlockInfos = LitJson.JsonMapper.ToObject<List<MapBlockInfo>>(mapDefine.Content);
            foreach (var blockInfo in mapBlockInfos)
            {
                // Every block is parented to the root, so ClearMap and DontDestroyOnLoad cover it.
                GameObject mapBlock = GameObject.Instantiate(MapBlockPrefab, MapManagerObj.transform,false);
                GameObject TaskIcon = MyHelpClass.GetChildGameObject(mapBlock, "Task");
                GameObject BattleIcon = MyHelpClass.GetChildGameObject(mapBlock, "Battle");
                GameObject AltarIcon = MyHelpClass.GetChildGameObject(mapBlock, "Altar");
                // All three icons start hidden. RefreshBlockIcon turns them on after a regular
                // block is selected.
                TaskIcon.SetActive(false);
                BattleIcon.SetActive(false);
                AltarIcon.SetActive(false);

                mapBlock.transform.position = CommonUtiles.StringToVector3(blockInfo.Pos);
                mapBlock.GetComponent<SpriteRenderer>().sprite = CommonUtiles.GetSprite(blockInfo.Icon);
                // Depth sets the draw order. The transfer effect below copies it, so the effect
                // draws at the same layer as its block.
                mapBlock.GetComponent<SpriteRenderer>().sortingOrder = blockInfo.Depth;
                //判断地图块是不是传送门
                if(blockInfo.IsTransfer || blockInfo.IsGlobalTransfer)
                {
                    // The effect loads asynchronously. Since C# 5, foreach makes a new blockInfo
                    // for each pass, so each callback reads its own block's Depth.
                    Addressables.InstantiateAsync("MapBlockTransferEffect", mapBlock.transform, false, true).Completed += (handle) =>
                    {
                        handle.Result.GetComponent<Renderer>().sortingOrder = blockInfo.Depth;
                    };
                }
                MapBlocks[mapBlock] = blockInfo;
            }
            //实例化人物
            GameObject playerObject = GameObject.Instantiate(PlayerPrefab, MapManagerObj.transform,false);
            // Player wraps the new object. ClearMap destroys that object on the next map change.
            Player = new Player(playerObject);
            string playerIcon = CommonUtiles.GetHeadImageName(Singleton<User>.Instance.currentNCharacterInfo.Class, Singleton<User>.Instance.currentNCharacterInfo.Gender);
            Player.SetPlayerIcon(CommonUtiles.GetSprite(playerIcon));

            // mapBlockId must match some block's ID; the default of 0 needs a block with ID 0.
            // With no match, FirstOrDefault returns a pair with a null Key, and the next line then
            // fails.
            var block=MapBlocks.Where(e=>e.Value.ID==mapBlockId).FirstOrDefault();
            //设置玩家位置
            Player.GameObject.transform.position = block.Key.transform.position;
            // ClearMap leaves CurrentSelectMapBlock pointing at an old block, so the new block
            // counts as a change. The player and camera then move to it, and its UI or transfer
            // prompt is shown.
            OnMapBlockClick(block.Key);

            //触发地图改变的回调函数
            if (OnMapChange != null)
                OnMapChange();
        }
        /// <summary>
        /// 刷新图标需不需要显示
        /// </summary>
        public void RefreshBlockIcon()
        {
            // Turns every icon off and then on again for each block, so an icon only shows while
            // its condition still holds.
            foreach (var blockPair in MapBlocks)
            {
                int CurrentMapId = CurrentMapDefine.ID;
                GameObject blockObject = blockPair.Key;
                MapBlockInfo blockInfo = blockPair.Value;

                GameObject TaskIcon = MyHelpClass.GetChildGameObject(blockObject, "Task");
                GameObject BattleIcon = MyHelpClass.GetChildGameObject(blockObject, "Battle");
                GameObject AltarIcon = MyHelpClass.GetChildGameObject(blockObject, "Altar");

                //每次都把图标关掉
                TaskIcon.SetActive(false);
                BattleIcon.SetActive(false);
                AltarIcon.SetActive(false);
                //是祭坛就把图标显示
                if (MapAltars.ContainsKey(CurrentMapId) && MapAltarsBlockId[CurrentMapId] == blockInfo.ID)
                {
                    AltarIcon.SetActive(true);
                }
                // Only the first unfinished or in-progress task decides the task icons. Blocks
                // with its FindNpc target, or with a monster matching its KillMonster target, get
                // the icon.
                var ntaskInfo = Singleton<TaskManager>.Instance.NTaskInfos.Where(e=>e.Status==TaskStatus.Unfinished || e.Status==TaskStatus.Progress).FirstOrDefault();
                if (ntaskInfo != null)
                {
                    NewTaskDenfine newTaskDenfine = DataManager.Instance.NewTaskDenfine[ntaskInfo.TaskDefineId];
                    if (newTaskDenfine.TaskTargetType == TaskTargetType.FindNpc)
                    {
                        //目标npc出现在这个block中就把这个block上的task图标打开
                        if (blockInfo.Npcs.Contains(newTaskDenfine.TaskTargetID))
                        {
                            TaskIcon.SetActive(true);
                        }
                    }
                    else if (newTaskDenfine.TaskTargetType == TaskTargetType.KillMonster)
                    {
                        if (MapMonsters.ContainsKey(CurrentMapDefine.ID) &&
                            MapMonsters[CurrentMapDefine.ID].Where(
                                e => e.NpcDefineId == newTaskDenfine.TaskTargetID && e.MapBlockId == blockInfo.ID).FirstOrDefault() != null)
                        {
                            TaskIcon.SetActive(true);
                        }
                    }
                }
                // The battle icon shows only for blocks holding a monster whose strength type is
                // Zhizunbao.
                if (MapMonsters.ContainsKey(CurrentMapId) && MapMonsters[CurrentMapId].Where(e => e.MapBlockId == blockInfo.ID && e.MonsterStrengthType==MonsterStrengthType.Zhizunbao).FirstOrDefault() != null)
                {
                    BattleIcon.SetActive(true);
                }
            }
        }
        /// <summary>
        /// 角色前往某地图
        /// mapId地图Id，blockId地图块Id
        /// </summary>
        /// <param name="mapId"></param>
        public bool PlayerTransferMap(int mapId, int blockId)
        {
            // Needs a map entered before, because a null CurrentMapDefine throws here. Returns
            // false without moving when the target is the current map.
            if (CurrentMapDefine.ID == mapId)
                return false;
            //角色地图数据先改
            Singleton<User>.Instance.currentNCharacterInfo.mapId = mapId;
            PlayerEnterMap(blockId);
            return true;
        }
        /// <summary>
        /// 清除地图
        /// </summary>
        public void ClearMap()

        {
            // Unity's Destroy removes the objects at the end of the frame. The dictionary is
            // emptied at once, so no lookup can reach the old blocks.
            foreach (var key in MapBlocks.Keys)
                GameObject.Destroy(key);
            MapBlocks.Clear();
            if (Player != null)
                GameObject.Destroy(Player.GameObject);
            Player = null;
        }
        /// <summary>
        /// 刷新当前块
        /// </summary>
        public void RefreshCurrentBlock()
        {
            if (CurrentSelectMapBlock == null)
                return;
            // Reuses the click handler. Because the block is already selected, the move and the
            // camera tween are skipped and only the block's content is shown again.
            OnMapBlockClick(CurrentSelectMapBlock);
        }
        /// <summary>
        /// 点击地图块，玩家移动到该地图块，并刷新右下侧的UI界面
        /// </summary>
        /// <param name="mapBlock"></param>
        private void OnMapBlockClick(GameObject mapBlock)
        {
            //判断点击的是不是自身
            if (CurrentSelectMapBlock != mapBlock)
            {
                // Only a new block moves the player piece and the camera. A repeat click still
                // runs the content logic below.
                CurrentSelectMapBlock = mapBlock;
                //玩家棋子移动到该地图块
                Player.GameObject.transform.position = CurrentSelectMapBlock.transform.position;
                Vector3 blockPos = Player.GameObject.transform.position;
                //摄像头移动
                Camera.transform.DOMove(new Vector3(blockPos.x,blockPos.y,-10),1.0f).SetEase(Ease.OutCirc);
               
            }
            // Throws KeyNotFoundException when the object is not a block of the current map.
            MapBlockInfo currentMapBlockInfo = MapBlocks[CurrentSelectMapBlock];
            //判断是不是传送门
            if (currentMapBlockInfo.IsTransfer)
            {
                //弹出传送提示
                UIBattle uIBattle = Singleton<UIManager>.Instance.GetUI<UIBattle>();
                // While the battle UI is visible, a transfer block shows no prompt.
                if (uIBattle != null && uIBattle.UIGameObject.activeSelf)
                {
                    return;
                }

                MapDefine mapDefine=null;
                // A transfer block that points to an unknown map does nothing.
                if (!DataManager.Instance.MapDefine.TryGetValue(currentMapBlockInfo.TransferMapDefineId, out mapDefine))
                    return;
                // On "是" the map id is set and the map is entered directly, not through
                // PlayerTransferMap, so its same-map check does not apply.
                Singleton<UIManager>.Instance.Show<UIMessageBox>().SetMessageBox("提示","您要前往"+mapDefine.Name+"吗？",MessageBoxType.Confirm,"是",()=> {
                    //人物去了具体的地图
                    Singleton<User>.Instance.currentNCharacterInfo.mapId = currentMapBlockInfo.TransferMapDefineId;
                    PlayerEnterMap(currentMapBlockInfo.TransferMapBlockId);
                }, "否");


            }
            else if(currentMapBlockInfo.IsGlobalTransfer)
            {
                //弹出传送窗口
                UIManager.Instance.Show<UIChuanSong>().RefreshUI("");
            }
            else
            {
                //把NovertMapItem中的数据全部清除
                UIMainFormDown.Instance.Clear();
                //创建npcdefine列表
                List<NpcDefine> npcDefines = new List<NpcDefine>();

                //开启的NovertMapItem上设置显示的npcdefine
                foreach (var npcDefineId in currentMapBlockInfo.Npcs)
                {
                    // Throws when a block lists an NPC id with no definition.
                    npcDefines.Add(DataManager.Instance.NpcDefine[npcDefineId]);
                }

                //物品的
                List<ItemDefine> Itemdefines = new List<ItemDefine>();
                //在当前地图中的,在当前User的MapItems中选取mapid=mapid && blockid=blockid
                foreach (var item in Singleton<User>.Instance.currentNCharacterInfo.MapItems.Where(e=>e.MapDefineId==CurrentMapDefine.ID && e.MapBlockId==currentMapBlockInfo.ID))
                {
                    var itemdefine = DataManager.Instance.ItemDefines[item.ItemInfo.itemDefineId];
                    Itemdefines.Add(itemdefine);
                }
                //怪物的
                List<NMapMonsterInfo> monsterInfos = new List<NMapMonsterInfo>();
                //在当前地图的怪物中选取所有mapmonsterBlockId=blockid
                if (MapMonsters.TryGetValue(CurrentMapDefine.ID, out var monsterList))
                {
                    foreach (var monster in monsterList.Where(e => e.MapBlockId == currentMapBlockInfo.ID))
                    {
                        monsterInfos.Add(monster);
                    }
                }

                //初始化NovertMapItem
                AltarDenfine altarDenfine = null;
                // The altar is passed only when this block is the one rolled for the current map.
                if (MapAltars.ContainsKey(CurrentMapDefine.ID) && MapAltarsBlockId[CurrentMapDefine.ID]==currentMapBlockInfo.ID)
                {
                    altarDenfine= MapAltars[CurrentMapDefine.ID];
                }
                UIMainFormDown.Instance.SetData(npcDefines, Itemdefines, monsterInfos, altarDenfine);
                //刷新图标在不在
                RefreshBlockIcon();
            }    
        }

        public bool IsPointerOverUIObject()
        {
            // Raycasts all UI raycasters at the pointer position and returns true on any hit. It
            // is used as the Android check for a pointer over the UI.
            PointerEventData eventData = new PointerEventData(EventSystem.current);
            eventData.position = Input.mousePosition;

            List<RaycastResult> results = new List<RaycastResult>();
            EventSystem.current.RaycastAll(eventData, results);
            return results.Count > 0;
        }

        public void Update()
        {
            if (Player == null)
                return;
            
            // Reacts to a mouse press or to a touch in its Began phase.
            if (Input.GetMouseButtonDown(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began))
            {
                bool isTouchUI=false;
                if (Application.platform == RuntimePlatform.Android)
                {
                    isTouchUI = IsPointerOverUIObject();
                }
                else
                {
                    // With no argument, IsPointerOverGameObject checks the mouse pointer.
                    isTouchUI = EventSystem.current.IsPointerOverGameObject();
                }
                if (!isTouchUI)
                {
                    // A 2D raycast with a zero direction and distance 0 finds colliders under the
                    // point. The mask limits hits to the "Map" layer, so only blocks can be
                    // selected.
                    Vector3 worldPoint = Camera.ScreenToWorldPoint(Input.mousePosition);
                    RaycastHit2D hit = Physics2D.Raycast(worldPoint, Vector2.zero, 0, 1 << LayerMask.NameToLayer("Map"));
                    if (hit.transform != null)
                        OnMapBlockClick(hit.transform.gameObject);
                }
            }
            // The timer resets only when a sync is sent. For example, after 30 seconds on one
            // block nothing is sent; a move at 31 seconds is sent at once, and the next send is
            // then blocked for 10 seconds.
            SyncCharacterMapTimer += Time.deltaTime;
            if (CurrentSelectMapBlock != null && SyncCharacterMapTimer > 10)
            {
                MapBlockInfo mapBlockInfo = null;
                if(MapBlocks.TryGetValue(CurrentSelectMapBlock, out mapBlockInfo))
                {
                    // Sends when the map or the block differs from the last values sent.
                    if (CurrentMapDefine.ID != LastSyncMapId || mapBlockInfo.ID != LastSyncBlockId)
                    {
                        MapService.Instance.SendCharacterMapMoveRequest(CurrentMapDefine.ID, mapBlockInfo.ID);
                        SyncCharacterMapTimer = 0;
                        //给passmapid中添加记录
                        if (Singleton<User>.Instance.currentNCharacterInfo.passMapIds== null)
                            Singleton<User>.Instance.currentNCharacterInfo.passMapIds = new List<int>().ToArray();
                        List<int> passMapids = Singleton<User>.Instance.currentNCharacterInfo.passMapIds.ToList();
                        passMapids.Add(CurrentMapDefine.ID);
                        Singleton<User>.Instance.currentNCharacterInfo.passMapIds= passMapids.ToArray();
                        LastSyncMapId = CurrentMapDefine.ID;
                        LastSyncBlockId = mapBlockInfo.ID;
                    }
                }
            }
        }

        /// <summary>
        /// 战斗结束刷新事件
        /// </summary>
        private void OnBattleFinished()
        {
            //刷新之前清理极品怪
            if (CurrentBattleNpc != 0)
            {
                // After fighting a UniqueMonster, the first UniqueMonster entry of each map's list
                // is collected. Each collected entry is then removed from every list, and
                // CurrentBattleNpc is reset.
                List<NMapMonsterInfo> removedMonsters = new List<NMapMonsterInfo>();
                //极品怪擦除
                if (DataManager.Instance.NpcDefine[CurrentBattleNpc].NpcType == NpcType.UniqueMonster)
                {
                    foreach (var monsters in MapMonsters.Values)
                    {
                        //从地图库里单个查找极品怪找出来放到集合中
                        var monster = monsters.Where(e =>
                            DataManager.Instance.NpcDefine[e.NpcDefineId].NpcType == NpcType.UniqueMonster).FirstOrDefault();
                        if(monster !=null)
                        {
                            removedMonsters.Add(monster);
                        }
                       
                    }
                    //移除地图库中的数据
                    foreach (var monsters in MapMonsters.Values)
                    {
                        foreach (var monster in removedMonsters)
                        {
                            monsters.Remove(monster);
                        }
                    }
                }
                CurrentBattleNpc = 0;
            }
            //刷新之前清理祭坛 
            if (CurrentMapAltarId != 0)
            {
                // Removes the altar from both dictionaries for the current map, so neither its
                // icon nor its panel entry shows again.
                MapAltars.Remove(CurrentMapDefine.ID);
                MapAltarsBlockId.Remove(CurrentMapDefine.ID);
                CurrentMapAltarId = 0;
            }
            AutoAttackMonsterTimeCountDown = 0;
            // Refreshes the selected block after the clean-up, so the panel and icons reflect the
            // removals.
            RefreshCurrentBlock();
        }

        public int GetCurrentMapId()
        {
            // Returns -1 before any map has been entered.
            if(CurrentMapDefine==null)
                return -1;
            return CurrentMapDefine.ID;
        }
        public int GetCurrentMapBlockId()
        {
            // Returns -1 before any block has been selected.
            if (CurrentSelectMapBlock == null)
                return -1;
            return MapBlocks[CurrentSelectMapBlock].ID;
        }
    }
    public class PrescriptionManager : Singleton<PrescriptionManager>
    {
        /// <summary>
        /// Prescription items owned by the character. Init rebuilds the list and Add notifications
        /// append to it.
        /// </summary>
        public List<Item> existPrescriptions = new List<Item>();


        public Action UIPrescriptionRefresh;

        public void Init(List<NCharacterPrescription> nCharacterPrescriptions)
        {
            existPrescriptions.Clear();
            foreach (var nCharacterPrescription in nCharacterPrescriptions)
            {
                Item item = new Item(nCharacterPrescription);
                existPrescriptions.Add(item);
            }
            // Each Init call registers the notify handler with StatusService again.
            StatusService.Instance.RegisterStatusNotify(StatusType.Prescription, OnPrescriptionNotify);
        }

        private bool OnPrescriptionNotify(NStatue status)
        {
            if(status.Action==StatusAction.Add)
            {
                var itemDfid = status.Dfid;
                // An Add looks up the item in ItemManager.Items under the Dfid string. Any other
                // action leaves the list unchanged but still triggers the UI refresh.
                Item item = Singleton<ItemManager>.Instance.Items[itemDfid];
                existPrescriptions.Add(item);
            }
            if (UIPrescriptionRefresh != null)
                UIPrescriptionRefresh();
            return true;
        }
    }
}
