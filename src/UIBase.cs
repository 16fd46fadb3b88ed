/*
 * Base for screens: InitView runs once on Awake, and each enable calls OnActive, whose base
 * version forwards to OnDisActive. UIManager calls Open after showing a screen and Close before
 * hiding it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBase : MonoBehaviour
{
    private void Awake()
    {
        InitView();
    }
    protected virtual void InitView() { }
    private void OnEnable()
    {
        OnActive();
    }
    private void OnDisable()
    {

    }
    /// <summary>
    /// 界面打开调用
    /// </summary>
    public virtual void Open() { }

    /// <summary>
    /// 界面最上层显示调用
    /// </summary>
    public virtual void OnActive()
    {
        OnDisActive();
    }

    /// <summary>
    /// 界面最上层存在,但不是顶层显示
    /// </summary>
    public virtual void OnDisActive() { }

    /// <summary>
    /// 界面关闭时调用
    /// </summary>
    public virtual void Close() { }
}
