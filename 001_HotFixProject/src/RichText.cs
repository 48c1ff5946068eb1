/*
 * Wraps content in a Unity rich-text color tag, such as one of GetItemQualityColor's hex codes.
 */
using UnityEngine;

namespace HotFix_Project
{
    public class RichText
    {
        public static string GetColorText(string color,string content)
        {
            return string.Format("<color={0}>{1}</color>", color, content);

        }
    }
}
