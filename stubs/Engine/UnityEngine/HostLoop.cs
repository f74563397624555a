// Stand-in only: the few calls with which host/ plays Unity's part (not a Unity API).
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class HostLoop
    {
        public const float FrameTime = 1f / 30f;

        internal static double time;
        internal static int frame;
        internal static bool inFrame;
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

        public static bool QuitRequested { get; internal set; }

        // Scene builders: name -> function that makes the scene's root GameObject (scenes have one root here).
        // buildIndex < 0 means "no build index" (loaded by name only).
        public static void RegisterScene(string name, int buildIndex, Func<GameObject> build)
        {
            SceneManager.builders.Add(new SceneManager.Builder { name = name, buildIndex = buildIndex, build = build });
        }

        public static void ClearScenes()
        {
            SceneManager.builders.Clear();
        }

        /// <summary>
        /// Each frame adds exactly FrameTime and sends no FixedUpdate, unlike Unity's player loop.
        /// </summary>
        public static void Step()
        {
            inFrame = true;
            frame++;
            time += FrameTime;
            down.Clear();
            down.UnionWith(pressed);
            pressed.Clear();
            SceneManager.CompletePending();
            foreach (var c in Component.ticking.ToArray())
            {
                if (!c.started && Runs(c))
                {
                    c.started = true;
                    if (Messages.Send(c, c.messages.Start) is System.Collections.IEnumerator routine && c is MonoBehaviour mb)
                        mb.StartCoroutine(routine);
                }
            }
            Send(m => m.Update);
            Coroutine.Tick();
            Send(m => m.LateUpdate);
            Object.ProcessPendingDestroys();
            inFrame = false;
            SceneManager.LoadQueued();
            down.Clear();
        }

        public static void Step(float seconds)
        {
            double end = time + seconds - 1e-6;
            while (time < end)
                Step();
        }

        public static void PressKey(KeyCode key)
        {
            pressed.Add(key);
        }

        // As on Android: the focus goes before the pause and comes back after the resume.
        public static void Pause(bool paused)
        {
            if (paused)
                Broadcast(m => m.OnApplicationFocus, false);
            Broadcast(m => m.OnApplicationPause, paused);
            if (!paused)
                Broadcast(m => m.OnApplicationFocus, true);
        }

        public static void Reset()
        {
            foreach (var o in Object.live.ToArray())
            {
                if (o is GameObject go && go.transform.parent == null)
                    Object.DestroyImmediate(go);
            }
            foreach (var o in Object.live.ToArray())
                o.destroyed = true;
            Object.live.Clear();
            Component.ticking.Clear();
            Object.pendingDestroy.Clear();
            Coroutine.running.Clear();
            SceneManager.Reset();
            PlayerPrefs.prefs.Clear();
            Resources.cache.Clear();
            Random.rng = new System.Random(0);
            time = 0;
            frame = 0;
            pressed.Clear();
            down.Clear();
            QuitRequested = false;
        }

        static bool Runs(Component c)
        {
            return !c.destroyed && c.awake && c.IsEnabled && c.gameObject.activeInHierarchy;
        }

        static void Send(Func<Messages, System.Reflection.MethodInfo> message)
        {
            foreach (var c in Component.ticking.ToArray())
            {
                var m = message(c.messages);
                if (m != null && c.started && Runs(c))
                    Messages.Send(c, m);
            }
        }

        // To every script of an active object, as Unity sends application events.
        internal static void Broadcast(Func<Messages, System.Reflection.MethodInfo> message, params object[] args)
        {
            foreach (var o in Object.live.ToArray())
            {
                var c = o as Component;
                var m = c != null ? message(c.messages) : null;
                if (m != null && c.awake && !c.destroyed && c.gameObject.activeInHierarchy)
                    Messages.Send(c, m, args);
            }
        }
    }
}
