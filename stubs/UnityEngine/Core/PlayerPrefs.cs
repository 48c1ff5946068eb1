// Stand-in for UnityEngine (Unity engine), written for this project: PlayerPrefs kept in persistentDataPath/PlayerPrefs.json.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_data;
        static string s_path;

        static Dictionary<string, object> Data
        {
            get
            {
                var path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (s_data == null || s_path != path)
                {
                    s_path = path;
                    try { s_data = File.Exists(path) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(path)) : null; }
                    catch (JsonException) { s_data = null; }
                    s_data = s_data ?? new Dictionary<string, object>();
                }
                return s_data;
            }
        }
        /// <summary>
        /// Every Set call writes the whole dictionary to PlayerPrefs.json straight away. In Unity,
        /// changes stay in memory until Save is called or the application quits.
        /// </summary>
        static void Set(string key, object v) { Data[key] = v; Save(); }
        public static void Save() { lock (typeof(PlayerPrefs)) File.WriteAllText(s_path ?? Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"), JsonConvert.SerializeObject(Data)); }
        public static int GetInt(string key, int defaultValue = 0) => Data.TryGetValue(key, out var v) && (v is long || v is int) ? System.Convert.ToInt32(v) : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Data.TryGetValue(key, out var v) && v is double d ? (float)d : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Data.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => Set(key, (long)value);
        public static void SetFloat(string key, float value) => Set(key, (double)value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static bool HasKey(string key) => Data.ContainsKey(key);
        public static void DeleteKey(string key) { if (Data.Remove(key)) Save(); }
        public static void DeleteAll() { Data.Clear(); Save(); }
        internal static void Reset() { s_data = null; }
    }
}
