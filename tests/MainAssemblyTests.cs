/*
 * Drives the main assembly's tools through simulated input and stepped frames: the tile map
 * editor's JSON export and import, pop-up UI forms with their mask and listeners, small helper
 * utilities, and a dropdown sample built from a JSON view description. xUnit builds a new instance
 * for each test, so the constructor resets the frame loop and adds a main camera every time. The
 * assembly attribute runs tests one at a time, because they share the global scene, loop and
 * thread culture. Results are read back through input fields, 2D raycasts and exported JSON.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>The main assembly's own tools, run on the engine stand-in's frame loop.</summary>
    public class MainAssemblyTests
    {
        public MainAssemblyTests()
        {
            PlayerLoop.Reset();
            // The camera is tagged MainCamera so engine lookups of the main camera by tag find it.
            new GameObject("Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        }

        /// <summary>
        /// GameObject.Find returns null for an unknown name, so a wrong name ends in a
        /// NullReferenceException rather than an assertion message.
        /// </summary>
        static string Field(string name) => GameObject.Find(name).GetComponent<InputField>().text;

        [Fact]
        public void MapEditor_PlacesTilesAndRestoresThemFromItsJson()
        {
            PlayerLoop.Reset();
            Player.BuildEditorScene();
            // One frame is stepped so the freshly built editor scene has updated once before any
            // input arrives.
            PlayerLoop.Step(1f / 60f);

            PlayerInput.Click("ButtonPrefab#1");                //草地 in hand, placed at the tap
            PlayerInput.Tap(new Vector3(2.06f, 0.92f, 0));
            // These edits land on the tile just placed: the export below shows block 0 carrying
            // NPC 7, item 9 and a transfer to map 3, block 4.
            PlayerInput.Set("NpcInputField", "7");
            PlayerInput.Set("ItemInputField", "9");
            PlayerInput.Click("AddNpcButton");
            PlayerInput.Click("AddItemButton");
            PlayerInput.Set("TransferMapIdInputField", "3");
            PlayerInput.Set("TransferMapBlockIdInputField", "4");
            PlayerInput.Click("TransferButton");
            // The second tile goes to the origin and becomes block 1, with the icon 传送阵 and an
            // empty NPC list.
            PlayerInput.Click("ButtonPrefab#2");
            PlayerInput.Tap(Vector3.zero);
            PlayerInput.Click("ButtonPrefab#3");                //a third tile in hand, deleted
            // The export count of 2 below confirms that the deleted third tile was never placed.
            Assert.Equal("", PlayerInput.Run("key Delete"));

            // Export writes the JSON into the MapDataInput field, where the later import reads it
            // back.
            PlayerInput.Click("OutMapDataButton");
            string exported = Field("MapDataInput");
            var blocks = JsonConvert.DeserializeObject<List<MapBlockInfo>>(exported);
            Assert.Equal(2, blocks.Count);
            Assert.Equal(new[] { "草地", "传送阵" }, blocks.Select(b => b.Icon));
            // Pos is stored as the vector's text with two decimals, so the import has to parse
            // "2.06" and "0.92" from text.
            Assert.Equal("(2.06, 0.92, 0.00)", blocks[0].Pos);
            Assert.Equal(new[] { 7 }, blocks[0].Npcs);
            Assert.Equal(new[] { 9 }, blocks[0].Items);
            Assert.True(blocks[0].IsTransfer);
            Assert.Equal(3, blocks[0].TransferMapDefineId);
            Assert.Equal(4, blocks[0].TransferMapBlockId);
            Assert.Empty(blocks[1].Npcs);

            PlayerInput.Click("ClearAllBlockButton");
            PlayerLoop.Step(1f / 60f);
            // A zero direction and zero distance make the raycast a point test at the tile's spot.
            // The frame step is needed first because destroyed objects leave the scene only at the
            // end of a frame.
            Assert.False(Physics2D.Raycast(new Vector2(2.06f, 0.92f), Vector2.zero, 0));
            var culture = Thread.CurrentThread.CurrentCulture;    //read alike where a comma is the decimal mark
            // Under de-DE the dot is a group separator, so culture-dependent parsing would read
            // "2.06" as 206. The finally block restores the culture for the tests that follow.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            // MapDataInput still holds the exported text, so this import restores the same two
            // tiles.
            try { PlayerInput.Click("InPutMapDataButton"); }
            finally { Thread.CurrentThread.CurrentCulture = culture; }
            PlayerLoop.Step(1f / 60f);
            var restored = Physics2D.Raycast(new Vector2(2.06f, 0.92f), Vector2.zero, 0);
            Assert.Equal("草地", restored.collider.GetComponent<SpriteRenderer>().sprite.name);
            PlayerInput.Click("OutMapDataButton");
            // Re-exporting yields the identical text, so the import keeps the order, NPCs, items
            // and transfer fields.
            Assert.Equal(exported, Field("MapDataInput"));
            PlayerInput.Set("MapDataInput", "not map data");     //text that is not map JSON keeps the tiles
            PlayerInput.Click("InPutMapDataButton");
            PlayerLoop.Step(1f / 60f);
            Assert.True(Physics2D.Raycast(new Vector2(2.06f, 0.92f), Vector2.zero, 0));

            var canvas = GameObject.Find("Canvas").transform;     //a right arrow held half a second pans 5 units
            // Axis value 1 held for 0.5 s moving the canvas 5 units works out to 10 units per
            // second; y must stay at 0.
            Assert.Equal("", PlayerInput.Run("axis Horizontal 1 0.5"));
            Assert.Equal(5f, canvas.position.x, 2);
            Assert.Equal(0f, canvas.position.y, 2);
        }

        [Fact]
        public void UiForms_PopUpShowsWithTranslucentMaskAndClosingRemovesIt()
        {
            // The clone is expected under the PopUp node, with the Zhezhao mask at half alpha.
            UiManager.Instance.ShowUIForms("ChengJIuForm");
            var form = GameObject.Find("ChengJIuForm(Clone)");
            Assert.Equal("PopUp", form.transform.parent.name);
            var mask = GameObject.Find("Zhezhao");
            Assert.Equal(0.5f, mask.GetComponent<Image>().color.a);

            bool clicked = false;
            // OkButton is made a child of the form so AddListener can find it by name. Passing
            // false keeps its local transform.
            new GameObject("OkButton").transform.SetParent(form.transform, false);
            form.GetComponent<BaseUiForms>().AddListener("OkButton", go => clicked = true);
            PlayerInput.Click("OkButton");
            Assert.True(clicked);

            int pressed = 0;                                       //a short tap is no long press
            var tapped = EventTriggerListener.Get(GameObject.Find("OkButton"));
            tapped.onPress = go => pressed++;
            // Down and up come at once, then 30 steps of 1/60 s cover half a second; onPress must
            // still read 0.
            tapped.OnPointerDown(new PointerEventData(EventSystem.current));
            tapped.OnPointerUp(new PointerEventData(EventSystem.current));
            for (int i = 0; i < 30; i++) PlayerLoop.Step(1f / 60f);
            Assert.Equal(0, pressed);

            // Closing deactivates the same form and mask objects instead of destroying them, as
            // the activeSelf checks show.
            UiManager.Instance.CloseUIForms("ChengJIuForm");
            Assert.False(form.activeSelf);
            Assert.False(mask.activeSelf);
        }

        /// <summary>
        /// Only Described carries a Description attribute, so Plain checks the fallback to the
        /// member name.
        /// </summary>
        enum Sample { [Description("描述")] Described, Plain }

        [Fact]
        public void Helpers_GiveDistinctValuesDescriptionsAndScreenTests()
        {
            // Sorting makes the check order-free. Five values from 3 up to 8 exclusive must be
            // exactly 3 to 7, with none repeated.
            Assert.Equal(new[] { 3, 4, 5, 6, 7 }, MyHelpClass.GetIntArr(5, 3, 8).OrderBy(i => i));
            Assert.Equal(new[] { "a", "b", "c" }, MyHelpClass.GetObjArr("a", "b", "c").OrderBy(s => s));
            Assert.Equal("描述", EnumUtil.GetEnumDescription(Sample.Described));
            Assert.Equal("Plain", EnumUtil.GetEnumDescription(Sample.Plain));
            // With the constructor's camera, (1, 1, 0) counts as on screen and x = 100 does not.
            Assert.True(Singleton<GameUtil>.Instance.InScreen(new Vector3(1, 1, 0)));
            Assert.False(Singleton<GameUtil>.Instance.InScreen(new Vector3(100, 0, 0)));
        }

        [Fact]
        public void DropdownSample_ShowsTheSelectionOrAsksForOne()
        {
            // The JSON builds Sample with the Text, A and B children. DropdownSample's fields
            // refer to them by name, A starts at value 1 and B at -1.
            var sample = ViewLoader.FromJson(@"{""name"": ""Sample"", ""components"": {""DropdownSample"": {""text"": ""Text"",
              ""dropdownWithoutPlaceholder"": ""A"", ""dropdownWithPlaceholder"": ""B""}}, ""children"": [{""name"": ""Text"", ""components"": {""TextMeshProUGUI"": {}}},
              {""name"": ""A"", ""components"": {""TMP_Dropdown"": {""value"": 1}}}, {""name"": ""B"", ""components"": {""TMP_Dropdown"": {""value"": -1}}}]}");
            var text = sample.transform.Find("Text").GetComponent<TMPro.TextMeshProUGUI>();
            // B at -1 counts as no selection, so the error message is shown.
            sample.GetComponent<DropdownSample>().OnButtonClick();
            Assert.Equal("Error: Please make a selection", text.text);
            sample.transform.Find("B").GetComponent<TMPro.TMP_Dropdown>().value = 2;
            sample.GetComponent<DropdownSample>().OnButtonClick();
            // After B is set to 2, the text lists A's value and then B's: "1 - 2".
            Assert.Equal("Selected values:\n1 - 2", text.text);
        }
    }
}
