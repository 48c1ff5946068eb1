// Stand-in for UnityEngine (Unity engine), written for this project: Transform and RectTransform (hierarchy, 2D positions, no rotation math).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();
        internal Vector3 m_lp, m_ls = Vector3.one;
        internal Quaternion m_lr = Quaternion.identity;

        public Vector3 localPosition { get => m_lp; set => m_lp = value; }
        public Vector3 localScale { get => m_ls; set => m_ls = value; }
        public Quaternion localRotation { get => m_lr; set => m_lr = value; }
        /// <summary>
        /// Gets and sets the local rotation without combining in the parent's rotation. In Unity,
        /// rotation is the world rotation.
        /// </summary>
        public Quaternion rotation { get => m_lr; set => m_lr = value; }
        public Vector3 localEulerAngles { get => m_lr.eulerAngles; set => m_lr = Quaternion.Euler(value); }
        public Vector3 eulerAngles { get => m_lr.eulerAngles; set => m_lr = Quaternion.Euler(value); }
        public Vector3 lossyScale => m_parent == null ? m_ls : Vector3.Scale(m_parent.lossyScale, m_ls);
        public Vector3 position
        {
            get => m_parent == null ? m_lp : m_parent.TransformPoint(m_lp);
            set => m_lp = m_parent == null ? value : m_parent.InverseTransformPoint(value);
        }
        public Vector3 TransformPoint(Vector3 p) => position + Vector3.Scale(lossyScale, p);
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var s = lossyScale; var d = p - position;
            return new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
        }
        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        public Transform parent { get => m_parent; set => SetParent(value, true); }
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == m_parent) return;
            var go = m_go;
            bool was = go.activeInHierarchy;
            Vector3 wp = position, ws = lossyScale;
            m_parent?.m_children.Remove(this);
            m_parent = p;
            p?.m_children.Add(this);
            if (worldPositionStays)
            {
                position = wp;
                if (p != null) { var s = p.lossyScale; m_ls = new Vector3(Div(ws.x, s.x), Div(ws.y, s.y), Div(ws.z, s.z)); }
                else m_ls = ws;
            }
            PlayerLoop.ActiveChanged(go, was);
        }
        public Transform root { get { var t = this; while (t.m_parent != null) t = t.m_parent; return t; } }
        public int childCount => m_children.Count;
        public Transform GetChild(int index) => m_children[index];
        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                var next = t.m_children.Find(c => c.m_go.name == part);
                if (next == null) return null;
                t = next;
            }
            return t;
        }
        public IEnumerator GetEnumerator() => new List<Transform>(m_children).GetEnumerator();
        List<Transform> Siblings => m_parent?.m_children;
        /// <summary>
        /// A root transform gives 0 here, and SetSiblingIndex on a root does nothing. Unity orders
        /// root transforms within their scene.
        /// </summary>
        public int GetSiblingIndex() => Siblings?.IndexOf(this) ?? 0;
        public void SetSiblingIndex(int i)
        {
            var s = Siblings; if (s == null) return;
            s.Remove(this); s.Insert(Mathf.Clamp(i, 0, s.Count), this);
        }
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 anchoredPosition { get => new Vector2(m_lp.x, m_lp.y); set => m_lp = new Vector3(value.x, value.y, m_lp.z); }
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        /// <summary>
        /// offsetMin and offsetMax are plain stored values here, not tied to sizeDelta or
        /// anchoredPosition as they are in Unity.
        /// </summary>
        public Vector2 offsetMin { get; set; }
        public Vector2 offsetMax { get; set; }
        /// <summary>Centred on the pivot: (-w/2, -h/2, w, h) from sizeDelta.</summary>
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// Always returns true. Unity returns false when the screen point does not hit the
        /// rectangle's plane.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // Without a camera (overlay canvas) the screen centre is taken as the world origin.
            Vector3 world = cam != null ? cam.ScreenToWorldPoint(screenPoint) : new Vector3(screenPoint.x - Screen.width / 2f, screenPoint.y - Screen.height / 2f);
            localPoint = rect.InverseTransformPoint(world);
            return true;
        }
    }
}
