// Stand-in for the Android device side that AndroidJavaClass reaches: the game's activity with its
// ad and analytics methods, a parameter map and the vibrator service. Each C# class is named after
// the Java class it stands for. No ad is shown and nothing is sent: the ad service's answer is a
// setting, ANDROID_AD_RESULT ("0", watched to the end, by default), and whether ad positions are
// enabled is ANDROID_AD_ENABLED ("true" by default). Events and vibrations are printed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.unity3d.player
{
    public class UnityPlayer
    {
        public static UnityPlayerActivity currentActivity = new UnityPlayerActivity();
    }

    public class UnityPlayerActivity
    {
        /// <summary>
        /// Answers as the ad service would, by sending "position|result" to the object's method.
        /// </summary>
        public void unityShowAd(string position, string objectName, string method)
        {
            string result = Environment.GetEnvironmentVariable("ANDROID_AD_RESULT") ?? "0";
            Console.WriteLine("[Ad] " + position + " -> " + result);
            GameObject.Find(objectName).SendMessage(method, position + "|" + result);
        }

        public bool unityIsEnabledAd(string position)
        {
            return Environment.GetEnvironmentVariable("ANDROID_AD_ENABLED") != "false";
        }

        public void unityLogEvent(string key, string value)
        {
            Console.WriteLine("[Event] " + key + " " + value);
        }

        public void unityLogEvent(string key, java.util.HashMap map)
        {
            Console.WriteLine("[Event] " + key + " " + map);
        }

        public java.util.HashMap unityLogEventMap()
        {
            return new java.util.HashMap();
        }

        public object getSystemService(string name)
        {
            return name == "vibrator" ? new android.os.Vibrator() : null;
        }
    }
}

namespace java.util
{
    public class HashMap
    {
        Dictionary<string, string> map = new Dictionary<string, string>();

        public void put(string key, string value)
        {
            map[key] = value;
        }

        public override string ToString()
        {
            List<string> pairs = new List<string>();
            foreach (KeyValuePair<string, string> pair in map)
            {
                pairs.Add(pair.Key + "=" + pair.Value);
            }
            return "{" + string.Join(", ", pairs) + "}";
        }
    }
}

namespace android.os
{
    public class Vibrator
    {
        public void vibrate(long milliseconds)
        {
            Console.WriteLine("[Vibrator] " + milliseconds + " ms");
        }
    }
}
