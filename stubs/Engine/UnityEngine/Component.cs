// Stand-in for UnityEngine.Component (Unity engine, not available here).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        // While above 0 (a scene being built, a copy being made) no Awake/OnEnable is sent.
        internal static int suspend;
        // Live components that have Start, Update or LateUpdate, in creation order.
        internal static readonly List<Component> ticking = new List<Component>();

        internal GameObject m_GameObject;
        internal bool awake, started, onEnabled;
        internal readonly Messages messages;

        public Component()
        {
            messages = Messages.Of(GetType());
            if (messages.Start != null || messages.Update != null || messages.LateUpdate != null)
                ticking.Add(this);
        }

        public GameObject gameObject
        {
            get { return m_GameObject; }
        }

        public Transform transform
        {
            get { return m_GameObject.transform; }
        }

        internal override Object NameOwner
        {
            get { return m_GameObject != null ? m_GameObject : this; }
        }

        internal virtual bool IsEnabled
        {
            get { return true; }
        }

        public T GetComponent<T>()
        {
            return m_GameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return m_GameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return m_GameObject.GetComponentInParent<T>();
        }

        // Brings Awake/OnEnable/OnDisable in line with the object's state.
        internal void Sync()
        {
            if (destroyed)
                return;
            if (m_GameObject.activeInHierarchy)
            {
                if (suspend > 0)
                    return;
                if (!awake)
                {
                    awake = true;
                    Messages.Send(this, messages.Awake);
                    if (destroyed || !m_GameObject.activeInHierarchy)
                        return;
                }
                if (IsEnabled != onEnabled)
                {
                    onEnabled = IsEnabled;
                    Messages.Send(this, onEnabled ? messages.OnEnable : messages.OnDisable);
                }
            }
            else
            {
                if (onEnabled)
                {
                    onEnabled = false;
                    Messages.Send(this, messages.OnDisable);
                }
                if (this is MonoBehaviour mb)
                    Coroutine.StopAll(mb);
            }
        }

        internal void SendDestroy()
        {
            if (awake)
                Messages.Send(this, messages.OnDestroy);
        }

        internal void DestroyComponent()
        {
            bool wasOn = onEnabled;
            onEnabled = false;
            if (wasOn)
                Messages.Send(this, messages.OnDisable);
            if (this is MonoBehaviour mb)
                Coroutine.StopAll(mb);
            SendDestroy();
            m_GameObject.components.Remove(this);
            MarkDestroyed();
        }
    }
}
