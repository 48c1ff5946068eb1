/*
 * Extends Unity's EventTrigger with delegate fields for pointer and selection events, including a
 * long-press and release pair, so callers attach handlers in code through Get. OnPointerDown
 * stamps the time, Update fires onPress once the hold passes interval, and OnPointerClick then
 * swallows the click that follows that press. Drag events go to the nearest ScrollRect found
 * upward from this object in Start. A list item carrying this component therefore still lets its
 * scroll view scroll.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 事件触发器监听
/// </summary>
public class EventTriggerListener : EventTrigger
{
    //单击
    public VoidDelegate onClick;
    //按下
    public VoidDelegate onDown;
    //进入
    public VoidDelegate onEnter;
    //退出
    public VoidDelegate onExit;
    //抬起
    public VoidDelegate onUp;
    //选中
    public VoidDelegate onSelect;
    //更新选中
    public VoidDelegate onUpdateSelect;
    //长按
    public VoidDelegate onPress;
    //结束长按
    public VoidDelegate onRelease;
    /// <summary>
    /// Found in Start by walking from this object up through its parents; it stays null if no
    /// ancestor has a ScrollRect, and drags are then dropped.
    /// </summary>
    public ScrollRect Scroll;

    public delegate void VoidDelegate(GameObject go);
    /// <summary>
    /// Seconds the pointer must stay down before onPress fires; also the minimum hold for
    /// onRelease.
    /// </summary>
    public float interval = 0.3f;
    bool hadInvokedPress = false;
    bool isPointerDown = false;
    /// <summary>
    /// Time.time at the last pointer down, recorded only while onPress is set.
    /// </summary>
    float recordTime = 0;

    public void Update()
    {
        // A press fires at most once per hold; hadInvokedPress stays set until the next click clears
        // it.
        if (hadInvokedPress || onPress == null)
        {
            return;
        }
        if (isPointerDown)
        {
            // Example: pressed at Time.time 2.0 with interval 0.3, the first frame after 2.3 fires
            // onPress.
            if (Time.time - recordTime > interval)
            {
                onPress(gameObject);
                hadInvokedPress = true;
            }
        }
    }

    public void Start()
    {
        GameObject obj = gameObject;
        while (obj != null)
        {
            Scroll = obj.GetComponent<ScrollRect>();
            if (Scroll != null)
            {
                break;
            }
            else
            {
                // At the root the parent is null, so obj becomes null and the loop ends.
                obj = obj?.transform?.parent?.gameObject;
            }
        }
    }

    static public EventTriggerListener Get(GameObject go)
    {
        EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
        //销毁之后再找回来会是null，必须重新添加组件
        if (listener == null)
        {
            listener = go.AddComponent<EventTriggerListener>();
        }
        return listener;
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        base.OnPointerClick(eventData);
        // A click that ends a long press is not also reported as a click.
        if (onClick != null && hadInvokedPress==false)
        {
            onClick(gameObject);
        }
        if (hadInvokedPress)
        {
            hadInvokedPress = false;
        }
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerDown(eventData);
        if (onPress != null)
        {
            isPointerDown = true;
            recordTime = Time.time;
        }
        if (onDown != null)
        {
            onDown(gameObject);
        }
    }

    public override void OnPointerEnter(PointerEventData eventData)
    {
        base.OnPointerEnter(eventData);
        if (onEnter != null)
        {
            onEnter(gameObject);
        }
    }

    public override void OnPointerExit(PointerEventData eventData)
    {
        base.OnPointerExit(eventData);
        if (onExit != null)
        {
            onExit(gameObject);
        }
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);
        isPointerDown = false;
        if (onRelease != null)
        {
            // Release fires only after a hold of at least interval, 0.3 s or more with the
            // default.
            if ((Time.time - recordTime) >= interval)
            {
                onRelease(gameObject);
            }
        }

        if (onUp != null)
        {
            onUp(gameObject);
        }
    }

    public override void OnSelect(BaseEventData eventBaseData)
    {
        base.OnSelect(eventBaseData);
        if (onSelect != null)
        {
            onSelect(gameObject);
        }
    }

    public override void OnUpdateSelected(BaseEventData eventBaseData)
    {
        base.OnUpdateSelected(eventBaseData);
        if (onUpdateSelect != null)
        {
            onUpdateSelect(gameObject);
        }
    }
    /// <summary>
    /// EventTrigger handles drag events itself, which keeps them from reaching a ScrollRect above
    /// it; forwarding them keeps scrolling working. base is not called, so Drag entries in the
    /// trigger list do not run.
    /// </summary>
    public override void OnDrag(PointerEventData eventData)
    {
        if (Scroll!=null)
        {
            Scroll.OnDrag(eventData);
        }
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        if (Scroll != null)
        {
            Scroll.OnBeginDrag(eventData);
        }
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        if (Scroll != null)
        {
            Scroll.OnEndDrag(eventData);
        }
    }
}
