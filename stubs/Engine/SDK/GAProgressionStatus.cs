// Stand-in for GameAnalyticsSDK.GAProgressionStatus (GameAnalytics SDK, not available here).
namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus
    {
        Start = 1,
        Complete = 2,
        Fail = 3
    }
}
