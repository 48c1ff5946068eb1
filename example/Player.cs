// The player: does the engine's part for StartGame, as Unity and the boot scene do (not project code).
// It builds the boot scene's objects, runs the frame loop at 60 frames a second of game time, kept to
// about real time, and runs the commands read on standard input between frames, one a frame (PlayerInput).
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using UnityEngine;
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

    static void Main()
    {
        BuildScene();
        var commands = new BlockingCollection<string>();
        new Thread(() => { string l; while ((l = Console.ReadLine()) != null) commands.Add(l); }) { IsBackground = true }.Start();
        while (true)
        {
            Frame();
            if (commands.TryTake(out var line)) Command(line);
        }
    }

    public static void BuildScene()
    {
        // The boot scene. StartGame finds the loading form by name when it wakes, so it comes first.
        var camera = Make("Camera", null, typeof(Camera));
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -10);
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
