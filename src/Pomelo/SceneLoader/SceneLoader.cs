/*
 * Batches additive scene loads for a context. A RequestBatch pairs each scene name with a
 * callback. WaitUntilDone, run as a coroutine, starts every load before it waits on any of them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Pomelo.SceneLoader
{
    public class SceneLoader
    {
        public enum Context
        {
            Game
        }

        /// <summary>
        /// Scenes queued with AddScene load additively in WaitUntilDone, which then calls each
        /// callback with its scene's root, in the order they were added.
        /// </summary>
        public class RequestBatch
        {
            /// <summary>
            /// These are parallel lists: callbacks[i] belongs to scenes[i].
            /// </summary>
            List<string> scenes = new List<string>();
            List<Action<GameObject>> callbacks = new List<Action<GameObject>>();

            public RequestBatch(Context context)
            {
            }

            public void AddScene(string sceneName, Action<GameObject> onLoaded)
            {
                scenes.Add(sceneName);
                callbacks.Add(onLoaded);
            }

            public IEnumerator WaitUntilDone()
            {
                var operations = new List<AsyncOperation>();
                foreach (var scene in scenes)
                {
                    operations.Add(SceneManager.LoadSceneAsync(scene, LoadSceneMode.Additive));
                }

                // Waiting in list order still ends only when all loads are done, since every load
                // has already started.
                foreach (var operation in operations)
                {
                    while (!operation.isDone)
                    {
                        yield return null;
                    }
                }

                for (int i = 0; i < scenes.Count; i++)
                {
                    // A null callback only skips its own scene.
                    if (callbacks[i] != null)
                    {
                        // The scene is found by its name, and the callback gets the first root
                        // object of that scene.
                        callbacks[i](SceneManager.GetSceneByName(scenes[i]).GetRootGameObjects()[0]);
                    }
                }
            }
        }
    }
}
