/*
 * Exercises the pack window and its tabs on a new character: filters, item info while held, use,
 * compounding and discarding, decomposing, wearing gear, forging, properties and alchemy, talents,
 * skill and talisman slots, and the level-break requests. Every test enters the world with a fresh
 * account, so each starts from the server's starting items and not from another test's leftovers.
 * Results are read from UI paths, or through reflection from hot-fix services. Slot finds a bag
 * entry by its icon sprite, and Wait polls such a lookup until it gives a path.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>Bag, decompose, equipment, forge, properties and alchemy, talents, skills, level break,
    /// on the starting things of GameServer's Handlers.StartingItems.</summary>
    public class ItemTests
    {

        /// <summary>Enters the world and opens the pack window, on the tab given.</summary>
        static void Pack(string tab = null)
        {
            Game.EnterWorld();
            Game.Click("KnapsackBtn");
            Game.Until(() => Game.Shown("NewUIPacksack"), "the pack window");
            // The tab's toggle is set only after the window is up, because the toggle does not
            // exist before then.
            if (tab != null) Game.Set(tab, "on");
        }

        /// <summary>
        /// Counts only active clones, so an entry's number shifts as others come and go; this is
        /// why a slot is looked up again after each change rather than kept.
        /// </summary>
        static string Slot(string icon) => Game.Entry("ItemContent", "ItemPrefab", icon);

        static string Wait(Func<string> find, string what)
        {
            string found = null;
            // found is assigned inside the condition, so the path from the successful poll is
            // returned without a second lookup.
            Game.Until(() => (found = find()) != null, what);
            return found;
        }

        /// <summary>Clicks the object, then the n-th button of the menu it opens.</summary>

        [Fact]
        public void Bag_FiltersShowsInfoWhileHeldUsesCompoundsAndDiscards()
        {
            Pack();
            Game.Set("zhuangbeiToggle", "on");
            // The filter has to hide the herbs as well as show the sword.
            Game.Until(() => Slot("青锋剑") != null && Slot("灵草") == null, "the gear alone");

            Game.Set("xiaohaopinToggle", "on");
            string held = PlayerInput.Run("hold " + Wait(() => Slot("修为丹"), "the pill") + " 0.5");  //the player's hold prints the screen before the release
            Assert.Contains("UIItemInfo", held);
            // Single throws unless exactly one line starts with the name field.
            Assert.Contains("修为丹", held.Split('\n').Single(l => l.Trim().StartsWith("ItemNameText ")));
            Assert.Contains("ItemDescriptionText \"服用后修为增加100。\"", held);
            Game.Until(() => !Game.Shown("UIItemInfo"), "the info closed");

            Game.Choose(Slot("修为丹"), 1);                     //使用: 100 exp reach level 2
            Game.Shows("使用成功");
            Game.Shows("恭喜境界提升至炼气二层");
            Game.Click("YESButton");
            Game.Until(() => Slot("修为丹") == null, "the pill used up");

            Game.Set("cailiaoToggle", "on");
            // The herbs tab starts empty in the UI, so the slot is polled for.
            Game.Choose(Wait(() => Slot("灵草"), "the herbs"), 1);   //合成: two herbs make a pill
            // One compound takes two herbs, so the count reaching 2 means the stack started at
            // four.
            Game.Until(() => Game.Text(Slot("灵草") + "/NumberText") == "2", "two herbs left");
            Game.Choose(Slot("灵草"), 2);                       //丢弃
            // One discard removes the whole stack and not a single herb.
            Game.Until(() => Slot("灵草") == null, "the herbs discarded");
            Game.Set("xiaohaopinToggle", "on");
            // The first pill was used up above, so any pill found now is the compounded one.
            Wait(() => Slot("修为丹"), "the compounded pill");
        }

        [Fact]
        public void Decompose_OneThenSeveral_TheBoxListsTheGains()
        {
            Pack();
            Game.Set("zhuangbeiToggle", "on");
            Game.Choose(Wait(() => Slot("青锋剑"), "the sword"), 2);  //分解
            // Waiting on the title tells the gains box apart from other message boxes.
            Game.Until(() => Game.Shown("Count") && Game.Text("Title") == "分解获得", "the gains box");
            Assert.Equal("2", Game.Text("Count"));
            Game.Click("YESButton");
            Game.Until(() => !Game.Shown("UIMessageBox"), "the box closed");

            Game.Choose(Wait(() => Slot("布衣"), "the robe"), 3);    //一键分解
            Game.Until(() => Game.Shown("UIFenJie"), "UIFenJie");
            Game.Set("Bai", "on");
            Game.Set("Lan", "on");
            Game.Click("FenJieBtn");
            Game.Until(() => Game.Shown("Count") && Game.Text("Title") == "分解获得", "the gains box");
            Assert.Equal("4", Game.Text("Count"));            //the robe's and the helmet's 精铁, merged
            Assert.False(Game.Shown("UIFenJie"));
            // The sword decomposed earlier is checked again, along with the robe and the helmet.
            Game.Until(() => Slot("布衣") == null && Slot("铁盔") == null && Slot("青锋剑") == null, "no gear left");
        }

        [Fact]
        public void Equip_PutsTheSwordInItsSlotThenTakesItOff()
        {
            Pack();
            Game.Set("zhuangbeiToggle", "on");
            Game.Choose(Wait(() => Slot("青锋剑"), "the sword"), 1);  //装备
            // Both halves are required: the icon in the weapon slot and the sword gone from the
            // bag.
            Game.Until(() => Game.Shown("wuqi/ItemIcon") && Slot("青锋剑") == null, "the sword worn");
            Game.Shows("装备成功");
            // Choosing on the slot itself opens its menu, where button 1 takes the gear off.
            Game.Choose("wuqi", 1);                                 //卸下
            Game.Shows("卸下成功");
            Game.Until(() => !Game.Shown("wuqi/ItemIcon") && Slot("青锋剑") != null, "the sword back in the bag");
        }

        [Fact]
        public void Forge_RecastsTheChosenGearsAffixesWithAStone()
        {
            Pack("DuanZaoFormTog");
            Game.Click(Wait(() => Game.Entry("LeftEquipContent", "EquipItemPrefab", "青锋剑"), "the sword"));
            Assert.Equal("一阶·锋锐 攻击+7", Game.Text("EquipAffix0"));
            // The stone is found by its icon among the right-hand list's active entries.
            string stone = Game.Entry("RightShiTouContent", "ShiTouItemPrefab", "成长果");
            Assert.Equal("3", Game.Text(stone + "/CountText"));
            Game.Click(stone);
            Game.Click("XiLianButton");
            // Only the prefix is matched; the number after 速度+ is not pinned.
            Game.Until(() => Game.Text("EquipAffix0").StartsWith("一阶·迅捷 速度+"), "the recast affix");
            // The entry is looked up again rather than reused, and its count falls from 3 to 2,
            // one stone per recast.
            Assert.Equal("2", Game.Text(Game.Entry("RightShiTouContent", "ShiTouItemPrefab", "成长果") + "/CountText"));
        }

        [Fact]
        public void PropertiesShowTheCharactersValues_AlchemyMakesAPill()
        {
            Pack("PropertiesFormTog");
            Assert.Equal("属\n性", Game.Text("TitelText"));
            // The colon here is the full-width one.
            Assert.Contains("GJ：10", Game.Text("PropertiesText"));
            Assert.Contains("炼气一层", Game.Text("PropertiesText"));

            Game.Set("LianDanFormTog", "on");
            Game.Until(() => Game.Shown("PrescriptionItemPrefab"), "the prescription");
            Assert.Equal("修为丹方", Game.Text("PrescriptionItemPrefab/Text"));
            Game.Choose("PrescriptionItemPrefab", 1);               //合成
            Game.Set("ItemFormTog", "on");
            Game.Set("xiaohaopinToggle", "on");
            // The starting pill plus the one just made gives a count of 2.
            Game.Until(() => Slot("修为丹") != null && Game.Text(Slot("修为丹") + "/NumberText") == "2", "two pills");
        }

        [Fact]
        public void Talent_LearntFromTheBagThenUnequipped()
        {
            Pack();
            Game.Set("shujuanToggle", "on");
            Game.Choose(Wait(() => Slot("金刚心法"), "the book"), 1);  //使用
            Game.Set("TianFuFormTog", "on");
            Game.Until(() => Game.Shown("Talent1 (0)/TalentIcon") && Slot("金刚心法") == null, "the talent learnt");
            // One book fills only the first talent slot.
            Assert.False(Game.Shown("Talent1 (1)/TalentIcon"));
            Game.Choose("Talent1 (0)", 1);                          //卸下
            Game.Until(() => !Game.Shown("Talent1 (0)/TalentIcon") && Slot("金刚心法") != null, "the book back in the bag");
        }

        [Fact]
        public void Skill_EquipAndUnequip_TalismanInAndOut_UnlockAndConnectASlot()
        {
            Pack("SkillFormTog");
            // Counts the four equip slots that show an icon.
            Func<int> equipped = () => Enumerable.Range(1, 4).Count(i => Game.Shown("EquipSkill" + i + "/SkillIcon"));
            Func<string> mine = () => Game.Entry("SkillItemContent", "SkillItemPrefab", "青莲剑诀");
            Wait(mine, "the skill");
            // The starting count is recorded, since a new character may already have skills
            // equipped.
            int before = equipped();
            Game.Choose(mine(), 1);                                 //放入
            Game.Until(() => equipped() == before + 1, "the skill equipped");
            // Clicking an equipped skill opens its info, whose single button unequips it.
            Game.Click(Wait(mine, "the skill"));
            Assert.Equal("青莲剑诀", Game.Text("SkillNameText"));
            Assert.Equal("卸\n下", Game.Text("TaskButtonPrefab/Text"));
            Game.Click("TaskButtonPrefab");
            Game.Until(() => equipped() == before, "the skill unequipped");

            Game.Set("FuZhouToggle", "on");
            string talisman = Wait(() => Game.Entry("SkillItemContent", "SkillItemPrefab", "金刚符"), "the talisman");
            // The slot is clicked first so that the talisman chosen next goes into it.
            Game.Click("FuZhouBg1");
            Game.Choose(talisman, 1);                               //放入
            Game.Until(() => Game.Shown("FuZhouBg1/FuZhouItemIcon"), "the talisman in its slot");
            Game.Choose("FuZhouBg1", 1);                            //卸下, beside the talisman's info
            // Taking the talisman out also closes its info window.
            Game.Until(() => !Game.Shown("FuZhouBg1/FuZhouItemIcon") && !Game.Shown("UIItemInfo"), "the talisman out");

            Game.Set("LingShiToggle", "on");
            // The chain on the second slot marks it as locked.
            Assert.True(Game.Shown("锁链2"));
            Game.Click("FuZhouBg2");
            Game.Choose(Wait(() => Game.Entry("SkillItemContent", "SkillItemPrefab", "封印灵石"), "the seal stone"), 1);
            // One stone is spent, so the count of 1 means the character started with two.
            Game.Until(() => Game.Text(Game.Entry("SkillItemContent", "SkillItemPrefab", "封印灵石") + "/CountText") == "1", "a seal stone spent");
            Game.Click("FuZhouBg2");
            Game.Choose(Wait(() => Game.Entry("SkillItemContent", "SkillItemPrefab", "结契灵石"), "the link stone"), 1);
            // The link stone connects the slot, and its chain disappears.
            Game.Until(() => !Game.Shown("锁链2"), "the second slot connected");
        }

        [Fact]
        public void LevelBreak_FailsWithItsEffect_AdsRaiseTheChanceUntilItSucceeds()
        {
            Game.EnterWorld();
            // nothing in the windows calls the level-break requests: they are UserService's own methods
            var user = Game.Get("Services.UserService");
            // The first try, with no ads watched, ends in the failure effect.
            Game.Call(user, "SendLevelBreakRequest");
            Game.Until(() => GameObject.Find("突破失败特效(Clone)") != null, "the failure effect");
            Game.Call(user, "SendADAwardLevelBreakRequest");
            Game.Shows("恭喜,突破成功率提升10%");
            // Nine more make ten ads in all, at 10% each, which the request below relies on.
            for (int i = 0; i < 9; i++) Game.Call(user, "SendADAwardLevelBreakRequest");
            // Ninety frames give the ad replies time to arrive before the break is requested.
            Game.Wait(1.5f);
            Game.Call(user, "SendLevelBreakRequest");                //LevelPercent 0 + 100
            Game.Until(() => GameObject.Find("突破成功特效(Clone)") != null, "the success effect");
            Game.Shows("恭喜境界提升至炼气二层");
        }
    }
}
