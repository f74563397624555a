// Stand-in only: what a scene file would hold (scenes are not written here; not a Unity API).
using System;
using System.Reflection;
using TMPro;
using UnityEngine.UI;

namespace UnityEngine.SceneManagement
{
    // When a scene root is built, its serialized fields are filled the way Unity's loader leaves them,
    // with blank placeholders for the missing content.
    internal static class SceneFill
    {
        // Levels of game component placeholders made below a scene object; engine ones may go one deeper.
        const int MaxDepth = 3;
        static readonly Assembly engine = typeof(Object).Assembly;
        // The placeholders made so far: blanks are never shared between fields.
        static readonly System.Runtime.CompilerServices.ConditionalWeakTable<Object, object> made = new System.Runtime.CompilerServices.ConditionalWeakTable<Object, object>();

        internal static void Fill(GameObject root)
        {
            foreach (var go in root.Tree())
                FillObject(go, 0);
        }

        static void FillObject(GameObject go, int depth)
        {
            foreach (var c in go.components.ToArray())
                FillFields(c, go, depth, 0);
            // A TextSource writes to the text component beside it.
            if (go.GetComponent<TMP_Text>() == null && go.components.Exists(c => c.GetType().Name == "TextSource"))
                AddComponent(go, typeof(TextMeshProUGUI));
        }

        static void FillFields(object obj, GameObject owner, int depth, int nest)
        {
            if (nest > 7)
                return;
            foreach (var f in SerializedFields.Of(obj.GetType()))
            {
                Type t = f.FieldType;
                object v = f.GetValue(obj);
                if (v == null)
                    f.SetValue(obj, Blank(t, f.Name, owner, depth, nest));
                else if (!(v is Object || v is string || t.IsPrimitive || t.IsEnum || SerializedFields.ElementType(t) != null))
                {
                    // A [Serializable] value already there: filled inside.
                    FillFields(v, owner, depth, nest + 1);
                    if (t.IsValueType)
                        f.SetValue(obj, v);
                }
            }
        }

        static object Blank(Type t, string name, GameObject owner, int depth, int nest)
        {
            if (t == typeof(string))
                return "";
            if (t.IsArray)
                return Array.CreateInstance(t.GetElementType(), 0);
            if (SerializedFields.ElementType(t) != null)
                return Activator.CreateInstance(t);
            if (typeof(Object).IsAssignableFrom(t))
                return Placeholder(t, name, owner, depth);
            object n = Activator.CreateInstance(t, true);
            FillFields(n, owner, depth, nest + 1);
            return n;
        }

        static Object Placeholder(Type t, string name, GameObject owner, int depth)
        {
            t = Concrete(t);
            bool scene = t != null && (typeof(Component).IsAssignableFrom(t) || t == typeof(GameObject));
            if (t == null || t == typeof(Object) || scene && owner == null)
                return null;
            // A game component is first looked up among the loaded objects that builders made.
            if (scene && t.Assembly != engine)
            {
                foreach (var o in Object.live)
                {
                    if (t.IsInstanceOfType(o) && !made.TryGetValue(o, out _))
                        return o;
                }
            }
            if (depth >= MaxDepth + (t.Assembly == engine ? 1 : 0))
                return null;
            if (!scene)
            {
                // An asset: a blank one of its type.
                var asset = (Object)Activator.CreateInstance(t, true);
                FillFields(asset, null, depth + 1, 0);
                return asset;
            }
            var go = new GameObject(name);
            if (owner.transform is RectTransform || t == typeof(RectTransform) || IsUi(t))
                go.AddComponent(typeof(RectTransform));
            go.transform.SetParent(owner.transform, false);
            Object result = t == typeof(GameObject) ? go : typeof(Transform).IsAssignableFrom(t) ? go.transform : AddComponent(go, t);
            made.AddOrUpdate(result, null);
            FillObject(go, depth + 1);
            return result;
        }

        static Component AddComponent(GameObject go, Type t)
        {
            if (IsUi(t) && !(go.transform is RectTransform))
                go.AddComponent(typeof(RectTransform));
            var c = go.AddComponent(t);
            // A button comes with the image it shows, as Unity's default button does.
            if (c is Button button)
                button.targetGraphic = (Graphic)go.AddComponent(typeof(Image));
            return c;
        }

        static bool IsUi(Type t)
        {
            return t.Namespace == "UnityEngine.UI" || t.Namespace == "TMPro";
        }

        // Abstract field types get their usual concrete type.
        static Type Concrete(Type t)
        {
            if (!t.IsAbstract)
                return t;
            if (t == typeof(TMP_Text))
                return typeof(TextMeshProUGUI);
            if (t == typeof(Graphic) || t == typeof(MaskableGraphic))
                return typeof(Image);
            return null;
        }
    }
}
