// Stand-in for UnityEngine.Social (Unity engine, not available here): there is no game service to
// sign in to, so the player is never signed in and every report answers false.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        sealed class LocalUser : ILocalUser
        {
            public bool authenticated
            {
                get { return false; }
            }

            public void Authenticate(Action<bool> callback)
            {
                callback(false);
            }
        }

        public static ILocalUser localUser { get; } = new LocalUser();

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            callback(false);
        }

        public static void ShowAchievementsUI()
        {
            Debug.Log("Social: ShowAchievementsUI (not signed in)");
        }
    }
}
