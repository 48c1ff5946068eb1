/*
 * Base for window controllers: UIManager calls Init after instantiating, OnClose when closing a
 * live controller and OnDestroy only when destroying it; each fires its optional callback.
 */
using System;


namespace HotFix_Project.UI
{
    public class UIWindow
    {
        public Action OnCloseAction;
        public Action OnDestroyAction;

        public virtual void Init(UnityEngine.GameObject uiObj) { }

        public virtual void OnDestroy()
        {
            if (OnDestroyAction != null) OnDestroyAction();

        }

        public virtual void OnClose()
        {
            if (OnCloseAction != null) OnCloseAction();
        }

        /// <summary>
        /// 关闭自己
        /// </summary>
        public void Close()
        {
            // Passes the runtime type, which must be registered in UIManager.
            Singleton<UIManager>.Instance.Close(this.GetType(), true);
        }
    }
}
