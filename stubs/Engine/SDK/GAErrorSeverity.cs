// Stand-in for GameAnalyticsSDK.GAErrorSeverity (GameAnalytics SDK, not available here).
namespace GameAnalyticsSDK
{
    public enum GAErrorSeverity
    {
        Undefined = 0,
        Debug = 1,
        Info = 2,
        Warning = 3,
        Error = 4,
        Critical = 5
    }
}
