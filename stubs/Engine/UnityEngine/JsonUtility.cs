// Stand-in for UnityEngine.JsonUtility (Unity engine, not available here).
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;
using UnityEngine.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            // A null obj throws here at obj.GetType(); Unity's ToJson returns an empty string.
            var stream = new MemoryStream();
            using (var w = new Utf8JsonWriter(stream))
                WriteValue(w, obj.GetType(), obj, 0);
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        public static T FromJson<T>(string json)
        {
            // T is not checked here; Unity throws for MonoBehaviour and ScriptableObject types,
            // which only FromJsonOverwrite can fill. A null or empty json throws in
            // JsonDocument.Parse, where Unity's FromJson returns the default.
            object obj = Activator.CreateInstance(typeof(T), true);
            FromJsonOverwrite(json, obj);
            return (T)obj;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            using (var doc = JsonDocument.Parse(json))
                ReadFields(doc.RootElement, objectToOverwrite);
        }

        // Object references are not written as data.
        static bool IsReference(Type t)
        {
            return typeof(Object).IsAssignableFrom(SerializedFields.ElementType(t) ?? t);
        }

        static void WriteValue(Utf8JsonWriter w, Type t, object v, int depth)
        {
            Type e = SerializedFields.ElementType(t);
            if (t == typeof(string))
                w.WriteStringValue((string)v ?? "");
            else if (t == typeof(bool))
                w.WriteBooleanValue((bool)v);
            else if (t.IsEnum)
                w.WriteNumberValue(Convert.ToInt64(v));
            else if (t == typeof(float) && float.IsFinite((float)v))
                w.WriteNumberValue((float)v);
            else if (t == typeof(float) || t == typeof(double))
            {
                double d = Convert.ToDouble(v);
                if (double.IsFinite(d))
                    w.WriteNumberValue(d);
                else
                    w.WriteStringValue(d.ToString(CultureInfo.InvariantCulture));
            }
            else if (t == typeof(ulong))
                w.WriteNumberValue((ulong)v);
            else if (t.IsPrimitive)
                w.WriteNumberValue(Convert.ToInt64(v));
            else if (e != null)
            {
                w.WriteStartArray();
                if (v != null)
                {
                    foreach (var item in (IEnumerable)v)
                        WriteValue(w, e, item, depth);
                }
                w.WriteEndArray();
            }
            else
            {
                w.WriteStartObject();
                v = v ?? Activator.CreateInstance(t, true);
                if (depth < 10)
                {
                    foreach (var f in SerializedFields.Of(v.GetType()))
                    {
                        // Unity writes such fields as an object holding an instanceID instead of
                        // leaving them out.
                        if (IsReference(f.FieldType))
                            continue;
                        w.WritePropertyName(f.Name);
                        WriteValue(w, f.FieldType, f.GetValue(v), depth + 1);
                    }
                }
                w.WriteEndObject();
            }
        }

        static void ReadFields(JsonElement json, object target)
        {
            foreach (var f in SerializedFields.Of(target.GetType()))
            {
                if (!IsReference(f.FieldType) && TryGet(json, f, out var v))
                    f.SetValue(target, Read(f.FieldType, v, f.GetValue(target)));
            }
        }

        static bool TryGet(JsonElement json, FieldInfo f, out JsonElement v)
        {
            if (json.TryGetProperty(f.Name, out v))
                return true;
            foreach (var old in f.GetCustomAttributes<FormerlySerializedAsAttribute>())
            {
                if (json.TryGetProperty(old.oldName, out v))
                    return true;
            }
            return false;
        }

        static object Read(Type t, JsonElement v, object existing)
        {
            if (v.ValueKind == JsonValueKind.Null)
                return existing;
            if (t == typeof(string))
                return v.GetString();
            if (t == typeof(bool))
                return v.GetBoolean();
            if (t.IsEnum)
                return Enum.ToObject(t, v.GetInt64());
            if (t == typeof(float) || t == typeof(double))
            {
                double d = v.ValueKind == JsonValueKind.String ? double.Parse(v.GetString(), CultureInfo.InvariantCulture) : v.GetDouble();
                return Convert.ChangeType(d, t);
            }
            if (t == typeof(ulong))
                return v.GetUInt64();
            if (t.IsPrimitive)
                return Convert.ChangeType(v.GetInt64(), t);
            Type e = SerializedFields.ElementType(t);
            if (e != null)
            {
                var list = new ArrayList();
                foreach (var item in v.EnumerateArray())
                    list.Add(Read(e, item, null));
                if (t.IsArray)
                    return list.ToArray(e);
                var r = (IList)Activator.CreateInstance(t);
                foreach (var item in list)
                    r.Add(item);
                return r;
            }
            object o = existing ?? Activator.CreateInstance(t, true);
            ReadFields(v, o);
            return o;
        }
    }
}
