/*
 * Represents one entry in a list of things on the current map: an NPC, a gatherable item, a
 * monster or an altar. After Init, one of SetNpc, SetItem, SetMonster or SetAltar stores the
 * matching define, sets the icon and name, and adds the matching click listener. Each click
 * handler opens UISelectButton with a first button from SetShowBtn and more from SetNextBtn. Their
 * delegates call the battle, item or task services. Clear destroys the entry's object and removes
 * its listeners.
 */
using HotFix_Project.Manager;
using HotFix_Project.Services;
using SkillBridge.Message;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace HotFix_Project.UI.UIMainFormDown
{
    public class UIMainFormDownItem
    {
        private GameObject UIGameObject;

        private Image ItemIcon;

        private Text ContentName;

        private NpcDefine NpcDefine;

        private ItemDefine ItemDefine;

        private AltarDenfine AltarDenfine;

        private NMapMonsterInfo NMapMonsterInfo;

        private Button Button;

        private GameObject TipsIcon;

        /// <summary>
        /// Init shows the entry and hides TipsIcon by default. SetNpc is the only setter that can
        /// turn TipsIcon on.
        /// </summary>
        public void Init(GameObject uiGameObject)
        {
            UIGameObject = uiGameObject;
            ItemIcon = UIGameObject.GetComponent<Image>();
            ContentName = UIGameObject.GetChildComponent<Text>("ContentName");

            Button = UIGameObject.GetComponent<Button>();
            TipsIcon = UIGameObject.GetChildGameObject("TipsIcon");
            TipsIcon.SetActive(false);
            UIGameObject.SetActive(true);
        }

        /// <summary>
        /// Clear before Init does nothing. Only NpcDefine and ItemDefine are reset, and the other
        /// define fields keep their values.
        /// </summary>
        public void Clear()
        {
            if (UIGameObject == null) return;
            UnityEngine.Object.Destroy(UIGameObject);
            Button.onClick.RemoveAllListeners();
            NpcDefine = null;
            ItemDefine = null;
        }

        /// <summary>
        /// TipsIcon is shown when TaskManager reports either a dialog task or a deal task for this
        /// NPC.
        /// </summary>
        public void SetNpc(NpcDefine npcDefine)
        {
            NpcDefine = npcDefine;
            ItemIcon.sprite = CommonUtiles.GetSprite(npcDefine.Icon);
            ContentName.text = npcDefine.Name;
            // AddListener adds to any earlier listener, so calling a setter twice on one entry
            // makes a click run both handlers.
            Button.onClick.AddListener(ButtonClickNpc);

            TipsIcon.SetActive(false);
            if (TaskManager.Instance.GetNpcDialogTask(NpcDefine.ID) != null || TaskManager.Instance.GetNpcDealTask(NpcDefine.ID) != null)
            {
                TipsIcon.SetActive(true);
            }
        }

        public void SetItem(ItemDefine itemDefine)
        {
            ItemDefine = itemDefine;
            ItemIcon.sprite = CommonUtiles.GetSprite(itemDefine.Icon);
            ContentName.text = itemDefine.Name;
            Button.onClick.AddListener(ButtonClickItem);
        }

        internal void SetMonster(NMapMonsterInfo nMapMonsterInfo)
        {
            // A monster's icon and name come from the NpcDefine looked up by NpcDefineId. That
            // lookup also fills the NpcDefine field.
            NpcDefine = DataManager.Instance.NpcDefine[nMapMonsterInfo.NpcDefineId];
            NMapMonsterInfo = nMapMonsterInfo;
            ItemIcon.sprite = CommonUtiles.GetSprite(NpcDefine.Icon);
            ContentName.text = NpcDefine.Name;

            // The name colour follows strength: Slat is white, Strong is (0,1,1), Boss is
            // (139/255,0,1) and SpecialBoss is (1,0,165/255). Any other value leaves the
            // template's colour.
            if (nMapMonsterInfo.MonsterStrengthType == MonsterStrengthType.MonsterStrengthTypeSlat)
                ContentName.color = Color.white;
            else if (nMapMonsterInfo.MonsterStrengthType == MonsterStrengthType.MonsterStrengthTypeStrong)
                ContentName.color = new Color(0, 1, 1);
            else if (nMapMonsterInfo.MonsterStrengthType == MonsterStrengthType.MonsterStrengthTypeBoss)
                ContentName.color = new Color(139 / 255f, 0, 1);
            else if (nMapMonsterInfo.MonsterStrengthType == MonsterStrengthType.MonsterStrengthTypeSpecialBoss)
                ContentName.color = new Color(1, 0, 165 / 255f);
            Button.onClick.AddListener(ButtonClickMonster);
        }

        public void SetAltar(AltarDenfine altarDenfine)
        {
            AltarDenfine = altarDenfine;
            ItemIcon.sprite = CommonUtiles.GetSprite(altarDenfine.Icon);
            ContentName.text = altarDenfine.Name;
            Button.onClick.AddListener(ButtonClickAltar);
        }

        private void ButtonClickNpc()
        {
            Sprite npcIcon = CommonUtiles.GetSprite(NpcDefine.Icon);
            // A score-shop NPC opens UIAlienTransfer directly and gets no menu.
            if (NpcDefine != null && NpcDefine.NpcType == NpcType.NpcTypeScoreShop)
            {
                UIManager.Instance.Show<UIAlienTransfer>().RefreshUI();
            }
            else
            {
                // The menu always has the first three buttons. Task and give buttons are appended
                // only when TaskManager has such a task for this NPC.
                UISelectButton uISelectButton = UIManager.Instance.Show<UISelectButton>();

                uISelectButton.SetShowBtn("闲聊", delegate
                {
                    UIManager.Instance.Show<UIDialogue>().DoDialogue(npcIcon, NpcDefine.Name, NpcDefine.Dialog, null, null, null, null);
                }, ShowBtnType.Task);
                UIManager.Instance.Show<UISelectButton>().SetNextBtn("查看", delegate
                {
                    // The viewer receives a NMapMonsterInfo that carries only NpcDefineId.
                    UIManager.Instance.Show<UIEnemyInfo>().SetEnemyData(new NMapMonsterInfo() { NpcDefineId = NpcDefine.ID});
                });
                uISelectButton.SetNextBtn("切磋", delegate
                {
                    // SendBattleCreateRequest takes three ids, and callers here fill exactly one
                    // of them, passing -1 for the other two.
                    BattleService.Instance.SendBattleCreateRequest(NpcDefine.ID, -1, -1);
                });
                if (TaskManager.Instance.GetNpcDialogTask(NpcDefine.ID) != null)
                {
                    // The task is looked up when the menu is built and captured, so the button
                    // acts on that task even if TaskManager changes before the click.
                    NewTaskDenfine newTaskDenfine = TaskManager.Instance.GetNpcDialogTask(NpcDefine.ID);
                    uISelectButton.SetNextBtn("任务", delegate
                    {
                        string dialogContent = DataManager.Instance.NewDailogAndTaskContentDefine[newTaskDenfine.SubmitTaskDialogID].SubmitTaskDialogContent;
                        UIManager.Instance.Show<UIDialogue>().DoDialogue(npcIcon, NpcDefine.Name, dialogContent, delegate
                        {
                            NTaskInfo taskInfo = TaskManager.Instance.GetNTaskInfoByDefineId(newTaskDenfine.ID);
                            // GetNTaskInfoByDefineId must return a task, otherwise taskInfo.TaskDfid
                            // throws.
                            TaskService.Instance.SendTaskTalkNpc(taskInfo.TaskDfid, NpcDefine.ID);
                        }, null, null, null);
                    });
                }
                if(TaskManager.Instance.GetNpcDealTask(NpcDefine.ID) != null)
                {
                    NewTaskDenfine newTaskDenfine = TaskManager.Instance.GetNpcDealTask(NpcDefine.ID);
                    uISelectButton.SetNextBtn("给予", delegate
                    {
                        UIManager.Instance.Show<UIDeal>().SetTaskData(newTaskDenfine);
                    });
                }
            }
        }
        private void ButtonClickItem()

        {
            Sprite itemIcon = CommonUtiles.GetSprite(ItemDefine.Icon);
            // The icon and name are read before the menu is built, and the callbacks capture them.
            string itemName = ItemDefine.Name;
            UIManager.Instance.Show<UISelectButton>().SetShowBtn("采集", delegate
            {
                // The request uses the current map and block. Its callback refreshes the block so
                // the gathered item's entry is rebuilt, then shows a tip naming the item.
                ItemService.Instance.SendMapItemGatherRequest(MapManager.Instance.GetCurrentMapId(),MapManager.Instance.GetCurrentMapBlockId(),ItemDefine.ID,delegate
                { 
                    MapManager.Instance.RefreshCurrentBlock();
                    UIManager.Instance.Show<UITips>().SetContent("获取了" + itemName, 1.2f, null);
                });
            }, ShowBtnType.Task);
            UIManager.Instance.Show<UISelectButton>().SetNextBtn("查看", delegate
            {
                UIManager.Instance.Show<UIDialogue>().DoDialogue(itemIcon, ItemDefine.Name, ItemDefine.Description, null, null, null, null);
            });
        }
        public void ButtonClickMonster()

        {
            UIManager.Instance.Show<UISelectButton>().SetShowBtn("查看", delegate
            {
                UIManager.Instance.Show<UIEnemyInfo>().SetEnemyData(NMapMonsterInfo);
            }, ShowBtnType.Task);
            UIManager.Instance.Show<UISelectButton>().SetNextBtn("战斗", delegate
            {
                NpcDefine monsterNpcDefine = null;
                // When NpcDefineId maps to an NpcTypeMonster define, the battle is requested by
                // that define id. When the id is missing or has another type, the battle is
                // requested by MonsterId in the second argument.
                if(DataManager.Instance.NpcDefine.TryGetValue(NMapMonsterInfo.NpcDefineId,out monsterNpcDefine))
                {
                    if(monsterNpcDefine.NpcType == NpcType.NpcTypeMonster)
                    {
                        BattleService.Instance.SendBattleCreateRequest(NMapMonsterInfo.NpcDefineId,-1,-1);
                        // CurrentBattleNpc is set on both paths, and it always stores NpcDefineId,
                        // even when the battle was requested by MonsterId.
                        MapManager.Instance.CurrentBattleNpc = NMapMonsterInfo.NpcDefineId;
                        return;
                    }
                }
                BattleService.Instance.SendBattleCreateRequest(-1,NMapMonsterInfo.MonsterId, -1);
                MapManager.Instance.CurrentBattleNpc = NMapMonsterInfo.NpcDefineId;
            });
        }

        private void ButtonClickAltar()

        {
            UIManager.Instance.Show<UISelectButton>().SetShowBtn("挑战祭坛", delegate
            {
                BattleService.Instance.SendBattleCreateRequest(-1, -1, AltarDenfine.ID);
                // The altar id is recorded in MapManager right after the battle request.
                MapManager.Instance.CurrentMapAltarId = AltarDenfine.ID;
            },ShowBtnType.Task);
        }
    }
}
