/*
 * Bridges Unity to ad and event-logging calls on the Android activity and receives ad results
 * back. One persistent GameObject named CALLBACK_OBJ hosts the component. CreateAd stores the
 * caller's callback under the ad position name, asks the activity to show the ad, and passes this
 * object's name plus "OnAdCallback" as the reply target. OnAdCallback parses the reply and invokes
 * the stored callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LorbetraSdkUtil : MonoBehaviour
{

    //调用Java方法的回调接收类的类名
    public const string CALLBACK_OBJ = "LorbetraSdkUtil";

    //单例
    private static LorbetraSdkUtil instance;
    /// <summary>
    /// Lazily creates the host object; AddComponent runs Awake immediately, which sets instance and
    /// keeps the object across scene loads.
    /// </summary>
    public static LorbetraSdkUtil GetInstance()
    {
        if (instance == null)
        {
            GameObject go = new GameObject(CALLBACK_OBJ);
            instance = go.AddComponent<LorbetraSdkUtil>();
        }
        return instance;
    }

    //处理广告回调的事件
    private Dictionary<string, Action<bool>> callbackMap = new Dictionary<string, Action<bool>>();

    private void Awake()
    {
        DontDestroyOnLoad(gameObject); //场景切换时要保留这个原生接口的控制类
        instance = this;
    }

    private void OnDestroy()
    {
        // Clearing the reference lets the next GetInstance build a fresh host after this one is
        // destroyed.
        instance = null;
    }

    //广告回调方法，供Android原生代码使用。
    public void OnAdCallback(string positionAdResult)
    {
        // Expected input is "position|result", where a result of "0" means success: "Reward|0"
        // gives true, "Reward|2" gives false, and a bare "Reward" defaults to "0" and gives true.
        // Callbacks stay registered after firing, so a repeated reply for the same position calls
        // it again.
        string[] tempStr = positionAdResult.Split('|');
        string adPostionName = tempStr[0];
        string adResult = tempStr.Length > 1 ? tempStr[1] : "0";

        if (callbackMap.ContainsKey(adPostionName) && callbackMap[adPostionName] != null)
        {
            callbackMap[adPostionName](adResult == "0");
        }
    }

    /// <summary>
    /// 弹出广告  
    /// </summary>
    /// <param name="adPostionName">广告点位名称</param>
    /// <param name="callback">回调</param>
    public void CreateAd(string adPostionName, Action<bool> callback = null)
    {
        // A later request for the same position replaces the earlier callback; a null callback is
        // stored but skipped by OnAdCallback.
        callbackMap[adPostionName] = callback;
        try
        {
            using (AndroidJavaClass javaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                AndroidJavaObject activity = javaClass.GetStatic<AndroidJavaObject>("currentActivity");
                activity.Call("unityShowAd", adPostionName, CALLBACK_OBJ, "OnAdCallback");
            }
        }
        catch (Exception e)
        {
            Debug.LogError("Unity-ShowAD:" + e);
        }
    }

    /// <summary>
    /// 广告点位是否开启
    /// </summary>
    /// <param name="adPostionName">广告点位名称</param>
    public bool IsEnabledAd(string adPostionName)
    {
        bool isEnabled = false;
        // If the Java call throws, for example where no Android activity exists, the error is
        // logged and false is returned.
        try
        {
            using (AndroidJavaClass javaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                AndroidJavaObject activity = javaClass.GetStatic<AndroidJavaObject>("currentActivity");
                isEnabled = activity.Call<bool>("unityIsEnabledAd", adPostionName);
            }
        }
        catch (Exception e)
        {
            Debug.LogError("Unity-IsEnabledAd:" + e);
        }

        return isEnabled;
    }

    /// <summary>
    /// 打点
    /// </summary>
    public void LogEvent(string key, string value = "")
    {
        try
        {
            using (AndroidJavaClass javaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                AndroidJavaObject activity = javaClass.GetStatic<AndroidJavaObject>("currentActivity");
                activity.Call("unityLogEvent", key, value);
            }
        }
        catch (Exception e)
        {
            Debug.LogError("Unity-LogEvent:" + e);
        }
    }

    /// <summary>
    /// 打点
    /// </summary>
    public void LogEvent(string key, Dictionary<string, string> dic)
    {
        try
        {
            using (AndroidJavaClass javaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                AndroidJavaObject activity = javaClass.GetStatic<AndroidJavaObject>("currentActivity");

                // The activity supplies the map object, and each pair is copied into it with put
                // before the map is sent; a null dictionary fails inside the try and is only
                // logged.
                AndroidJavaObject paramMap = activity.Call<AndroidJavaObject>("unityLogEventMap");
                foreach (var item in dic)
                {
                    paramMap.Call("put", item.Key, item.Value);
                }
                activity.Call("unityLogEvent", key, paramMap);
            }
        }
        catch (Exception e)
        {
            Debug.LogError("Unity-LogEvent:" + e);
        }
    }
}
