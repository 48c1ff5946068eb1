/*
 * End-to-end tests that enter the world as a fresh character, drive the client through Game's tap,
 * click and choose helpers, and check both the text on screen and the server's records. Each test
 * starts from Game.EnterWorld and keeps the account name it returns, to reach that account's items
 * or its first character on the server. Test code reads or writes Game.Server.State only inside a
 * lock on it. Logs waits for a client log line through Debug.OnLog, and Bar and Hero are short
 * reads of a HUD slider and of an account's first character.
 */
using System.Linq;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>HUD status, the map and its lower panel, block actions, travel and auto-hunt, on the
    /// blocks of map 1 and the starting things of GameServer's Handlers.StartingWorld.</summary>
    public class WorldTests
    {

        /// <summary>Taps the block of that id on the map shown (blocks are MapBlock(Clone) in table order), once
        /// the camera has stopped moving.</summary>

        /// <summary>Clicks the object, then the n-th button of the menu it opens.</summary>

        /// <summary>Runs act, then the frames until the client logs that line.</summary>
        static void Logs(string line, System.Action act)
        {
            bool seen = false;
            // The callback sets seen and Game.Until polls it, and |= keeps it true once the line
            // has appeared, so later log lines cannot clear it.
            System.Action<string> listen = l => seen |= l == line;
            Debug.OnLog += listen;
            // The finally removes the listener even when act throws or the wait fails, so it does
            // not stay subscribed after the call.
            try { act(); Game.Until(() => seen, line); }
            finally { Debug.OnLog -= listen; }
        }

        /// <summary>
        /// Returns the slider's raw value in experience points, not a fraction, which is why the
        /// asserts compare against 50 and 200.
        /// </summary>
        static float Bar(string path) => PlayerInput.Find(path).GetComponent<Slider>().value;

        static SkillBridge.Message.NCharacterInfo Hero(string name) => Game.Server.State.Accounts[name].Characters[0];


        [Fact]
        public void Hud_LevelPushesShowTheirBoxesAndMoveTheExpBar()
        {
            string name = Game.EnterWorld();
            Assert.Equal(0, Bar("ExpSlider"));
            // From zero, 150 experience passes the first level's cost of 100, leaving 50 toward
            // the next level's 200, as the bar asserts below show.
            Game.Server.AddExp(name, 150);
            Game.Shows("恭喜境界提升至炼气二层");
            Assert.Equal("境界提升", Game.Text("Title"));
            Assert.Equal(50, Bar("ExpSlider"));
            Assert.Equal(200, PlayerInput.Find("ExpSlider").GetComponent<Slider>().maxValue);
            Game.Click("YESButton");

            // Another 150 takes the bar from 50 to exactly 200, so it lands on a breakthrough and
            // the bar restarts at 0.
            Game.Server.AddExp(name, 150);
            Game.Shows("恭喜境界突破至筑基一层");
            Assert.Equal("境界突破", Game.Text("Title"));
            Assert.Equal(0, Bar("ExpSlider"));
        }

        [Fact]
        public void Map_TappingABlockMovesThereListsItsContentsSyncsAndAPortalAsksToTravel()
        {
            string name = Game.EnterWorld();
            Game.TapBlock(1, 501);
            Assert.Equal(new Vector3(4, 0, 0), GameObject.Find("Player(Clone)").transform.position);
            Game.Shows("ContentName \"村长\"");
            Game.Shows("ContentName \"异域使者\"");
            Game.TapBlock(1, 503);
            Game.Shows("ContentName \"山魈\"");
            // Block 503 lists only the monster, so no second entry appears.
            Assert.False(Game.Shown("MiddleItemNpc/ItemPrefab#2"));
            // The move reaches the server's state asynchronously, so the test waits for it rather
            // than asserting at once.
            Game.Until(() => { lock (Game.Server.State) return Hero(name).mapBlockId == 503; }, "the move synced");

            Game.TapBlock(1, 505);
            Game.Shows("您要前往落霞山吗？");
            Game.Click("YESButton");
            Game.Until(() => Game.Text("MapNameText") == "落霞山", "the new map");
            Game.Shows("ContentName \"妖兽祭坛\"");

            Game.Click("dongfuBtn");
            Game.Until(() => Game.Text("MapNameText") == "洞府", "home");
        }

        [Fact]
        public void BlockActions_ChatWithAnNpcViewAMonsterGatherAnItemAndFight()
        {
            string name = Game.EnterWorld();
            Game.TapBlock(1, 501);
            Game.Choose("MiddleItemNpc/ItemPrefab", 1);
            Game.Until(() => Game.Shown("UIDialogue"), "the dialogue");
            Assert.Equal("村长", Game.Text("UIDialogue/NameText"));
            Assert.Equal("年轻人，欢迎来到落霞村。", Game.Text("DialogueText"));
            Game.Click("UIDialogue");
            Assert.Equal("村外山中妖兽出没，出行多加小心。", Game.Text("DialogueText"));
            Game.Click("ExitBtn");
            // The short wait lets the dialogue close before the next tap.
            Game.Wait(0.1f);

            Game.TapBlock(1, 503);
            Game.Choose("MiddleItemNpc/ItemPrefab", 1);
            Game.Until(() => Game.Shown("UIEnemyInfo"), "the enemy info");
            Assert.Equal("生命:120", Game.Text("SM"));
            Game.Click("ExitBtn");

            Game.TapBlock(1, 502);
            Game.Shows("ContentName \"紫纹灵芝\"");
            Game.Choose("MiddleItemNpc/ItemPrefab", 1);
            Game.Shows("获取了紫纹灵芝");
            Assert.Equal(1, Game.ItemCount(name, 501));
            // Gathering removes the item from the block as well as adding it to the inventory.
            Game.Until(() => !Game.Shown("MiddleItemNpc/ItemPrefab"), "the block emptied");

            Game.TapBlock(1, 503);
            // The monster's second menu choice starts a fight, seen only as the client's request
            // log naming block 503.
            Logs("SendBattleCreateRequest 503", () => Game.Choose("MiddleItemNpc/ItemPrefab", 2));
        }

        [Fact]
        public void Travel_TheGlobalPortalAndTheAlienMapChangeTheMap()
        {
            string name = Game.EnterWorld();
            Game.TapBlock(1, 504);
            Game.Until(() => Game.Shown("UIChuanSong"), "the portal window");
            Assert.Equal("洞府", Game.Text("MapGroupButtonPrefab#2/Text"));
            Game.Click("MapGroupButtonPrefab#2");
            Game.Until(() => Game.Text("MapNameText") == "洞府", "home");
            // Block 2 of map 300 offers the trip back, confirmed with YES.
            Game.TapBlock(300, 2);
            Game.Click("YESButton");
            Game.Until(() => Game.Text("MapNameText") == "落霞村", "the village");

            Game.TapBlock(1, 501);
            Game.Click("MiddleItemNpc/ItemPrefab#2");
            Game.Until(() => Game.Shown("UIAlienTransfer"), "the alien transfer");
            Game.Click("EnterAlienMapButton");
            // Entering before picking a map only shows the prompt and stays on the window.
            Game.Shows("请选择一个地图");
            Game.Click("AlienMapItemPrefab");
            Game.Click("EnterAlienMapButton");
            Game.Until(() => Game.Text("MapNameText") == "幽冥秘境图", "the alien map");
            // Entering the alien map uses up item 503 on the server.
            Game.Until(() => Game.ItemCount(name, 503) == 0, "the map item used");
            Game.TapBlock(502, 2);
            Game.Shows("ContentName \"幽冥鬼卒\"");
        }

        [Fact]
        public void AutoHunt_OnSendsBattlesOffStopsAndRunningOutOfIncenseShowsTheBox()
        {
            string name = Game.EnterWorld();
            // With auto-hunt on, the client sends a battle request for block -1.
            Logs("SendBattleCreateRequest -1", () =>
            {
                Game.Choose("HeroIconButton", 1);
                Game.Shows("开启自动摄妖，摄妖香剩余时间600秒");
            });
            Game.Choose("HeroIconButton", 1);
            Game.Shows("关闭自动摄妖");

            // With Properties[82] set to 1, the next toggle shows the used-up message, and the one
            // after it refuses to turn auto-hunt on.
            lock (Game.Server.State) Hero(name).Properties[82] = 1;
            Game.Choose("HeroIconButton", 1);
            Game.Shows("您的摄妖香时间已耗尽，请使用摄妖香增加时间。");
            Game.Choose("HeroIconButton", 1);
            Game.Shows("摄妖香不足，无法开启自动摄妖");
        }
    }
}
