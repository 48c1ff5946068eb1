using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>A fight from a map block's entry (a skill on a target, its cool-down and tooltip, speed bars,
    /// auto attack, the award or the loss, stopping auto-hunt), altar waves and the ad offer after a failure, ADManager.</summary>
    public class BattleTests
    {
        /// <summary>
        /// The tooltip's labels are TextMeshPro text, so they are read from that component on the
        /// object at the path.
        /// </summary>
        static string Tmp(string path) => PlayerInput.Find(path).GetComponent<TextMeshProUGUI>().text;


        /// <summary>Taps the block of map 1 with that id: blocks are made in the order of the map's Content.</summary>

        /// <summary>The block's monster entry, then 战斗 in its menu.</summary>
        static void Fight(int blockId, string monster)
        {
            Game.TapBlock(1, blockId);
            Game.Click("ItemPrefab");
            Game.Click("TaskButtonPrefab#2");
            // Waiting for this monster's name in the first enemy slot makes sure the new fight has
            // opened, and not a window left over from an earlier one.
            Game.Until(() => Game.Shown("EnemyPosPanrent/Pos1") && Game.Text("EnemyPosPanrent/Pos1/PlayerName") == monster, monster);
        }

        [Fact]
        public void Fight_ASkillOnATargetThenAutoAttackWinsTheAwardAndALossShowsItsBox()
        {
            string name = Game.EnterWorld();
            // Auto-hunt is switched on from the hero's menu first, so the battle's SheYaoButton
            // has something to switch off.
            Game.Click("HeroIconButton");
            Game.Click("TaskButtonPrefab");
            Game.Shows("开启自动摄妖");
            Fight(900, "野狼");
            Assert.Equal(name, Game.Text("PlayerPosPanrent/Pos1/PlayerName"));
            Game.Click("SheYaoButton");
            Game.Shows("关闭自动摄妖");
            // Once auto-hunt is switched off from inside the fight, its button is hidden.
            Assert.False(Game.Shown("SheYaoButton"));

            Game.Click("EnemyPosPanrent/Pos1");
            var bar = PlayerInput.Find("PlayerSpeedBarPrefab").GetComponent<Scrollbar>();
            Assert.True(Game.Shown("PlayerSpeedBarPrefab/ImageShowMe"));
            // The skill is pressed only once the speed bar is past 0.9 of its range.
            Game.Until(() => bar.value > 0.9f, "a full speed bar");
            Game.Click("SkillButton1");
            Game.Until(() => Game.Shown("SkillButton1/Mask"), "the cool-down");
            // The skill does 100% of attack, so an attack of 10 gives the -10 hit.
            Game.Shows("-10");
            Game.Shows("-2");    //the bleeding the skill leaves, ticking

            // Pointer down and up are sent straight to the listener so that the press is held long
            // enough for the tooltip to open, and then released.
            var press = PlayerInput.Find("SkillButton1").GetComponent<EventTriggerListener>();
            press.OnPointerDown(new PointerEventData(EventSystem.current));
            Game.Until(() => Game.Shown("SkillNameTextPro"), "the skill tooltip");
            Assert.Equal("御剑术", Tmp("SkillNameTextPro"));
            Assert.Equal("0/10", Tmp("SkillLvTextPro"));
            Assert.StartsWith("御剑斩击1名敌人，造成100%攻击的伤害，100%几率使其流血，每秒损失2点生命", Tmp("SkillDescriptionTextPro"));
            press.OnPointerUp(new PointerEventData(EventSystem.current));
            Game.Until(() => !Game.Shown("SkillNameTextPro"), "the tooltip closed");

            // Auto attack finishes the fight. While it runs, its button reads 停止.
            Game.Click("GuaJiButton");
            Assert.Equal("停止", Game.Text("GuaJiButtonText"));
            Game.Shows("胜利");
            Assert.Equal("获得10点经验", Game.Text("AwardExpText"));
            Assert.Equal("1", Game.Text("AwardItemPrefab/Count"));
            // The award reaches the character's own items, not just the window.
            Assert.Equal(1, Game.ItemCount(name, 900));
            Game.Click("YESButton");
            Game.Until(() => !Game.Shown("UIBattle"), "the battle window closed");

            // Block 901's monster beats a fresh character. The loss costs 1 experience.
            Fight(901, "熊妖");
            Game.Shows("失败");
            Assert.Equal("死亡丢失1经验，请提升实力再来挑战吧", Game.Text("AwardExpText"));
            Game.Click("YESButton");
            Game.Until(() => !Game.Shown("UIBattle"), "the battle window closed");
        }

        /// <summary>Through the village's portal to 万妖谷, its altar's first wave fought by auto attack, up to the second wave's offer.</summary>
        static void AltarToTheSecondWave()
        {
            Game.TapBlock(1, 902);
            Game.Shows("您要前往万妖谷吗？");
            Game.Click("YESButton");
            // The portal's confirmation loads 万妖谷. The altar entry appears only after that.
            Game.Until(() => Game.Shown("ItemPrefab") && Game.Text("ItemPrefab/ContentName") == "万妖祭坛", "the altar");
            Game.Click("ItemPrefab");
            Game.Click("TaskButtonPrefab");
            Game.Shows("第一波");
            Assert.Equal("X1", Game.Text("AltarCurrentWaveAwardItemCountText"));
            Game.Click("ContinueButton");
            // Auto attack wins the first wave. The second wave is 熊妖, the monster that wins at
            // block 901, so fighting on loses it.
            Game.Click("GuaJiButton");
            Game.Shows("第二波");
            Assert.Equal("熊妖", Game.Text("EnemyPosPanrent/Pos1/PlayerName"));
        }

        [Fact]
        public void Altar_AWaveWonOffersTheNextAndARetreatKeepsItsAward()
        {
            string name = Game.EnterWorld();
            AltarToTheSecondWave();
            // Retreating at the second wave's offer ends the run and gives the first wave's single
            // item.
            Game.Click("RretreatButton");
            Game.Until(() => Game.Shown("AltarFinalAwardItemPrefab"), "the altar's award");
            Assert.Equal(1, Game.ItemCount(name, 901));
            Game.Click("AltarFinalAwardPanel/CloseButton");
            Game.Until(() => !Game.Shown("UIBattle"), "the battle window closed");

            // the wave's number as the HUD writes it, for a tenth and a hundred-and-fifth wave
            var toChinese = Game.Hot.GetType("HotFix_Project.CommonUtiles").GetMethod("NumberToChinese");
            // The number-to-Chinese method lives in the hotfix assembly, so it is reached by
            // reflection. 10 keeps its leading 一, and 105 puts 零 where the tens are empty.
            Assert.Equal(new[] { "一十", "一百零五" }, new[] { 10, 105 }.Select(n => (string)toChinese.Invoke(null, new object[] { n })));
        }

        /// <summary>Run as the phone build: 观看 plays the ad, and its reward sends the claim.</summary>
        [Fact]
        public void Altar_AfterAFailureTheOfferClaimsTheWonWavesAwardOnTheAdsReward()
        {
            // Tests run one at a time under the assembly's CollectionBehavior, so this
            // process-wide variable reaches only this test until the finally clears it.
            Environment.SetEnvironmentVariable("UNITY_PLATFORM", "Android");
            try
            {
                string name = Game.EnterWorld();
                AltarToTheSecondWave();
                // Going on to the second wave loses it, and the loss brings up the ad offer for
                // the first wave's award.
                Game.Click("ContinueButton");
                Game.Shows("是否观看广告获取以下奖励");
                Assert.Equal("1", Game.Text("AwardItemPrefab/Count"));
                // Before the ad, the award is offered but not yet held.
                Assert.Equal(0, Game.ItemCount(name, 901));
                // Clearing the log makes the indices below refer to this claim alone.
                Game.ClearLog();
                Game.Click("YESButton");
                Game.Until(() => Game.ItemCount(name, 901) == 1, "the claimed award");
                int played = Game.LoggedAt("Developer onRewardedVideoAdPlayStart"), rewarded = Game.LoggedAt("Developer onReward------");
                // played >= 0 checks that the start line was logged at all. The reward has to come
                // after it.
                Assert.True(played >= 0 && rewarded > played, "the ad played and rewarded");
                Assert.True(Game.LoggedAt("SendBattleAltarFialedADRequest True") > rewarded, "the claim sent after the reward");
            }
            finally { Environment.SetEnvironmentVariable("UNITY_PLATFORM", null); }
        }

        [Fact]
        public void ADManager_InitsAtStartThenShowsAnAdAndRewardsLoadingAnotherWhenNoneIsReady()
        {
            Game.Boot();
            var ads = MonoSingleton<ADManager>.Instance;
            // Booting alone initialises the ad manager.
            Assert.True(ads.Inited);
            int rewards = 0;
            ads.OnRewardAction = () => rewards++;
            ads.ShowAD();
            Assert.Equal(1, rewards);
            ads.ShowAD();    //the shown ad is used up: this one loads first and shows once loaded
            Assert.Equal(1, rewards);
            // One frame is enough for the load to finish and the loaded ad to pay its reward.
            PlayerLoop.Step(1f / 60f);
            Assert.Equal(2, rewards);
        }
    }
}
