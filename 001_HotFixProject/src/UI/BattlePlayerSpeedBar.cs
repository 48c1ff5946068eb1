/*
 * Wraps one marker on the battle window's progress track. Init binds the marker's Scrollbar, its
 * hero icon and the me-indicator, and the other methods only set the bar value or toggle
 * visibility. BattlePlayer owns each marker, writes its value on every Update and hides it while
 * the slot is empty or dead.
 */
using HotFix_Project.Model;
using UnityEngine;
using UnityEngine.UI;

namespace HotFix_Project.UI
{
    public class BattlePlayerSpeedBar
    {
        public GameObject UIGameObject;
        public Scrollbar scrollbar;
        /// <summary>
        /// 角色头像
        /// </summary>
        public Image playerIcon;
        /// <summary>
        /// 显示是我的
        /// </summary>
        public Image ImageShowMe;
        public void Init(GameObject form)
        {
            // Only the first Init binds, and later calls keep the first form.
            if (UIGameObject != null)
                return;
            UIGameObject = form;
            scrollbar = UIGameObject.GetComponent<Scrollbar>();
            playerIcon = MyHelpClass.GetChildComponent<Image>(UIGameObject, "HandleHeroIcon");
            ImageShowMe = MyHelpClass.GetChildComponent<Image>(UIGameObject, "ImageShowMe");
            UIGameObject.SetActive(true);
        }

        public void SetScrollBarValue(float value)
        {
            scrollbar.value = value;

        }

        public void HiddenImageShowMe()
        {
            ImageShowMe.gameObject.SetActive(false);
        }
        public void ShowImageShowMe()
        {
            ImageShowMe.gameObject.SetActive(true);
        }

        public void Hidden()
        {
            UIGameObject.SetActive(false);
        }

        public void Show()
        {
            UIGameObject.SetActive(true);
        }

    }
}
