/*
 * Reads form names and their Resources prefab paths from the UIFormsConfigInfo JSON in Awake.
 * ShowUIForms makes a form on its first request, parents it to the canvas layer its form type
 * names, caches it and calls Display. CloseUIForms calls Hiding on a cached form.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// UI管理器: loads a form by name from the paths in UIFormsConfigInfo, puts it under the canvas
/// layer its UItype names, and shows or hides it.
/// </summary>
public class UiManager : MonoBehaviour
{
	private static UiManager _Instance = null;
	//窗体名称 -> 预设路径
	private Dictionary<string, string> _DicFormsPaths = new Dictionary<string, string>();
	//已加载的窗体
	private Dictionary<string, BaseUiForms> _DicAllUIForms = new Dictionary<string, BaseUiForms>();
	private Transform _TraCanvasTransform = null;
	private Transform _TraNormal = null;
	private Transform _TraFixed = null;
	private Transform _TraPopUp = null;

	public static UiManager Instance
	{
		get
		{
			if (_Instance == null)
			{
				// AddComponent runs Awake before it returns, so the canvas layers and the path
				// table are ready for the first caller.
				_Instance = new GameObject("_UiManager").AddComponent<UiManager>();
			}
			return _Instance;
		}
	}

	private void Awake()
	{
		GameObject canvas = GameObject.FindGameObjectWithTag(SysDeFien.SYS_TAG_CANVAS);
		if (canvas == null)
		{
			canvas = Instantiate(Resources.Load<GameObject>(SysDeFien.SYS_PATH_CANVAS));
		}
		_TraCanvasTransform = canvas.transform;
		_TraNormal = UnityHelper.FindChildGameObject(canvas, "Normal");
		_TraFixed = UnityHelper.FindChildGameObject(canvas, "Fixed");
		_TraPopUp = UnityHelper.FindChildGameObject(canvas, "PopUp");
		transform.SetParent(UnityHelper.FindChildGameObject(canvas, SysDeFien.SYS_PATH_Script), false);
		// The manager sits under the canvas, so keeping the canvas across scene loads keeps the
		// manager too.
		DontDestroyOnLoad(_TraCanvasTransform);

		KeyValueInfo info = JsonConvert.DeserializeObject<KeyValueInfo>(Resources.Load<TextAsset>("UIFormsConfigInfo").text);
		foreach (KeyValueNode node in info.ConfigInfo)
		{
			// Indexing rather than Add means a repeated key keeps its last path instead of
			// throwing.
			_DicFormsPaths[node.Key] = node.Value;
		}
	}

	//打开窗体
	public void ShowUIForms(string uiFormName)
	{
		BaseUiForms baseUiForm;
		if (!_DicAllUIForms.TryGetValue(uiFormName, out baseUiForm))
		{
			string path;
			if (!_DicFormsPaths.TryGetValue(uiFormName, out path))
			{
				Debug.LogError("UiManager: 没有窗体 " + uiFormName);
				return;
			}
			GameObject goCloneUIPrefabs = Instantiate(Resources.Load<GameObject>(path));
			baseUiForm = goCloneUIPrefabs.GetComponent<BaseUiForms>();
			switch (baseUiForm.CurrentUIType.UIForm_Types)
			{
				case UIFormType.Normal:
					goCloneUIPrefabs.transform.SetParent(_TraNormal, false);
					break;
				case UIFormType.Fixed:
					goCloneUIPrefabs.transform.SetParent(_TraFixed, false);
					break;
				case UIFormType.PopUp:
					goCloneUIPrefabs.transform.SetParent(_TraPopUp, false);
					break;
			}
			// The clone is left inactive here, and showing is left to Display below.
			goCloneUIPrefabs.SetActive(false);
			// The form is cached under the requested name, so later calls reuse this instance
			// instead of loading it again.
			_DicAllUIForms.Add(uiFormName, baseUiForm);
		}
		baseUiForm.Display();
	}

	//关闭窗体
	public void CloseUIForms(string uiFormName)
	{
		BaseUiForms baseUiForm;
		// A name that was never shown is ignored.
		if (_DicAllUIForms.TryGetValue(uiFormName, out baseUiForm))
		{
			baseUiForm.Hiding();
		}
	}
}
