/*
 * Boots the hot-fix game logic and drives it afterwards. Init starts a coroutine on the StartGame
 * singleton that waits for DataManager to finish loading, initialises the services and managers,
 * and then opens the login screen. ConnectServer attaches this class's handlers to the shared
 * NetClient and waits until connecting ends. FixedUpdate pumps the client every physics step, so
 * network processing depends on FixedUpdate being called.
 */
using HotFix_Project;
using HotFix_Project.Manager;
using HotFix_Project.Services;
using HotFix_Project.UI;
using Network;
using SkillBridge.Message;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace HotFix_Project
{
    public class Main 
    {
        public static System.Action OnFixedUpdate;

         /// <summary>
         /// Caps the frame rate at 60 and hands the rest of startup to a coroutine, so the loading
         /// wait runs across frames instead of blocking this call.
         /// </summary>
         public static void Init() 
        {
            Application.targetFrameRate = 60;
            MonoSingleton<StartGame>.Instance.StartCoroutine(AsyncInit());
        }

        static IEnumerator AsyncInit()
        {
            Debug.Log("ILRuntime::EnterGame()");
            Singleton<DataManager>.Instance.Init();

            // Polls once per fixed step, so the services below are initialised only after data
            // loading reports that it has finished.
            while (!Singleton<DataManager>.Instance.loadFinish)
                yield return new WaitForFixedUpdate();

            Singleton<UserService>.Instance.Init();
            Singleton<ChatService>.Instance.Init();
            Singleton<StatusService>.Instance.Init();
            Singleton<TaskService>.Instance.Init();
            Singleton<SkillService>.Instance.Init();
            Singleton<TeamService>.Instance.Init();
            Singleton<BattleService>.Instance.Init();
            Singleton<AchivementService>.Instance.Init();
            Singleton<AuctionService>.Instance.Init();
            Singleton<MapService>.Instance.Init();
            Singleton<FriendService>.Instance.Init();
            Singleton<ItemService>.Instance.Init();
            Singleton<EmailService>.Instance.Init();

            Singleton<MapManager>.Instance.Init();

            Singleton<UIManager>.Instance.Init();
            Singleton<UIManager>.Instance.Show<UILogin>();

            //关闭加载数据的界面
            MonoSingleton<StartGame>.Instance.CloseLoadingForm();
            yield return new WaitForFixedUpdate();
        }


        /// <summary>
        /// Removing each handler before adding it keeps a single subscription when this runs more
        /// than once. A caller can yield on this coroutine to wait until Connecting turns false.
        /// </summary>
        public static IEnumerator ConnectServer(string ip, int port)
        {
            Singleton<NetClient>.Instance.Init(ip, port);
            Singleton<NetClient>.Instance.OnConnect -= new NetClient.ConnectEventHandler(Instance_OnConnect);
            Singleton<NetClient>.Instance.OnConnect += new NetClient.ConnectEventHandler(Instance_OnConnect);

            Singleton<NetClient>.Instance.OnDisconnect -= new NetClient.ConnectEventHandler(Instance_OnDisconnect);
            Singleton<NetClient>.Instance.OnDisconnect += new NetClient.ConnectEventHandler(Instance_OnDisconnect);

            Singleton<NetClient>.Instance.DoConnect(null);
            while (Singleton<NetClient>.Instance.Connecting) 
            {
                yield return new WaitForFixedUpdate();
            }
        }

        /// <summary>
        /// A lost connection closes every UI, returns to the login screen and clears the logged-in
        /// flag. It then shows a message box whose confirm action does nothing.
        /// </summary>
        private static void Instance_OnDisconnect(int result, string reason)
        {
            Singleton<UIManager>.Instance.CloseAllUI();
            Singleton<UIManager>.Instance.Show<UILogin>();
            Singleton<UserService>.Instance.Logined = false;
            Singleton<UIManager>.Instance.Show<UIMessageBox>().SetMessageBox("网络异常","服务器链接已断开",MessageBoxType.Information, "确定", () =>
            {
            }, "取消");
        }

        private static void Instance_OnConnect(int result, string reason)
        {
            // A result of 0 shows the reason text as it is, and any other result puts an error
            // label in front of it.
            if (result == 0)
                Singleton<UIManager>.Instance.Show<UITips>().SetContent(reason);
            else
                Singleton<UIManager>.Instance.Show<UITips>().SetContent("网络错误=>" + reason);
        }


        public static void Update()
        {
        }

        public static void LateUpdate()
        {
        }

        /// <summary>
        /// Each step runs the network update first, then any OnFixedUpdate subscribers, then the
        /// battle screen's Update if GetUI currently returns that UI.
        /// </summary>
        public static void FixedUpdate()
        {
            Singleton<NetClient>.Instance.Update();
            OnFixedUpdate?.Invoke();
            var battle = Singleton<UIManager>.Instance.GetUI<UIBattle>();
            if (battle != null) battle.Update();
        }

    }
}
