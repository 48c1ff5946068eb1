// The player: does the engine's part for StartGame, as Unity and the boot scene do (not project code).
// It builds the boot scene's objects (with the argument "editor", the map editor's scene instead), runs the frame loop at 60 frames a second of game time, kept to
// about real time, and runs the commands read on standard input between frames, one a frame (PlayerInput).
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Player
{
    const float FrameTime = 1f / 60f;
    static readonly Stopwatch clock = Stopwatch.StartNew();
    static double gameTime;

    static GameObject Make(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name, components);
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    static void Main(string[] args)
    {
        if (args.Length > 0 && args[0] == "editor") BuildEditorScene();
        else BuildScene();
        var commands = new BlockingCollection<string>();
        new Thread(() => { string l; while ((l = Console.ReadLine()) != null) commands.Add(l); }) { IsBackground = true }.Start();
        while (true)
        {
            Frame();
            if (commands.TryTake(out var line)) Command(line);
        }
    }

    static void MainCamera()
    {
        var camera = Make("Camera", null, typeof(Camera));
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -10);
    }

    public static void BuildScene()
    {
        // The boot scene. StartGame finds the loading form by name when it wakes, so it comes first.
        MainCamera();
        var canvas = Make("Canvas", null, typeof(Canvas));
        canvas.tag = SysDeFien.SYS_TAG_CANVAS;
        var normal = Make("Normal", canvas.transform, typeof(RectTransform));
        Make("Fixed", canvas.transform, typeof(RectTransform));
        Make("PopUp", canvas.transform, typeof(RectTransform));
        var form = Make("LodingForm", normal.transform, typeof(RectTransform));
        Make("LodingText", form.transform, typeof(Text));
        Make("Banben", form.transform, typeof(Text));
        Make("LodingBra", form.transform, typeof(Slider));
        var boot = new GameObject("GameStart");
        boot.AddComponent<StartGame>();
        boot.AddComponent(Type.GetType("ILRuntimeWapper, Message", true));
        new GameObject("ADManager").AddComponent<ADManager>();
    }

    /// <summary>The map editor's scene: MapCreator with its canvas, the palette of the maps' tiles, the block
    /// prefab, the info texts, the fields and toggle it reads and a button for each handler the scene calls.</summary>
    public static void BuildEditorScene()
    {
        MainCamera();
        var editor = new GameObject("MapCreator").AddComponent<MapCreator>();
        var canvas = Make("Canvas", editor.transform, typeof(RectTransform), typeof(Canvas));
        editor.Canvas = canvas.GetComponent<RectTransform>();
        editor.MapBlocks = new[] { "草地", "传送阵", "洞府地块" }.Select(k => Addressables.LoadAssetAsync<Sprite>(k).WaitForCompletion()).ToArray();
        editor.MapBlockList = Make("MapBlockList", canvas.transform, typeof(RectTransform)).transform;
        editor.ButtonPrefab = Make("ButtonPrefab", canvas.transform, typeof(Image), typeof(Button));
        editor.ButtonPrefab.SetActive(false);
        // a prefab is no scene object: it stays under an inactive holder, and its copies are active
        var prefabs = Make("Prefabs", null);
        prefabs.SetActive(false);
        editor.MapBlockPrefab = Make("MapBlock", prefabs.transform, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(Map));

        Text Info(string name) => Make(name, canvas.transform, typeof(Text)).GetComponent<Text>();
        editor.IDText = Info("IDText");
        editor.PosText = Info("PosText");
        editor.IconText = Info("IconText");
        editor.DepthText = Info("DepthText");
        editor.NpcsText = Info("NpcsText");
        editor.ItemsText = Info("ItemsText");
        editor.IsTransferText = Info("IsTransferText");
        editor.TransferMapIdText = Info("TransferMapIdText");
        editor.TransferMapBlockIdText = Info("TransferMapBlockIdText");
        InputField Field(string name) => Make(name, canvas.transform, typeof(InputField)).GetComponent<InputField>();
        Field("NpcInputField");
        Field("ItemInputField");
        editor.IsTransferInputField = Field("TransferMapIdInputField");
        editor.TransferMapBlockIdInputField = Field("TransferMapBlockIdInputField");
        editor.IsGlobalTransfer = Make("IsGlobalTransfer", canvas.transform, typeof(Toggle)).GetComponent<Toggle>();
        Field("MapDataInput");

        void Button(string name, UnityAction click) => Make(name, canvas.transform, typeof(Image), typeof(Button)).GetComponent<Button>().onClick.AddListener(click);
        Button("AddNpcButton", () => editor.ButtonOnClick(0));
        Button("DeleteNpcButton", () => editor.ButtonOnClick(1));
        Button("AddItemButton", () => editor.ButtonOnClick(2));
        Button("DeleteItemButton", () => editor.ButtonOnClick(3));
        Button("TransferButton", editor.OnTransferMapIdChange);
        Button("OutMapDataButton", editor.OutMapData);
        Button("InPutMapDataButton", editor.InPutMapData);
        Button("ClearAllBlockButton", editor.ClearAllBlock);
    }

    /// <summary>One frame of 1/60 s; sleeps while game time is ahead of real time.</summary>
    static void Frame()
    {
        PlayerLoop.Step(FrameTime);
        gameTime += FrameTime;
        double ahead = gameTime - clock.Elapsed.TotalSeconds;
        if (ahead > 0) Thread.Sleep((int)(ahead * 1000));
        else if (ahead < -0.25) gameTime = clock.Elapsed.TotalSeconds; // after a long frame, go on from now
    }

    static void Command(string line)
    {
        var parts = line.Trim().Split(new[] { ' ' }, 2);
        if (parts[0] == "wait" && parts.Length == 2 && float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds))
        {
            for (int n = (int)Math.Round(seconds * 60); n > 0; n--) Frame();
            return;
        }
        var output = PlayerInput.Run(line);
        if (output == null) Environment.Exit(0);
        if (output.Length > 0) Console.WriteLine(output);
    }
}
