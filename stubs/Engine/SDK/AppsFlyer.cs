// Stand-in for AppsFlyer (AppsFlyer Unity plugin, not available here): each call goes to the log only.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AppsFlyer : MonoBehaviour
{
    public static void setAppsFlyerKey(string key)
    {
        Debug.Log("AppsFlyer: setAppsFlyerKey " + key);
    }

    public static void setAppID(string appleAppId)
    {
        Debug.Log("AppsFlyer: setAppID " + appleAppId);
    }

    public static void init(string devKey, string callbackObjectName)
    {
        Debug.Log("AppsFlyer: init " + devKey + " " + callbackObjectName);
    }

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        Debug.Log("AppsFlyer: trackRichEvent " + eventName + " " + string.Join(", ", eventValues.Select(p => p.Key + "=" + p.Value)));
    }
}
