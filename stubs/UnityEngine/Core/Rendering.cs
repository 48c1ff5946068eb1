// Stand-in for UnityEngine (Unity engine), written for this project: assets (Sprite, TextAsset, Material, Shader), Camera, Canvas, renderers.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        internal Sprite(string name) { this.name = name; }
    }

    public class TextAsset : Object
    {
        readonly string m_text;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_text = text ?? ""; }
        public string text => m_text;
        public byte[] bytes => Encoding.UTF8.GetBytes(m_text);
        public override string ToString() => m_text;
    }

    public sealed class Shader : Object
    {
        internal Shader(string name) { this.name = name; }
        /// <summary>
        /// Find always returns a new Shader with the given name, even for a name that exists
        /// nowhere. In Unity, Shader.Find returns null when no shader of that name is found.
        /// </summary>
        public static Shader Find(string name) => new Shader(name);
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> m_floats = new Dictionary<string, float>();
        public Material(Shader shader) { this.shader = shader; name = shader?.name ?? ""; }
        public Material(Material source)
        {
            shader = source.shader; name = source.name; color = source.color;
            foreach (var kv in source.m_floats) m_floats[kv.Key] = kv.Value;
        }
        internal Material(string name) { this.name = name; }
        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public void SetFloat(string name, float value) => m_floats[name] = value;
        public float GetFloat(string name) => m_floats.TryGetValue(name, out var v) ? v : 0f;
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    /// <summary>Orthographic 2D camera: 1 world unit = Screen.height / (2 * orthographicSize) pixels, screen centre = camera position.</summary>
    public class Camera : Behaviour
    {
        public float depth { get; set; }
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;
        public static Camera main
        {
            get
            {
                foreach (var go in PlayerLoop.s_objects.ToArray())
                    if (go.tag == "MainCamera" && go.activeInHierarchy)
                    {
                        var c = go.GetComponent<Camera>();
                        if (c != null && c.enabled) return c;
                    }
                return null;
            }
        }
        float Scale => Screen.height / (2f * orthographicSize);
        /// <summary>
        /// The conversion uses orthographic math even when orthographic is false, and it ignores
        /// depth. In Unity, a perspective camera projects the point through its field of view.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) / Scale, c.y + (p.y - Screen.height / 2f) / Scale, c.z + p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3((p.x - c.x) * Scale + Screen.width / 2f, (p.y - c.y) * Scale + Screen.height / 2f, p.z - c.z);
        }
    }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public int sortingOrder { get; set; }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public Material material { get; set; }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }
}
