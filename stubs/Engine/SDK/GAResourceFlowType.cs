// Stand-in for GameAnalyticsSDK.GAResourceFlowType (GameAnalytics SDK, not available here).
namespace GameAnalyticsSDK
{
    public enum GAResourceFlowType
    {
        Undefined = 0,
        Source = 1,
        Sink = 2
    }
}
