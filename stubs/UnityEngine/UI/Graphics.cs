// Stand-in for Unity's UI (UnityEngine.UI) graphics and layout, written for this project.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
        static Material shared;
        Material mat;
        /// <summary>Without a material of its own, the shared default one (never null, as in Unity).</summary>
        public virtual Material material { get { return mat ?? (shared ?? (shared = new Material("Default UI Material"))); } set { mat = value; } }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
    }

    public class Text : MaskableGraphic
    {
        string t = "";
        public virtual string text { get { return t; } set { t = value ?? ""; } }
        public int fontSize { get; set; } = 14;
        /// <summary>Nothing is laid out: one line of fontSize per line of text.</summary>
        public float preferredHeight { get { return t.Split('\n').Length * fontSize; } }
    }

    public abstract class LayoutGroup : UIBehaviour { }
    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize { get; set; }
    }
}
