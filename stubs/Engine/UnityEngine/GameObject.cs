// Stand-in for UnityEngine.GameObject (Unity engine, not available here).
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool m_Active = true;
        bool dying;
        // The scene it was made in; a child belongs to the scene of its root.
        internal SceneManager.SceneData ownScene;

        /// <summary>
        /// Any value is kept here; Unity rejects layers outside 0 to 31 with an error.
        /// </summary>
        public int layer { get; set; }

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            ownScene = SceneManager.loading ?? SceneManager.active;
            Attach(typeof(Transform));
        }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public bool activeSelf
        {
            get { return m_Active; }
        }

        public bool activeInHierarchy
        {
            get { return m_Active && !dying && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public Scene scene
        {
            get
            {
                Transform t = transform;
                while (t.parent != null)
                    t = t.parent;
                return new Scene { data = t.gameObject.ownScene };
            }
        }

        public void SetActive(bool value)
        {
            if (m_Active == value)
                return;
            m_Active = value;
            Refresh();
        }

        internal void Refresh()
        {
            foreach (var c in components.ToArray())
                c.Sync();
            foreach (var child in transform.children.ToArray())
                child.gameObject.Refresh();
        }

        // This object and all below it, depth first, parents before children.
        internal List<GameObject> Tree()
        {
            var r = new List<GameObject>();
            AddTree(r);
            return r;
        }

        void AddTree(List<GameObject> r)
        {
            r.Add(this);
            foreach (var child in transform.children)
                child.gameObject.AddTree(r);
        }

        internal void DestroyTree()
        {
            if (dying)
                return;
            dying = true;
            Refresh();
            var tree = Tree();
            foreach (var go in tree)
            {
                foreach (var c in go.components.ToArray())
                    c.SendDestroy();
            }
            foreach (var go in tree)
            {
                foreach (var c in go.components)
                    c.MarkDestroyed();
                go.MarkDestroyed();
            }
            transform.Detach();
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
            {
                if (c is T t)
                    return t;
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            return components.Find(type.IsInstanceOfType);
        }

        public T[] GetComponents<T>()
        {
            var r = new List<T>();
            foreach (var c in components)
            {
                if (c is T t)
                    r.Add(t);
            }
            return r.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var r = new List<T>();
            foreach (var go in Tree())
            {
                if (!includeInactive && !go.activeInHierarchy)
                    continue;
                foreach (var c in go.components)
                {
                    if (c is T t)
                        r.Add(t);
                }
            }
            return r.ToArray();
        }

        // Like Unity, only active objects are searched.
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy)
                    continue;
                var c = t.gameObject.GetComponent<T>();
                if (c != null)
                    return c;
            }
            return default(T);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>
        /// DisallowMultipleComponent and RequireComponent are not honoured here; Unity refuses a
        /// second component of a disallowed type and adds required components first.
        /// </summary>
        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(RectTransform))
                return transform as RectTransform ?? ((Transform)Attach(componentType)).Replace(transform);
            var c = Attach(componentType);
            c.Sync();
            return c;
        }

        Component Attach(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            components.Add(c);
            return c;
        }
    }
}
