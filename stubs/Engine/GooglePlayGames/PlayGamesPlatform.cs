// Stand-in for GooglePlayGames.PlayGamesPlatform (Google Play Games plugin, not available here):
// never signed in.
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
        }
    }
}
