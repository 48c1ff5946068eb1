using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using UnityEngine.AddressableAssets;

namespace HotFix_Project.UI
{
    /// <summary>
    /// ui打开方式区分
    /// </summary>
    public enum UIType
    {
        /// <summary>
        /// 关闭上一个界面 显示本界面
        /// </summary>
        Normal,
        /// <summary>
        /// 标识为固定界面 后面打开的界面不会关闭前面的界面，而是覆盖在上面
        /// </summary>
        Fixed,
        /// <summary>
        /// 标识为弹窗界面 后面打开的界面不会关闭前面的界面，而是覆盖在上面
        /// </summary>
        PopUp
    }
}
