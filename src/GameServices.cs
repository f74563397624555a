using System;
using UnityEngine;
using GooglePlayGames;
using Achievements;

/// <summary>
/// Google Play Games sign-in through Social, the achievements UI and cloud saves.
/// </summary>
public static class GameServices
{
    /// <summary>
    /// Raised with a cloud save and its play time when one arrives; none arrives here, as nothing raises it.
    /// </summary>
    public static Action<SaveGame, TimeSpan> OnNewSaveGame;

    public static void Initialize()
    {
        PlayGamesPlatform.Activate();
        LoadGooglePlayServices(false, null);
    }

    /// <summary>
    /// Signs in unless already signed in; the callback runs either way once the attempt ends.
    /// </summary>
    public static void LoadGooglePlayServices(bool interactive, Action callback)
    {
        if (Social.localUser.authenticated)
        {
            callback?.Invoke();
            return;
        }

        Social.localUser.Authenticate(success => callback?.Invoke());
    }

    public static void ShowAchievements(Action callback)
    {
        // Signs in first if needed; without a signed-in user there is no UI to show.
        LoadGooglePlayServices(true, () =>
        {
            if (Social.localUser.authenticated)
            {
                AchievementManager.Instance.ShowAchievementUI(callback);
            }
            else
            {
                callback?.Invoke();
            }
        });
    }
}
