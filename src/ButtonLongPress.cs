/*
 * Turns pointer down and up on this object into either a click or a long press. OnPointerDown
 * resets the timer, and Update adds frame time while the pointer is held. Past longPressTime,
 * Update fires onLongPress once and sets onPress, and OnPointerUp fires onClick only when no long
 * press fired. Each instance's Awake overwrites Inst, so Instence refers to whichever instance
 * awoke last.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// 按下不到0.5秒松开算点击(onClick)，超过0.5秒算长按(onLongPress一次，之后onPress为true直到松开)
/// </summary>
public class ButtonLongPress : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    private static ButtonLongPress Inst;
    public static ButtonLongPress Instence { get { return Inst; } }

    public UnityEvent onClick = new UnityEvent();
    public UnityEvent onLongPress = new UnityEvent();
    [HideInInspector] public bool onPress;//长按中
    [HideInInspector] public bool onUp;//松开后，到下一次按下前
    /// <summary>
    /// 0 未使用，1 点击之后，2 长按中及长按之后（直到下一次点击）
    /// </summary>
    [HideInInspector] public int isOnlyOnClick;

    float longPressTime = 0.5f;
    float downTime;
    bool isDown;

    void Awake()
    {
        Inst = this;
    }

    void Update()
    {
        if (isDown && !onPress)
        {
            downTime += Time.deltaTime;
            // Checked only in Update, so a hold is noticed on the first frame after 0.5 s has
            // passed.
            if (downTime > longPressTime)
            {
                onPress = true;
                isOnlyOnClick = 2;
                onLongPress.Invoke();
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        isDown = true;
        downTime = 0;
        onUp = false;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isDown = false;
        onUp = true;
        if (onPress)
        {
            onPress = false;
        }
        else
        {
            onClick.Invoke();
            isOnlyOnClick = 1;
        }
    }
}
