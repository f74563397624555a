// Stand-in for UnityEngine.PlayerPrefs (Unity engine, not available here): kept in memory.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, string> prefs = new Dictionary<string, string>();

        public static void SetString(string key, string value)
        {
            prefs[key] = value;
        }

        public static string GetString(string key)
        {
            return prefs.TryGetValue(key, out var value) ? value : "";
        }
    }
}
