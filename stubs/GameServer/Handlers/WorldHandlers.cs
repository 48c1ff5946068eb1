// Plain stand-in for the game server, written for this project: the world answers (map moves, gathering
// the items placed in the map blocks of Assets/Json/MapDefine.json, auto-hunt and its incense time in
// Properties[82], alien-map monsters, using a teleport scroll or an alien-map item) and exp with its
// Level push. An alien-map item's ParamArray is "monster NpcDefine id, count, map id".
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using SkillBridge.Message;

namespace GameServer
{
    static partial class Handlers
    {
        const int Incense = 82; //摄妖香 seconds left
        static int nextMonsterId = 50001;
        static readonly HashSet<Session> hunting = new HashSet<Session>();
        static readonly Timer incenseTimer = new Timer(BurnIncense, null, 1000, 1000);

        /// <summary>The items lying in the map blocks, a monster by the village, home (洞府) among the
        /// passed maps, 600 s of incense, teleport scrolls and an alien-map item.</summary>
        static void StartingWorld(NCharacterInfo c)
        {
            foreach (var map in Tables.Load("MapDefine").Values)
                foreach (var block in Tables.List(map, "Content"))
                    foreach (var id in (IEnumerable)block["Items"])
                        c.MapItems.Add(new NMapItemInfo { MapDefineId = Tables.Int(map, "ID"), MapBlockId = Tables.Int(block, "ID"), ItemInfo = new NItemInfo { itemDefineId = Convert.ToInt32(id), Count = 1 } });
            c.MapMonsters.Add(new NMapMonsterInfo { MapDefineId = 1, MapBlockId = 503, MonsterId = nextMonsterId++, NpcDefineId = 503, MonsterStrengthType = MonsterStrengthType.MonsterStrengthTypeSlat });
            c.passMapIds = c.passMapIds.Union(new[] { 300 }).ToArray();
            c.Properties[Incense] = 600;
            Own(c, 502, 3); Own(c, 503, 1);
        }

        static void CharacterMapMove(Session s, CharacterMapMoveRequest req, NetMessageResponse res)
        {
            s.Character.mapId = req.MapDefineId;
            s.Character.mapBlockId = req.MapBlockId;
            s.Character.passMapIds = s.Character.passMapIds.Union(new[] { req.MapDefineId }).ToArray();
        }

        static void MapItemGather(Session s, MapItemGatherRequest req, NetMessageResponse res)
        {
            var answer = res.mapItemGather = new MapItemGatherResponse { MapDefineId = req.MapDefineId, MapBlockId = req.MapBlockId };
            var item = s.Character.MapItems.FirstOrDefault(i => i.MapDefineId == req.MapDefineId && i.MapBlockId == req.MapBlockId && i.ItemInfo.itemDefineId == req.ItemDefineId);
            if (item == null)
            {
                answer.Result = Result.Failed;
                answer.Errormsg = "该物品已被采集";
                return;
            }
            s.Character.MapItems.Remove(item);
            GiveItem(s, req.ItemDefineId, item.ItemInfo.Count);
            Push(s, new NStatue { Type = StatusType.MapObjectMonster, Action = StatusAction.Delete, Dfid = req.MapDefineId.ToString(), defineId = req.MapBlockId, Value = req.ItemDefineId });
        }

        static void AutoAttackMonsterRequest(Session s, AutoAttackMonsterRequest req, NetMessageResponse res)
        {
            var answer = res.autoAttackMonsterResponse = new AutoAttackMonsterResponse { IsStart = req.IsStart };
            if (req.IsStart && s.Character.Properties[Incense] <= 0)
            {
                answer.Result = Result.Failed;
                answer.Errormsg = "摄妖香不足，无法开启自动摄妖";
                return;
            }
            lock (hunting)
                if (req.IsStart) hunting.Add(s); else hunting.Remove(s);
        }

        /// <summary>Each second of auto-hunt burns a second of incense, pushed as Properties; the hunt stops at 0.</summary>
        static void BurnIncense(object state)
        {
            Session[] all;
            lock (hunting) all = hunting.ToArray();
            foreach (var s in all)
                lock (s.Server.State)
                {
                    var p = s.Character.Properties;
                    p[Incense] = Math.Max(0, p[Incense] - 1);
                    bool open;
                    lock (s.Server.Sessions) open = s.Server.Sessions.Contains(s);
                    if (p[Incense] == 0 || !open)
                        lock (hunting) hunting.Remove(s);
                    if (!open) continue;
                    Push(s, new NStatue { Type = StatusType.Properties, Action = StatusAction.Update, Metadata = "[" + string.Join(",", p.Select(f => f.ToString(CultureInfo.InvariantCulture))) + "]" });
                    Flush(s);
                }
        }

        static void AlienMonsterRefresh(Session s, AlienMonsterRefreshRequest req, NetMessageResponse res)
        {
            var answer = res.alienMonsterRefresh = new AlienMonsterRefreshResponse();
            if (!Tables.Load("ItemDefine").TryGetValue(req.ItemDefineId, out var item)) return;
            var param = Tables.Ints(item, "ParamArray");
            var blocks = Tables.List(Tables.Load("MapDefine")[param[2]], "Content").Where(b => !Tables.Bool(b, "IsTransfer") && !Tables.Bool(b, "IsGlobalTransfer")).ToList();
            s.Character.MapMonsters.RemoveAll(m => m.MapDefineId == param[2]);
            for (int i = 0; i < param[1]; i++)
                answer.NMapMonsterInfos.Add(new NMapMonsterInfo { MapDefineId = param[2], MapBlockId = Tables.Int(blocks[i % blocks.Count], "ID"), MonsterId = nextMonsterId++, NpcDefineId = param[0], MonsterStrengthType = MonsterStrengthType.MonsterStrengthTypeSlat });
            s.Character.MapMonsters.AddRange(answer.NMapMonsterInfos);
        }

        /// <summary>Uses one of a bag item: a teleport scroll (the client has moved already) or an
        /// alien-map item is used up; an item whose Property is "Exp" gives AddNumber exp.</summary>
        static void ItemUse(Session s, ItemUseRequest req, NetMessageResponse res)
        {
            var answer = res.itemUse = new ItemUseResponse();
            var item = s.Character.Items.FirstOrDefault(i => i.ItemDfid == req.ItemDfid);
            if (item == null || !Tables.Load("ItemDefine").TryGetValue(item.itemDefineId, out var define))
            {
                answer.Result = Result.Failed;
                answer.Errormsg = "物品不存在";
                return;
            }
            var type = (ItemType)Tables.Int(define, "Type");
            var second = (ItemSecondType)Tables.Int(define, "SecondType");
            if (second == ItemSecondType.ChuanSong || type == ItemType.Map)
                TakeItem(s, req.ItemDfid, 1);
            //other kinds of items: their use goes here
            else if (Tables.Str(define, "Property") == "Exp")
            {
                TakeItem(s, req.ItemDfid, 1);
                AddExp(s, Tables.Int(define, "AddNumber"));
            }
            else
            {
                answer.Result = Result.Failed;
                answer.Errormsg = "该物品无法使用";
            }
        }

        /// <summary>Adds exp, raising the level while it reaches the level's ExpDefine.Exp, and pushes Level.</summary>
        internal static void AddExp(Session s, long exp)
        {
            var c = s.Character;
            var levels = Tables.Load("ExpDefine");
            c.Exp += exp;
            while (levels.TryGetValue(c.Level, out var row) && levels.ContainsKey(c.Level + 1) && c.Exp >= Convert.ToInt64(row["Exp"]))
            {
                c.Exp -= Convert.ToInt64(row["Exp"]);
                c.Level++;
            }
            Push(s, new NStatue { Type = StatusType.Level, Action = StatusAction.Update, Value = (int)c.Exp, defineId = c.Level, Properties = c.Properties });
        }

        /// <summary>Sends the queued pushes now, outside a request.</summary>
        internal static void Flush(Session s)
        {
            foreach (var push in s.TakePushes()) s.Send(push);
        }
    }

    public static class World
    {
        /// <summary>Gives exp to the character of that name who is in the world; its Level push goes out at once.</summary>
        public static void AddExp(this Server server, string characterName, long exp)
        {
            lock (server.State)
            {
                Session s;
                lock (server.Sessions) s = server.Sessions.First(x => x.Character?.Name == characterName);
                Handlers.AddExp(s, exp);
                Handlers.Flush(s);
            }
        }
    }
}
