using UnityEngine;

/// <summary>
/// Puts its RectTransform under the mouse: the screen point is turned into the parent's local
/// space and set as the anchored position.
/// </summary>
public class UI2DanchoredPosition : MonoBehaviour
{
    public void FollowMouseMove()
    {
        RectTransform rectTransform = transform as RectTransform;
        Canvas canvas = GameObject.Find("Canvas").GetComponent<Canvas>();
        // An overlay canvas takes no camera; a camera canvas uses its own.
        Camera cam = canvas.renderMode == RenderMode.ScreenSpaceOverlay ? null : canvas.worldCamera;
        Vector2 pos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform.parent as RectTransform, Input.mousePosition, cam, out pos);
        rectTransform.anchoredPosition = pos;
    }
}
