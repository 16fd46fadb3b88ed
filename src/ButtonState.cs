/*
 * Gives a UI Button a pressed look driven by pointer events: OnPointerDown swaps in the press
 * sprite and shifts or enlarges every child by offPos, and OnPointerUp restores the normal sprite
 * and applies the exact opposite change. Both handlers do nothing while the button is not
 * interactable. They read all settings from the serializable ButtonState record, so a down and an
 * up must come in pairs for the children to end where they started.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(EventTrigger))]
public class ButtonPress : MonoBehaviour
{
    /// <summary>
    /// Inspector settings for this button; both handlers read it without a null check, so it must
    /// be assigned.
    /// </summary>
    public ButtonState buttonState;

    private Button button;
    /// <summary>
    /// Looks up the Button on this same GameObject once and caches it; if there is none, the getter
    /// returns null and both handlers skip all work.
    /// </summary>
    public Button Btn
    {
        get
        {
            //赋值
            if (button == null)
            {
                button = transform.GetComponent<Button>();
            }
            return button;
        }
    }

    public void OnPointerDown()
    {
        if (null != Btn)
        {
            if (Btn.interactable)
            {
                // 更改按钮背景精灵图片
                if (buttonState.Press != null)
                {
                    Btn.image.sprite = buttonState.Press;
                }
                // 遍历当前按钮所有子对象，通过改变自身的坐标或者缩放实现按钮按下的效果
                for (int i = 0; i < Btn.transform.childCount; i++)
                {
                    if (buttonState.isOps)
                    {
                        // With offPos 2, each child moves 2 units down on press, and OnPointerUp
                        // adds the same 2 units back.
                        Btn.transform.GetChild(i).localPosition -= Vector3.up * buttonState.offPos;
                    }
                    else
                    {
                        Btn.transform.GetChild(i).localScale += Vector3.one * buttonState.offPos;
                    }
                }
            }
        }
    }

    public void OnPointerUp()
    {
        if (null != Btn)
        {
            if (Btn.interactable)
            {
                // 更改按钮背景精灵图片
                if (buttonState.Normal != null)
                {
                    Btn.image.sprite = buttonState.Normal;
                }
                // 遍历当前按钮所有子对象，通过改变自身的坐标或者缩放实现按钮按下的效果
                for (int i = 0; i < Btn.transform.childCount; i++)
                {
                    if (buttonState.isOps)
                    {
                        Btn.transform.GetChild(i).localPosition += Vector3.up * buttonState.offPos;
                    }
                    else
                    {
                        Btn.transform.GetChild(i).localScale -= Vector3.one * buttonState.offPos;
                    }
                }
            }
        }
    }

}

[System.Serializable]
public class ButtonState
{
    /// <summary>
    /// True moves each child of the button down by offPos when pressed; false scales each child up
    /// by offPos instead.
    /// </summary>
    public bool isOps;
    public Sprite Normal;  //正常状态下的图片
    public Sprite Press;  //按下状态下的图片
    public float offPos = 2f;
}
