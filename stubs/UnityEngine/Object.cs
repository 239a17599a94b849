// Stand-in for UnityEngine.Object (engine, not rebuilt): null once destroyed, Destroy, DontDestroyOnLoad, Instantiate.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int s_nextId;
        internal int m_id = ++s_nextId;
        internal bool m_destroyed;
        string m_name;

        public string name { get { return GetName(); } set { SetName(value); } }
        internal virtual string GetName() => m_name ?? "";
        internal virtual void SetName(string value) { m_name = value; }
        /// <summary>
        /// Stored only and has no effect here.
        /// </summary>
        public HideFlags hideFlags { get; set; }
        public override string ToString() => name + " (" + GetType().FullName + ")";

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.m_destroyed;
        public static bool operator ==(Object a, Object b)
        {
            if (ReferenceEquals(a, b)) return true;
            if (ReferenceEquals(b, null)) return IsNull(a);
            if (ReferenceEquals(a, null)) return IsNull(b);
            return false;
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => o == null ? IsNull(this) : ReferenceEquals(this, o);
        public override int GetHashCode() => m_id;

        public static void Destroy(Object obj) { Destroy(obj, 0); }
        public static void Destroy(Object obj, float t)
        {
            if (!IsNull(obj)) Engine.s_destroys.Add(new KeyValuePair<Object, double>(obj, Time.s_time + t));
        }
        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
        /// <summary>
        /// The allowDestroyingAssets flag is ignored and both overloads destroy at once.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { Engine.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
            if (go) go.transform.root.gameObject.m_keep = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            T[] all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (var root in Engine.s_roots.ToArray()) list.AddRange(root.GetComponentsInChildren<T>());
            return list.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, parent); }

        // Clones a whole hierarchy into the active scene: fresh components get copies of the serialized fields,
        // with references to objects inside the clone remapped; Awake/OnEnable at once (after parenting).
        static Object Clone(Object original, Transform parent)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
            if (src == null)
            {
                // An object outside any hierarchy gets a shallow MemberwiseClone here, so its
                // arrays, lists and class fields stay shared with the original, whereas Unity
                // copies the serialized fields into the new object.
                Object copy = (Object)original.MemberwiseClone();
                copy.m_id = ++s_nextId;
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(src, null, map);
            foreach (var pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform)) Serial.Copy(pair.Key, pair.Value, map);
            }
            clone.name = src.name + "(Clone)";
            if (parent != null) clone.transform.SetParent(parent, false);
            Engine.Activate(clone);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name);
            go.m_activeSelf = src.m_activeSelf;
            go.tag = src.tag;
            map[src] = go;
            if (src.transform is RectTransform) go.AddComponent<RectTransform>();
            if (parent != null) go.transform.SetParent(parent, false);
            go.transform.CopyFrom(src.transform);
            map[src.transform] = go.transform;
            foreach (var c in src.m_components)
            {
                if (c is Transform) continue;
                map[c] = go.AddRaw(c.GetType());
            }
            foreach (Transform child in src.transform) CloneTree(child.gameObject, go.transform, map);
            return go;
        }
    }
}
