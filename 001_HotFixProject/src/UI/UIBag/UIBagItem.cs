/*
 * Represents one bag slot. Init finds the slot's child images and count text and hides the icon,
 * count and selection frame. When SetItemData is handed a different BagItem, it looks up the
 * item's define and Item, sets the icon, count and quality frame, and binds click, press and
 * release handlers. ClearItemData hides the widgets and forgets the item. A click builds a
 * UISelectButton menu whose buttons depend on the item type and always ends with a discard button.
 * Holding down shows UIItemInfo until release.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using SkillBridge.Message;
using DG.Tweening;
using System.Linq;
using HotFix_Project.Manager;
using HotFix_Project.Model;
using HotFix_Project.Services;

namespace HotFix_Project.UI.UIBag
{
    public class UIBagItem
    {
        /// <summary>
        /// 装备的格子
        /// </summary>

        private GameObject UIGameObject;//物体本身

        private Image ItemQualityIcon;
        private Text NumberText;
        private Image ItemIcon;
        private Image SelectedIcon;//选框

        /// <summary>
        /// 物品
        /// </summary>
        BagItem bagItem;

        ItemDefine itemDefine;

        /// <summary>
        /// Its alpha is tweened from 0 to 1 each time data is set.
        /// </summary>
        CanvasGroup canvasGroup;


        EventTriggerListener eventTriggerListener;


        /// <summary>
        /// Must run before SetItemData, which uses the fields set here.
        /// </summary>
        public void Init(GameObject uiGameObject)
        {
            this.UIGameObject = uiGameObject;
            ItemQualityIcon = MyHelpClass.GetChildComponent<Image>(UIGameObject, "ItemQualityIcon");//物品边框颜色
            NumberText = MyHelpClass.GetChildComponent<Text>(UIGameObject, "NumberText");
            ItemIcon = MyHelpClass.GetChildComponent<Image>(UIGameObject, "ItemIcon");
            SelectedIcon = MyHelpClass.GetChildComponent<Image>(UIGameObject, "SelectedIcon");

            canvasGroup = UIGameObject.GetComponent<CanvasGroup>();


            eventTriggerListener = EventTriggerListener.Get(UIGameObject);
            
            UIGameObject.AddComponent<EventTriggerListener>();

            NumberText.gameObject.SetActive(false);
            ItemIcon.gameObject.SetActive(false);
            SelectedIcon.gameObject.SetActive(false);
            // The clone starts inactive because UIBag hides the template before cloning it, so the
            // slot is turned on here.
            this.UIGameObject.SetActive(true);
        }


        public void SetItemData(BagItem bagItem)
        {
            // The fade restarts from 0 on every call, including a count-only update, and lasts 0.3
            // seconds.
            DG.Tweening.DOTween.To((v) =>
            {
                canvasGroup.alpha = v;

            }, 0f, 1, 0.3f);
            // This is reference equality. The same BagItem only gets its count refreshed; the
            // icon, quality frame and handlers from the earlier call are kept.
            if (this.bagItem == bagItem)
            {
                this.NumberText.text = bagItem.Count.ToString();
            }
            else
            {
                this.bagItem = bagItem;
                // Indexes the define table directly, so the item's define id must exist in
                // DataManager.
                this.itemDefine = Singleton<DataManager>.Instance.ItemDefines[bagItem.ItemDefineId];
                this.NumberText.text = bagItem.Count.ToString();
                // The icon is replaced when no sprite is set yet or its name differs from the
                // define's icon.
                if (this.ItemIcon.sprite == null || this.ItemIcon.sprite.name != itemDefine.Icon)
                    this.ItemIcon.sprite = CommonUtiles.GetSprite(itemDefine.Icon);

                // The bag item's ItemDfid must be present in ItemManager.Items.
                Item item = ItemManager.Instance.Items[this.bagItem.ItemDfid];
                string itemQualityStr = "";
                // Quality comes from the item's own metadata when it has any, otherwise from its
                // define, so items of one define can show different frames.
                if (item.NItemMetadata != null)
                {
                    itemQualityStr = CommonUtiles.GetItemQualityName(item.NItemMetadata.ItemQuality);
                }
                else
                {
                    itemQualityStr = CommonUtiles.GetItemQualityName(item.ItemDefine.Quality);
                }
                ItemQualityIcon.sprite = CommonUtiles.GetSprite("背包_" + itemQualityStr);




                // Handlers are reassigned only when the slot takes a new BagItem. Each one
                // delegates to this slot's methods, which read the fields at event time.
                eventTriggerListener.onClick = (GameObject obj) =>
                {
                    OnClick();
                };

                eventTriggerListener.onPress = (GameObject obj) =>
                {
                    OnPress();
                };

                eventTriggerListener.interval = 0.1f;
                eventTriggerListener.onRelease = (GameObject obj) =>
                {
                    OnRelease();
                };


                NumberText.gameObject.SetActive(true);
                ItemIcon.gameObject.SetActive(true);
                ItemQualityIcon.gameObject.SetActive(true);
            }
        }


        public void ClearItemData()
        {
            NumberText.gameObject.SetActive(false);
            ItemIcon.gameObject.SetActive(false);
            SelectedIcon.gameObject.SetActive(false);
            ItemQualityIcon.gameObject.SetActive(false);
            // Clearing the reference makes OnClick, OnPress and OnRelease return early, and makes
            // the next SetItemData run its full setup.
            bagItem = null;
        }

        /// <summary>
        /// 点击处理
        /// </summary>
        public void OnClick()
        {
            if (this.bagItem == null)
                return;

            UISelectButton uiSelectButton = null;
            // Looks up the Item by ItemDfid, while the menu itself is chosen from the itemDefine
            // stored by SetItemData.
            Item item = ItemManager.Instance.Items[bagItem.ItemDfid];
            // Pill and any type without a case here add no buttons, so they only get the discard
            // button added at the end.
            switch (itemDefine.Type)
            {
                case ItemType.Pill://丹药
                    break;
                case ItemType.Equip:
                    // Starts from the define's level, before the affix reduction below.
                    int equipLevel = item.ItemDefine.Level;
                    if (item.NItemMetadata != null && item.NItemMetadata.Affixs != null)
                    {
                        // The PG affix lowers the level needed to equip; for example a level 10
                        // item with an affix number of 3 needs level 7, and the result never drops
                        // below 1.
                        var levelAffix = item.NItemMetadata.Affixs.Where(e => e.Id == (int)Enum.AffixType.PG).FirstOrDefault();
                        if (levelAffix != null)
                            equipLevel -= (int)levelAffix.Number;
                    }
                    if (equipLevel <= 1)
                        equipLevel = 1;
                    uiSelectButton = UIManager.Instance.Show<UISelectButton>();
                    uiSelectButton.SetShowBtn("装备", () =>
                    {

                        // The level is checked when the button is pressed, comparing the
                        // character's level at that moment with the affix-adjusted equipLevel
                        // captured above.
                        if (User.Instance.currentNCharacterInfo.Level >= equipLevel)
                        {
                            ItemService.Instance.EquipItem(bagItem.ItemDfid, true);
                        }
                        else
                        {
                            UIManager.Instance.Show<UITips>().SetContent("境界不足");
                        }

                    }, ShowBtnType.Task);
                    uiSelectButton.SetNextBtn("分解", () =>
                    {
                        var itemIds = new System.Collections.Generic.List<string>();
                        itemIds.Add(bagItem.ItemDfid);
                        // Decomposes only this item, wrapping its id in a one-element list.
                        ItemService.Instance.SendItemEquipDecomposeRequest(itemIds);
                    });
                    uiSelectButton.SetNextBtn("一键分解", () =>
                    {
                        UIManager.Instance.Show<UIFenJie>();
                    });
                    break;
                case ItemType.Drug:
                case ItemType.Material:
                case ItemType.Book://技能书、
                    // Drugs, materials and books get a use button only when their define allows
                    // use. The action taken on press is chosen by SecondType.
                    if (itemDefine.CanUse)
                    {
                        uiSelectButton = UIManager.Instance.Show<UISelectButton>();
                        uiSelectButton.SetShowBtn("使用", () =>
                        {
                            // Uses the define's level with no affix reduction, unlike equipping.
                            if (User.Instance.currentNCharacterInfo.Level < itemDefine.Level)
                            {
                                UIManager.Instance.Show<UITips>().SetContent("无法使用，境界不足");
                            }
                            else
                                switch (itemDefine.SecondType)
                                {
                                    // Only this case passes a success callback, which shows a tip;
                                    // the other UseItem calls pass null.
                                    case ItemSecondType.UnKnown:
                                        ItemService.Instance.UseItem(bagItem.ItemDfid, () =>
                                        {
                                            UIManager.Instance.Show<UITips>().SetContent("使用成功");
                                        });
                                        break;
                                    case ItemSecondType.Hat://心法
                                        ItemService.Instance.EquipTalent(bagItem.ItemDfid, true);
                                        break;
                                    // Clothe, and any SecondType without a case, does nothing once
                                    // the level check passes.
                                    case ItemSecondType.Clothe:
                                        break;
                                    case ItemSecondType.UnLock_Skill:
                                        ItemService.Instance.UseItem(bagItem.ItemDfid, null);
                                        break;
                                    case ItemSecondType.Make_Pill:
                                        ItemService.Instance.UseItem(bagItem.ItemDfid, null);
                                        break;
                                    // These types switch UIPacksack to its DuanZaoFormTog tab and
                                    // refresh it, instead of calling the item service.
                                    case ItemSecondType.Colour://染色
                                    case ItemSecondType.Cei:
                                    case ItemSecondType.Luo:
                                    case ItemSecondType.Wei:
                                    case ItemSecondType.Fan:
                                    case ItemSecondType.Wu:
                                    case ItemSecondType.Yu:
                                    case ItemSecondType.Hai:
                                    case ItemSecondType.Make_Equip:
                                    case ItemSecondType.Make_FuMo:
                                    case ItemSecondType.Make_ZiDong:
                                        UIManager.Instance.GetUI<UIPacksack>().DuanZaoFormTog.isOn = true;
                                        UIManager.Instance.GetUI<UIPacksack>().RefreshUIData();
                                        break;
                                    case ItemSecondType.ChuanSong:
                                        UIManager.Instance.Show<UIChuanSong>().RefreshUI(bagItem.ItemDfid);
                                        break;
                                }

                        }, ShowBtnType.Task);
                    }



                    // A compound button opens the menu when none exists yet; otherwise it is added
                    // after the use button.
                    if (itemDefine.IsCompound)
                    {
                        if (uiSelectButton == null)
                        {
                            uiSelectButton = UIManager.Instance.Show<UISelectButton>();
                            uiSelectButton.SetShowBtn("合成", () => ItemService.Instance.ItemCompound(bagItem.ItemDfid), ShowBtnType.Task);
                        }
                        else
                        {
                            uiSelectButton.SetNextBtn("合成", () => ItemService.Instance.ItemCompound(bagItem.ItemDfid));
                        }
                    }
                    break;
            }



            // Every click on a filled slot ends with a discard button, opening the menu first if
            // no case above did.
            if (uiSelectButton != null)
            {
                // Discards the slot's whole stack, reading bagItem when the button is pressed
                // rather than when the menu was built.
                uiSelectButton.SetNextBtn("丢弃", () => ItemService.Instance.SendItemDiscardRequest(bagItem.ItemDfid, bagItem.Count));
            }
            else
            {
                uiSelectButton = UIManager.Instance.Show<UISelectButton>();
                uiSelectButton.SetShowBtn("丢弃", () => ItemService.Instance.SendItemDiscardRequest(bagItem.ItemDfid, bagItem.Count), ShowBtnType.Task);
            }
        }

        /// <summary>
        /// Press and release work as a pair: press opens UIItemInfo for the item and release closes
        /// it.
        /// </summary>
        public void OnPress()
        {
            if (bagItem == null)
                return;

            var item = ItemManager.Instance.Items[bagItem.ItemDfid];
            UIManager.Instance.Show<UIItemInfo>().SetItemData(item);
        }

        public void OnRelease()
        {
            if (bagItem == null)
                return;
            UIManager.Instance.Close<UIItemInfo>();
        }
    }
}
