// Plain stand-in for the game server, written for this project: reads the tables under
// Assets/Json (JSON objects keyed by id), found by walking up from the current directory.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web.Script.Serialization;

namespace GameServer
{
    public static class Tables
    {
        static readonly JavaScriptSerializer json = new JavaScriptSerializer { MaxJsonLength = int.MaxValue };

        public static string JsonDir()
        {
            foreach (var start in new[] { Environment.CurrentDirectory, AppDomain.CurrentDomain.BaseDirectory })
                for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                    if (Directory.Exists(Path.Combine(dir.FullName, "Assets", "Json")))
                        return Path.Combine(dir.FullName, "Assets", "Json");
            return null;
        }

        static readonly Dictionary<string, Dictionary<int, Dictionary<string, object>>> loaded = new Dictionary<string, Dictionary<int, Dictionary<string, object>>>();

        /// <summary>The rows of Assets/Json/{name}.json by id, read once; empty when the file is missing.</summary>
        public static Dictionary<int, Dictionary<string, object>> Load(string name)
        {
            lock (loaded)
            {
                if (!loaded.TryGetValue(name, out var rows)) loaded[name] = rows = Read(name);
                return rows;
            }
        }

        /// <summary>One row of a table, or null.</summary>
        public static Dictionary<string, object> Row(string table, int id) => Load(table).TryGetValue(id, out var row) ? row : null;

        static Dictionary<int, Dictionary<string, object>> Read(string name)
        {
            var result = new Dictionary<int, Dictionary<string, object>>();
            string dir = JsonDir(), file = dir == null ? null : Path.Combine(dir, name + ".json");
            if (file == null || !File.Exists(file)) return result;
            if (json.DeserializeObject(File.ReadAllText(file)) is Dictionary<string, object> rows)
                foreach (var row in rows)
                    if (row.Value is Dictionary<string, object> fields && int.TryParse(row.Key, out int id))
                        result[id] = fields;
            return result;
        }

        public static int Int(Dictionary<string, object> row, string key) =>
            row.TryGetValue(key, out object v) && v != null ? Convert.ToInt32(v) : 0;

        /// <summary>A field as text; "" when the row or the field is missing.</summary>
        public static string Str(Dictionary<string, object> row, string key) =>
            row != null && row.TryGetValue(key, out object v) ? Convert.ToString(v) : "";

        /// <summary>The numbers of a "n,n,…" field; empty when the row or the field is missing.</summary>
        public static List<int> Ints(Dictionary<string, object> row, string key) =>
            Str(row, key).Split(',').Where(e => e.Trim().Length > 0).Select(int.Parse).ToList();

        public static bool Bool(Dictionary<string, object> row, string key) =>
            row.TryGetValue(key, out object v) && v is bool b && b;

        /// <summary>A list of objects, given inline or as a string holding JSON (like MapDefine.Content).</summary>
        public static List<Dictionary<string, object>> List(Dictionary<string, object> row, string key)
        {
            row.TryGetValue(key, out object v);
            if (v is string s && s.Trim().Length > 0) v = json.DeserializeObject(s);
            return (v as IEnumerable)?.OfType<Dictionary<string, object>>().ToList() ?? new List<Dictionary<string, object>>();
        }
    }
}
