/*
 * Maps each window controller type to an addressable prefab key, a caching flag and a layer, and
 * creates, reuses, hides or destroys those windows on demand. Init finds the Normal, Fixed and
 * PopUp canvases and fills the registry. Show instantiates a prefab under its layer's canvas,
 * pairs it with a new controller and calls that controller's Init. Close either hides a cached
 * window or destroys it and drops its controller, calling OnClose and, when destroying, OnDestroy;
 * only types registered in Init are handled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;


namespace HotFix_Project.UI
{
    /// <summary>
    /// Registry entry and live state for one window type: Resources is the addressable key, Cache
    /// decides whether Close hides rather than destroys, UIType picks the parent canvas, and
    /// Instance and Object hold the spawned GameObject and its controller while they exist.
    /// </summary>
    public class UIElement
    {
        public string Resources;
        public bool Cache;
        public GameObject Instance;
        public UIType UIType;
        public object Object;
    }



    public class UIManager : Singleton<UIManager>
    {
        /// <summary>
        /// Keyed by controller type; every public lookup goes through this map, so an unregistered
        /// type yields default results and Close ignores it.
        /// </summary>
        private Dictionary<System.Type, UIElement> UIResources = new Dictionary<Type, UIElement>();

        /// <summary>
        /// Layer-to-canvas lookup that Show uses to parent new windows.
        /// </summary>
        private Dictionary<UIType, GameObject> UITypeObjDic = new Dictionary<UIType, GameObject>();

        public GameObject CanvasNormal;
        public GameObject CanvasFixed;
        public GameObject CanvasPopUp;

        /// <summary>
        /// Must run once before any Show: GameObject.Find only locates active objects, and
        /// Dictionary.Add throws on a second registration of the same type.
        /// </summary>
        public void Init()
        {
            CanvasNormal = GameObject.Find("Normal");
            CanvasFixed = GameObject.Find("Fixed");
            CanvasPopUp = GameObject.Find("PopUp");

            UITypeObjDic[UIType.Normal] = CanvasNormal;
            UITypeObjDic[UIType.Fixed] = CanvasFixed;
            UITypeObjDic[UIType.PopUp] = CanvasPopUp;

            UIResources.Add(typeof(UIMessageBox), new UIElement()
            {
                Resources = "UIMessageBox",
                Cache = false,
                UIType = UIType.PopUp
            });

            UIResources.Add(typeof(UITips), new UIElement()
            {
                Resources = "UITips",
                Cache = false,
                UIType = UIType.PopUp
            });

            UIResources.Add(typeof(UIItemInfo), new UIElement()
            {
                Resources = "UIItemInfo",
                Cache = false,
                UIType = UIType.PopUp
            });

            UIResources.Add(typeof(UISelectButton), new UIElement()
            {
                Resources = "UISelectButton",
                Cache = false,
                UIType = UIType.PopUp
            });

            UIResources.Add(typeof(UIDialogue), new UIElement()
            {
                Resources = "UIDialogue",
                Cache = false,
                UIType = UIType.PopUp
            });

            UIResources.Add(typeof(UIChuanSong), new UIElement()
            {
                Resources = "UIChuanSong",
                Cache = false,
                UIType = UIType.PopUp
            });

            UIResources.Add(typeof(UIBattleSkillInfo), new UIElement()
            {
                Resources = "UIBattleSkillInfo",
                Cache = false,
                UIType = UIType.PopUp
            });

            UIResources.Add(typeof(UIFenJie), new UIElement()
            {
                Resources = "UIFenJie",
                Cache = false,
                UIType = UIType.PopUp
            });

            UIResources.Add(typeof(UINotice), new UIElement()
            {
                Resources = "UINotice",
                Cache = false,
                UIType = UIType.PopUp
            });

            UIResources.Add(typeof(UIEnemyInfo), new UIElement()
            {
                Resources = "UIEnemyInfo",
                Cache = false,
                UIType = UIType.PopUp
            });

            // Entries with Cache true are hidden on a normal Close and reappear with their state
            // on the next Show; entries with false are rebuilt each time.
            UIResources.Add(typeof(UIAlienTransfer), new UIElement()
            {
                Resources = "UIAlienTransfer",
                Cache = true,
                UIType = UIType.Fixed
            });

            UIResources.Add(typeof(UILogin), new UIElement()
            {
                Resources = "UILogin",
                Cache = false,
                UIType = UIType.Normal
            });

            UIResources.Add(typeof(UIRegist), new UIElement()
            {
                Resources = "UIRegist",
                Cache = false,
                UIType = UIType.Fixed
            });

            UIResources.Add(typeof(UICharacterSelect), new UIElement()
            {
                Resources = "UICharacterSelect",
                Cache = false,
                UIType = UIType.Normal
            });

            UIResources.Add(typeof(UICreateCharacter), new UIElement()
            {
                Resources = "UICreateCharacter",
                Cache = false,
                UIType = UIType.Normal
            });

            UIResources.Add(typeof(UIMovie), new UIElement()
            {
                Resources = "UIMovie",
                Cache = false,
                UIType = UIType.Normal
            });

            UIResources.Add(typeof(UIMain), new UIElement()
            {
                Resources = "UIMain",
                Cache = true,
                UIType = UIType.Normal
            });

            UIResources.Add(typeof(UITask), new UIElement()
            {
                Resources = "NewUITask",
                Cache = true,
                UIType = UIType.Fixed
            });

            UIResources.Add(typeof(UIAchivement), new UIElement()
            {
                Resources = "NewUIAchivement",
                Cache = true,
                UIType = UIType.Fixed
            });

            UIResources.Add(typeof(UIPacksack), new UIElement()
            {
                Resources = "NewUIPacksack",
                Cache = true,
                UIType = UIType.Fixed
            });

            UIResources.Add(typeof(UIAuction), new UIElement()
            {
                Resources = "NewUIAuction",
                Cache = true,
                UIType = UIType.Fixed
            });

            UIResources.Add(typeof(UIBattle), new UIElement()
            {
                Resources = "UIBattle",
                Cache = true,
                UIType = UIType.Fixed
            });

            UIResources.Add(typeof(UIMail), new UIElement()
            {
                Resources = "NewUIMail",
                Cache = true,
                UIType = UIType.Fixed
            });

            UIResources.Add(typeof(UIDeal), new UIElement()
            {
                Resources = "UIDeal",
                Cache = false,
                UIType = UIType.Fixed
            });
            UIResources.Add(typeof(UIFriend), new UIElement()
            {
                Resources = "UIFriend",
                Cache = true,
                UIType = UIType.Fixed
            });
        }

        /// <summary>
        /// Passes enableCache false so every registered window, cached or not, is destroyed and its
        /// controller released; entries with no controller get no OnClose or OnDestroy call.
        /// </summary>
        internal void CloseAllUI()
        {
            foreach (var item in UIResources)
            {
                Close(item.Key,false);
            } 
        }

        /// <summary>
        /// 显示UI窗口
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public T Show<T>() where T : new()
        {
            Type type = typeof(T);
            if (UIResources.ContainsKey(type))
            {
                UIElement element = UIResources[type];
                // Any existing instance is reactivated and its controller returned without calling
                // Init again; an uncached window that was never closed is reused the same way.
                if (element.Instance != null)
                {
                    element.Instance.SetActive(true);

                }
                else
                {

                    // WaitForCompletion blocks until the addressable load finishes, so Show
                    // returns a ready window synchronously.
                    GameObject go = UnityEngine.AddressableAssets.Addressables.InstantiateAsync(element.Resources).WaitForCompletion();
                    if (go == null)
                    {
                        Debug.LogError("资源" + element.Resources + "不存在");
                        return default(T);
                    }
                    // worldPositionStays false keeps the prefab's local layout relative to the
                    // canvas.
                    go.transform.SetParent(UITypeObjDic[element.UIType].transform, false);
                    element.Instance = go;
                    // The new() constraint lets the manager build the controller. It is then
                    // treated as a UIWindow so its Init can look up the instance's widgets.
                    element.Object = new T();
                    UIWindow window = element.Object as UIWindow;
                    window.Init(element.Instance);
                }

                return (T)element.Object;
            }
            // Unregistered types return default(T), which is null for class types.
            return default(T);
        }

        /// <summary>
        /// Returns the live controller without creating anything: null if the window was never
        /// shown or was destroyed by Close, but still set while a cached window is hidden.
        /// </summary>
        public T GetUI<T>()
        {
            Type type = typeof(T);
            if (UIResources.ContainsKey(type))
            {
                UIElement element = UIResources[type];
                if (element.Object != null)
                {
                    return (T)element.Object;
                }
            }
            return default(T);
        }

        public void Close(Type type, bool enableCache = true)
        {
            if (UIResources.ContainsKey(type))
            {
                UIElement element = UIResources[type];
                // Hiding keeps both Instance and Object, so the next Show reuses them; OnClose
                // runs but OnDestroy does not. For example, a normal close of UITask, registered
                // with Cache true, only hides it.
                if (enableCache && element.Cache && element.Instance != null)
                {
                    element.Instance.SetActive(false);
                    if(element.Object != null ) ((UIWindow)element.Object).OnClose();
                }
                else
                {
                    // Destroying path: OnClose runs before OnDestroy, and both references are
                    // cleared so the next Show loads a fresh prefab and a fresh controller.
                    GameObject.Destroy(element.Instance);
                    element.Instance = null;
                    if (element.Object != null)
                    {
                        ((UIWindow)element.Object).OnClose();
                        ((UIWindow)element.Object).OnDestroy();
                    }
                    element.Object = null;
                }


            }
        }

        public void Close<T>()
        {
            // Uses enableCache true, so the entry's own Cache flag decides between hiding and
            // destroying.
            Close(typeof(T),true);
        }
    }
}
