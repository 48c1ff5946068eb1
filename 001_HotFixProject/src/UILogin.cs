/*
 * Runs the login screen. Init binds widgets, spawns decorative Addressables prefabs, fills the
 * server dropdown, restores remembered credentials and subscribes to UserService login results.
 * Entering the game runs a coroutine on the StartGame object that connects to the chosen server,
 * saves the remember settings and sends the login request. The reply arrives later in
 * Instance_OnLoginResult, which on success opens character selection after a short tip. OnDestroy
 * removes the handler that Init added.
 */
using HotFix_Project.Services;
using HotFix_Project.UI;
using SkillBridge.Message;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.UI;

namespace HotFix_Project
{
    class UILogin : UIWindow
    {
        public GameObject UIGameObject;
        public InputField UserNameInputField;
        public InputField PasswordInputField;
        public Toggle RememberUserNameTog;
        public Toggle RememberPasswordTog;
        public Button RegistButton;

        public Button ForgotPasswordButton;
        public Button EnterGameButton;
        public Dropdown ServerListDropdown;

        Coroutine coroutine;

        Dictionary<string, UnityEngine.Object> AllComponents;

        public override void Init(GameObject uiGameObject)
        {
            if (UIGameObject != null)
                return;

            UIGameObject = uiGameObject;

            // Every key read below must be in the returned dictionary, or the indexer throws
            // KeyNotFoundException.
            AllComponents = Singleton<GameObjectClass>.Instance.GetAllComponents(UIGameObject, ComponentsName);

            UserNameInputField = AllComponents["UserNameInputField"] as InputField;
            PasswordInputField = AllComponents["PasswordInputField"] as InputField;
            RememberUserNameTog = AllComponents["RememberUserNameTog"] as Toggle;
            RememberPasswordTog = AllComponents["RememberPasswordTog"] as Toggle;
            var GonggaoBtn = AllComponents["GongGaoBtn"] as Button;
            GonggaoBtn.onClick.AddListener(() => Singleton<UIManager>.Instance.Show<UINotice>().ShowNewestNotice());

            RegistButton = MyHelpClass.GetChildComponent<Button>(UIGameObject, "RegistButton");
            ForgotPasswordButton = MyHelpClass.GetChildComponent<Button>(UIGameObject, "ForgotPasswordButton");

            EnterGameButton = MyHelpClass.GetChildComponent<Button>(UIGameObject, "EnterGameButton");

            // Each instantiation blocks until it finishes, so the effects exist before Init
            // returns. The third prefab is parented under the window's first child.
            Addressables.InstantiateAsync("Lizi1", UIGameObject.transform).WaitForCompletion();
            Addressables.InstantiateAsync("Lizi2", UIGameObject.transform, false, true).WaitForCompletion();
            Addressables.InstantiateAsync("ImageAndAnimations", UIGameObject.transform.GetChild(0).transform).WaitForCompletion();

            ServerListDropdown = AllComponents["ServerList"] as Dropdown;
            // Replaces the dropdown options with two entries, whose index (0 or 1) later picks the
            // server in ConnectAndLoginGame.
            ServerListDropdown.options.Clear();

            ServerListDropdown.options.Add(new Dropdown.OptionData("测试服务器"));
            ServerListDropdown.options.Add(new Dropdown.OptionData("开发服务器"));


            RegistButton.onClick.AddListener(() => Singleton<UIManager>.Instance.Show<UIRegist>());

            ForgotPasswordButton.onClick.AddListener(() => Singleton<UIManager>.Instance.Show<UITips>().SetContent("功能未开放!"));

            EnterGameButton.onClick.AddListener(OnEnterGame);
            GetRememberSetting();

            // ShowNotice is static, so the automatic notice appears only on the first Init in the
            // process.
            if (ShowNotice)
            {
                Singleton<UIManager>.Instance.Show<UINotice>().ShowNewestNotice();
                ShowNotice = false;
            }

            // Pairs with the -= in OnDestroy. Because Init returns early once bound, the handler
            // is added only once per instance.
            Singleton<UserService>.Instance.OnLoginResult += Instance_OnLoginResult;

        }

        public override void OnDestroy()
        {
            Singleton<UserService>.Instance.OnLoginResult -= Instance_OnLoginResult;
        }

        private void Instance_OnLoginResult(Result result, string msg)
        {
            if (result == Result.Success)
            {
                Singleton<UIManager>.Instance.Show<UITips>().SetContent("登陆成功!", 0.5f);

                // Waits the same 0.5 s that the success tip stays up, then closes this window and
                // shows character selection.
                MyHelpClass.DFStartCoroutine(0.5f, (p) =>
                {
                    Close();
                    Singleton<UIManager>.Instance.Show<UICharacterSelect>().RefreshUI();
                });
            }
            else
            {
                Singleton<UIManager>.Instance.Show<UITips>().SetContent(msg);
            }
        }

        private void OnEnterGame()
        {
            // Stops any earlier connect coroutine, so repeated clicks never leave two running.
            if (coroutine != null)
            {
                MonoSingleton<StartGame>.Instance.StopCoroutine(coroutine);
            }
            coroutine = MonoSingleton<StartGame>.Instance.StartCoroutine(ConnectAndLoginGame());
        }

        private IEnumerator ConnectAndLoginGame()
        {
            Debug.Log("正在连接服务器");
            // The dropdown index picks the host. Any other value skips connecting, but the rest of
            // the routine still runs.
            if (ServerListDropdown.value == 0)
            {
                yield return Main.ConnectServer("203.0.113.10", 8000);
            }
            else if (ServerListDropdown.value == 1)
            {
                yield return Main.ConnectServer("192.168.1.5", 8000);
            }

            Debug.Log("链接服务器成功");

            #region 记住密码
            // Settings are saved after connecting and before the empty-field check, so the toggle
            // states persist even when login is refused locally.
            SaveRememberSetting();
            #endregion

            // The request is sent only when both fields are filled, and its result comes back
            // through OnLoginResult, not from this call.
            if (!string.IsNullOrEmpty(UserNameInputField.text) && !string.IsNullOrEmpty(PasswordInputField.text))
            {
                Singleton<UserService>.Instance.UserLogin(UserNameInputField.text, PasswordInputField.text);
            }
            else
                Singleton<UIManager>.Instance.Show<UITips>().SetContent("账号密码不能为空!");

            yield return new WaitForFixedUpdate();
        }

        /// <summary>
        /// Names looked up by GetAllComponents, each paired with the expected component kind. The
        /// register, forgot-password and enter buttons are found through
        /// MyHelpClass.GetChildComponent instead.
        /// </summary>
        Dictionary<string, IsClass> ComponentsName = new Dictionary<string, IsClass>()
        {
            ["UserNameInputField"] = IsClass.InputField,
            ["PasswordInputField"] = IsClass.InputField,
            ["RememberUserNameTog"] = IsClass.Toggle,
            ["RememberPasswordTog"] = IsClass.Toggle,
  
            ["EnterGameButton"] = IsClass.Button,
            ["ServerList"] = IsClass.Dropdown,
            ["Label"] = IsClass.Text,
            ["GongGaoBtn"] = IsClass.Button,

        };


        #region 记住密码
        /// <summary>
        /// 获取之前记住的账号密码
        /// </summary>
        private void GetRememberSetting()
        {
            // PlayerPrefs returns 0 for a missing key, so on first launch both toggles start off
            // and the fields stay empty.
            RememberUserNameTog.isOn = PlayerPrefs.GetInt("RememberUserNameIsOn") == 1 ? true : false;
            if (RememberUserNameTog.isOn)
                UserNameInputField.text = PlayerPrefs.GetString("RememberUserName");

            RememberPasswordTog.isOn = PlayerPrefs.GetInt("RememberPasswordIsOn") == 1 ? true : false;
            // The saved password is restored only when the user name is also remembered.
            if (RememberPasswordTog.isOn && RememberUserNameTog.isOn)
                PasswordInputField.text = PlayerPrefs.GetString("RememberPassword");

        }
        /// <summary>
        /// 保存账号密码
        /// </summary>
        private void SaveRememberSetting()
        {
            if (RememberUserNameTog.isOn)
                PlayerPrefs.SetString("RememberUserName", UserNameInputField.text);
            PlayerPrefs.SetInt("RememberUserNameIsOn", RememberUserNameTog.isOn ? 1 : 0);


            // Turning the password toggle off deletes the stored password, whereas a stored user
            // name is kept and only its flag changes.
            if (RememberPasswordTog.isOn)
                PlayerPrefs.SetString("RememberPassword", PasswordInputField.text);
            else
                PlayerPrefs.DeleteKey("RememberPassword");
            PlayerPrefs.SetInt("RememberPasswordIsOn", RememberPasswordTog.isOn ? 1 : 0);

        }
        #endregion

        private static bool ShowNotice = true;
    }
}
