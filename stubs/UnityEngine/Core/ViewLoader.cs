// Stand-in for UnityEngine (Unity engine), written for this project: the asset folder, Resources and the JSON view (prefab) loader.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    /// <summary>Builds GameObject hierarchies from view files: a node is {"name","active","tag","layer",
    /// "components":{"TypeName":{"member":value}},"children":[...]}. Every node gets a RectTransform. Member values:
    /// numbers, bools, strings, enums (name or number), Vector2/Vector3/Color as arrays, a Sprite by its name, and for a
    /// Component/GameObject member (or a list/array of them) a path under the node, set once the whole tree exists.</summary>
    public static class ViewLoader
    {
        static readonly Dictionary<string, GameObject> s_templates = new Dictionary<string, GameObject>();
        static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();
        static Dictionary<string, List<string>> s_index;
        static string s_root;

        /// <summary>The Assets folder: $GAME_ASSETS_PATH (the folder itself or one holding Assets/), else the first
        /// Assets/ found walking up from the current directory (then from the application base directory).</summary>
        public static string AssetsPath
        {
            get
            {
                if (s_root != null) return s_root;
                var env = Environment.GetEnvironmentVariable("GAME_ASSETS_PATH");
                if (!string.IsNullOrEmpty(env))
                    return s_root = Directory.Exists(Path.Combine(env, "Assets")) ? Path.Combine(env, "Assets") : env;
                foreach (var start in new[] { Directory.GetCurrentDirectory(), AppDomain.CurrentDomain.BaseDirectory })
                    for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                        if (Directory.Exists(Path.Combine(d.FullName, "Assets"))) return s_root = Path.Combine(d.FullName, "Assets");
                return s_root = Path.Combine(Directory.GetCurrentDirectory(), "Assets");
            }
        }

        /// <summary>Files whose name without extension is <paramref name="key"/>, anywhere under Assets/.</summary>
        internal static List<string> Files(string key, bool rescan = true)
        {
            if (s_index == null || (rescan && !s_index.ContainsKey(key)))
            {
                s_index = new Dictionary<string, List<string>>();
                if (Directory.Exists(AssetsPath))
                    foreach (var f in Directory.GetFiles(AssetsPath, "*", SearchOption.AllDirectories))
                    {
                        var k = Path.GetFileNameWithoutExtension(f);
                        if (!s_index.TryGetValue(k, out var l)) s_index[k] = l = new List<string>();
                        l.Add(f);
                    }
                foreach (var l in s_index.Values) l.Sort(StringComparer.Ordinal);
            }
            return s_index.TryGetValue(key, out var r) ? r : new List<string>();
        }

        static bool IsView(string f)
        {
            if (!f.EndsWith(".json", StringComparison.OrdinalIgnoreCase)) return false;
            var rel = f.Substring(AssetsPath.Length).Replace('\\', '/');
            return !rel.StartsWith("/Json/");
        }
        internal static string ViewFile(string key) => Files(key).Find(IsView);
        internal static string TextFile(string key)
        {
            var l = Files(key).FindAll(f => f.EndsWith(".json") || f.EndsWith(".txt") || f.EndsWith(".bytes"));
            return l.Find(f => !IsView(f)) ?? (l.Count > 0 ? l[0] : null);
        }

        /// <summary>Builds a live instance of the view <paramref name="key"/> (named "key(Clone)", as Instantiate does), Awake run.</summary>
        public static GameObject Load(string key, Transform parent = null) => Object.Instantiate(Template(key), parent, false);

        /// <summary>Builds a live hierarchy from view JSON text, Awake run.</summary>
        public static GameObject FromJson(string json, Transform parent = null) => Build(JObject.Parse(json), parent, false);

        /// <summary>The cached prefab for a key: not in the scene, never active, copied by Instantiate.</summary>
        internal static GameObject Template(string key)
        {
            if (s_templates.TryGetValue(key, out var t) && t != null) return t;
            var f = ViewFile(key) ?? throw new ArgumentException("No view file for key '" + key + "' under " + AssetsPath);
            return s_templates[key] = FromFile(f);
        }
        internal static GameObject ResourceTemplate(string file)
        {
            if (!s_templates.TryGetValue(file, out var t) || t == null) s_templates[file] = t = FromFile(file);
            return t;
        }
        internal static GameObject FromFile(string file) => Build(JObject.Parse(File.ReadAllText(file)), null, true);

        internal static void Reset() { s_templates.Clear(); s_index = null; s_root = null; }

        static GameObject Build(JObject node, Transform parent, bool asset)
        {
            var refs = new List<Action>();
            GameObject root;
            PlayerLoop.s_suspend++;
            try
            {
                root = Node(node, parent, refs);
                foreach (var r in refs) r();
                if (asset) MarkAsset(root);
            }
            finally { PlayerLoop.s_suspend--; }
            if (!asset) PlayerLoop.AwakeTree(root);
            return root;
        }

        static void MarkAsset(GameObject go)
        {
            go.m_asset = true;
            PlayerLoop.s_objects.Remove(go);
            foreach (var c in go.m_components) if (c is MonoBehaviour mb) PlayerLoop.s_behaviours.Remove(mb);
            foreach (var ch in go.transform.m_children) MarkAsset(ch.m_go);
        }

        static GameObject Node(JObject n, Transform parent, List<Action> refs)
        {
            var go = new GameObject((string)n["name"] ?? "GameObject", true);
            if (parent != null) { go.transform.m_parent = parent; parent.m_children.Add(go.transform); }
            if (n["active"] != null) go.m_active = (bool)n["active"];
            if (n["tag"] != null) go.tag = (string)n["tag"];
            var layer = n["layer"];
            if (layer != null) go.layer = layer.Type == JTokenType.String ? Math.Max(0, LayerMask.NameToLayer((string)layer)) : (int)layer;
            if (n["components"] is JObject comps)
                foreach (var p in comps.Properties())
                {
                    var type = ResolveType(p.Name) ?? throw new ArgumentException("Unknown component type '" + p.Name + "' in view node '" + go.name + "'");
                    var c = go.AddComponent(type);
                    if (p.Value is JObject values)
                        foreach (var v in values.Properties()) SetMember(c, v.Name, v.Value, go.transform, refs);
                }
            if (n["children"] is JArray children)
                foreach (var ch in children) Node((JObject)ch, go.transform, refs);
            return go;
        }

        /// <summary>A Component type by name or full name, searched in every loaded assembly.</summary>
        public static Type ResolveType(string name)
        {
            if (s_types.TryGetValue(name, out var t)) return t;
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (var x in types)
                    if (x != null && (x.Name == name || x.FullName == name) && typeof(Component).IsAssignableFrom(x) && !x.IsAbstract)
                        return s_types[name] = x;
            }
            return null;
        }

        const BindingFlags MF = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        static void SetMember(Component c, string name, JToken value, Transform node, List<Action> refs)
        {
            PropertyInfo prop = null; FieldInfo field = null;
            for (var t = c.GetType(); t != null && prop == null && field == null; t = t.BaseType)
            {
                prop = t.GetProperty(name, MF | BindingFlags.DeclaredOnly);
                if (prop != null && !prop.CanWrite) prop = null;
                if (prop == null) field = t.GetField(name, MF | BindingFlags.DeclaredOnly);
            }
            var type = prop?.PropertyType ?? field?.FieldType ?? throw new ArgumentException("No member '" + name + "' on " + c.GetType().Name + " in view node '" + node.name + "'");
            Action<object> set = v => { if (prop != null) prop.SetValue(c, v); else field.SetValue(c, v); };
            if (IsRef(type) || (Elem(type) is Type et && IsRef(et)))
                refs.Add(() => set(Convert(value, type, node)));
            else set(Convert(value, type, node));
        }

        static bool IsRef(Type t) => typeof(Component).IsAssignableFrom(t) || t == typeof(GameObject);
        static Type Elem(Type t) => t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

        static object Convert(JToken v, Type t, Transform node)
        {
            if (v.Type == JTokenType.Null) return null;
            if (IsRef(t))
            {
                var tr = ChildAt(node, (string)v) ?? throw new ArgumentException("No child '" + v + "' under view node '" + node.name + "'");
                return t == typeof(GameObject) ? (object)tr.m_go : tr.m_go.GetComponent(t) ?? throw new ArgumentException("No " + t.Name + " on '" + v + "' under view node '" + node.name + "'");
            }
            if (Elem(t) is Type et && v is JArray arr)
            {
                var list = (IList)Activator.CreateInstance(t.IsArray ? typeof(List<>).MakeGenericType(et) : t);
                foreach (var x in arr) list.Add(Convert(x, et, node));
                if (!t.IsArray) return list;
                var a = Array.CreateInstance(et, list.Count); list.CopyTo(a, 0); return a;
            }
            if (t == typeof(Sprite)) return Assets.GetSprite((string)v);
            if (t == typeof(Material)) return new Material((string)v);
            if (t == typeof(Vector2)) return new Vector2(F(v, 0), F(v, 1));
            if (t == typeof(Vector3)) return new Vector3(F(v, 0), F(v, 1), F(v, 2));
            if (t == typeof(Color)) return new Color(F(v, 0), F(v, 1), F(v, 2), Len(v) > 3 ? F(v, 3) : 1f);
            if (t.IsEnum) return v.Type == JTokenType.String ? Enum.Parse(t, (string)v, true) : Enum.ToObject(t, (int)v);
            return v.ToObject(t);
        }
        /// <summary>A child path under the node; "" or "." is the node itself, ".." steps to the parent.</summary>
        static Transform ChildAt(Transform t, string path)
        {
            foreach (var part in path.Split('/'))
                if (t != null && part != "" && part != ".") t = part == ".." ? t.parent : t.m_children.Find(c => c.m_go.name == part);
            return t;
        }
        static int Len(JToken v) => v is JArray a ? a.Count : 0;
        static float F(JToken v, int i) => v is JArray a && i < a.Count ? (float)a[i] : 0f;
    }

    /// <summary>Loads assets by key (file name without extension under Assets/), shared by Addressables and Resources.</summary>
    internal static class Assets
    {
        static readonly Dictionary<string, Sprite> s_sprites = new Dictionary<string, Sprite>();
        internal static Sprite GetSprite(string key)
        {
            if (!s_sprites.TryGetValue(key, out var s) || s == null) s_sprites[key] = s = new Sprite(key);
            return s;
        }
        internal static object Load(Type t, string key)
        {
            if (string.IsNullOrEmpty(key)) throw new AddressableAssets.InvalidKeyException(key, t);
            if (t == typeof(Sprite)) return GetSprite(key);
            if (t == typeof(Material)) return new Material(key);
            if (t == typeof(Shader)) return new Shader(key);
            if (t == typeof(TextAsset)) return Text(ViewLoader.TextFile(key), key, t);
            if (t == typeof(GameObject) || t == typeof(Object))
            {
                if (ViewLoader.ViewFile(key) != null) return ViewLoader.Template(key);
                if (t == typeof(Object) && ViewLoader.TextFile(key) != null) return Text(ViewLoader.TextFile(key), key, t);
            }
            throw new AddressableAssets.InvalidKeyException(key, t);
        }
        static TextAsset Text(string f, string key, Type t)
            => f != null ? new TextAsset(File.ReadAllText(f)) { name = key } : throw new AddressableAssets.InvalidKeyException(key, t);
        internal static void Reset() { s_sprites.Clear(); ViewLoader.Reset(); }
    }

    /// <summary>Reads Assets/Resources/&lt;path&gt;.json (a view, or the text for TextAsset) or .txt.</summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path) => Load(path, typeof(Object));
        /// <summary>
        /// Looks only in Assets/Resources and only for .json, .txt or .bytes files. Unity searches
        /// every Resources folder and loads image files as sprites. Here a Sprite comes back only
        /// when a .json file matches, and it is just a sprite by that name.
        /// </summary>
        public static Object Load(string path, Type type)
        {
            var b = Path.Combine(ViewLoader.AssetsPath, "Resources", path);
            var f = new[] { b + ".json", b + ".txt", b + ".bytes" }.FirstOrDefault(File.Exists);
            if (f == null) return null;
            if (type == typeof(GameObject) || type == typeof(Object) && f.EndsWith(".json"))
                return ViewLoader.ResourceTemplate(f);
            if (type == typeof(TextAsset) || !f.EndsWith(".json")) return new TextAsset(File.ReadAllText(f)) { name = Path.GetFileName(path) };
            if (type == typeof(Sprite)) return Assets.GetSprite(Path.GetFileName(path));
            return null;
        }
    }
}
