// Plain stand-in for the game server, written for this project: battles against monsters, NPCs and
// altar waves. Each battle runs on a timer thread that fills the speed bars, lets the monsters act,
// ticks the buffs and ends the battle when a side has fallen; damage is the attacker's attack
// (Properties[0]) times the skill's percent. New characters get a skill and two monsters on map 1.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using SkillBridge.Message;

namespace GameServer
{
    static partial class Handlers
    {
        static void StartingSkills(NCharacterInfo c) =>
            c.Skills.Add(new NSkillInfo { SkillDfid = "900", skillDefineId = 900, skillEquiped = 1, NSkillMetadata = new NSkillMetadata() });

        static void StartingBattleMonsters(NCharacterInfo c)
        {
            c.MapMonsters.Add(new NMapMonsterInfo { MapDefineId = 1, MapBlockId = 900, MonsterId = 900, NpcDefineId = 900, MonsterStrengthType = MonsterStrengthType.MonsterStrengthTypeSlat });
            c.MapMonsters.Add(new NMapMonsterInfo { MapDefineId = 1, MapBlockId = 901, MonsterId = 901, NpcDefineId = 901, MonsterStrengthType = MonsterStrengthType.MonsterStrengthTypeBoss });
        }

        static void BattleCreate(Session s, BattleCreateRequest req, NetMessageResponse res)
        {
            var c = s.Character;
            var f = new Fight { Altar = Tables.Row("AltarDenfine", req.MapAltarDefineId) };
            f.Npc = req.NpcDefineId > 0 ? req.NpcDefineId : c?.MapMonsters.FirstOrDefault(m => m.MonsterId == req.MapMonsterId)?.NpcDefineId ?? 0;
            if (c == null || f.Altar == null && Tables.Row("NpcDefine", f.Npc) == null) return;
            var me = new BattlePlayerInfo { PlayerId = c.characterId, IsCharacter = true, IsRed = true, Class = c.Class, Gender = c.Gender, CharacterName = c.Name };
            me.Properties.AddRange(c.Properties);
            f.Info.RedBattlePlayerInfos.Add(me);
            if (f.Altar != null) f.Info.BattleType = BattleType.Altar;
            f.NextWave();
            f.Running = f.Altar == null;    //an altar wave starts when the player chooses to go on
            Fight.All[s] = f;
            res.battleCreate = new BattleCreateResponse();
            res.battleStart = new BattleStartResponse { BattleInfo = f.Info };
            new Thread(() => f.Run(s)) { IsBackground = true, Name = "GameServer.Battle" }.Start();
        }

        static void DischargeSkill(Session s, DischargeSkillRequest req, NetMessageResponse res)
        {
            res.dischargeSkill = new DischargeSkillResponse { Result = Result.Failed, Errormsg = "不在战斗中" };
            if (!Fight.All.TryGetValue(s, out Fight f)) return;
            var me = f.Players.First(p => p.IsCharacter && p.PlayerId == s.Character.characterId);
            var skill = s.Character.Skills.FirstOrDefault(k => k.SkillDfid == req.SkillDfid);
            var side = req.IsRed ? f.Info.RedBattlePlayerInfos : f.Info.BlueBattlePlayerInfos;
            var target = side.FirstOrDefault(p => p.PlayerId == req.TargetPlayerId && Fight.Alive(p)) ?? side.FirstOrDefault(Fight.Alive);
            if (skill == null) res.dischargeSkill.Errormsg = "没有这个技能";
            else if (!f.Running || !Fight.Alive(me) || me.CurrentPathLength < Fight.Full()) res.dischargeSkill.Errormsg = "无法行动";
            else if (target == null) res.dischargeSkill.Errormsg = "请选择一个目标";
            else res.dischargeSkill = f.Cast(me, skill.skillDefineId, skill.skillProficiency, skill.SkillDfid, target);
        }

        static void BattleAltarStart(Session s, BattleAltarStartRequest req, NetMessageResponse res)
        {
            if (!Fight.All.TryGetValue(s, out Fight f) || f.Altar == null) return;
            if (req.IsStart) f.Running = true;
            else f.Finish(s, true);    //retreat with the awards of the waves won
        }

        static void BattleAltarFialedAD(Session s, BattleAltarFialedADRequest req, NetMessageResponse res)
        {
            if (!Fight.Lost.TryGetValue(s, out var items)) return;
            Fight.Lost.Remove(s);
            if (req.AdSuccess) foreach (var i in items) GiveItem(s, i.itemDefineId, i.Count);
        }

        class Fight
        {
            public static readonly Dictionary<Session, Fight> All = new Dictionary<Session, Fight>();
            public static readonly Dictionary<Session, List<NItemInfo>> Lost = new Dictionary<Session, List<NItemInfo>>();   //altar awards an ad can bring back
            static readonly Random random = new Random();
            const float Tick = 0.1f;

            public readonly BattleInfo Info = new BattleInfo();
            public Dictionary<string, object> Altar;
            public int Npc, Wave;
            public bool Running;
            readonly List<NItemInfo> earned = new List<NItemInfo>();
            readonly List<Buff> buffs = new List<Buff>();
            class Buff { public BattlePlayerInfo Target; public float Damage, Period, Next; public int Left; }

            static double Num(Dictionary<string, object> row, string key) => row != null && row.TryGetValue(key, out object v) && v != null ? Convert.ToDouble(v) : 0;
            public static float Full() => (float)(100 * Num(Tables.Row("CommonDefine", 1005), "Number"));
            public static bool Alive(BattlePlayerInfo p) => p.Properties[38] > 0;
            public IEnumerable<BattlePlayerInfo> Players => Info.RedBattlePlayerInfos.Concat(Info.BlueBattlePlayerInfos);

            /// <summary>The next wave's monsters (the one monster outside an altar) and its award; the side's paths start again.</summary>
            public void NextWave()
            {
                Wave++;
                Info.BlueBattlePlayerInfos.Clear();
                Info.AltarCurrentWaveAwardInfos.Clear();
                int npc = Npc, count = 1;
                if (Altar != null)
                {
                    var enemies = Tables.Ints(Altar, "Enemy");
                    var drops = Tables.Ints(Altar, "AltarDropOut");
                    npc = enemies[(Wave - 1) % enemies.Count];
                    count = Math.Max(1, Tables.Ints(Altar, "EnemyNumber").FirstOrDefault());
                    Info.AltarWaveCount = Wave;
                    Info.AltarCurrentWaveAwardInfos.Add(new NItemInfo { itemDefineId = drops[(Wave - 1) % drops.Count], Count = 1 });
                }
                var row = Tables.Row("NpcDefine", npc);
                for (int i = 1; i <= count; i++)
                {
                    var p = new float[100];
                    p[0] = (float)Num(row, "GJ");
                    p[15] = p[38] = (float)Num(row, "SM");
                    p[16] = p[39] = (float)Num(row, "ZQ");
                    p[33] = (float)Num(row, "Speed");
                    var m = new BattlePlayerInfo { PlayerId = "M" + i, NpcDefineId = npc };
                    m.Properties.AddRange(p);
                    Info.BlueBattlePlayerInfos.Add(m);
                }
                foreach (var p in Info.RedBattlePlayerInfos) p.CurrentPathLength = 0;
            }

            /// <summary>The owner's skill on the target: its damage, the skill's buffs ("buffId,percent,percentPerLevel|…") on the target, the owner's path spent.</summary>
            public DischargeSkillResponse Cast(BattlePlayerInfo owner, int skillId, int proficiency, string skillDfid, BattlePlayerInfo target)
            {
                var skill = Tables.Row("SkillDefine", skillId);
                float damage = Math.Max(1, (float)Math.Round(owner.Properties[0] * (Num(skill, "Number") + proficiency * Num(skill, "ProficiencyNumber")) / 100));
                target.Properties[38] = Math.Max(0, target.Properties[38] - damage);
                foreach (var entry in Tables.Str(skill, "SkillBuffs").Split('|').Where(e => e.Length > 0))
                {
                    var n = entry.Split(',').Select(double.Parse).ToArray();
                    var buff = Tables.Row("BuffDefine", (int)n[0]);
                    if (buff == null || random.Next(100) >= n[1] + proficiency * n[2]) continue;
                    float period = (float)Math.Max(Tick, Num(buff, "Period"));
                    buffs.Add(new Buff { Target = target, Damage = (float)(Num(buff, "Number") + proficiency * Num(buff, "LevelBonusNumber")), Period = period, Next = period, Left = (int)(Num(buff, "Duration") / period) });
                }
                owner.CurrentPathLength = 0;
                var res = new DischargeSkillResponse { Result = Result.Success, SkillDefineId = skillId, IsCharacter = owner.IsCharacter, SkillOwnerId = owner.PlayerId, SkillDfid = skillDfid, IsRed = owner.IsRed };
                res.Properties.AddRange(owner.Properties);
                res.DamageInfos.Add(new DamageInfo { TargetPlayerId = target.PlayerId, IsRed = target.IsRed, Damage = damage });
                return res;
            }

            /// <summary>Every Tick while this is the session's battle: buffs, paths (monsters act when theirs is full), the speed push, the end of a side.</summary>
            public void Run(Session s)
            {
                while (true)
                {
                    Thread.Sleep((int)(Tick * 1000));
                    lock (s.Server.State)
                    {
                        bool open;
                        lock (s.Server.Sessions) open = s.Server.Sessions.Contains(s);
                        if (!open) All.Remove(s);
                        if (!All.TryGetValue(s, out Fight f) || f != this) return;
                        if (Running) Step(s);
                    }
                }
            }

            void Step(Session s)
            {
                var hurt = new BuffDamageInfoResponse();
                foreach (var b in buffs.ToList())
                {
                    if ((b.Next -= Tick) > 0.001f) continue;
                    b.Next = b.Period;
                    if (Alive(b.Target)) hurt.DamageInfoes.Add(new DamageInfo { TargetPlayerId = b.Target.PlayerId, IsRed = b.Target.IsRed, Damage = b.Damage });
                    b.Target.Properties[38] = Math.Max(0, b.Target.Properties[38] - b.Damage);
                    if (--b.Left <= 0 || !Alive(b.Target)) buffs.Remove(b);
                }
                if (hurt.DamageInfoes.Count > 0) s.Send(new NetMessageResponse { buffDamageInfo = hurt });
                var speed = new BattlePlayerSpeedResponse();
                foreach (var p in Players.Where(Alive).ToList())
                {
                    p.CurrentPathLength = Math.Min(Full(), p.CurrentPathLength + p.Properties[33] * Tick);
                    var target = (p.IsRed ? Info.BlueBattlePlayerInfos : Info.RedBattlePlayerInfos).FirstOrDefault(Alive);
                    if (!p.IsCharacter && p.CurrentPathLength >= Full() && target != null)
                        s.Send(new NetMessageResponse { dischargeSkill = Cast(p, Tables.Ints(Tables.Row("NpcDefine", p.NpcDefineId), "SkillIDs").DefaultIfEmpty(901).First(), 0, "", target) });
                }
                foreach (var p in Players) speed.BattlePlayerSpeedInfos.Add(new BattlePlayerSpeedInfo { PlayerId = p.PlayerId, IsRed = p.IsRed, CurrentPathLength = p.CurrentPathLength });
                s.Send(new NetMessageResponse { battlePlayerSpeed = speed });
                if (!Info.RedBattlePlayerInfos.Any(Alive)) Finish(s, false);
                else if (Info.BlueBattlePlayerInfos.Any(Alive)) return;
                else if (Altar == null || Wave >= Num(Altar, "Number")) { earned.AddRange(Info.AltarCurrentWaveAwardInfos); Finish(s, true); }
                else
                {
                    earned.AddRange(Info.AltarCurrentWaveAwardInfos);
                    NextWave();
                    Running = false;
                    s.Send(new NetMessageResponse { battleStart = new BattleStartResponse { BattleInfo = Info } });
                }
            }

            /// <summary>Ends the battle: a win gives the altar's earned awards or each monster's Bag item and Exp; a death
            /// costs 1% of the level's Exp, and a lost altar offers its earned awards for an ad.</summary>
            public void Finish(Session s, bool win)
            {
                All.Remove(s);
                var c = s.Character;
                var res = new BattleFinishResponse { IsWin = win, BattleType = Info.BattleType };
                long exp = win ? 0 : -Math.Min(c.Exp, (long)(Num(Tables.Row("ExpDefine", c.Level), "Exp") * 0.01));
                if (win)
                {
                    var award = res.BattleFinishAwardInfo = new BattleFinishAwardInfo();
                    var items = Altar != null ? earned : Info.BlueBattlePlayerInfos.Select(m => Tables.Row("NpcDefine", m.NpcDefineId))
                        .Where(r => Num(r, "Bag") > 0).Select(r => new NItemInfo { itemDefineId = (int)Num(r, "Bag"), Count = 1 }).ToList();
                    if (Altar == null) award.AwardExp = exp = Info.BlueBattlePlayerInfos.Sum(m => (long)Num(Tables.Row("NpcDefine", m.NpcDefineId), "Exp"));
                    foreach (var i in items)
                        award.AwardItems.Add(new NItemInfo { ItemDfid = GiveItem(s, i.itemDefineId, i.Count).ItemDfid, itemDefineId = i.itemDefineId, Count = i.Count });
                }
                if (exp != 0) AddExp(s, exp);
                s.Send(new NetMessageResponse { battleFinish = res });
                if (!win && Altar != null)
                {
                    Lost[s] = earned;
                    var ad = new BattleAltarFialedADResponse();
                    ad.NItemInfos.AddRange(earned);
                    s.Send(new NetMessageResponse { battleAltarFialedAD = ad });
                }
                Flush(s);
            }
        }
    }
}
