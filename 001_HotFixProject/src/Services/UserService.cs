/*
 * Sends the account requests (login, register, create character, enter game and level
 * breakthrough) and handles their responses, raising one event per request so the UI can react. A
 * successful login loads the user and starts a background thread that sends pings and closes the
 * connection when pongs stop. A successful character selection sets the current character and
 * fills each game manager from its data. A breakthrough response plays a success or failure
 * effect, and the ad reward response shows the added success rate.
 */
using System.Threading;
using UnityEngine;
using LitJson;
using SkillBridge.Message;
using HotFix_Project.Model;
using Network;
using HotFix_Project.UI;
using HotFix_Project.Manager;
using UnityEngine.AddressableAssets;

namespace HotFix_Project.Services
{
    class UserService : Singleton<UserService>
    {

        /// <summary>
        /// Runs PingPongThreadMethod; it is replaced on each successful login and aborted by the
        /// finalizer.
        /// </summary>
        public Thread PingPongThread;
        /// <summary>
        /// Set on successful login and read by the ping thread; this class never sets it back to
        /// false.
        /// </summary>
        public bool Logined = false;
        /// <summary>
        /// result is the server's outcome and msg its error message, both passed on unchanged.
        /// </summary>
        public delegate void OnResponseDelegate(Result result, string msg);
        public event OnResponseDelegate OnLoginResult;
        public event OnResponseDelegate OnRegistResult;
        public event OnResponseDelegate OnUserCreateCharacterResult;
        public event OnResponseDelegate OnSelectCharacterEnterGameResult;



        /// <summary>
        /// Both hold values from CommonUtiles.GetTimeStamp and are only compared with that same
        /// clock. lastPongTime is reset at login so the timeout counts from then.
        /// </summary>
        long lastPongTime;
        long lastSendPingTime;
        /// <summary>
        /// Each handler is subscribed under the name of its response type, and each one still
        /// checks its own response part before use.
        /// </summary>
        public UserService()
        {
            MessageDistributer<object>.Instance.Subscribe(typeof(UserLoginResponse).Name, OnUserLoginResponse);
            MessageDistributer<object>.Instance.Subscribe(typeof(UserRegisterResponse).Name, OnUserRegistResponse);
            MessageDistributer<object>.Instance.Subscribe(typeof(UserCreateCharacterResponse).Name, OnUserCreateCharacterResponse);
            MessageDistributer<object>.Instance.Subscribe(typeof(SelectCharacterEnterGameResponse).Name, OnSelectCharacterEnterGameResponse);
            MessageDistributer<object>.Instance.Subscribe(typeof(Pong).Name, OnPong);
            MessageDistributer<object>.Instance.Subscribe(typeof(LevelBreakResponse).Name, OnLevelBreakResponse);
            MessageDistributer<object>.Instance.Subscribe(typeof(ADAwardLevelBreakResponse).Name, OnADAwardLevelBreakResponse);
        }


        /// <summary>
        /// Aborts the ping thread if one is still set when the service is finalized.
        /// </summary>
        ~UserService()
        {
            if (PingPongThread != null)
            {
                Debug.Log("PingPongThread.Abort();");
                PingPongThread.Abort();
                PingPongThread = null;
            }
        }

        /// <summary>
        /// Only records when the last pong arrived; the ping thread compares against it.
        /// </summary>
        private void OnPong(object sender, NetMessage message)
        {
            lastPongTime = Singleton<CommonUtiles>.Instance.GetTimeStamp();
        }

        /// <summary>
        /// Only logs.
        /// </summary>
        public void Init()
        {
            Debug.Log("UserService.Init()");
        }


        /// <summary>
        /// Wakes every 5000 ms, so the gaps below are checked only that often. After login it
        /// closes the connection with code 1008 and ends once more than 60 time-stamp units pass
        /// without a pong. Otherwise it sends a ping when connected and more than 10 units have
        /// passed since the last one.
        /// </summary>
        private void PingPongThreadMethod()
        {
            while (true)
            {
                if (Logined)
                {
                    if (Singleton<CommonUtiles>.Instance.GetTimeStamp() - lastPongTime > 60)
                    {
                        Debug.Log("NetClient.Instance.CloseConnection(NetClient.NET_ERROR_PONG_TIMEOUT);");
                        NetClient.Instance.CloseConnection(1008);
                        // Returning ends the thread; a new one starts only at the next successful
                        // login.
                        return;
                    }
                    else if (NetClient.Instance.Connected && Singleton<CommonUtiles>.Instance.GetTimeStamp() - lastSendPingTime > 10)
                    {
                        Debug.Log("Send Ping");
                        NetMessage message = new NetMessage();
                        message.Request = new NetMessageRequest();
                        message.Request.Ping = new Ping();
                        NetClient.Instance.SendMessage(message);
                        lastSendPingTime = Singleton<CommonUtiles>.Instance.GetTimeStamp();
                    }
                }
                System.Threading.Thread.Sleep(5000);
            }
        }



        /// <summary>
        /// The outcome arrives later through OnUserLoginResponse and the OnLoginResult event.
        /// </summary>
        public void UserLogin(string userName, string password)
        {
            Debug.LogFormat("Login::userName :{0}", userName);
            NetMessage message = new NetMessage();
            message.Request = new NetMessageRequest();
            message.Request.userLogin = new UserLoginRequest();
            message.Request.userLogin.Username = userName;
            message.Request.userLogin.Password = password;
            NetClient.Instance.SendMessage(message);
        }
        private void OnUserLoginResponse(object sender, NetMessage netMessage)
        {
            UserLoginResponse loginResponse = netMessage.Response.userLogin;
            // Returns when this message carries no login response.
            if (loginResponse == null) return;
            Debug.LogFormat("OnUserLoginResponse::{0}  ", JsonMapper.ToJson(loginResponse));
            if (loginResponse.Result == Result.Success)
            {
                Debug.LogFormat("登录成功 userId:{0}", loginResponse.NUserInfo.userId);
                User.Instance.SetupUserInfo(loginResponse.NUserInfo);
                // lastPongTime is reset before Logined turns on, so the ping thread doesn't
                // compare against an old value and time out at once.
                lastPongTime = Singleton<CommonUtiles>.Instance.GetTimeStamp();
                Logined = true;
                // Any thread from an earlier login is stopped first so only one ping loop runs.
                if (PingPongThread != null)
                {
                    PingPongThread.Abort();
                    PingPongThread = null;
                }
                PingPongThread = new System.Threading.Thread(PingPongThreadMethod);
                PingPongThread.Start();

            }
            // Raised for success and failure alike, carrying the server's error message.
            if (OnLoginResult != null)
            {
                OnLoginResult(loginResponse.Result, loginResponse.Errormsg);
            }
        }

        /// <summary>
        /// Same request pattern as login; the result arrives through OnRegistResult.
        /// </summary>
        public void UserRegister(string userName, string password)
        {
            Debug.LogFormat("Regist::userName :{0}", userName);
            NetMessage message = new NetMessage();
            message.Request = new NetMessageRequest();
            message.Request.userRegister = new UserRegisterRequest();
            message.Request.userRegister.Username = userName;
            message.Request.userRegister.Password = password;


            NetClient.Instance.SendMessage(message);
        }

        private void OnUserRegistResponse(object sender, NetMessage netMessage)
        {
            UserRegisterResponse registerResponse = netMessage.Response.userRegister;
            if (registerResponse == null) return;
            Debug.LogFormat("OnUserRegistResponse:{0}", JsonMapper.ToJson(netMessage));

            // Success only logs; registration changes no user state.
            if (registerResponse.Result == Result.Success)
            {
                Debug.LogFormat("注册成功");
            }
            if (OnRegistResult != null)
            {
                OnRegistResult(registerResponse.Result, registerResponse.Errormsg);
            }
        }

        /// <summary>
        /// On success the reply handler replaces the user's character list.
        /// </summary>
        public void UserCreateCharacter(string characterName, Gender gender, CharacterClass characterClass)
        {
            Debug.LogFormat("CreateCharacter::characterName :{0} gender:{1} characterClass:{2}", characterName, gender, characterClass);
            NetMessage message = new NetMessage();
            message.Request = new NetMessageRequest();
            message.Request.userCreateCharacter = new UserCreateCharacterRequest
            {
                Class = characterClass,
                Gender = gender,
                Name = characterName,
            };
            NetClient.Instance.SendMessage(message);

        }

        private void OnUserCreateCharacterResponse(object sender, NetMessage netMessage)
        {
            UserCreateCharacterResponse userCreateCharacter = netMessage.Response.userCreateCharacter;
            if (userCreateCharacter == null) return;
            Debug.LogFormat("OnUserCreateCharacterResponse:: {0}", JsonMapper.ToJson(userCreateCharacter));

            if (userCreateCharacter.Result == Result.Success)
            {
                // The server sends the whole list, so it replaces the old one instead of adding
                // the new character.
                User.Instance.nCharacterInfos = userCreateCharacter.nCharacterInfos;
            }
            if (OnUserCreateCharacterResult != null)
            {
                OnUserCreateCharacterResult(userCreateCharacter.Result, userCreateCharacter.Errormsg);
            }
        }

        /// <summary>
        /// characterId is sent as CharacterDfId, and the reply sets up the chosen character.
        /// </summary>
        public void SelectCharacterEnterGame(string characterId)
        {
            Debug.LogFormat("SelectCharacterEnterGame::characterId :{0} ", characterId);

            NetMessage message = new NetMessage();
            message.Request = new NetMessageRequest();
            message.Request.selectCharacterEnterGame = new SelectCharacterEnterGameRequest() { CharacterDfId = characterId };
            NetClient.Instance.SendMessage(message);
        }

        private void OnSelectCharacterEnterGameResponse(object sender, NetMessage netMessage)
        {
            SelectCharacterEnterGameResponse response = netMessage.Response.selectCharacterEnterGame;
            if (response == null) return;
            // A failed selection carries no character info, so its id is read only when present.
            Debug.LogFormat("OnSelectCharacterEnterGameResponse:: {0}", response.nCharacterInfo?.characterId);

            // Managers are filled only on success; a failure just raises the event.
            if (response.Result == Result.Success)
            {
                User.Instance.SetupCurrentNCharacterInfo(response.nCharacterInfo);
                // ItemManager is filled first, so Item objects built after it can take missing
                // metadata from ItemManager.Instance.Items.
                ItemManager.Instance.Init(User.Instance.currentNCharacterInfo.Items);
                BagManager.Instance.Init(User.Instance.currentNCharacterInfo);
                EquipManager.Instance.Init(User.Instance.currentNCharacterInfo.Equips);
                TalentManager.Instance.Init(User.Instance.currentNCharacterInfo.Talents);
                PrescriptionManager.Instance.Init(User.Instance.currentNCharacterInfo.Prescriptions);
                TaskManager.Instance.Init(User.Instance.currentNCharacterInfo.Tasks);
                SkillManager.Instance.Init(User.Instance.currentNCharacterInfo.Skills);
                // The achievement and auction managers register status handlers in Init, and their
                // handlers read currentNCharacterInfo, which was set just above.
                AchivementManager.Instance.Init(User.Instance.currentNCharacterInfo.Achivements);
                EMailManager.Instance.Init(User.Instance.currentNCharacterInfo.Emails);
                AuctionManager.Instance.Init(User.Instance.currentNCharacterInfo.Auctions);
                MapManager.Instance.Init(User.Instance.currentNCharacterInfo.MapMonsters);
                FriendManager.Instance.Init(User.Instance.currentNCharacterInfo.Friends);

            }
            // The event is raised after manager setup, so listeners see a fully loaded character.
            if (OnSelectCharacterEnterGameResult != null)
            {
                OnSelectCharacterEnterGameResult(response.Result, response.Errormsg);
            }
        }
        /// <summary>
        /// Sends an empty request; the server decides the outcome, which OnLevelBreakResponse
        /// handles.
        /// </summary>
        public void SendLevelBreakRequest()
        {
            NetMessage message = new NetMessage();
            message.Request = new NetMessageRequest();
            message.Request.levelBreak = new LevelBreakRequest();
            NetClient.Instance.SendMessage(message);
        }

        private void OnLevelBreakResponse(object sender, NetMessage message)
        {
            // Only Success and Failed show an effect; other results do nothing. Each effect object
            // is released to the loader after 10 seconds.
            if(message.Response.levelBreak.Result == Result.Success)
            {
                // WaitForCompletion blocks until the effect is loaded and instantiated before the
                // release is scheduled.
                GameObject breakEffectObj = Addressables.InstantiateAsync("突破成功特效").WaitForCompletion();
                MyHelpClass.DFStartCoroutine(10f, (l) => Addressables.ReleaseInstance(breakEffectObj));
            }
            else if(message.Response.levelBreak.Result == Result.Failed)
            {
                GameObject breakEffectObj = Addressables.InstantiateAsync("突破失败特效").WaitForCompletion();
                MyHelpClass.DFStartCoroutine(10f, (l) => Addressables.ReleaseInstance(breakEffectObj));
            }
        }

        /// <summary>
        /// Sends an empty request; on success the reply's AwardBreakPoint is shown.
        /// </summary>
        internal void SendADAwardLevelBreakRequest()
        {
            NetMessage message = new NetMessage();
            message.Request = new NetMessageRequest();
            message.Request.ADAwardLevelBreakRequest = new ADAwardLevelBreakRequest();
            NetClient.Instance.SendMessage(message);
        }

        private void OnADAwardLevelBreakResponse(object sender, NetMessage message)
        {
            if(message.Response.ADAwardLevelBreakResponse.Result == Result.Success)
            {

                // The message box appears after a delay of 1 through DFStartCoroutine and reads
                // AwardBreakPoint from the captured message; other results show nothing.
                MyHelpClass.DFStartCoroutine(1f, (l) =>
                {
                    UIManager.Instance.Show<UIMessageBox>().SetMessageBox("提示", $"恭喜,突破成功率提升{message.Response.ADAwardLevelBreakResponse.AwardBreakPoint}%", MessageBoxType.Information, "确定", null, "取消", null);
                });
            }
        }
    }
}
