// Stand-in for UnityEngine.Object (Unity engine, not available here).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        // Every live object, in creation order; FindObjectOfType searches it.
        internal static readonly List<Object> live = new List<Object>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();

        string m_Name = "";
        internal bool destroyed;

        public Object()
        {
            live.Add(this);
        }

        public string name
        {
            get { return NameOwner.m_Name; }
            set { NameOwner.m_Name = value; }
        }

        internal virtual Object NameOwner
        {
            get { return this; }
        }

        public override string ToString()
        {
            return destroyed ? "null" : name + " (" + GetType().FullName + ")";
        }

        static bool IsNull(Object o)
        {
            return (object)o == null || o.destroyed;
        }

        public static implicit operator bool(Object exists)
        {
            return !IsNull(exists);
        }

        public static bool operator ==(Object x, Object y)
        {
            if (IsNull(x) || IsNull(y))
                return IsNull(x) && IsNull(y);
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        // Equals and the hash stay the plain ones; only the operators compare as Unity does.
        public override bool Equals(object other)
        {
            // Unity's Equals compares as == does, so there a destroyed object equals null; here
            // Equals is reference identity, so a destroyed object never equals null.
            return base.Equals(other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        // Unity destroys at the end of the current frame.
        public static void Destroy(Object obj)
        {
            // Unity's Destroy overload that takes a delay in seconds is not present here.
            if (!IsNull(obj) && !pendingDestroy.Contains(obj))
                pendingDestroy.Add(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj))
                return;
            if (obj is GameObject go)
                go.DestroyTree();
            else if (obj is Transform)
                Debug.LogError("Destroying the transform component is not allowed: " + obj.name);
            else if (obj is Component c)
                c.DestroyComponent();
            else
                obj.MarkDestroyed();
        }

        internal void MarkDestroyed()
        {
            destroyed = true;
            live.Remove(this);
            if (this is Component c)
                Component.ticking.Remove(c);
        }

        internal static void ProcessPendingDestroys()
        {
            while (pendingDestroy.Count > 0)
            {
                Object o = pendingDestroy[0];
                pendingDestroy.RemoveAt(0);
                DestroyImmediate(o);
            }
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Clone(original, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Clone(original, parent, t => { t.position = position; t.rotation = rotation; });
        }

        static Object Clone(Object original, Transform parent, Action<Transform> place)
        {
            GameObject source = original is Component oc ? oc.gameObject : original as GameObject;
            // A null original is not checked here, so GetType below throws a
            // NullReferenceException; Unity throws an ArgumentException saying the object to
            // instantiate is null.
            if (source == null)
            {
                // An asset: same type, serialized fields copied.
                Object asset = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, asset, new Dictionary<object, object>(ReferenceEqualityComparer.Instance), 0);
                asset.name = original.name + "(Clone)";
                return asset;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            Component.suspend++;
            GameObject copy;
            try
            {
                copy = CloneTree(source, map);
                copy.name = source.name + "(Clone)";
                foreach (var pair in new List<KeyValuePair<object, object>>(map))
                {
                    if (pair.Key is Component && !(pair.Key is Transform))
                        CopyFields(pair.Key, pair.Value, map, 0);
                }
                if (parent != null)
                    copy.transform.SetParent(parent, false);
                place?.Invoke(copy.transform);
            }
            finally
            {
                Component.suspend--;
            }
            copy.Refresh();
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name);
            map[source] = copy;
            copy.layer = source.layer;
            copy.SetActive(source.activeSelf);
            foreach (Component c in source.components)
            {
                Component cc = c is RectTransform ? copy.AddComponent(typeof(RectTransform)) : c is Transform ? copy.transform : copy.AddComponent(c.GetType());
                if (c is Behaviour b)
                    ((Behaviour)cc).enabled = b.enabled;
                map[c] = cc;
            }
            Transform t = source.transform;
            t.CopyTo(copy.transform);
            foreach (Transform child in t.children)
                CloneTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map, int depth)
        {
            foreach (var f in SerializedFields.Of(from.GetType()))
                f.SetValue(to, CopyValue(f.FieldType, f.GetValue(from), map, depth));
        }

        static object CopyValue(Type t, object v, Dictionary<object, object> map, int depth)
        {
            if (v == null || t.IsPrimitive || t.IsEnum || v is string)
                return v;
            // As with Unity's Instantiate, a reference to an object inside the copied tree points
            // to its clone, and a reference to an object outside the tree stays shared.
            if (v is Object o)
                return map.TryGetValue(o, out var copy) ? copy : o;
            Type e = SerializedFields.ElementType(t);
            if (t.IsArray)
            {
                var a = (Array)v;
                var r = Array.CreateInstance(e, a.Length);
                for (int i = 0; i < a.Length; i++)
                    r.SetValue(CopyValue(e, a.GetValue(i), map, depth), i);
                return r;
            }
            if (e != null)
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (var item in (IList)v)
                    list.Add(CopyValue(e, item, map, depth));
                return list;
            }
            // A plain class nested more than ten levels deep is left null, as with Unity's
            // serialization depth limit of ten.
            if (depth >= 10)
                return null;
            object n = Activator.CreateInstance(v.GetType(), true);
            CopyFields(v, n, map, depth + 1);
            return n;
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (var o in live)
            {
                if (type.IsInstanceOfType(o) && IsActive(o))
                    return o;
            }
            return null;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var r = new List<T>();
            foreach (var o in live)
            {
                if (o is T t && IsActive(o))
                    r.Add(t);
            }
            return r.ToArray();
        }

        static bool IsActive(Object o)
        {
            GameObject go = o is Component c ? c.gameObject : o as GameObject;
            return go == null || go.activeInHierarchy;
        }
    }
}
