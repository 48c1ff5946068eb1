// Stand-in for UnityEngine (Unity engine), written for this project: Object.Instantiate (deep copy of a hierarchy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags F = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Clone(Object original, Transform parent, bool worldStays)
        {
            if (Object.Dead(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.m_go;
            if (srcGo == null)
            {
                // A fresh instance with default field values is returned, except for Material and
                // TextAsset, while Unity copies the serialized data of any object it clones.
                var o = original is Material m ? new Material(m) : original is TextAsset ta ? new TextAsset(ta.text) : (Object)Activator.CreateInstance(original.GetType(), true);
                o.name = original.name + "(Clone)";
                return o;
            }
            var map = new Dictionary<Object, Object>();
            PlayerLoop.s_suspend++;
            GameObject root;
            try
            {
                root = CloneGo(srcGo, map);
                root.name = srcGo.name + "(Clone)";
                foreach (var kv in map) if (kv.Key is Component c && !(c is Transform)) CopyFields(c, kv.Value, map);
                if (parent != null)
                {
                    Vector3 wp = srcGo.transform.position;
                    root.transform.SetParent(parent, false);
                    if (worldStays) root.transform.position = wp;
                }
            }
            finally { PlayerLoop.s_suspend--; }
            PlayerLoop.AwakeTree(root);
            return original is GameObject ? root : map[original];
        }

        static GameObject CloneGo(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, src.transform is RectTransform) { tag = src.tag, layer = src.layer };
            go.m_active = src.m_active;
            map[src] = go;
            var st = src.transform; var t = go.transform;
            map[st] = t;
            t.m_lp = st.m_lp; t.m_ls = st.m_ls; t.m_lr = st.m_lr;
            if (st is RectTransform sr && t is RectTransform r)
            {
                r.sizeDelta = sr.sizeDelta; r.offsetMin = sr.offsetMin; r.offsetMax = sr.offsetMax;
            }
            foreach (var c in src.m_components)
            {
                if (c is Transform || c.m_destroyed) continue;
                var n = go.AddComponent(c.GetType());
                map[c] = n;
                if (c is Behaviour b) ((Behaviour)n).m_enabled = b.m_enabled;
            }
            foreach (var ch in st.m_children)
            {
                var cg = CloneGo(ch.m_go, map);
                cg.transform.m_parent = t;
                t.m_children.Add(cg.transform);
            }
            return go;
        }

        /// <summary>Copies the fields declared below the engine base classes; references into the cloned tree are
        /// remapped, lists/arrays are copied, delegates and UnityEvents keep the fresh instance's value.</summary>
        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            // Every declared field is copied, private and non-serialized ones included, while
            // Unity copies only the fields it serializes; UnityEvents keep the new instance's
            // value here, although Unity copies their persistent listeners.
            for (var t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(F))
                {
                    if (f.IsInitOnly && !f.FieldType.IsValueType && !(f.GetValue(src) is IList)) continue;
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType) || typeof(Events.UnityEventBase).IsAssignableFrom(f.FieldType)) continue;
                    var v = f.GetValue(src);
                    if (v is Events.UnityEventBase || v is Delegate) continue;
                    f.SetValue(dst, Remap(v, map, f.IsInitOnly ? f.GetValue(dst) : null));
                }
        }

        static object Remap(object v, Dictionary<Object, Object> map, object existing)
        {
            if (v is Object o) return map != null && map.TryGetValue(o, out var n) ? n : o;
            if (v is Array a)
            {
                var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(Remap(a.GetValue(i), map, null), i);
                return na;
            }
            if (v is IList l && v.GetType().IsGenericType)
            {
                var nl = (IList)(existing ?? Activator.CreateInstance(v.GetType()));
                nl.Clear();
                foreach (var x in l) nl.Add(Remap(x, map, null));
                return nl;
            }
            return v;
        }
    }
}
