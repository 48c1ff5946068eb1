/*
 * Builds and drives a chat panel whose widgets are located once by child name in Init. Toggle
 * changes go through SwitchChatChannel, which sets ChatManager's send and display channel and
 * rebuilds the list. SendMessage passes the input text to ChatManager. ChatManager calls back
 * through three delegates: OnChat rebuilds the list, and the private-chat pair updates the private
 * toggle and the input placeholder. RefreshChatMessageUI destroys the rows it made last time and
 * clones two hidden templates per message. Init must run before any other member, because every
 * widget field stays null until then.
 */
using HotFix_Project.Manager;
using HotFix_Project.Model;
using HotFix_Project.Services;
using SkillBridge.Message;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace HotFix_Project.UI.UIChat
{
    /// <summary>
    /// Because this is a singleton, one panel instance holds the widget references and the list of
    /// cloned rows for every caller.
    /// </summary>
    public class UIChat : Singleton<UIChat>
    {
        /// <summary>
        /// A non-null form marks Init as done, and Init checks it to refuse a second binding.
        /// </summary>
        public GameObject form;

        /// <summary>
        /// AMChuanYinBtn and ChatPanelButton are handed in by the caller rather than found under
        /// the panel, and HidingForm flips their visibility.
        /// </summary>
        Button AMChuanYinBtn;
        Button ChatPanelButton;

        Button SendMessageBtn;
        InputField InputField;
        Text InputFieldPlaceholder;
        ScrollRect ChatView;
        Transform ChatViewContent;
        /// <summary>
        /// TimeSpliceElement and ChatContentElement are templates that stay inactive. Only their
        /// clones are switched on and shown.
        /// </summary>
        GameObject TimeSpliceElement;
        GameObject ChatContentElement;
        Toggle AllToggle;
        Toggle LocalToggle;
        Toggle WorldToggle;
        Toggle PrivateToggle;
        Toggle SystemToggle;
        Button Exit;

        /// <summary>
        /// Holds every clone RefreshChatMessageUI created, two per message, so the next refresh can
        /// destroy exactly those and never the templates.
        /// </summary>
        private List<GameObject> ChatViewContentGos = new List<GameObject>();
        public void Init(GameObject uiGameObject, Button AMChuanYinBtn, Button ChatPanelButton)
        {
            // A repeat call returns at once, so listeners and delegates are not added twice. The
            // buttons passed on that later call are ignored.
            if (form != null) return;
            form = uiGameObject;
            this.AMChuanYinBtn = AMChuanYinBtn;
            this.ChatPanelButton = ChatPanelButton;

            SendMessageBtn = uiGameObject.GetChildComponent<Button>("SendMessageBtn");
            InputField = uiGameObject.GetChildComponent<InputField>("InputField");
            InputFieldPlaceholder = InputField.gameObject.GetChildComponent<Text>("Placeholder");
            ChatView = uiGameObject.GetChildComponent<ScrollRect>("ChatView");
            ChatViewContent = uiGameObject.GetChildComponent<Transform>("ChatViewContent");
            TimeSpliceElement = uiGameObject.GetChildGameObject("TimeSpliceElement");
            // Templates are hidden here so they never show as empty rows among the cloned ones.
            TimeSpliceElement.SetActive(false);
            ChatContentElement = uiGameObject.GetChildGameObject("ChatContentElement");
            ChatContentElement.SetActive(false);
            AllToggle    = uiGameObject.GetChildComponent<Toggle>("AllToggle");
            LocalToggle  = uiGameObject.GetChildComponent<Toggle>("LocalToggle");
            WorldToggle  = uiGameObject.GetChildComponent<Toggle>("WorldToggle");    
            PrivateToggle= uiGameObject.GetChildComponent<Toggle>("PrivateToggle");  
            SystemToggle = uiGameObject.GetChildComponent<Toggle>("SystemToggle");
            Exit = uiGameObject.GetChildComponent<Button>("HidingBtn");
            //关接按钮
            SendMessageBtn.onClick.AddListener(SendMessage);
            // onValueChanged fires for both on and off. Only a toggle turning on switches the
            // channel, and a toggle turning off is ignored.
            AllToggle.onValueChanged.AddListener((p) => { if (p) SwitchChatChannel(ChatManager.LocalChannel.All);     });
            LocalToggle.onValueChanged.AddListener((p) => { if (p) SwitchChatChannel(ChatManager.LocalChannel.Local);   });
            WorldToggle.onValueChanged.AddListener((p) => { if (p) SwitchChatChannel(ChatManager.LocalChannel.World);   });
            PrivateToggle.onValueChanged.AddListener((p) => { if (p) SwitchChatChannel(ChatManager.LocalChannel.Private); });
            SystemToggle.onValueChanged.AddListener((p) => { if (p) SwitchChatChannel(ChatManager.LocalChannel.System);  });
            Exit.onClick.AddListener(HidingForm);
            //关接委托
            ChatManager.Instance.OnChat = RefreshChatMessageUI;
            ChatManager.Instance.OnPrivateChat = OnPrivateChat;
            ChatManager.Instance.UnPrivateChat = UnPrivateChat;
        }

        private void HidingForm()
        {
            form.SetActive(false);
            AMChuanYinBtn.gameObject.SetActive(false);
            ChatPanelButton.gameObject.SetActive(true);
        }

        /// <summary>
        /// Send and display channel are set to the same value before the rebuild, so the list shows
        /// what the chosen channel displays.
        /// </summary>
        public void SwitchChatChannel(ChatManager.LocalChannel localChannel)
        {
            ChatManager.Instance.SetSendChannel(localChannel);
            ChatManager.Instance.SetDisplayChannel(localChannel);
            RefreshChatMessageUI();
        }

        public void SendMessage()
        {
            // Only null or empty text is rejected. Text made only of spaces is still sent.
            if (string.IsNullOrEmpty(InputField.text))
            {
                return;
            }
            ChatManager.Instance.SendChat(InputField.text);
            InputField.text = "";
        }

        public void RefreshChatMessageUI()
        {
            // Old rows are destroyed and the list is emptied before rebuilding, so repeated
            // refreshes do not pile up duplicate rows.
            foreach (var item in ChatViewContentGos)
                UnityEngine.Object.Destroy(item);
            ChatViewContentGos.Clear();

            // The list is rebuilt entirely from whatever ChatManager returns for the argument 20.
            List<ChatMessage> chatMessages = ChatManager.Instance.GetCurrentChatMessages(20);
            foreach (var chatMessage in chatMessages)
            {
                GameObject timeGo = UnityEngine.Object.Instantiate(TimeSpliceElement,ChatViewContent,false);
                // Time is read as Unix seconds and shown in the device's local time zone. For
                // example, 0 becomes 1970-01-01 00:00 UTC converted to local time.
                timeGo.GetChildComponent<Text>("TimeText").text = DateTimeOffset.FromUnixTimeSeconds(chatMessage.Time).LocalDateTime.ToString();
                timeGo.SetActive(true);

                GameObject chatGo = UnityEngine.Object.Instantiate(ChatContentElement, ChatViewContent, false);
                chatGo.GetChildComponent<Text>("PlayerNameText").text = chatMessage.FromName;
                Text contentText = chatGo.GetChildComponent<Text>("ContentBackText");
                contentText.text = chatMessage.Message;
                // The portrait and its click handler are set only when sender character info
                // exists. Otherwise the template's default image stays and the head does nothing.
                if (chatMessage.FromNCharacterInfo != null)
                {
                    string strIconName = CommonUtiles.GetClassStr(chatMessage.FromNCharacterInfo.Class);
                    // The icon name is the class string followed by a suffix chosen by gender.
                    // Gender.Man selects the first suffix, and any other value selects the second.
                    strIconName += chatMessage.FromNCharacterInfo.Gender == Gender.Man ? "男头像Icon" : "女头像Icon";
                    chatGo.GetChildComponent<Image>("PlayerHeadIconButton").sprite = CommonUtiles.GetSprite(strIconName);
                    // C# 5 and later give each foreach pass its own chatMessage variable, so each
                    // head button opens the menu for its own message.
                    chatGo.GetChildComponent<Button>("PlayerHeadIconButton").onClick.AddListener(() => OnChatCharacterClick(chatMessage));
                }

                RectTransform rectTransform = chatGo.GetComponent<RectTransform>();
                // Row height is 60 plus the text's preferred height, and the width is kept. For
                // example, a preferred height of 40 gives a 100-unit row.
                rectTransform.sizeDelta = new Vector2(rectTransform.rect.width, 60 + contentText.preferredHeight);

                chatGo.SetActive(true);

                // The time row is added before the content row, matching the order in which they
                // were created under ChatViewContent.
                ChatViewContentGos.Add(timeGo);
                ChatViewContentGos.Add(chatGo);
            }
        }

        /// <summary>
        /// Clicking one's own message does nothing. For anyone else, SetShowBtn opens the menu with
        /// a first button, and each SetNextBtn appends another.
        /// </summary>
        private void OnChatCharacterClick(ChatMessage chatMessage)
        {
            if (chatMessage.FromId != User.Instance.userId)
            {
                UIManager.Instance.Show<UISelectButton>().SetShowBtn("私聊", delegate
                {
                    ChatManager.Instance.StartPrivateChat(chatMessage.FromId);
                },ShowBtnType.Task);
                UIManager.Instance.Show<UISelectButton>().SetNextBtn("组队", delegate
                {
                    TeamService.Instance.SendTeamInviteRequest(chatMessage.FromId);
                });
                // This reads FromNCharacterInfo.characterId, so it relies on RefreshChatMessageUI
                // attaching this handler only when that info is set. The friend-request button
                // appears only when no friend entry has the sender's character id.
                NFriendInfo nFriendInfo = FriendManager.Instance.NFriendInfos.Where(e => e.NCharacterInfo.characterId == chatMessage.FromNCharacterInfo.characterId).FirstOrDefault();
                if(nFriendInfo == null)
                {
                    UIManager.Instance.Show<UISelectButton>().SetNextBtn("申请好友", delegate
                    {
                        FriendService.Instance.SendFriendAddRequest(chatMessage.FromId);
                    });
                }
            }
        }

        private void OnPrivateChat()
        {
            // Setting isOn to true fires PrivateToggle's listener, which switches to the private
            // channel and rebuilds the list. When it is already on, that step is skipped.
            if (!PrivateToggle.isOn)
                PrivateToggle.isOn = true;
            if (string.IsNullOrEmpty(ChatManager.Instance.PrivateName))
                InputFieldPlaceholder.text = "聊天目标：无";
            else
                InputFieldPlaceholder.text = "聊天目标：" + ChatManager.Instance.PrivateName;
        }

        private void UnPrivateChat()
        {
            // Leaving private chat blanks the placeholder entirely rather than restoring any
            // earlier text.
            InputFieldPlaceholder.text = "";
        }
    }
}
