// Stand-in for GooglePlayGames.PlayGamesPlatform (Google Play Games plugin, not available here):
// signed in only through Social's stand-in, and SignOut signs out of it.
using UnityEngine;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        public static void Activate()
        {
            Debug.Log("PlayGamesPlatform: Activate");
        }

        public void SignOut()
        {
            Debug.Log("PlayGamesPlatform: SignOut");
            Social.SignedIn = false;
        }
    }
}
