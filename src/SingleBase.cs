/// <summary>
/// Lazily creates one shared T through its parameterless constructor on first access to
/// getInstance.
/// </summary>
public class SingleBase<T> where T : new()
{
    private static T mInstance;
    public static T getInstance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new T();
            }
            return mInstance;
        }
    }
}
