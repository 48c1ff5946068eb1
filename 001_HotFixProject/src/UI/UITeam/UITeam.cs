/*
 * Shows the current team as a list of member rows and lets the player act on a member. UITeam
 * binds its template and container once and subscribes to TeamManager's refresh event. On each
 * refresh it destroys all rows and rebuilds one per member from the user's nTeamInfo, or hides the
 * whole panel when there is no team. Each UITeamItem binds its widgets, marks the leader and, on
 * click, offers a button that sends a team leave request for that member.
 */
using HotFix_Project.Manager;
using HotFix_Project.Services;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace HotFix_Project.UI.UITeam
{
    public class UITeam : Singleton<UITeam>
    {
        public GameObject form;
        private List<UITeamItem> UITeamItems = new List<UITeamItem>();
        private Transform TeamContent;
        
        private GameObject TeamItemPrefab;
        public void Init(GameObject form)
        {
            // The guard makes Init run once per instance, which also keeps the refresh
            // subscription single.
            if (this.form != null) return;
            this.form = form;
            TeamItemPrefab = MyHelpClass.GetChildComponent<Transform>(this.form, "TeamMemberPrefab").gameObject;
            TeamContent = MyHelpClass.GetChildComponent<Transform>(this.form, "TeamContent");
            TeamManager.Instance.RefreshTeamUI += RefreshTeamUI;
            TeamItemPrefab.SetActive(false);
            this.form.SetActive(false);
        }
        public void RefreshTeamUI()
        {
            // Clear destroys each row's GameObject, so rows are rebuilt on every refresh rather
            // than reused.
            foreach(var item in UITeamItems)
                item.Clear();
            UITeamItems.Clear();
            if (Singleton<Model.User>.Instance.nTeamInfo == null)
            {
                form.SetActive(false);
            }
            else
            {
                form.SetActive(true);
                foreach (var item in Singleton<Model.User>.Instance.nTeamInfo.Members)
                {
                    GameObject member = GameObject.Instantiate(TeamItemPrefab, TeamContent, false);
                    UITeamItem itemUI = new UITeamItem();
                    itemUI.Init(member);
                    // The leader icon shows only for the member whose characterId equals
                    // LeaderCharacterId.
                    itemUI.SetItemData(item.characterId == Singleton<Model.User>.Instance.nTeamInfo.LeaderCharacterId, item);
                    UITeamItems.Add(itemUI);           
                }
            }
        }

    }

    public class UITeamItem
    {
        public GameObject form;
        private Button button;
        private Image HeadImageBg;
        private Image HeadImage;
        private Image LeaderIconImg;
        private Text NameText;
        private Text LvText;
        private Text ClassText;
        private SkillBridge.Message.NCharacterInfo memberInfo;
        public void Init(GameObject form)
        {
            if (this.form != null) return;
            this.form = form;
            button = form.GetComponent<Button>();
            button.onClick.AddListener(OnClick);
            HeadImageBg = MyHelpClass.GetChildComponent<Image>(this.form, "HeadImageBg");
            HeadImage = MyHelpClass.GetChildComponent<Image>(this.form, "HeadImage");
            LeaderIconImg = MyHelpClass.GetChildComponent<Image>(this.form, "LeaderIconImg");
            NameText = MyHelpClass.GetChildComponent<Text>(this.form, "NameText");
            LvText = MyHelpClass.GetChildComponent<Text>(this.form, "LevelText");
            ClassText = MyHelpClass.GetChildComponent<Text>(this.form, "ClassText");
        }
        private void OnClick()
        {           
            // The label differs between the user's own row and other members' rows. Both cases
            // call SendTeamLeaveRequest with the team Id and this row's characterId, read at the
            // moment of the click.
            string showBtn = memberInfo.characterId == Singleton<Model.User>.Instance.currentNCharacterInfo.characterId ? "离队" : "踢出队伍";
            Singleton<UI.UIManager>.Instance.Show<UISelectButton>().SetShowBtn(showBtn, 
            ()=> { Singleton<TeamService>.Instance.SendTeamLeaveRequest(Singleton<Model.User>.Instance.nTeamInfo.Id, memberInfo.characterId); }
            , ShowBtnType.Bag);
        }
        public void SetItemData(bool isLeader, SkillBridge.Message.NCharacterInfo memberInfo)
        {
            this.memberInfo = memberInfo;
            LeaderIconImg.gameObject.SetActive(isLeader);
            NameText.text = this.memberInfo.Name;
            LvText.text = string.Format("Lv.{0}", this.memberInfo.Level);
            ClassText.text = CommonUtiles.GetClassStr(this.memberInfo.Class);
            string headImageName = CommonUtiles.GetHeadImageName(this.memberInfo.Class, this.memberInfo.Gender);
            // An empty head image name leaves the template's sprite in place.
            if (!string.IsNullOrEmpty(headImageName))
            {
                HeadImage.sprite = CommonUtiles.GetSprite(headImageName);
            }
            form.SetActive(true);
        }
        public void Clear()
        {
            // After Clear the row's object is gone, so this instance is not used again.
            memberInfo = null;
            GameObject.Destroy(form);
        }
    }
}
