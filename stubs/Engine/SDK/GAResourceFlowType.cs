// Stand-in for GameAnalyticsSDK.GAResourceFlowType (GameAnalytics SDK, not available here).
namespace GameAnalyticsSDK
{
    public enum GAResourceFlowType
    {
        Source = 1,
        Sink = 2
    }
}
