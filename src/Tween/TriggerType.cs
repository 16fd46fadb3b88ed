namespace Tween
{
    /// <summary>
    /// 触发条件: None plays only when called; OnEnable plays forward on every enable.
    /// </summary>
    public enum TriggerType
    {
        None,
        OnEnable,
    }
}
