// Stand-in for GameAnalyticsSDK.GameAnalytics (GameAnalytics SDK, not available here): each event
// is written to the log and goes nowhere else.
using UnityEngine;

namespace GameAnalyticsSDK
{
    public class GameAnalytics : MonoBehaviour
    {
        static void Send(string what)
        {
            Debug.Log("GameAnalytics: " + what);
        }

        public static void Initialize()
        {
            Send("Initialize");
        }

        public static void NewBusinessEventGooglePlay(string currency, int amount, string itemType, string itemId, string cartType, string receipt, string signature)
        {
            // The receipt and signature are left out of the log line, while GameAnalytics would
            // send them on for validation.
            Send($"NewBusinessEventGooglePlay {currency} {amount} {itemType} {itemId} {cartType}");
        }

        public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
        {
            Send($"NewResourceEvent {flowType} {currency} {amount} {itemType} {itemId}");
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01)
        {
            Send($"NewProgressionEvent {progressionStatus} {progression01}");
        }

        public static void NewDesignEvent(string eventName)
        {
            Send("NewDesignEvent " + eventName);
        }

        public static void NewDesignEvent(string eventName, float eventValue)
        {
            Send($"NewDesignEvent {eventName} {eventValue}");
        }

        public static void NewErrorEvent(GAErrorSeverity severity, string message)
        {
            Send($"NewErrorEvent {severity} {message}");
        }
    }
}
