// Stand-in for IronSource (IronSource SDK, not available here): once initialized a rewarded video is
// always available, and showing one runs it to the end at once and grants its reward.
using UnityEngine;

public class IronSource
{
    public static IronSource Agent { get; } = new IronSource();

    bool initialized;

    public void init(string appKey)
    {
        Debug.Log("IronSource: init " + appKey);
        initialized = true;
    }

    public bool isRewardedVideoAvailable()
    {
        return initialized;
    }

    public void showRewardedVideo()
    {
        Debug.Log("IronSource: showRewardedVideo");
        IronSourceEvents.RewardedVideoWatched(new IronSourcePlacement());
    }

    public void onApplicationPause(bool paused)
    {
    }
}
