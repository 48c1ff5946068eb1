/*
 * Plays the running game through its UI and, through reflection, through the HotFix_Project
 * services and managers, covering quests, deals, achievements and dialogue. Define reads a
 * DataManager table entry by id, and Task wraps a definition or held quest info in the hot-fix
 * Task model. Accept and Abandon send those tasks through TaskService. Each test enters the world
 * first, then clicks and waits with Game.Until on UI text or counted log lines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>Quests (talk, deal, submit, accept, abandon), achievements, dialogue options.</summary>
    public class QuestTests
    {

        /// <summary>
        /// Reads the public field named by table, treats it as a non-generic IDictionary and
        /// indexes it by id. On a Dictionary, a missing id gives null through this indexer.
        /// </summary>
        static object Define(string table, int id) => ((IDictionary)Game.Get("DataManager").GetType().GetField(table).GetValue(Game.Get("DataManager")))[id];
        /// <summary>
        /// The definition or info object is passed as the Task constructor's only argument.
        /// </summary>
        static object Task(object define) => Activator.CreateInstance(Game.Hot.GetType("HotFix_Project.Model.Task"), define);
        static void Accept(int id) => Game.Call(Game.Get("Services.TaskService"), "SendQuestAccept", Task(Define("TaskDefine", id)));
        /// <summary>
        /// Abandon wraps the held quest's info from TaskManager, where Accept wraps the definition.
        /// </summary>
        static void Abandon(int id) => Game.Call(Game.Get("Services.TaskService"), "SendQuestAbandon", Task(Game.Call(Game.Get("Manager.TaskManager"), "GetNTaskInfoByDefineId", id)));

        /// <summary>Taps the map-1 block holding the NPC, opens its lower-panel entry and picks the menu entry.</summary>
        static void Npc(int blockId, string entry)
        {
            Game.TapBlock(1, blockId);
            Game.Until(() => Game.Shown("ItemPrefab"), "the NPC on the lower panel");
            Game.Click("ItemPrefab");
            // Menu labels are written one character per line, so "任务" is matched as "任\n务".
            string label = string.Join("\n", entry.ToCharArray());
            // Buttons are tried as #1, #2 and so on until one's label matches, and that one is
            // clicked.
            for (int i = 1; ; i++)
                if (Game.Text("TaskButtonPrefab#" + i + "/Text") == label) { Game.Click("TaskButtonPrefab#" + i); return; }
        }

        /// <summary>The deal window's bag cell showing that icon.</summary>
        static string Cell(string icon) => Game.Entry("BagItemContent", "BagItemPrefab", icon);

        /// <summary>Once the quest marker shows a quest done, opens the quest window on that row.</summary>
        static void ShowTask(string row)
        {
            // The TaskBtn/NO marker is the signal that a quest is ready to hand in.
            Game.Until(() => Game.Shown("TaskBtn/NO"), "the quest marker");
            Game.Click("TaskBtn");
            Game.Click(row);
            Game.Until(() => Game.Shown("FinishBtn"), "the hand-in button");
        }

        [Fact]
        public void Task_ShowsItsGoalTalkingToItsNpcFinishesItAndSubmittingGivesTheAward()
        {
            Game.EnterWorld();
            Game.Shows("拜见老樵夫");
            Game.Click("TaskItemPrefab");
            Assert.Equal("与老樵夫交谈", Game.Text("TipsContent"));
            Assert.False(Game.Shown("FinishBtn"));
            Game.Click("CloseButton");

            Npc(701, "任务");
            Assert.Equal("你就是新来的修士？", Game.Text("DialogueText"));
            // The four clicks step through the NPC's dialogue to its end, which completes the talk
            // goal.
            for (int i = 0; i < 4; i++) Game.Click("UIDialogue");
            ShowTask("TaskItemPrefab");
            Assert.Equal("完成", Game.Text("FinishBtn/Text"));
            Game.Click("FinishBtn");
            Game.Until(() => Game.Shown("AwardPanelItemPrefab"), "the award");
            Game.Click("AwardPanelMask");
            // The HUD exp slider reaching 50 shows the award was applied.
            Game.Until(() => PlayerInput.Find("ExpSlider").GetComponent<Slider>().value == 50, "the quest's exp on the HUD");
            // the Task push redraws the list on the quest left to do; the handed-in one reads 已完成
            Game.Until(() => { Game.Click("TaskItemPrefab"); return Game.Text("FinishBtn/Text") == "已完成"; }, "已完成");

            // Turning on OtherTaskTog switches the list to the side quest 巡视村口.
            Game.Set("OtherTaskTog", "on");
            Game.Until(() => Game.Text("TaskItemPrefab/TaskName") == "巡视村口", "the side quest listed");
            Game.Click("TaskItemPrefab");
            Assert.Equal("与老樵夫交谈", Game.Text("TipsContent"));

            // the hand-in pushes updateAchivement: the quest achievement moves on
            Game.Click("CloseButton");
            Game.Click("AchivementBtn");
            Game.Click("PlotBtn");
            // The hand-in counts toward the quest achievement, which must then read 1/2.
            Game.Until(() => Game.Text("JinDuText") == "1/2", "the quest achievement at 1/2");
        }

        [Fact]
        public void Accept_RefusesAQuestHeldAndAbandoningFreesIt()
        {
            Game.EnterWorld();
            Game.ClearLog();
            // The log is cleared first, so each expected line is counted from zero and must appear
            // exactly once.
            Accept(703);                                        //a new character holds every quest with no prerequisite
            Game.Until(() => Game.Logged("任务接受失败 已接受该任务") == 1, "the refusal");
            // Abandoning frees quest 703, so the next accept succeeds.
            Abandon(703);
            Game.Until(() => Game.Logged("OnTaskAbandonResponse:Success") == 1, "the abandon");
            Accept(703);
            Game.Until(() => Game.Logged("OnTaskAcceptResponse:Success") == 1, "the quest accepted again");
        }

        [Fact]
        public void Deal_WithTooFewItemsShowsTheBoxAndWithEnoughFinishesTheQuest()
        {
            Game.EnterWorld();
            Game.Click("CloseButton");
            // Block 702's NPC opens the deal window with the "给予" entry, and OthersNameText names
            // the other side.
            Npc(702, "给予");
            Assert.Equal("药师", Game.Text("OthersNameText"));
            Game.Click(Cell("止血草"));
            Game.Click("QuedingBtn");
            // One active child in MyDealContent shows the first item landed in the player's side
            // of the deal.
            Assert.Equal(1, PlayerInput.Find("MyDealContent").transform.Cast<Transform>().Count(t => t.gameObject.activeSelf));
            // With SuodingBtn clicked before QuedingBtn, the same hand-in now brings up the
            // shortage message box.
            Game.Click("SuodingBtn");
            Game.Click("QuedingBtn");
            Assert.Equal("所需物品不足", Game.Text("UIMessageBox/Content"));
            Game.Click("YESButton");

            // SuodingBtn is clicked again before adding the second item, then again before
            // confirming. With both items, the deal closes.
            Game.Click("SuodingBtn");
            Game.Click(Cell("妖兽内丹"));
            Game.Click("SuodingBtn");
            Game.Click("QuedingBtn");
            Game.Until(() => !Game.Shown("UIDeal"), "the deal window closed");
            // The deal quest is the second row of the quest list.
            ShowTask("TaskItemPrefab#2");
            Assert.Equal("完成", Game.Text("FinishBtn/Text"));
        }

        [Fact]
        public void Achievement_ClaimMarksItDoneAndAddsItsPoints()
        {
            Game.EnterWorld();
            Game.Click("CloseButton");
            Game.Click("AchivementBtn");
            // A fresh character starts with 0 points, and the first title shown is 初入仙途.
            Assert.Equal("0", Game.Text("AllAchivmentPoint"));
            Assert.Equal("初入仙途", Game.Text("TiltleText"));
            // every category lists its achievement: the manager has a list only for those held
            foreach (var tab in new[] { "AttackBtn 初试锋芒", "PlotBtn 古道热肠", "GameMethodBtn 丹道初成", "SocialContactBtn 广结善缘", "ItemBtn 初入仙途" })
            {
                // Each entry holds a tab button name and the title expected after clicking it,
                // separated by a space.
                Game.Click(tab.Split(' ')[0]);
                Game.Until(() => Game.Text("TiltleText") == tab.Split(' ')[1], tab);
            }
            Game.Click("CompleteAchivementButton");
            // Claiming adds 10 points, marks the achievement done and hides the claim button.
            Game.Until(() => Game.Text("AllAchivmentPoint") == "10", "the points");
            Assert.Equal("已完成", Game.Text("AchivementStatusText"));
            Assert.False(Game.Shown("CompleteAchivementButton"));
        }

        [Fact]
        public void Dialogue_RunsLineByLineThenItsAcceptOptionAcceptsTheQuest()
        {
            Game.EnterWorld();
            Game.Click("CloseButton");
            Game.ClearLog();
            // Quest 703 is abandoned first so the accept at the end can succeed.
            Abandon(703);
            Game.Until(() => Game.Logged("OnTaskAbandonResponse:Success") == 1, "the abandon");
            var manager = Game.Get("UI.UIManager");
            // Show is generic, so the generic definition is found by name and closed over the
            // hot-fix UIDialogue type before it is invoked.
            var ui = manager.GetType().GetMethods().First(m => m.Name == "Show" && m.IsGenericMethodDefinition)
                .MakeGenericMethod(Game.Hot.GetType("HotFix_Project.UIDialogue")).Invoke(manager, null);
            // no window offers options: the accept dialogue of quest 703 is run as its TaskDefine names it
            ui.GetType().GetMethods().First(m => m.Name == "DoDialogue" && m.GetParameters()[1].ParameterType == typeof(DailogDefine))
                .Invoke(ui, new object[] { null, Define("DailogDefine", 701), null, (Action)(() => Accept(703)), (Action)(() => { }), null });
            Assert.Equal("老樵夫放下柴担。", Game.Text("DialogueText"));
            Game.Click("UIDialogue");
            Assert.Equal("他叹了口气。", Game.Text("DialogueText"));
            Game.Click("UIDialogue");
            Assert.Equal("近来村口常有妖兽出没。", Game.Text("DialogueText"));
            Game.Click("UIDialogue");
            Assert.Equal("你可愿替我巡视一番？", Game.Text("DialogueText"));
            // The options stay hidden until the last line is clicked past.
            Assert.False(Game.Shown("Btn1"));
            Game.Click("UIDialogue");
            Assert.True(Game.Shown("Btn1") && Game.Shown("Btn2"));
            Game.Click("Btn1");
            Game.Until(() => !Game.Shown("UIDialogue") && Game.Logged("OnTaskAcceptResponse:Success") == 1, "the quest accepted");
        }
    }
}
