// Stand-in for UnityEngine.Events.UnityEvent (Unity engine, not available here).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        // Listeners added from code are not serialized, so a copied object starts without them.
        [NonSerialized]
        List<UnityAction> calls;

        List<UnityAction> Calls
        {
            get { return calls ?? (calls = new List<UnityAction>()); }
        }

        public void AddListener(UnityAction call)
        {
            Calls.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            Calls.Remove(call);
        }

        public void RemoveAllListeners()
        {
            Calls.Clear();
        }

        public void Invoke()
        {
            foreach (var call in Calls.ToArray())
                call();
        }
    }
}
