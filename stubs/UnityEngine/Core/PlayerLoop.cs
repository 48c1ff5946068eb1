// Stand-in for UnityEngine (Unity engine), written for this project: the frame loop (messages, coroutines, deferred Destroy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Drives frames. Step(dt): Starts, FixedUpdate, WaitForFixedUpdate coroutines, OnMouseDown, Update, posted actions
    /// (Addressables completions), other coroutines, LateUpdate, WaitForEndOfFrame coroutines, due Destroys, input frame end.</summary>
    public static class PlayerLoop
    {
        internal static readonly List<GameObject> s_objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> s_destroy = new List<KeyValuePair<Object, float>>();
        static readonly Queue<Action> s_posted = new Queue<Action>();
        static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> s_methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();
        internal static int s_suspend;

        /// <summary>Runs <paramref name="action"/> on the frame loop during the next Step (thread-safe).</summary>
        public static void Post(Action action) { lock (s_posted) s_posted.Enqueue(action); }

        public static void Step(float deltaTime)
        {
            Time.frameCount++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            // In this stub, realtimeSinceStartup only grows by each step's deltaTime, just as
            // Time.time does. In Unity, it follows real wall-clock time no matter how frames are
            // stepped.
            Time.realtimeSinceStartup += deltaTime;
            RunStarts();
            // FixedUpdate is broadcast exactly once per Step, whatever the deltaTime. In Unity,
            // FixedUpdate runs zero, one or several times per frame, depending on the fixed
            // timestep.
            Broadcast("FixedUpdate");
            Resume(1);
            RunStarts();
            MouseDown();
            Broadcast("Update");
            RunPosted();
            Resume(0);
            Broadcast("LateUpdate");
            Resume(2);
            ProcessDestroys();
            Input.EndFrame();
        }

        /// <summary>Steps frames of 1/60 s until <paramref name="seconds"/> of game time have passed.</summary>
        public static void Run(float seconds)
        {
            int n = Math.Max(1, (int)Math.Round(seconds * 60f));
            for (int i = 0; i < n; i++) Step(1f / 60f);
        }

        /// <summary>Steps frames of 1/60 s until <paramref name="condition"/> holds or <paramref name="maxSeconds"/> pass; returns the condition.</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds = 10f)
        {
            for (float t = 0; t < maxSeconds; t += 1f / 60f) { if (condition()) return true; Step(1f / 60f); }
            return condition();
        }

        /// <summary>Destroys every object and clears the engine's statics.</summary>
        public static void Reset()
        {
            foreach (var go in s_objects.ToArray()) if (go.transform.m_parent == null) Guard(() => DestroyNow(go));
            foreach (var go in s_objects) go.m_destroyed = true;
            s_objects.Clear(); s_behaviours.Clear(); s_coroutines.Clear(); s_destroy.Clear();
            lock (s_posted) s_posted.Clear();
            s_suspend = 0;
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Reset();
            Assets.Reset();
            Random.InitState(0);
        }

        internal static void Guard(Action a)
        {
            try { a(); } catch (Exception e) { Debug.LogException(e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e); }
        }

        static void RunPosted()
        {
            Action[] due;
            lock (s_posted) { due = s_posted.ToArray(); s_posted.Clear(); }
            foreach (var a in due) Guard(a);
        }

        // ---- messages ----
        static MethodInfo Find(Type t, string name)
        {
            var key = new KeyValuePair<Type, string>(t, name);
            if (s_methods.TryGetValue(key, out var m)) return m;
            for (var x = t; m == null && x != null && x != typeof(MonoBehaviour); x = x.BaseType)
                m = x.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return s_methods[key] = m;
        }

        internal static void Call(MonoBehaviour mb, string name)
        {
            var m = Find(mb.GetType(), name);
            if (m == null) return;
            try
            {
                if (m.Invoke(mb, null) is IEnumerator e && mb.gameObject.activeInHierarchy) StartCoroutine(mb, e);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
        }

        static bool Live(MonoBehaviour mb) => !mb.m_destroyed && mb.m_enabled && mb.m_go.activeInHierarchy;

        static void Broadcast(string name)
        {
            foreach (var mb in s_behaviours.ToArray())
                if (mb.m_started && Live(mb)) Call(mb, name);
        }

        /// <summary>OnMouseDown on the behaviours of the collider under the mouse (main camera) when button 0 went down.</summary>
        static void MouseDown()
        {
            var cam = Camera.main;
            if (!Input.GetMouseButtonDown(0) || cam == null) return;
            var hit = Physics2D.Raycast(cam.ScreenToWorldPoint(Input.mousePosition), Vector2.zero, 0);
            if (hit) foreach (var c in hit.collider.m_go.m_components.ToArray()) if (c is MonoBehaviour mb && Live(mb)) Call(mb, "OnMouseDown");
        }

        static void RunStarts()
        {
            foreach (var mb in s_behaviours.ToArray())
                if (!mb.m_started && mb.m_awoken && Live(mb)) { mb.m_started = true; Call(mb, "Start"); }
        }

        internal static void Activate(MonoBehaviour mb)
        {
            if (!mb.m_awoken) { mb.m_awoken = true; Call(mb, "Awake"); }
            if (Live(mb)) Call(mb, "OnEnable");
        }

        /// <summary>Awakes (and enables) the behaviours of a freshly built hierarchy that is active.</summary>
        internal static void AwakeTree(GameObject go)
        {
            if (go.m_destroyed || !go.activeInHierarchy) return;
            foreach (var c in go.m_components.ToArray()) if (c is MonoBehaviour mb && !mb.m_awoken && !mb.m_destroyed) Activate(mb);
            foreach (var ch in go.transform.m_children.ToArray()) AwakeTree(ch.m_go);
        }

        internal static void ActiveChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (now != was && s_suspend == 0) Propagate(go, now);
        }

        static void Propagate(GameObject go, bool now)
        {
            foreach (var c in go.m_components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.m_destroyed) continue;
                if (now) Activate(mb);
                else
                {
                    StopCoroutines(mb, null);
                    if (mb.m_awoken && mb.m_enabled) Call(mb, "OnDisable");
                }
            }
            foreach (var ch in go.transform.m_children.ToArray())
                if (ch.m_go.m_active) Propagate(ch.m_go, now);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b is MonoBehaviour mb && mb.m_awoken && !mb.m_destroyed && mb.m_go.activeInHierarchy)
                Call(mb, mb.m_enabled ? "OnEnable" : "OnDisable");
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (owner.m_destroyed || !owner.m_go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { m_owner = owner, m_routine = routine };
            c.m_stack.Push(routine);
            s_coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var c in s_coroutines)
                if (c.m_owner == (object)owner && (routine == null || c.m_routine == routine)) c.m_done = true;
        }

        static void Advance(Coroutine c)
        {
            while (!c.m_done)
            {
                var top = c.m_stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); c.m_done = true; return; }
                if (c.m_done) return;
                if (!more)
                {
                    c.m_stack.Pop();
                    if (c.m_stack.Count == 0) { c.m_done = true; return; }
                    continue;
                }
                object y = top.Current;
                c.m_frame = Time.frameCount; c.m_phase = 0; c.m_wake = -1; c.m_waitOn = null;
                switch (y)
                {
                    case WaitForFixedUpdate _: c.m_phase = 1; return;
                    case WaitForEndOfFrame _: c.m_phase = 2; return;
                    case WaitForSeconds w: c.m_wake = Time.time + w.m_seconds; return;
                    case Coroutine _: case AsyncOperation _: c.m_waitOn = y; return;
                    case IEnumerator e: c.m_stack.Push(e); continue;
                    default: return;
                }
            }
        }

        static void Resume(int phase)
        {
            foreach (var c in s_coroutines.ToArray())
            {
                if (c.m_done || c.m_phase != phase) continue;
                if (c.m_owner.m_destroyed || !c.m_owner.m_go.activeInHierarchy) { c.m_done = true; continue; }
                if (phase != 2 && c.m_frame >= Time.frameCount) continue;
                if (c.m_wake >= 0 && Time.time < c.m_wake) continue;
                if (c.m_waitOn is Coroutine o && !o.m_done) continue;
                if (c.m_waitOn is AsyncOperation op && !op.isDone) continue;
                Advance(c);
            }
            s_coroutines.RemoveAll(c => c.m_done);
        }

        // ---- destruction ----
        internal static void ScheduleDestroy(Object o, float t)
        {
            if (!Object.Dead(o)) s_destroy.Add(new KeyValuePair<Object, float>(o, Time.time + t));
        }

        static void ProcessDestroys()
        {
            var due = s_destroy.FindAll(p => p.Value <= Time.time + 1e-4f);
            s_destroy.RemoveAll(p => p.Value <= Time.time + 1e-4f);
            foreach (var p in due) DestroyNow(p.Key);
        }

        internal static void DestroyNow(Object o)
        {
            if (Object.Dead(o)) return;
            if (o is GameObject go)
            {
                go.transform.m_parent?.m_children.Remove(go.transform);
                DestroyTree(go, go.activeInHierarchy);
            }
            else if (o is Transform) Debug.LogError("Destroying the transform component is not allowed.");
            else if (o is Component c)
            {
                DestroyComponent(c, c.m_go.activeInHierarchy);
                c.m_go.m_components.Remove(c);
            }
            else o.m_destroyed = true;
        }

        static void DestroyTree(GameObject go, bool active)
        {
            foreach (var ch in go.transform.m_children.ToArray()) DestroyTree(ch.m_go, active && ch.m_go.m_active);
            foreach (var c in go.m_components.ToArray()) DestroyComponent(c, active);
            go.m_destroyed = true;
            s_objects.Remove(go);
        }

        static void DestroyComponent(Component c, bool active)
        {
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb, null);
                if (mb.m_awoken && mb.m_enabled && active) Call(mb, "OnDisable");
                if (mb.m_awoken) Call(mb, "OnDestroy");
                s_behaviours.Remove(mb);
            }
            c.m_destroyed = true;
        }
    }
}
