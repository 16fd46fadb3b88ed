/// <summary>
/// Ad positions; SDKManager sends the member names to the native side.
/// </summary>
public enum ADTrigger
{
    InsertVideo,
    GameEnd,
    Jump,
}
