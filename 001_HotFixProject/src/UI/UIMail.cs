/*
 * Runs a mail window. Init finds child widgets by name, wires the buttons to email action requests
 * and subscribes RefreshUI to the mail manager's update event; OnDestroy removes that
 * subscription. RefreshUI rebuilds up to 20 list rows from the manager's mail dictionary. Clicking
 * a row calls OnItemSelected, which fills the right panel, rebuilds the attachment icons, sets
 * which buttons can be pressed and asks to mark unread mail as read. The buttons only send
 * requests, and the window redraws when OnEMailUpdate fires.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using HotFix_Project.Manager;
using HotFix_Project.Model;
using HotFix_Project.Services;
using SkillBridge.Message;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
namespace HotFix_Project.UI
{
    public class UIMail : UIWindow
    {
        public GameObject UIGameObject;
        public Button ExitBtn;
        public Button GetAwardAllBtn;
        public Button DeleteAllBtn;
        public GameObject AllMailScrollViewContent;
        public GameObject MailListItemPrefab;
        public GameObject RightPanel;
        public Text TitleText;
        public Text ContentText;
        public GameObject AwardItemContent;
        public GameObject AwardItemPrefab;
        public Button GetMailAwardBtn;
        public Button DeleteMailBtn;
        public List<UIMailListItem> UIMailListItems = new List<UIMailListItem>();
        public List<UIMailAwardItem> UIMailAwardItems = new List<UIMailAwardItem>();

        public NEmailInfo SelectedNEmailInfo;
        public override void Init(GameObject uiObj)
        {
            // Init returns early once UIGameObject is set, so calling it again does not add a
            // second set of button listeners.
            if (UIGameObject != null) return;
            UIGameObject = uiObj;
            ExitBtn = MyHelpClass.GetChildComponent<Button>(UIGameObject, "ExitBtn");
            ExitBtn.onClick.AddListener(() => this.Close());
            GetAwardAllBtn = MyHelpClass.GetChildComponent<Button>(UIGameObject, "GetAwardAllBtn");
            GetAwardAllBtn.onClick.AddListener(GetAllEmailAward);
            DeleteAllBtn = MyHelpClass.GetChildComponent<Button>(UIGameObject, "DeleteAllBtn");
            DeleteAllBtn.onClick.AddListener(DeleteAllEmail);
            GameObject AllMailScrollView = MyHelpClass.GetChildGameObject(UIGameObject, "AllMailScrollView");
            AllMailScrollViewContent = MyHelpClass.GetChildGameObject(AllMailScrollView, "AllMailScrollViewContent");
            MailListItemPrefab = MyHelpClass.GetChildGameObject(AllMailScrollView, "MailListItemPrefab");
            // The templates are hidden so that only their clones show; the item constructors turn
            // each clone on.
            MailListItemPrefab.SetActive(false);
            RightPanel = MyHelpClass.GetChildGameObject(UIGameObject, "RightPanel");
            TitleText = MyHelpClass.GetChildComponent<Text>(RightPanel, "TitleText");
            ContentText = MyHelpClass.GetChildComponent<Text>(RightPanel, "ContentText");
            GameObject AllAwardItem = MyHelpClass.GetChildGameObject(UIGameObject, "AllAwardItem");
            AwardItemContent = MyHelpClass.GetChildGameObject(AllAwardItem, "AwardItemContent");
            // The award template is looked up under RightPanel, but its clones are placed under
            // AwardItemContent, which is found under AllAwardItem.
            AwardItemPrefab = MyHelpClass.GetChildGameObject(RightPanel, "AwardItemPrefab");
            AwardItemPrefab.SetActive(false);
            GetMailAwardBtn = MyHelpClass.GetChildComponent<Button>(RightPanel, "GetMailAwardBtn");
            GetMailAwardBtn.onClick.AddListener(GetSelectedEMailAward);
            DeleteMailBtn = MyHelpClass.GetChildComponent<Button>(RightPanel, "DeleteMailBtn");
            DeleteMailBtn.onClick.AddListener(DeleteSelectedEMail);
            // Removing before adding leaves exactly one RefreshUI handler from this instance, even
            // if this code runs again.
            EMailManager.Instance.OnEMailUpdate -= RefreshUI;
            EMailManager.Instance.OnEMailUpdate += RefreshUI;
        }

        public override void OnDestroy()
        {
            EMailManager.Instance.OnEMailUpdate -= RefreshUI;
        }
        #region 事件处理

        private void DeleteAllEmail()
        {
            EmailService.Instance.SendEmailActionRequest(EmailAction.DeleteAll);
        }
        private void GetAllEmailAward()
        {
            EmailService.Instance.SendEmailActionRequest(EmailAction.GetAttachment);
        }
        void DeleteSelectedEMail()
        {
            // With no mail selected, no request is sent.
            if (SelectedNEmailInfo == null) return;
            EmailService.Instance.SendEmailActionRequest(EmailAction.Delete,SelectedNEmailInfo.EmailDfid);
        }
        void GetSelectedEMailAward()
        {
            if (SelectedNEmailInfo == null) return;
            EmailService.Instance.SendEmailActionRequest(EmailAction.Gain, SelectedNEmailInfo.EmailDfid);
        }
        #endregion
        public void RefreshUI()
        {
            // While the window object is inactive the list is not rebuilt, so it redraws only on
            // an update that arrives while it is shown.
            if (!UIGameObject.activeSelf) return;
            // The old row GameObjects are destroyed before the list is emptied; otherwise the old
            // clones would pile up under the scroll content.
            foreach (var item in UIMailListItems)
                item.Clear();
            UIMailListItems.Clear();
            // The default state is both bulk buttons off and the detail panel hidden; an empty
            // mailbox returns in that state.
            GetAwardAllBtn.interactable = false;
            DeleteAllBtn.interactable = false;
            RightPanel.SetActive(false);
            if (EMailManager.Instance.EMails.Count == 0) return;
            GetAwardAllBtn.interactable = true;
            DeleteAllBtn.interactable = true;
            // Take(20) caps the list at 20 rows in the order the dictionary enumerates its values;
            // for example, 35 mails give 20 rows.
            foreach (var kv in EMailManager.Instance.EMails.Values.Take(20))
            {
                GameObject go = UnityEngine.Object.Instantiate(MailListItemPrefab, AllMailScrollViewContent.transform, false);
                UIMailListItem item = new UIMailListItem(go, this);
                item.SetItemData(kv);
                UIMailListItems.Add(item);
            }
            // The selection is looked up again by EmailDfid. If the mail still exists, the fresh
            // object replaces it and the panel is redrawn, which shows RightPanel again after the
            // hide above; if it is gone, the selection is cleared and the panel stays hidden.
            if(SelectedNEmailInfo!=null)
            {
                if(EMailManager.Instance.EMails.ContainsKey(SelectedNEmailInfo.EmailDfid))
                {
                    SelectedNEmailInfo = EMailManager.Instance.EMails[SelectedNEmailInfo.EmailDfid];
                    // If the refreshed mail is still NotReadedAndNotGained, this call sends the
                    // Read request again.
                    OnItemSelected(SelectedNEmailInfo);
                }
                else
                {
                    SelectedNEmailInfo = null;
                }
            }
        }

        public void OnItemSelected(NEmailInfo nEmailInfo)
        {
            SelectedNEmailInfo = nEmailInfo;
            // An empty or null title shows a placeholder instead of a blank label.
            if(string.IsNullOrEmpty(SelectedNEmailInfo.Title)) TitleText.text = $"标题:(无标题)";
            else TitleText.text = $"标题:{SelectedNEmailInfo.Title}";
            if (string.IsNullOrEmpty(SelectedNEmailInfo.Content.Description)) ContentText.text = $"内容:(无内容)";
            else ContentText.text = $"内容:{SelectedNEmailInfo.Content.Description}";

            // The previous mail's award icons are destroyed before the new ones are built.
            foreach(var item in UIMailAwardItems) 
                item.Clear();
            UIMailAwardItems.Clear();
            // A null or empty attachment list leaves no icons, and the button choice below depends
            // on that count.
            if(SelectedNEmailInfo.Content.EmailItemInfos!=null&&SelectedNEmailInfo.Content.EmailItemInfos.Count>0)
            {
                foreach (var kv in SelectedNEmailInfo.Content.EmailItemInfos)
                {
                    GameObject go = UnityEngine.Object.Instantiate(AwardItemPrefab, AwardItemContent.transform, false);
                    UIMailAwardItem item = new UIMailAwardItem(go, this);
                    item.SetItemData(kv);
                    UIMailAwardItems.Add(item);
                }
            }
            //如果有附件且未领取 =>允许领取附件
            //如果未读=>读邮件
            if(SelectedNEmailInfo.EmailStatus==EmailStatus.ReadedAndNotGained)
            {
                // Mail that is read but not yet gained and has icons can be claimed but not
                // deleted here. With no icons, claiming is off and deleting is allowed.
                if(UIMailAwardItems.Count>0)
                {
                    GetAwardAllBtn.interactable = true;
                    GetMailAwardBtn.interactable = true;
                    DeleteMailBtn.interactable=false;
                }
                else
                {
                    GetMailAwardBtn.interactable = false;
                    DeleteMailBtn.interactable = true;
                }
            }
            else
            {
                // Every other status disables claiming and allows deleting.
                GetMailAwardBtn.interactable = false;
                DeleteMailBtn.interactable = true;
            }

            // Only unread, unclaimed mail triggers a Read request; for example, a Readed mail
            // sends nothing.
            if(SelectedNEmailInfo.EmailStatus == EmailStatus.NotReadedAndNotGained)
            {
                EmailService.Instance.SendEmailActionRequest(EmailAction.Read,SelectedNEmailInfo.EmailDfid);
            }
            RightPanel.SetActive(true);
        }
    }




    /// <summary>
    /// Holds one attachment icon. Holding it down opens the item info window for that item, and
    /// releasing closes it.
    /// </summary>
    public class UIMailAwardItem
    {
        public GameObject UIGameObject;
        public UIMail UIMail;
        public NEmailItemInfo NEmailItemInfo;

        private Image ItemIcon;
        private Text AwardCount;
        public UIMailAwardItem(GameObject obj,UIMail uIMail)
        {
            UIGameObject = obj;
            UIMail = uIMail;
            // Press and release handlers are set on the listener attached to this clone.
            UIGameObject.AddComponent<EventTriggerListener>();
            EventTriggerListener.Get(UIGameObject).onPress = ((GameObject p) => OnPress());
            EventTriggerListener.Get(UIGameObject).onRelease = ((GameObject p) => OnRelease());
            ItemIcon = MyHelpClass.GetChildComponent<Image>(UIGameObject, "ItemIcon");
            AwardCount= MyHelpClass.GetChildComponent<Text>(UIGameObject, "AwardCount");
            UIGameObject.SetActive(true);
        }

        public void SetItemData(NEmailItemInfo nEmailItemInfo)
        {
            NEmailItemInfo = nEmailItemInfo;
            // The attachment fields are copied into an NItemInfo so that Item can resolve the item
            // definition that supplies the icon.
            NItemInfo nItemInfo = new NItemInfo() { Count = nEmailItemInfo.Count, itemDefineId = nEmailItemInfo.ItemDefineId,nItemMetadata=nEmailItemInfo.nItemMetadata};
            Item item = new Item(nItemInfo);
            ItemIcon.sprite = CommonUtiles.GetSprite(item.ItemDefine.Icon);
            AwardCount.text = NEmailItemInfo.Count.ToString();
        }
        public void Clear()
        {
            UnityEngine.Object.Destroy(UIGameObject);
        }
        public void OnPress()
        {
            // The Item is rebuilt on each press from the stored attachment, so SetItemData must
            // have run first.
            NItemInfo nItemInfo = new NItemInfo() { Count = NEmailItemInfo.Count, itemDefineId = NEmailItemInfo.ItemDefineId, nItemMetadata = NEmailItemInfo.nItemMetadata };
            Item item = new Item(nItemInfo);
            Singleton<UIManager>.Instance.Show<UIItemInfo>().SetItemData(item);
        }
        public void OnRelease()
        {
            Singleton<UIManager>.Instance.Close<UIItemInfo>();
        }
    }

    /// <summary>
    /// One mail row shows the title vertically and a read marker; a click hands its mail to the
    /// owning window's OnItemSelected.
    /// </summary>
    public class UIMailListItem
    {
        public GameObject UIGameObject;
        public UIMail UIMail;
        public NEmailInfo NEmailInfo;

        private Button ItemButton;
        private Text MailTitleText;
        private Image ReadedImage;
        public UIMailListItem(GameObject obj,UIMail uIMail)
        {
            UIGameObject = obj;
            UIMail = uIMail;
            ItemButton = UIGameObject.GetComponent<Button>();
            ItemButton.onClick.AddListener(OnClick);
            MailTitleText = MyHelpClass.GetChildComponent<Text>(UIGameObject, "MailTitleText");
            ReadedImage = MyHelpClass.GetChildComponent<Image>(UIGameObject, "ReadedImage");
            UIGameObject.SetActive(true);
        }

        public void SetItemData(NEmailInfo nEmailInfo)
        {
            NEmailInfo = nEmailInfo;
            MailTitleText.text = GetSpliteStr(NEmailInfo.Title);
            // The read marker shows for Readed and ReadedAndNotGained; any other status hides it.
            if (nEmailInfo.EmailStatus == EmailStatus.ReadedAndNotGained || nEmailInfo.EmailStatus == EmailStatus.Readed)
                ReadedImage.gameObject.SetActive(true);
            else
                ReadedImage.gameObject.SetActive(false);
        }

        public void Clear()
        {
            UnityEngine.Object.Destroy(UIGameObject);
        }

        #region 事件处理

        public void OnClick()
        {
            UIMail.OnItemSelected(NEmailInfo);
        }
        #endregion
        /// <summary>
        /// Puts a newline between each pair of characters so the title reads top to bottom. For
        /// example, "Hi" becomes "H\ni"; null or empty input gives an empty string.
        /// </summary>
        private string GetSpliteStr(string btnName)
        {
            if (string.IsNullOrEmpty(btnName)) return string.Empty;
            StringBuilder sb = new StringBuilder();
            char[] ch = btnName.ToCharArray();
            for (int i = 0; i < ch.Length; i++)
            {
                sb.Append(ch[i]);
                if (!(i == ch.Length - 1)){
                    sb.Append("\n");
                }
            }
            return sb.ToString();
        }
    }
}
