// Stand-in for UnityEngine (Unity engine), written for this project: 2D colliders, Physics2D point raycast, layers.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }
        internal virtual Vector2 Size => Vector2.zero;
        /// <summary>World-space axis-aligned box: position + offset, size scaled by lossyScale.</summary>
        public bool OverlapPoint(Vector2 p)
        {
            var s = Vector3.Scale(transform.lossyScale, Size); var c = (Vector2)transform.position + offset;
            return Mathf.Abs(p.x - c.x) <= Mathf.Abs(s.x) / 2 && Mathf.Abs(p.y - c.y) <= Mathf.Abs(s.y) / 2;
        }
    }
    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        internal override Vector2 Size => size;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
        public static implicit operator bool(RaycastHit2D h) => h.collider != null;
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        /// <summary>Samples the ray from origin every 0.05 units up to distance (a zero-length ray tests the origin point);
        /// returns the first enabled collider, on an active object in layerMask, that holds a sample.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var cols = new List<Collider2D>();
            foreach (var go in PlayerLoop.s_objects.ToArray())
                if ((layerMask & (1 << go.layer)) != 0 && go.activeInHierarchy)
                    foreach (var c in go.GetComponents<Collider2D>()) if (c.enabled) cols.Add(c);
            var dir = direction.normalized;
            float max = dir == Vector2.zero ? 0 : Mathf.Min(distance, 1000f);
            for (float d = 0; d <= max; d += 0.05f)
            {
                var p = origin + dir * d;
                foreach (var c in cols) if (c.OverlapPoint(p)) return new RaycastHit2D { collider = c, point = p, distance = d };
            }
            return default;
        }
    }

    public struct LayerMask
    {
        static readonly string[] s_names = new string[32];
        static LayerMask()
        {
            s_names[0] = "Default"; s_names[1] = "TransparentFX"; s_names[2] = "Ignore Raycast";
            s_names[4] = "Water"; s_names[5] = "UI"; s_names[8] = "Map"; s_names[9] = "Player";
        }
        public int value { get; set; }
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
        public static int NameToLayer(string layerName) => System.Array.IndexOf(s_names, layerName);
    }
}
