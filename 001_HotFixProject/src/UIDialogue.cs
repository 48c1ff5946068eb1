/*
 * Drives an NPC dialogue window. Init binds child widgets once, and each DoDialogue call splits
 * its text on newlines, shows the first line and binds the root Button so each click shows the
 * next line. After the last line, SetOptionsAndEndAction replaces that handler with the end
 * action, a plain close, or option buttons. The DailogDefine overload can first play a front-aside
 * passage with its own icon before it switches to the main content. ClearButtons runs at the start
 * of each call so handlers from an earlier dialogue never stack.
 */
using HotFix_Project.Services;
using HotFix_Project.UI;
using SkillBridge.Message;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace HotFix_Project
{
    public class UIDialogue : UIWindow
    {
        public GameObject UIGameObject;
        Text DialogueText;
        Button NextBtn;
        Image NpcIconImage;

        Transform OptionButton1;
        Button btn1;
        Transform OptionButton2;
        Button btn2;
        Text NpcName;
        Button Exit;
        public override void Init(GameObject uiGameObject)
        {
            // Returns early once bound, so repeated calls keep the first widgets and never add a
            // second Exit listener.
            if (UIGameObject != null)
                return;

            UIGameObject = uiGameObject;

            DialogueText = MyHelpClass.GetChildComponent<Text>(UIGameObject, "DialogueText");
            // The root object's own Button is the "next page" control.
            NextBtn = UIGameObject.GetComponent<Button>();

            NpcIconImage = MyHelpClass.GetChildComponent<Image>(UIGameObject, "NpcIconImage");

            OptionButton1 = MyHelpClass.GetChildComponent<Transform>(UIGameObject, "OptionButton1");
            btn1 = MyHelpClass.GetChildComponent<Button>(UIGameObject, "Btn1");

            OptionButton2 = MyHelpClass.GetChildComponent<Transform>(UIGameObject, "OptionButton2");
            btn2 = MyHelpClass.GetChildComponent<Button>(UIGameObject, "Btn2");
            NpcName = MyHelpClass.GetChildComponent<Text>(UIGameObject, "NameText");

            Exit = MyHelpClass.GetChildComponent<Button>(UIGameObject, "ExitBtn");
            Exit.onClick.AddListener(() => Close());
        }
        public void SetDialogueText(string dialogueText)
        {
            DialogueText.text = dialogueText;
        }

        /// <summary>
        /// 需要点击下一步
        /// </summary>
        public void DoDialogue(Sprite npcIcon, string npcName, string dialogText, Action dialogEndAction = null, Action option1Action = null, Action option2Action = null, Action option3Action = null)
        {
            ClearButtons();
            if (string.IsNullOrEmpty(dialogText))
            {
                Close();
                return;
            }
            NpcIconImage.sprite = npcIcon;

            NpcName.text = npcName;

            // Blank lines are dropped, so "a\n\nb" gives two pages. The closure captures index,
            // the count of pages already shown, so every click advances the same counter.
            List<string> DlgContents = dialogText.Split('\n').Where(e => !string.IsNullOrEmpty(e)).ToList();
            int index = 0;
            DialogueText.text = DlgContents[index++];

            // A one-page dialogue never binds the page handler and goes straight to its options.
            if (index == DlgContents.Count)
            {
                SetOptionsAndEndAction(dialogEndAction, option1Action, option2Action, option3Action);
                return;
            }


            NextBtn.onClick.AddListener(() =>
            {
                if (index == DlgContents.Count)
                {
                    SetOptionsAndEndAction(dialogEndAction, option1Action, option2Action, option3Action);
                }
                else
                    DialogueText.text = DlgContents[index++];
            });
        }

        public void DoDialogue(Sprite npcIcon, DailogDefine dailogDefine, Action dialogEndAction = null, Action option1Action = null, Action option2Action = null, Action option3Action = null)
        {
            ClearButtons();
            List<string> DlgContents=null;
            bool IsFrontAsideIng = false;
            if (dailogDefine.IsFrontAside)
            {

                // With IsFrontAside set, the aside's icon and content come first and
                // IsFrontAsideIng marks that phase. npcIcon and Content take over once the aside
                // pages run out.
                NpcIconImage.sprite = CommonUtiles.GetSprite(dailogDefine.FrontAsideIcon);
                DlgContents = dailogDefine.FrontAsideContent.Split('\n').Where(e => !string.IsNullOrEmpty(e)).ToList();
                IsFrontAsideIng = true;
            }
            else
            {
                NpcIconImage.sprite = npcIcon;
                DlgContents = dailogDefine.Content.Split('\n').Where(e => !string.IsNullOrEmpty(e)).ToList();
            }
            int index = 0;
            DialogueText.text = DlgContents[index++];
            // A one-page aside is replaced in this same call by the first page of Content.
            if (index == DlgContents.Count)
            {
                if (IsFrontAsideIng)
                {
                    NpcIconImage.sprite = npcIcon;
                    index = 0;
                    DlgContents = dailogDefine.Content.Split('\n').Where(e => !string.IsNullOrEmpty(e)).ToList();
                    DialogueText.text = DlgContents[index++];
                    IsFrontAsideIng = false;
                }
                else
                {
                    SetOptionsAndEndAction(dialogEndAction, option1Action, option2Action, option3Action);
                    return;
                }
            }


            NextBtn.onClick.AddListener(() =>
            {
                // Does the same two-phase step on each click: the end of the aside restarts index
                // at 0 on Content, and the end of Content hands over to SetOptionsAndEndAction.
                if (index == DlgContents.Count)
                {
                    if (IsFrontAsideIng)
                    {
                        NpcIconImage.sprite = npcIcon;
                        index = 0;
                        DlgContents = dailogDefine.Content.Split('\n').Where(e => !string.IsNullOrEmpty(e)).ToList();
                        DialogueText.text = DlgContents[index++];
                        IsFrontAsideIng = false;
                    }
                    else
                        SetOptionsAndEndAction(dialogEndAction, option1Action, option2Action, option3Action);

                }
                else
                    DialogueText.text = DlgContents[index++];
            });
        }

        void ClearButtons()
        {
            // RemoveAllListeners clears only listeners added in code, not those set in the
            // Inspector.
            NextBtn.onClick.RemoveAllListeners();

            btn1.onClick.RemoveAllListeners();
            OptionButton1.gameObject.SetActive(false);
            btn1.gameObject.SetActive(false);

            btn2.onClick.RemoveAllListeners();
            OptionButton2.gameObject.SetActive(false);
            btn2.gameObject.SetActive(false);
        }

        /// <summary>
        /// Order of precedence: an end action makes the next click close the window and then invoke
        /// that action. With no end action and no options, the click just closes. With options, the
        /// next-click control is left unbound and btn1 or btn2 is shown for the player to choose.
        /// </summary>
        void SetOptionsAndEndAction(Action dialogEndAction, Action option1Action = null, Action option2Action = null, Action option3Action = null)
        {
            // Clearing first removes the page handler that called this method, so later clicks
            // stop stepping through pages.
            ClearButtons();

            if (dialogEndAction != null)
            {
                NextBtn.onClick.AddListener(() =>
                {
                    Close();
                    dialogEndAction.Invoke();
                });
            }
            else if (option1Action == null && option2Action == null)
            {
                NextBtn.onClick.AddListener(() => { Close(); });
            }

            if (option1Action != null)
            {
                btn1.onClick.AddListener(() =>
                {
                    Close();
                    option1Action.Invoke();
                    OptionButton1.gameObject.SetActive(true);
                });

                btn1.gameObject.SetActive(true);

            }
            if (option2Action != null)
            {
                btn2.onClick.AddListener(() =>
                {
                    Close();
                    option2Action.Invoke();
                    OptionButton2.gameObject.SetActive(true);
                });
                btn2.gameObject.SetActive(true);
            }
        }

    }
}
