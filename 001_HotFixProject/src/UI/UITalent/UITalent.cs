/*
 * Shows equipped talents in a fixed grid of 42 slots and lets the player inspect or act on one.
 * UITalent binds the slots on each Init and listens to TalentManager's refresh event. Each refresh
 * blanks every slot and then fills the first slots in order from equippedTalents. UITalentItem
 * switches a slot between a filled look, with icon and handlers, and an empty look, and its
 * handlers do nothing while the slot is empty.
 */
using HotFix_Project.Manager;
using HotFix_Project.Model;
using HotFix_Project.Services;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace HotFix_Project.UI.UITalent
{
    public class UITalent : Singleton<UITalent>
    {
        public GameObject UIGameObject;
        private List<UITalentItem> uiTalentItems = new List<UITalentItem>();
        public void Init(GameObject uiGameObject)
        {
            UIGameObject = uiGameObject;
            // Clearing first means a repeated Init keeps no slots from an earlier object. Slots
            // are found by the names Talent1 (0) through Talent1 (41).
            uiTalentItems.Clear();
            for (int i = 0;i < 42;i++)
            {
                GameObject obj = MyHelpClass.GetChildGameObject(UIGameObject, string.Format("Talent1 ({0})", i));
                UITalentItem talentItem = new UITalentItem();
                talentItem.Init(obj);
                uiTalentItems.Add(talentItem);
            }

            // Removing the handler before adding it keeps a single subscription however often Init
            // is called.
            TalentManager.Instance.UITalentRefresh-= RefreshUI;
            TalentManager.Instance.UITalentRefresh += RefreshUI;
        }

        public void RefreshUI()
        {
            // Calls made before Init do nothing.
            if (UIGameObject == null) return;
            foreach (var talentItem in uiTalentItems)
                talentItem.ClearItemData();
            if (TalentManager.Instance.equippedTalents.Count == 0) return;
            List<HotFix_Project.Model.Item> equippedTalents = TalentManager.Instance.equippedTalents;
            int index;
            // Talent i goes to slot i, and the slots after the last talent are set empty.
            for (index = 0; index < equippedTalents.Count; index++)
            {
                uiTalentItems[index].SetItemData(equippedTalents[index]);
            }
            for (; index < uiTalentItems.Count; index++)
            {
                uiTalentItems[index].ClearItemData();
            }
        }

    }

    public class UITalentItem
    {
        private GameObject UIGameObject;
        private Image TalentItemBg;
        private Image TalentIcon;
        private EventTriggerListener eventTriggerListener;
        private Item talentItem = null;
        private ItemDefine itemDefine = null;
        public void Init(GameObject uiGameObject)
        {
            UIGameObject = uiGameObject;
            TalentItemBg = this.UIGameObject.GetComponent<Image>();
            TalentIcon = MyHelpClass.GetChildComponent<Image>(UIGameObject, "TalentIcon");
            eventTriggerListener = EventTriggerListener.Get(UIGameObject);
            
        }

        public void SetItemData(Item talentItem)
        {
            this.talentItem = talentItem;
            TalentItemBg.sprite = CommonUtiles.GetSprite("物品框背景");
            itemDefine = Singleton<DataManager>.Instance.ItemDefines[talentItem.ItemDefineId];
            TalentIcon.sprite = CommonUtiles.GetSprite(itemDefine.Icon);
            TalentIcon.gameObject.SetActive(true);

            // The handlers stay attached after ClearItemData; the null check in each one is what
            // turns them off on an empty slot.
            eventTriggerListener.onClick = obj => OnClick();
            eventTriggerListener.onPress = obj => OnPress();
            eventTriggerListener.onRelease = obj => OnRelease();
        }
        public void ClearItemData()
        {
            TalentItemBg.sprite = CommonUtiles.GetSprite("天赋封");
            TalentIcon.gameObject.SetActive(false);

            this.talentItem = null;
        }
        private void OnRelease()
        {
            if (talentItem == null) return;
            UIManager.Instance.Close<UIItemInfo>();
        }

        private void OnPress()
        {
            if (talentItem == null) return;
            // The shown item is fetched from ItemManager by ItemDfid rather than taken from the
            // stored talent.
            Item item = ItemManager.Instance.Items[talentItem.ItemDfid];
            UIManager.Instance.Show<UIItemInfo>().SetItemData(item);
        }

        public void OnClick()
        {
            if (talentItem == null) return;
            // The select button's action calls EquipTalent with this talent's ItemDfid and false.
            UIManager.Instance.Show<UISelectButton>().SetShowBtn("卸下", () => { ItemService.Instance.EquipTalent(talentItem.ItemDfid, false); }, ShowBtnType.Task);
        }
    }

}
