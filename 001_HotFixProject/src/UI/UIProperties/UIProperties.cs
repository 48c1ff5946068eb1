using HotFix_Project.Model;
using HotFix_Project.Services;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace HotFix_Project.UI.UIProperties
{
    /// <summary>
    /// Properties tab of the pack window: one text with the character's name and realm, then one
    /// line per non-zero Properties index, labelled with the AffixType of that index; the level
    /// break (突破) and its ad award (on Android after an ad, as in UIBattle) are sent from here.
    /// </summary>
    public class UIProperties : Singleton<UIProperties>
    {
        public GameObject UIGameObject;

        private Text PropertiesText;

        public void Init(GameObject uiGameObject)
        {
            UIGameObject = uiGameObject;
            PropertiesText = MyHelpClass.GetChildCamponent<Text>(UIGameObject, "PropertiesText");
            MyHelpClass.GetChildCamponent<Button>(UIGameObject, "BreakBtn").onClick.AddListener(UserService.Instance.SendLevelBreakRequest);
            MyHelpClass.GetChildCamponent<Button>(UIGameObject, "ADBreakBtn").onClick.AddListener(() =>
            {
                if (Application.platform != RuntimePlatform.Android)
                {
                    UserService.Instance.SendADAwardLevelBreakRequest();
                    return;
                }
                MonoSingleton<ADManager>.Instance.OnRewardAction = () =>
                {
                    UserService.Instance.SendADAwardLevelBreakRequest();
                    MonoSingleton<ADManager>.Instance.OnRewardAction = null;
                };
                MonoSingleton<ADManager>.Instance.ShowAD();
            });
        }

        /// <summary>
        /// 刷新属性
        /// </summary>
        public void RefreshUI()
        {
            if (UIGameObject == null) return;
            var info = User.Instance.currentNCaracterInfo;
            StringBuilder sb = new StringBuilder();
            // ExpDefine is keyed by level, as in UIMain.
            sb.AppendLine(info.Name + "  " + DataManager.Instance.ExpDefine[info.Level].LevelName);
            for (int i = 0; i < info.Properties.Length; i++)
                if (info.Properties[i] != 0) sb.AppendLine(((Enum.AffixType)i).ToString() + "：" + info.Properties[i]);
            PropertiesText.text = sb.ToString();
        }
    }
}
