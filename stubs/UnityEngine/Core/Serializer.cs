// Stand-in for Unity's serialization rules (UnityEngine), shared by Instantiate, AddComponent and
// JsonUtility. Scripts: public or [SerializeField] fields, not static/readonly/[NonSerialized], of
// serializable types (primitives, enums, strings, Objects, arrays and List<T>, [Serializable]
// classes and structs). Stand-in types of this assembly: every field not readonly/[NonSerialized].
#pragma warning disable SYSLIB0050 // NonSerialized and [Serializable] are read as Unity reads them
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Serializer
    {
        static readonly Assembly stubs = typeof(Object).Assembly;
        static readonly HashSet<Type> core = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject), typeof(Transform), typeof(GameObject) };
        static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();
        internal static readonly object Skip = new object();

        internal static FieldInfo[] Fields(Type type)
        {
            if (cache.TryGetValue(type, out var list)) return list;
            var chain = new List<Type>();
            for (var t = type; t != null && t != typeof(object) && !core.Contains(t); t = t.BaseType) chain.Insert(0, t);
            var result = new List<FieldInfo>();
            foreach (var t in chain)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (t.Assembly == stubs || ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && IsSerializable(f.FieldType))) result.Add(f);
                }
            return cache[type] = result.ToArray();
        }

        internal static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsPointer) return false;
            Type e = Element(t);
            if (e != null) return Element(e) == null && IsSerializable(e);
            if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
            return !t.IsAbstract && ((t.Attributes & TypeAttributes.Serializable) != 0 || (t.IsValueType && t.Assembly == stubs));
        }

        // Element type of an array or List<T>, else null.
        internal static Type Element(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 ? t.GetElementType() : null;
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
        }

        internal static object Create(Type t)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(t, true);
            return RuntimeHelpers.GetUninitializedObject(t);
        }

        // Like Unity after AddComponent/CreateInstance: serialized arrays, lists, strings and
        // [Serializable] class fields of scripts are never null.
        internal static void FillDefaults(object o, int depth = 0)
        {
            if (depth > 7) return;
            foreach (var f in Fields(o.GetType()))
            {
                var t = f.FieldType;
                if (f.DeclaringType.Assembly == stubs || t.IsValueType || typeof(Object).IsAssignableFrom(t) || f.GetValue(o) != null) continue;
                var v = Create(t);
                if (Element(t) == null && t != typeof(string)) FillDefaults(v, depth + 1);
                f.SetValue(o, v);
            }
        }

        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
        {
            if (src is Behaviour b) ((Behaviour)dst).SetEnabledRaw(b.enabled);
            foreach (var f in Fields(src.GetType()))
            {
                var v = Copy(f.GetValue(src), map, depth);
                if (v != Skip) f.SetValue(dst, v);
            }
        }

        // A deep copy by Unity's rules; Objects are remapped to their clones (or kept); Skip where
        // the value is not copied (the clone keeps its own initial value).
        static object Copy(object v, Dictionary<Object, Object> map, int depth)
        {
            // A null field of a [Serializable] class type stays null in the clone, whereas Unity's
            // serializer, which has no null for such classes, gives the clone a new instance.
            if (v == null) return null;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal) return v;
            if (v is Object o) return map != null && map.TryGetValue(o, out var m) ? m : o;
            if (v is Delegate || depth > 10) return Skip;
            if (v is Array a)
            {
                if (a.Rank != 1) return Skip;
                var r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) { var c = Copy(a.GetValue(i), map, depth + 1); if (c == Skip) return Skip; r.SetValue(c, i); }
                return r;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var r = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) { var c = Copy(e, map, depth + 1); if (c == Skip) return Skip; r.Add(c); }
                return r;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                var r = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in (IDictionary)v)
                {
                    object k = Copy(e.Key, map, depth + 1), c = Copy(e.Value, map, depth + 1);
                    if (k == Skip || c == Skip) return Skip;
                    r[k] = c;
                }
                return r;
            }
            // A struct is returned as it is, so Objects held inside it are not remapped to their
            // clones, whereas Unity's Instantiate remaps references inside serialized structs too.
            if (t.IsValueType) return v;
            if (!IsSerializable(t)) return Skip;
            var copy = Create(t);
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }
    }
}
