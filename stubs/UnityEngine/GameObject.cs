// Stand-in for UnityEngine's GameObject, Component, Behaviour and MonoBehaviour (engine, not rebuilt): components,
// activation, coroutines, Invoke and SendMessage on top of the Engine's lifecycle.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true, m_keep, m_asset;
        Transform m_transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            m_asset = Engine.s_assetBuild > 0;
            m_transform = (Transform)AddRaw(typeof(Transform));
            if (!m_asset) Engine.s_roots.Add(this);
        }

        public Transform transform => m_transform;
        public GameObject gameObject => this;
        public string tag { get; set; } = "Untagged";
        public bool activeSelf => m_activeSelf;
        public bool activeInHierarchy => m_activeSelf && !m_destroyed && (m_transform.m_parent == null || m_transform.m_parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            bool was = activeInHierarchy;
            m_activeSelf = value;
            if (was && !activeInHierarchy) Engine.Deactivate(this);
            else if (!was && activeInHierarchy) Engine.Activate(this);
        }

        // Creates the component without lifecycle calls (serialization defaults only).
        internal Component AddRaw(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_gameObject = this;
            Serial.Defaults(c, 0);
            m_components.Add(c);
            Engine.s_live.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(m_transform is RectTransform)) m_transform = m_transform.ToRect();
                return m_transform;
            }
            // This stub adds only the first type named by each RequireComponent. Unity's attribute
            // can name up to three types and adds all of them.
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            }
            Component c = AddRaw(type);
            Engine.Wake(c);
            return c;
        }

        internal void ReplaceTransform(Transform t) { m_components[m_components.IndexOf(m_transform)] = t; m_transform = t; }

        public T GetComponent<T>() => m_transform.GetComponent<T>();
        public Component GetComponent(Type type) => m_transform.GetComponent(type);
        public T[] GetComponents<T>() => m_transform.GetComponents<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_transform.GetComponentsInChildren<T>(includeInactive);
        public void SendMessage(string method) { Engine.SendMessage(this, method); }

        // A name anywhere, or a path from a root ("a/b", "/a").
        public static GameObject Find(string name)
        {
            string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
            foreach (var root in Engine.s_roots.ToArray())
            {
                if (!root.activeInHierarchy) continue;
                if (parts.Length == 1 && !name.StartsWith("/"))
                {
                    foreach (var t in root.GetComponentsInChildren<Transform>()) if (t.name == name) return t.gameObject;
                }
                else if (root.name == parts[0])
                {
                    Transform t = parts.Length > 1 ? root.transform.Find(parts[1]) : root.transform;
                    if (t && t.gameObject.activeInHierarchy) return t.gameObject;
                }
            }
            return null;
        }
        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag that is not defined gives an empty array here, and null from
            // FindGameObjectWithTag. Unity throws UnityException for such a tag.
            var list = new List<GameObject>();
            foreach (var root in Engine.s_roots.ToArray())
            {
                foreach (var t in root.GetComponentsInChildren<Transform>()) if (t.gameObject.tag == tag) list.Add(t.gameObject);
            }
            return list.ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;
        internal bool m_awoken, m_onEnable, m_started, m_startQueued;

        public GameObject gameObject => m_gameObject;
        public Transform transform => m_gameObject.transform;
        internal override string GetName() => m_gameObject.name;
        internal override void SetName(string value) { m_gameObject.name = value; }

        // One line of state for the host's `show`: the type name; stand-in components add their key state.
        public virtual string Summary() => GetType().Name;

        public T GetComponent<T>()
        {
            foreach (var c in m_gameObject.m_components) if (c is T && !c.m_destroyed) return (T)(object)c;
            return default(T);
        }
        public Component GetComponent(Type type)
        {
            foreach (var c in m_gameObject.m_components) if (type.IsInstanceOfType(c) && !c.m_destroyed) return c;
            return null;
        }
        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in m_gameObject.m_components) if (c is T && !c.m_destroyed) list.Add((T)(object)c);
            return list.ToArray();
        }
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(transform, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(Transform t, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy) return;
            list.AddRange(t.GetComponents<T>());
            foreach (var child in t.m_children.ToArray()) Collect(child, includeInactive, list);
        }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (value) Engine.Wake(this);
                else if (m_onEnable) { m_onEnable = false; Engine.Call(this, "OnDisable"); }
            }
        }
        public bool isActiveAndEnabled => m_Enabled && m_gameObject.activeInHierarchy;
        public override string Summary() => base.Summary() + (m_Enabled ? "" : " off");
    }

    public class MonoBehaviour : Behaviour
    {
        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) return null;
            if (!gameObject.activeInHierarchy)
            {
                Engine.Log("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return Engine.StartRoutine(this, routine);
        }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var co in Engine.s_routines) if (co.m_owner == this && co.m_root == routine) co.m_done = true;
        }
        // By name: the method is found as Invoke finds it; only routines started by name stop by name.
        public Coroutine StartCoroutine(string methodName)
        {
            Coroutine co = StartCoroutine((IEnumerator)Engine.FindMethod(GetType(), methodName, 0).Invoke(this, null));
            if (co != null) co.m_name = methodName;
            return co;
        }
        public void StopCoroutine(string methodName)
        {
            foreach (var co in Engine.s_routines) if (co.m_owner == this && co.m_name == methodName) co.m_done = true;
        }
        public void StopAllCoroutines() { foreach (var co in Engine.s_routines) if (co.m_owner == this) co.m_done = true; }

        public void Invoke(string methodName, float time) { Engine.s_invokes.Add(new Engine.Pending { owner = this, method = methodName, due = Time.s_time + time, rate = -1 }); }
        /// <summary>
        /// There is no check on repeatRate here. Unity's InvokeRepeating throws UnityException for
        /// a rate that is not zero and not above 0.00001.
        /// </summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.s_invokes.Add(new Engine.Pending { owner = this, method = methodName, due = Time.s_time + time, rate = repeatRate }); }
        public void CancelInvoke(string methodName) { Engine.s_invokes.RemoveAll(p => p.owner == this && p.method == methodName); }
        public bool IsInvoking(string methodName) { return Engine.s_invokes.Exists(p => p.owner == this && p.method == methodName); }
    }
}
