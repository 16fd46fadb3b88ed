/*
 * Game-facing static wrapper over LorbetraSdkUtil that keys ad requests and events by the
 * ADTrigger enum name. Each video request logs "<name>_Click" before showing, then
 * "<name>_Complete" or "<name>_Fail" from the ad result.
 */
using System;
using System.Collections.Generic;

public static class SDKManager
{
    public static void Init()
    {
        LorbetraSdkUtil.GetInstance();
    }

    public static void ShowInsertVideo(bool isLORBETRA = false)
    {
        if (isLORBETRA)
        {
            ShowVideo(ADTrigger.InsertVideo);
        }
    }
    /// <summary>
    /// For ADTrigger.InsertVideo the events are "InsertVideo_Click", then either
    /// "InsertVideo_Complete" with VideoCallBack invoked, or "InsertVideo_Fail" with no callback.
    /// </summary>
    public static void ShowVideo(ADTrigger aDTrigger, System.Action VideoCallBack = null)
    {
        LogEvent(GetTriggerName(aDTrigger) + "_Click", "");
        LorbetraSdkUtil.GetInstance().CreateAd(GetTriggerName(aDTrigger), (result) =>{

            if (result)
            {
                LogEvent(GetTriggerName(aDTrigger) + "_Complete", "");
                VideoCallBack?.Invoke();
            }
            else
            {
                LogEvent(GetTriggerName(aDTrigger) + "_Fail", "");
            }
        });
    }

    static Dictionary<string, string> dicValue = new Dictionary<string, string>();
    public static void ShowBanner(bool isShow = true)
    {
    }
    static string GetTriggerName(ADTrigger aDTrigger)
    {
        return aDTrigger.ToString();
    }
    public static bool IsEnabledAd(ADTrigger aDTrigger)
    {
        return LorbetraSdkUtil.GetInstance().IsEnabledAd(GetTriggerName(aDTrigger));
    }

    public static void LogEvent(string pointName, string value = "")
    {
        LorbetraSdkUtil.GetInstance().LogEvent(pointName, value);
    }

    public static void LogEvent(string pointName, params LogEventParams[] value)
    {
        // The static dictionary is shared by every call, so it is cleared first; a repeated key
        // keeps the last value.
        dicValue.Clear();
        for (int i = 0; i < value.Length; i++)
        {
            dicValue[value[i].Key] = value[i].Value;
        }
        LorbetraSdkUtil.GetInstance().LogEvent(pointName, dicValue);
    }
}

/// <summary>
/// Holds one key/value pair for the params overload of LogEvent; both are fixed at construction.
/// </summary>
public class LogEventParams
{
    string key;
    public string Key { get => key; private set => key = value; }
    string value;
    public string Value { get => value; private set => this.value = value; }

    public LogEventParams(string key, string value = "")
    {
        Key = key;
        Value = value;
    }
}
