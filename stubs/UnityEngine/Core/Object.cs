// Stand-in for UnityEngine (Unity engine), written for this project: Object, GameObject, Component, Behaviour, MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int s_nextId;
        internal readonly int m_id = System.Threading.Interlocked.Increment(ref s_nextId);
        internal bool m_destroyed;
        string m_name = "";
        public virtual string name { get => m_name; set => m_name = value; }
        public int GetInstanceID() => m_id;
        public override string ToString() => name + " (" + GetType().FullName + ")";
        public override bool Equals(object o) => o == null ? m_destroyed : ReferenceEquals(this, o);
        public override int GetHashCode() => m_id;
        internal static bool Dead(Object o) => (object)o == null || o.m_destroyed;
        public static implicit operator bool(Object o) => !Dead(o);
        public static bool operator ==(Object a, Object b)
        {
            if ((object)a == null) return Dead(b);
            if ((object)b == null) return Dead(a);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static void Destroy(Object obj) => PlayerLoop.ScheduleDestroy(obj, 0f);
        public static void Destroy(Object obj, float t) => PlayerLoop.ScheduleDestroy(obj, t);
        public static void DestroyImmediate(Object obj) => PlayerLoop.DestroyNow(obj);
        /// <summary>
        /// DontDestroyOnLoad has an empty body in this stub, so the target is not marked in any
        /// way. In Unity, it keeps the object alive when a new scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type)
        {
            foreach (var go in PlayerLoop.s_objects.ToArray())
                if (go.activeInHierarchy)
                    foreach (var c in go.m_components)
                        if (type.IsInstanceOfType(c) && !c.m_destroyed) return c;
            return null;
        }
        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null, false);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
            => (T)Cloner.Clone(original, parent, worldPositionStays);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent = null) where T : Object
        {
            var r = Instantiate(original, parent, false);
            var t = (r as GameObject)?.transform ?? (r as Component)?.transform;
            if (t != null) { t.position = position; t.rotation = rotation; }
            return r;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_active = true, m_asset;
        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, bool rect)
        {
            this.name = name;
            var t = rect ? new RectTransform() : new Transform();
            t.m_go = this;
            m_components.Add(t);
            transform = t;
            PlayerLoop.s_objects.Add(this);
        }
        public Transform transform { get; internal set; }
        public GameObject gameObject => this;
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf => m_active;
        public bool activeInHierarchy
        {
            get
            {
                for (var g = this; g != null; g = g.transform.m_parent?.m_go)
                    if (!g.m_active || g.m_destroyed || g.m_asset) return false;
                return true;
            }
        }
        public void SetActive(bool value)
        {
            if (m_active == value || m_destroyed) return;
            bool was = activeInHierarchy;
            m_active = value;
            PlayerLoop.ActiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type) || NeedsRect(type))
            {
                if (type == typeof(RectTransform) || !typeof(Transform).IsAssignableFrom(type)) UpgradeToRect();
                if (typeof(Transform).IsAssignableFrom(type)) return transform;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_go = this;
            m_components.Add(c);
            if (c is MonoBehaviour mb) PlayerLoop.s_behaviours.Add(mb);
            if (c is MonoBehaviour m2 && PlayerLoop.s_suspend == 0 && activeInHierarchy) PlayerLoop.Activate(m2);
            return c;
        }
        static bool NeedsRect(Type t) => t == typeof(Canvas) || t.Namespace == "UnityEngine.UI" || t.Namespace == "TMPro";
        internal void UpgradeToRect()
        {
            var old = transform;
            if (old is RectTransform) return;
            var r = new RectTransform { m_go = this };
            r.m_parent = old.m_parent; r.m_children.AddRange(old.m_children);
            r.m_lp = old.m_lp; r.m_ls = old.m_ls; r.m_lr = old.m_lr;
            foreach (var ch in r.m_children) ch.m_parent = r;
            if (r.m_parent != null) r.m_parent.m_children[r.m_parent.m_children.IndexOf(old)] = r;
            m_components[0] = r;
            transform = r;
            old.m_destroyed = true;
        }

        public T GetComponent<T>()
        {
            foreach (var c in m_components) if (c is T x && !c.m_destroyed) return x;
            return default;
        }
        public Component GetComponent(Type type)
        {
            foreach (var c in m_components) if (type.IsInstanceOfType(c) && !c.m_destroyed) return c;
            return null;
        }
        public Component GetComponent(string type)
        {
            foreach (var c in m_components) if (c.GetType().Name == type && !c.m_destroyed) return c;
            return null;
        }
        public T[] GetComponents<T>()
        {
            var l = new List<T>();
            foreach (var c in m_components) if (c is T x && !c.m_destroyed) l.Add(x);
            return l.ToArray();
        }
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var a = GetComponentsInChildren<T>(includeInactive);
            return a.Length > 0 ? a[0] : default;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var l = new List<T>();
            Collect(this, l, includeInactive);
            return l.ToArray();
        }
        static void Collect<T>(GameObject g, List<T> l, bool inactive)
        {
            if (!inactive && !g.activeInHierarchy) return;
            foreach (var c in g.m_components) if (c is T x && !c.m_destroyed) l.Add(x);
            foreach (var ch in g.transform.m_children) Collect(ch.m_go, l, inactive);
        }

        public static GameObject Find(string name)
        {
            if (name == null) return null;
            var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
            foreach (var go in PlayerLoop.s_objects.ToArray())
            {
                if (go.name != parts[0] || !go.activeInHierarchy) continue;
                if (name.StartsWith("/") && go.transform.m_parent != null) continue;
                if (parts.Length == 1) return go;
                var t = go.transform.Find(parts[1]);
                if (t != null && t.m_go.activeInHierarchy) return t.m_go;
            }
            return null;
        }
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (var go in PlayerLoop.s_objects.ToArray())
                if (go.tag == tag && go.activeInHierarchy) return go;
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject m_go;
        public GameObject gameObject => m_go;
        public Transform transform => m_go?.transform;
        public override string name { get => m_go?.name; set { if (m_go != null) m_go.name = value; } }
        public string tag { get => m_go.tag; set => m_go.tag = value; }
        public T GetComponent<T>() => m_go.GetComponent<T>();
        public Component GetComponent(Type type) => m_go.GetComponent(type);
        public T[] GetComponents<T>() => m_go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => m_go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_go.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;
        public bool enabled
        {
            get => m_enabled;
            set { if (m_enabled == value) return; m_enabled = value; PlayerLoop.EnabledChanged(this); }
        }
        public bool isActiveAndEnabled => m_enabled && m_go != null && m_go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_awoken, m_started;
        public Coroutine StartCoroutine(IEnumerator routine) => PlayerLoop.StartCoroutine(this, routine);
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.m_done = true; }
        public void StopCoroutine(IEnumerator routine) => PlayerLoop.StopCoroutines(this, routine);
        public void StopAllCoroutines() => PlayerLoop.StopCoroutines(this, null);
        public static void print(object message) => Debug.Log(message);
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
}
