/*
 * Shows the player's friend list and a private chat panel for whichever friend is selected. Init
 * binds the child widgets, hides the row and bubble templates, and subscribes to friend and chat
 * events. RefreshUI runs a coroutine that filters, sorts and lays out pooled friend rows. Ticking
 * a row calls OnSelectedFriend, which rebuilds the chat bubbles for that friend. A new private
 * message re-runs OnSelectedFriend for the same friend, and sending goes through ChatManager.
 */
using DG.Tweening;
using HotFix_Project.Manager;
using HotFix_Project.Model;
using SkillBridge.Message;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace HotFix_Project.UI
{
    public class UIFriend : UIWindow
    {

        public GameObject UIGameObject;

        public InputField FindFriendNameInputField;
        public Text FriendNumberText;
        public Button FindBtn;
        public Transform FriendListContent;
        public GameObject FriendItemTogPrefab;

        public GameObject PrivateChatBg;
        public Text PrivateTargetPlayerNameText;
        public ScrollRect ChatMessageScrollView;
        public Transform ChatMessageContent;
        public GameObject ChatItemLeft;
        public GameObject ChatItemRight;
        public InputField MessageInputField;
        public Button SendMessageButton;

        /// <summary>
        /// Pool of friend rows; it only grows, and rows beyond the current data count are hidden
        /// rather than destroyed.
        /// </summary>
        List<GameObject> FriendItemTogs= new List<GameObject>();
        /// <summary>
        /// The running refresh coroutine, kept so a new refresh can stop the old one before it
        /// finishes writing rows.
        /// </summary>
        Coroutine coroutine;

        #region 初始化以及刷新UI

        /// <summary>
        /// Template objects are hidden here so only cloned copies show. Each event handler is
        /// removed before it is added, so calling Init again still leaves one subscription per
        /// event.
        /// </summary>
        public override void Init(GameObject uiObj)
        {
            UIGameObject = uiObj;
            UIGameObject.GetChildComponent<Button>("ExitBtn").onClick.AddListener(() => { Close(); });

            FindFriendNameInputField=UIGameObject.GetChildComponent<InputField>("FindFriendNameInputField");
            FriendNumberText=UIGameObject.GetChildComponent<Text>("FriendNumberText");
            FindBtn=UIGameObject.GetChildComponent<Button>("FindBtn");
            FindBtn.onClick.AddListener(RefreshUI);
            FriendListContent=UIGameObject.GetChildComponent<Transform>("FriendListContent");

            FriendItemTogPrefab= UIGameObject.GetChildGameObject("FriendItemTogPrefab");
            FriendItemTogPrefab.SetActive(false);

            PrivateChatBg=UIGameObject.GetChildGameObject("PrivateChatBg");
            PrivateChatBg.SetActive(false);

            PrivateTargetPlayerNameText=UIGameObject.GetChildComponent<Text>("PrivateTargetPlayerNameText");
            ChatMessageScrollView=UIGameObject.GetChildComponent<ScrollRect>("ChatMessageScrollView");
            ChatMessageContent=UIGameObject.GetChildComponent<Transform>("ChatMessageContent");
            ChatItemLeft=UIGameObject.GetChildGameObject("ChatItemLeft");
            ChatItemLeft.SetActive(false);
            ChatItemRight = UIGameObject.GetChildGameObject("ChatItemRight");
            ChatItemRight.SetActive(false);
            MessageInputField=UIGameObject.GetChildComponent<InputField>("MessageInputField");
            SendMessageButton=UIGameObject.GetChildComponent<Button>("SendMessageButton");

            SendMessageButton.onClick.AddListener(OnSendMessageButtonClick);

            ChatManager.Instance.OnHaveNewPrivateChatMessage -= OnHaveNewPrivateMessage;
            ChatManager.Instance.OnHaveNewPrivateChatMessage += OnHaveNewPrivateMessage;

            FriendManager.Instance.OnFriendRefresh -= RefreshUI;
            FriendManager.Instance.OnFriendRefresh += RefreshUI;

        }

        /// <summary>
        /// The refresh runs on StartGame.Instance, so it keeps going without a MonoBehaviour on
        /// this window. Stopping the previous run first keeps two layouts from writing to the same
        /// pooled rows.
        /// </summary>
        public void RefreshUI()
        {
            if (coroutine != null) StartGame.Instance.StopCoroutine(coroutine);
            coroutine = StartGame.Instance.StartCoroutine(AsyncRefreshUI());
        }

        /// <summary>
        /// Rows are filled one per fixed update, each fading in, and leftover pooled rows are
        /// hidden at the end.
        /// </summary>
        IEnumerator AsyncRefreshUI()
        {
            // With no friend selected there is nothing to chat with, so the panel stays hidden.
            if (SelectedNFriendInfo == null)
            {
                PrivateChatBg.SetActive(false);
            }
            List<NFriendInfo> datas = FriendManager.Instance.NFriendInfos;

            // A non-empty search term keeps friends whose character id or name contains it. The
            // field is cleared afterwards, so the next refresh shows the full list again.
            if (!string.IsNullOrEmpty(FindFriendNameInputField.text.Trim()))
            {
                string findStr = FindFriendNameInputField.text.Trim();
                datas = datas.Where(e => e.NCharacterInfo.characterId.Contains(findStr) || e.NCharacterInfo.Name.Contains(findStr)).ToList();

                FindFriendNameInputField.text = "";
            }
            // Negating CompareTo sorts by Status descending; with statuses 0 and 1 the friend with
            // 1 comes first, and status 0 is the one shown as offline below.
            datas.Sort((v1,v2)=>-v1.Status.CompareTo(v2.Status));

            if (FriendItemTogs.Count < datas.Count)
            {
                // 不够则进行创建
                for (int i = FriendItemTogs.Count; i < datas.Count; i++)
                {
                    GameObject item = GameObject.Instantiate(FriendItemTogPrefab, FriendListContent, false);
                    FriendItemTogs.Add(item);
                }
            }

            for (int i = 0; i < datas.Count; i++)
            {
                NFriendInfo nFriendInfo = datas[i];
                GameObject friendItemGo = FriendItemTogs[i];

                CanvasGroup canvasGroup = friendItemGo.GetComponent<CanvasGroup>();
                // Each row fades from alpha 0 to 1 over 0.3 seconds, pooled rows included.
                DOTween.To((v) => canvasGroup.alpha = v, 0, 1, 0.3f);

                //头像
                string headIconName = CommonUtiles.GetClassStr(nFriendInfo.NCharacterInfo.Class);
                // The head icon sprite name is the class string plus a male or female suffix.
                headIconName += nFriendInfo.NCharacterInfo.Gender == Gender.Man ? "男头像Icon" : "女头像Icon";
                Image playerIcon = friendItemGo.GetChildComponent<Image>("PlayerIcon");
                playerIcon.sprite = CommonUtiles.GetSprite(headIconName);

                //名字
                Text nameText = friendItemGo.GetChildComponent<Text>("NameText");
                nameText.text = nFriendInfo.NCharacterInfo.Name;

                //境界
                string levelName = Singleton<DataManager>.Instance.ExpDefine.Values
                    .Where(e => e.Level == nFriendInfo.NCharacterInfo.Level)
                    .FirstOrDefault()
                    .LevelName;
                // The display name comes from the first ExpDefine whose Level equals the
                // character's level.
                Text levelText = friendItemGo.GetChildComponent<Text>("LevelText");
                levelText.text = "境界：" + levelName ;

                //在线
                Image isOnLineIcon = friendItemGo.GetChildComponent<Image>("IsOnLineIcon");
                isOnLineIcon.sprite = CommonUtiles.GetSprite(nFriendInfo.Status == 0? "离线Icon" : "在线Icon");

                Text isOnLineText = friendItemGo.GetChildComponent<Text>("IsOnLineText");
                isOnLineText.text = nFriendInfo.Status == 0 ? "离线" : "在线";

                Toggle toggle=friendItemGo.GetComponent<Toggle>();
                // A reused row drops the listener of the friend it showed before.
                toggle.onValueChanged.RemoveAllListeners();
                toggle.onValueChanged.AddListener((isOn) =>
                {
                    if(isOn)OnSelectedFriend(nFriendInfo);
                });

                friendItemGo.SetActive(true);
                // Yielding here shows rows one at a time, one per fixed update.
                yield return new WaitForFixedUpdate();
            }
            for (int i = datas.Count; i < FriendItemTogs.Count; i++)
            {
                FriendItemTogs[i].SetActive(false);
            }

            // Shows the listed count over a fixed 100, so after a search it counts only the
            // matches.
            FriendNumberText.text = string.Format("{0}/100",datas.Count);

            yield return new WaitForFixedUpdate();
        }

        #endregion

        #region 处理私聊业务

        /// <summary>
        /// Redraws the open conversation only when a friend is selected and the window is active.
        /// </summary>
        public void OnHaveNewPrivateMessage()
        {
            if(SelectedNFriendInfo != null && UIGameObject.activeSelf)
            {
                OnSelectedFriend(SelectedNFriendInfo);
            }
        }

        /// <summary>
        /// Clears every existing bubble and rebuilds the whole conversation, so calling it again
        /// for the same friend just refreshes it.
        /// </summary>
        void OnSelectedFriend(NFriendInfo nFriendInfo)
        {
            PrivateChatBg.SetActive(true);
            // The fade plays only when switching to a different friend, not on a redraw for the
            // same one.
            if (SelectedNFriendInfo != nFriendInfo)
            {
                CanvasGroup PrivateChatBgCanvasGroup = PrivateChatBg.GetComponent<CanvasGroup>();
                DOTween.To((v) => PrivateChatBgCanvasGroup.alpha = v, 0, 1, 0.3f);
            }


            foreach (var item in PrivateChatGos)GameObject.Destroy(item);
            PrivateChatGos.Clear();

            SelectedNFriendInfo = nFriendInfo;
            PrivateTargetPlayerNameText.text = nFriendInfo.NCharacterInfo.Name;

            // 填充对应的聊天消息数据
            List<ChatMessage> chatMessages= ChatManager.Instance.GetPrivateChatMessages().Where(e=>e.FromId== nFriendInfo.NCharacterInfo.UserDfid || e.ToId== nFriendInfo.NCharacterInfo.UserDfid).ToList();
            for (int i = 0; i < chatMessages.Count; i++)
            {
                ChatMessage chatMessage = chatMessages[i];

                //1.创建
                GameObject chatItemGO = null;

                // Messages sent by the local user use the right-hand template; all others use the
                // left one.
                if (chatMessage.FromId == User.Instance.userId)
                {
                    chatItemGO = GameObject.Instantiate(ChatItemRight, ChatMessageContent,false);
                }
                else
                {
                    chatItemGO = GameObject.Instantiate(ChatItemLeft, ChatMessageContent, false);
                }
                //2.信息
                //头像
                if(chatMessage.FromNCharacterInfo != null)
                {
                    Image playerIcon = chatItemGO.GetChildComponent<Image>("PlayerIocn");
                    string headIconName = CommonUtiles.GetClassStr(chatMessage.FromNCharacterInfo.Class);
                    headIconName += chatMessage.FromNCharacterInfo.Gender == Gender.Man ? "男头像Icon" : "女头像Icon";
                    playerIcon.sprite = CommonUtiles.GetSprite(headIconName);
                }

                //聊天消息
                Text contentText= chatItemGO.GetChildComponent<Text>("ContentText");
                contentText.text= chatMessage.Message;

                //调整聊天气泡大小
                RectTransform contentBg = chatItemGO.GetChildComponent<RectTransform>("ContentBg");
                // Bubbles grow with the text: with preferredHeight 40 the background becomes 65
                // high and the row 120.
                contentBg.sizeDelta = new Vector2(contentBg.sizeDelta.x, 25 + contentText.preferredHeight);
                RectTransform chatItemRT = chatItemGO.GetComponent<RectTransform>();
                chatItemRT.sizeDelta = new Vector2(chatItemRT.sizeDelta.x, 80 + contentText.preferredHeight);

                chatItemGO.SetActive(true);
                PrivateChatGos.Add(chatItemGO);
            }

            //滚动位置刷新
            MyHelpClass.DFStartCoroutine(0.1f,(l)=> ChatMessageScrollView.verticalNormalizedPosition = 0);

        }

        /// <summary>
        /// The chat target is set to the selected friend before every send, so ChatManager sends to
        /// the friend shown. An empty message returns after setting the target; a sent message
        /// clears the input.
        /// </summary>
        void OnSendMessageButtonClick()
        {
            if (SelectedNFriendInfo == null) return;
            ChatManager.Instance.SetPrivateChatTarget(SelectedNFriendInfo.NCharacterInfo.UserDfid, SelectedNFriendInfo.NCharacterInfo.Name);

            if (string.IsNullOrEmpty(MessageInputField.text)) { return; }
            ChatManager.Instance.SendChat(MessageInputField.text);
            MessageInputField.text = "";
        }

        /// <summary>
        /// The friend whose conversation is open; null means the panel is hidden on refresh and
        /// sending does nothing.
        /// </summary>
        NFriendInfo SelectedNFriendInfo = null;
        /// <summary>
        /// Bubbles created by OnSelectedFriend, destroyed and cleared on the next rebuild.
        /// </summary>
        List<GameObject> PrivateChatGos = new List<GameObject>();
    }
    #endregion

}
