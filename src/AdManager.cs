/*
 * Runs rewarded-video ads through a swappable provider that starts as a null provider and becomes
 * the IronSource one in Start. Lifecycle and pause callbacks go to whichever provider is current.
 */
using UnityEngine;
using MoPubInternal.ThirdParty.MiniJSON;
using System.Collections;
using System;
using Achievements;

public class AdManager : SingletonMonoBehaviour<AdManager>
{
    AdProvider provider = new NullProvider();

    public event Action<string> onShowVideoSuccess;

    void Start()
    {
        provider = new IronSourceProvider();
        provider.Start();
        // Unity calls OnEnable before Start, so the first OnEnable reached the null provider; this
        // call enables the new one.
        provider.OnEnable();
    }

    void OnEnable()
    {
        provider.OnEnable();
    }
    void OnDisable()
    {
        provider.OnDisable();
    }

    public bool VRAvailable
    {
        get
        {
            return provider.VRAvailable;
        }
    }

    public bool ShowingVideo { get; private set; }
    public IEnumerator ShowVideo(Action onSuccess, Action onFailure)
    {
        this.ShowingVideo = true;
        AudioListener.volume = 0;
        // Stepping the provider's enumerator by hand and yielding each Current makes this
        // coroutine wait until the provider's video flow ends.
        IEnumerator subroutine = provider.ShowVideo();
        while (subroutine.MoveNext())
        {
            yield return subroutine.Current;
        }
        AudioListener.volume = 1;
        if (this.provider.GotReward)
        {
            if (onSuccess != null)
            {
                onSuccess.Invoke();
                // The event is raised only when a success callback was passed, and it always names
                // IronSource.
                if (onShowVideoSuccess != null)
                {
                    onShowVideoSuccess("IronSource");
                }
            }
        }
        else if (onFailure != null)
        {
            onFailure.Invoke();
        }
        this.ShowingVideo = false;
    }

    private void OnApplicationPause(bool isPaused)
    {
        if (isPaused)
        {
            provider.OnPause();
        }
        else
        {
            provider.OnResume();
        }
    }
}
