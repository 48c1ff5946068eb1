/*
 * Runs the registration window. Init binds the three input fields and buttons, limits the account
 * field to letters and digits as the user types, and subscribes to UserService registration
 * results. OnRegistClick checks the fields locally before sending the request. The reply arrives
 * in Instance_OnRegistResult, which shows a tip and closes the window on success.
 */
using HotFix_Project.Services;
using HotFix_Project.UI;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace HotFix_Project
{
    public class UIRegist : UIWindow
    {
         public GameObject UIGameObject;

        public InputField zhinput;
        public InputField mminput;
        public InputField qrmminput;

        public Button CloseButton;
        public Button RegistBtn;

        public string zh;
        public override void Init(GameObject uiGameObject)
        {
            if (UIGameObject != null) return;
            UIGameObject = uiGameObject;
            CloseButton = MyHelpClass.GetChildComponent<Button>(UIGameObject, "CloseButton");
            RegistBtn = MyHelpClass.GetChildComponent<Button>(UIGameObject, "RegistBtn");

            zhinput = MyHelpClass.GetChildComponent<InputField>(UIGameObject, "zhaohao");

            zhinput.onValueChanged.AddListener(OnZhChange);

            mminput = MyHelpClass.GetChildComponent<InputField>(UIGameObject, "mima");

            qrmminput = MyHelpClass.GetChildComponent<InputField>(UIGameObject, "querenmima");

            RegistBtn.onClick.AddListener(OnRegistClick);

            CloseButton.onClick.AddListener(() => Close());
            Singleton<UserService>.Instance.OnRegistResult += Instance_OnRegistResult;
        }

        private void OnZhChange(string value)
        {
            // Accepts only case-insensitive ASCII letters and digits, and an empty string matches.
            // A rejected edit resets the field to zh, the last accepted value, so typing "ab!"
            // reverts to "ab". That reset fires onValueChanged again with a value equal to zh, so
            // nothing further happens.
            bool isMatch = Regex.IsMatch(value, @"(?i)^[0-9a-z]*$");
            if (isMatch)
            {
                if (zh !=value)
                {
                    zh = value;
                    zhinput.text = zh;
                }
  
            }
            else
            {
                zhinput.text = zh;
            }
        }

        public override void OnDestroy()
        {
            Singleton<UserService>.Instance.OnRegistResult -= Instance_OnRegistResult;
        }

        private void Instance_OnRegistResult(SkillBridge.Message.Result result, string msg)
        {
            if (result == SkillBridge.Message.Result.Success)
                Singleton<UIManager>.Instance.Show<UITips>().SetContent("注册成功!", 1.2f, ()=>Close());
            else
                Singleton<UIManager>.Instance.Show<UITips>().SetContent(msg);

        }

        private void OnRegistClick()
        {
            if (!string.IsNullOrEmpty(zhinput.text) && !string.IsNullOrEmpty(mminput.text)
         && !string.IsNullOrEmpty(qrmminput.text))
            {
                // The confirmation field's text is sent, and it equals the password at this point.
                if (mminput.text != qrmminput.text)
                    Singleton<UIManager>.Instance.Show<UITips>().SetContent("两次输入的密码不同!\n请重新输入!");
                else
                    Singleton<UserService>.Instance.UserRegister(zhinput.text, qrmminput.text);
            }
            else
                Singleton<UIManager>.Instance.Show<UITips>().SetContent("账号或者密码为空!!!请检查!!!");

        }

    }
}
