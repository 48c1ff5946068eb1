using UnityEngine;

namespace HotFix_Project
{
    /// <summary>
    /// Extension forms of the MyHelpClass lookups, so a child can be found with
    /// go.GetChildComponent&lt;T&gt;(name) or btn.GetChildGameObject(name).
    /// </summary>
    public static class GameObjectExtension
    {
        public static T GetChildComponent<T>(this GameObject parent, string childName) where T : Component
        {
            return MyHelpClass.GetChildComponent<T>(parent, childName);
        }

        public static GameObject GetChildGameObject(this GameObject parent, string childName)
        {
            return MyHelpClass.GetChildGameObject(parent, childName);
        }

        public static GameObject GetChildGameObject(this Component parent, string childName)
        {
            return MyHelpClass.GetChildGameObject(parent.transform, childName);
        }
    }
}
