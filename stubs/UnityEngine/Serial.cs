// Stand-in for Unity's serializer (engine, not rebuilt): which fields Unity serializes, their empty defaults on a new
// component, and the field copy (with references into the clone remapped) that Instantiate does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Serial
    {
        static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();

        // Public or [SerializeField] instance fields of serializable types, base classes included.
        internal static FieldInfo[] Fields(Type type)
        {
            FieldInfo[] result;
            if (s_fields.TryGetValue(type, out result)) return result;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && !f.IsNotSerialized && Serializable(f.FieldType, true)) list.Add(f);
                }
            }
            return s_fields[type] = list.ToArray();
        }

        static bool Serializable(Type t, bool allowList)
        {
            // Fields typed object count as serializable here, unlike Unity, which does not
            // serialize plain object fields; Clone then shares such values with the source when
            // they are not [Serializable] classes.
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(object) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return allowList && t.GetArrayRank() == 1 && Serializable(t.GetElementType(), false);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return allowList && Serializable(t.GetGenericArguments()[0], false);
            return Custom(t) || (t.IsValueType && t.Namespace == "UnityEngine");
        }

        // A [Serializable] class or struct of the project (not a runtime library type, not a delegate).
        static bool Custom(Type t)
        {
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t)
                && t.Assembly != typeof(object).Assembly && !t.ContainsGenericParameters;
        }

        // Empty instances for null arrays, lists, strings, events and [Serializable] classes, as Unity gives them.
        internal static void Defaults(object obj, int depth)
        {
            // Stops once depth passes 6, a shallower limit than Unity's ten levels of nesting, so
            // deeper [Serializable] fields keep null here.
            if (depth > 6) return;
            foreach (var f in Fields(obj.GetType()))
            {
                Type t = f.FieldType;
                object v = f.GetValue(obj);
                if (v == null)
                {
                    if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
                    else if (t == typeof(string)) v = "";
                    else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(t);
                    else if (!t.IsValueType && Custom(t)) v = New(t);
                    if (v == null) continue;
                    f.SetValue(obj, v);
                }
                if (!t.IsValueType && Custom(t)) Defaults(v, depth + 1);
            }
        }

        static object New(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return null; }
        }

        internal static void Copy(object src, object dst, Dictionary<Object, Object> map)
        {
            foreach (var f in Fields(src.GetType())) f.SetValue(dst, Clone(f.GetValue(src), map));
        }

        static object Clone(object v, Dictionary<Object, Object> map)
        {
            if (v == null) return null;
            var o = v as Object;
            if (!ReferenceEquals(o, null)) { Object m; return map.TryGetValue(o, out m) ? m : o; }
            Type t = v.GetType();
            if (t.IsValueType || v is string) return v;
            var a = v as Array;
            if (a != null)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(Clone(a.GetValue(i), map), i);
                return copy;
            }
            var list = v as IList;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (var item in list) copy.Add(Clone(item, map));
                return copy;
            }
            if (!Custom(t)) return v;
            object n = New(t);
            if (n != null) Copy(v, n, map);
            return n;
        }
    }
}
