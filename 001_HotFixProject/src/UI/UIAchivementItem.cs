/*
 * Binds one achievement record to a row of widgets found by child name, showing its name,
 * description, award points and progress, and choosing between a status label and a claim button.
 * Init must run before SetItemData, since SetItemData writes to the widgets Init looks up. The
 * button click sends a finish request for the bound achievement's define ID through
 * AchivementService.
 */
using HotFix_Project.Manager;
using HotFix_Project.Model;
using HotFix_Project.Services;
using UnityEngine;
using UnityEngine.UI;

namespace HotFix_Project.UI
{
    public class UIAchivementItem
    {
        public GameObject UIGameObject;
        public Text TitleText;
        public Text AchivementDescriptionText;
        public Slider JinDuSlider;
        public Text JinDuText;
        public Text AchivementPointText;
        public Text AchivementStatusText;

        public Button CompleteAchivementButton;



        public HotFix_Project.Model.Achivement Achivement;

        public void Init(GameObject uiGameObject)
        {
            // Guards against rebinding: a second Init returns early, so the click listener is
            // never added twice.
            if (UIGameObject != null) return;
            this.UIGameObject = uiGameObject;

            TitleText = MyHelpClass.GetChildComponent<Text>(UIGameObject, "TiltleText");
            AchivementDescriptionText = MyHelpClass.GetChildComponent<Text>(UIGameObject, "AchivementDescriptionText");
            JinDuSlider = MyHelpClass.GetChildComponent<Slider>(UIGameObject, "JinDuSlider");
            JinDuText = MyHelpClass.GetChildComponent<Text>(UIGameObject, "JinDuText");
            AchivementPointText = MyHelpClass.GetChildComponent<Text>(UIGameObject, "AchivementPointText");
            CompleteAchivementButton = MyHelpClass.GetChildComponent<Button>(UIGameObject, "CompleteAchivementButton");
            AchivementStatusText = MyHelpClass.GetChildComponent<Text>(UIGameObject, "AchivementStatusText");
            CompleteAchivementButton.onClick.AddListener(OnCompleteAchivementButtonClick);
            UIGameObject.SetActive(true);
        }

        public void SetItemData(Achivement achivement)
        {


            this.Achivement = achivement;
            TitleText.text = achivement.Define.Name;

            AchivementDescriptionText.text = achivement.Define.Description;
            AchivementPointText.text = achivement.Define.AwardPoint.ToString();
            // The progress ratio is the server count over the define's target, cast to float first
            // so 3 of 10 gives 0.3 rather than integer 0.
            JinDuSlider.value = (float)achivement.NAchivementInfo.AchivementTargetNumber / achivement.Define.TargetNumber;
            JinDuText.text = string.Format("{0}/{1}",achivement.NAchivementInfo.AchivementTargetNumber,achivement.Define.TargetNumber);

            // Statuses other than Finished and Unfinished leave the button and label visibility as
            // they were.
            if (achivement.NAchivementInfo.AchivementStatus == SkillBridge.Message.AchivementStatus.Finished)
            {
                AchivementStatusText.text = "已完成";
                CompleteAchivementButton.gameObject.SetActive(false);
                AchivementStatusText.gameObject.SetActive(true);
            }
            else if (achivement.NAchivementInfo.AchivementStatus == SkillBridge.Message.AchivementStatus.Unfinished)
            {
                // An unfinished achievement offers the claim button only once its count reaches
                // the target, e.g. 10 of 10; below that the status label shows instead.
                if (achivement.NAchivementInfo.AchivementTargetNumber < achivement.Define.TargetNumber)
                {
                    CompleteAchivementButton.gameObject.SetActive(false);
                    AchivementStatusText.gameObject.SetActive(true);
                }
                else
                {
                    CompleteAchivementButton.gameObject.SetActive(true);
                    AchivementStatusText.gameObject.SetActive(false);
                }
            }
            
        }

        public void Clear()
        {
            
            Achivement = null;
            // Destroys the row's GameObject; clearing Achivement first turns any later click into
            // a no-op.
            UnityEngine.Object.Destroy(UIGameObject);
        }

        public void OnCompleteAchivementButtonClick()
        {
            // No request is sent before SetItemData has bound a record or after Clear.
            if (Achivement == null) return;
            AchivementService.Instance.SendFinishAchivementRequest(Achivement.NAchivementInfo.AchivementDfid);
        }


    }
}
