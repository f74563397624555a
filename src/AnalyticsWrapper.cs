/*
 * Static facade over the GameAnalytics SDK. Each method forwards to one GameAnalytics call, with
 * spend and gain mapped to sink and source resource flows, and level start, fail and complete
 * mapped to progression statuses.
 */
using UnityEngine;
using GameAnalyticsSDK;

public static class AnalyticsWrapper
{
    /// <summary>
    /// Passed unchanged with every business event; it stays null until other code assigns it.
    /// </summary>
    public static string androidSignature;

    /// <summary>
    /// The static constructor runs before the first use of any member, so GameAnalytics is
    /// initialized before the first event is sent.
    /// </summary>
    static AnalyticsWrapper()
    {
        GameAnalytics.Initialize();
    }

    public static void BussinessEvent(string currency, int amount, string itemType, string itemId, string cartType, string receipt)
    {
        GameAnalytics.NewBusinessEventGooglePlay(currency, amount, itemType, itemId, cartType, receipt, androidSignature);
    } 

    public static void SpendResourceEvent(string currency, float amount, string itemType, string itemId)
    {
        GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, currency, amount, itemType, itemId);
    }

    public static void GainResourceEvent(string currency, float amount, string itemType, string itemId)
    {
        GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, currency, amount, itemType, itemId);
    }

    public static void LevelStarted(string level)
    {
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, level);
    }

    public static void LevelFailed(string level)
    {
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Fail, level);
    }

    public static void LevelCompleted(string level)
    {
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, level);
    }

    public static void DesignEvent(string eventName, float eventValue)
    {
        GameAnalytics.NewDesignEvent(eventName, eventValue);
    }

    public static void DesignEvent(string eventName)
    {
        GameAnalytics.NewDesignEvent(eventName);
    }

    public static void ErrorEvent(int severity, string error)
    {
        // The integer is cast straight to GAErrorSeverity, so callers must pass a value that enum
        // defines.
        GameAnalytics.NewErrorEvent((GAErrorSeverity)severity, error);
    }
}
