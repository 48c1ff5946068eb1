// Plain stand-in for the game server, written for this project: the bag (discard, compound), decompose,
// equipment and talents (the item stays in Items with Count 0 while worn or learnt), affix recast,
// skills with their talisman slots and the level break. Statuses that a response's handler relies on
// travel in that response's statusNotify, which the client dispatches first.
using System;
using System.Collections.Generic;
using System.Linq;
using SkillBridge.Message;

namespace GameServer
{
    static partial class Handlers
    {
        static readonly Random itemDice = new Random();
        static readonly Dictionary<string, int> breakBonus = new Dictionary<string, int>();   //character id → 突破 % from ads

        /// <summary>Gear with affixes, compound, recast and slot stones, a talisman, an exp pill, a talent book,
        /// a prescription and a skill whose first talisman slot is open.</summary>
        static void StartingItems(NCharacterInfo c)
        {
            Own(c, 600, 1, Gear(ItemQuality.White, 600, 7));
            Own(c, 601, 1, Gear(ItemQuality.White, 601, 4));
            Own(c, 602, 1, Gear(ItemQuality.Green, 602, 3));
            Own(c, 610, 4); Own(c, 612, 3);
            Own(c, 613, 1, new NItemMetadata { ItemQuality = ItemQuality.White, ItemFuZhouMetadata = new ItemFuZhouMetadata { Level = 1 } });
            Own(c, 614, 2); Own(c, 615, 1); Own(c, 616, 1); Own(c, 620, 1); Own(c, 630, 1);
            c.Prescriptions.Add(new NCharacterPrescription { itemDfid = (nextItemId++).ToString(), itemDefineId = 640 });
            var slots = new NSkillMetadata();
            for (int i = 0; i < 5; i++) slots.NFuZhouSlotInfos.Add(new NFuZhouSlotInfo { Index = i, IsOpen = i == 0, FuZhouType = (FuZhouType)(2 + i) });
            c.Skills.Add(new NSkillInfo { SkillDfid = (nextItemId++).ToString(), skillDefineId = 600, NSkillMetadata = slots });
        }

        static void Own(NCharacterInfo c, int defineId, int count, NItemMetadata meta = null) =>
            c.Items.Add(new NItemInfo { ItemDfid = (nextItemId++).ToString(), itemDefineId = defineId, Count = count, nItemMetadata = meta });

        static NItemMetadata Gear(ItemQuality quality, int affix, double number)
        {
            var meta = new NItemMetadata { ItemQuality = quality };
            meta.Affixs.Add(new NAffixMetadata { Id = affix, Number = number });
            return meta;
        }

        static NItemInfo BagItem(Session s, string dfid) => s.Character.Items.FirstOrDefault(i => i.ItemDfid == dfid);
        static NSkillInfo SkillOf(Session s, string dfid) => s.Character.Skills.FirstOrDefault(k => k.SkillDfid == dfid);

        static void NoteStatus(NetMessageResponse res, params NStatue[] statuses) =>
            (res.statusNotify = res.statusNotify ?? new StatusNotify()).Status.AddRange(statuses);


        /// <summary>Takes n of an item (dropping it at zero) with its status in the response.</summary>
        static void Spend(Session s, NetMessageResponse res, NItemInfo item, int n)
        {
            item.Count -= n;
            if (item.Count == 0) s.Character.Items.Remove(item);
            NoteStatus(res, ItemStatus(item));
        }

        static void ItemDiscard(Session s, ItemDiscardRequest req, NetMessageResponse res) =>
            res.itemDiscard = req.Count > 0 && TakeItem(s, req.ItemDfid, req.Count) ? new ItemDiscardResponse { Result = Result.Success }
                : new ItemDiscardResponse { Result = Result.Failed, Errormsg = "物品不足" };

        /// <summary>A bag item or a known prescription names a PrescriptionDefine (its CompoundID): its
        /// materials ("define id,count" in ItemIDAndNumber1-5) make one GetItemDefineID.</summary>
        static void ItemCompound(Session s, ItemCompoundRequest req, NetMessageResponse res)
        {
            var c = s.Character;
            int id = BagItem(s, req.PrescriptionItemDfid)?.itemDefineId ?? c.Prescriptions.FirstOrDefault(p => p.itemDfid == req.PrescriptionItemDfid)?.itemDefineId ?? 0;
            var recipe = Tables.Row("PrescriptionDefine", Tables.Int(Tables.Row("ItemDefine", id) ?? new Dictionary<string, object>(), "CompoundID"));
            var answer = res.itemCompound = new ItemCompoundResponse { Result = Result.Failed, Errormsg = recipe == null ? "没有这个丹方" : "材料不足" };
            if (recipe == null) return;
            var needs = Enumerable.Range(1, 5).Select(n => Tables.Str(recipe, "ItemIDAndNumber" + n).Split(',')).Where(p => p.Length == 2).Select(p => p.Select(int.Parse).ToArray()).ToList();
            var stacks = needs.Select(n => c.Items.FirstOrDefault(i => i.itemDefineId == n[0] && i.Count >= n[1])).ToList();
            if (stacks.Contains(null)) return;
            for (int k = 0; k < needs.Count; k++)
            {
                Spend(s, res, stacks[k], needs[k][1]);
                answer.DeleteItems.Add(stacks[k]);
            }
            answer.AddItems.Add(GiveItem(s, Tables.Int(recipe, "GetItemDefineID"), 1));
            answer.Result = Result.Success;
            answer.Errormsg = "";
        }

        /// <summary>Each piece of bag equipment gives AddNumber of the item its ItemDefine.Param names.</summary>
        static void ItemEquipDecompose(Session s, ItemEquipDecomposeRequest req, NetMessageResponse res)
        {
            var answer = res.itemEquipDecompose = new ItemEquipDecomposeResponse { Result = Result.Success };
            foreach (var dfid in req.ItemDfids)
            {
                var item = BagItem(s, dfid);
                var define = item == null ? null : Tables.Row("ItemDefine", item.itemDefineId);
                if (define == null || Tables.Int(define, "Type") != (int)ItemType.Equip || item.Count < 1) continue;
                Spend(s, res, item, item.Count);
                answer.DeleteNItemInfos.Add(item);
                int gain = Tables.Int(define, "Param"), count = Tables.Int(define, "AddNumber");
                if (gain == 0 || count == 0) continue;
                var stack = GiveItem(s, gain, count);
                if (!answer.AddNItemInfos.Contains(stack)) answer.AddNItemInfos.Add(stack);
                answer.NItemInfos.Add(new NItemInfo { ItemDfid = stack.ItemDfid, itemDefineId = gain, Count = count });
            }
            if (answer.DeleteNItemInfos.Count == 0)
            {
                answer.Result = Result.Failed;
                answer.Errormsg = "没有可以分解的物品";
            }
        }

        /// <summary>Wears bag equipment (taking off what its part held) or takes it off; the response text
        /// is the tip the equipment panel shows.</summary>
        static void ItemEquip(Session s, ItemEquipRequest req, NetMessageResponse res)
        {
            var c = s.Character;
            var item = BagItem(s, req.ItemDfid);
            var equip = item == null ? null : Tables.Row("EquipDefine", item.itemDefineId);
            bool worn = c.Equips.Any(e => e.ItemDfid == req.ItemDfid);
            res.itemEquip = new ItemEquipResponse { Result = Result.Failed, Errormsg = req.isEquip ? "无法装备" : "未装备" };
            if (equip == null || (req.isEquip ? worn || item.Count < 1 : !worn)) return;
            if (req.isEquip)
                foreach (var old in c.Equips.Where(e => Tables.Int(Tables.Row("EquipDefine", e.ItemDefineId), "Part") == Tables.Int(equip, "Part")).ToList())
                    Wear(s, res, BagItem(s, old.ItemDfid), false);
            Wear(s, res, item, req.isEquip);
            res.itemEquip = new ItemEquipResponse { Result = Result.Success, Errormsg = req.isEquip ? "装备成功" : "卸下成功" };
        }

        static void Wear(Session s, NetMessageResponse res, NItemInfo item, bool on)
        {
            item.Count = on ? 0 : 1;
            if (on) s.Character.Equips.Add(new NCharacterEquip { ItemDfid = item.ItemDfid, ItemDefineId = item.itemDefineId });
            else s.Character.Equips.RemoveAll(e => e.ItemDfid == item.ItemDfid);
            NoteStatus(res, ItemStatus(item), new NStatue { Type = StatusType.Equip, Action = StatusAction.Update, Value = on ? 1 : 0, Dfid = item.ItemDfid, defineId = item.itemDefineId });
        }

        /// <summary>Learns a talent book from the bag, or unlearns it back into the bag.</summary>
        static void TalentEquip(Session s, TalentEquipRequest req, NetMessageResponse res)
        {
            var c = s.Character;
            var item = BagItem(s, req.ItemDfid);
            bool learnt = c.Talents.Any(t => t.ItemDfid == req.ItemDfid);
            res.talentEquip = new TalentEquipResponse { Result = Result.Failed, Errormsg = req.isEquip ? "无法学习" : "未学习该天赋" };
            if (item == null || Tables.Row("TalentDefine", item.itemDefineId) == null || (req.isEquip ? learnt || item.Count < 1 : !learnt)) return;
            item.Count = req.isEquip ? 0 : 1;
            if (req.isEquip) c.Talents.Add(new NCharacterTalent { ItemDfid = item.ItemDfid, ItemDefineId = item.itemDefineId });
            else c.Talents.RemoveAll(t => t.ItemDfid == item.ItemDfid);
            NoteStatus(res, ItemStatus(item), new NStatue { Type = StatusType.Talent, Action = StatusAction.Update, Value = req.isEquip ? 1 : 0, Dfid = item.ItemDfid, defineId = item.itemDefineId });
            res.talentEquip = new TalentEquipResponse { Result = Result.Success };
        }

        /// <summary>Spends one stone; each affix becomes the next one of the EquipDefine's CiZhuiID list,
        /// with a number between the AffixDefine's ScopeMin and ScopeMax.</summary>
        static void EquipAffixRecast(Session s, EquipAffixRecastRequest req, NetMessageResponse res)
        {
            var gear = BagItem(s, req.EquipItemDfid);
            var stone = BagItem(s, req.RecastItemDfid);
            var pool = Tables.Ints(gear == null ? null : Tables.Row("EquipDefine", gear.itemDefineId), "CiZhuiID");
            res.equipAffixRecast = new EquipAffixRecastResponse { Result = Result.Failed, Errormsg = "无法洗炼" };
            if (pool.Count == 0 || gear.nItemMetadata == null || stone == null || stone.Count < 1) return;
            var ids = gear.nItemMetadata.Affixs.Select(a => pool[(pool.IndexOf(a.Id) + 1) % pool.Count]).ToList();
            gear.nItemMetadata.Affixs.Clear();
            foreach (int id in ids)
            {
                var affix = Tables.Row("AffixDefine", id);
                gear.nItemMetadata.Affixs.Add(new NAffixMetadata { Id = id, Number = itemDice.Next(Tables.Int(affix, "ScopeMin"), Tables.Int(affix, "ScopeMax") + 1) });
            }
            Spend(s, res, stone, 1);
            NoteStatus(res, ItemStatus(gear));
            res.equipAffixRecast = new EquipAffixRecastResponse { Result = Result.Success };
        }

        static void EquipSkill(Session s, EquipSkillRequest req, NetMessageResponse res)
        {
            var skill = SkillOf(s, req.SkillDfid);
            res.equipSkill = new EquipSkillResponse { Result = Result.Failed, Errormsg = "技能不存在" };
            if (skill == null) return;
            if (req.isEquip && skill.skillEquiped == 0 && s.Character.Skills.Count(k => k.skillEquiped == 1) >= 4)
            {
                res.equipSkill.Errormsg = "技能栏已满";
                return;
            }
            skill.skillEquiped = req.isEquip ? 1 : 0;
            res.equipSkill = new EquipSkillResponse { Result = Result.Success, skillInfo = skill };
        }

        static NFuZhouSlotInfo SlotOf(NSkillInfo skill, int index) => skill?.NSkillMetadata?.NFuZhouSlotInfos.FirstOrDefault(f => f.Index == index);

        /// <summary>Puts a talisman from the bag into an open slot (the one there goes back) or takes it out.</summary>
        static void EquipFuZhou(Session s, EquipFuZhouRequest req, NetMessageResponse res)
        {
            var slot = SlotOf(SkillOf(s, req.SkillDfid), req.SlotIndex);
            var item = req.IsEquip ? BagItem(s, req.ItemDfid) : null;
            res.equipFuZhouResponse = new EquipFuZhouResponse { Result = Result.Failed, Errormsg = "符咒栏不可用" };
            if (slot == null || !slot.IsOpen || req.IsEquip && (item == null || item.Count < 1)) return;
            var old = BagItem(s, slot.FuZhouItemDfid);
            if (old != null) { old.Count = 1; NoteStatus(res, ItemStatus(old)); }
            if (item != null) { item.Count = 0; NoteStatus(res, ItemStatus(item)); }
            slot.FuZhouItemDfid = item?.ItemDfid ?? "";
            res.equipFuZhouResponse = new EquipFuZhouResponse { Result = Result.Success, NSkillInfo = SkillOf(s, req.SkillDfid) };
        }

        /// <summary>Spends one stone of that kind on a slot that fits; "" when done, else the reason.</summary>
        static string SlotStone(Session s, NetMessageResponse res, string skillDfid, int index, string stoneDfid, ItemSecondType kind, Func<NFuZhouSlotInfo, bool> fits, Action<NFuZhouSlotInfo> change)
        {
            var slot = SlotOf(SkillOf(s, skillDfid), index);
            var stone = BagItem(s, stoneDfid);
            if (slot == null || !fits(slot)) return "符咒栏不可用";
            if (stone == null || stone.Count < 1 || Tables.Int(Tables.Row("ItemDefine", stone.itemDefineId), "SecondType") != (int)kind) return "灵石不足";
            Spend(s, res, stone, 1);
            change(slot);
            return "";
        }

        static void SkillFuZhouSlotUnLock(Session s, SkillFuZhouSlotUnLockRequest req, NetMessageResponse res)
        {
            string error = SlotStone(s, res, req.SkillDfid, req.SlotIndex, req.ItemDfid, ItemSecondType.FengYin, f => !f.IsOpen, f => f.IsOpen = true);
            res.skillFuZhouSlotUnLockResponse = new SkillFuZhouSlotUnLockResponse { Result = error == "" ? Result.Success : Result.Failed, Errormsg = error, NSkillInfo = SkillOf(s, req.SkillDfid) };
        }

        /// <summary>Turns an open slot to the next of the five FuZhouTypes.</summary>
        static void SkillFuZhouSlotRefresh(Session s, SkillFuZhouSlotRefreshRequest req, NetMessageResponse res)
        {
            string error = SlotStone(s, res, req.SkillDfid, req.SlotIndex, req.ItemDfid, ItemSecondType.ChaiFen, f => f.IsOpen, f => f.FuZhouType = (FuZhouType)(((int)f.FuZhouType - 1) % 5 + 2));
            res.skillFuZhouSlotRefreshResponse = new SkillFuZhouSlotRefreshResponse { Result = error == "" ? Result.Success : Result.Failed, Errormsg = error, NSkillInfo = SkillOf(s, req.SkillDfid) };
        }

        static void SkillFuZhouSlotConnect(Session s, SkillFuZhouSlotConnectRequest req, NetMessageResponse res)
        {
            string error = SlotStone(s, res, req.SkillDfid, req.SlotIndex, req.ItemDfid, ItemSecondType.LingShi, f => f.IsOpen && !f.IsConnect, f => f.IsConnect = true);
            res.skillFuZhouSlotConnectResponse = new SkillFuZhouSlotConnectResponse { Result = error == "" ? Result.Success : Result.Failed, Errormsg = error, NSkillInfo = SkillOf(s, req.SkillDfid) };
        }

        /// <summary>Succeeds with the chance of the level's ExpDefine.LevelPercent plus the ads' bonus, when a
        /// next level exists: the level goes up and the bonus is spent.</summary>
        static void LevelBreak(Session s, LevelBreakRequest req, NetMessageResponse res)
        {
            var c = s.Character;
            breakBonus.TryGetValue(c.characterId, out int bonus);
            bool up = Tables.Row("ExpDefine", c.Level + 1) != null && itemDice.Next(100) < Tables.Int(Tables.Row("ExpDefine", c.Level), "LevelPercent") + bonus;
            res.levelBreak = new LevelBreakResponse { Result = up ? Result.Success : Result.Failed };
            if (!up) return;
            c.Level++;
            breakBonus.Remove(c.characterId);
            NoteStatus(res, new NStatue { Type = StatusType.Level, Action = StatusAction.Update, Value = (int)c.Exp, defineId = c.Level, Properties = c.Properties });
        }

        /// <summary>A watched ad adds 10% to the next level break.</summary>
        static void ADAwardLevelBreak(Session s, ADAwardLevelBreakRequest req, NetMessageResponse res)
        {
            breakBonus.TryGetValue(s.Character.characterId, out int bonus);
            breakBonus[s.Character.characterId] = bonus + 10;
            res.ADAwardLevelBreakResponse = new ADAwardLevelBreakResponse { Result = Result.Success, AwardBreakPoint = 10 };
        }
    }
}
