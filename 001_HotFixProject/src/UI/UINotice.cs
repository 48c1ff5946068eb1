/*
 * Shows a notice popup. Clicking the Mask or the ExitButton closes it, and ShowNewestNotice fills
 * the text from the notice table.
 */
using System.Linq;
using HotFix_Project.Manager;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
namespace HotFix_Project.UI
{
    public class UINotice : UIWindow
    {
        public GameObject UIGameObject;
        public Text NoticeText;

        public override void Init(GameObject uiObj)
        {
            if (UIGameObject != null) return;
            UIGameObject = uiObj;
            EventTriggerListener.Get(MyHelpClass.GetChildGameObject(uiObj, "Mask")).onClick = (GameObject obj) => Close();
            EventTriggerListener.Get(MyHelpClass.GetChildGameObject(uiObj, "ExitButton")).onClick = (GameObject obj) => {
                Close();
            };
            NoticeText = MyHelpClass.GetChildComponent<Text>(uiObj, "NoticeText");
        }

        public void ShowNewestNotice()
        {
            // This shows whichever entry NoticeDefine enumerates first; it is not chosen by key.
            NoticeText.text = DataManager.Instance.NoticeDefine.FirstOrDefault().Value.Content;
        }
    }
}
