/*
 * A single shared instance that reports the Social sign-in state and signs out through
 * PlayGamesPlatform.
 */
using UnityEngine;
using GooglePlayGames;

public class GooglePlayManager
{
    public static GooglePlayManager Instance { get; } = new GooglePlayManager();

    public bool LoggedIn => Social.localUser.authenticated;

    public void Logout()
    {
        PlayGamesPlatform.Instance.SignOut();
    }
}
