using System;
using UnityEngine;

/// <summary>
/// Vibrates the phone through the Android vibrator service of the current activity.
/// </summary>
public static class VibrateManager
{
    public static void Vibrate(long milliseconds)
    {
        try
        {
            // Outside Android this throws and is only logged, as in LorbetraSdkUtil.
            using (AndroidJavaClass javaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                AndroidJavaObject activity = javaClass.GetStatic<AndroidJavaObject>("currentActivity");
                AndroidJavaObject vibrator = activity.Call<AndroidJavaObject>("getSystemService", "vibrator");
                vibrator.Call("vibrate", milliseconds);
            }
        }
        catch (Exception e)
        {
            Debug.LogError("Unity-Vibrate:" + e);
        }
    }
}
