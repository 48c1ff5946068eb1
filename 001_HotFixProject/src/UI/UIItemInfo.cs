/*
 * Shows a tooltip-style panel with an item's icon, level, quality, description and up to six affix
 * lines, placed beside the mouse. Init binds the widgets once and closes the panel on any click on
 * it. SetItemData fills every field from an Item, chooses between talisman (FuZhou) and ordinary
 * item layouts, then calls Move to place the panel before showing it. Move converts the mouse
 * position into canvas space and clamps the panel inside the screen.
 */
using HotFix_Project.Manager;
using HotFix_Project.Model;
using SkillBridge.Message;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace HotFix_Project.UI
{
    public class UIItemInfo : UIWindow
    {
        public GameObject UIGameObject;
        public GameObject ContentGameObject;
        public Image ItemIconBg;
        public Image ItemIcon;
        public Text ItemNameText;
        public Text ItemLvText;
        public Text ItemQualityText;
        public Text FuZhouItemWuXingText;
        public Text FuZhouItemEXPText;
        public Text ItemDescriptionText;
        /// <summary>
        /// Six affix text slots; each slot's parent object is what gets shown or hidden.
        /// </summary>
        public List<Text> AffixInfoItemTextPros = new List<Text>();

        public override void Init(GameObject uiObj)
        {
            // Returning early means a second Init call leaves the existing bindings and click
            // handler unchanged.
            if (UIGameObject != null)
                return;

            UIGameObject = uiObj;

            EventTriggerListener.Get(UIGameObject).onClick = (go) =>
            {
                Close();
            };

            ContentGameObject = UIGameObject.GetChildComponent<Image>("Content").gameObject;
            ItemIconBg = UIGameObject.GetChildComponent<Image>("ItemIconBg");
            ItemIcon = UIGameObject.GetChildComponent<Image>("ItemIcon");
            ItemNameText = UIGameObject.GetChildComponent<Text>("ItemNameText");
            ItemLvText = UIGameObject.GetChildComponent<Text>("ItemLvText");
            ItemQualityText = UIGameObject.GetChildComponent<Text>("ItemQualityText");
            FuZhouItemWuXingText = UIGameObject.GetChildComponent<Text>("FuZhouItemWuXingText");
            FuZhouItemEXPText = UIGameObject.GetChildComponent<Text>("FuZhouItemEXPText");
            ItemDescriptionText = UIGameObject.GetChildComponent<Text>("ItemDescriptionText");

            // Binds AffixInfoItemText0 to AffixInfoItemText5, giving six slots.
            for (int i = 0; i <= 5; i++)
            {
                Text text= UIGameObject.GetChildComponent<Text>(string.Format("AffixInfoItemText{0}",i));
                AffixInfoItemTextPros.Add(text);
            }


            UIGameObject.SetActive(false);
        }


   

        public override void OnDestroy()
        {
            // Unhooks Move from Main.OnFixedUpdate when the window is destroyed.
            Main.OnFixedUpdate -= Move;
        }


        public void SetItemData(Item item)
        {
            ItemIcon.sprite = CommonUtiles.GetSprite(item.ItemDefine.Icon);

            // 境界或者等级
            if (!string.IsNullOrEmpty(item.ItemDefine.LevelName))
                ItemLvText.text = "境界：" +item.ItemDefine.LevelName;
            else
                ItemLvText.text = string.Format("等级：{0}", item.ItemDefine.Level);

            // 品质
            if (item.NItemMetadata != null && item.NItemMetadata.ItemQuality != ItemQuality.None)
            {
                ItemNameText.text = RichText.GetColorText(CommonUtiles.GetItemQualityColor(item.NItemMetadata.ItemQuality), item.ItemDefine.Name);
                ItemQualityText.text = "品质:" + RichText.GetColorText(CommonUtiles.GetItemQualityColor(item.NItemMetadata.ItemQuality), CommonUtiles.GetItemQualityName(item.NItemMetadata.ItemQuality));
            }
            else
            {
                ItemNameText.text = RichText.GetColorText(CommonUtiles.GetItemQualityColor(item.ItemDefine.Quality), item.ItemDefine.Name);
                ItemQualityText.text = "品质:" +RichText.GetColorText(CommonUtiles.GetItemQualityColor(item.ItemDefine.Quality), CommonUtiles.GetItemQualityName(item.ItemDefine.Quality));
            }

            // 符咒物品特殊显示
            if (item.ItemDefine.SecondType == ItemSecondType.FuZhou)
            {
                // 五行
                FuZhouItemWuXingText.text = "五行：" + CommonUtiles.GetFuZhouTypeWuXingName(item.FuZhouDefine.FuZhouType);

                //符咒等级
                int Lv = item.NItemMetadata.ItemFuZhouMetadata.Level;
                ItemLvText.text = string.Format("等级：{0}", Lv);

                //符咒经验
                ExpDefine expDefine = CommonUtiles.GetFuZhouLevelExpDefine(item.FuZhouDefine, Lv);
                long exp = item.NItemMetadata.ItemFuZhouMetadata.Exp;
                // Shows current exp over the exp in the ExpDefine for this talisman's level, e.g.
                // 120/500.
                FuZhouItemEXPText.text = string.Format("经验：{0}/{1}", exp, expDefine.Exp);

                //符咒描述
                ItemDescriptionText.text = CommonUtiles.GetFuZhouDescription(item.FuZhouDefine, Lv);
            }
            else// 普通物品
            {
                FuZhouItemWuXingText.text ="";
                FuZhouItemEXPText.text ="";
                ItemDescriptionText.text = item.ItemDefine.Description;
            }

            // 词条
            foreach (var affixText in AffixInfoItemTextPros)  affixText.transform.parent.gameObject.SetActive(false);             
            // All slots are hidden first, so slots left over from a previously shown item stay
            // hidden.
            if (item.NItemMetadata?.Affixs?.Count() > 0)
            {
                for (int i = 0; i < item.NItemMetadata.Affixs.Count(); i++)
                {
                    NAffixMetadata affix = item.NItemMetadata.Affixs[i];
                    AffixDefine affixDefine = Singleton<DataManager>.Instance.AffixDefines[affix.Id];
                    string affixLine = string.Format("{0}·{1} {2}", affixDefine.AffixLevel, affixDefine.Name, affixDefine.Description);
                    // Percent affixes put the number in front of each "%" in the line, so a
                    // description "Attack +%" with number 5 becomes "Attack +5%". Other types
                    // append the number at the end.
                    if (affixDefine.Type == (int)AffixType.Percent)
                        affixLine = affixLine.Replace("%", affix.Number.ToString() + "%");
                    else affixLine += affix.Number.ToString();
                    AffixInfoItemTextPros[i].text = affixLine;
                    AffixInfoItemTextPros[i].transform.parent.gameObject.SetActive(true);
                }
            }

            // Placing the panel before activating it means it first appears next to the cursor.
            Move();
            UIGameObject.SetActive(true);
        }

        /// <summary>
        /// Positions the panel beside the mouse, flipping to the other side of the cursor depending
        /// on which half of the canvas it is in.
        /// </summary>
        public void Move()
        {
            if (UIGameObject == null) return;

            Canvas canvas = GameObject.Find("Canvas").GetComponent<Canvas>();
            Camera cam= canvas.GetComponent<Camera>();
            RectTransform canvasRect = canvas.transform as RectTransform;

            // 将屏幕坐标转成相对位置
            Vector2 localPos = Vector2.zero;
            // Only screen-space canvases are handled; any other render mode logs a message and
            // leaves the panel where it is.
            if (RenderMode.ScreenSpaceCamera == canvas.renderMode)
                RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRect, Input.mousePosition, canvas.worldCamera, out localPos);
            else if (canvas.renderMode== RenderMode.ScreenSpaceOverlay)
                RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRect, Input.mousePosition, cam, out localPos);
            else
            {
                Debug.Log("请选择正确的相机模式!");
                return;
            }

            //加入偏移
            RectTransform selfRT = UIGameObject.transform as RectTransform;
            // If the cursor is right of the canvas center, the panel is placed to its left, 50
            // units away. For example, x=200 with width 300 gives -150; otherwise the panel sits
            // 50 units to the right.
            if (localPos.x > 0)
            {
                localPos.x = localPos.x - selfRT.rect.width- 50;
            }
            else
            {
                localPos.x = localPos.x + 50;
            }
            //加入屏幕位置限制
            if (localPos.x < -(Screen.width / 2))
            {
                localPos.x = -(Screen.width / 2);
            }
            else if (localPos.x + selfRT.rect.width > Screen.width / 2)
            {
                localPos.x = Screen.width / 2-  selfRT.rect.width;
            }
            if (localPos.y < -(Screen.height / 2))
            {
                localPos.y = -(Screen.height / 2);
            }
            else if (localPos.y + selfRT.rect.height > Screen.height / 2)
            {
                localPos.y = Screen.height /2 - selfRT.rect.height;
            }
            //赋值位置
            selfRT.anchoredPosition = localPos;
        }
    }
}
