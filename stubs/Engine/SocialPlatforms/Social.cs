// Stand-in for UnityEngine.Social (Unity engine, not available here): there is no game service to
// sign in to, so the player is not signed in and every report answers false, unless a test's own
// call sets SignedIn; reports are logged.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        // Stand-in only: set by a test's own call, cleared by PlayGamesPlatform.SignOut.
        public static bool SignedIn;

        sealed class LocalUser : ILocalUser
        {
            public bool authenticated
            {
                get { return SignedIn; }
            }

            public void Authenticate(Action<bool> callback)
            {
                callback(SignedIn);
            }
        }

        public static ILocalUser localUser { get; } = new LocalUser();

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Debug.Log("Social: ReportProgress " + achievementID + " " + progress);
            callback(SignedIn);
        }

        public static void ShowAchievementsUI()
        {
            Debug.Log("Social: ShowAchievementsUI");
        }
    }
}
