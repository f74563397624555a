// Stand-in for UnityEngine.SceneManagement.Scene (Unity engine, not available here).
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal SceneManager.SceneData data;

        public string name
        {
            get { return data?.name; }
        }

        public int buildIndex
        {
            get { return data != null ? data.buildIndex : -1; }
        }

        public bool isLoaded
        {
            get { return data != null && data.loaded; }
        }

        /// <summary>
        /// Unity also counts a scene that is still loading as valid.
        /// </summary>
        public bool IsValid()
        {
            return isLoaded;
        }

        public GameObject[] GetRootGameObjects()
        {
            var roots = new List<GameObject>();
            foreach (var o in Object.live)
            {
                if (o is GameObject go && go.transform.parent == null && go.ownScene == data && data != null)
                    roots.Add(go);
            }
            return roots.ToArray();
        }
    }
}
