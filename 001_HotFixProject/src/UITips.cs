/*
 * Shows a short-lived message popup. SetContent writes the message into both text components and
 * starts a timed coroutine that closes the window after time seconds (1.2 by default) and then
 * runs the optional callback.
 */
using HotFix_Project.UI;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace HotFix_Project
{
    class UITips : UIWindow
    {
        GameObject UIGameObject;
        Text text;
        Image Bg;
        Text ContentText;
        public override void Init(GameObject uiGameObject)
        {
            if (UIGameObject != null)
                return;

            UIGameObject = uiGameObject;

            text = UIGameObject.GetComponent<Text>();
            Bg = MyHelpClass.GetChildComponent<Image>(UIGameObject, "Bg");
            ContentText = MyHelpClass.GetChildComponent<Text>(UIGameObject, "ContentText");
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
        }

        public void SetContent(string content, float time = 1.2f, Action action = null)
        {
            text.text = content;
            ContentText.text = content;

            MyHelpClass.DFStartCoroutine(time, UIGameObject, (p) =>
            {
                Close();
                // The callback runs only after Close, so UIRegist's own close follows the success
                // tip.
                action?.Invoke();
            });
            
        }


    }
}
