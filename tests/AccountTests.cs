/*
 * Drives the booted game through its account flow: downloading and caching the hot-fix dll, the
 * notice window, register and login checks, the intro and character creation, entering the world,
 * and getting back in after the server drops every connection. Every test boots its own scene, and
 * the later ones register a fresh account from Game.NewName, so each works against an account no
 * earlier run has touched. Checks read the captured log, which UI paths are shown, their texts and
 * PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SkillBridge.Message;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Boot, notice, register, login, intro and create, enter the world, disconnect.</summary>
    public class AccountTests
    {

        [Fact]
        public void Boot_DownloadsTheHotFixThenASecondBootTakesTheCachedDll()
        {
            var log = new List<string>();
            System.Action<string> listen = log.Add;
            // The listener is removed in the finally, so a failed assertion does not leave it on
            // the static event for later tests.
            Debug.OnLog += listen;
            try
            {
                // A new data folder holds nothing cached, so the dll has to come from the
                // hot-resource server, as the log line and the file in the folder show.
                string data = Game.Boot();
                Assert.Null(GameObject.Find("LodingForm"));
                Assert.Contains(log, l => l.Contains("hotresource/HotFix_Project.dll"));
                Assert.True(System.IO.File.Exists(System.IO.Path.Combine(data, "HotFix_Project.dll")));

                log.Clear();
                // The same folder keeps the first boot's dll, so only md5.json is fetched this
                // time.
                Game.Boot(data);
                Assert.Contains(log, l => l.Contains("hotresource/md5.json"));
                Assert.DoesNotContain(log, l => l.Contains("hotresource/HotFix_Project.dll"));
                Assert.True(Game.Shown("UserNameInputField"));

                // with no md5.json to be had the cached files are loaded; with no pdb nothing is loaded
                Unserved("md5.json", () => Game.Boot(data));
                // Cleared so the checks below see only the lines of this start.
                log.Clear();
                // Start builds the scene without running a frame, and Wait(1) then runs 60 frames
                // of 1/60 s, in which the login window must not appear.
                Unserved("HotFix_Project.pdb", () => { Game.Start(); Game.Wait(1); });
                Assert.Contains(log, l => l.Contains("CheckHotUpdate dlldata or pdbdata is null"));
                Assert.DoesNotContain(log, l => l.StartsWith("[Exception]"));
                Assert.False(Game.Shown("UILogin"));
            }
            finally { Debug.OnLog -= listen; }
        }

        /// <summary>Runs act while the hot-resource server lacks that file.</summary>
        static void Unserved(string file, Action act)
        {
            string path = Path.Combine(Game.HotResource, file);
            // The file is renamed rather than deleted, and the finally renames it back even when
            // act throws, so later tests still find the server folder whole.
            File.Move(path, path + ".away");
            try { act(); }
            finally { File.Move(path + ".away", path); }
        }

        [Fact]
        public void Notice_ShowsOnTheFirstScreenAndFromItsButton()
        {
            Game.Boot();
            Assert.StartsWith("欢迎来到修仙世界", Game.Text("NoticeText"));
            Game.Click("ExitButton");
            // Six frames run before the check, so the close is not expected on the very frame of
            // the click.
            Game.Wait(0.1f);
            Assert.False(Game.Shown("NoticeText"));
            Game.Click("GongGaoBtn");
            Assert.True(Game.Shown("NoticeText"));
            Game.Click("Mask");
            Game.Wait(0.1f);
            Assert.False(Game.Shown("NoticeText"));
        }

        [Fact]
        public void Register_RefusesUnequalPasswordsAndAnExistingAccount()
        {
            Game.Boot();
            string user = Game.NewName();
            Game.RegisterAndLogin(user);
            // A boot with no folder starts clean, while the account made just before stays on the
            // server.
            Game.Boot();
            // With both fields empty the login is refused before anything is sent.
            Game.Click("EnterGameButton");
            Game.Shows("账号密码不能为空!");
            Game.Click("RegistButton");
            Game.Set("zhaohao", user);
            Game.Set("mima", "a");
            Game.Set("querenmima", "b");
            Game.Click("RegistBtn");
            Game.Shows("两次输入的密码不同!");
            // With the passwords now equal, the only refusal left is the account registered at the
            // start of the test.
            Game.Set("querenmima", "a");
            Game.Click("RegistBtn");
            Game.Shows("账号已存在");
        }

        [Fact]
        public void Login_RefusesAWrongPasswordAndRemembersTheAccount()
        {
            // The data folder is kept and passed to each later boot, so what the login form
            // remembered survives from one boot to the next.
            string data = Game.Boot();
            string user = Game.NewName();
            Game.RegisterAndLogin(user);
            Game.Boot(data);
            Game.Set("UserNameInputField", user);
            Game.Set("PasswordInputField", "wrong");
            // Both options are turned on before a failed attempt; the boot at the next step shows
            // that even this attempt kept the name and the wrong password.
            Game.Set("RememberUserNameTog", "on");
            Game.Set("RememberPasswordTog", "on");
            Game.Click("EnterGameButton");
            Game.Shows("密码错误");
            Game.Boot(data);
            Assert.Equal(user, PlayerInput.Find("UserNameInputField").GetComponent<UnityEngine.UI.InputField>().text);
            Assert.Equal("wrong", PlayerInput.Find("PasswordInputField").GetComponent<UnityEngine.UI.InputField>().text);
            // turned off, the option forgets the password it kept
            Game.Set("RememberPasswordTog", "off");
            Game.Click("EnterGameButton");
            // Frames run until the key is gone, failing after 20 seconds.
            Game.Until(() => !PlayerPrefs.HasKey("RememberPassword"), "the password forgotten");
        }

        [Fact]
        public void EnterWorld_AfterTheIntroAndCreatingACharacterShowsItsName()
        {
            Game.Boot();
            string name = Game.NewName();
            Game.RegisterAndLogin(name);
            Game.CreateCharacter(name);
            // a refused selection carries no character: its message shows
            Game.Call(Game.Get("Services.UserService"), "OnSelectCharacterEnterGameResponse", null, new NetMessage { Response = new NetMessageResponse
                { selectCharacterEnterGame = new SelectCharacterEnterGameResponse { Result = Result.Failed, Errormsg = "角色不存在" } } });
            Game.Shows("角色不存在");
            Game.Click("EnterGameButton");
            Game.Until(() => Game.Shown("UIMain"), "UIMain");
            Assert.Equal(name, Game.Text("NameText"));
            Assert.False(Game.Shown("UICharacterSelect"));
        }

        [Fact]
        public void Disconnect_ReturnsToLoginWithTheBoxAndLoggingInAgainWorks()
        {
            Game.Boot();
            string user = Game.NewName();
            Game.RegisterAndLogin(user);
            // Every connection is dropped on the server side, and the client has to notice this by
            // itself.
            Game.Server.DropAll();
            Game.Until(() => Game.Shown("UILogin") && Game.Shown("UIMessageBox"), "the login screen with the box");
            Assert.Equal("网络异常", Game.Text("Title"));
            Game.Click("YESButton");
            Game.Set("UserNameInputField", user);
            // pw is the default password RegisterAndLogin registered with.
            Game.Set("PasswordInputField", "pw");
            Game.Click("EnterGameButton");
            Game.Until(() => Game.Shown("UICharacterSelect"), "UICharacterSelect");
        }
    }
}
