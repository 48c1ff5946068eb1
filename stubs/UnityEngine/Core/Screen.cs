// Stand-in for UnityEngine (Unity engine), written for this project: Screen, Application, RuntimePlatform.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
        public static Rect safeArea => new Rect(0, 0, width, height);
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

    public static class Application
    {
        /// <summary>$UNITY_PERSISTENT_DATA_PATH, else ~/.local/share/UnityStandIn/persistent; created on first use.</summary>
        public static string persistentDataPath
        {
            get
            {
                var p = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(p))
                    p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "UnityStandIn", "persistent");
                Directory.CreateDirectory(p);
                return p;
            }
        }
        /// <summary>$UNITY_PLATFORM (a RuntimePlatform name, e.g. Android for the phone build), else LinuxPlayer.</summary>
        public static RuntimePlatform platform =>
            Enum.TryParse(Environment.GetEnvironmentVariable("UNITY_PLATFORM"), out RuntimePlatform p) ? p : RuntimePlatform.LinuxPlayer;
        public static int targetFrameRate { get; set; } = -1;
    }
}
