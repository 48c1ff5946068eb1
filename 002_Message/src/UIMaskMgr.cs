/*
 * Keeps one mask manager that dims or blocks the UI behind whichever window is shown. On the first
 * GetUIMask call, the manager finds the canvas tagged "gen", its "Zhezhao" mask child and the main
 * camera. SetMaskWindow tints and enables the mask. It then moves the mask and then the window to
 * the end of their sibling order, so the window renders above the mask. It also raises the camera
 * depth. CancelMaskWindow hides the mask and restores the depth.
 */
using UnityEngine;
using UnityEngine.UI;
//UI窗体遮罩管理器
public class UIMaskMgr : MonoBehaviour
{
    /// <summary>
    /// 遮罩管理器
    /// </summary>
    private static UIMaskMgr _Instance= null;
    public static UIMaskMgr GetUIMask()
    {
        if(_Instance == null)
        {
            // AddComponent runs Awake at once, so every lookup is done before the new instance is
            // returned.
            _Instance = new GameObject("_UIMaskMgr").AddComponent<UIMaskMgr>();
        }
        return _Instance;
    }
    //UI根节点
    private GameObject _GoCanvasRoot;
    //遮罩脚本对象
    private Transform _Script;
    //当前显示的UI窗体
    private GameObject _GoToPanel;
    //当前窗体下的遮罩
    private GameObject _GoMaskPanel = null;
    //UI摄像机
    private Camera _UICamera;
    //UI摄像机原始深度
    private float _UIDeepness;
    private void Awake()
    {
        //找到根画布
        _GoCanvasRoot = GameObject.FindGameObjectWithTag("gen");
        //控制遮罩脚本
        _Script= UnityHelper.FindChildGameObject(_GoCanvasRoot, "_Script"); 
        // The "_Script" child of the canvas is moved under this manager's own object.
        UnityHelper.AddSetParent(_Script, this.gameObject.transform);
        _GoToPanel = _GoCanvasRoot;
        // The mask is found by name under the canvas root and is reused for every window.
        _GoMaskPanel = UnityHelper.FindChildGameObject(_GoCanvasRoot, "Zhezhao").gameObject;
        _UICamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
        if (_UICamera != null) 
        { 
            // Kept once as the base depth, which is both raised from and restored to later.
            _UIDeepness = _UICamera.depth; 
        }
        else
        {
            Debug.Log("摄像机层深获取异常,查看UI摄像机是否找到! 代码40");
        }                
    }
   /// <summary>
   /// 设置遮罩状态，预设加载出来的时候调用
   /// </summary>
   /// <param name="goDisplayUIForms">需要显示的窗体</param>
   /// <param name="lucencyType">遮罩类型</param>
    public void SetMaskWindow(GameObject goDisplayUIForms, UIFormLucencyType lucencyType = UIFormLucencyType.Lucency)
    {
        
        //当前点击的窗体在显示的时候，深度为最高
        _GoCanvasRoot.transform.SetAsLastSibling();
        //启用遮罩窗体以及设置透明度
        switch (lucencyType)
        {
            //完全透明，不能穿透
            case UIFormLucencyType.Lucency:
                // Each 255/255F is 1, so the mask is white with alpha 0: invisible while still
                // active.
                Color newColor1 = new Color(255 / 255F, 255 / 255F, 255 / 255F, 0F / 255F);
                _GoMaskPanel.GetComponent<Image>().color = newColor1;
                _GoMaskPanel.SetActive(true);
                break;

            //半透明，不能穿透
            case UIFormLucencyType.Translucency:
                // Half alpha (0.5) lets the window behind show dimly.
                Color newColor2 = new Color(255 / 255F, 255 / 255F, 255 / 255F, 0.5F);
                _GoMaskPanel.GetComponent<Image>().color = newColor2;
                _GoMaskPanel.SetActive(true);
                break;

            //低透明，不能穿透
            case UIFormLucencyType.ImPenetrable:
                Color newColor3 = new Color(255 / 255F, 255 / 255F, 255 / 255F, 0.7F);
                _GoMaskPanel.GetComponent<Image>().color = newColor3;
                _GoMaskPanel.SetActive(true);
                break;

            //可以穿透
            case UIFormLucencyType.Penetrable:
                // Penetrable only hides an active mask, but the sibling moves below still run.
                if (_GoMaskPanel.activeInHierarchy)
                {
                    //关闭遮罩
                    _GoMaskPanel.SetActive(false);
                }
                break;
        }

        //设置遮罩窗体为倒数第二个
        _GoMaskPanel.transform.SetAsLastSibling();

        //需要显示的窗体一直处于遮罩窗体上面
        goDisplayUIForms.transform.SetAsLastSibling();

        //设置摄像机的UI层深
        if (_UICamera != null)
        {
            // Always 100 above the depth captured in Awake, however many windows open;
            // CancelMaskWindow resets it to that value.
            _UICamera.depth = _UIDeepness + 100;
        }
    }

    /// <summary>
    /// 取消遮罩状态，UI关闭的时候调用
    /// </summary>
    public void CancelMaskWindow()
    {
        // Sends the canvas root back to the front of its sibling order, undoing the move made in
        // SetMaskWindow.
        _GoCanvasRoot.transform.SetAsFirstSibling();
        if (_GoMaskPanel.activeInHierarchy)
        {
            //关闭遮罩
            _GoMaskPanel.SetActive(false);
        }
        //摄像机的UI层深还原
        _UICamera.depth = _UIDeepness;
    }
}
