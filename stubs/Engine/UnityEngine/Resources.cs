// Stand-in for UnityEngine.Resources (Unity engine, not available here).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    // Assets are JSON files in Resources/ beside the assemblies, read with the JsonUtility rules.
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object
        {
            string key = typeof(T).FullName + ":" + path;
            if (cache.TryGetValue(key, out var cached) && cached)
                return (T)cached;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            Object asset;
            // A missing file yields null, as in Unity, except for a Sprite, which is created empty
            // here instead.
            if (File.Exists(file))
            {
                asset = (Object)Activator.CreateInstance(typeof(T), true);
                JsonUtility.FromJsonOverwrite(File.ReadAllText(file), asset);
            }
            else if (typeof(T) == typeof(Sprite))
                asset = new Sprite();
            else
                return null;
            asset.name = Path.GetFileName(path);
            cache[key] = asset;
            return (T)asset;
        }
    }
}
