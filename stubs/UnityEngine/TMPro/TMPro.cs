// Stand-in for TextMeshPro (TMPro), written for this project.
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        string t = "";
        public virtual string text { get { return t; } set { t = value ?? ""; } }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_Dropdown : Selectable
    {
        /// <summary>
        /// A plain value with no clamping and no change event, unlike TextMeshPro.
        /// </summary>
        public int value { get; set; }
    }

    public struct TMP_LinkInfo { }
}
