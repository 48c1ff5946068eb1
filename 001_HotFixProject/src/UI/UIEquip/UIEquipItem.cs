/*
 * Represents one equipment slot. Init binds the icon and registers the shared result handler.
 * SetEquipData stores the item, shows its icon and sets click, press and release handlers. Remove
 * hides the icon and nulls the item, which makes every handler return early. Click offers an
 * unequip button, press shows an item info panel, and release closes it.
 */
using HotFix_Project.Manager;
using HotFix_Project.Model;
using HotFix_Project.Services;
using SkillBridge.Message;
using UnityEngine;
using UnityEngine.UI;

namespace HotFix_Project.UI.UIEquip
{
    public class UIEquipItem
    {
        private GameObject UIGameObject;
        private Image ItemIcon;

        /// <summary>
        /// A null value means the slot is empty, and each input handler checks for it.
        /// </summary>
        public Item equipItem;
        public void Init(GameObject uiGameObject)
        {
            UIGameObject = uiGameObject;

            ItemIcon = UIGameObject.GetChildComponent<Image>("ItemIcon");
            // The handler is static, so however many slots are made, and however often, one
            // subscription shows the tip once.
            ItemService.Instance.OnEquipItemResult -= OnEquipItemResult;
            ItemService.Instance.OnEquipItemResult += OnEquipItemResult;
        }

        public void SetEquipData(Item equipItem)
        {
            this.equipItem = equipItem;
            ItemIcon.sprite = CommonUtiles.GetSprite(this.equipItem.ItemDefine.Icon);
            // The handlers are assigned with =, so calling SetEquipData again replaces them rather
            // than stacking them. They remain after Remove but do nothing while equipItem is null.
            EventTriggerListener.Get(UIGameObject).onClick = (go) => OnClick();
            EventTriggerListener.Get(UIGameObject).onPress = (go) => OnPress();
            EventTriggerListener.Get(UIGameObject).onRelease = (go) => OnRelease();

            ItemIcon.gameObject.SetActive(true);

        }

        public void Remove()
        {
            ItemIcon.gameObject.SetActive(false);
            equipItem = null;
        }
        public void OnClick()
        {
            if (equipItem == null) return;

            UIManager.Instance.Show<UISelectButton>().SetShowBtn("卸下", delegate
            {
                // Sends an EquipItem request for this item's ItemDfid with false as the second
                // argument.
                ItemService.Instance.EquipItem(equipItem.ItemDfid, false);
            },ShowBtnType.Task);
        }
        private void OnRelease()
        {
            if (equipItem == null) return;

            UIManager.Instance.Close<UIItemInfo>();
        }
        private void OnPress()
        {
            if (equipItem == null) return;

            // Shows the ItemManager entry for this ItemDfid rather than the stored equipItem
            // object.
            Item item = ItemManager.Instance.Items[equipItem.ItemDfid];
            UIManager.Instance.Show<UIItemInfo>().SetItemData(item);
        }

        public static void OnEquipItemResult(Result result, string msg)
        {
            // Only a successful result shows a tip, which lasts 0.5. Any other result shows
            // nothing here.
            if (result == Result.Success)
                UIManager.Instance.Show<UITips>().SetContent(msg, 0.5f, null);
        }
    }
}
