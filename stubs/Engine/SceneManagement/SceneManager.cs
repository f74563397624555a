// Stand-in for UnityEngine.SceneManagement.SceneManager (Unity engine, not available here).
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    // Scenes are made by the builders that the host registers (HostLoop.RegisterScene).
    public class SceneManager
    {
        internal sealed class Builder
        {
            internal string name;
            internal int buildIndex;
            internal Func<GameObject> build;
        }

        internal sealed class SceneData
        {
            internal string name;
            internal int buildIndex;
            internal bool loaded;
        }

        internal static readonly List<Builder> builders = new List<Builder>();
        static readonly List<SceneData> scenes = new List<SceneData>();
        static readonly List<KeyValuePair<AsyncOperation, Action>> pending = new List<KeyValuePair<AsyncOperation, Action>>();
        static Builder queued;
        internal static SceneData loading, active;

        public static void LoadScene(int sceneBuildIndex)
        {
            LoadSingle(Find(b => b.buildIndex == sceneBuildIndex && sceneBuildIndex >= 0, "#" + sceneBuildIndex));
        }

        public static void LoadScene(string sceneName)
        {
            LoadSingle(Find(b => b.name == sceneName, sceneName));
        }

        // Inside a frame the load happens at its end, as Unity defers it.
        static void LoadSingle(Builder b)
        {
            if (b == null)
                return;
            if (HostLoop.inFrame)
                queued = b;
            else
                Load(b, LoadSceneMode.Single);
        }

        internal static void LoadQueued()
        {
            Builder b = queued;
            queued = null;
            if (b != null)
                Load(b, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            return Queue(Find(b => b.buildIndex == sceneBuildIndex && sceneBuildIndex >= 0, "#" + sceneBuildIndex), mode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            return Queue(Find(b => b.name == sceneName, sceneName), mode);
        }

        static AsyncOperation Queue(Builder b, LoadSceneMode mode)
        {
            if (b == null)
                return null;
            var op = new AsyncOperation();
            pending.Add(new KeyValuePair<AsyncOperation, Action>(op, () => Load(b, mode)));
            return op;
        }

        // At the start of the next frame.
        internal static void CompletePending()
        {
            var list = pending.ToArray();
            pending.Clear();
            foreach (var p in list)
            {
                p.Value?.Invoke();
                p.Key.isDone = true;
            }
        }

        static Builder Find(Predicate<Builder> match, string what)
        {
            Builder b = builders.Find(match);
            if (b == null)
                Debug.LogError("Scene '" + what + "' couldn't be loaded because it has not been added to the build settings");
            return b;
        }

        static void Load(Builder b, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var o in Object.live.ToArray())
                {
                    if (o is GameObject go && go.transform.parent == null)
                        Object.DestroyImmediate(go);
                }
                Clear();
            }
            var data = new SceneData { name = b.name, buildIndex = b.buildIndex, loaded = true };
            scenes.Add(data);
            if (active == null)
                active = data;
            var scene = new Scene { data = data };
            SceneData previous = loading;
            loading = data;
            Component.suspend++;
            try
            {
                b.build();
                foreach (var root in scene.GetRootGameObjects())
                    SceneFill.Fill(root);
            }
            finally
            {
                Component.suspend--;
                loading = previous;
            }
            foreach (var root in scene.GetRootGameObjects())
                root.Refresh();
        }

        internal static void Clear()
        {
            foreach (var s in scenes)
                s.loaded = false;
            scenes.Clear();
            active = null;
        }

        internal static void Reset()
        {
            Clear();
            pending.Clear();
            queued = null;
        }

        public static Scene GetSceneByBuildIndex(int buildIndex)
        {
            return new Scene { data = scenes.Find(s => s.buildIndex == buildIndex && buildIndex >= 0) };
        }

        public static Scene GetSceneByName(string name)
        {
            return new Scene { data = scenes.Find(s => s.name == name) };
        }

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            // Unity refuses to unload the last loaded scene, while here it is unloaded too and no
            // scene is left active.
            if (!scene.isLoaded)
                return null;
            foreach (var root in scene.GetRootGameObjects())
                Object.DestroyImmediate(root);
            scene.data.loaded = false;
            scenes.Remove(scene.data);
            if (active == scene.data)
                active = scenes.Count > 0 ? scenes[0] : null;
            var op = new AsyncOperation();
            pending.Add(new KeyValuePair<AsyncOperation, Action>(op, null));
            return op;
        }
    }
}
