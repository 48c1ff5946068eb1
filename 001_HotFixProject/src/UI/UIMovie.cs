/*
 * Plays a two-page typewriter text sequence with DOTween. ShowMovie types notice 100, Next types
 * notice 101, Jump finishes the current page at once, and Choice opens the character creation
 * window and closes this one. The step field and the visibility of the buttons track progress:
 * Jump is shown while text is typing, Next after page one and Choice after page two.
 */
using DG.Tweening;
using HotFix_Project.Manager;
using SkillBridge.Message;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
namespace HotFix_Project.UI
{
    class UIMovie: UIWindow
    {
        public GameObject UIGameObject;
        public Text ShowContent;
        public Button JumpBtn;
        public Button NextBtn;
        public Button ChoiceBtn;

        public override void Init(GameObject uiObj)
        {
            if (UIGameObject != null) return;
            UIGameObject = uiObj;
            ShowContent = MyHelpClass.GetChildComponent<Text>(uiObj, "ShowContent");
            JumpBtn = MyHelpClass.GetChildComponent<Button>(uiObj, "JumpBtn");
            NextBtn = MyHelpClass.GetChildComponent<Button>(uiObj, "NextBtn");
            ChoiceBtn = MyHelpClass.GetChildComponent<Button>(uiObj, "ChoiceBtn");
            UIGameObject.SetActive(false);
            JumpBtn.onClick.AddListener(Jump);
            NextBtn.onClick.AddListener(Next);
            ChoiceBtn.onClick.AddListener(Choice);
        }

        private void Choice()
        {
            Singleton<UIManager>.Instance.Show<UICreateCharacter>().RefreshUI();
            Close();
        }

        public void ShowMovie()
        {
            step = 1;
            JumpBtn.gameObject.SetActive(true);
            NextBtn.gameObject.SetActive(false);
            ChoiceBtn.gameObject.SetActive(false);
            ShowContent.text = "";
            // The duration is 0.2 s per character at a linear rate; for example, 50 characters
            // take 10 s.
            ShowContent.DOText(DataManager.Instance.NoticeDefine[100].Content, DataManager.Instance.NoticeDefine[100].Content.Length * 0.2f).SetEase(Ease.Linear).onComplete = () =>
            {
                JumpBtn.gameObject.SetActive(false);
                NextBtn.gameObject.SetActive(true);
            };
            UIGameObject.SetActive(true);
        }

        private void Next()
        {
            NextBtn.gameObject.SetActive(false);
            JumpBtn.gameObject.SetActive(true);
            ShowContent.text = "";
            ShowContent.DOText(DataManager.Instance.NoticeDefine[101].Content, DataManager.Instance.NoticeDefine[101].Content.Length * 0.2f).SetEase(Ease.Linear).onComplete = () =>
            {
                JumpBtn.gameObject.SetActive(false);
                ChoiceBtn.gameObject.SetActive(true);
            };
            step = 2;
        }

        private void Jump()
        {
            if(step==1)
            {
                // An inactive NextBtn means page one is still typing; once it has finished, Jump
                // does nothing.
                if(!NextBtn.gameObject.activeSelf)
                {
                    // DOKill stops the running tween, so its onComplete does not fire. A
                    // zero-length DOText then shows the full text and runs the same button switch.
                    ShowContent.DOKill();
                    ShowContent.text = "";
                    ShowContent.DOText(DataManager.Instance.NoticeDefine[100].Content, 0).onComplete = () =>
                    {
                        NextBtn.gameObject.SetActive(true);
                        JumpBtn.gameObject.SetActive(false);
                    };
                }
            }else if(step==2)
            {
                if (!ChoiceBtn.gameObject.activeSelf)
                {
                    ShowContent.DOKill();
                    ShowContent.text = "";
                    ShowContent.DOText(DataManager.Instance.NoticeDefine[101].Content, 0).onComplete = () =>
                    {
                        JumpBtn.gameObject.SetActive(false);
                        ChoiceBtn.gameObject.SetActive(true);
                    };
                }
            }

        }
        /// <summary>
        /// Step stays 0 until ShowMovie runs, and at 0 Jump does nothing.
        /// </summary>
        private int step = 0;
    }
}
