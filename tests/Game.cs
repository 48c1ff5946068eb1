using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using GameServer;
using System.Threading;
using UnityEngine;
using Xunit.Sdk;

namespace Tests
{
    /// <summary>
    /// Boots the game the way the README's start does: the player's boot scene, the hot resources
    /// served by python3 on 127.0.0.1:20080 (hotres.example in /etc/hosts) and the game server
    /// stand-in, hosted in this process on port 8000, with GAME_SERVER_IP=127.0.0.1.
    /// </summary>
    public static class Game
    {
        public static readonly GameServer.Server Server = new GameServer.Server();
        /// <summary>The folder the hot resources are served from.</summary>
        public static readonly string HotResource;

        static Game()
        {
            Server.Start(8000);
            var root = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(root.FullName, "Game.sln"))) root = root.Parent;
            HotResource = Path.Combine(root.FullName, "hotres", "hotresource");
            // the server stops with this process: a watchdog kills it when the test host is gone
            if (!Listening(20080))
                Process.Start(new ProcessStartInfo("sh", "-c \"python3 -m http.server 20080 --bind 127.0.0.1 >/dev/null 2>&1 & "
                    + "while kill -0 " + Process.GetCurrentProcess().Id + " 2>/dev/null; do sleep 1; done; kill $!\"")
                { WorkingDirectory = Path.Combine(root.FullName, "hotres"), UseShellExecute = false });
            for (int i = 0; i < 100 && !Listening(20080); i++) Thread.Sleep(100);
            Environment.SetEnvironmentVariable("GAME_SERVER_IP", "127.0.0.1");
            UnityEngine.Debug.OnLog += l => { lock (log) log.Add(l); };
        }

        static bool Listening(int port)
        {
            try { new TcpClient("127.0.0.1", port).Close(); return true; }
            catch (SocketException) { return false; }
        }

        /// <summary>Boots to the login screen with persistentDataPath at dataDir (a new folder when null).</summary>
        public static string Boot(string dataDir = null)
        {
            dataDir = Start(dataDir);
            Until(() => PlayerInput.Find("UILogin") != null, "UILogin");
            return dataDir;
        }

        /// <summary>Builds the boot scene with persistentDataPath at dataDir (a new folder when null), running no frame.</summary>
        public static string Start(string dataDir = null)
        {
            PlayerLoop.Reset();
            dataDir = dataDir ?? Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dataDir);
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dataDir);
            Player.BuildScene();
            return dataDir;
        }

        /// <summary>Runs frames, paced near real time since replies come over TCP, until done holds.</summary>
        public static void Until(Func<bool> done, string what)
        {
            var watch = Stopwatch.StartNew();
            while (!done())
            {
                if (watch.Elapsed.TotalSeconds > 20) throw new XunitException("no " + what + " in:\n" + PlayerInput.Ui());
                PlayerLoop.Step(1f / 60f);
                Thread.Sleep(2);
            }
        }

        /// <summary>Runs frames until text shows anywhere in the active windows.</summary>
        public static void Shows(string text) => Until(() => PlayerInput.Ui().Contains(text), "\"" + text + "\"");

        public static void Wait(float seconds)
        {
            for (int n = (int)(seconds * 60); n > 0; n--) { PlayerLoop.Step(1f / 60f); Thread.Sleep(2); }
        }

        /// <summary>The hot-fix assembly the game downloaded and loaded (the last boot's).</summary>
        public static Assembly Hot => AppDomain.CurrentDomain.GetAssemblies().Last(a => a.GetName().Name == "HotFix_Project" && a.Location == "");
        /// <summary>The Instance of a hot-fix singleton, e.g. "Services.UserService".</summary>
        public static object Get(string type) => Hot.GetType("HotFix_Project." + type).GetProperty("Instance", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy).GetValue(null);
        /// <summary>Calls a method of the loaded program, for what no window calls.</summary>
        public static object Call(object o, string name, params object[] args) => o.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
            .First(m => m.Name == name && m.GetParameters().Length == args.Length).Invoke(o, args);

        public static bool Shown(string path) => PlayerInput.Find(path) != null;

        /// <summary>Taps a block of the current map, found by its id in the map's Content, once the camera rests.</summary>
        public static void TapBlock(int mapId, int blockId)
        {
            for (var at = new Vector3(1e9f, 0, 0); at != Camera.main.transform.position; Wait(0.05f)) at = Camera.main.transform.position;
            var blocks = Tables.List(Tables.Load("MapDefine")[mapId], "Content");
            PlayerInput.Tap("MapBlock#" + (blocks.FindIndex(b => Tables.Int(b, "ID") == blockId) + 1));
            Wait(0.1f);
        }

        /// <summary>Clicks path, then the n-th button of the UISelectButton menu it opens.</summary>
        public static void Choose(string path, int button)
        {
            Click(path);
            Until(() => Shown("TaskButtonPrefab#" + button), "the menu");
            Click("TaskButtonPrefab#" + button);
        }

        /// <summary>How many of an item define the account's character holds on the server.</summary>
        public static int ItemCount(string name, int itemDefineId)
        {
            lock (Server.State) return Server.State.Accounts[name].Characters[0].Items.Where(i => i.itemDefineId == itemDefineId).Sum(i => i.Count);
        }

        /// <summary>The path of the active entry cloned from template under parent that shows the icon, or null.</summary>
        public static string Entry(string parent, string template, string icon)
        {
            var p = PlayerInput.Find(parent);
            var entries = (p == null ? new Transform[0] : p.transform.Cast<Transform>()).Where(t => t.gameObject.activeSelf && t.name == template + "(Clone)").ToList();
            int n = entries.FindIndex(t => t.GetComponentsInChildren<UnityEngine.UI.Image>().Any(i => i.sprite != null && i.sprite.name == icon));
            return n < 0 ? null : parent + "/" + template + "#" + (n + 1);
        }

        /// <summary>The log lines since the last ClearLog.</summary>
        static readonly List<string> log = new List<string>();
        public static void ClearLog() { lock (log) log.Clear(); }
        public static int Logged(string text) { lock (log) return log.Count(l => l.Contains(text)); }
        /// <summary>The index of the first log line since the last ClearLog holding text, -1 if none.</summary>
        public static int LoggedAt(string text) { lock (log) return log.FindIndex(l => l.Contains(text)); }

        public static void Click(string path) => PlayerInput.Click(path);
        public static void Set(string path, string value) => PlayerInput.Set(path, value);
        public static string Text(string path) => PlayerInput.Find(path).GetComponent<UnityEngine.UI.Text>().text;
        public static string NewName() => "u" + Guid.NewGuid().ToString("N").Substring(0, 10);

        /// <summary>From the login screen: connects through the login button, registers, logs in; ends at UICharacterSelect.</summary>
        public static void RegisterAndLogin(string user, string password = "pw")
        {
            Click("EnterGameButton");
            Shows("账号密码不能为空!");
            Click("RegistButton");
            Set("zhaohao", user);
            Set("mima", password);
            Set("querenmima", password);
            Click("RegistBtn");
            Shows("注册成功!");
            Set("UserNameInputField", user);
            Set("PasswordInputField", password);
            Click("EnterGameButton");
            Until(() => PlayerInput.Find("UICharacterSelect") != null, "UICharacterSelect");
        }

        /// <summary>From UICharacterSelect of an account with no character: the intro, then a new character.</summary>
        public static void CreateCharacter(string name)
        {
            Click("SeleteToggle1");
            Until(() => PlayerInput.Find("NextBtn") != null, "NextBtn");
            Click("NextBtn");
            Until(() => PlayerInput.Find("ChoiceBtn") != null, "ChoiceBtn");
            Click("ChoiceBtn");
            Set("NameInputField", name);
            Click("CreateCharacterButton");
            Until(() => PlayerInput.Find("PlayerName") != null && Text("PlayerName") == name, "the new character");
        }

        /// <summary>Boots, registers a new account, creates a character and enters the world; returns its name.</summary>
        public static string EnterWorld()
        {
            Boot();
            string name = NewName();
            RegisterAndLogin(name);
            CreateCharacter(name);
            Click("EnterGameButton");
            Until(() => PlayerInput.Find("UIMain") != null, "UIMain");
            return name;
        }
    }
}
