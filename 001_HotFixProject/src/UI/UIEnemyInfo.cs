/*
 * Shows a read-only stat card for a map monster. Init binds the text fields and the close handlers
 * on the mask and exit button, then leaves the window hidden. SetEnemyData fills every field from
 * the NPC definition the monster points to and then shows the window. Each stat is rounded to a
 * whole number with midpoints away from zero, and the rate stats carry a percent sign.
 */
using SkillBridge.Message;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace HotFix_Project.UI
{
    public class UIEnemyInfo : UIWindow
    {
        public GameObject UIGameObject;
        public Image NpcIcon;//图标
        public Text NpcName;
        public Text Level;
        public Text SM;//生命
        public Text ZQ;//真气
        public Text GJ;//攻击
        public Text BJL;//暴击率
        public Text DBL;//躲避率
        public Text MZL;//命中率
        public Text Speed;//行动速率
        public Text WXKX;//五行抗性
        public Text ZZSSJM;//最终伤害减免

        public override void Init(GameObject uiObj)
        {
            // Only the first Init binds. The window is hidden at the end, so it only appears once
            // SetEnemyData has filled it.
            if (UIGameObject != null) return;
            UIGameObject = uiObj;
            // Clicking either the background mask or the exit button closes the window.
            EventTriggerListener.Get(MyHelpClass.GetChildGameObject(uiObj, "Mask")).onClick = delegate (GameObject obj) { Close(); };
            MyHelpClass.GetChildComponent<Button>(uiObj, "ExitBtn").onClick.AddListener(() => { Close(); });

            NpcIcon = MyHelpClass.GetChildComponent<Image>(uiObj,"NpcIcon");
            NpcName=MyHelpClass.GetChildComponent<Text>(uiObj,"NpcName");
            Level = MyHelpClass.GetChildComponent<Text>(uiObj,"Level");
            SM = MyHelpClass.GetChildComponent<Text>(uiObj,"SM");
            ZQ= MyHelpClass.GetChildComponent<Text>(uiObj,"ZQ");
            GJ = MyHelpClass.GetChildComponent<Text>(uiObj, "GJ");
            BJL= MyHelpClass.GetChildComponent<Text>(uiObj,"BJL");
            DBL=MyHelpClass.GetChildComponent<Text>(uiObj,"DBL");
            MZL=MyHelpClass.GetChildComponent<Text>(uiObj,"MZL");
            Speed=MyHelpClass.GetChildComponent<Text>(uiObj,"Speed");
            WXKX=MyHelpClass.GetChildComponent<Text>(uiObj,"WXKX");
            ZZSSJM=MyHelpClass.GetChildComponent<Text>(uiObj,"ZZSSJM");
            UIGameObject.SetActive(false);
        }

        /// <summary>
        /// 设置UI信息
        /// </summary>
        /// <param name="nMapMonsterInfo"></param>
        public void SetEnemyData(NMapMonsterInfo nMapMonsterInfo)
        {
            // The NPC definition is indexed by the monster's NpcDefineId, and every displayed
            // value comes from it rather than from the monster info itself.
            var npcDefine = Singleton<DataManager>.Instance.NpcDefine[nMapMonsterInfo.NpcDefineId];

            //给出的值都默认认为是精英级别的属性
            nMapMonsterInfo.MonsterStrengthType = MonsterStrengthType.Elite;

            // CommonDefines entry 1007 holds a comma list of floats. It is parsed with the
            // invariant culture so a decimal point reads the same on any system locale, and empty
            // entries are dropped.
            var commonDefines = Singleton<DataManager>.Instance.CommonDefines[1007].OtherFormats.Split(',').Where(e => !string.IsNullOrEmpty(e)).Select(e => float.Parse(e, System.Globalization.CultureInfo.InvariantCulture)).ToList();
            //怪物强度类型为精英的时候加成情况
            float strengthTypeValue = commonDefines[(int)nMapMonsterInfo.MonsterStrengthType * 2 - 1];
            strengthTypeValue = 1;
            NpcIcon.sprite = CommonUtiles.GetSprite(npcDefine.Icon);
            NpcName.text = npcDefine.Name;
            Level.text = npcDefine.LevelName;
            // MidpointRounding.AwayFromZero makes, for example, 12.5 show as 13 instead of the
            // default banker's rounding result of 12.
            SM.text = $"生命:{Math.Round(npcDefine.SM * strengthTypeValue, 0, MidpointRounding.AwayFromZero)}";
            ZQ.text = $"真气:{Math.Round(npcDefine.ZQ * strengthTypeValue, 0, MidpointRounding.AwayFromZero)}";
            GJ.text = $"攻击:{Math.Round(npcDefine.GJ * strengthTypeValue, 0, MidpointRounding.AwayFromZero)}";
            // These six stats only get a trailing % appended and are never multiplied by 100, so a
            // stored 15 shows as 15%.
            BJL.text = $"暴击率:{Math.Round(npcDefine.BJ * strengthTypeValue, 0, MidpointRounding.AwayFromZero)}%";
            DBL.text = $"躲避率:{Math.Round(npcDefine.DBL * strengthTypeValue, 0, MidpointRounding.AwayFromZero)}%";
            MZL.text = $"命中率:{Math.Round(npcDefine.MZ * strengthTypeValue, 0, MidpointRounding.AwayFromZero)}%";
            Speed.text = $"行动速率:{Math.Round(npcDefine.Speed * strengthTypeValue, 0, MidpointRounding.AwayFromZero)}%";
            WXKX.text = $"五行抗性:{Math.Round(npcDefine.WXKX * strengthTypeValue, 0, MidpointRounding.AwayFromZero)}%";
            ZZSSJM.text = $"最终伤害减免:{Math.Round((npcDefine.ZZSHJM * strengthTypeValue), 0, MidpointRounding.AwayFromZero)}%";
            // The window is shown last, so the card becomes visible only after every field is set.
            UIGameObject.SetActive(true);
        }
    }
}
