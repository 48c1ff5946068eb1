using HotFix_Project.Model;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace HotFix_Project.UI.UIProperties
{
    /// <summary>
    /// Properties tab of the pack window: one text with the character's name and realm, then one
    /// line per non-zero Properties index, labelled with the AffixType of that index.
    /// </summary>
    public class UIProperties : Singleton<UIProperties>
    {
        public GameObject UIGameObject;

        private Text PropertiesText;

        public void Init(GameObject uiGameObject)
        {
            UIGameObject = uiGameObject;
            PropertiesText = MyHelpClass.GetChildComponent<Text>(UIGameObject, "PropertiesText");
        }

        /// <summary>
        /// 刷新属性
        /// </summary>
        public void RefreshUI()
        {
            if (UIGameObject == null) return;
            var info = User.Instance.currentNCharacterInfo;
            StringBuilder sb = new StringBuilder();
            // ExpDefine is keyed by level, as in UIMain.
            sb.AppendLine(info.Name + "  " + DataManager.Instance.ExpDefine[info.Level].LevelName);
            for (int i = 0; i < info.Properties.Length; i++)
                if (info.Properties[i] != 0) sb.AppendLine(((Enum.AffixType)i).ToString() + "：" + info.Properties[i]);
            PropertiesText.text = sb.ToString();
        }
    }
}
