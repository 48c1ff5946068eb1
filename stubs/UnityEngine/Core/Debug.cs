// Stand-in for UnityEngine (Unity engine), written for this project: Debug (log to Console.Out + OnLog event) and Time.
using System;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public interface ILogger { bool logEnabled { get; set; } }
    public sealed class Logger : ILogger { public bool logEnabled { get; set; } = true; }

    public static class Debug
    {
        public static ILogger unityLogger { get; } = new Logger();
        /// <summary>Raised with every printed line (prefix included: "", "[Warning] ", "[Error] ", "[Exception] ").</summary>
        public static event Action<string> OnLog;
        static readonly object s_lock = new object();

        static void Write(LogType type, string text)
        {
            string prefix = type == LogType.Warning ? "[Warning] " : type == LogType.Error ? "[Error] " : type == LogType.Exception ? "[Exception] " : "";
            if (!unityLogger.logEnabled) return;
            string line = prefix + text;
            lock (s_lock) try { Console.Out.WriteLine(line); } catch (Exception) { } // stdout may be closed at exit
            var h = OnLog;
            if (h != null) foreach (Action<string> d in h.GetInvocationList()) { try { d(line); } catch { } }
        }
        static string S(object m) => m == null ? "Null" : m.ToString();
        public static void Log(object message) => Write(LogType.Log, S(message));
        /// <summary>
        /// The context object is ignored here; Unity uses it to link the message to that object.
        /// </summary>
        public static void Log(object message, Object context) => Write(LogType.Log, S(message));
        public static void LogWarning(object message) => Write(LogType.Warning, S(message));
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, S(message));
        public static void LogError(object message) => Write(LogType.Error, S(message));
        public static void LogError(object message, Object context) => Write(LogType.Error, S(message));
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, Format(format, args));
        public static void LogWarningFormat(string format, params object[] args) => Write(LogType.Warning, Format(format, args));
        public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, Format(format, args));
        public static void LogException(Exception exception) => Write(LogType.Exception, S(exception));
        public static void LogException(Exception exception, Object context) => LogException(exception);
        static string Format(string f, object[] a)
        {
            // A bad format string is printed unformatted here, where Unity's LogFormat lets the
            // FormatException escape; with no arguments the format is printed as is, so doubled
            // braces stay doubled.
            try { return a == null || a.Length == 0 ? f : string.Format(f, a); }
            catch (FormatException) { return f; }
        }
    }

    /// <summary>Simulated clock advanced by PlayerLoop.Step; realtimeSinceStartup follows the simulated time.</summary>
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
        internal static void Reset() { time = deltaTime = realtimeSinceStartup = 0; frameCount = 0; fixedDeltaTime = 0.02f; timeScale = 1f; }
    }
}
