// Stand-in only: which fields Unity serializes (used by Instantiate, the scene fill and JsonUtility).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class SerializedFields
    {
        static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();

        // Public or [SerializeField], not [NonSerialized], of a serializable type; base class fields first.
        internal static FieldInfo[] Of(Type t)
        {
            if (!cache.TryGetValue(t, out var r))
            {
                var list = new List<FieldInfo>();
                for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
                {
                    list.InsertRange(0, Array.FindAll(b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
                        f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && IsSerializable(f.FieldType)));
                }
                cache[t] = r = list.ToArray();
            }
            return r;
        }

        static bool IsSerializable(Type t)
        {
            Type e = ElementType(t);
            if (e != null)
                return ElementType(e) == null && IsSerializable(e);
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
                return true;
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly;
        }

        // The element type of an array or List<T>, else null.
        internal static Type ElementType(Type t)
        {
            if (t.IsArray)
                return t.GetArrayRank() == 1 ? t.GetElementType() : null;
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
        }
    }
}
