using HotFix_Project.Manager;
using HotFix_Project.Services;
using SkillBridge.Message;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace HotFix_Project.UI.UIPrescription
{
    /// <summary>
    /// Alchemy tab of the pack window: one button per known prescription, cloned from the hidden
    /// "PrescriptionItemPrefab" child; a click offers 合成 for that prescription.
    /// </summary>
    public class UIPrescription : Singleton<UIPrescription>
    {
        public GameObject UIGameObject;

        private GameObject PrescriptionItemPrefab;

        private List<GameObject> prescriptionItems = new List<GameObject>();

        public void Init(GameObject uiGameObject)
        {
            UIGameObject = uiGameObject;
            PrescriptionItemPrefab = MyHelpClass.GetChildGameObject(UIGameObject, "PrescriptionItemPrefab");
            PrescriptionItemPrefab.SetActive(false);

            // Remove before adding so a repeated Init registers each handler once.
            PrescriptionManager.Instance.UIPrescriptionRefresh -= RefreshUI;
            PrescriptionManager.Instance.UIPrescriptionRefresh += RefreshUI;
            ItemService.Instance.OnItemCompoundResult -= OnItemCompoundResult;
            ItemService.Instance.OnItemCompoundResult += OnItemCompoundResult;
        }

        /// <summary>
        /// A failure shows the server message; either way the list is rebuilt.
        /// </summary>
        private void OnItemCompoundResult(Result result, string msg)
        {
            if (result == Result.Failed)
                UIManager.Instance.Show<UITips>().SetContent(msg, 1.2f);
            RefreshUI();
        }

        /// <summary>
        /// 刷新丹方列表
        /// </summary>
        public void RefreshUI()
        {
            if (UIGameObject == null) return;
            foreach (var obj in prescriptionItems)
                GameObject.Destroy(obj);
            prescriptionItems.Clear();
            foreach (var prescription in PrescriptionManager.Instance.existPrescriptions)
            {
                GameObject go = GameObject.Instantiate(PrescriptionItemPrefab, PrescriptionItemPrefab.transform.parent, false);
                MyHelpClass.GetChildComponent<Text>(go, "Text").text = prescription.ItemDefine.Name;
                go.GetComponent<Button>().onClick.AddListener(() =>
                {
                    UIManager.Instance.Show<UISelectButton>().SetShowBtn("合成", () => ItemService.Instance.ItemCompound(prescription.ItemDfid), ShowBtnType.Task);
                });
                go.SetActive(true);
                prescriptionItems.Add(go);
            }
        }
    }
}
