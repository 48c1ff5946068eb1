/*
 * Drives the character-creation window. Init binds the child widgets once. It wires the arrow
 * buttons to step the selected class around a fixed ring of five classes, and it makes both gender
 * toggles redraw the portrait. RefreshUI builds every sprite key from the current class and
 * gender. The create button checks the name locally and passes name, gender and class to
 * UserService. The result returns through an event that Init subscribes and OnDestroy releases. On
 * success the window refreshes the character-select window and closes itself.
 */
using SkillBridge.Message;
using System;
using UnityEngine;
using UnityEngine.UI;
using HotFix_Project.Services;

namespace HotFix_Project.UI
{
    public class UICreateCharacter : UIWindow
    {
        //UI
        public GameObject UIGameObject;
        public Image CharacterBigBg;
        public Image ClassName;
        public Image ClassDescription;
        public Button LeftBtn;
        public Button RightBtn;
        public Toggle ManToggle;
        public Toggle GirlToggle;
        public InputField NameInputField;
        public Button CreateCharacterButton;

        //当前显示的角色类型
        private CharacterClass characterClass;

        public override void Init(GameObject uiObj)
        {
            // Binding happens only once. Later calls with another object return early and keep the
            // first bindings, so no listener is ever added twice.
            if (UIGameObject != null) return;
            UIGameObject = uiObj;
            CharacterBigBg = MyHelpClass.GetChildComponent<Image>(UIGameObject, "CharacterBigBg");
            ClassName = MyHelpClass.GetChildComponent<Image>(UIGameObject, "ClassName");
            ClassDescription = MyHelpClass.GetChildComponent<Image>(UIGameObject, "ClassDescription");
            LeftBtn = MyHelpClass.GetChildComponent<Button>(UIGameObject, "LeftBtn");
            LeftBtn.onClick.AddListener(() =>
            {
                // The left button steps backwards through the ring Engineering, God, Saiman,
                // Gargon, Peri and back to Engineering. For example, from the default God it moves
                // to Saiman. A class not named in the switch stays unchanged but still triggers a
                // redraw.
                switch (characterClass)
                {
                    case CharacterClass.Peri:
                        characterClass = CharacterClass.Engineering;
                        break;
                    case CharacterClass.Gargon:
                        characterClass = CharacterClass.Peri;
                        break;
                    case CharacterClass.Saiman:
                        characterClass = CharacterClass.Gargon;
                        break;
                    case CharacterClass.God:
                        characterClass = CharacterClass.Saiman;
                        break;
                    case CharacterClass.Engineering:
                        characterClass = CharacterClass.God;
                        break;
                }
                RefreshUI();
            });
            RightBtn = MyHelpClass.GetChildComponent<Button>(UIGameObject, "RightBtn");
            RightBtn.onClick.AddListener(() =>
            {
                // The right button uses the exact reverse of the left button's order, so each
                // press of one undoes a press of the other. From Engineering it wraps around to
                // Peri.
                switch (characterClass)
                {
                    case CharacterClass.Peri:
                        characterClass = CharacterClass.Gargon;
                        break;
                    case CharacterClass.Gargon:
                        characterClass = CharacterClass.Saiman;
                        break;
                    case CharacterClass.Saiman:
                        characterClass = CharacterClass.God;
                        break;
                    case CharacterClass.God:
                        characterClass = CharacterClass.Engineering;
                        break;
                    case CharacterClass.Engineering:
                        characterClass = CharacterClass.Peri;
                        break;
                }
                RefreshUI();
            });
            ManToggle = MyHelpClass.GetChildComponent<Toggle>(UIGameObject, "ManToggle");
            // This fires on changes to both on and off. RefreshUI only reads GirlToggle's current
            // state, so repeated calls give the same sprites.
            ManToggle.onValueChanged.AddListener((bool isOn) =>
            {
                RefreshUI();
            });
            GirlToggle = MyHelpClass.GetChildComponent<Toggle>(UIGameObject, "GirlToggle");
            GirlToggle.onValueChanged.AddListener((bool isOn) =>
            {
                RefreshUI();
            });
            NameInputField = MyHelpClass.GetChildComponent<InputField>(UIGameObject, "NameInputField");
            CreateCharacterButton = MyHelpClass.GetChildComponent<Button>(UIGameObject, "CreateCharacterButton");
            CreateCharacterButton.onClick.AddListener(OnCreateButtonClick);
            //创建角色时获取的默认角色为天才少年
            characterClass = CharacterClass.God;
            // This must stay paired with the removal in OnDestroy, so the singleton service does
            // not keep calling a destroyed window.
            Singleton<UserService>.Instance.OnUserCreateCharacterResult += OnUserCreateCharacterResult;
        }

        public override void OnDestroy()
        {
            Singleton<UserService>.Instance.OnUserCreateCharacterResult -= OnUserCreateCharacterResult;
        }

        //刷新UI
        public void RefreshUI()
        {
            // All three sprite keys start from the class string cls. The name uses cls, the
            // description uses cls+"诗", and the big portrait uses cls+"女" or cls+"男". Gender is
            // read from GirlToggle alone, so the man portrait is used whenever GirlToggle is off.
            string cls = CommonUtiles.GetClassStr(characterClass);
            ClassName.sprite = CommonUtiles.GetSprite(cls);
            ClassDescription.sprite = CommonUtiles.GetSprite(cls+"诗");
            string missionImageStr = cls;
            if (GirlToggle.isOn)
                missionImageStr += "女";
            else
                missionImageStr += "男";
            CharacterBigBg.sprite = CommonUtiles.GetSprite(missionImageStr);
        }

        private void OnCreateButtonClick()
        {
            // A name made only of spaces counts as empty. It shows a 1.2-second tip instead of
            // sending a request, and the same trimmed text is what gets sent otherwise.
            if (string.IsNullOrEmpty(NameInputField.text.Trim()))
            {
                Singleton<UIManager>.Instance.Show<UITips>().SetContent("请输入名字",1.2f);
            }
            else
            {
                // Gender is Man only when ManToggle is on, otherwise Woman. The outcome is handled
                // in OnUserCreateCharacterResult through the event subscribed in Init, not
                // returned from this call.
                Singleton<UserService>.Instance.UserCreateCharacter
                (
                    NameInputField.text.Trim(),
                    ManToggle.isOn?Gender.Man:Gender.Woman,
                    characterClass
                );
            }
        }

        private void OnUserCreateCharacterResult(Result result, string msg)
        {
            // A failure with an empty message shows nothing, and any result other than Failed or
            // Success is ignored.
            if (result == Result.Failed && !string.IsNullOrEmpty(msg))
            {
                Singleton<UIManager>.Instance.Show<UITips>().SetContent(msg,1.2f);
            }
            else if (result == Result.Success)
            {
                Singleton<UIManager>.Instance.Show<UITips>().SetContent("转生成功", 1.2f);
                // The character-select window is refreshed before Close, so it can list the newly
                // created character.
                Singleton<UIManager>.Instance.GetUI<UICharacterSelect>().RefreshUI();
                Close();
            }
        }
    }
}
