// Stand-in for UnityEngine.Application (Unity engine, not available here): an Android player.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        internal static void Raise(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }

        public static RuntimePlatform platform
        {
            // Fixed value here; Unity reports the platform it actually runs on.
            get { return RuntimePlatform.Android; }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        public static string identifier
        {
            get { return "com.dinos.idle"; }
        }

        // GAME_DATA_DIR, else a folder under the user's home; made if it can be, as Unity's never throws.
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "dino-game");
                try { Directory.CreateDirectory(path); }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException) { }
                return path;
            }
        }

        public static void Quit()
        {
            HostLoop.QuitRequested = true;
            HostLoop.Broadcast(m => m.OnApplicationQuit);
        }

        public static void OpenURL(string url)
        {
            // Only logs the address; Unity opens it.
            Debug.Log("OpenURL " + url);
        }
    }
}
