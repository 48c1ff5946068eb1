/*
 * Tile component whose click, when the pointer is not over UI, passes the tile's GameObject to
 * OnMouseDownAction.
 */
using UnityEngine;
using System;
using TMPro;
using UnityEngine.EventSystems;
/// <summary>
/// 地块类
/// </summary>
[Serializable]
public class Map:MonoBehaviour
{
  

    public Action<GameObject> OnMouseDownAction;
    
    private void OnMouseDown()
    {
        if (!EventSystem.current.IsPointerOverGameObject())
            OnMouseDownAction?.Invoke(gameObject);
    }
}
