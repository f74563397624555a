/*
 * Shows rewarded videos through IronSource. Start initialises the SDK, OnEnable and OnDisable
 * attach and detach the reward and close handlers, and the pause calls are passed on to the SDK.
 * ShowVideo starts a video and then waits for the close event, while GotReward reports the flag
 * that the reward handler sets.
 */
using System.Collections;

/// <summary>
/// Rewarded videos through IronSource.
/// </summary>
public class IronSourceProvider : AdProvider
{
    const string AppKey = "dino_android";

    bool rewarded;
    bool closed;

    public override bool VRAvailable => IronSource.Agent.isRewardedVideoAvailable();
    public override bool GotReward => rewarded;

    public override void Start()
    {
        IronSource.Agent.init(AppKey);
    }

    public override void OnEnable()
    {
        // Each subscription here has a matching removal in OnDisable, so enabling twice in a row
        // would run the handlers twice.
        IronSourceEvents.onRewardedVideoAdRewardedEvent += OnRewarded;
        IronSourceEvents.onRewardedVideoAdClosedEvent += OnClosed;
    }

    public override void OnDisable()
    {
        IronSourceEvents.onRewardedVideoAdRewardedEvent -= OnRewarded;
        IronSourceEvents.onRewardedVideoAdClosedEvent -= OnClosed;
    }

    public override void OnPause()
    {
        IronSource.Agent.onApplicationPause(true);
    }

    public override void OnResume()
    {
        IronSource.Agent.onApplicationPause(false);
    }

    /// <summary>
    /// Runs until the video is closed; GotReward then tells whether it was watched to the reward.
    /// </summary>
    public override IEnumerator ShowVideo()
    {
        // Both flags are cleared before the availability check, so with no video GotReward is
        // false and the coroutine ends at once.
        rewarded = false;
        closed = false;

        if (!VRAvailable)
        {
            yield break;
        }

        IronSource.Agent.showRewardedVideo();

        while (!closed)
        {
            yield return null;
        }
    }

    void OnRewarded(IronSourcePlacement placement)
    {
        rewarded = true;
    }

    void OnClosed()
    {
        closed = true;
    }
}
