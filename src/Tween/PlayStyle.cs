namespace Tween
{
    /// <summary>
    /// 执行样式: TweenBase.GetData turns each style into DOTween loops.
    /// </summary>
    public enum PlayStyle
    {
        Once,
        Loop,
        PingPong,
    }
}
