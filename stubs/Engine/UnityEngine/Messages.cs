// Stand-in only: finds Unity's script messages (Awake, Update...) by name, like the engine does.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal sealed class Messages
    {
        static readonly Dictionary<Type, Messages> cache = new Dictionary<Type, Messages>();

        internal MethodInfo Awake, Start, Update, LateUpdate, OnEnable, OnDisable, OnDestroy, OnApplicationPause, OnApplicationFocus, OnApplicationQuit;

        internal static Messages Of(Type t)
        {
            if (!cache.TryGetValue(t, out var m))
            {
                m = new Messages
                {
                    Awake = Find(t, "Awake", 0),
                    Start = Find(t, "Start", 0),
                    Update = Find(t, "Update", 0),
                    LateUpdate = Find(t, "LateUpdate", 0),
                    OnEnable = Find(t, "OnEnable", 0),
                    OnDisable = Find(t, "OnDisable", 0),
                    OnDestroy = Find(t, "OnDestroy", 0),
                    OnApplicationPause = Find(t, "OnApplicationPause", 1),
                    OnApplicationFocus = Find(t, "OnApplicationFocus", 1),
                    OnApplicationQuit = Find(t, "OnApplicationQuit", 0),
                };
                cache[t] = m;
            }
            return m;
        }

        // The most derived declaration wins (private ones included); calling it dispatches virtually.
        static MethodInfo Find(Type t, string name, int args)
        {
            for (Type b = t; b != null && b != typeof(Object); b = b.BaseType)
            {
                foreach (var m in b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == args && !m.IsAbstract)
                        return m;
                }
            }
            return null;
        }

        // Like Unity, a script's exception is logged and does not stop the caller.
        internal static object Send(object target, MethodInfo m, params object[] args)
        {
            if (m == null)
                return null;
            try
            {
                return m.Invoke(target, args.Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException.ToString());
                return null;
            }
        }
    }
}
