namespace Tween
{
    /// <summary>
    /// Marks the tween components.
    /// </summary>
    public interface ITween
    {
    }
}
