// Host: one call that readies the engine and the game for a run or a test (builders, data dir, fresh state).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

namespace Host
{
    public static class HostApp
    {
        static bool m_registered;
        // Each static field of the game's types with its value before the first run (the type's own initial value).
        static readonly List<(FieldInfo, object, bool)> m_statics = new List<(FieldInfo, object, bool)>();

        public static void Setup(string dataDir)
        {
            if (!m_registered)
            {
                m_registered = true;
                TakeStatics();
                foreach (Type t in typeof(HostApp).Assembly.GetTypes())
                {
                    MethodInfo reg = t.GetMethod("Register", BindingFlags.Public | BindingFlags.Static, null, Type.EmptyTypes, null);
                    if (t.IsPublic && t.IsAbstract && t.IsSealed && reg != null && reg.ReturnType == typeof(void))
                        reg.Invoke(null, null);
                }
            }
            if (dataDir != null)
                Engine.DataPath = Path.GetFullPath(dataDir);
            Directory.CreateDirectory(Engine.DataPath);
            Engine.Reset();
            ResetStatics();
            PluginManager.Reset();
        }

        static IEnumerable<FieldInfo> GameStatics()
        {
            foreach (Type t in typeof(LoadingStudio).Assembly.GetTypes())
            {
                if (t.ContainsGenericParameters)
                    continue;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsLiteral)
                        yield return f;
            }
        }

        static void TakeStatics()
        {
            foreach (FieldInfo f in GameStatics())
            {
                object v;
                try { v = f.GetValue(null); }
                catch (Exception) { continue; }
                bool emptyCollection = IsCollection(v) && ((ICollection)v).Count == 0;
                m_statics.Add((f, v, emptyCollection));
            }
        }

        static bool IsCollection(object v)
        {
            return v is ICollection && !(v is Array);
        }

        // Object fields back to null, collections that began empty emptied, other fields back to their first value.
        static void ResetStatics()
        {
            foreach ((FieldInfo f, object first, bool emptyCollection) in m_statics)
            {
                object now = f.GetValue(null);
                if (emptyCollection && now != null && IsCollection(now))
                {
                    MethodInfo clear = now.GetType().GetMethod("Clear", Type.EmptyTypes);
                    if (clear != null)
                        clear.Invoke(now, null);
                }
                else if (!f.IsInitOnly && !IsCollection(first))
                    f.SetValue(null, typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType) ? null : first);
            }
        }
    }
}
