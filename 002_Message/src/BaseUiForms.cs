/*
 * Base class for UI forms that shows, hides and reactivates its own GameObject, and asks UIMaskMgr
 * to place or cancel the mask window when its UItype says PopUp. Subclasses set CurrentUIType in
 * Awake, because each display call reads it afresh. Click handlers are attached by finding a
 * descendant by name through UnityHelper and writing to its EventTriggerListener. The other
 * methods open or close forms through UiManager.Instance and wrap child lookup, component
 * replacement and transform resets.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public class BaseUiForms : MonoBehaviour 
{
	public UItype CurrentUIType
	{
		get { return _currentUIType;}
		set { _currentUIType = value; }
	}

	/// <summary>
	/// Created at construction, so CurrentUIType is not null from the start; its enum fields keep
	/// their default values until a subclass assigns them.
	/// </summary>
	private UItype _currentUIType = new UItype();

	
	/// <summary>
	/// Display and Redisplay do the same work: activate first, then for a PopUp pass this object
	/// and its lucency type to the mask manager.
	/// </summary>
	public virtual void Display()
	{
		gameObject.SetActive(true);
		if (CurrentUIType.UIForm_Types == UIFormType.PopUp)
		{
			UIMaskMgr.GetUIMask().SetMaskWindow(gameObject, CurrentUIType.UIForm_LucencyTypes);
		}
	}


	/// <summary>
	/// For a PopUp the mask is cancelled through a call that takes no form argument.
	/// </summary>
	public virtual void Hiding()
	{
		gameObject.SetActive(false);
		if (CurrentUIType.UIForm_Types == UIFormType.PopUp)
		{
			UIMaskMgr.GetUIMask().CancelMaskWindow();
		}
	}
   
	public virtual void Redisplay()
	{
		gameObject.SetActive(true);
		if (CurrentUIType.UIForm_Types == UIFormType.PopUp)
		{
			UIMaskMgr.GetUIMask().SetMaskWindow(gameObject, CurrentUIType.UIForm_LucencyTypes);
		}
	}

	/// <summary>
	/// Only reactivates the object; unlike Display it never touches the mask, whatever the form
	/// type.
	/// </summary>
	public virtual void Freeze()
	{
		gameObject.SetActive(true);
	}

	public void AddListener(string GameObjectName, EventTriggerListener.VoidDelegate Handle)
	{
		GameObject button = UnityHelper.FindChildGameObject(this.gameObject, GameObjectName)?.gameObject;
		
		if (button != null)
		{
			// Plain assignment replaces any handler already on onClick, so the button ends up with
			// only this handler.
			EventTriggerListener.Get(button).onClick = Handle;
		}
	}

	public void RemoveAddListener(string buttonName, EventTriggerListener.VoidDelegate Handle) 
	{
		GameObject button = UnityHelper.FindChildGameObject(this.gameObject, buttonName)?.gameObject;

		if (button != null)
		{
			// Removes only the given delegate; nothing happens if the name matches no descendant.
			EventTriggerListener.Get(button).onClick -= Handle;
		}	
	}


	public void AddListenerForCurrent(GameObject objectbutton, string buttonname, EventTriggerListener.VoidDelegate Handle)
	{
		GameObject button = UnityHelper.FindChildGameObject(objectbutton, buttonname)?.gameObject;
		if (button != null)
		{
			EventTriggerListener.Get(button).onClick = Handle;
		}
	}

	public void  SendAddListenerForCurrent(GameObject objectbutton, string buttonname)
	{
		GameObject button = UnityHelper.FindChildGameObject(objectbutton, buttonname)?.gameObject;
		if (button != null)
		{
			// Runs the button's current onClick handler directly, passing the button itself, as a
			// click would.
			EventTriggerListener.Get(button).onClick(button);
		}
	}

	//打开界面
		public void OpenUIForms(string UIFormName)
	{
		UiManager.Instance.ShowUIForms(UIFormName);
	}
	//关闭界面
	public void OverUIForms()
	{
		// The runtime type's name is used as the form name, so a subclass closes itself only if
		// UiManager knows it under that name.
		string uiName = this.GetType().ToString();
		UiManager.Instance.CloseUIForms(uiName);
	}


	public void OverUIForms(string uiName)
	{
		UiManager.Instance.CloseUIForms(uiName);
	}

	//简写输出
	public void UIDebug(string Input)
    {
		print(Input);
	}

	/// <summary>
	/// Tries three lookups in order and returns the component from the first hit: a name or path
	/// under ParentObj's root, then a scene-wide GameObject.Find (active objects only), then a
	/// depth-first search under ParentObj. When all three miss it logs an error and returns
	/// default(T).
	/// </summary>
	public  T MyGetComponent<T>(GameObject ParentObj, string objName) //优化获取组件低效
	{
		Transform transform = ParentObj.transform.root.Find(objName);
		if (transform == null)
		{
			GameObject found = GameObject.Find(objName);
			transform = found != null ? found.transform : null;
			if (transform == null)
			{
				if (ParentObj != null)
				{
					transform = FindChildGameObject(ParentObj, objName);
					if (transform != null)
					{
						return transform.GetComponent<T>();
					}
				}
				else
				{
					transform = FindChildGameObject(ParentObj.transform.root.gameObject, objName);
					if (transform != null)
					{
						return transform.GetComponent<T>();
					}
				}
				
			}
			else
            {
				return transform.GetComponent<T>();
			}
		}
		else
        {
			return transform.GetComponent<T>();
		}
		
		Debug.LogError("查无此项!");
		return default(T);
	}

	/// <summary>
	/// Transform.Find checks direct children or a slash path first; only on a miss does it recurse
	/// into each child in order, returning the first match or null.
	/// </summary>
	public Transform FindChildGameObject(GameObject ParentName, string ChildName)
	{
		Transform childGame = ParentName.transform.Find(ChildName);
		if (childGame == null)
		{
			foreach (Transform Child in ParentName.transform)
			{
				childGame = FindChildGameObject(Child.gameObject, ChildName);
				if (childGame != null)
				{
					break;
				}
			}
		}
		return childGame;
	}
	public T GetChildComponent<T>(GameObject Parent, string ChildName) where T : Component
	{
		var Tran = FindChildGameObject(Parent, ChildName);
		if (Tran != null)
		{
			return Tran.GetComponent<T>();
		}
		// A missing child is logged with both names before null is returned.
		Debug.LogError("父物体:" + Parent.name + ":下无法查找到:" + ChildName);
		return null;
    }

    /// <summary>
    /// Destroys every existing T on the named child, then adds a new one and returns it; a missing
    /// child gives null without a log.
    /// </summary>
    public T ChildAddComponent<T>(GameObject Parent, string ChildName) where T : Component
    {
		var Tran = FindChildGameObject(Parent, ChildName);
		if (Tran != null)
		{
			T[] ts = Tran.GetComponents<T>();
			for (int i = 0; i < ts.Length; i++)
			{
				if (ts[i] != null)
				{
					Destroy(ts[i]);
				}
			}
			return Tran.gameObject.AddComponent<T>();
		}
		return null;
	}

	public void AddSetParent(Transform Parent, Transform Child)
	{
		// Passing false keeps the child's local values; the three resets then place it at the
		// parent's origin with no rotation and unit scale.
		Child.SetParent(Parent, false);
		Child.localEulerAngles = Vector3.zero;
		Child.localPosition = Vector3.zero;
		Child.localScale = Vector3.one;
	}

	/// <summary>
	/// Same local reset as AddSetParent, without changing the parent.
	/// </summary>
	public void SetYuanDian(Transform gameTran)
	{
		gameTran.transform.localEulerAngles = Vector3.zero;
		gameTran.transform.localPosition = Vector3.zero;
		gameTran.transform.localScale = Vector3.one;
	}

	public void DestroyAllChild(Transform Parent)
    {
		// Destroy is deferred to the end of the frame, so childCount stays fixed and the loop
		// reaches every child.
		for (int i = 0; i < Parent.childCount; i++)
		{
			Destroy(Parent.GetChild(i).gameObject);
		}
    }
}
