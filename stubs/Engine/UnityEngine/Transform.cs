// Stand-in for UnityEngine.Transform (Unity engine, not available here).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Stores a parent, a child list and local position, rotation and scale, and derives world
    /// position and rotation by walking up the parents. Reparenting goes through SetParent, which
    /// takes the transform out of its old parent's children and then refreshes its GameObject.
    /// </summary>
    public class Transform : Component
    {
        Transform m_Parent;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 m_LocalPosition;
        Quaternion m_LocalRotation = Quaternion.identity;
        Vector3 m_LocalScale = Vector3.one;

        protected Transform()
        {
        }

        public Vector3 localPosition
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return m_LocalRotation; }
            set { m_LocalRotation = value; }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        public Vector3 position
        {
            get { return m_Parent != null ? m_Parent.TransformPoint(m_LocalPosition) : m_LocalPosition; }
            set { m_LocalPosition = m_Parent != null ? m_Parent.InverseTransformPoint(value) : value; }
        }

        public Quaternion rotation
        {
            get { return m_Parent != null ? m_Parent.rotation * m_LocalRotation : m_LocalRotation; }
            set { m_LocalRotation = m_Parent != null ? Quaternion.Inverse(m_Parent.rotation) * value : value; }
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 local = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, p);
            return m_Parent != null ? m_Parent.TransformPoint(local) : local;
        }

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            Vector3 p = m_Parent != null ? m_Parent.InverseTransformPoint(position) : position;
            p = Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition);
            return new Vector3(Div(p.x, m_LocalScale.x), Div(p.y, m_LocalScale.y), Div(p.z, m_LocalScale.z));
        }

        static float Div(float a, float b)
        {
            return b == 0 ? 0 : a / b;
        }

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value); }
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, m_Parent))
                return;
            Vector3 pos = position;
            Quaternion rot = rotation;
            GameObject go = gameObject;
            go.ownScene = go.scene.data;
            Detach();
            m_Parent = p;
            if (p != null)
                p.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
            }
            go.Refresh();
        }

        internal void Detach()
        {
            if (m_Parent != null)
                m_Parent.children.Remove(this);
            m_Parent = null;
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        // A direct child, or a path of names such as "a/b".
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (var part in n.Split('/'))
            {
                t = t.children.Find(c => c.name == part);
                if (t == null)
                    return null;
            }
            return t;
        }

        public int GetSiblingIndex()
        {
            // A root transform always reports 0 here, while Unity gives its place among the
            // scene's root objects.
            return m_Parent != null ? m_Parent.children.IndexOf(this) : 0;
        }

        public void SetSiblingIndex(int index)
        {
            // On a root this returns without moving anything, while Unity reorders the scene's
            // root objects.
            if (m_Parent == null)
                return;
            var list = m_Parent.children;
            list.Remove(this);
            list.Insert(Mathf.Clamp(index, 0, list.Count), this);
        }

        internal virtual void CopyTo(Transform t)
        {
            t.m_LocalPosition = m_LocalPosition;
            t.m_LocalRotation = m_LocalRotation;
            t.m_LocalScale = m_LocalScale;
        }

        // This new transform takes the place of the object's old one (AddComponent<RectTransform>).
        internal Transform Replace(Transform old)
        {
            GameObject go = gameObject;
            go.components.Remove(this);
            go.components[0] = this;
            m_Parent = old.m_Parent;
            if (m_Parent != null)
                m_Parent.children[m_Parent.children.IndexOf(old)] = this;
            children.AddRange(old.children);
            foreach (var c in children)
                c.m_Parent = this;
            old.CopyTo(this);
            old.MarkDestroyed();
            return this;
        }
    }
}
