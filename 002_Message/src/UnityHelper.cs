/*
 * Static name-based lookup helpers, used by BaseUiForms to find buttons; every method walks the
 * hierarchy through FindChildGameObject, which returns null on a miss.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Static lookup helpers. GetChildComponent here returns null without logging when the child is
/// missing.
/// </summary>
public class UnityHelper : MonoBehaviour
{
	/// <summary>
	/// Transform.Find tries direct children or a path first; only then does it recurse, so a direct
	/// match beats any deeper one.
	/// </summary>
	public static Transform  FindChildGameObject(GameObject ParentName , string  ChildName)
    {
        Transform childGame = ParentName.transform.Find(ChildName);
        if (childGame ==null)
        {
			foreach (Transform Child in ParentName.transform)
			{
				childGame = FindChildGameObject(Child.gameObject,ChildName);
				if (childGame != null)
				{
					break;
				}
			}
        }
        return  childGame;
    }

	//获取子组件
	public static  T GetChildComponent<T>(GameObject Parent ,string ChildName) where T : Component {
		Transform Tran = FindChildGameObject(Parent,ChildName);
		if (Tran != null)
		{
			return  Tran.GetComponent<T>();
		}
		return  null;
    }

	/// <summary>
	/// Destroys each existing T on the found child, then adds and returns a new T.
	/// </summary>
	public static T ChildAddComponent<T>(GameObject Parent,string ChildName) where T : Component 
	{
		Transform Tran = FindChildGameObject(Parent, ChildName);
		if (Tran != null)
		{
			T[] ts = Tran.GetComponents<T>();
			for (int i = 0; i < ts.Length; i++)
			{
				if (ts[i]!=null)
				{
					Destroy(ts[i]);
				}
			}
			return Tran.gameObject.AddComponent<T>();
		}
		return null;
	}

	public static void AddSetParent(Transform Parent,Transform Child)
	{
		Child.SetParent(Parent,false);
		Child.localEulerAngles = Vector3.zero;
		Child.localPosition = Vector3.zero;
		Child.localScale = Vector3.one;
	}
}
